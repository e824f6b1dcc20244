/*
 * Runs a shoe-repair minigame as a pop-up in which each dragged tool's hover callback advances a
 * fixed chain of stages and reveals the next tool. The pen marks four dots, the scissors split the
 * elastic, a lighter fades the cut edges, two elastic pieces and a ribbon are placed, and a hammer
 * fades in the wrinkle. Stages hand over through the drag component's OnTweenOverAction, which
 * fires when a tool finishes sliding back. Particles and the tool bar that changes on close belong
 * to the Level2 page manager.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;


public class ShoesController : BasePopUp
{
    [Space]
    public Image bg;
    [Space]
    public Image edge1;
    [Space]
    public Image edge2;
    [Space]
    public Image wrinkle;
    /// <summary>
    /// Four dots: elastic piece 1 hides entries 0 and 1, and piece 2 hides entries 2 and 3.
    /// </summary>
    public Image[] dot;
    public RectTransform shoes;
    public RectTransform elastic;
    public RectTransform toolscissors;
    public RectTransform toollight;
    public RectTransform toolribbon;
    public RectTransform toolhammer;
    public Button btnClose;
    public Button btnComplete;
    public RectTransform handTip;

    /// <summary>
    /// Progress values grow by 0.005 per hover call and finish at 0.99, so starting from 0 a stage
    /// takes roughly 198 hover calls.
    /// </summary>
    public float lightCompleteRate;
    public float hammerCompleteRate;
    /// <summary>
    /// m_dotNum counts pen dots up to 4, and m_elasticNum counts placed elastic pieces up to 2.
    /// </summary>
    private int m_dotNum;
    private int m_elasticNum;

    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1005/bg/popbg1.png"];
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.5f);



    }

    /// <summary>
    /// 工具过程开始
    /// </summary>
    /// <param name="toolIndex"></param>
    public void ToolProcessStart(int toolIndex)
    {
        // Tool start and end are forwarded to the Level2 UI controller.
        Level2PageManager.Instance.uiController.ToolProcessStart(toolIndex);
    }

    /// <summary>
    /// 工具过程结束
    /// </summary>
    public void ToolProcessEnd()
    {
        Level2PageManager.Instance.uiController.ToolProcessEnd();
    }

    /// <summary>
    /// 悬停钢笔
    /// </summary>
    /// <param name="tool"></param>
    public void OnHoverPen(CollisionTriggerTool tool)
    {
        Transform target = tool.currentCollider.transform;
        Image dotImage = target.GetComponent<Image>();
        // A dot is already lit if its image is enabled, so each dot counts only once however long
        // the pen hovers.
        if (dotImage.enabled)
        {
            return;
        }
        dotImage.enabled = true;
        m_dotNum++;

        DestroyObject(target.Find("Arrow").gameObject);

        // The first three dots get a small burst at the dot. The fourth gets the full-screen burst
        // and queues OnPenBack for when the pen returns.
        if (m_dotNum < 4)
        {
            Level2PageManager.Instance.quanpingsmallParticle.transform.position = target.position;
            Level2PageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/pencil");
        }
        else
        {
            Level2PageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
            // Removing before adding keeps exactly one subscription even if this runs again.
            tool.drager.OnTweenOverAction -= OnPenBack;
            tool.drager.OnTweenOverAction += OnPenBack;
        }
    }

    void OnPenBack(UGUIDrag drager)
    {
        // Each back handler unsubscribes itself first, so it runs once per return and does not
        // fire for later drags of the same tool.
        drager.OnTweenOverAction -= OnPenBack;
        drager.gameObject.SetActive(false);
        // Shrinks the shoe to 0.34 and moves it aside; the elastic and scissors appear only after
        // the move completes.
        shoes.DOScale(Vector3.one * 0.34f, 0.5f);
        shoes.DOLocalMove(new Vector3(116, 204f, 0), 0.5f).OnComplete(() => {
            elastic.gameObject.SetActive(true);
            toolscissors.gameObject.SetActive(true);
        });
    }

    /// <summary>
    /// 激活剪刀动画
    /// </summary>
    /// <param name="ani"></param>
    public void OnScissorStart(Animator ani)
    {
        ani.enabled = true;
    }

    /// <summary>
    /// 关闭剪刀动画
    /// </summary>
    /// <param name="ani"></param>
    public void OnScissorEnd(Animator ani)
    {
        ani.enabled = false;
    }

    /// <summary>
    /// 悬停剪刀
    /// </summary>
    /// <param name="tool"></param>
    public void OnHoverScissor(CollisionTriggerTool tool)
    {
        // Disabling the tool and its dragging stops repeat hovers during the 0.1 s wait;
        // HoverScissorBack turns both back on.
        tool.enabled = false;
        tool.SetDragEnable(false);
        edge1.gameObject.SetActive(true);
        edge2.gameObject.SetActive(true);

        // Slides the two elastic halves 116 units apart to show the cut.
        elastic.GetChild(0).DOLocalMoveX(-116f, 0.35f);
        elastic.GetChild(1).DOLocalMoveX(116f, 0.35f);
        StartCoroutine(HoverScissorBack(tool));
    }

    void ToolScissorBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolScissorBack;
        drager.gameObject.SetActive(false);
        BlockLayer.Remove();
        toollight.gameObject.SetActive(true);
    }

    IEnumerator HoverScissorBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        // Input is blocked while the scissors slide back, and ToolScissorBack removes the block
        // when the lighter appears.
        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.OnTweenOverAction -= ToolScissorBack;
        tool.drager.OnTweenOverAction += ToolScissorBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    /// <summary>
    /// 激活打火机动画
    /// </summary>
    /// <param name="tool"></param>
    public void OnLightStart(RectTransform tool)
    {
        AudioManager.Instance.PlaySoundEffect("Tool/Lighter");
        // The lid turns to 170 degrees first, and the flame and fire sound start only when the
        // turn completes.
        tool.Find("top").DORotate(new Vector3(0, 0, 170), 0.2f).OnComplete(() => {
            tool.Find("fire").gameObject.SetActive(true);
            AudioManager.Instance.PlayMusic("Tool/fire 1", 1f ,true);
        });
    }

    /// <summary>
    /// 关闭打火机动画
    /// </summary>
    /// <param name="tool"></param>
    public void OnLightEnd(RectTransform tool)
    {
        AudioManager.Instance.PlaySoundEffect("Tool/Lighter");
        AudioManager.Instance.StopMusicByPath("Tool/fire 1");
        tool.Find("fire").gameObject.SetActive(false);
        tool.Find("top").DORotate(Vector3.zero, 0.2f);
    }

    public void OnHoverLight(CollisionTriggerTool tool)
    {
        Color newColor = edge1.color;
        // Edge alpha is set before the rate grows, so it trails by one step: at rate 0.5 the edges
        // are drawn at 0.5 and the rate becomes 0.505.
        newColor.a = 1f - lightCompleteRate;
        edge1.color = newColor;
        edge2.color = newColor;

        lightCompleteRate += 0.005f;

        // Once finished, the lighter is sent back. Later hover calls before it leaves keep raising
        // the rate, but the handler stays subscribed once.
        if (lightCompleteRate >= 0.99f)
        {
            tool.drager.OnTweenOverAction -= OnLightBack;
            tool.drager.OnTweenOverAction += OnLightBack;
            tool.drager.BackPosition();
            Level2PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
            Level2PageManager.Instance.quanpingsmallParticle.Play();
        }
    }

    void OnLightBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnLightBack;
        drager.gameObject.SetActive(false);

        // Repositions and squashes both elastic halves while the shoe returns to full size and its
        // earlier position.
        elastic.GetChild(0).DOLocalMove(new Vector3(-88, -222, 0), 0.35f);
        elastic.GetChild(0).DOScale(new Vector3(0.7f, 0.5f, 0), 0.35f);

        elastic.GetChild(1).DOLocalMove(new Vector3(136, -210, 0), 0.35f);
        elastic.GetChild(1).DOScale(new Vector3(0.6f, 0.5f, 0), 0.35f);

        shoes.DOScale(Vector3.one, 0.5f);
        shoes.DOLocalMove(new Vector3(-42, 35, 0), 0.5f).OnComplete(() => {
            elastic.gameObject.SetActive(false);
            container.Find("toolelastic1").gameObject.SetActive(true);
            container.Find("toolelastic2").gameObject.SetActive(true);
        });
    }

    public void OnHoverElastic1(CollisionTriggerTool tool)
    {
        // Hides the dragged piece's own image and lights the matching piece on the shoe instead.
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        dot[0].gameObject.SetActive(false);
        dot[1].gameObject.SetActive(false);
        shoes.Find("elastic1").GetComponent<Image>().enabled = true;
        tool.drager.OnTweenOverAction -= OnElasticBack;
        tool.drager.OnTweenOverAction += OnElasticBack;
    }

    public void OnHoverElastic2(CollisionTriggerTool tool)
    {
        tool.drager.dragTarget.GetComponent<Image>().enabled = false;
        dot[2].gameObject.SetActive(false);
        dot[3].gameObject.SetActive(false);
        shoes.Find("elastic2").GetComponent<Image>().enabled = true;
        tool.drager.OnTweenOverAction -= OnElasticBack;
        tool.drager.OnTweenOverAction += OnElasticBack;
    }

    void OnElasticBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnElasticBack;
        drager.gameObject.SetActive(false);

        // Both pieces share this handler, so the ribbon appears only after the second piece's
        // return.
        m_elasticNum++;
        if (m_elasticNum >= 2)
        {
            toolribbon.gameObject.SetActive(true);
        }
    }

    public void OnHoverRibbon(CollisionTriggerTool tool)
    {
        // The ribbon needs no return trip: the dragged image and the tool are hidden at once, and
        // the hammer is revealed.
        tool.drager.dragTarget.gameObject.SetActive(false);
        tool.gameObject.SetActive(false);
        shoes.Find("ribbon").GetComponent<Image>().enabled = true;
        toolhammer.gameObject.SetActive(true);
    }

    public void OnHoverHammer(CollisionTriggerTool tool)
    {
        hammerCompleteRate += 0.005f;
        Color newColor = edge1.color;
        // The wrinkle takes edge1's colour with the hammer's progress as alpha, so it fades in
        // from clear to about 0.99.
        newColor.a = hammerCompleteRate;
        wrinkle.color = newColor;

        if (hammerCompleteRate >= 0.99f)
        {
            // Stops the looping swing on the drag target before it is sent back.
            DOTween.Kill(tool.drager.dragTarget);
            tool.drager.OnTweenOverAction -= OnHammerBack;
            tool.drager.OnTweenOverAction += OnHammerBack;
            tool.drager.BackPosition();
            Level2PageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny");
        }
    }

    void OnHammerBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnHammerBack;
        drager.gameObject.SetActive(false);
        btnClose.gameObject.SetActive(false);
        btnComplete.gameObject.SetActive(true);
    }

    public void OnHammerStart()
    {
        // SetLoops(-1) repeats the 20-degree swing until OnHammerEnd or completion kills it.
        toolhammer.GetComponent<UGUIDrag>().dragTarget.DORotate(new Vector3(0f, 0f, 20), 0.4f).SetLoops(-1);
    }

    public void OnHammerEnd()
    {
        // Stops the endless swing from OnHammerStart, so the hammer settles and the next start
        // swings only once.
        toolhammer.GetComponent<UGUIDrag>().dragTarget.DOKill();
        toolhammer.GetComponent<UGUIDrag>().dragTarget.DORotate(Vector3.zero, 0.2f);
    }

    public void OnBtnClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        // Disabling the button guards against a second click while the pop-up closes.
        btnClose.enabled = false;
        Close();
    }

    public void OnComplete()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common");
        btnComplete.enabled = false;
        StartCoroutine(Complete());
    }

    IEnumerator Complete()
    {
        // Input stays blocked for the 1.5 s celebration before the pop-up closes.
        BlockLayer.Show("HUGS1005/BlockLayer2");

        Level2PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash");
        yield return new WaitForSeconds(1.5f);
        BlockLayer.Remove();

        // Added just before Close, so the listener is in place when the pop-up closes: Tool6 in
        // the first bar is swapped for Tool7, with a burst and sound.
        onCloseEvent.AddListener(delegate {
            Level2PageManager.Instance.uiController.firstBar.Find("Tool6").gameObject.SetActive(false);
            Level2PageManager.Instance.uiController.firstBar.Find("Tool7").gameObject.SetActive(true);
            Level2PageManager.Instance.quanpingParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/magic");
        });

        Close();
    }

    public static ShoesController Show(string name, Transform scaleCenter = null )
    {
        // Loads the prefab from Resources under "HUGS1005/" plus the given name and places it at
        // the canvas's Middle_Anchor with unit scale and zero position.
        Transform popUp = Instantiate(Resources.Load<Transform>("HUGS1005/" + name));
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        popUp.SetParent(canvas.transform.Find("Middle_Anchor"));
        popUp.transform.localScale = Vector3.one;
        popUp.transform.localPosition = Vector3.zero;

        BasePopUp popUpView = popUp.GetComponent<BasePopUp>();
        // scaleCenter is set only when the prefab has a BasePopUp; the return is null if it has no
        // ShoesController.
        if (popUpView)
        {
            popUpView.scaleCenter = scaleCenter;
        }

        return popUp.GetComponent<ShoesController>();
    }
}
