/*
 * Runs a pick-a-box reward popup. OnShow starts the Animator, and OnAnimComplete makes the three
 * boxes clickable. A click locks all boxes, shows the opened sprite, draws a random row from
 * datas, saves its id and loads its reward image. Once the image is loaded, ShowRewardAnim
 * animates it, waits, calls OnComplete and, when autoMap is set, heads to the map through the
 * loading scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using DG.Tweening;
using UnityEngine.SceneManagement;
/// <summary>
/// 礼物弹框
/// </summary>
public class PresentPopupController : BasePopUp
{
    [Space]
    public Image bg;
    public Image title;
    public Image box1;
    public Image box2;
    public Image box3;
    public Image reward;

    public ParticleSystem paticle;

    [Header("数据")]
    public TextAsset csv;
    public Data[] datas;//表

    [Serializable]
    public class Data
    {
        public string lv;//等级
        public string id;//表里面定义的id,需要保存的
        public string img;//资源名
    }
    public Action OnComplete;
    public bool autoMap = true;

    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1005/comm/box/bg.png"];
        title.sprite = loadedSprite["HUGS1005/comm/box/choose.png"];
        box1.sprite = loadedSprite["HUGS1005/comm/box/box1_2.png"];
        box2.sprite = loadedSprite["HUGS1005/comm/box/box2_2.png"];
        box3.sprite = loadedSprite["HUGS1005/comm/box/box3_2.png"];
    }
    protected override void OnShow()
    {
        base.OnShow();
        GetComponent<Animator>().enabled = true;
    }

    //动画播放完毕
    public void OnAnimComplete()
    {
        box1.GetComponent<Button>().interactable = true;
        box2.GetComponent<Button>().interactable = true;
        box3.GetComponent<Button>().interactable = true;
    }

    public void OnClickBox(Image img)
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1, 0, true);

        // All three are locked so only one box can open per showing.
        box1.GetComponent<Button>().interactable = false;
        box2.GetComponent<Button>().interactable = false;
        box3.GetComponent<Button>().interactable = false;

        // The opened sprite name comes from the clicked image's name, so box1 loads
        // "HUGS1005/comm/box/box1_1.png".
        img.sprite = loadedSprite["HUGS1005/comm/box/" + img.name + "_1.png"];
        img.SetNativeSize();

        // The reward starts on top of the clicked box; its animation then moves it.
        reward.rectTransform.anchoredPosition = img.rectTransform.anchoredPosition;

        //点击打开 随机从表里抓取一个数据
        Data data = datas[UnityEngine.Random.Range(0, datas.Length)];

        // Integer Random.Range excludes the upper bound, so any index from 0 to Length-1 can be
        // drawn; datas needs at least one row.
        string path = "rewards/" + data.img + ".png";
        StartCoroutine(LoadSpriteAndReplace(path, reward, obj =>
        {
            reward.SetNativeSize();
            StartCoroutine(ShowRewardAnim());
        }));
        // The id is saved at click time, before the reward image finishes loading.
        UnlockManager.instance.SaveById(data.id);
    }

    IEnumerator ShowRewardAnim()
    {
        AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0, true);
        reward.color = Color.white;

        reward.transform.localScale = Vector3.zero;
        // Both tweens last one second: the reward grows from zero while rising to y 70.
        reward.transform.DOScale(1f, 1f);
        reward.rectTransform.DOAnchorPos(new Vector2(0, 70), 1f).SetEase(Ease.OutSine);

        // Created at the same moment with a 1.2s delay, this drop to y -80 starts just after the
        // rise ends and finishes 2.2 seconds in.
        yield return reward.rectTransform.DOAnchorPos(new Vector2(0, -80), 1f).SetEase(Ease.InSine).SetDelay(1.2f).WaitForCompletion();

        box1.DOFade(0, 0.3f);
        box2.DOFade(0, 0.3f);
        box3.DOFade(0, 0.3f);

        paticle.transform.position = reward.transform.position;
        paticle.Play();
        reward.transform.DOScale(1.5f, 0.75f).SetLoops(-1, LoopType.Yoyo);
        yield return new WaitForSeconds(3);
        if (OnComplete != null)
            OnComplete();

        if (autoMap)
        {
            // Stores MapPage as the scene to load, then opens LoadingPage.
            UnlockManager.loadingScenes = "MapPage";
            SceneManager.LoadScene("LoadingPage");
        }
    }
}
