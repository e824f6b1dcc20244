/*
 * Handles the first level's drag tools: comb, brush, coat, sock, shoes and bag. The comb, coat,
 * sock, shoes and bag handlers share one pattern. On hover the tool is frozen; 0.1 s later a block
 * layer covers the screen, the story controller applies any change, a callback is attached to the
 * drag's OnTweenOverAction, and the tool is sent back to its slot. When that return tween ends,
 * the callback detaches itself, lifts the block layer, and then opens a pop-up, swaps the next
 * tool into the toolbar or records a level step. The brush instead fills brushCompleteRate while
 * hovering, and the background zooms between the start and end of a stroke.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Utils;

public class Level1PageViewController : BaseView
{
    [Space]
    public new SpriteRenderer bg;
    /// <summary>
    /// Checkmark objects, one per level step; index 2 is shown when the shoes step completes.
    /// </summary>
    public Transform[] yes;

    /// <summary>
    /// Brush progress, raised by 0.005 per hover call, so 200 calls reach 1.
    /// </summary>
    public float brushCompleteRate = 0;

    public HairController hairController;
    /// <summary>
    /// m_bgFadeFlag1 marks that the zoom-in has started and m_bgFadeFlag2 that the zoom-out is
    /// running; both are cleared when the zoom-out finishes.
    /// </summary>
    bool m_bgFadeFlag1 = false;
    bool m_bgFadeFlag2 = false;

    float m_SavePosY;

    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1005/bg/girlroom.jpg"];
    }

    public void ShowLisa()
    {
    }

    public void OnHoverComb(CollisionTriggerTool tool)
    {
        // Disabling both the trigger and the drag stops further hover events and dragging until
        // the coroutine re-enables them.
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverCombBack(tool));
    }

    void ToolCombBack(UGUIDrag drager)
    {
        // Detaching first makes the handler run once per return trip.
        drager.OnTweenOverAction -= ToolCombBack;
        BlockLayer.Remove();
        hairController = HairController.Show("Hair");
    }

    IEnumerator HoverCombBack(CollisionTriggerTool tool)
    {
        // The tool stays frozen during this 0.1 s wait before it is sent back.
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1005/BlockLayer2");
        // Removing before adding keeps a single subscription even if the hover fires again.
        tool.drager.OnTweenOverAction -= ToolCombBack;
        tool.drager.OnTweenOverAction += ToolCombBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    public void OnHoverBrush(CollisionTriggerTool tool)
    {
        brushCompleteRate += 0.005f;
        // The story controller receives the running rate, for example 0.5 after 100 calls.
        Level1PageManager.Instance.storyController.fadeinMakeup(brushCompleteRate);
        // Once the rate reaches 1, each further hover re-attaches OnBrushBack (still only once)
        // and replays the small particle at the collider. The step is recorded when the brush next
        // finishes its return tween.
        if (brushCompleteRate >= 1)
        {
            tool.drager.OnTweenOverAction -= OnBrushBack;
            tool.drager.OnTweenOverAction += OnBrushBack;
            Level1PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
            Level1PageManager.Instance.quanpingsmallParticle.Play();
        }
    }

    void OnBrushBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnBrushBack;
        drager.enabled = false;
        // STEP_2 guards the celebration, so it runs once even if the brush is returned again.
        if (Level1PageManager.Instance.STEP_2 == false)
        {
            Level1PageManager.Instance.quanpingParticle.Play();
            Level1PageManager.Instance.STEP_2 = true;
            Level1PageManager.Instance.CheckLevelComplete();
            Level1PageManager.Instance.viewController.yes[1].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0);
        }
    }

    public void OnStartBrush()
    {
        if (!m_bgFadeFlag1)
        {
            m_bgFadeFlag1 = true;
            // Zooms the background to twice its size and lowers it to y -5 over 1 s, once per
            // stroke.
            bg.transform.DOScale(Vector3.one * 2, 1f);
            bg.transform.DOMoveY(-5, 1);
        }
    }


    public void OnEndBrush()
    {
        if (!m_bgFadeFlag2)
        {
            // Zooming out only follows a started zoom-in; the block layer holds input until the
            // background is back at scale 1 and y 0.
            if (m_bgFadeFlag1)
            {
                m_bgFadeFlag2 = true;
                BlockLayer.Show("HUGS1005/BlockLayer2");
                // Killing the tweens first stops an unfinished zoom-in from competing with the
                // zoom-out.
                bg.transform.DOKill();
                bg.transform.DOScale(Vector3.one, 1f);
                bg.transform.DOMoveY(0f, 1f).OnComplete(() =>
                {
                    m_bgFadeFlag1 = false;
                    m_bgFadeFlag2 = false;
                    BlockLayer.Remove();
                });
            }
        }
    }

    public void OnHoverCoat(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverCoatBack(tool));
    }

    void ToolCoatBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolCoatBack;
        drager.enabled = false;
        BlockLayer.Remove();
        // Reads the collider the tool was last over and places the small particle effect there.
        Level1PageManager.Instance.quanpingsmallParticle.transform.position =
            drager.transform.GetComponent<CollisionTriggerTool>().currentCollider.transform.position;
        Level1PageManager.Instance.quanpingsmallParticle.Play();

        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);

        // Hides the coat tool and reveals the sock tool, so the tools are offered in sequence.
        Level1PageManager.Instance.uiController.firstBar.Find("Tool3").gameObject.SetActive(false);
        Level1PageManager.Instance.uiController.firstBar.Find("Tool4").gameObject.SetActive(true);
    }

    IEnumerator HoverCoatBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1005/BlockLayer2");
        StartCoroutine(Level1PageManager.Instance.storyController.changeClothes());
        tool.drager.OnTweenOverAction -= ToolCoatBack;
        tool.drager.OnTweenOverAction += ToolCoatBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    public void OnHoverSock(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverSockBack(tool));
    }

    void ToolSockBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolSockBack;
        drager.enabled = false;
        BlockLayer.Remove();
        Level1PageManager.Instance.quanpingsmallParticle.transform.position =
            drager.transform.GetComponent<CollisionTriggerTool>().currentCollider.transform.position;
        Level1PageManager.Instance.quanpingsmallParticle.Play();

        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1, 0);

        // Same hand-off, from sock to shoes.
        Level1PageManager.Instance.uiController.firstBar.Find("Tool4").gameObject.SetActive(false);
        Level1PageManager.Instance.uiController.firstBar.Find("Tool5").gameObject.SetActive(true);
    }

    IEnumerator HoverSockBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1005/BlockLayer2");
        Level1PageManager.Instance.storyController.changeSock();
        tool.drager.OnTweenOverAction -= ToolSockBack;
        tool.drager.OnTweenOverAction += ToolSockBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    public void OnHoverShoes(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverShoesBack(tool));
    }

    void ToolShoesBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolShoesBack;
        drager.enabled = false;
        BlockLayer.Remove();
        // STEP_3 makes the celebration and the completion check run only once.
        if (Level1PageManager.Instance.STEP_3 == false)
        {
            Level1PageManager.Instance.quanpingParticle.Play();
            Level1PageManager.Instance.STEP_3 = true;
            Level1PageManager.Instance.CheckLevelComplete();
            yes[2].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0);
        }
    }

    IEnumerator HoverShoesBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1005/BlockLayer2");
        Level1PageManager.Instance.storyController.changeShoes();

        tool.drager.OnTweenOverAction -= ToolShoesBack;
        tool.drager.OnTweenOverAction += ToolShoesBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    public void OnHoverBag(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverBagBack(tool));
    }

    void ToolBagBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= ToolBagBack;
        BlockLayer.Remove();
        // The bag pop-up is stored in the same field as the hair pop-up.
        hairController = HairController.Show("Bag");
    }

    IEnumerator HoverBagBack(CollisionTriggerTool tool)
    {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.OnTweenOverAction -= ToolBagBack;
        tool.drager.OnTweenOverAction += ToolBagBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    IEnumerator LoadTexture(string url, SpriteRenderer sr, Action callBack = null)
    {
        WWW www = new WWW(url);
        yield return www;
        if (www.isDone)
        {
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                DestroyImmediate(sr.sprite.texture, false);
                DestroyImmediate(sr.sprite, false);
            }
            var tex = www.textureNonReadable;
            sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * .5f, 100);
        }

        if (callBack != null)
        {
            callBack();
        }

        www.Dispose();
    }
}
