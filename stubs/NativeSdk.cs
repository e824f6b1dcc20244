// Stands in for the maker's native SDK (ads, billing, share, rate, permission, analytics): no ad is ever available, billing answers unpaid, and only a test's own call confirms a purchase.
using System;
using System.Collections;
using System.IO;
using UnityEngine;

public enum AdType
{
    CROSS,
    MIDDLE_BANNER,
    VIDEO,
    GA_INTERSTITIAL_PLAY,
    // MyGlobalManager collapses this ad by sending {"ad_type":"2722"}.
    VASTON_INTERSTITIAL = 2722,
    VASTON_POP
}

public enum SkuType
{
    INAPP
}

public class PluginManager : MonoBehaviour
{
    public class AdsPlugin
    {
        // No ad is ever available.
        public bool ShowAd(AdType type)
        {
            return false;
        }

        public bool ShowAd(int type)
        {
            return false;
        }
    }

    public class InternalSdk
    {
        public void popAlertDialog(string text)
        {
            Debug.Log("Alert: " + text);
        }

        public void rateUs()
        {
            Debug.Log("Rate us");
        }
    }

    public class SharePlugin
    {
        // Writes the PNG under persistentDataPath instead of the photo album.
        public void SaveImage(string name, byte[] bytes, int length)
        {
            string path = Path.Combine(Application.persistentDataPath, name + ".png");
            try
            {
                // On a device this folder always exists.
                Directory.CreateDirectory(Application.persistentDataPath);
                using (FileStream file = File.Create(path))
                {
                    file.Write(bytes, 0, length);
                }
            }
            catch (IOException e)
            {
                Debug.Log("Image not saved: " + e.Message);
                Instance.OnImageSaveFailed?.Invoke();
                return;
            }
            Debug.Log("Image saved: " + path);
            Instance.OnImageSaveSuccessed?.Invoke();
        }
    }

    static PluginManager instance;

    public static PluginManager Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject go = new GameObject("PluginManager");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<PluginManager>();
            }
            return instance;
        }
    }

    public readonly AdsPlugin adsPlugin = new AdsPlugin();
    public readonly InternalSdk internalSDk = new InternalSdk();
    public readonly SharePlugin sharePlugin = new SharePlugin();

    public int showBannerSceneIdx;

    public event Action<AdType> OnAdsShowHandler;
    public event Action<AdType> OnAdsWillRemoveHandler;
    public event Action<AdType> OnAdsRemoveHandler;
    public event Action<string, int, bool> OnAdsRewardHandler;
    public Action OnInterstitialRewardAction;

    public event Action<string> OnPurchaseSuccessEvent;
    public event Action<string[]> OnRestoreQuerySuccessEvent;
    public event Action OnStartIapEvent;
    public event Action OnEndIapEvent;

    public event Action OnImageSaveSuccessed;
    public event Action OnImageSaveFailed;
    // (granted, requestCode)
    public Action<bool, int> OnPermissionAction;

    // True while a store request (purchase or restore) is in progress.
    public bool isIap { get; private set; }

    public bool IsAdRemovedByIAP
    {
        get { return PlayerPrefs.GetInt("IsAdRemovedByIAP", 0) == 1; }
        set { PlayerPrefs.SetInt("IsAdRemovedByIAP", value ? 1 : 0); }
    }

    public bool CheckScreenAdIsShowed()
    {
        return false;
    }

    // No reward ad and no cross ad: the callback always reports a skip.
    public void ShowRewardAdOrShowCrossIfRewardNotReady(Action<string, int, bool> callback)
    {
        callback?.Invoke(string.Empty, 0, true);
    }

    // Reached by SendMessage with e.g. {"ad_type":"2722"}.
    void OnAdsCollapsed(string json)
    {
        int key = json.IndexOf("\"ad_type\"", StringComparison.Ordinal);
        if (key < 0)
            return;
        string rest = json.Substring(json.IndexOf(':', key) + 1);
        int end = rest.IndexOfAny(new[] { ',', '}' });
        string value = (end < 0 ? rest : rest.Substring(0, end)).Trim().Trim('"');
        AdType type;
        if (!Enum.TryParse(value, out type))
            return;
        OnAdsWillRemoveHandler?.Invoke(type);
        OnAdsRemoveHandler?.Invoke(type);
    }

    // Billing answers unpaid: the request starts and ends without a success.
    public void PurchaseById(string id, SkuType type)
    {
        Debug.Log("Purchase not completed (no billing): " + id);
        isIap = true;
        OnStartIapEvent?.Invoke();
        StartCoroutine(EndIap(null));
    }

    // A restore finds nothing.
    public void RestoreAllPurchases()
    {
        isIap = true;
        OnStartIapEvent?.Invoke();
        StartCoroutine(EndIap(new string[0]));
    }

    IEnumerator EndIap(string[] restored)
    {
        yield return null;
        // A test confirmation may have ended the request already.
        if (!isIap)
            yield break;
        if (restored != null)
            OnRestoreQuerySuccessEvent?.Invoke(restored);
        isIap = false;
        OnEndIapEvent?.Invoke();
    }

    // The only way a purchase succeeds: a test confirms it.
    public void ConfirmPurchaseForTest(string id)
    {
        OnPurchaseSuccessEvent?.Invoke(id);
        isIap = false;
        OnEndIapEvent?.Invoke();
    }

    public void AddNetworkCheckCallBack(Action<string> callback)
    {
        StartCoroutine(AnswerNetworkCheck(callback));
    }

    IEnumerator AnswerNetworkCheck(Action<string> callback)
    {
        yield return null;
        callback("connected");
    }

    // Permission is always granted.
    public void RequestPermission()
    {
        OnPermissionAction?.Invoke(true, 0);
    }

    public void QuitGame()
    {
        Application.Quit();
    }

    // Called by the host's resume command, as the device SDK does when the app comes back.
    public void SimulateApplicationResume()
    {
        GameObject global = GameObject.Find("[GlobalManager]");
        if (global != null)
            global.SendMessage("OnApplicationWillEnterForeground");
    }
}

public static class AndroidHelper
{
    // Device only: the platform here is never Android.
    public static AndroidJavaObject getIapManagerAndroidObject()
    {
        return new AndroidJavaClass("IapManager");
    }
}

public class ModuleManager
{
    public static readonly ModuleManager Instance = new ModuleManager();

    // The flag only matters to the device SDK.
    public void EnterModule(string name, bool flag = true)
    {
        Debug.Log("Module: " + name);
    }
}
