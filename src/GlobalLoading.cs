/*
 * Moves to another scene behind a fading mask, optionally shows a cross ad there, and then signals
 * entry into the game. Show creates one persistent instance, and its Start coroutine does the
 * work. When an ad is shown, OnAdRemoved finishes the sequence instead.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class GlobalLoading : MonoBehaviour
{
	public static GlobalLoading Instance;
	public Image mask;
	public string nextScene;
	public Action onRemoved;
	public bool isShowAd;

	void Awake(){
		Instance = this;
	}
	// Use this for initialization
	IEnumerator Start()
	{
		// Must survive the scene load, since the coroutine continues after it.
		DontDestroyOnLoad (gameObject);
		Messenger.Cleanup ();
		mask.color = new Color (0, 0, 0, 0);
		yield return mask.DOFade (1, 0.3f).WaitForCompletion();
		yield return SceneManager.LoadSceneAsync (nextScene);
		// A black cover hides the new scene while the ad decision is made.
		GlobalBlackPopUp.Show ();
		// ShowAd is only called when ads are wanted and not removed by purchase. If it returns
		// true, the rest waits for OnAdRemoved.
		if (isShowAd && !PluginManager.Instance.IsAdRemovedByIAP && PluginManager.Instance.adsPlugin.ShowAd (AdType.CROSS)) {
			PluginManager.Instance.OnAdsWillRemoveHandler += OnAdRemoved;
		} else {
			GlobalBlackPopUp.Remove ();
			yield return mask.DOFade (0, 0.4f).WaitForCompletion ();
			MyGlobalManager.Instance.SendEnterGame ();
			// Destroy happens at the end of the frame, so onRemoved below still runs.
			if (gameObject) {
				Destroy (gameObject);
			}
			// Coockie callback event
			if (onRemoved != null) {
				onRemoved ();
				onRemoved = null;
			}
		}
	}

	/// <summary>
	/// Reacts only to the cross ad and unsubscribes at once, so it runs just once. Unlike the no-ad
	/// path, it calls onRemoved before SendEnterGame.
	/// </summary>
	void OnAdRemoved(AdType type){
		if (type == AdType.CROSS) {
			PluginManager.Instance.OnAdsWillRemoveHandler -= OnAdRemoved;
			if (gameObject) {
				Destroy (gameObject);
			}
			// Coockie callback event
			if (onRemoved != null) {
				onRemoved ();
				onRemoved = null;
			}
			GlobalBlackPopUp.Remove ();
			MyGlobalManager.Instance.SendEnterGame ();
		}
	}

	/// <summary>
	/// Loads the specified scene behind a fading mask.
	/// nextScene: the scene to load.
	/// showAds: whether to show an ad once the scene is loaded.
	/// </summary>
	public static GlobalLoading Show (string nextScene, bool showAds)
	{
		// With an instance already present, the existing one is returned and its scene and ad
		// settings stay unchanged.
		if (Instance == null) {
			GlobalLoading go = Instantiate (Resources.Load<GlobalLoading> ("HUGS1005/GlobalLoading"));
			go.nextScene = nextScene;
			go.isShowAd = showAds;
			return go;
		}
		return Instance;
	}

}
