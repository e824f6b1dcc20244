/*
 * Drives the level map: which level tiles are uncovered and clickable, the highlighted current
 * level, the entrance animation and the sound toggle. Init sets the starting state from unlock
 * progress and may hold back one newly unlocked level, which ShowUI later uncovers with a wipe
 * animation. Clicking a tile records the chosen level and loads the loading scene, which reads
 * UnlockManager.loadingScenes to pick the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using Spine;
using Spine.Unity;

public class MapUIController : MonoBehaviour
{
    public Toggle btnSound;
    public RectTransform btnHome;
    public RectTransform btnMoregame;
    public RectTransform btnStore;

    public RectTransform container;

    public Image[] lv;
    public Image[] label;

    public SpriteRenderer bg;
    public SkeletonAnimation wipe;

    /// <summary>
    /// One-based number of the level awaiting the unlock animation. It only matters while
    /// m_HaveUnlockMap is true.
    /// </summary>
    private int m_CurrentUnlockMap;
    private bool m_HaveUnlockMap;

    void Awake()
    {
        // The toggle being on means muted, matching OnAudioChange, which stores 0 when it is on.
        btnSound.isOn = PlayerPrefs.GetInt("audio", 1) == 0;
        btnSound.onValueChanged.AddListener(OnAudioChange);
    }
    /// <summary>
    /// 解锁新关卡
    /// </summary>
    public void UnlockLevels()
    {
        UnlockScence();
    }

    //切换场景动画 - 显示全图
    public void UnlockScence()
    {
        // Uncovers the first six tiles, so lv and label need at least six entries. currentLv is
        // one-based, hence the minus one when highlighting, and any pending unlock animation is
        // cancelled.
        for (int i = 0; i < 6; i++)
        {
            lv[i].color = new Color(1, 1, 1, 0);
            lv[i].GetComponent<Button>().enabled = true;
            label[i].enabled = true;
        }
        //当前关卡
        label[UnlockManager.currentLv - 1].color = new Color(1, 1, 0, 1);
        m_HaveUnlockMap = false;
    }
    //初始化
    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1005/bg/mapbg.jpg"];
        //按已解锁数统一设置为全亮
        int unlockLevel = UnlockManager.instance.GetUnlockMapLevel();
        // On first entry, with only one level unlocked, level one is queued for the unlock
        // animation below instead of being shown at once.
        if (unlockLevel == 1)
        {
            BasePageManager.sharedData["UnlockedMap"] = 1;
        }
        else
        {
            // Levels before the newest are uncovered directly. For unlockLevel 3 that is indices 0
            // and 1; whether index 2 is shown now or animated later depends on the branch below.
            for (int i = 0; i < unlockLevel - 1; i++)
            {
                lv[i].color = new Color(1, 1, 1, 0);
                lv[i].GetComponent<Button>().enabled = true;
                label[i].enabled = true;
            }
        }
        //当前解锁某个关卡
        if (BasePageManager.sharedData.ContainsKey("UnlockedMap"))
        {
            // The key is removed after it is read, so the animation plays only once per unlock.
            m_CurrentUnlockMap = (int)BasePageManager.sharedData["UnlockedMap"];
            BasePageManager.sharedData.Remove("UnlockedMap");
            m_HaveUnlockMap = true;
        }
        else
        {
            lv[unlockLevel - 1].color = new Color(1, 1, 1, 0);
            lv[unlockLevel - 1].GetComponent<Button>().enabled = true;
            label[unlockLevel - 1].enabled = true;
            //当前关卡
            label[UnlockManager.currentLv - 1].color = new Color(1, 1, 0, 1);
        }

        if (UnlockManager.instance.GetUnlockFullVersion() || UnlockManager.instance.GetUnlockAllLevel())
        {
            UnlockScence();
        }
    }

    public IEnumerator ShowUI()
    {
        yield return new WaitForSeconds(0.1f);
        btnHome.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0, true);

        btnMoregame.DOAnchorPosY(-60, 0.2f).SetEase(Ease.OutBack).SetDelay(0.1f);
        var rect = (btnSound.transform as RectTransform);
        rect.DOAnchorPosY(-50, 0.2f).SetEase(Ease.OutBack).SetDelay(0.2f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.2f, true);

        btnStore.DOAnchorPosX(80, 0.3f).SetEase(Ease.OutBack).SetDelay(0.4f);
        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1, 0.4f, true);

        yield return new WaitForSeconds(1f);
        if (m_HaveUnlockMap)
        {
            // Moves the wipe to an offset from the tile being unlocked. The cover then fades over
            // five seconds, while the label and button switch on after three.
            wipe.transform.DOLocalMove(lv[m_CurrentUnlockMap - 1].transform.localPosition - new Vector3(110, 1054), 1);
            yield return new WaitForSeconds(1f);

            wipe.AnimationName = "animation";

            var index = m_CurrentUnlockMap - 1;
            AudioManager.Instance.PlayMusic("Tool/Clean Window", 1, false, false, true);

            lv[index].DOFade(0, 5);
            yield return new WaitForSeconds(3f);
            label[index].enabled = true;
            label[index].color = new Color(1, 1, 0, 1);
            lv[index].GetComponent<Button>().enabled = true;
            wipe.transform.DOLocalMove(new Vector3(83, -1700), 1);
            MapPageManager.Instance.togetherParticle.transform.position = lv[index].transform.position;
            MapPageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0, true);
        }
    }

    private void OnAudioChange(bool flag)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);
        btnSound.GetComponent<Toggle>().isOn = flag;
        // Muted is stored as 0 and unmuted as 1, the values the loading overlays read back when
        // restoring volume.
        PlayerPrefs.SetInt("audio", flag ? 0 : 1);
        AudioListener.volume = flag ? 0 : 1;
        PlayerPrefs.Save();
    }
    //点击进入关卡场景
    public void OnClickLevel(int level)
    {
        // level is a zero-based tile index and gotoLevel receives it plus one, so clicking index 2
        // loads level3. The block layer is removed in gotoLevel after its two one-second waits.
        BlockLayer.Show("HUGS1005/BlockLayer2");

        AudioManager.Instance.PlaySoundEffect("Map/selectlevel", 1, 0, true);
        label[UnlockManager.currentLv - 1].color = Color.white;
        label[level].color = new Color(1, 1, 0, 1);
        label[level].transform.DOScale(1.2f, 0.5f).SetLoops(-1, LoopType.Yoyo);
        StartCoroutine(gotoLevel(level + 1));
    }

    public IEnumerator gotoLevel(int level)
    {
        yield return new WaitForSeconds(1f);

        MapPageManager.Instance.togetherParticle.transform.position = lv[level - 1].transform.position;
        MapPageManager.Instance.togetherParticle.Play();

        yield return new WaitForSeconds(1f);
        BlockLayer.Remove();
        UnlockManager.currentLv = level;
        UnlockManager.instance.SaveCurrentlv();
        // The loading scene's manager reads this name to pick the overlay and the target scene.
        UnlockManager.loadingScenes = "level" + level;
        SceneManager.LoadScene("LoadingPage");
    }
}
