/*
 * A popup in which the player slides a drawer open and then drags items into a bag. When the fifth
 * item lands, the close button is replaced by a complete button. Completing plays effects, then
 * closes with a listener that records step 4 on Level1PageManager. OpenDrawer switches the bag to
 * its open images, OnHonerBag animates each dropped item into it, and m_count decides when the bag
 * closes again. Show builds the popup from a Resources prefab under the canvas's Middle_Anchor.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BagController : BasePopUp
{
    [Space]
    public Image bg;

    [Space]
    public Image bag;

    [Space]
    public Image drawer;

    [Space]
    public Image drawerTop;

    [Space]
    public Image bagClose;

    [Space]
    public Image bagBottom;

    [Space]
    public Image bagTop;

    public Button btnClose;

    public Button btnComplete;

    public RectTransform handTip;

    public RectTransform handTip2;

    /// <summary>
    /// Counts the items that have finished flying into the bag. On the fifth arrival the bag closes
    /// and the buttons swap. Nothing in this class resets it.
    /// </summary>
    private int m_count;

    /// <summary>
    /// The sprites are read from the shared loadedSprite collection by key, so these three keys
    /// must already be present when the popup starts.
    /// </summary>
    protected override void OnStart()
    {
        base.OnStart();
        this.bg.sprite = BasePageManager.loadedSprite["HUGS1005/bg/bagbg.png"];
        this.drawer.sprite = BasePageManager.loadedSprite["HUGS1005/makeup/bag/drawer.png"];
        this.drawerTop.sprite = BasePageManager.loadedSprite["HUGS1005/makeup/bag/drawertop.png"];
    }

    protected override void OnShow()
    {
        base.OnShow();
        this.StartCoroutine(this.Init());
    }

    /// <summary>
    /// Half a second after the popup shows, the first hand hint appears and turns to 20 degrees
    /// over one second, restarting each loop. The hint is optional and is skipped when unassigned.
    /// </summary>
    private IEnumerator Init()
    {
        yield return new WaitForSeconds(0.5f);
        if (this.handTip)
        {
            this.handTip.gameObject.SetActive(true);
            this.handTip.DORotate(new Vector3(0f, 0f, 20f), 1f, RotateMode.Fast).SetLoops(-1, LoopType.Restart).OnComplete(delegate
            {
                this.handTip.gameObject.SetActive(false);
            });
        }
        yield break;
    }

    /// <summary>
    /// Hides the pressed handle and removes the first hint, then slides the drawer to local y 0
    /// over one second. Only after the slide does it replace the closed-bag image with the open top
    /// and bottom pair. It then sends the second hint from its place to the bag three times.
    /// </summary>
    public void OpenDrawer(Button handle)
    {
        handle.gameObject.SetActive(false);
        UnityEngine.Object.DestroyObject(this.handTip.gameObject);
        this.drawer.transform.DOLocalMoveY(0f, 1f, false).OnComplete(delegate
        {
            this.bagClose.enabled = false;
            this.bagBottom.enabled = true;
            this.bagTop.enabled = true;
            if (this.handTip2)
            {
                this.handTip2.gameObject.SetActive(true);
                this.handTip2.DOLocalMove(this.bagClose.transform.localPosition, 1f, false).SetLoops(3).OnComplete(delegate
                {
                    this.handTip2.gameObject.SetActive(false);
                });
            }
        });
    }

    /// <summary>
    /// Runs when a dragged item reaches the bag. The tool is turned off and dragging is disabled so
    /// the item can't be picked up again. A block layer stops input while the item lifts to 200
    /// units above the collider over 0.4 seconds.
    /// </summary>
    public void OnHonerBag(CollisionTriggerTool tool)
    {
        this.handTip2.gameObject.SetActive(false);
        tool.enabled = false;
        tool.SetDragEnable(false);
        Transform col = tool.currentCollider.transform;
        BlockLayer.Show("HUGS1005/BlockLayer2");
        // The collider's transform is captured in col so the later callbacks still aim at the same
        // spot.
        tool.drager.dragTarget.DOLocalMove(col.localPosition + new Vector3(0f, 200f, 0f), 0.4f, false).OnComplete(delegate
        {
            BlockLayer.Remove(0f);
            // The item is re-parented under the closed-bag image. Over one second it then shrinks
            // to 0.2 scale, spins 720 degrees (FastBeyond360 keeps both full turns instead of
            // taking the shortest path) and moves to the collider's world position.
            tool.drager.dragTarget.SetParent(this.bagClose.transform);
            tool.drager.dragTarget.DOScale(0.2f, 1f);
            tool.drager.dragTarget.DOLocalRotate(new Vector3(0f, 0f, 720f), 1f, RotateMode.FastBeyond360);
            tool.drager.dragTarget.DOMove(col.position, 1f, false).OnComplete(delegate
            {
                // Once the item lands, it is hidden and the shared particle bursts where it
                // landed. On the fifth landing (m_count reaching 5) the bag shows closed again and
                // the complete button replaces the close button.
                tool.drager.dragTarget.gameObject.SetActive(false);
                Level1PageManager.Instance.togetherParticle.transform.position = col.position;
                Level1PageManager.Instance.togetherParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0f, true);
                this.m_count++;
                if (this.m_count >= 5)
                {
                    this.bagClose.enabled = true;
                    this.bagBottom.enabled = false;
                    this.bagTop.enabled = false;
                    this.btnClose.gameObject.SetActive(false);
                    this.btnComplete.gameObject.SetActive(true);
                }
            });
        });
    }

    public void OnBtnClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f, 0f, true);
        // Disabling the button before closing keeps further taps from calling Close again.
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
    /// Loads an image from the streaming-assets HUGS1005 folder and builds a sprite from it with a
    /// centred pivot and 100 pixels per unit. The Image's RectTransform is resized to the texture's
    /// pixel size. The callback runs whether or not the load finished, and the request is disposed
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
    /// Blocks input for 1.5 seconds while the full-screen particle and sound play, then registers a
    /// close listener and closes. On close the listener adds the bag to the story and turns off
    /// dragging for Tool6 in the first bar. Only the first time (STEP_4 false) does it set the
    /// step, check level completion, show yes[3] and play the magic sound.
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
            Level1PageManager.Instance.storyController.addBag();
            Level1PageManager.Instance.uiController.firstBar.Find("Tool6").GetComponent<UGUIDrag>().enabled = false;
            if (!Level1PageManager.Instance.STEP_4)
            {
                Level1PageManager.Instance.quanpingParticle.Play();
                Level1PageManager.Instance.STEP_4 = true;
                Level1PageManager.Instance.CheckLevelComplete(true);
                Level1PageManager.Instance.viewController.yes[3].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic", 1f, 0f, true);
            }
        });
        this.Close();
        yield break;
    }

    /// <summary>
    /// Instantiates HUGS1005/&lt;name&gt; from Resources under the Middle_Anchor child of the
    /// object tagged Canvas, with unit scale and zero local position. scaleCenter is handed to the
    /// BasePopUp component if one exists. The result is null when the prefab has no BagController.
    /// </summary>
    public static BagController Show(string name, Transform scaleCenter = null)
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
        return tempTransform.GetComponent<BagController>();
    }
}
