/*
 * Shows a yes/no confirmation popup and passes the player's answer to a callback. CreateAlert
 * builds it from a Resources prefab under the root Canvas, Show picks the message image and
 * animates the popup in, and a YES or NO click stores the answer and runs Close. Close animates
 * the popup out, then calls the callbacks with the answer and destroys the popup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ConfirmPopUpController : MonoBehaviour
{
	
	public static ConfirmPopUpController instance;
	
	public Image mask;
	public RectTransform container;
	public enum PopupType
	{
		Quit_Game,
		Return_Home,
		Return_map,
	}

	public Image txtInfo1;
	public Image txtInfo2;
	public Image txtInfo3;

	public event Action<bool> OnCallBack;

	bool m_result;

	/// <summary>
	/// Starts transparent and scaled to zero, so nothing shows until Show animates it in.
	/// </summary>
	void Awake(){
		instance = this;
		var cor = mask.color;
		cor.a = 0;
		mask.color = cor;
		container.localScale = Vector3.zero;
	}

	public void Show(PopupType type, Action<bool> callBack){
		// Each type hides the two images of the other types. They are never shown again, which
		// holds because each popup is destroyed after one use.
		if (type == PopupType.Quit_Game) {
			txtInfo2.gameObject.SetActive (false);
			txtInfo3.gameObject.SetActive (false);
		} else if (type == PopupType.Return_Home) {
			txtInfo1.gameObject.SetActive (false);
			txtInfo3.gameObject.SetActive (false);
		} else if (type == PopupType.Return_map) {
			txtInfo1.gameObject.SetActive (false);
			txtInfo2.gameObject.SetActive (false);
		}

        Messenger.DispatchEvent ("event_popup");
		container.localScale = Vector3.zero;
		// Adds rather than replaces, so calling Show twice makes the answer reach both callbacks.
		OnCallBack += callBack;	
		mask.DOFade (0.5f, 0.25f);
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_open", 1f, 0.5f, true);
		container.DOScale (Vector3.one, 0.7f).SetEase (Ease.OutQuart).SetDelay(0.5f);
	}

	public void OnClickYES(){
		// Close sets enabled to false, so clicks during the closing animation are ignored.
		if (enabled) {
			AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1f, 0f, true);
			m_result = true;
			Close ();
		}
	}

	public void OnClickNO(){
		if (enabled) {
			AudioManager.Instance.PlaySoundEffect ("UI/button_common", 1f, 0f, true);
			m_result = false;
			Close ();
		}
	}

	void Close(){
		this.enabled = false;
		Button[] btns = GetComponentsInChildren<Button> ();
		foreach (Button btn in btns) {
			btn.enabled = false;
		}
		AudioManager.Instance.PlaySoundEffect ("UI/pop_up_close", 1f, 0.5f, true);
		// The scale-down runs from 0.5 s to 1.2 s and the mask fade from 1.0 s to 1.3 s, so
		// callbacks fire only after the container has vanished.
		container.DOScale(0f, 0.7f).SetDelay(0.5f).SetEase (Ease.InQuart);
		mask.DOFade (0f, 0.3f).SetDelay (1f)
			.OnComplete (() => {
				if (OnCallBack != null) {
					OnCallBack (m_result);
				}
				OnCallBack = null;
				Destroy (gameObject);
			});

	}

	/*
	 * 当需要弹出Confirm框的时候，外部调用该方法
	 * 该方式会从resources中加载prefab实例
	 */
	public static ConfirmPopUpController CreateAlert(){
		RectTransform prefab = Resources.Load<RectTransform> ("HUGS1005/ConfirmPopUp");
		if (prefab) {
			RectTransform go = GameObject.Instantiate (prefab);
			// SetParent keeps the world position by default, so local scale and position are reset
			// afterwards. Returns null when the prefab is not found.
			go.SetParent (GameObject.Find ("/Canvas").transform);
			go.localScale = Vector3.one;
			go.localPosition = Vector3.zero;
			return go.GetComponent<ConfirmPopUpController> ();
		}
		return null;
	}

	void OnDestroy(){
		instance = null;
	}
		
}
