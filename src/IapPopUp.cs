/*
 * Runs the in-app store popup, which comes in a full layout or a smaller one for a single level or
 * decoration offer. OnStart subscribes to purchase events, gives the images their sprites and sets
 * the button states. Button clicks either start a purchase or restore, or apply the unlock at once
 * when run in the editor. Purchase and restore results come back through PluginManager events and
 * call the Unlock methods. These save the unlock, broadcast it and refresh the buttons, and they
 * close the small layouts. A rewarded video path calls a callback given by SetVideoUnlockCallback.
 * OnDestroy unsubscribes every handler it added.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class IapPopUp : BasePopUp
{
	public static IapPopUp Instance;
	public IapShopType shopType;
	public enum IapShopType
	{
		All,
		Full_Level,
		Full_Decora,

	}
	public Button btnFullVersion;
	public Button btnAllLevel;
	public Button btnDecoration;
	public Button btnNoAds;
	public Button btnRestore;
	public Button btnVideo;
	public Button btnStore;
	public Button btnClose;

	public Image bg;
	public Image store499;
	public Image discount;
	public Image star;
	public Image title;

	private string m_videoId;
	private string m_Alert = "The rewarding ads is not avaliable,please check your network settings & try again later.";

	void Awake(){
		Instance = this;
	}

	private System.Action callBack;

	protected override void OnStart ()
	{
		base.OnStart ();
		// Subscribes before any button is usable, so purchases started here report back to this
		// popup.
		AddIapListener ();

		if (store499) {
			store499.sprite = loadedSprite ["HUGS1005/comm/store/Store499.png"];
		}
		if (discount) {
			discount.sprite = loadedSprite ["HUGS1005/comm/store/StoreDiscount.png"];
		}
		if (star) {
			star.sprite = loadedSprite ["HUGS1005/comm/store/StoreStar.png"];
		}

		btnFullVersion.GetComponent<Image> ().sprite = loadedSprite ["HUGS1005/comm/store/BtnFullversion.png"];
		btnClose.GetComponent<Image> ().sprite = loadedSprite ["HUGS1005/comm/store/BtnClose.png"];

		// The small layouts show only the store, video and one unlock button. The full layout
		// shows every purchase button.
		if (shopType != IapShopType.All) {
			if (bg) {
				bg.sprite = loadedSprite ["HUGS1005/comm/store/MiniBg.png"];
			}
			if (title) {
				title.sprite = loadedSprite ["HUGS1005/comm/store/MiniTitle.png"];
			}
			btnStore.GetComponent<Image> ().sprite = loadedSprite ["HUGS1005/comm/store/BtnStore.png"];
			btnVideo.GetComponent<Image> ().sprite = loadedSprite ["HUGS1005/comm/store/BtnVideo.png"];
			if (shopType == IapShopType.Full_Decora) {
				btnDecoration.GetComponent<Image> ().sprite = loadedSprite ["HUGS1005/comm/store/BtnDecoration.png"];
			} else {
				btnAllLevel.GetComponent<Image> ().sprite = loadedSprite ["HUGS1005/comm/store/BtnLevels.png"];
			}

		} else {
			if (bg) {
				bg.sprite = loadedSprite ["HUGS1005/comm/store/StoreBg.png"];
			}
			if (title) {
				title.sprite = loadedSprite ["HUGS1005/comm/store/StoreTitle.png"];
			}
			btnAllLevel.GetComponent<Image> ().sprite = loadedSprite ["HUGS1005/comm/store/BtnLevels.png"];
			btnDecoration.GetComponent<Image> ().sprite = loadedSprite ["HUGS1005/comm/store/BtnDecoration.png"];
			btnNoAds.GetComponent<Image> ().sprite = loadedSprite ["HUGS1005/comm/store/BtnNoads.png"];
			btnRestore.GetComponent<Image> ().sprite = loadedSprite ["HUGS1005/comm/store/BtnRestore.png"];
		}

		InitBtns ();
	}

	/// <summary>
	/// Greys out and disables buttons for items already owned. Owning the full version covers
	/// everything else. For example, with the full version owned, all three other buttons in the
	/// full layout are disabled.
	/// </summary>
	void InitBtns(){
		bool r = UnlockManager.instance.GetUnlockFullVersion ();
		if (r) {
			btnFullVersion.enabled = false;
			btnFullVersion.GetComponent<Image> ().color = Color.gray;
			btnFullVersion.transform.DOKill ();
			store499.color = Color.gray;
			discount.color = Color.gray;
		}
		if (shopType == IapShopType.All) { //If it shows all kinds of buttons.
			if (r || UnlockManager.instance.GetUnlockAllLevel ()) {
				btnAllLevel.enabled = false;
				btnAllLevel.GetComponent<Image> ().color = Color.gray;
			}
			if (r || UnlockManager.instance.GetUnlockAllContent ()) {
				btnDecoration.enabled = false;
				btnDecoration.GetComponent<Image> ().color = Color.gray;
			}
			if (r || PluginManager.Instance.IsAdRemovedByIAP) {
				btnNoAds.enabled = false;
				btnNoAds.GetComponent<Image> ().color = Color.gray;
			}
		} else {
			if (shopType == IapShopType.Full_Decora) {
				btnAllLevel.gameObject.SetActive (false);
			} else if (shopType == IapShopType.Full_Level) {
				btnDecoration.gameObject.SetActive (false);
			}
		}
	}

	/// <summary>
	/// Raises the click full version event.
	/// </summary>
	public void OnClickGetFullVersion ()
	{
		if (!enabled) {
			return;
		}

		// In the editor, store calls are skipped and the unlock is applied directly, so the flow
		// can be tried without a store.
		if (Application.isEditor) {
			UnlockedFullVersion ();
			return;
		}
		// If the item is already owned, an alert is shown instead of a purchase. Success arrives
		// later through OnPurchaseSuccess.
		if (UnlockManager.instance.GetUnlockFullVersion ()) {
			PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased all items.");
		} else {
			PluginManager.Instance.PurchaseById (UnlockManager.full_version, SkuType.INAPP);
		}
	}

	/// <summary>
	/// Raises the click all content event.
	/// </summary>
	public void OnClickGetAllContent ()
	{
		if (!enabled) {
			return;
		}

		if (Application.isEditor) {
			UnlockAllContent ();
			return;
		}
		// The full version is checked first, because it includes this item.
		if (UnlockManager.instance.GetUnlockFullVersion ()) {
			PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased all items.");
		} else if (UnlockManager.instance.GetUnlockAllContent ()) {
			PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased this item.");
		} else {
			PluginManager.Instance.PurchaseById (UnlockManager.all_content, SkuType.INAPP);
		}
	}

	/// <summary>
	/// Raises the click all level event.
	/// </summary>
	public void OnClickGetAllLevel ()
	{
		if (!enabled) {
			return;
		}

		if (Application.isEditor) {
			UnlockAllLevel ();
			return;
		}
		if (UnlockManager.instance.GetUnlockFullVersion ()) {
			PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased all items.");
		} else if (UnlockManager.instance.GetUnlockAllLevel ()) {
			PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased this item.");
		} else {
			PluginManager.Instance.PurchaseById (UnlockManager.all_level, SkuType.INAPP);
		}
	}

	/// <summary>
	/// Raises the click no ad event.
	/// </summary>
	public void OnClickGetNoAds ()
	{
		if (!enabled) {
			return;
		}

		if (Application.isEditor) {
			UnlockNoAds ();
			return;
		}
		if (UnlockManager.instance.GetUnlockFullVersion ()) {
			PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased all items.");
		} else if (PluginManager.Instance.IsAdRemovedByIAP) {
			PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased this item.");
		} else {
			PluginManager.Instance.PurchaseById (UnlockManager.no_ads, SkuType.INAPP);
		}
	}

	public void OnClickRestore ()
	{
		if (!enabled) {
			return;
		}

		if (UnlockManager.instance.GetUnlockFullVersion ()) {
			PluginManager.Instance.internalSDk.popAlertDialog ("You've already purchased all items.");
		} else {
			// The restored ids arrive through OnRestoreQuerySuccess.
			PluginManager.Instance.RestoreAllPurchases ();
		}
	}

	/// <summary>
	/// Sets the reward run by OnClickVideo. Without a non-empty id, the video button does nothing.
	/// </summary>
	public void SetVideoUnlockCallback(string id, System.Action callBack){
		this.callBack = callBack;
		this.m_videoId = id;
	}

	public void OnClickVideo(){
		if (!enabled || string.IsNullOrEmpty(this.m_videoId))
			return;

		if (Application.isEditor) {
			OnUnlocked ();
			return;
		}
		// Reward and removal handlers are added only when the ad was not skipped. Either handler
		// later removes both.
		PluginManager.Instance.ShowRewardAdOrShowCrossIfRewardNotReady ((string name, int count, bool isSkip) => {
			if (!isSkip) {
				PluginManager.Instance.OnAdsRewardHandler += OnAdsRewardHandler;
				PluginManager.Instance.OnAdsRemoveHandler += OnAdsRemovedHandler;
			}
		});
	}

	void OnAdsRewardHandler(string itemName, int amount, bool isSkipped){
		RemoveAllVideoListeners ();
		OnUnlocked ();
		if (!isSkipped) {
			OnUnlocked ();
		}
	}

	/// <summary>
	/// Removal of a video or cross ad stops listening. Other ad types are ignored.
	/// </summary>
	void OnAdsRemovedHandler(AdType adType){
		switch (adType) {
		case AdType.VIDEO:
		case AdType.CROSS:
			RemoveAllVideoListeners ();
			break;
		}
	}

	void RemoveAllVideoListeners(){
		PluginManager.Instance.OnAdsRewardHandler -= OnAdsRewardHandler;
		PluginManager.Instance.OnAdsRemoveHandler -= OnAdsRemovedHandler;
	}

	/// <summary>
	/// The added listener destroys the popup, runs the video callback once and clears it. Then
	/// Close starts.
	/// </summary>
	void OnUnlocked(){
		onCloseEvent.AddListener (() => {
			Destroy(gameObject);
			if(callBack != null)
			{
				callBack();
			}
			callBack = null;
		});
		Close ();
	}

	/// <summary>
	/// Replaces this popup with a new one loaded by the name "IapPopUp" once this one has closed.
	/// </summary>
	public void OnClickStore ()
	{
		if (!enabled) {
			return;
		}

		onCloseEvent.AddListener (() => {
			Destroy (this.gameObject);
			BasePopUp.Show<IapPopUp> ("IapPopUp");
		});
		Close ();
	}

	/// <summary>
	/// Adds the iap listener.
	/// Start Listen iap-related notification
	/// </summary>
	void AddIapListener ()
	{
		PluginManager.Instance.OnPurchaseSuccessEvent += OnPurchaseSuccess;
		PluginManager.Instance.OnRestoreQuerySuccessEvent += OnRestoreQuerySuccess;
		PluginManager.Instance.OnStartIapEvent += OnProductRequestBegin;
		PluginManager.Instance.OnEndIapEvent += OnProductRequestEnd;
	}

	/// <summary>
	/// Removes the iap listener.
	/// </summary>
	void RemoveIapListener ()
	{
		PluginManager.Instance.OnPurchaseSuccessEvent -= OnPurchaseSuccess;
		PluginManager.Instance.OnRestoreQuerySuccessEvent -= OnRestoreQuerySuccess;
		PluginManager.Instance.OnStartIapEvent -= OnProductRequestBegin;
		PluginManager.Instance.OnEndIapEvent -= OnProductRequestEnd;
	}

	/// <summary>
	/// Ids that match none of the four products are ignored.
	/// </summary>
	void OnPurchaseSuccess (string iapId)
	{
		if (iapId.Equals (UnlockManager.full_version)) {
			UnlockedFullVersion ();
		} else if (iapId.Equals (UnlockManager.all_content)) {
			UnlockAllContent ();
		} else if (iapId.Equals (UnlockManager.all_level)) {
			UnlockAllLevel ();
		} else if (iapId.Equals (UnlockManager.no_ads)) {
			UnlockNoAds ();
		}
	}

	void OnPurchaseFailed (string iapId)
	{

	}

	void OnPurchaseCancelled (string iapId)
	{
		
	}

	void OnRestoreFailed (string iapId)
	{
	}

	/// <summary>
	/// A null or empty list does nothing. The loop stops at the full-version id, since that unlock
	/// covers the rest. For example, the ids no_ads then full_version run UnlockNoAds, then
	/// UnlockedFullVersion, and stop.
	/// </summary>
	void OnRestoreQuerySuccess (string[] iapIds)
	{
		if (iapIds != null && iapIds.Length > 0) {
			for (int i = 0; i < iapIds.Length; i++) {
				string iapId = iapIds [i];
				if (iapId.Equals (UnlockManager.full_version)) {
					UnlockedFullVersion ();
					break;
				} else {
					if (iapId.Equals (UnlockManager.all_content)) {
						UnlockAllContent ();
					} else if (iapId.Equals (UnlockManager.all_level)) {
						UnlockAllLevel ();
					} else if (iapId.Equals (UnlockManager.no_ads)) {
						UnlockNoAds ();
					}
				}
			}
		}
	}

	void OnProductRequestBegin ()
	{
		// Blocks input while a store request is in progress. OnProductRequestEnd removes the
		// block.
		BlockLayer.Show ("BlockLayer");
	}

	void OnProductRequestEnd ()
	{
		BlockLayer.Remove (0.5f);
	}

	void OnProductsNotReady ()
	{
		
	}

	/// <summary>
	/// Unlocks the full version.
	/// </summary>
	void UnlockedFullVersion ()
	{
		// The save and broadcasts happen only once, but the button states are refreshed every
		// time. Both content and level events are sent because the full version unlocks both.
		if (!UnlockManager.instance.GetUnlockFullVersion ()) {
			UnlockManager.instance.SaveUnlockFullVersion ();
			PluginManager.Instance.IsAdRemovedByIAP = true;
			Messenger.DispatchEvent ("event_unlock_content");
			Messenger.DispatchEvent ("event_unlock_level");
		}
		InitBtns ();
		// A small layout closes after its unlock, while the full store stays open for further
		// purchases.
		if (shopType != IapShopType.All) {
			Close ();
		}
	}

	/// <summary>
	/// Unlocks the all content.
	/// </summary>
	void UnlockAllContent ()
	{
		if (!UnlockManager.instance.GetUnlockAllContent ()) {
			UnlockManager.instance.SaveUnlockAllContent ();
			Messenger.DispatchEvent ("event_unlock_content");
		}
		InitBtns ();
		if (shopType != IapShopType.All) {
			Close ();
		}
	}

	/// <summary>
	/// Unlocks the all level.
	/// </summary>
	void UnlockAllLevel ()
	{
		if (!UnlockManager.instance.GetUnlockAllLevel ()) {
			UnlockManager.instance.SaveUnlockAllLevel ();
			Messenger.DispatchEvent ("event_unlock_level");
		}
		InitBtns ();
		if (shopType != IapShopType.All) {
			Close ();
		}
	}

	/// <summary>
	/// Unlocks the no ads.
	/// </summary>
	void UnlockNoAds ()
	{
		PluginManager.Instance.IsAdRemovedByIAP = true;
		InitBtns ();
	}

	protected override void OnDestroy ()
	{
		base.OnDestroy ();
		// Removing handlers that were never added has no effect on C# events, so both lists can
		// always be removed.
		RemoveIapListener ();
		RemoveAllVideoListeners ();
	}
}
