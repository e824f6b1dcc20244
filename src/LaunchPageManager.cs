/*
 * Starts the app: caps the frame rate at 60, turns off multi-touch and fills UnlockManager's
 * product ids for the current store. It then applies the saved audio settings, starts a scale loop
 * on the launch image and enters the home page 4.9 seconds after the network-check callback fires.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class LaunchPageManager : MonoBehaviour
{
    public Transform launch;

    /// <summary>
    /// Product ids are entered in the inspector for each store and trimmed before use.
    /// </summary>
    [Header("ios iap id")]
    public string ios_full_version = string.Empty;

    public string ios_all_content = string.Empty;

    public string ios_all_level = string.Empty;

    public string ios_no_ads = string.Empty;

    [Header("google play iap id")]
    public string gp_full_version = string.Empty;

    public string gp_all_content = string.Empty;

    public string gp_all_level = string.Empty;

    public string gp_no_ads = string.Empty;

    [Header("amazon iap id")]
    public string amazon_full_version = string.Empty;

    public string amazon_all_content = string.Empty;

    public string amazon_all_level = string.Empty;

    public string amazon_no_ads = string.Empty;

    [Header("Other")]
    [Range(0.1f, 1f)]
    public float bgVolume = 1f;

    /// <summary>
    /// The iOS ids are assigned and UnlockManager.Init runs before any Android check. On Android
    /// the four ids are replaced afterwards.
    /// </summary>
    private IEnumerator Start()
    {
        Application.targetFrameRate = 60;
        Input.multiTouchEnabled = false;
        UnlockManager.full_version = this.ios_full_version.Trim();
        UnlockManager.all_content = this.ios_all_content.Trim();
        UnlockManager.all_level = this.ios_all_level.Trim();
        UnlockManager.no_ads = this.ios_no_ads.Trim();
        UnlockManager.instance.Init();
        if (Application.platform == RuntimePlatform.Android)
        {
            // A platformCode of 32 from the native IAP object selects the gp_ ids. Any other value
            // selects the amazon_ ids.
            int code = AndroidHelper.getIapManagerAndroidObject().GetStatic<int>("platformCode");
            if (code == 32)
            {
                UnlockManager.full_version = this.gp_full_version.Trim();
                UnlockManager.all_content = this.gp_all_content.Trim();
                UnlockManager.all_level = this.gp_all_level.Trim();
                UnlockManager.no_ads = this.gp_no_ads.Trim();
            }
            else
            {
                UnlockManager.full_version = this.amazon_full_version.Trim();
                UnlockManager.all_content = this.amazon_all_content.Trim();
                UnlockManager.all_level = this.amazon_all_level.Trim();
                UnlockManager.no_ads = this.amazon_no_ads.Trim();
            }
        }
        yield return new WaitForSeconds(0.12f);
        // The saved int becomes the master volume. The default of 1 keeps audio on when nothing is
        // saved, and 0 mutes everything.
        AudioListener.volume = PlayerPrefs.GetInt("audio", 1);
        AudioManager.Instance.bgMusicVolume = this.bgVolume;
        AudioManager.Instance.searchPath = "HUGS1005/";
        if (!UnlockManager.instance.GetUnlockAllContent())
        {
        }
        this.StartCoroutine(this.AnimateScale());
        // The callback's message is ignored. Any network-check result leads to the home page after
        // 4.9 seconds, the same delay AnimateScale waits before its loop starts.
        PluginManager.Instance.AddNetworkCheckCallBack(delegate(string msg)
        {
            this.StartCoroutine(this.EnterHome());
        });
        yield break;
    }

    private IEnumerator EnterHome()
    {
        yield return new WaitForSeconds(4.9f);
        GlobalLoading.Show("HomePage", true);
        yield break;
    }

    private IEnumerator AnimateScale()
    {
        yield return new WaitForSeconds(4.9f);
        // Scales the launch image between its size and 1.1 every second, back and forth, with no
        // end.
        this.launch.DOScale(1.1f, 1f).SetLoops(-1, LoopType.Yoyo);
        yield break;
    }
}
