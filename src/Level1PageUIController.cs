/*
 * Drives the level's buttons and side bar. ShowUI slides the bar and its items in behind a block
 * layer, then drops the top buttons into place. OnClickNext hides the bar and starts the story
 * controller's ShowAnim. GoNext, which the story controller starts when the talk ends, plays the
 * finish effect, saves level 2 as current and loads the LoadingPage scene. A looping hand tween
 * shows a drag hint, and while a tool is active Update copies the matching completion rate into
 * the scrollbar.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class Level1PageUIController : MonoBehaviour
{
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform firstBar;
    public RectTransform handTip;

    public Scrollbar process;
    private bool m_isProcess;

    /// <summary>
    /// The looping hint sequence. It is killed before a new one is built, so only one loop drives
    /// handTip at a time.
    /// </summary>
    private Sequence m_HandTipQue;
    private int m_toolIndex;
	// Use this for initialization
	void Awake ()
    {
        firstBar.gameObject.SetActive(false);
	}

    public void Init()
    {

    }

    public void UnlockContents()
    {

    }

    public void UnlockLevels()
    {

    }

    public void HideHandTip()
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(false);
    }

    public void ShowHandTip(Vector3 startPos, Vector3 endPos, float during)
    {
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        handTip.transform.SetAsLastSibling();
        // Fades in over 0.2 s, moves to endPos over during, fades out over 0.2 s and pauses 0.2 s,
        // then restarts without end. One loop lasts during + 0.6 s, for example 1.6 s when during
        // is 1.
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1,0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.OutSine));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        m_HandTipQue.SetLoops(-1, LoopType.Restart);
        m_HandTipQue.Play();
    }
    public IEnumerator ShowUI()
    {
        BlockLayer.Show("HUGS1005/BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Child 0 is skipped and at most children 1 to 7 are moved. Each is pushed 200 units left
        // so the second loop can slide it back by the same 200.
        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            RectTransform child = firstBar.GetChild(i).transform as RectTransform;
            Vector2 target = child.anchoredPosition;
            target.x -= 200;
            child.anchoredPosition = target;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // WaitForCompletion holds the coroutine until the bar reaches x = 85.
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutBack).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            RectTransform child = firstBar.GetChild(i).transform as RectTransform;
            // Items start 0.1 s apart but each slide takes 0.25 s, so the slides overlap.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutBack);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }
        // Input is unblocked once every item has started sliding in, before the top buttons drop.
        BlockLayer.Remove();
        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);
    }

    public void HideFirstBar()
    {
        firstBar.DOKill(false);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The bar is deactivated only after the slide-out ends. DOKill first stops any slide still
        // running so two tweens do not move the bar at once.
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InBack).OnComplete(()=>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void HideBtns()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        btnMoregame.DOScale(Vector3.zero, 0.2f);
        btnMap.DOScale(Vector3.zero, 0.2f);
        btnPhoto.DOScale(Vector3.zero, 0.2f);
    }

    public void HideAllBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // Moves the bar further than HideFirstBar but leaves it active.
        firstBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InBack);
    }
    public void OnClickNext()
    {
        btnNext.gameObject.SetActive(false);
        HideAllBar();
        Level1PageManager.Instance.storyController.StartCoroutine(Level1PageManager.Instance.storyController.ShowAnim());
    }

    public IEnumerator GoNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level1PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2f);
        int nextLv = 2;
        // Saves level 2 as current and sets loadingScenes to MapPage before the LoadingPage scene
        // loads.
        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");
    }

    /// <summary>
    /// toolIndex 1 makes Update read the hair controller's comb rate and 2 the brush rate. Any
    /// other value shows the bar but leaves its size unchanged.
    /// </summary>
    public void ToolProcessStart(int toolIndex)
    {
        m_isProcess = true;
        m_toolIndex = toolIndex;
        process.gameObject.SetActive(true);
    }

    public void ToolProcessEnd()
    {
        m_isProcess = false;
        process.gameObject.SetActive(false);
    }

    void Update()
    {
        if(m_isProcess)
        {
            if(m_toolIndex == 1)
            {
                // Scrollbar.size is clamped to 0 to 1, so a rate outside that range shows as an
                // empty or full bar.
                process.size = Level1PageManager.Instance.viewController.hairController.combCompleteRate;
            }
            else if(m_toolIndex == 2)
            {
                process.size = Level1PageManager.Instance.viewController.brushCompleteRate;
            }
        }
    }
}
