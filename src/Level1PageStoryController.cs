/*
 * Plays a step-by-step talk sequence for a character. Each call to ShowAnim runs the branch chosen
 * by m_step and advances the counter. A branch shows a typed line, plays a matching animator state
 * and voice clip, then returns the character to an idle state after a wait. OnClickSkip restarts
 * the coroutine so the next step begins at once, and m_skip limits this to one skip per shown
 * line. Step 9 hides the panel and hands control to the level manager's OnStart; the call after
 * step 10 starts GoNext on the UI controller. The remaining methods swap outfit pieces by toggling
 * child objects under slots, and load a hair image into the shared material and armature.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System.Collections;
using Bones2D;

public class Level1PageStoryController : BaseView
{
    public Transform btnSkip;
    public Transform slots;
    public RectTransform talkUI;
    public Text text;
    public Animator girl;
    public Material mat;
    /// <summary>
    /// Set true whenever a line starts typing and cleared by OnClickSkip; a skip click does
    /// anything only while this is true.
    /// </summary>
    private bool m_skip;

    /// <summary>
    /// Selects the next ShowAnim branch. Each line step advances it before its long wait, so a skip
    /// that stops the coroutine mid-wait still moves on to the following step. Values 1 to 10 pick
    /// a step, and anything above 10 takes the final branch.
    /// </summary>
    int m_step = 1;
    // Use this for initialization
    void Awake ()
    {
	}

    public void Init()
    {

    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    public IEnumerator ShowAnim()
    {
        // Step 1 waits a frame plus one second before the first line appears. It is the only line
        // step that turns the talk panel on, so steps 2 to 8 rely on it staying visible.
        if (m_step == 1)
        {
            yield return new WaitForEndOfFrame();
            m_step = 2;
            yield return new WaitForSeconds(1f);
            talkUI.gameObject.SetActive(true);
            girl.Play("M1-01");
            // The line types over 2.5 s and the wait below is 2.6 s, so the idle state starts 0.1
            // s after typing ends; every later line step keeps the same margin.
            text.DOText("I’m Chloe, a student at the Dance \nAcademy.", 2.5f);
            m_skip = true;

            AudioManager.Instance.PlayMusic("Level1/1");
            yield return new WaitForSeconds(2.6f);
            girl.Play("breathe1");
        }
        else if(m_step == 2)
        {
            m_step = 3;
            // Stops the clip of the previous step, which may still be playing when this step was
            // reached through a skip.
            AudioManager.Instance.StopMusicByPath("Level1/1");
            girl.Play("M1-02");
            text.DOText("Dancing is what I’ve always wanted to do.", 2.6f);
            m_skip = true;

            AudioManager.Instance.PlayMusic("Level1/2");
            yield return new WaitForSeconds(2.7f);
            girl.Play("breathe1");
        }
        else if(m_step == 3)
        {
            m_step = 4;
            AudioManager.Instance.StopMusicByPath("Level1/2");
            girl.Play("M1-03");
            text.DOText("My classmates see me as that \nwell-behaved girl from a wealthy family. ", 4.4f);
            m_skip = true;

            AudioManager.Instance.PlayMusic("Level1/3");
            yield return new WaitForSeconds(4.5f);
            girl.Play("breathe1");
        }
        else if(m_step == 4)
        {
            m_step = 5;
            AudioManager.Instance.StopMusicByPath("Level1/3");
            girl.Play("M1-04");
            text.DOText("If you ask me, “What is your dream?” My \nresponse will definitely be, “I want to be a ballerina!” ", 7.2f);
            m_skip = true;

            AudioManager.Instance.PlayMusic("Level1/4");
            yield return new WaitForSeconds(7.3f);
            girl.Play("breathe1");
        }
        else if(m_step == 5)
        {
            m_step = 6;
            AudioManager.Instance.StopMusicByPath("Level1/4");
            girl.Play("M1-05");
            text.DOText("This is an important year for me. ", 2f);
            m_skip = true;

            AudioManager.Instance.PlayMusic("Level1/5");
            yield return new WaitForSeconds(2.1f);
            girl.Play("breathe1");
        }
        else if(m_step == 6)
        {
            m_step = 7;
            AudioManager.Instance.StopMusicByPath("Level1/5");
            girl.Play("M1-06");
            text.DOText("My performance in the final showcase \nwill determine whether I will be selected by the National Dance Company. ", 6.5f);
            m_skip = true;

            AudioManager.Instance.PlayMusic("Level1/6");
            yield return new WaitForSeconds(6.6f);
            girl.Play("breathe1");
        }
        else if(m_step == 7)
        {
            m_step = 8;
            AudioManager.Instance.StopMusicByPath("Level1/6");
            girl.Play("M1-07");
            text.DOText("Everyone thinks I can make it and I have complete confidence in myself! ", 4.9f);
            m_skip = true;

            AudioManager.Instance.PlayMusic("Level1/7");
            yield return new WaitForSeconds(5f);
            girl.Play("breathe1");
        }
        else if(m_step == 8)
        {
            m_step = 9;
            AudioManager.Instance.StopMusicByPath("Level1/7");
            girl.Play("M1-08");
            text.DOText("It’s school time. Let's get ready!", 2.2f);
            m_skip = true;

            AudioManager.Instance.PlayMusic("Level1/8");
            yield return new WaitForSeconds(2.3f);
            girl.Play("breathe1");
        }
        else if(m_step == 9)
        {
            // Step 9 starts no line and does not set m_skip; it only hides the panel and passes
            // control to the level manager.
            m_step = 10;
            AudioManager.Instance.StopMusicByPath("Level1/8");
            girl.Play("breathe1");
            talkUI.gameObject.SetActive(false);
            Level1PageManager.Instance.OnStart();
        }
        else if (m_step == 10)
        {
            m_step = 11;
            // Step 10 reopens the panel that step 9 hid, and its idle state afterwards is the bag
            // variant.
            talkUI.gameObject.SetActive(true);
            girl.Play("M1-09");
            text.DOText("Go Chloe, one step closer to your dream! ", 4f);
            m_skip = true;

            AudioManager.Instance.PlayMusic("Level1/9");
            yield return new WaitForSeconds(4f);
            girl.Play("breathe-bag");
        }
        else
        {
            girl.Play("breathe-bag");
            AudioManager.Instance.StopMusicByPath("Level1/9");
            talkUI.gameObject.SetActive(false);
            Level1PageManager.Instance.uiController.StartCoroutine(Level1PageManager.Instance.uiController.GoNext());
        }
    }
         
    /// <summary>
    /// Kills the typing tween and blanks the text, then stops every coroutine on this component,
    /// which includes a pending ChangeSkin. It then reruns ShowAnim, which plays the step already
    /// stored in m_step.
    /// </summary>
    public void OnClickSkip()
    {
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // DOKill(false) stops the tween without jumping to its end, and the instant DOText
            // with a space clears the partly typed line.
            text.DOKill(false);
            text.DOText(" ", 0f);
            m_skip = false;
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
        }
    }

    /// <summary>
    /// Loads the hair image from under the streaming assets path into the hair2 slot, with no
    /// callback.
    /// </summary>
    public void changeHair()
    {
        string hairPic = ResManager.streamingAssetPath + "HUGS1005/makeup/hair/changehair.png";

        StartCoroutine(ChangeSkin("hair2", hairPic));

    }
    public void fadeinMakeup(float alphaColor)
    {
        // Changes only the alpha of the yan_p slot color and leaves its RGB as is; alphaColor is
        // written unclamped.
        slots.Find("yan_p").GetComponent<Slot>().color.a = alphaColor;
    }

    /// <summary>
    /// Switches to the bag idle state and waits briefly. Hair and bag are reverted only when the
    /// manager's STEP_1 or STEP_4 flag is false. The leg and foot slots are reset to their base
    /// objects unconditionally.
    /// </summary>
    public IEnumerator changeClothes()
    {
        girl.Play("breathe-bag");
        yield return new WaitForSeconds(0.01f);

        if(!Level1PageManager.Instance.STEP_1)
        {
            Transform hair2 = slots.Find("hair2");
            hair2.Find("hair2").gameObject.SetActive(true);
            hair2.Find("hair3").gameObject.SetActive(false);
        }

        if(!Level1PageManager.Instance.STEP_4)
        {
            slots.Find("bag1").Find("bag").gameObject.SetActive(false);
        }

        Transform leg1 = slots.Find("leg1");
        leg1.Find("leg1_S").gameObject.SetActive(true);
        leg1.Find("leg1_X").gameObject.SetActive(false);
        Transform leg2 = slots.Find("leg2");
        leg2.Find("leg2_S").gameObject.SetActive(true);
        leg2.Find("leg2_X").gameObject.SetActive(false);
        Transform leg3 = slots.Find("leg3");
        leg3.Find("leg3").gameObject.SetActive(true);
        leg3.Find("leg3_X").gameObject.SetActive(false);
        Transform leg4 = slots.Find("leg4");
        leg4.Find("leg4").gameObject.SetActive(true);
        leg4.Find("leg4_X").gameObject.SetActive(false);
        Transform foot1 = slots.Find("foot1");
        foot1.Find("sy L").gameObject.SetActive(true);
        foot1.Find("foot1_X").gameObject.SetActive(false);
        Transform foot2 = slots.Find("foot2");
        foot2.Find("sy R").gameObject.SetActive(true);
        foot2.Find("foot2_X").gameObject.SetActive(false);

    }

    /// <summary>
    /// Shows the X leg objects and the -S foot objects in place of the base ones. changeShoes then
    /// swaps the feet to _X, and changeClothes turns the feet back to sy L and sy R.
    /// </summary>
    public void changeSock()
    {
        Transform leg1 = slots.Find("leg1");
        leg1.Find("leg1_S").gameObject.SetActive(false);
        leg1.Find("leg1_X").gameObject.SetActive(true);
        Transform leg2 = slots.Find("leg2");
        leg2.Find("leg2_S").gameObject.SetActive(false);
        leg2.Find("leg2_X").gameObject.SetActive(true);
        Transform leg3 = slots.Find("leg3");
        leg3.Find("leg3").gameObject.SetActive(false);
        leg3.Find("leg3_X").gameObject.SetActive(true);
        Transform leg4 = slots.Find("leg4");
        leg4.Find("leg4").gameObject.SetActive(false);
        leg4.Find("leg4_X").gameObject.SetActive(true);
        Transform foot1 = slots.Find("foot1");
        foot1.Find("sy L").gameObject.SetActive(false);
        foot1.Find("foot1-S").gameObject.SetActive(true);
        Transform foot2 = slots.Find("foot2");
        foot2.Find("sy R").gameObject.SetActive(false);
        foot2.Find("foot2-S").gameObject.SetActive(true);

    }

    public void changeShoes()
    {
        Transform foot1 = slots.Find("foot1");
        foot1.Find("foot1-S").gameObject.SetActive(false);
        foot1.Find("foot1_X").gameObject.SetActive(true);
        Transform foot2 = slots.Find("foot2");
        foot2.Find("foot2-S").gameObject.SetActive(false);
        foot2.Find("foot2_X").gameObject.SetActive(true);

    }

    /// <summary>
    /// Shows the bag under bag1; changeClothes hides it again when STEP_4 is false.
    /// </summary>
    public void addBag()
    {
        Transform bag1 = slots.Find("bag1");
        bag1.Find("bag").gameObject.SetActive(true);
    }


    public IEnumerator ChangeSkin(string meshName, string url,
    System.Action callBack = null)
    {

        WWW www = new WWW(url);
        yield return www;

        // The texture is applied only if the request succeeded, while the callback still runs
        // either way, so callers continue even when loading fails.
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D tex = www.textureNonReadable;
            mat.SetTexture(meshName, tex);
            Armature armature = girl.transform.GetComponent<Armature>();
            armature.ChangeSpriteFrame(meshName, tex, mat);
        }
        if (callBack != null)
        {
            callBack();
        }
        www.Dispose();
    }


    void OnDisable()
    {

    }

}
