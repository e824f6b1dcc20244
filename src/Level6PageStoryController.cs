/*
 * Plays a two-character dialogue one step per call to ShowAnim, with m_step choosing the branch
 * and then moving on to the next. Each branch typically idles the previous speaker and stops that
 * speaker's voice clip, then shows the arrow for the new speaker, starts a talk animation, types
 * the line and plays its voice, and returns the speaker to idle after a wait. OnClickSkip, gated
 * by m_skip, stops the running coroutine and starts ShowAnim again, so the next step starts at
 * once. Step 9 hides the dialogue and hands control to the page manager's OnStart, and step 15
 * opens a phone popup. Any step past 20 ends the level through the UI controller's GoNext.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.UI;
using Bones2D;

public class Level6PageStoryController : BaseView
{

    public Transform btnSkip;
    public Transform slots;
    public Transform phone;
    public RectTransform talkUI;
    public RectTransform arrow1;
    public RectTransform arrow2;
    public SpriteRenderer manRoom;
    public SpriteRenderer girlRoom;
    public SpriteRenderer line;
    public SpriteRenderer frame;
    public Image block;
    public Text text;
    public Animator girl;
    public Animator boy;

    /// <summary>
    /// Lets OnClickSkip act only once the current step has started its line. Steps 9 and 15 and the
    /// final branch never set it, so the skip button does nothing there until ShowAnim is called
    /// from elsewhere.
    /// </summary>
    private bool m_skip;
    /// <summary>
    /// Branch the next ShowAnim call runs. Every value from 21 upward falls through to the final
    /// else branch.
    /// </summary>
    private int m_step = 1;
    public Material mat;

    public AudioClip bgMusic2;

    void Awake()
    {
    
    }

    /// <summary>
    /// Looks up each sprite by its asset path in BasePageManager.loadedSprite, so these entries
    /// must be loaded before Init is called.
    /// </summary>
    public void Init(){
        girlRoom.sprite = BasePageManager.loadedSprite["HUGS1005/Lv6/phone/girlroom.png"];
        manRoom.sprite = BasePageManager.loadedSprite["HUGS1005/Lv6/phone/manroom.png"];
        line.sprite = BasePageManager.loadedSprite["HUGS1005/Lv6/phone/line.png"];
        frame.sprite = BasePageManager.loadedSprite["HUGS1005/Lv6/phone/frame.png"];

    }

    protected override void PreLoadComplete(){
        base.PreLoadComplete();
    }
    /// <summary>
    /// Both arrows start hidden so that each branch shows only the one pointing at the current
    /// speaker. Each timed wait runs about 0.1s longer than its typing tween: step 2 types over
    /// 1.7s and waits 1.8s before switching the girl to "breathe2".
    /// </summary>
    public IEnumerator ShowAnim()
    {
        arrow1.gameObject.SetActive(false);
        arrow2.gameObject.SetActive(false);
        if(m_step == 1 ) 
        {
            // Before the first line appears, the code waits for the end of the frame and then one
            // second more. m_skip is still false during this time, so skip clicks are ignored.
            yield return new WaitForEndOfFrame();

            // Each branch advances m_step before its first yield. If OnClickSkip stops the
            // coroutine during a wait, the restarted coroutine then runs the next step instead of
            // repeating this one.
            m_step = 2;
            yield return new WaitForSeconds(1f);
            talkUI.gameObject.SetActive(true);
            arrow2.gameObject.SetActive(true);
            boy.Play("lv6_1");
            
            text.DOText("Hi Chloe, it’s me.", 2f);
            m_skip = true;
            // Each voice clip is stopped by its path at the start of the next branch. The stop is
            // needed because a skip can cut a step short while its clip is still playing.
            AudioManager.Instance.PlayMusic("Level6/Alex1",1,false,false,true);
            yield return new WaitForSeconds(2.1f);
            boy.Play("breath");
        }
        else if(m_step == 2)
        {
            m_step = 3;
            // A skip also cuts off the idle call at the end of the previous branch, so each branch
            // first returns the last speaker to idle itself.
            boy.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level6/Alex1");
            arrow1.gameObject.SetActive(true);
            girl.Play("M6-01");
            text.DOText("Hi Alex. What’s up?", 1.7f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Chloe1",1,false,false,true);
            yield return new WaitForSeconds(1.8f);
            girl.Play("breathe2");

        }
        else if(m_step == 3)
        {
            m_step = 4;
            girl.Play("breathe2");
            AudioManager.Instance.StopMusicByPath("Level6/Chloe1");
            arrow2.gameObject.SetActive(true);
            boy.Play("lv6_2");
            text.DOText("Hey do you have plans tonight? \nWanna have fun around my place? \nWe have a wonderful bar here.", 6.7f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Alex2",1,false,false,true);
            yield return new WaitForSeconds(6.8f);
            boy.Play("breath");
        }
        else if(m_step == 4)
        {
            m_step = 5;
            boy.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level6/Alex2");
            arrow1.gameObject.SetActive(true);
            girl.Play("M6-02");
            text.DOText("Oh, I’d love to! But I wouldn’t know how to appear and behave over there.", 5f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Chloe2",1,false,false,true);
            yield return new WaitForSeconds(5.1f);
            girl.Play("breathe2");

        }
        else if(m_step == 5)
        {
            m_step = 6;
            girl.Play("breathe2");
            AudioManager.Instance.StopMusicByPath("Level6/Chloe2");
            arrow2.gameObject.SetActive(true);
            boy.Play("lv6_3");
            text.DOText("Don't worry, I will be there with you. \nMy friends are gonna like you, I promise. I’ll be there to pick you up in a bit!", 7f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Alex3",1,false,false,true);
            yield return new WaitForSeconds(7.1f);
            boy.Play("breath");
            

        }
        else if(m_step == 6)
        {
            m_step = 7;
            boy.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level6/Alex3");
            // The bar background is loaded during the phone call, before step 7 makes it visible.
            Level6PageManager.Instance.viewController.LoadBg1();
            arrow1.gameObject.SetActive(true);
            girl.Play("M6-03");
            text.DOText("Thanks. See you then~", 2.1f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Chloe3",1,false,false,true);
            yield return new WaitForSeconds(2.2f);
            girl.Play("breathe2");


        }
        else if(m_step == 7)
        {
            m_step = 8;
            girl.Play("breathe2");
            AudioManager.Instance.StopMusicByPath("Level6/Chloe3");
            // The screen fades to opaque over 1s, and the wait of 1.2s lets that fade finish
            // before the layout changes behind it.
            block.DOFade(1, 1f);
            yield return new WaitForSeconds(1.2f);
            phone.gameObject.SetActive(false);
            
            Level6PageManager.Instance.viewController.bg.gameObject.SetActive(true);
            AudioManager.Instance.PlayBgMusic(bgMusic2, true);
            // Both characters are shown at 1.3 times their scale in the bar scene and are placed
            // side by side near the bottom.
            girl.transform.localScale = Vector3.one *1.3f ;
            girl.transform.position = new Vector3(-1.93f ,-6.2f,0);

            boy.transform.localScale = Vector3.one *1.3f ;
            boy.transform.position = new Vector3(1.4f,-6.9f,0);

            // The talk bubble is re-anchored to the bottom centre and raised by 127 units to fit
            // the new layout.
            talkUI.anchorMin   = new Vector2(0.5f,0);
            talkUI.anchorMax   = new Vector2(0.5f,0);
            talkUI.transform.SetLocalPosY(talkUI.transform.localPosition.y+127) ;
            arrow1.SetLocalPosX(0);
            // A zero-duration rotation flips arrow2 about Y before it is moved. From this step on,
            // arrow1 marks the boy and arrow2 marks the girl, the reverse of the phone scene.
            arrow2.DORotate(new Vector3(0,180,0),0,RotateMode.Fast);
            arrow2.localPosition = new Vector3(-80,-86,0);
            
            // The block fades back out over 1s and is then deactivated so it stops covering the
            // scene.
            block.DOFade(0, 1f);
            yield return new WaitForSeconds(1f);
            block.gameObject.SetActive(false);
            block.gameObject.SetActive(false);

            
            arrow1.gameObject.SetActive(true);
            boy.Play("lv7_1");
            text.DOText("I recently learned how to make a cocktail. Do you want to try?", 3.6f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Alex4",1,false,false,true);
            yield return new WaitForSeconds(3.7f);
            boy.Play("breath");
            

        }
        else if(m_step == 8)
        {
            m_step = 9;
            boy.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level6/Alex4");
            Level6PageManager.Instance.viewController.LoadBg2();
            arrow2.gameObject.SetActive(true);
            girl.Play("M7-01");
            text.DOText("Of course! I don't know how to make \ncocktails and I don't drink alcohol but \ncocktails could be awesome! Let's begin!", 7.3f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Chloe4",1,false,false,true);
            yield return new WaitForSeconds(7.4f);
            girl.Play("breathe2");
            

        }
        else if(m_step == 9)
        {
            // Starts the drink-making activity. The girl is moved off-screen to x = -10, the boy
            // and the bubble are hidden, bg is swapped for bg2 and the model is shown. m_skip is
            // not set, so the story resumes only when something calls ShowAnim again.
            m_step = 10;
            girl.Play("breathe2");
            AudioManager.Instance.StopMusicByPath("Level6/Chloe4");
            girl.transform.SetPosX(-10);
            boy.gameObject.SetActive(false);
            talkUI.gameObject.SetActive(false);
            Level6PageManager.Instance.viewController.bg.gameObject.SetActive(false);
            Level6PageManager.Instance.viewController.bg2.gameObject.SetActive(true);
            Level6PageManager.Instance.viewController.model.gameObject.SetActive(true);
            slots.Find("re_hat").Find("re_hat").gameObject.SetActive(true);
            Level6PageManager.Instance.OnStart();
        }
        else if(m_step == 10)
        {
            m_step = 11;
            
            // The particle effect gets two seconds before the dialogue layout is restored, with
            // the girl placed back at x = -1.93.
            Level6PageManager.Instance.quanpingParticle.Play();
            yield return new WaitForSeconds(2f);
            girl.transform.SetPosX(-1.93f);
            boy.gameObject.SetActive(true);            
            talkUI.gameObject.SetActive(true);
            Level6PageManager.Instance.viewController.bg.gameObject.SetActive(true);
            Level6PageManager.Instance.viewController.bg2.gameObject.SetActive(false);
            
            // Zero-duration tweens shrink the finished cup to half size and move it beside the
            // characters.
            Level6PageManager.Instance.viewController.cup.transform.DOScale(Vector3.one*0.5f,0);
            Level6PageManager.Instance.viewController.cup.transform.DOMove(new Vector3(-0.35f, -1.5f,0),0);
            arrow1.gameObject.SetActive(true);
            boy.Play("lv7_2");
            text.DOText("Wow, this cocktail looks wonderful!", 3);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Alex5",1,false,false,true);
            yield return new WaitForSeconds(3.1f);
            boy.Play("breath");
            

        }
        else if(m_step == 11)
        {
            m_step = 12;
            boy.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level6/Alex5");
            arrow1.gameObject.SetActive(true);
            boy.Play("lv7_3");
            text.DOText("It’s amazing that you could make such a wonderful cocktail on your first try.", 4.5f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Alex6",1,false,false,true);
            yield return new WaitForSeconds(4.6f);
            boy.Play("breath");
            

        }
        else if(m_step == 12)
        {
            m_step = 13;
            boy.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level6/Alex6");
            arrow2.gameObject.SetActive(true);
            girl.Play("M7-02");
            text.DOText("Really? ", 1.1f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Chloe5",1,false,false,true);
            yield return new WaitForSeconds(1.2f);
            girl.Play("breathe2");
            

        }
        else if(m_step == 13)
        {
            m_step = 14;
            girl.Play("breathe2");
            AudioManager.Instance.StopMusicByPath("Level6/Chloe5");
            arrow1.gameObject.SetActive(true);
            boy.Play("lv7_4");
            text.DOText("Believe it or not, you are the smartest \ngirl I've ever met. I kinda like you.", 8.4f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Alex7",1,false,false,true);
            yield return new WaitForSeconds(8.5f);
            boy.Play("breath");
            

        }
        else if(m_step == 14)
        {
            m_step = 15;
            boy.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level6/Alex7");
            arrow2.gameObject.SetActive(true);
            girl.Play("M7-03");
            text.DOText("Well, I have to admit that you are a \ngreat dancer and I would love to spend more time with you.", 5.9f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Chloe6",1,false,false,true);
            yield return new WaitForSeconds(6f);
            girl.Play("breathe2");
            

        }
        else if(m_step == 15)
        {
            m_step = 16;
            girl.Play("breathe2");
            AudioManager.Instance.StopMusicByPath("Level6/Chloe6");
            // Opens the "Phone" popup without setting m_skip, so the skip button cannot advance
            // the story during the popup.
            BasePopUp.Show<PhoneController>("Phone", null);
            

        }
        else if(m_step == 16)
        {
            m_step = 17;
            arrow2.gameObject.SetActive(true);
            // Shows the phone sprite in the girl's "phone21" slot for the call, and her idle
            // switches to "breathePHONE2".
            girl.transform.Find("slots").Find("phone21").gameObject.SetActive(true);
            girl.Play("M7-04");
            text.DOText("Hello Will?", 1f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Chloe7",1,false,false,true);
            yield return new WaitForSeconds(1.1f);
            girl.Play("breathePHONE2");
            

        }
        else if(m_step == 17)
        {
            m_step = 18;
            girl.Play("breathePHONE2");
            AudioManager.Instance.StopMusicByPath("Level6/Chloe7");
            // Will's voice plays here while the line is typed in two parts. The first part types
            // over 4s and is then blanked; after a 0.2s pause the second part types over 6s.
            AudioManager.Instance.PlayMusic("Level6/Will4",1,false,false,true);

            text.DOText("Hi, I’m just calling to tell you that I will be back on Monday. ", 4f);
		    // The skip button is hidden during the first part so that a click cannot start the
		    // next step between the two parts. m_skip is set only after the second part begins.
		    btnSkip.gameObject.SetActive(false);
            yield return new WaitForSeconds(4f);
            text.DOText(" ", 0);
            yield return new WaitForSeconds(0.2f);
            text.DOText("My recovery was really fast and the \ndoctor says I have recovered enough to dance now. It’s awesome, right?", 6f);
            btnSkip.gameObject.SetActive(true);


            m_skip = true;
		}
        else if(m_step == 18)
        {
            m_step = 19;
            AudioManager.Instance.StopMusicByPath("Level6/Will4");
            arrow2.gameObject.SetActive(true);
            girl.Play("M7-05");
            text.DOText("So soon? I mean… of course, it’s great \nnews! See you then!", 5.6f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Chloe8",1,false,false,true);
            yield return new WaitForSeconds(5.7f);
            girl.Play("breathe2");
            

        }
        else if(m_step == 19)
        {
            m_step = 20;
            girl.Play("breathe2");
            AudioManager.Instance.StopMusicByPath("Level6/Chloe8");
            arrow1.gameObject.SetActive(true);
            boy.Play("lv7_5");
            text.DOText("Who is that?", 1.9f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Alex8",1,false,false,true);
            yield return new WaitForSeconds(2f);
            boy.Play("breath");
            

        }
        else if(m_step == 20)
        {
            m_step = 21;
            boy.Play("breath");
            AudioManager.Instance.StopMusicByPath("Level6/Alex8");
            arrow2.gameObject.SetActive(true);
            girl.Play("M7-06");
            text.DOText("Well…", 1.5f);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level6/Chloe9",1,false,false,true);
            yield return new WaitForSeconds(1.6f);
            girl.Play("breathe2");
            

        }
        else{
            // Final branch, for any m_step of 21 or more. GoNext is started on the UI controller,
            // so StopAllCoroutines on this component cannot cancel the level finish.
            girl.Play("breathe2");
            talkUI.gameObject.SetActive(false);

            AudioManager.Instance.StopMusicByPath("Level6/Chloe9");
            Level6PageManager.Instance.uiController.StartCoroutine(Level6PageManager.Instance.uiController.GoNext());
        }
    }

  


    /// <summary>
    /// When a step's line has started, this kills the typing tween, blanks the text and clears the
    /// flag. It then stops every coroutine on this component, which cancels the current step's
    /// remaining wait and idle call, and runs the step m_step now points at.
    /// </summary>
    public void OnClickSkip()
    {
        if(m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            DOTween.Kill(text);
		    text.DOText(" ",0);
            m_skip = false;
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
        }

    }

    public IEnumerator ChangeSkin(string meshName,string url,System.Action callBack = null)
    {   

        WWW www = new WWW(url);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D tex = www.textureNonReadable;    
            mat.SetTexture(meshName, tex);  
            Armature armature = girl.transform.GetComponent<Armature>();
            armature.ChangeSpriteFrame(meshName, tex, mat, true);
        }
        if (null != callBack)
            callBack();
        www.Dispose();    
    }

    void OnDisable(){
       
    }
}
