/*
 * Plays a fixed two-character dialogue, one line per run of ShowAnim, with m_step choosing the
 * line and advancing before it plays. Each line animates its speaker, types the text, plays a
 * voice clip and shows that speaker's arrow. It then waits and returns the speaker to idle, but it
 * never starts the next line itself. OnClickSkip does the advancing by restarting ShowAnim. Step 8
 * hands over to gameplay, and any later run asks the UI controller to go next.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Level3PageStoryController : BaseView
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
    /// Set once a line has begun and cleared by a skip, so further taps are ignored until the next
    /// line sets it again.
    /// </summary>
    private bool m_skip;
    private Vector3 m_initPos;

    /// <summary>
    /// Starts at 1: steps 1 to 7 are dialogue lines, 8 starts play, and 9 or more only runs GoNext.
    /// </summary>
    private int m_step = 1;

    void Awake()
    {
    }

    protected override void PreLoadComplete()
    {
        base.PreLoadComplete();
    }

    public IEnumerator ShowAnim()
    {
        // Both arrows are hidden first, so only the current speaker's arrow ends up visible.
        arrow1.gameObject.SetActive(false);
        arrow2.gameObject.SetActive(false);
        if (m_step == 1)
        {
            // m_skip stays false through the opening wait, so the first line cannot be skipped for
            // about a second.
            yield return new WaitForEndOfFrame();
            m_step = 2;
            yield return new WaitForSeconds(1f);
            talkUI.gameObject.SetActive(true);
            arrow2.gameObject.SetActive(true);
            girl.Play("M3-01");
            text.DOText("I have very little time. How do I find a great partner that can easily lift \nme up?", 5.2f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level3/Chloe1");
            yield return new WaitForSeconds(0.3f);
            yield return new WaitForSeconds(5f);
            girl.Play("breathe3");
        }
        else if (m_step == 2)
        {
            m_step = 3;
            // Each step resets the previous speaker to idle and stops that speaker's clip itself,
            // because a skip may have cut the previous coroutine before its own reset ran.
            girl.Play("breathe3");
            AudioManager.Instance.StopMusicByPath("Level3/Chloe1");
            // The boy walks in to x = 1.5 over one second, and skip stays off during the walk.
            boy.transform.DOMoveX(1.5f, 1f);
            yield return new WaitForSeconds(1f);
            arrow1.gameObject.SetActive(true);
            boy.Play("lv3_1");
            text.DOText("It’s not difficult.", 1.8f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level3/Alex1");
            yield return new WaitForSeconds(1.9f);
            boy.Play("breath_work");
        }
        else if (m_step == 3)
        {
            m_step = 4;
            boy.Play("breath_work");
            AudioManager.Instance.StopMusicByPath("Level3/Alex1");
            arrow2.gameObject.SetActive(true);
            girl.Play("M3-02");
            text.DOText("Pardon me?", 0.9f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level3/Chloe2");
            yield return new WaitForSeconds(1f);
            girl.Play("breathe3");
        }
        else if (m_step == 4)
        {
            m_step = 5;
            girl.Play("breathe3");

            AudioManager.Instance.StopMusicByPath("Level3/Chloe2");
            arrow1.gameObject.SetActive(true);
            boy.Play("lv3_2");
            text.DOText("This lift-up thing, I can do that. ", 3.3f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level3/Alex2");
            yield return new WaitForSeconds(3.4f);
            boy.Play("breath_work");
        }
        else if (m_step == 5)
        {
            m_step = 6;
            boy.Play("breath_work");

            AudioManager.Instance.StopMusicByPath("Level3/Alex2");
            arrow2.gameObject.SetActive(true);
            girl.Play("M3-03");
            text.DOText("You can dance? Or is this an excuse to get yourself out of community \nwork?", 4.8f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level3/Chloe3");
            yield return new WaitForSeconds(4.9f);
            girl.Play("breathe3");
        }
        else if (m_step == 6)
        {
            m_step = 7;
            girl.Play("breathe3");

            AudioManager.Instance.StopMusicByPath("Level3/Chloe3");
            arrow1.gameObject.SetActive(true);
            boy.Play("lv3_3");
            text.DOText("Be nice. I am just trying to help. Or do you have a better idea?", 5.4f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level3/Alex3");
            yield return new WaitForSeconds(5.5f);
            boy.Play("breath_work");
        }
        else if (m_step == 7)
        {
            m_step = 8;
            boy.Play("breath_work");

            AudioManager.Instance.StopMusicByPath("Level3/Alex3");
            arrow2.gameObject.SetActive(true);
            girl.Play("M3-04");
            text.DOText("Fine. Show me what you can do.", 2.2f, true);
            m_skip = true;
            AudioManager.Instance.PlayMusic("Level3/Chloe4");
            yield return new WaitForSeconds(2.3f);
            girl.Play("breathe3");
        }
        else if (m_step == 8)
        {
            m_step = 9;
            // Hides both characters and the dialogue box before handing control to the level
            // manager.
            girl.gameObject.SetActive(false);
            boy.gameObject.SetActive(false);
            talkUI.gameObject.SetActive(false);
            AudioManager.Instance.StopMusicByPath("Level3/Chloe4");
            Level3PageManager.Instance.OnStart();
        }
        else
        {
            Level3PageManager.Instance.uiController.StartCoroutine(Level3PageManager.Instance.uiController.GoNext());
        }
    }

    public void OnClickSkip()
    {
        if (m_skip)
        {
            AudioManager.Instance.PlaySoundEffect("UI/button_common");
            // Kills the typing tween without completing it and blanks the text, so the next line
            // types from empty. StopAllCoroutines then cuts the running line before ShowAnim
            // restarts at the already advanced step.
            text.DOKill(false);
            text.DOText(" ", 0f, true);
            m_skip = false;
            StopAllCoroutines();
            StartCoroutine(ShowAnim());
        }
    }

    public void changeCap()
    {
        // The hat is an inner child named re_hat inside a slot also named re_hat, and only the
        // inner one is switched on.
        Transform hat = slots.Find("re_hat");
        hat.Find("re_hat").gameObject.SetActive(true); 
    }
    
    void OnDisable()
    {
    }

}
