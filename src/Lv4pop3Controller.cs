/*
 * Runs a two-stage popup task. Tapping the cover slides gaizi up and then down out of view, after
 * which the roll tool appears with a sliding hand hint. Each time the roll tool hovers its target,
 * the click count and rollCompleteRate rise, gao moves and roll1 blinks. Once the rate passes 0.99
 * the tool is sent back. When its return tween ends, the tool is hidden, the complete button
 * replaces the close button, and Tool6 takes Tool3's place in the level toolbar.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class Lv4pop3Controller : BasePopUp {
    [Space]
    public Image bg;
    [Space]
    public Image gao;
    [Space]
    public Image roll;
    [Space]
    public Image roll1;
    [Space]
    public Image deo;
    [Space]
    public Image gaizi;
    public RectTransform toolRoll;

    public Button btnClose;
    public Button btnComplete;

    /// <summary>
    /// Serialized, so its starting value can be set in the inspector. From 0 it takes about a
    /// hundred hovers at 0.01 each to pass 0.99.
    /// </summary>
    public float rollCompleteRate;
    private int m_Click;

    public RectTransform handTip;
    protected override void OnStart() {
       base.OnStart();
        bg.sprite = loadedSprite["HUGS1005/bg/popbg2.png"];
        gao.sprite = loadedSprite["HUGS1005/Lv4/deo/gao.png"];
        roll.sprite = loadedSprite["HUGS1005/Lv4/deo/jichu.png"];
        roll1.sprite = loadedSprite["HUGS1005/Lv4/deo/jichu1.png"];
        deo.sprite = loadedSprite["HUGS1005/Lv4/deo/deo.png"];
        gaizi.sprite = loadedSprite["HUGS1005/Lv4/deo/gaizi.png"];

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
            handTip.DORotate (new Vector3 (0, 0, 20), 1).SetLoops (-1, LoopType.Restart);
        }
    }

    public void ToolProcessStart(int toolIndex)
    {
        Level4PageManager.Instance.uiController.ToolProcessStart (3);
    }

    public void ToolProcessEnd()
    {
        Level4PageManager.Instance.uiController.ToolProcessEnd ();
    }

    public void OnBtnCover(Button cover)
    {
        handTip.DOKill ();
        // Kills the rotation loop and snaps rotation back to zero so the later sliding hint is not
        // left tilted.
        handTip.DORotate (Vector3.zero, 0f);
        handTip.gameObject.SetActive (false);
        cover.enabled = false;
        // The cover rises to local Y 44 over 0.5 s, then drops to -480 over 1.5 s. Only after both
        // steps is the roll tool shown and the hint restarted, sliding from x 114 to -37 every 2
        // s.
        gaizi.transform.DOLocalMoveY (44, 0.5f).OnComplete (() => {
            gaizi.transform.DOLocalMoveY (-480, 1.5f).OnComplete (() => {
                toolRoll.gameObject.SetActive (true);
                if (handTip) {
                    handTip.gameObject.SetActive (true);
                    handTip.localPosition = new Vector3 (114, -280, 0);
                    handTip.DOAnchorPos (new Vector2 (-37, -280), 2).SetLoops (-1, LoopType.Restart);
                }
            });
        });
    }

    public void OnHoverRoll(CollisionTriggerTool tool)
    {
        handTip.DOKill ();
        handTip.gameObject.SetActive (false);
        m_Click ++;
        rollCompleteRate += 0.01f;
        // The Y value follows the hover count: count 1 gives -22.5, and count 10 gives -18.
        gao.transform.SetLocalPosY (m_Click * 0.5f - 23);
        // Alternates roll1 on each hover: hidden on even counts, shown on odd counts.
        if (m_Click % 2 == 0) {
            roll1.enabled = false;
        } else {
            roll1.enabled = true;
        }

        if (rollCompleteRate > 0.99) {
            Level4PageManager.Instance.quanpingsmallParticle.transform.position = tool.currentCollider.transform.position;
            Level4PageManager.Instance.quanpingsmallParticle.Play ();
            AudioManager.Instance.PlaySoundEffect ("UI/shiny");
            // Every further hover above the threshold reaches this branch again before the return
            // tween ends. Removing before adding keeps OnRollBack subscribed only once.
            tool.drager.OnTweenOverAction -= OnRollBack;
            tool.drager.OnTweenOverAction += OnRollBack;
            tool.drager.BackPosition ();
        }
    }

    void OnRollBack(UGUIDrag drager)
    {
        // Unsubscribes so the handler fires for this one return only.
        drager.OnTweenOverAction -= OnRollBack;
        drager.gameObject.SetActive (false);
        btnClose.gameObject.SetActive (false);
        btnComplete.gameObject.SetActive (true);
        ToolProcessEnd ();
        Level4PageManager.Instance.quanpingParticle.Play ();
        AudioManager.Instance.PlaySoundEffect ("UI/shiny");
        Level4PageManager.Instance.uiController.firstBar.Find ("Tool6").gameObject.SetActive (true);
        Level4PageManager.Instance.uiController.firstBar.Find ("Tool3").gameObject.SetActive (false);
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
        // Ends the tool process before closing, pairing with ToolProcessStart.
        ToolProcessEnd ();
        Close ();
    }

    public void OnComplete()
    {
        StartCoroutine (Complete ());
        AudioManager.Instance.PlaySoundEffect ("UI/button_common");
        btnComplete.enabled = false;
    }

    public IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);
        // The close listener only plays a sound and the particle; no step flag or toolbar change
        // is made here.
        onCloseEvent.AddListener(() =>
            {
                AudioManager.Instance.PlaySoundEffect("UI/magic");
                Level4PageManager.Instance.quanpingParticle.Play();
            }
        );
        Close();
    }

    public static Lv4pop3Controller Show(string name, Transform scaleCenter = null)
    {
        // Loads the prefab from Resources/HUGS1005/ and parents it under the canvas's
        // Middle_Anchor, resetting scale and position that SetParent keeps in world space. It
        // returns null if the prefab has no Lv4pop3Controller.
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

        return instantiate.GetComponent<Lv4pop3Controller>();
    }
}
