/*
 * Plays the level's dialogue as a numbered sequence: each call to ShowAnim performs the branch for
 * m_step and advances it by one. Step 1 pans and zooms the background before the first line. Step
 * 4 hides the dialogue and hands control to the level through the manager's OnStart, and steps 5
 * to 11 resume the talk. Any later call starts the transition to the next page. A skip tap stops
 * the running coroutine and calls ShowAnim again, so each tap moves one line forward.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Utils;

public class Level2PageStoryController : BaseView
{
    public SpriteRenderer bg;
    public Transform btnSkip;
    public Transform slots;

    public RectTransform talkUI;
    public Text text;

    public Animator girl;
    public Material mat;
    
    /// <summary>
    /// True while the current line may be skipped; each talking branch sets it, and a skip clears
    /// it until the next branch runs.
    /// </summary>
    bool m_skip;
    /// <summary>
    /// Next step to play, starting at 1; steps 1 to 11 have branches, and any higher value goes to
    /// the final branch.
    /// </summary>
    int m_step = 1;

    private void Awake()
    {

    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    public IEnumerator ShowAnim()
    {
        if (m_step == 1)
        {
            yield return new WaitForEndOfFrame();
            m_step = 2;
            yield return new WaitForSeconds(2);
            // Pans to x -3.4 over 4 s, then scales to 1 and moves to (-0.4, 4.5) over 2 s. The 7 s
            // wait outlasts that 6 s camera move, so the first line starts about 9 s after the
            // call.
            bg.transform.DOMoveX(-3.4f, 4f).OnComplete(delegate
            {
                bg.transform.DOScale(Vector3.one, 2f);
                bg.transform.DOMove(new Vector3(-.4f, 4.5f, 0), 2f);
            });
            yield return new WaitForSeconds(7);
            talkUI.gameObject.SetActive(true);
            girl.Play("M2-01");
            text.DOText("Today’s practice begins at 10. Who is that boy over there cleaning our dance room? ", 4.9f, true);
            // In step 1 skipping becomes possible only after the pan.
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level2/Chloe1",1f,false,false, true);
            yield return new WaitForSeconds(5);
            // Returns to the idle animation once the line has finished typing.
            girl.Play("breathe2");
        }

        else if (m_step == 2)
        {
            m_step = 3;
            // Each branch stops the previous line's clip before starting its own.
            AudioManager.Instance.StopMusicByPath("Level2/Chloe1");
            girl.Play("M2-02");
            text.DOText("Is he the person that broke into our \nschool last night?", 2.9f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level2/Chloe2",1f,false,false,true);
            yield return new WaitForSeconds(3);
            girl.Play("breathe2");

        }

        else if (m_step == 3)
        {
            m_step = 4;
            AudioManager.Instance.StopMusicByPath("Level2/Chloe2");
            girl.Play("M2-03");
            text.DOText("If so, he deserves that. I have to prepare \nfor the practice before my partner, Will, \nshows up.", 5.6f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level2/Chloe3",1f,false,false,true);
            yield return new WaitForSeconds(5.7f);
            girl.Play("breathe2");
        }

        else if (m_step == 4)
        {
            m_step = 5;
            AudioManager.Instance.StopMusicByPath("Level2/Chloe3");
            girl.Play("breathe2");
            talkUI.gameObject.SetActive(false);
            // 开始关卡

            TransformExtension.SetPosX(girl.transform, -10);
            Level2PageManager.Instance.OnStart();
        }

        else if (m_step == 5)
        {
            m_step = 6;
            girl.Play("breathe3");
            // Step 5 brings the character back to x -0.1 and hides the level's background and
            // model for the phone call.
            TransformExtension.SetPosX(girl.transform, -0.1f);
            Level2PageManager.Instance.viewController.bg.gameObject.SetActive(false);
            Level2PageManager.Instance.viewController.model.gameObject.SetActive(false);
            talkUI.gameObject.SetActive(true);
            girl.Play("M2-04");
            text.DOText("Hi, Will. Where are you? It’s time for \npractice.", 3.5f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level2/Chloe4",1f,false,false,true);
            yield return new WaitForSeconds(3.5f);
            girl.Play("breathePHONE");
        }

        else if (m_step == 6)
        {
            m_step = 7;
            girl.Play("breathePHONE");
            AudioManager.Instance.StopMusicByPath("Level2/Chloe4");
            text.DOText("Sorry, Chloe, I fell from the stairs this \nmorning. I’m at the hospital now. ", 4.8f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level2/Will1",1f,false,false,true);
        }

        else if (m_step == 7)
        {
            // Steps 6 to 8 keep the phone idle animation and change only the text and voice, so
            // they need no wait.
            m_step = 8;
            AudioManager.Instance.StopMusicByPath("Level2/Will1");
            text.DOText("The doctor said I will be needing at least 2 months’ rest. ", 3.3f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level2/Will2",1f,false,false,true);
        }

        else if (m_step == 8)
        {
            m_step = 9;
            AudioManager.Instance.StopMusicByPath("Level2/Will2");
            text.DOText("You will have to find yourself a new partner. Try not to drop any class because I know \nhow important this showcase is to you.", 7f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level2/Will3",1f,false,false,true);
        }

        else if (m_step == 9)
        {
            m_step = 10;
            AudioManager.Instance.StopMusicByPath("Level2/Will3");
            girl.Play("M2-05");
            text.DOText("Will, that's terrible news. ", 2.3f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level2/Chloe5",1f, false, false, true);
            yield return new WaitForSeconds(2.4f);
            girl.Play("breathePHONE");
        }

        else if (m_step == 10)
        {
            m_step = 11;
            girl.Play("breathePHONE");
            AudioManager.Instance.StopMusicByPath("Level2/Chloe5");
            girl.Play("M2-06");
            text.DOText("Get well soon please. Come back as soon as \nyou can. ", 3.2f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level2/Chloe6",1f,false,false, true);
            yield return new WaitForSeconds(3.3f);
            girl.Play("breathePHONE");
        }
        else if (m_step == 11)
        {
            m_step = 12;
            girl.Play("breathePHONE");
            AudioManager.Instance.StopMusicByPath("Level2/Chloe6");
            girl.Play("M2-07");
            text.DOText("This performance is also important to you. \nAnd I really need you!", 4.7f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level2/Chloe7",1f,false,false, true);
            yield return new WaitForSeconds(4.8f);
            girl.Play("breathePHONE");
        }
        else
        {
            girl.Play("breathePHONE");
            talkUI.gameObject.SetActive(false);
            AudioManager.Instance.StopMusicByPath("Level2/Chloe7");
            // Reached at step 12 or above; m_step is not advanced, so further calls repeat this
            // branch.
            Level2PageManager.Instance.uiController.StartCoroutine(Level2PageManager.Instance.uiController.GoNext());
        }

    }

    public void OnClickSkip()
    {
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
            // Killing the typing tween and writing a single space at once clears the line before
            // the next step types.
            text.DOKill();
            text.DOText(" ", 0, true);
            m_skip = false;
            // Stopping every coroutine on this component ends the running ShowAnim, including any
            // pending animation switch, before the restart runs the next step.
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
        }

    }

    void OnDisable()
    {
    }

}
