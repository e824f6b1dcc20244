/*
 * Keeps at most one full-screen cover image, reached through static methods. The cover is either
 * plain black or a loading sprite, and Remove destroys it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GlobalBlackPopUp : MonoBehaviour {

	private static GlobalBlackPopUp _Instance;

	public Image img;
	public Sprite loadingSprite;

	// Use this for initialization
	void Awake () {
		_Instance = this;
	}

	/// <summary>
	/// Does nothing, and never calls callBack, when a cover already exists.
	/// </summary>
	public static void Show(bool isFade=false,Action callBack=null){
		if (_Instance == null) {
			// Instantiate runs Awake at once, so _Instance is set before the next lines use it.
			Instantiate (Resources.Load<GlobalBlackPopUp>("HUGS1005/Black"));
			if (isFade) {
                _Instance.img.DOKill();
				_Instance.img.color = Color.clear;
				// The cover fades in over 0.3 s and holds for 0.5 s, so callBack runs about 0.8 s
				// after Show.
				Sequence sequence = DOTween.Sequence ();
				sequence.Append (_Instance.img.DOFade (1, 0.3f));
				sequence.AppendInterval (0.5f);
				sequence.OnComplete (() => {
					if (callBack != null) {
						callBack ();
					}
				});
				sequence.Play ();
			} else {
                _Instance.img.DOKill();
				_Instance.img.color = Color.black;
				if (callBack != null) {
					callBack ();
				}
			}
		}
	}

	public static void Remove(){
		if (_Instance) {
			Destroy (_Instance.gameObject);
			_Instance = null;
		}
	}

	public static void ShowLoading(Action callBack=null){
		if (_Instance == null) {
			GlobalBlackPopUp go = Instantiate (Resources.Load<GlobalBlackPopUp>("HUGS1005/Black"));
			_Instance.img.color = Color.white;
			_Instance.img.sprite = _Instance.loadingSprite;
			go.img.DOFade(1.1f, 1f).OnComplete(()=>{
				if (callBack != null) {
					callBack ();
				}
			});
		} else {
            // For an existing cover, DOKill stops its running tweens before the 0.4 s fade to full
            // opacity, then callBack runs.
            _Instance.img.DOKill();
			_Instance.img.DOFade (1f, 0.4f).OnComplete(() => {
				if (callBack != null) {
					callBack ();
				}
			});
		}
	}


}
