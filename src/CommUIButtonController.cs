/*
 * Button handlers for the shared UI. Home and map record the destination in
 * UnlockManager.loadingScenes and load the LoadingPage scene, but map does so only after the
 * confirm pop-up reports true. Store opens the purchase pop-up, and camera places a screenshot
 * pop-up under the given transform.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class CommUIButtonController : MonoBehaviour
{
	static System.Action<bool> im;
	void Start () {
	}

	public void OnClickHomeButton()
	{
		UnlockManager.loadingScenes = "HomePage";
		SceneManager.LoadScene ("LoadingPage");
	}

	public void OnClickMapButton()
	{
		ConfirmPopUpController	alert = ConfirmPopUpController.CreateAlert();
		alert.Show(ConfirmPopUpController.PopupType.Return_map, (flag) => {
			if (flag)
			{
				UnlockManager.loadingScenes = "MapPage";
				SceneManager.LoadScene("LoadingPage");
			}
		});
	}

	public void OnClickStore()
	{
		BasePopUp.Show<IapPopUp>("IapPopUp", null);
	}

	//点击按钮，弹出拍照分享界面
	public void OnClickCamera(Transform trans)
	{
		//截图声字播放
		AudioManager.Instance.PlaySoundEffect("UI/button_camera", 1, 0, true);
		GameObject screenShotPopUp=Instantiate(Resources.Load<GameObject>("HUGS1005/ScreenShotPopUp"));
		screenShotPopUp.transform.SetParent(trans);
		screenShotPopUp.transform.localPosition=Vector3.zero;
		screenShotPopUp.transform.localScale=Vector3.one;
	}

}
