/*
 * Covers a locked scene with a darkened mask and a pulsing lock button, and opens a video-unlock
 * popup at once and on each lock tap. After its intro, Start listens for "event_unlock_level".
 * That event, or a finished video unlock, calls Remove, which stops listening, animates the lock
 * away, calls removed and destroys the object.
 */
using System;
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// 场景锁
/// </summary>
public class ScenLockedController : MonoBehaviour
{
    public static ScenLockedController Instance;

    private Tween m_yoyoTween;

    public Image mask;
    public Transform lockBtn;

    [HideInInspector]
    public string unlockId;
    public Action removed;

    private Vector3 m_LockSc;

    IEnumerator Start()
    {
        (transform as RectTransform).offsetMin = new Vector2(0, 0);
        (transform as RectTransform).offsetMax = new Vector2(0, 0);
        // Set on Start and cleared only when Remove's fade finishes.
        Instance = this;
        m_LockSc = lockBtn.localScale;
        mask.color = new Color(0f, 0f, 0f, 0f);
        lockBtn.localScale = Vector3.zero;

        lockBtn.GetComponent<Button>().enabled = false;
        // Reads unlockId, so that field must be set before Start runs.
        ShowVideoAlert();
        yield return mask.DOFade(0.7f, 0.25f).WaitForCompletion();
        yield return lockBtn.DOScale(m_LockSc, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();

        m_yoyoTween = lockBtn.transform.DOScale(m_LockSc * 1.1f, 1f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(0.25f);

        lockBtn.GetComponent<Button>().enabled = true;
        Messenger.AddListener("event_unlock_level", Remove);
    }

    private void ShowVideoAlert()
    {
        string path = "HUGS1005/MiniIapPopup";
        Transform popup = Instantiate(Resources.Load<Transform>(path));
        // Parented to this object's parent, so the popup is a sibling and is not destroyed along
        // with this lock.
        popup.SetParent(transform.parent);
        popup.localScale = Vector3.one;
        popup.localPosition = Vector3.zero;
        IapPopUp iap = popup.GetComponent<IapPopUp>();
        //解锁弹框样式 小图
        iap.shopType = IapPopUp.IapShopType.Full_Level;
        iap.SetVideoUnlockCallback(unlockId, OnUnlock);
    }
    void OnUnlock()
    {
        //记录已经解锁
        UnlockManager.instance.SaveMapSceneUnlocked(unlockId);
        //移除自己
        Remove();
    }
    public void OnClickMap()
    {
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
    }
    public void OnClickLock()
    {
        if (!enabled)
            return;
        // m_yoyoTween is null until the intro finishes and again after Remove, so taps in those
        // windows are ignored.
        if (m_yoyoTween == null)
            return;
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);

        ShowVideoAlert();
    }

    public void Remove()
    {
        AudioManager.Instance.PlaySoundEffect("UI/KeyUnlock", 1, 0, true);
        Messenger.RemoveListener("event_unlock_level", Remove);
        enabled = false;
        m_yoyoTween.Kill(false);
        m_yoyoTween = null;
        lockBtn.GetComponent<Button>().interactable = false;

        lockBtn.DOScale(0f, 0.4f).SetEase(Ease.InBack);
        // The fade starts 0.3s in, near the end of the 0.4s lock shrink; its completion runs the
        // callback and the destruction.
        mask.DOFade(0f, 0.25f).SetDelay(0.3f).OnComplete(() =>
        {
            if (removed != null)
                removed();

            Destroy(gameObject);

            Instance = null;
        });
    }
    private void OnDestroy()
    {
        // Also unsubscribes when the object is destroyed without going through Remove.
        Messenger.RemoveListener("event_unlock_level", Remove);
    }
}
