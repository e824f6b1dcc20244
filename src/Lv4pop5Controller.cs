/*
 * Runs a two-tap cap step. Each tap on the button swaps cap to the next numbered picture loaded
 * from streaming assets; 1.png is set on start. The first tap plays a small burst and re-enables
 * the button after a second. The second tap shows picture 3, replaces the close button with the
 * complete button and calls the story controller. A rotating hand hint appears half a second after
 * the popup shows. Completing closes after half a second with a listener that marks step 5 once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityEngine.Events;

public class Lv4pop5Controller : BasePopUp {
    [Space]
    public Image bg;
    [Space]
    public Image cap;
    public Button btnClose;
    public Button btnComplete;
    public RectTransform handTip;
    /// <summary>
    /// Picture shown in cap. It is 1 at start, and the tap that makes it 3 finishes the step.
    /// </summary>
    private int m_Index = 1;
    protected override void OnStart() {
       base.OnStart();
        bg.sprite = loadedSprite["HUGS1005/bg/popbg2.png"];
        cap.sprite = loadedSprite["HUGS1005/Lv4/cap/1.png"];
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
        // Passes the fixed index 2 to the UI controller, whatever toolIndex holds.
        Level4PageManager.Instance.uiController.ToolProcessStart (2);
    }

    public void ToolProcessEnd()
    {
        Level4PageManager.Instance.uiController.ToolProcessEnd ();
    }

    public void OnBtnTie(Button btn)
    {
        // Disabled immediately so a double tap cannot skip a picture; only the non-final branch
        // re-enables it, through TieBack.
        btn.enabled = false;
        handTip.gameObject.SetActive (false);
        m_Index ++;
        string url = "Lv4/cap/" + m_Index + ".png";
        StartCoroutine (LoadTexture (url, cap));
        // Example: the first tap makes m_Index 2 and loads 2.png; the second makes it 3, loads
        // 3.png and takes the else branch.
        if (m_Index < 3) {
            Level4PageManager.Instance.quanpingsmallParticle.transform.position = btn.transform.position;
            Level4PageManager.Instance.quanpingsmallParticle.Play ();
            AudioManager.Instance.PlaySoundEffect ("UI/shiny");
            StartCoroutine (TieBack (btn));
        } else {
            btnClose.gameObject.SetActive (false);
            btnComplete.gameObject.SetActive (true);
            Level4PageManager.Instance.quanpingParticle.Play ();
            AudioManager.Instance.PlaySoundEffect ("UI/shiny");

            Level4PageManager.Instance.storyController.changeCap ();
        }
    }

    IEnumerator TieBack(Button btn)
    {
        // One-second pause before the next tap is accepted.
        yield return new WaitForSeconds (1f);
        btn.enabled = true;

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
            // Frees the previous sprite and its texture only when that sprite is not packed into
            // an atlas.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                GameObject.DestroyImmediate(sr.sprite.texture, false);
                GameObject.DestroyImmediate(sr.sprite, false);
            }
            var tex = www.textureNonReadable;
            // Full-texture sprite with a centered pivot and 100 pixels per unit.
            sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
            sr.enabled = true;
        }
        if (callBack != null) callBack();
        www.Dispose();
    }
    public IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);
        // Tool5's drag is disabled on every close through here. The STEP_5 guard keeps the
        // particle, the level-complete check, yes[4] and the sound to a single time.
        onCloseEvent.AddListener(() =>
            {
                Level4PageManager.Instance.uiController.firstBar.Find("Tool5").GetComponent<UGUIDrag>().enabled = false;
                if (!Level4PageManager.Instance.STEP_5)
                {
                    Level4PageManager.Instance.quanpingParticle.Play();
                    Level4PageManager.Instance.STEP_5 = true;
                    Level4PageManager.Instance.CheckLevelComplete(true);
                    Level4PageManager.Instance.viewController.yes [4].gameObject.SetActive (true);
                    AudioManager.Instance.PlaySoundEffect("UI/magic");
                }
            }
        );
        Close();
    }

    public static Lv4pop5Controller Show(string name, Transform scaleCenter = null)
    {
        // Loads the prefab from HUGS1005/ under Resources and places the instance under
        // Middle_Anchor. Scale and position are reset because SetParent keeps the world position.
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

        return instantiate.GetComponent<Lv4pop5Controller>();
    }
}
