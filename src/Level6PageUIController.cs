/*
 * Controls the level's on-screen UI: tool bars that slide in and out, a looping hand hint, a
 * progress bar, and the buttons that start and finish the story. OnClickNext starts the story
 * controller's ShowAnim, and the story's last step calls GoNext. GoNext saves progress and loads
 * the loading scene. The other methods reach the shared scene state through
 * Level6PageManager.Instance.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;

public class Level6PageUIController : MonoBehaviour
{
    public RectTransform btnMap;
    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform firstBar;
    public RectTransform secondBar;
    public RectTransform content;
    public RectTransform handTip;
    public Scrollbar process;
    /// <summary>
    /// m_isProcess and m_toolIndex decide whether Update feeds the progress bar and which tool's
    /// value it reads.
    /// </summary>
    bool m_isProcess;
    Sequence m_HandTipQue;
    int m_toolIndex;
    void Awake()
    {
        firstBar.gameObject.SetActive(false);
    }

    public void Init()
    {
    }

    public void UnlockContents()
    {
        // Inactive children are included, so buttons that are hidden also unlock. Only buttons of
        // the Full_Decora shop type are unlocked.
        foreach (ToolIconButton btn in secondBar.GetComponentsInChildren<ToolIconButton>(true))
        {
            if (btn.iapShopType == IapPopUp.IapShopType.Full_Decora)
            {
                btn.Unlock(true);
            }
        }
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
        // The previous hint loop is killed first so that two sequences never move handTip at once.
        m_HandTipQue.Kill();
        handTip.gameObject.SetActive(true);
        handTip.GetComponentInChildren<Image>().color = Color.white;
        handTip.position = startPos;
        // Making handTip the last sibling draws the hand above the other UI elements.
        handTip.transform.SetAsLastSibling();
        m_HandTipQue = DOTween.Sequence();
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(1, 0.2f));
        m_HandTipQue.Append(handTip.DOMove(endPos, during).SetEase(Ease.Linear));
        m_HandTipQue.Append(handTip.GetComponentInChildren<Image>().DOFade(0, 0.2f));
        m_HandTipQue.AppendInterval(0.2f);
        // One cycle is a 0.2s fade-in, the move, a 0.2s fade-out and a 0.2s pause; with during = 1
        // a cycle lasts 1.6s. It repeats until HideHandTip or another ShowHandTip kills it.
        m_HandTipQue.SetLoops(-1);
        m_HandTipQue.Play();
    }

    public IEnumerator ShowUI()
    {
        // Input is blocked while the bar animates in and is released after the last button has
        // started moving.
        BlockLayer.Show("HUGS1005/BlockLayer2");
        firstBar.gameObject.SetActive(true);
        // Children 1 to 7 are pushed 200 units left, so they can slide back one by one after the
        // bar arrives. Child 0 is left in place.
        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            Vector2 v = child.anchoredPosition;
            v.x -= 200;
            child.anchoredPosition = v;
        }
        yield return new WaitForSeconds(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        yield return firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.OutQuad).WaitForCompletion();

        yield return new WaitForSeconds(0.05f);
        for (int i = 1; i < firstBar.childCount && i < 8; i++)
        {
            RectTransform child = firstBar.GetChild(i) as RectTransform;
            // Each button slides back by 200 units. The buttons start 0.1s apart, so their 0.25s
            // slides overlap.
            child.DOAnchorPosX(child.anchoredPosition.x + 200, 0.25f).SetEase(Ease.OutQuad);
            yield return new WaitForSeconds(0.1f);
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
        }
        BlockLayer.Remove();
        yield return new WaitForSeconds(0.25f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        // The staggered delays make the map and photo buttons drop before the more-games button.
        btnMap.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.1f);
        btnMoregame.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.2f);
        btnPhoto.DOAnchorPosY(-160, 0.2f).SetEase(Ease.OutQuad).SetDelay(0.1f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.5f);
    }

    public void HideFirstBar()
    {
        firstBar.DOKill();
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InQuad).OnComplete(() =>
        {
            firstBar.gameObject.SetActive(false);
        });
    }

    public void ShowSecondBar()
    {
        // Each callback starts the next motion. The content list jumps to 557, the first bar
        // slides out, then the second bar slides in, and only after that does the list scroll back
        // to 0 over 1s.
        content.DOAnchorPosY(557, 0.1f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-90, 0.4f).SetEase(Ease.InQuad).OnComplete(() =>
        {
            secondBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.InQuad).OnComplete(() =>
            {
                content.DOAnchorPosY(0, 1f);
            });
        });

    }

    public void HideSecondBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        secondBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InQuad).OnComplete(() =>
        {
                firstBar.DOAnchorPosX(85, 0.4f).SetEase(Ease.InQuad);
                // After the first bar returns, the manager's step flags are checked. If step 1 is
                // done but step 2 is not, the juice is disabled; if step 3 is done but step 4 is
                // not, the drink is loaded.
                if (!Level6PageManager.Instance.STEP_2&& Level6PageManager.Instance.STEP_1)
                {
                    Level6PageManager.Instance.viewController.juice.enabled = false;
                }
                if (!Level6PageManager.Instance.STEP_4&& Level6PageManager.Instance.STEP_3)
                {
                    Level6PageManager.Instance.viewController.LoadDrink();
                }
        });
    }

    public void HideAllBar()
    {
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing");
        firstBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InQuad);
        secondBar.DOAnchorPosX(-150, 0.4f).SetEase(Ease.InQuad);
    }
    public void OnClickNext(){
        btnNext.gameObject.SetActive(false);
        HideAllBar();
         // ShowAnim runs on the story controller, so that controller's OnClickSkip can stop it and
         // start it again.
         Level6PageManager.Instance.storyController.StartCoroutine(Level6PageManager.Instance.storyController.ShowAnim());
    }

    public IEnumerator GoNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level6PageManager.Instance.levelfinishParticle.Play();
        yield return new WaitForSeconds(2f);
        int nextLv = 1;

        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();
        UnlockManager.instance.SaveLvCompleteCount();
        // The target scene name is stored before LoadingPage is loaded.
        UnlockManager.loadingScenes = "End";
        SceneManager.LoadScene("LoadingPage");
    }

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
        if (m_isProcess)
        {
            if (m_toolIndex == 1)
            {
                // The bar tracks the shake completion rate only when tool 1 is in progress. For
                // any other tool index the bar is shown but its size is never updated here.
                process.size = Level6PageManager.Instance.viewController.shakeCompleteRate;
            }
        }
    }
}
