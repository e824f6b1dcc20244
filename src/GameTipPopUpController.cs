/*
 * Shows a one-button tip popup with given text. CreateAlert builds it from a Resources prefab
 * under the Canvas-tagged object, and Show sets the text and animates it in. A close click runs
 * Close, which animates it out, runs the callback and destroys it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class GameTipPopUpController : MonoBehaviour
{
	public static GameTipPopUpController instance;
	public Image mask;
	public RectTransform container;
	public Text word;

	public event Action OnCallBack;

	void Awake(){
		instance = this;
		var cor = mask.color;
		cor.a = 0;
		mask.color = cor;
		container.localScale = Vector3.zero;
	}

	public void Show(string tip,Action callBack){
		Messenger.DispatchEvent ("event_popup");
		word.text = tip;
		mask.DOFade (0.5f, 0.25f);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open", 1f, 0f, true);
		// The container scales in over 0.3 s after a 0.2 s delay, finishing 0.5 s after Show.
		container.DOScale (Vector3.one, 0.3f).SetEase (Ease.OutBack).SetDelay (0.2f);
		OnCallBack += callBack;	
	}

	public void OnClickClose(){
		// Close clears enabled, so repeated clicks are ignored.
		if (enabled) {
			AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1f, 0f, true);
			Close ();
		}
	}

	void Close(){
		this.enabled = false;
		mask.DOFade (0f, 0.25f);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_close", 1f, 0f, true);

		// The mask fade and the scale-down both take 0.3 s or less, and the callback waits for the
		// scale-down to finish.
		container.DOScale(Vector3.zero, 0.3f).SetEase (Ease.InBack)
			.OnComplete (() => {
				if (OnCallBack != null) {
					OnCallBack ();
				}
				Destroy (gameObject);
			});

	}

	/*
	 * 当需要弹出提示框的时候，外部调用该方法
	 * 该方式会从resources中加载prefab实例
	 */
	public static GameTipPopUpController CreateAlert(){
		RectTransform prefab = Resources.Load<RectTransform> ("GameTipAlertPop");
		if (prefab) {
			RectTransform go = GameObject.Instantiate (prefab);
			go.SetParent (GameObject.FindGameObjectWithTag ("Canvas").transform);
			go.localScale = Vector3.one;
			go.localPosition = Vector3.zero;
			return go.GetComponent<GameTipPopUpController> ();
		}
		return null;
	}

	void OnDestroy(){
		instance = null;
	}

}
