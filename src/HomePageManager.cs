/*
 * Runs the home screen. Init hides the play button, and once the loading screen is gone a timed
 * intro brings in the logo, the girl and two boy animations and finally reveals a pulsing play
 * button. Pressing play loads the LoadingPage scene with StoryPage queued as its target. Escape
 * opens a quit confirmation.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class HomePageManager : GamePageManager
{
    [Space]
    public Animator logoAnimator;

    [Space]
    public Animator girl;

    public Transform arm;

    public Spine.Unity.SkeletonAnimation boy1;

    public Spine.Unity.SkeletonAnimation boy2;

    public Image btnPlay;

    public SpriteRenderer bg;

    public RectTransform btnStore;

    public RectTransform btnRateus;

    public string privacyUrl;

    /// <summary>
    /// The play button starts at zero scale with its Button disabled, so it can't be pressed before
    /// ShowAnim reveals it. The store and rate-us buttons move to anchored y 177 over 0.1 seconds.
    /// </summary>
    protected override void Init()
    {
        this.bg.sprite = BasePageManager.loadedSprite["HUGS1005/bg/homebg.jpg"];
        this.btnPlay.transform.localScale = Vector3.zero;
        this.btnPlay.GetComponent<Button>().enabled = false;
        this.btnStore.DOAnchorPosY(177f, 0.1f, false);
        this.btnRateus.DOAnchorPosY(177f, 0.1f, false);
    }

    /// <summary>
    /// When a GlobalLoading exists, the intro waits for its onRemoved callback, which also sets the
    /// banner scene index to 0. Otherwise the intro starts at once.
    /// </summary>
    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_home", false);
        AudioManager.Instance.bgMusicVolume = 0.5f;
        if (GlobalLoading.Instance)
        {
            GlobalLoading.Instance.onRemoved = delegate()
            {
                this.StartCoroutine(this.ShowAnim());
                PluginManager.Instance.showBannerSceneIdx = 0;
            };
        }
        else
        {
            this.StartCoroutine(this.ShowAnim());
        }
    }

    /// <summary>
    /// A fixed timeline: music at 1 second, two frames later the logo, then 2 seconds later the
    /// girl plays D3 and walks to x 0.15 over 6.5 seconds while boy1 appears. boy1 walks a second
    /// later. boy2 takes boy1's place at the same x 7 seconds after that. The play button therefore
    /// grows in about 11 seconds after the start.
    /// </summary>
    private IEnumerator ShowAnim()
    {
        yield return new WaitForSeconds(1f);
        AudioManager.Instance.PlayMusic("Home/home", 1f, false, true, true);
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        this.logoAnimator.transform.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);
        this.girl.Play("D3");
        this.girl.transform.DOMoveX(0.15f, 6.5f, false);
        this.boy1.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        this.boy1.transform.DOMoveX(-3.13f, 6.1f, false);
        yield return new WaitForSeconds(5f);
        this.arm.SetPosZ(-0.024f);
        this.arm.GetComponent<Bones2D.Slot>().manualZ = true;
        yield return new WaitForSeconds(2f);
        this.girl.Play("breathe3");
        this.boy1.gameObject.SetActive(false);
        this.boy2.transform.SetPosX(this.boy1.transform.position.x);
        this.boy2.gameObject.SetActive(true);
        // The coroutine waits for the 0.5-second OutBack scale-up before enabling clicks. The
        // button then pulses between 1 and 0.9 forever.
        yield return this.btnPlay.transform.DOScale(Vector3.one, 0.5f).SetEase(Ease.OutBack).WaitForCompletion();
        this.btnPlay.GetComponent<Button>().enabled = true;
        AudioManager.Instance.PlaySoundEffect("Home/Play button", 1f, 0f, true);
        this.btnPlay.transform.DOScale(Vector3.one * 0.9f, 1.5f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(1.5f);
    }

    public void OnClickPlay()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common2", 1f, 0f, true);
        this.btnPlay.GetComponentInChildren<Particle2DUGUI>().Play();
        this.StartCoroutine(this.GotoNext());
    }

    /// <summary>
    /// The one-second wait leaves time for the click particle and sound before the scene change.
    /// loadingScenes must be set before LoadingPage loads.
    /// </summary>
    private IEnumerator GotoNext()
    {
        yield return new WaitForSeconds(1f);
        UnlockManager.loadingScenes = "StoryPage";
        SceneManager.LoadScene("LoadingPage");
        yield break;
    }

    public void OnClickReset()
    {
    }

    public void OnClickRateus()
    {
        BasePopUp.Show<RateUsPopUp>("RateUsPopUp", null);
    }

    public void OnClickPrivacy()
    {
        Application.OpenURL(this.privacyUrl);
    }

    private void OnDisable()
    {
    }

    /// <summary>
    /// Escape opens a quit confirmation only when no Loading3 is present and no confirmation is
    /// already open, so repeated presses don't stack popups. The game quits only if the player
    /// confirms.
    /// </summary>
    private void Update()
    {
        if (Loading3.Instance == null && Input.GetKeyDown(KeyCode.Escape) && ConfirmPopUpController.instance == null)
        {
            ConfirmPopUpController confirmPopUpController = ConfirmPopUpController.CreateAlert();
            confirmPopUpController.Show(ConfirmPopUpController.PopupType.Quit_Game, delegate(bool result)
            {
                if (result)
                {
                    PluginManager.Instance.QuitGame();
                }
            });
        }
    }
}
