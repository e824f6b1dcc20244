/*
 * Runs the level's on-screen UI: an intro coroutine that slides the tool bar and its buttons into
 * view, tweens that show and hide that bar, a looping hand hint and a progress bar.
 * ToolProcessStart sets a tool index, and until ToolProcessEnd, Update copies the matching popup's
 * completion rate from the view controller into the scrollbar each frame. OnClickNext hides the
 * bar and runs the story controller's animation. GoNext plays a particle, waits two seconds,
 * stores level 5 as current and loads the loading scene with the map page named as its target.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using UnityEngine.SceneManagement;

public class Level4PageUIController : MonoBehaviour {

    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform firstBar;
    public RectTransform handTip;
    public Scrollbar process;

    /// <summary>
    /// True only between ToolProcessStart and ToolProcessEnd, and gates the progress polling in
    /// Update.
    /// </summary>
    bool m_isProcess;


    void Awake() {
        // The bar starts hidden, and ShowUI or ShowFirstBar makes it active again before sliding
        // it in.
        firstBar.gameObject.SetActive(false);
    }

    public void Init() {

    }

    public void UnlockContents() {

    }

    public void UnlockLevels() {

    }

    /// <summary>
    /// Holds the running hint sequence so that the next ShowHandTip or HideHandTip can kill it.
    /// Kill(false) stops it where it is and does not jump to its end values.
    /// </summary>
    Sequence m_HandTipQue;
    public void HideHandTip() {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during) {
        m_HandTipQue.Kill(false);
        handTip.gameObject.SetActive(true);
        // Resetting to white restores the full alpha that an earlier run's fade-out may have left
        // at 0.
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        // Moving the hand to the last sibling draws it above the other UI under the same parent.
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1f, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0f, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // One cycle is a 0.2 s fade-in, the move for `during` seconds, a 0.2 s fade-out and a 0.2
        // s pause, so during = 1 gives a 1.6 s cycle. SetLoops(-1) repeats it until it is killed.
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    //主界面动画
    public IEnumerator ShowUI() {
		// The block layer stops input while the bar and its buttons animate. It is removed before
		// the top buttons drop in.
		BlockLayer.Show ("HUGS1005/BlockLayer2");

        firstBar.gameObject.SetActive(true);
        // Only children 1 to 7 are moved, and child 0 stays put. Each one is pushed 200 units left
        // so it can slide back later. With 5 children, i runs from 1 to 4.
        for (int i = 1; i < firstBar.childCount && i < 8; i++) {
            RectTransform node = firstBar.GetChild(i) as RectTransform;
            Vector2 pos = node.anchoredPosition;
            pos.x -= 200;
            node.anchoredPosition = pos;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Waiting on WaitForCompletion makes the buttons start only after the bar has reached x =
        // 85.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();
        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < firstBar.childCount && i < 8; i++) {
            RectTransform node = firstBar.GetChild(i) as RectTransform;
			// Each button tweens 200 units back to its layout x. The next one starts 0.1 s later,
			// without waiting for this 0.25 s tween to finish.
			node.DOAnchorPosX(node.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }
		BlockLayer.Remove ();

        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The top buttons drop in with delays of 0.1 s and 0.2 s. btnNext is not moved here.
        btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
		btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f, true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f, true);
    }

    public void ShowFirstBar() {
        // Stops a HideFirstBar tween still running, whose end would hide the bar again.
        firstBar.DOKill(false);
        firstBar.gameObject.SetActive(true);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.InBack);
    }

    public void HideFirstBar() {
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The bar slides to x = -90 and is deactivated only when the tween completes. The DOKill
        // above stops a show tween that is still running.
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(() => {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void HideAllBar() {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The bar slides further, to -150, but stays active, and tweens already running on it are
        // not killed.
        firstBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InBack);
    }

    public void OnClickNext() {
        btnNext.gameObject.SetActive(false);
        HideAllBar();
        // The coroutine is started on the story controller, so it runs on that object rather than
        // on this one.
        Level4PageManager.Instance.storyController.StartCoroutine(Level4PageManager.Instance.storyController.ShowAnim());
    }

    public IEnumerator GoNext() {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level4PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2f);
        // 进入地图页
        int nextLv = 5;
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");

    }

    /// <summary>
    /// Chooses which completion rate Update shows: 1 reads pop1's iron rate and 3 reads pop3's roll
    /// rate. Any other index leaves the bar unchanged.
    /// </summary>
    int m_toolIndex;
    public void ToolProcessStart(int toolIndex) {
        m_isProcess = true;
        m_toolIndex = toolIndex;
        process.gameObject.SetActive(true);
    }

    public void ToolProcessEnd() {
        m_isProcess = false;
        process.gameObject.SetActive(false);
    }

    void Update() {
        if (m_isProcess) {
            if (m_toolIndex == 1) {
                // Scrollbar.size runs from 0 to 1. pop1 adds 0.005 for each iron hover, so 200
                // hovers fill the bar.
                process.size = Level4PageManager.Instance.viewController.pop1Controller.ironCompleteRate;
            } else if (m_toolIndex == 3) {
                process.size = Level4PageManager.Instance.viewController.pop3Controller.rollCompleteRate;
            }
        }
    }
}
