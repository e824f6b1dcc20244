/*
 * A popup in which dragging a comb over the hair steps through hair images 1 to 5, loaded from
 * streaming assets. After the last image, the comb is swapped for a rubber band tool once its drag
 * tween ends. Applying the band shows it on the hair, tells the story controller the hair changed
 * and replaces the close button with the complete button. Completing closes with a listener that
 * records step 1 on Level1PageManager.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class HairController : BasePopUp
{
    [Space]
    public Image bg;

    [Space]
    public Image back;

    [Space]
    public Image hair;

    [Space]
    public Image rubberband;

    public RectTransform ToolComb;

    public RectTransform ToolRubberband;

    public Button btnClose;

    public Button btnComplete;

    public RectTransform handTip;

    /// <summary>
    /// Grows by 0.005 on every comb hit and is not reset in this class. After 50 hits it has risen
    /// by 0.25.
    /// </summary>
    public float combCompleteRate;

    /// <summary>
    /// Counts hits toward the next hair image and returns to 0 every 50.
    /// </summary>
    private int m_combTick;

    /// <summary>
    /// Number of the hair image on screen. It starts at 1 in OnStart and stops loading new images
    /// once it passes 5.
    /// </summary>
    private int m_hairIndex;

    protected override void OnStart()
    {
        base.OnStart();
        this.bg.sprite = BasePageManager.loadedSprite["HUGS1005/bg/popbg1.png"];
        this.back.sprite = BasePageManager.loadedSprite["HUGS1005/makeup/hair/back.png"];
        // The first hair image loads asynchronously, so the Image only changes when the coroutine
        // finishes, not in this frame.
        string url = "makeup/hair/1.png";
        this.StartCoroutine(this.LoadTexture(url, this.hair, null));
        this.m_hairIndex = 1;
    }

    protected override void OnShow()
    {
        base.OnShow();
        this.StartCoroutine(this.Init());
    }

    private IEnumerator Init()
    {
        yield return new WaitForSeconds(1.5f);
        yield break;
    }

    public void ToolProcessStart(int toolIndex)
    {
        Level1PageManager.Instance.uiController.ToolProcessStart(1);
    }

    public void ToolProcessEnd()
    {
        Level1PageManager.Instance.uiController.ToolProcessEnd();
    }

    /// <summary>
    /// Each call counts one comb hit, and every 50th hit advances the image. Trace: after 50 hits
    /// image 2 loads, after 100 image 3, and so on until 200 hits load image 5. At 5 the handler is
    /// removed before it is added, so repeated calls never subscribe OnCombBack twice. The small
    /// particle plays at the collider. After that, hits are still counted but load nothing.
    /// </summary>
    public void OnCombComplete(CollisionTriggerTool tool)
    {
        this.m_combTick++;
        this.combCompleteRate += 0.005f;
        if (this.m_combTick == 50)
        {
            this.m_combTick = 0;
            this.m_hairIndex++;
            if (this.m_hairIndex < 6)
            {
                string url = "makeup/hair/" + this.m_hairIndex + ".png";
                this.StartCoroutine(this.LoadTexture(url, this.hair, null));
                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f, true);
                if (this.m_hairIndex == 5)
                {
                    tool.drager.OnTweenOverAction -= this.OnCombBack;
                    tool.drager.OnTweenOverAction += this.OnCombBack;
                    Level1PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
                    Level1PageManager.Instance.quanpingsmallParticle.Play();
                }
            }
        }
    }

    /// <summary>
    /// Runs when the comb's drag tween ends after the final image and unsubscribes itself, so the
    /// comb-to-band swap happens once.
    /// </summary>
    private void OnCombBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= this.OnCombBack;
        this.ToolComb.gameObject.SetActive(false);
        this.ToolRubberband.gameObject.SetActive(true);
    }

    /// <summary>
    /// Turns off the rubber band tool and hides it, shows the band on the hair and swaps the close
    /// button for the complete button before updating the story's hair.
    /// </summary>
    public void OnRubberBandComplete(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        this.rubberband.gameObject.SetActive(true);
        tool.drager.dragTarget.gameObject.SetActive(false);
        this.btnClose.gameObject.SetActive(false);
        this.btnComplete.gameObject.SetActive(true);
        Level1PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f, true);
        Level1PageManager.Instance.storyController.changeHair();
    }

    public void OnBtnClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f, true);
        // Disabling the button first keeps repeated taps from closing twice.
        this.btnClose.enabled = false;
        this.Close();
    }

    public void OnComplete()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f, true);
        this.btnComplete.enabled = false;
        this.StartCoroutine(this.Complete());
    }

    /// <summary>
    /// Builds a centred 100-pixels-per-unit sprite from a streaming-assets image and sizes the
    /// Image to the texture's pixels. The callback runs either way, and the request is disposed
    /// afterwards.
    /// </summary>
    private IEnumerator LoadTexture(string url, Image sr, Action callBack = null)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + "HUGS1005/" + url);
        yield return www;
        if (www.isDone)
        {
            Texture2D t = www.textureNonReadable;
            sr.sprite = Sprite.Create(t, new Rect(0f, 0f, t.width, t.height), Vector2.one * 0.5f, 100f, 0u, SpriteMeshType.FullRect);
            sr.GetComponent<RectTransform>().sizeDelta = new Vector2(t.width, t.height);
        }
        if (callBack != null)
        {
            callBack();
        }
        www.Dispose();
        yield break;
    }

    /// <summary>
    /// Plays the completion effects behind a 1.5-second input block, then closes. The close
    /// listener turns off Tool1 dragging and, only while STEP_1 is false, sets it, checks level
    /// completion and shows yes[0].
    /// </summary>
    private IEnumerator Complete()
    {
        BlockLayer.Show("HUGS1005/BlockLayer2");
        Level1PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash", 1f, 0f, true);
        yield return new WaitForSeconds(1.5f);
        BlockLayer.Remove(0f);
        this.onCloseEvent.AddListener(delegate()
        {
            Level1PageManager.Instance.uiController.firstBar.Find("Tool1").GetComponent<UGUIDrag>().enabled = false;
            if (!Level1PageManager.Instance.STEP_1)
            {
                Level1PageManager.Instance.quanpingParticle.Play();
                Level1PageManager.Instance.STEP_1 = true;
                Level1PageManager.Instance.CheckLevelComplete(true);
                Level1PageManager.Instance.viewController.yes[0].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f, true);
            }
        });
        this.Close();
        yield break;
    }

    /// <summary>
    /// Instantiates HUGS1005/&lt;name&gt; under the canvas's Middle_Anchor, resets scale and
    /// position, passes scaleCenter to any BasePopUp and returns the HairController component, or
    /// null if there is none.
    /// </summary>
    public static HairController Show(string name, Transform scaleCenter = null)
    {
        Transform tempTransform = UnityEngine.Object.Instantiate<Transform>(Resources.Load<Transform>("HUGS1005/" + name));
        GameObject go = GameObject.FindGameObjectWithTag("Canvas");
        tempTransform.SetParent(go.transform.Find("Middle_Anchor"));
        tempTransform.transform.localScale = Vector3.one;
        tempTransform.transform.localPosition = Vector3.zero;
        BasePopUp popup = tempTransform.GetComponent<BasePopUp>();
        if (popup)
        {
            popup.scaleCenter = scaleCenter;
        }
        return tempTransform.GetComponent<HairController>();
    }
}
