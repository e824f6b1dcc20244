/*
 * Runs the incoming-call popup: half a second after showing, it plays a looping ring and animates
 * the phone and signal. Answering stops them and, half a second later, closes the popup and starts
 * the Level 6 story animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;
using UnityEngine.Events;
/// <summary>
/// 接电话
/// </summary>
public class PhoneController : BasePopUp
{
    public RectTransform phone1;
    public RectTransform signal;
    public RectTransform handTip;

    public Button phone2;
    protected override void OnStart()
    {
        base.OnStart();
    }
    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }
    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.5f);
        AudioManager.Instance.PlayMusic("Tool/phone ring", 1, true);
        phone1.gameObject.SetActive(false);
        phone2.gameObject.SetActive(true);
        // Both loop forever; OnBtnPhone kills them before the popup closes.
        phone2.transform.DORotate(new Vector3(0, 0, 5), 0.5f).SetLoops(-1, LoopType.Yoyo);
        signal.gameObject.SetActive(true);
        signal.DOScale(Vector3.one * 1.1f, 1f).SetLoops(-1);
    }
    public void HideHandTip()
    {
        // Kills handTip's tweens before hiding it so none keep running on the hidden object.
        handTip.DOKill(false);
        handTip.gameObject.SetActive(false);
    }
    /// <summary>
    /// 点击接电话
    /// </summary>
    public void OnBtnPhone()
    {
        AudioManager.Instance.StopMusicByPath("Tool/phone ring");
        phone2.transform.DOKill(false);
        signal.DOKill(false);
        signal.gameObject.SetActive(false);

        // Disabling the Button component stops further taps while Complete waits.
        phone2.enabled = false;
        StartCoroutine(Complete());

    }
    IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);
        // Added before Close so the listener is in place when the close event fires; the coroutine
        // runs on storyController rather than on this closing popup.
        onCloseEvent.AddListener(() =>
        {
            Level6PageManager.Instance.storyController.StartCoroutine(Level6PageManager.Instance.storyController.ShowAnim());
        });
        Close();
    }

}
