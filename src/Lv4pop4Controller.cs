/*
 * Runs a three-hole task on a shoe. When a tie tool hovers a hole, the tie image advances to the
 * next numbered picture and the tool is sent back, while a block layer covers the popup. When the
 * return tween ends, the tool is hidden and the block layer removed. The next tool, ToolTie2 or
 * ToolTie3 under container, is then enabled with its own sliding hint. After the third return, the
 * complete button replaces the close button and the story controller changes the shoes. Completing
 * closes after half a second with a listener that marks step 4 once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityEngine.Events;

public class Lv4pop4Controller : BasePopUp {
    [Space]
    public Image bg;
    [Space]
    public Image shoe;
    [Space]
    public Image tie;
    public Button btnClose;
    public Button btnComplete;

    public RectTransform handTip;
    public RectTransform handTip2;
    public RectTransform handTip3;

    /// <summary>
    /// Hole being worked, 1 to 3; reaching 4 in OnHoleBack ends the task.
    /// </summary>
    private int m_holeIndex = 1;

    protected override void OnStart() {
       base.OnStart();
        bg.sprite = loadedSprite["HUGS1005/bg/popbg2.png"];
        tie.sprite = loadedSprite["HUGS1005/Lv4/shoes/1.png"];
        shoe.sprite = loadedSprite["HUGS1005/Lv4/shoes/shose.png"];
    }

    protected override void OnShow() {
        base.OnShow();
        StartCoroutine (Init ());
    }

    IEnumerator Init()
    {
        yield return new WaitForSeconds(0.5f);

        if (handTip) {
            handTip.gameObject.SetActive (true);
            // Slides the first hint to (74, 96) over 2 s and restarts forever.
            handTip.DOAnchorPos (new Vector2 (74, 96), 2).SetLoops (-1, LoopType.Restart);
        }
    }

    public void OnHoverHole(CollisionTriggerTool tool)
    {
        // All three hints are hidden; OnHoleBack shows only the next tool's hint.
        handTip.gameObject.SetActive (false);
        handTip2.gameObject.SetActive (false);
        handTip3.gameObject.SetActive (false);
        // Shown here and removed in OnHoleBack, so it stays up for the whole return tween.
        BlockLayer.Show ("HUGS1005/BlockLayer2");
        // The picture is one ahead of the hole: hole 1 loads 2.png, hole 2 loads 3.png and hole 3
        // loads 4.png.
        string url = "Lv4/shoes/" + (m_holeIndex + 1) + ".png";
        StartCoroutine (LoadTexture (url, tie));
        Level4PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
        Level4PageManager.Instance.quanpingsmallParticle.Play ();
        AudioManager.Instance.PlaySoundEffect ("UI/shiny");
        // Removing before adding keeps OnHoleBack subscribed only once on this drag.
        tool.drager.OnTweenOverAction -= OnHoleBack;
        tool.drager.OnTweenOverAction += OnHoleBack;
        tool.drager.BackPosition ();
    }

    void OnHoleBack(UGUIDrag drager)
    {
        drager.OnTweenOverAction -= OnHoleBack;
        drager.gameObject.SetActive (false);
        BlockLayer.Remove ();
        // Example: after the first return the index becomes 2, which enables ToolTie2 and
        // handTip2. After the third return it becomes 4, and the else branch completes the task.
        m_holeIndex ++;
        if (m_holeIndex < 4) {
            container.Find ("ToolTie" + m_holeIndex).GetComponent<UGUIDrag>().enabled = true;
            if (m_holeIndex == 2) {
                if (handTip2) {
                    handTip2.gameObject.SetActive (true);
                    handTip2.DOAnchorPos (new Vector2 (-46, 39), 2).SetLoops (-1, LoopType.Restart);
                }
            } else if (m_holeIndex == 3) {
                if (handTip3) {
                    handTip3.gameObject.SetActive (true);
                    handTip3.DOAnchorPos (new Vector2 (68, -15), 2).SetLoops (-1, LoopType.Restart);
                }
            }
        } else {
            btnClose.gameObject.SetActive (false);
            btnComplete.gameObject.SetActive (true);
            Level4PageManager.Instance.quanpingParticle.Play ();
            AudioManager.Instance.PlaySoundEffect ("UI/shiny");

            Level4PageManager.Instance.storyController.changeShoes ();
        }
    }

    public void HideHandTip()
    {
        handTip.DOKill ();
        handTip.gameObject.SetActive (false);
    }

    public void OnBtnClose()
    {
        AudioManager.Instance.PlaySoundEffect ("UI/button_common");
        btnClose.enabled = false;
        Close ();
    }

    public void OnComplete()
    {
        StartCoroutine (Complete ());
        AudioManager.Instance.PlaySoundEffect ("UI/button_common");
        btnComplete.enabled = false;
    }

    IEnumerator LoadTexture(string url, Image sr, Action callBack = null)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + "HUGS1005/" + url);
        yield return www;
        if (www.isDone)
        {
            // Destroys the previous sprite and texture only when that sprite is not atlas-packed,
            // so each replaced image is freed before the new one is set.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                GameObject.DestroyImmediate(sr.sprite.texture, false);
                GameObject.DestroyImmediate(sr.sprite, false);
            }
            var tex = www.textureNonReadable;
            sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
            sr.enabled = true;
        }
        // The callback runs even if the load did not finish; the only call here passes none.
        if (callBack != null) callBack();
        www.Dispose();
    }
    public IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);
        // Runs on close. It disables Tool4's drag every time. The STEP_4 guard lets the particle,
        // the level-complete check, viewController.yes[3] and the sound happen only once.
        onCloseEvent.AddListener(() =>
            {
                Level4PageManager.Instance.uiController.firstBar.Find("Tool4").GetComponent<UGUIDrag>().enabled = false;
                if (!Level4PageManager.Instance.STEP_4)
                {
                    Level4PageManager.Instance.quanpingParticle.Play();
                    Level4PageManager.Instance.STEP_4 = true;
                    Level4PageManager.Instance.CheckLevelComplete(true);
                    Level4PageManager.Instance.viewController.yes [3].gameObject.SetActive (true);
                    AudioManager.Instance.PlaySoundEffect("UI/magic");
                }
            }
        );
        Close();
    }

    public static Lv4pop4Controller Show(string name, Transform scaleCenter = null)
    {
        // Builds the popup from Resources/HUGS1005/ under the canvas's Middle_Anchor, resetting
        // the scale and position that SetParent keeps in world space.
        var instantiate = Instantiate<Transform>(Resources.Load<Transform>("HUGS1005/" + name));
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        instantiate.SetParent(canvas.transform.Find("Middle_Anchor"));
        instantiate.transform.localScale = Vector3.one;
        instantiate.transform.localPosition = Vector3.zero;

        var popUp = instantiate.GetComponent<BasePopUp>();
        if (popUp)
        {
            popUp.scaleCenter = scaleCenter;
        }

        return instantiate.GetComponent<Lv4pop4Controller>();
    }
}
