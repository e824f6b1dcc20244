// Stands in for the Spine, Bones2D and DragonBones animation runtimes and the Particle2DUGUI effect: state only, nothing is drawn.
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonAnimation : MonoBehaviour
    {
        // The animation last set on the skeleton.
        public string AnimationName { get; set; }
    }
}

namespace Bones2D
{
    public class Slot : MonoBehaviour
    {
        // When true the slot keeps the z set by hand.
        public bool manualZ;
        public Color color = Color.white;
    }

    public class Armature : MonoBehaviour
    {
        public void ChangeSpriteFrame(string name, Texture2D texture, Material material, bool flag = false)
        {
        }
    }
}

namespace DragonBones
{
    // Nothing from DragonBones is called; MapPageManager only imports the namespace, which must hold a type.
    public class UnityArmatureComponent : MonoBehaviour
    {
    }
}

public class Particle2DUGUI : MonoBehaviour
{
    public bool isPlaying { get; private set; }

    public void Play()
    {
        isPlaying = true;
    }
}
