/*
 * Plays the level-4 dialogue as a step machine and swaps the boy's dress-up parts. Each ShowAnim
 * call runs the block for the current m_step, advances it first, then shows a line and plays its
 * voice. OnClickSkip restarts ShowAnim and so jumps to the next block. Step 8 hands control to the
 * dress-up UI via Level4PageManager.OnStart, a later call plays the closing line, and the call
 * after that moves on with GoNext. The change methods toggle named children under slots, and
 * ChangeSkin downloads a texture and applies it to the girl's armature.
 */
using Bones2D;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Level4PageStoryController : BaseView
{
    public Transform btnSkip;
    public Transform slots;
    public RectTransform talkUI;
    public RectTransform arrow1;
    public RectTransform arrow2;
    public Text text;
    public Animator girl;
    public Animator boy;
    public Material mat;

    /// <summary>
    /// True while the current line can be skipped; each step sets it after starting its text, and a
    /// skip clears it so one click advances only one step.
    /// </summary>
    private bool m_skip = false;

    /// <summary>
    /// Index of the next dialogue block to play, starting at 1; each block sets it to the following
    /// value before anything else.
    /// </summary>
    private int m_step = 1;

    void Awake() {

    }

    protected override void PreLoadComplete() {
        base.PreLoadComplete();


    }

    #region Animate
    /// <summary>
    /// Both speaker arrows are hidden first; each block shows only the arrow of its speaker.
    /// </summary>
    public IEnumerator ShowAnim() {
        arrow1.gameObject.SetActive(false);
        arrow2.gameObject.SetActive(false);
        if(m_step == 1) {
            // Step 1 waits a frame and then a second before the first line appears.
            yield return new WaitForEndOfFrame();
            m_step = 2;
            yield return new WaitForSeconds(1f);
            talkUI.gameObject.SetActive(true);
            arrow2.gameObject.SetActive(true);
            girl.Play("M4-01");
            text.DOText("Well, it seems you have some serious skills.", 3f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level4/Chloe1");
            yield return new WaitForSeconds(3f);
            girl.Play("breathe3");
        } else if(m_step == 2) {
            m_step = 3;
            girl.Play("breathe3");
            // Each block stops the previous step's voice by path, since a skip can cut that clip
            // off mid-line.
            AudioManager.Instance.StopMusicByPath("Level4/Chloe1");
            arrow2.gameObject.SetActive(true);
            
            girl.Play("M4-02");
            text.DOText("I think you are adequate enough to \nbe my partner.", 2.6f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level4/Chloe2");
            yield return new WaitForSeconds(2.7f);
            girl.Play("breathe3");
        } else if(m_step == 3) {
            m_step = 4;
            girl.Play("breathe3");
            AudioManager.Instance.StopMusicByPath("Level4/Chloe2");
            arrow1.gameObject.SetActive(true);
            boy.Play("lv4_1");
            text.DOText("What, just “adequate”?", 2.8f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level4/Alex1");
            yield return new WaitForSeconds(2.9f);
            boy.Play("breath_work");
        } else if(m_step == 4) {
            m_step = 5;
            boy.Play("breath_work");
            AudioManager.Instance.StopMusicByPath("Level4/Alex1");
            arrow2.gameObject.SetActive(true);
            girl.Play("M4-03");
            text.DOText("Fine, you are great, OK? ", 2.5f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level4/Chloe3");
            yield return new WaitForSeconds(2.6f);
            girl.Play("breathe3");
        } else if(m_step == 5) {
            m_step = 6;
            girl.Play("breathe3");
            AudioManager.Instance.StopMusicByPath("Level4/Chloe3");
            arrow2.gameObject.SetActive(true);
            girl.Play("M4-04");
            text.DOText("Go get dressed. We must practice \nimmediately.", 2.9f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level4/Chloe4");
            yield return new WaitForSeconds(3f);
            girl.Play("breathe3");
        } 
		else if(m_step == 6) {
            m_step = 7;
            // Switches to a solo scene: the girl is hidden, the boy moves to x 0.5 and the second
            // background replaces the first.
            AudioManager.Instance.StopMusicByPath("Level4/Chloe4");
            girl.gameObject.SetActive(false);
            boy.transform.DOMoveX(0.5f, 0f);
            Level4PageManager.Instance.viewController.bg.enabled = false;
            Level4PageManager.Instance.viewController.bg2.enabled = true;
            AudioManager.Instance.PlayMusic("Level4/Alex2");
            // The skip button stays hidden through the first half of the two-part line and returns
            // only with the second half.
            btnSkip.gameObject.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            boy.Play("lv4_2");
            text.DOText("I know I will never get a chance \nto study in this school or date a girl \nlike this, ", 4f);
            m_skip = true;
            yield return new WaitForSeconds(4f);
            // Blanks the text briefly between the two halves so the second half starts typing from
            // empty.
            text.DOText(" ", 0f);
            yield return new WaitForSeconds(0.2f);
            text.DOText("who dances ballet, has good grades, \nand comes from a wealthy family. ", 4f);
            btnSkip.gameObject.SetActive(true);
            yield return new WaitForSeconds(4.1f);
            boy.Play("breath_work");
        } else if(m_step == 7) {
            m_step = 8;
            boy.Play("breath_work");
            AudioManager.Instance.StopMusicByPath("Level4/Alex2");
            boy.Play("lv4_3");
            text.DOText("Anyway, this could be the only \nchance I get to be close to these \ntwo things. So, I hope to do my best.", 7f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level4/Alex3");
            yield return new WaitForSeconds(7.1f);
            boy.Play("breath_work");
        } 
		else if(m_step == 8) {
            m_step = 9;
            boy.Play("breath_work");
			girl.gameObject.SetActive(false);
			boy.transform.DOMoveX(0.6f, 0f);
			Level4PageManager.Instance.viewController.bg.enabled = false;
			Level4PageManager.Instance.viewController.bg2.enabled = true;
            AudioManager.Instance.StopMusicByPath("Level4/Alex3");
            // Closes the dialogue and gives control to the level's UI through OnStart; nothing
            // here advances further until ShowAnim is called again.
            talkUI.gameObject.SetActive(false);

            Level4PageManager.Instance.OnStart();
        } else if(m_step == 9) {
            m_step = 10;
            yield return new WaitForSeconds(2f);
            talkUI.gameObject.SetActive(true);
            boy.Play("lv4_4");
            text.DOText("All right. Show time!", 2.4f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level4/Alex4");
            yield return new WaitForSeconds(2.4f);
            boy.Play("breath");
        } else {
            boy.Play("breath");
            talkUI.gameObject.SetActive(false);
            AudioManager.Instance.StopMusicByPath("Level4/Alex4");
            Level4PageManager.Instance.uiController.StartCoroutine(Level4PageManager.Instance.uiController.GoNext());
        }
    }

    public void OnClickSkip() {
        if(m_skip) {
            AudioManager.Instance.PlaySoundEffect("UI/button_common", 1f);
            // Kills the typing tween and clears the text before restarting ShowAnim, so the old
            // line doesn't keep typing into the next one.
            text.DOKill();
            text.DOText(" ", 0f);
            m_skip = false;

            // Stopping this object's coroutines cuts the current step's remaining waits; m_step
            // has already advanced, so ShowAnim plays the next block.
            this.StopAllCoroutines();
            this.StartCoroutine(ShowAnim());
        }
    }
    #endregion

    #region ChangeClothes
    public void changeClothes()
    {
        Transform itemT = null;
        Transform realT = null;

        // Each group finds a slot under slots, hides its default child and shows the named
        // replacement. Find returns null for a missing name, and the next line then throws.
        itemT = slots.Find("re_top");
        realT = itemT.Find("re_w_body");
        realT.gameObject.SetActive(false);
        realT = itemT.Find("re_top");
        realT.gameObject.SetActive(true);

        itemT = slots.Find("re_hand1");
        realT = itemT.Find("re_w1");
        realT.gameObject.SetActive(false);
        realT = itemT.Find("re_hand1");
        realT.gameObject.SetActive(true);

        itemT = slots.Find("re_hand2");
        realT = itemT.Find("re_w2");
        realT.gameObject.SetActive(false);
        realT = itemT.Find("re_hand2");
        realT.gameObject.SetActive(true);

        itemT = slots.Find("re_hand1_1");
        realT = itemT.Find("re_w1_1");
        realT.gameObject.SetActive(false);
        realT = itemT.Find("re_hand1_1");
        realT.gameObject.SetActive(true);


        itemT = slots.Find("re_hand2_1");
        realT = itemT.Find("re_w2_1");
        realT.gameObject.SetActive(false);
        realT = itemT.Find("re_hand2_1");
        realT.gameObject.SetActive(true);
    }
    #endregion
    #region changeTrousers
    public void changeTrousers()
    {
        Transform itemT = null;
        Transform realT = null;

        itemT = slots.Find("re_leg");
        realT = itemT.Find("re_w_leg");
        realT.gameObject.SetActive(false);
        realT = itemT.Find("re_leg");
        realT.gameObject.SetActive(true);


        itemT = slots.Find("re_leg1");
        realT = itemT.Find("re_w_leg1");
        realT.gameObject.SetActive(false);
        realT = itemT.Find("re_leg1");
        realT.gameObject.SetActive(true);

        itemT = slots.Find("re_leg2");
        realT = itemT.Find("re_w_leg2");
        realT.gameObject.SetActive(false);
        realT = itemT.Find("re_leg2");
        realT.gameObject.SetActive(true);


        itemT = slots.Find("re_leg1_1");
        realT = itemT.Find("re_w_leg1_1");
        realT.gameObject.SetActive(false);
        realT = itemT.Find("re_leg1_1");
        realT.gameObject.SetActive(true);



        itemT = slots.Find("re_leg2_1");
        realT = itemT.Find("re_w_leg2_1");
        realT.gameObject.SetActive(false);
        realT = itemT.Find("re_leg2_1");
        realT.gameObject.SetActive(true);
    }
    #endregion
    #region changeShoes
    public void changeShoes()
    {
        Transform itemT = null;
        Transform realT = null;

        itemT = slots.Find("re_shose1");
        realT = itemT.Find("re_shose1_1");
        realT.gameObject.SetActive(false);
        realT = itemT.Find("re_shose1");
        realT.gameObject.SetActive(true);

        itemT = slots.Find("re_shose2");
        realT = itemT.Find("re_shose2_1");
        realT.gameObject.SetActive(false);
        realT = itemT.Find("re_shose2");
        realT.gameObject.SetActive(true);

    }
    #endregion
    #region changeCap
    public void changeCap()
    {
        Transform itemT = null;
        Transform realT = null;
        // Shows the hat inside its slot and hides the whole hair slot, so the hat does not overlap
        // the hair.
        itemT = slots.Find("re_hat");
        realT = itemT.Find("re_hat");
        realT.gameObject.SetActive(true);

        itemT = slots.Find("re_hair");
        realT = itemT;
        realT.gameObject.SetActive(false);
    }
    #endregion
    #region use new Skin
    public IEnumerator ChangeSkin(string meshName, string url, Action callBack = null)
    {
        WWW www = new WWW(url);
        yield return www;
        // Yielding the request already waits for isDone, so only a request with no error applies.
        if (string.IsNullOrEmpty(www.error))
        {
            // On success, the texture is set on the shared material under the meshName property
            // and the girl's armature swaps that frame to it.
            Texture2D t2d = www.textureNonReadable;
            mat.SetTexture(meshName, t2d);
            Bones2D.Armature armature = girl.transform.GetComponent<Bones2D.Armature>();
            armature.ChangeSpriteFrame(meshName, t2d, mat, true);
        }

        // The callback runs whether or not the download succeeded.
        if (callBack != null)
        {
            callBack();
        }
        www.Dispose();
    }


    #endregion

    void OnDisable(){
     }
}
