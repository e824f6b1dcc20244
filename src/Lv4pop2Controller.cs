/*
 * Runs a two-tap step in a popup. Each tap on the tie button swaps the tie image for the next
 * numbered picture, which is loaded at runtime from streaming assets; the first picture, 1.png, is
 * set on start. The first tap plays a small particle burst and re-enables the button a second
 * later. The second tap reaches the last picture, replaces the close button with the complete
 * button and tells the story controller. Completing waits half a second, then closes with a
 * listener that marks step 2 on the level manager.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG.Tweening;
using UnityEngine.Events;

public class Lv4pop2Controller : BasePopUp {
    [Space]
    public Image bg;
    [Space]
    public Image ku;
    [Space]
    public Image top;
    [Space]
    public Image tie;
    public Button btnClose;
    public Button btnComplete;
    public RectTransform handTip;
    /// <summary>
    /// Number of the picture shown in tie. It starts at 1 to match the 1.png sprite set in OnStart,
    /// and the tap that makes it 3 ends the step.
    /// </summary>
    private int m_Index = 1;
    protected override void OnStart() {
       base.OnStart();
        bg.sprite = loadedSprite["HUGS1005/bg/popbg2.png"];
        tie.sprite = loadedSprite["HUGS1005/Lv4/trousers/1.png"];
        top.sprite = loadedSprite["HUGS1005/Lv4/trousers/top.png"];
        ku.sprite = loadedSprite["HUGS1005/Lv4/trousers/ku.png"];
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
        // Forwards the fixed index 2 to the UI controller, whatever toolIndex holds, and hides the
        // hint until ToolProcessEnd shows it again.
        Level4PageManager.Instance.uiController.ToolProcessStart (2);
        handTip.gameObject.SetActive (false);
    }

    public void ToolProcessEnd()
    {
        Level4PageManager.Instance.uiController.ToolProcessEnd ();
        handTip.gameObject.SetActive (true);
    }

    public void OnBtnTie(Button btn)
    {
        // Disabled at once so a quick double tap cannot advance m_Index twice; only the non-final
        // branch re-enables it, through TieBack.
        btn.enabled = false;
        handTip.gameObject.SetActive (false);
        // Example: the first tap goes from 1 to 2, loads 2.png and takes the first branch; the
        // second tap goes from 2 to 3, loads 3.png and completes the step.
        m_Index ++;
        string url = "Lv4/trousers/" + m_Index + ".png";
        StartCoroutine (LoadTexture (url, tie));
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

            Level4PageManager.Instance.storyController.changeTrousers ();
        }
    }

    IEnumerator TieBack(Button btn)
    {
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
            // Destroys the previous sprite and its texture only when that sprite is not packed
            // into an atlas, so a replaced image is freed before the new one is set.
            if (sr.sprite && !sr.sprite.packed && sr.sprite.texture)
            {
                GameObject.DestroyImmediate(sr.sprite.texture, false);
                GameObject.DestroyImmediate(sr.sprite, false);
            }
            var tex = www.textureNonReadable;
            // Builds a sprite over the whole texture with a centered pivot and 100 pixels per
            // unit.
            sr.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), Vector2.one * 0.5f, 100);
            sr.enabled = true;
        }
        // The callback runs whether or not the load finished, and the request is disposed
        // afterwards.
        if (callBack != null) callBack();
        www.Dispose();
    }
    public IEnumerator Complete()
    {
        yield return new WaitForSeconds(0.5f);
        // Runs on close. It disables Tool2's drag every time. The STEP_2 check lets the particle,
        // the level-complete check, yes[1] and the sound happen only once.
        onCloseEvent.AddListener(() =>
            {
                Level4PageManager.Instance.uiController.firstBar.Find("Tool2").GetComponent<UGUIDrag>().enabled = false;
                if (!Level4PageManager.Instance.STEP_2)
                {
                    Level4PageManager.Instance.quanpingParticle.Play();
                    Level4PageManager.Instance.STEP_2 = true;
                    Level4PageManager.Instance.CheckLevelComplete(true);
                    Level4PageManager.Instance.viewController.yes [1].gameObject.SetActive (true);
                    AudioManager.Instance.PlaySoundEffect("UI/magic");
                }
            }
        );
        Close();
    }

    public static Lv4pop2Controller Show(string name, Transform scaleCenter = null)
    {
        // Instantiates the prefab from Resources/HUGS1005/ and parents it under Middle_Anchor of
        // the object tagged Canvas. Scale and position are reset because SetParent keeps the world
        // transform by default. The method returns null if the prefab lacks this component.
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

        return instantiate.GetComponent<Lv4pop2Controller>();
    }
}
