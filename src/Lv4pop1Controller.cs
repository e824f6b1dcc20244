/*
 * A popup for ironing a shirt. Show instantiates the prefab under the canvas's Middle_Anchor, and
 * OnStart sets its sprites. Each OnHoverIron call adds 0.005 to ironCompleteRate, which the UI
 * controller shows while ToolProcessStart and ToolProcessEnd bracket the drag. Every 100 calls,
 * the shirt image is swapped for the next stage, loaded from streaming assets. At the third stage
 * the iron is sent back, and when it arrives a complete button replaces the close button.
 * OnComplete closes the popup and, on close, marks step 1 done once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using DG.Tweening;

public class Lv4pop1Controller : BasePopUp {
    [Space]
    public Image bg;
    [Space]
    public Image tshirt;
    [Space]
    public Image iron;

    public Button btnClose;
    public Button btnComplete;

    /// <summary>
    /// Grows by 0.005 for each hover call and is not capped here. Level4PageUIController.Update
    /// reads it each frame as the progress bar size.
    /// </summary>
    public float ironCompleteRate = 0;
    /// <summary>
    /// Hover calls since the last stage change, reset to 0 at 100.
    /// </summary>
    private int m_Click;

    public RectTransform handTip;

    protected override void OnStart() {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1005/bg/popbg2.png"];
        tshirt.sprite = loadedSprite["HUGS1005/Lv4/clothes/1.png"];
        iron.sprite = loadedSprite["HUGS1005/Lv4/clothes/iron.png"];
    }

    protected override void OnShow() {
        base.OnShow();
        AudioManager.Instance.PlaySoundEffect("Level4/7 - Oh my wrinkled vest");
    }

    /// <summary>
    /// The current shirt stage. OnStart shows 1.png, and OnHoverIron loads stages 2 and 3.
    /// </summary>
    int m_shirtIndex = 1;
    IEnumerator Init() {

        yield return new WaitForSeconds(2f);
    }

    public void ToolProcessStart(int toolIndex) {
        // Index 1 is always passed on, so the UI polls ironCompleteRate. The hot-air child of the
        // iron stays visible while the drag lasts.
        Level4PageManager.Instance.uiController.ToolProcessStart(1);
        iron.transform.Find("bath_hot_air").gameObject.SetActive(true);
    }

    public void ToolProcessEnd() {
        Level4PageManager.Instance.uiController.ToolProcessEnd();
        iron.transform.Find("bath_hot_air").gameObject.SetActive(false);
    }

    public void OnHoverIron(CollisionTriggerTool tool) {
        m_Click++;
        ironCompleteRate += 0.005f;
        // Stage 2 loads after 100 calls (rate 0.5) and stage 3 after 200 calls (rate 1.0). Stage 3
        // also sends the iron back. Later batches of 100 reach m_shirtIndex 4 or more and do
        // nothing.
        if (m_Click == 100) {
            m_Click = 0;
            m_shirtIndex++;
            if (m_shirtIndex < 4) {
                var url = "Lv4/clothes/" + m_shirtIndex + ".png";
                StartCoroutine(LoadTexture(url, tshirt));
                Level4PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
                Level4PageManager.Instance.quanpingsmallParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny");
                if (m_shirtIndex == 3) {
                    // Removing before adding keeps the handler subscribed once. BackPosition's
                    // tween end then calls OnIronBack.
                    tool.drager.OnTweenOverAction -= OnIronBack;
                    tool.drager.OnTweenOverAction += OnIronBack;
                    tool.drager.BackPosition();
                }
            }
        }
    }

    void OnIronBack(UGUIDrag drager) {
        drager.OnTweenOverAction -= OnIronBack;
        // Hiding the iron and the close button leaves btnComplete as the only way out.
        drager.gameObject.SetActive(false);
        btnClose.gameObject.SetActive(false);
        btnComplete.gameObject.SetActive(true);
        Level4PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny");
        Level4PageManager.Instance.storyController.changeClothes();
    }

    public void AniStart(Animator ani) {

    }

    public void AniEnd(Animator ani) {

    }

    public void HideHandTip() {
        handTip.DOKill(false);
        handTip.gameObject.SetActive(false);
    }

    public void OnBtnClose() {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnClose.enabled = false;
        Close();
    }

    public void OnComplete() {
        StartCoroutine(Complete());
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnComplete.enabled = false;
    }
    /// <summary>
    /// Loads ResManager.streamingAssetPath + "HUGS1005/" + url, for example url
    /// "Lv4/clothes/2.png". When the current sprite is not atlas-packed, it and its texture are
    /// destroyed before the new one is created with a centre pivot at 100 pixels per unit. callBack
    /// runs whether or not isDone was true.
    /// </summary>
    IEnumerator LoadTexture(string url, Image sr, System.Action callBack=null) {
        WWW www = new WWW(ResManager.streamingAssetPath + "HUGS1005/" + url);
        yield return www;
        if (www.isDone) {
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture) {
                UnityEngine.Object.DestroyImmediate(sr.sprite.texture, false);
                UnityEngine.Object.DestroyImmediate(sr.sprite, false);
            }

            var texture = www.textureNonReadable;
            sr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.one * 0.5f, 100);
            sr.enabled = true;
        }
        if (callBack != null) callBack();
        www.Dispose();
    }

    public IEnumerator Complete() {
        yield return new WaitForSeconds(0.5f);
        // The listener is added before Close so the step-1 work runs when the popup closes. Tool1
        // is disabled every time, and the rewards run only while STEP_1 is still false.
        onCloseEvent.AddListener(() => {
            Level4PageManager.Instance.uiController.firstBar.Find("Tool1").GetComponent<UGUIDrag>().enabled = false;
            if (!Level4PageManager.Instance.STEP_1) {
                Level4PageManager.Instance.quanpingParticle.Play();
                Level4PageManager.Instance.STEP_1 = true;
                Level4PageManager.Instance.CheckLevelComplete(true);
                Level4PageManager.Instance.viewController.yes[0].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
            }
        });
        Close();
    }

    public static Lv4pop1Controller Show(string name, Transform scaleCenter = null) {

        // Needs a Canvas-tagged object with a Middle_Anchor child. Scale and local position are
        // reset after SetParent, and scaleCenter goes to the BasePopUp on the instance.
        Transform go = Instantiate(Resources.Load<Transform>("HUGS1005/" + name));
        GameObject obj = GameObject.FindGameObjectWithTag("Canvas");
        go.SetParent(obj.transform.Find("Middle_Anchor"));
        go.transform.localScale = Vector3.one;
        go.transform.localPosition = Vector3.zero;
        BasePopUp popUp = go.GetComponent<BasePopUp>();

        if (popUp) {
            popUp.scaleCenter = scaleCenter;
        }
        return go.GetComponent<Lv4pop1Controller>();
    }
}
