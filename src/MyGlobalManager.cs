/*
 * Keeps one persistent manager object across scene loads. It applies frame-rate and multi-touch
 * settings, shows an interstitial on returning to the foreground, and counts the interstitial or
 * pop ads that PluginManager reports as shown or removed. A show arms a three-unit delay, and once
 * that delay runs out, Update treats the next mouse press as collapsing every open ad.
 */
using UnityEngine;
using System;
using UnityEngine.Serialization;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class MyGlobalManager : MonoBehaviour
{
    private static MyGlobalManager m_instance;

    public int frameRate = 60;
    public bool multiTouchEnabled;

    public static MyGlobalManager Instance
    {
        get
        {
            // Unity's bool test treats a destroyed instance as missing; AddComponent runs Awake at
            // once, and Awake stores the new component in m_instance.
            if (!m_instance)
            {
                GameObject go = new GameObject("[GlobalManager]");
                return go.AddComponent<MyGlobalManager>();
            }
            return m_instance;
        }
    }

    public UnityEvent onAppResume;

    void Awake()
    {
        // A second copy destroys its own object and returns before it can change the shared
        // settings.
        if (m_instance)
        {
            GameObject.Destroy(gameObject);
            return;
        }
        name = "[GlobalManager]";
        m_instance = this;
        DontDestroyOnLoad(gameObject);

        // Applied only here, so editing these fields after Awake has no effect.
        Application.targetFrameRate = frameRate;
        Input.multiTouchEnabled = multiTouchEnabled;
    }
    void Start()
    {
        PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
        PluginManager.Instance.OnAdsShowHandler += OnAdsShowHandler;
    }
    void OnApplicationWillEnterForeground()
    {
        if (onAppResume != null)
            onAppResume.Invoke();
        //显示插屏广告
        if (!PluginManager.Instance.IsAdRemovedByIAP)
        {
            // buildIndex > showBannerSceneIdx - 1 means an index at or above showBannerSceneIdx;
            // with 2, scenes 2 and up qualify.
            if (SceneManager.GetActiveScene().buildIndex > PluginManager.Instance.showBannerSceneIdx - 1 && !PluginManager.Instance.isIap && !PluginManager.Instance.CheckScreenAdIsShowed())
            {
                Debug.Log("OnApplicationWillEnterForeground: will show interstitial.");
                GlobalBlackPopUp.ShowLoading(() =>
                {
                    // If the ad does not show, the loading overlay is taken down here; otherwise
                    // OnAdsRemoveHandler removes it when the ad closes.
                    if (!PluginManager.Instance.adsPlugin.ShowAd((int)AdType.GA_INTERSTITIAL_PLAY))
                        GlobalBlackPopUp.Remove();
                });
            }
        }
    }

    private int _ads = 0;
    private float _canClickTime = 0f;
    private void OnAdsShowHandler(AdType type)
    {
        if (type == AdType.VASTON_INTERSTITIAL || type == AdType.VASTON_POP)
        {
            _ads++;
            _canClickTime = 3f;
            print("Ads>>" + (_ads));
        }
    }
    private static Action iv;
    private void OnAdsRemoveHandler(AdType type)
    {
        if (type == AdType.VASTON_INTERSTITIAL || type == AdType.VASTON_POP)
        {
            _ads--;
            print("Ads>>" + (_ads));
            GlobalBlackPopUp.Remove();
        }
    }
    
    void Update()
    {
        // Counts down per frame, not per second: 3 lasts 300 frames, about five seconds at 60
        // frames per second.
        _canClickTime -= 0.01f;
        if (_canClickTime < 0f && _ads > 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                print("Ads>> click");
                PluginManager.Instance.OnInterstitialRewardAction = null;

                // Clearing the count afterwards makes later presses do nothing until another ad is
                // shown.
                PluginManager.Instance.SendMessage("OnAdsCollapsed", "{\"ad_type\":\"2722\"}");
                _ads = 0;

                Time.timeScale = 1f;
                AudioListener.pause = false;
            }
        }
    }
    #region Android接口
    public void SendEnterGame()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                jo.Call("sendEnterGame");//调用类的方法
            }
        }
    }
    #endregion
}
