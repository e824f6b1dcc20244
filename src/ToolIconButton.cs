using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An icon of paid content: locked, with its lock shown and its Button off, until the content is
/// bought (full version or all content) or its id is unlocked.
/// </summary>
public class ToolIconButton : MonoBehaviour
{
    /// <summary>
    /// The id saved by UnlockManager.SaveById when this item alone is unlocked.
    /// </summary>
    public string id;

    /// <summary>
    /// The purchase that unlocks this icon.
    /// </summary>
    public IapPopUp.IapShopType iapShopType = IapPopUp.IapShopType.Full_Decora;

    /// <summary>
    /// Shown while the icon is locked.
    /// </summary>
    public GameObject lockIcon;

    void Start()
    {
        OnSetLock();
    }

    /// <summary>
    /// Locks or unlocks the icon from what is saved.
    /// </summary>
    public void OnSetLock()
    {
        UnlockManager um = UnlockManager.instance;
        if (um.GetUnlockFullVersion() || um.GetUnlockAllContent() || (!string.IsNullOrEmpty(id) && um.GetById(id)))
        {
            Unlock(false);
        }
        else
        {
            SetLocked(true);
        }
    }

    /// <summary>
    /// Unlocks the icon; with playSound the unlock is heard.
    /// </summary>
    public void Unlock(bool playSound)
    {
        SetLocked(false);
        if (playSound)
            AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock", 1, 0, true);
    }

    void SetLocked(bool locked)
    {
        if (lockIcon)
            lockIcon.SetActive(locked);

        Button button = GetComponent<Button>();
        if (button)
            button.interactable = !locked;
    }
}
