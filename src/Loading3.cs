/*
 * Shows a loading overlay over a background chosen from UnlockManager.loadingScenes, loads
 * nextScene asynchronously, then removes itself. Awake picks and streams the background image. The
 * creator then sets nextScene and starts ShowLoading, which fades audio out and the canvas group
 * in, and calls LoadScene when isAutoLoad is set. After the load, a banner ad on the map or home
 * scene defers teardown to OnAdsRemoveHandler; otherwise RemoveLoading restores audio and destroys
 * the object.
 */
using TelbeRio.DataCore;
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Loading3 : MonoBehaviour
{
    public static Loading3 Instance;

    public CanvasGroup group;
    public Image bg;
    public float delay;
    public float tweenTime = 0.5f;

    public string nextScene;

    public bool isAutoLoad = false;
    private AsyncOperation m_ao;

    public event Action OnLoadStart, OnLoading, OnLoadEnd, OnRemoved;

    public AsyncOperation asyncOperation
    {
        get
        {
            return m_ao;
        }
    }

    void Awake()
    {
        Instance = this;
        DontDestroyOnLoad(gameObject);
        // Awake runs during instantiation, before the creator assigns nextScene, so the background
        // is chosen from UnlockManager.loadingScenes rather than from nextScene. Story and home
        // loads hide the background. A name with no branch here keeps the image as set on the
        // prefab.
        if (UnlockManager.loadingScenes == "MapPage")
        {
            StartCoroutine(LoadTexture(ResManager.streamingAssetPath + "HUGS1005/bg/mapbg.jpg", bg));
        }
        else if (UnlockManager.loadingScenes == "StoryPage" || UnlockManager.loadingScenes == "HomePage")
        {
            bg.gameObject.SetActive(false);
        }
        else if (UnlockManager.loadingScenes == "level1")
        {
            StartCoroutine(LoadTexture(ResManager.streamingAssetPath + "HUGS1005/bg/girlroom.jpg", bg));
        }
        else if (UnlockManager.loadingScenes == "level2")
        {
            StartCoroutine(LoadTexture(ResManager.streamingAssetPath + "HUGS1005/bg/lv2_bg.jpg", bg));
        }
        else if (UnlockManager.loadingScenes == "level3")
        {
            StartCoroutine(LoadTexture(ResManager.streamingAssetPath + "HUGS1005/bg/minigamebg.jpg", bg));
        }
        else if (UnlockManager.loadingScenes == "level4")
        {
            StartCoroutine(LoadTexture(ResManager.streamingAssetPath + "HUGS1005/bg/homebg.jpg", bg));
        }
        else if (UnlockManager.loadingScenes == "level5")
        {
            StartCoroutine(LoadTexture(ResManager.streamingAssetPath + "HUGS1005/bg/minigamebg.jpg", bg));
        }
        else if (UnlockManager.loadingScenes == "level6")
        {
            StartCoroutine(LoadTexture(ResManager.streamingAssetPath + "HUGS1005/Lv6/phone/bg.jpg", bg));
        }
    }

    IEnumerator LoadTexture(string url, Image sr, Action callBack = null)
    {
        // Waits for the request, builds a sprite centred on the texture at 100 pixels per unit,
        // and sizes the image's rect to the texture's pixel size. The callback runs and the
        // request is disposed after the isDone check either way.
        WWW www = new WWW(url);
        yield return www;

        if (www.isDone)
        {
            Texture2D texture = www.textureNonReadable;
            texture.wrapMode = TextureWrapMode.Clamp;
            sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);
            sr.rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
        }
        if (callBack != null) callBack();
        www.Dispose();
    }

    public IEnumerator ShowLoading()
    {
        group.alpha = 0;
        yield return new WaitForSeconds(delay);
        // Fades all audio to silence while the overlay appears. RemoveLoading or
        // OnAdsRemoveHandler later restores it.
        DOTween.To(() => AudioListener.volume, x => AudioListener.volume = x, 0, tweenTime);

        yield return group.DOFade(1, tweenTime).WaitForCompletion();

        if (OnLoadStart != null) OnLoadStart();
        if (isAutoLoad)
        {
            StartCoroutine(LoadScene());
        }
    }

    public IEnumerator LoadScene()
    {
        Messenger.Cleanup();

        if (OnLoading != null) OnLoading();
        m_ao = SceneManager.LoadSceneAsync(nextScene);
        // Yields one frame per check until the asynchronous load completes.
        while (!m_ao.isDone)
        {
            yield return 0;
        }
        m_ao = null;
        if (OnLoadEnd != null) OnLoadEnd();
        if (isAutoLoad)
        {
            GlobalBlackPopUp.Show(false);
            // Ads are only tried when returning to the map or entering the home scene. A
            // removed-ads purchase, or ShowAd returning false, falls through to the normal
            // fade-out.
            if ((nextScene.Equals("MapPage") && UnlockManager.returnMap) || nextScene.Equals("HomePage"))
            {
                if (!PluginManager.Instance.IsAdRemovedByIAP && PluginManager.Instance.adsPlugin.ShowAd(AdType.MIDDLE_BANNER))
                {
                    PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
                    yield break;
                }
            }
            GlobalBlackPopUp.Remove();
            StartCoroutine(RemoveLoading());
        }
    }
    void OnAdsRemoveHandler(AdType type)
    {
        if (type == AdType.MIDDLE_BANNER)
        {
            // Unsubscribes first so a later banner removal does not run this teardown a second
            // time.
            PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdsRemoveHandler;
            DOTween.To(
                () => PlayerPrefs.GetInt("audio", 1),
                x => AudioListener.volume = x,
                PlayerPrefs.GetInt("audio", 1), tweenTime);
            if (gameObject)
                GameObject.Destroy(gameObject);
            if (OnRemoved != null)
            {
                OnRemoved();
                OnRemoved = null;
            }
            GlobalBlackPopUp.Remove();
        }
    }

    public IEnumerator RemoveLoading()
    {
        group.gameObject.SetActive(false);
        bg.enabled = true;
        yield return group.DOFade(0, tweenTime).SetDelay(0.2f).WaitForCompletion();
        DOTween.To(
                () => PlayerPrefs.GetInt("audio", 1),
                x => AudioListener.volume = x,
                PlayerPrefs.GetInt("audio", 1), tweenTime);
        AudioListener.volume = 1;
        Destroy(gameObject);
        if (OnRemoved != null) OnRemoved();
    }

    private void Update()
    {
        if (m_ao != null)
        {
            print("Loading scene ..." + m_ao.progress);
        }
        else if (!string.IsNullOrEmpty(nextScene) && PluginManager.Instance.isIap)
        {
            // While no load is in progress, a set nextScene together with the plugin's isIap flag
            // destroys the overlay outright.
            GameObject.Destroy(gameObject);
        }
    }
}
