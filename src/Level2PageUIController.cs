/*
 * Drives this level's UI overlay: a looping hand hint, the intro slide-in of the tool bar and
 * corner buttons, showing and hiding the tool bar, and a progress scrollbar. ShowUI and GoNext are
 * coroutines, so callers must run them with StartCoroutine. ToolProcessStart sets a flag and a
 * tool index. Until ToolProcessEnd clears the flag, Update copies a completion rate from the view
 * controller's band or shoes controller into the scrollbar every frame. GoNext stores level 3 as
 * the current level and loads the loading scene with MapPage as the target.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Level2PageUIController : MonoBehaviour {

    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform firstBar;
    public RectTransform handTip;
    public Scrollbar process;


    bool m_isProcess;
    /// <summary>
    /// The running hand-hint sequence, kept so it can be killed before a new one starts or when the
    /// hint is hidden.
    /// </summary>
    Sequence m_HandTipQue;
    /// <summary>
    /// Picks which completion rate Update reads: 4 is the band rate, 5 the light rate and 6 the
    /// hammer rate. Any other value leaves the scrollbar unchanged.
    /// </summary>
    int m_toolIndex;

    void Awake () {
        // The tool bar starts hidden until ShowUI or ShowFirstBar activates it.
        firstBar.gameObject.SetActive(false);
    }

    public void Init () {
    }


    public void UnlockContents () {
    }

    public void UnlockLevels () { 
    }


    public void HideHandTip () {
        // Kill(false) stops the loop where it is without completing it, then the hand is hidden.
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip (Vector3 startPos, Vector3 endPos, float during) {

        // Kills any earlier hint first so that only one sequence loops on the shared hand object.
        m_HandTipQue.Kill(false);

        handTip.gameObject.SetActive(true);

        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        // Moving the hand to the last sibling draws it above the other UI elements under the same
        // parent.
        handTip.transform.SetAsLastSibling();

        // One loop is fade-in 0.2 s, a glide to endPos over during seconds, fade-out 0.2 s, then a
        // 0.2 s pause. With during = 1, each cycle takes 1.6 s. SetLoops(-1) repeats it until
        // HideHandTip or the next ShowHandTip kills it.
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();

    }

    public IEnumerator ShowUI () {

        BlockLayer.Show("HUGS1005/BlockLayer2");

        firstBar.gameObject.SetActive(true);

        // Children 1 to 7 are pushed 200 units left, skipping child 0, so that each can slide back
        // in after the bar arrives.
        for (int i = 1; i < firstBar.childCount && i < 8; i++) {
            var child = firstBar.GetChild(i) as RectTransform;
            var pos = child.anchoredPosition;
            pos.x -= 200;
            child.anchoredPosition = pos;
        }

        yield return new WaitForSeconds(0.4f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1);
        // Waits until the bar reaches x = 85. OutBack overshoots slightly before settling.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);

        for (int i = 1; i < firstBar.childCount && i < 8; i ++) {
            var child = firstBar.GetChild(i) as RectTransform;
            // Each child tweens 200 units right, back to its layout position, over 0.25 s. The 0.1
            // s wait staggers the children.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);

            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1);
        }

        // The block layer shown at the start is removed here, once all tool tweens have been
        // started.
        BlockLayer.Remove(0);

        yield return new WaitForSeconds(0.25f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1);

        // The corner buttons drop in with staggered delays of 0.1 s and 0.2 s.
        btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);            
        btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);
    }


    public void ShowFirstBar () {
        // Stops a HideFirstBar tween still running, whose end would hide the bar again.
        firstBar.DOKill(false);
        firstBar.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1);
        // x = 85 is the same rest position the bar reaches in ShowUI.
        firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.InBack);
    }

    public void HideFirstBar () {
        // Kills a running ShowFirstBar tween so the two slides don't fight over the position. The
        // bar is only deactivated once it reaches x = -90.
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1);
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() => {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void HideAllBar () {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1);
        // Slides farther, to x = -150. Unlike HideFirstBar, this neither kills running tweens nor
        // deactivates the bar.
        firstBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InBack);
    }

    public void OnClickNext () {
        btnNext.gameObject.SetActive(false);
        HideAllBar();
        // The next button is hidden first so it can't be pressed twice. The story coroutine is
        // started on the story controller, so it runs on that object.
        Level2PageManager.Instance.storyController.StartCoroutine(Level2PageManager.Instance.storyController.ShowAnim());
    }

    public IEnumerator GoNext () {

        AudioManager.Instance.PlaySoundEffect("UI/MagicWand", 1);
        Level2PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2);
        // The next level is fixed at 3 and saved before the scene switch.
        int nextLv = 3;
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
    }


    public void ToolProcessStart (int toolIndex) {
        m_isProcess = true;
        m_toolIndex = toolIndex;
        process.gameObject.SetActive(true);
    }

    public void ToolProcessEnd () {
        m_isProcess = false;
        process.gameObject.SetActive(false);
    }

    /// <summary>
    /// Scrollbar.size is clamped to 0 to 1, so a rate of 0.5 fills half the track.
    /// </summary>
    void Update () {
        if (m_isProcess) {
            if (m_toolIndex == 4) {
                process.size = Level2PageManager.Instance.viewController.bandController.bandCompleteRate;
            } else if (m_toolIndex == 5) {
                process.size = Level2PageManager.Instance.viewController.shoesController.lightCompleteRate;
            } else if (m_toolIndex == 6) {
                process.size = Level2PageManager.Instance.viewController.shoesController.hammerCompleteRate;
            }
        }
    }



}
