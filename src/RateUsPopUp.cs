/*
 * Shows a rate-us popup with two panels. OnPopUpSecond shrinks the first and then grows the
 * second. The rate button records that the user rated, calls the SDK's rateUs and closes the popup
 * half a second later.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

/// <summary>
/// 打分弹框界面
/// </summary>
public class RateUsPopUp : BasePopUp
{
    public Image bg1;
    public Image bg2;

    public Image btnRateus1, btnRateus2;
    public Image btnWhy, btnNotNow;

    public Image text1, text2;

    public RectTransform contain1, contain2;
    protected override void OnStart()
    {
        base.OnStart();
        bg1.sprite = loadedSprite["HUGS1005/comm/rate/RateBg.png"];
        bg2.sprite = loadedSprite["HUGS1005/comm/rate/RateBg.png"];
        btnRateus1.sprite = loadedSprite["HUGS1005/comm/rate/BtnRate.png"];
        btnRateus2.sprite = loadedSprite["HUGS1005/comm/rate/BtnRate.png"];
        btnNotNow.sprite = loadedSprite["HUGS1005/comm/rate/BtnNotNow.png"];
        btnWhy.sprite = loadedSprite["HUGS1005/comm/rate/BtnWhy.png"];
        text1.sprite = loadedSprite["HUGS1005/comm/rate/RateText1.png"];
        text2.sprite = loadedSprite["HUGS1005/comm/rate/RateText2.png"];
    }
    public void OnClickRateUs()
    {
        // enabled works as a one-shot latch here: the first tap clears it and every later tap
        // returns at once.
        if (!enabled)
            return;
        enabled = false;

        UnlockManager.instance.SaveRateused();
        PluginManager.Instance.internalSDk.rateUs();
        StartCoroutine(AutoClose());
    }
    public void OnPopUpSecond()
    {
        contain1.DOScale(Vector3.zero, 0.7f).SetEase(Ease.OutQuart).SetDelay(0.2f).OnComplete(()=> 
        {
            // Runs on the first tween's completion, so the two panels swap in sequence, each after
            // a 0.2s delay.
            contain2.DOScale(Vector3.one, 0.7f).SetEase(Ease.OutQuart).SetDelay(0.2f);
        });
    }
    public IEnumerator AutoClose()
    {
        yield return new WaitForSeconds(0.5f);
        Close();
    }

    public override void Close()
    {
        base.Close();
    }
}
