/*
 * Shows an ending overlay, then loads the map scene and removes itself. ShowLoading fades the
 * canvas group in and types a closing message; when typing finishes it raises OnLoadStart and,
 * with isAutoLoad, runs LoadScene. LoadScene loads nextScene asynchronously and raises OnLoading
 * and OnLoadEnd. It then either hands teardown to an ad-removal callback or runs RemoveLoading.
 * The object persists across the scene change, and Update can destroy it early when the plugin's
 * purchase flag is set.
 */
using TelbeRio.DataCore;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class Loading2 : MonoBehaviour
{
    public static Loading2 Instance;

    public CanvasGroup group;
    public float delay;
    public float tweenTime = 0.5f;

    private float storyTime = 0;

    public string nextScene;

    private string musicPath;
    private string story;
    private string titleText;

    public Text text0;
    public Text text1;
    public Text text2;
    public Text text3;
    public Text text4;
    public Text title;

    public bool isAutoLoad = false;
    /// <summary>
    /// Holds the running scene load. It is null before loading starts and again once it finishes,
    /// which is how Update tells the two states apart.
    /// </summary>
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
        // Kept alive across scene loads so the coroutines started on it keep running after
        // LoadScene replaces the current scene.
        DontDestroyOnLoad(gameObject);
    }

    public IEnumerator ShowLoading()
    {
        yield return new WaitForSeconds(delay);
        AudioManager.Instance.StopBgMusic();
        AudioManager.Instance.PlayMusic("End/end", 1.0f, false, false, true);

        // Overrides any earlier nextScene value, so this overlay leads to the map.
        nextScene = "MapPage";
        yield return group.DOFade(1, tweenTime).WaitForCompletion();

        AudioManager.Instance.PlayMusic("UI/Type", 1.0f, true, false, true);
        // The looping typing sound covers the 9.2 seconds the text takes to appear. The completion
        // callback stops it and starts the load.
        text1.DOText("What will Chloe do? Will she continue to date the hip-hop boy or will she let him go? Stay tuned for our next game!", 9.2f).OnComplete(() =>
        {
            AudioManager.Instance.StopMusicByPath("UI/Type");
            if (OnLoadStart != null) OnLoadStart();
            if (isAutoLoad)
            {
                StartCoroutine(LoadScene());
            }
        });
    }

    public IEnumerator LoadScene()
    {
        Messenger.Cleanup();

        if (OnLoading != null) OnLoading();

        m_ao = SceneManager.LoadSceneAsync(nextScene);
        while (!m_ao.isDone)
        {
            yield return 0;
        }
        m_ao = null;
        if (OnLoadEnd != null) OnLoadEnd();
        if (isAutoLoad)
        {
            GlobalBlackPopUp.Show(false);
            // When an ad is shown, teardown waits for the ad-removal event instead of fading out
            // here. This coroutine ends, and OnAdsRemoveHandler finishes the job.
            if (nextScene.Equals("MapPage") && UnlockManager.returnMap && !PluginManager.Instance.IsAdRemovedByIAP && PluginManager.Instance.adsPlugin.ShowAd(AdType.MIDDLE_BANNER))
            {
                PluginManager.Instance.OnAdsWillRemoveHandler += OnAdsRemoveHandler;
                yield break;
            }
            GlobalBlackPopUp.Remove();
            StartCoroutine(RemoveLoading());
        }
    }

    void OnAdsRemoveHandler(AdType type)
    {
        if (type == AdType.MIDDLE_BANNER)
        {
            PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdsRemoveHandler;
            // Tweens the listener volume from and to the saved audio setting, so it lands on 0
            // when muted and 1 otherwise.
            DOTween.To(
                () => PlayerPrefs.GetInt("audio", 1),
                x => AudioListener.volume = x,
                PlayerPrefs.GetInt("audio", 1), tweenTime);
            if (gameObject)
                GameObject.Destroy(gameObject);
            if (OnRemoved != null)
            {
                OnRemoved();
                // Cleared after one call so the subscribers are not invoked again.
                OnRemoved = null;
            }
            GlobalBlackPopUp.Remove();
        }
    }

    public IEnumerator RemoveLoading()
    {
        title.DOFade(0, tweenTime);
        text1.DOFade(0, tweenTime);
        text2.DOFade(0, tweenTime);
        text3.DOFade(0, tweenTime);
        text4.DOFade(0, tweenTime);
        yield return group.DOFade(0, tweenTime).SetDelay(0.2f).WaitForCompletion();
        DOTween.To(
                () => PlayerPrefs.GetInt("audio", 1),
                x => AudioListener.volume = x,
                PlayerPrefs.GetInt("audio", 1), tweenTime);
        Destroy(this.gameObject);
        if (OnRemoved != null) OnRemoved();
    }

    private void Update()
    {
        // Logs progress while a load runs. Between loads, a set nextScene together with the
        // plugin's isIap flag destroys the overlay outright.
        if (m_ao != null)
        {
            print("Loading scene ..." + m_ao.progress);
        }
        else if (!string.IsNullOrEmpty(nextScene) && PluginManager.Instance.isIap)
        {
            GameObject.Destroy(gameObject);
        }
    }
}
