using UnityEngine;

/// <summary>
/// Base of the level views and story controllers: reports when its preload is done, so a popup
/// that checks it can open.
/// </summary>
public class BaseView : MonoBehaviour
{
    [HideInInspector]
    public bool isPreloaded;

    protected virtual void Start()
    {
        PreLoadComplete();
    }

    protected virtual void PreLoadComplete()
    {
        isPreloaded = true;
    }
}
