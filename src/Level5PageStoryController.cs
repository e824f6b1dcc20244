/*
 * Plays the level's dialogue one step per ShowAnim call, keyed on m_step, and each call advances
 * the step. The next call comes from the skip button, which stops the running step and starts the
 * next one, or from the UI's Next button after the win. Step 7 hands control to the minigame
 * through Level5PageManager.OnStart. The step after 8 ends the story by starting the UI's GoNext.
 * ChangeSkin separately downloads a texture and swaps it onto the girl's armature.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class Level5PageStoryController : BaseView {

    public Transform btnSkip;
    public Transform slots;
	public RectTransform talkUI;
	public RectTransform arrow1;
	public RectTransform arrow2;
	public Text text;
	public Animator girl;
    public Animator boy;
    public Animator boyDance;
    public Material mat;


	/// <summary>
	/// Becomes true once a step's line has started. OnClickSkip clears it, so extra clicks before
	/// the next step begins are ignored.
	/// </summary>
	bool m_skip;

	/// <summary>
	/// Number of the step the next ShowAnim call will play. It starts at 1 and is raised at the
	/// start of each branch.
	/// </summary>
	int m_step = 1;


	void Awake()
	{


	}

	protected override void PreLoadComplete()
	{

		base.PreLoadComplete();

	}

	/// <summary>
	/// Nothing here chains to the following step. The waits only time the return to the idle
	/// animation after the typed line and voice clip.
	/// </summary>
	public IEnumerator ShowAnim()
	{

		arrow1.gameObject.SetActive(false);
		arrow2.gameObject.SetActive(false);
		if(m_step == 1)
		{
			// Step 1 waits one frame and then a second before its first line. m_skip is still
			// false during that wait, so the skip button does nothing yet.
			yield return new WaitForEndOfFrame();
			m_step = 2;
			yield return new WaitForSeconds(1f);

			talkUI.gameObject.SetActive(true);
			arrow2.gameObject.SetActive(true);
			girl.Play("M5-01");
			text.DOText("Why are you still in your hoodie and \npants? ",2.4f);
			m_skip = true;
            AudioManager.Instance.PlayMusic ("Level5/Chloe1", 1f, false, false, true);
			yield return new WaitForSeconds(2.5f);
			girl.Play("breathe3");


		}else if(m_step == 2)
		{
			m_step = 3;
			girl.Play("breathe3");

			// Each step stops the previous step's voice clip by path before playing its own,
			// because a skip can cut that clip mid-line.
			AudioManager.Instance.StopMusicByPath("Level5/Chloe1");
			arrow2.gameObject.SetActive(true);
			girl.Play("M5-02");
			text.DOText("How can you dance ballet dressed \nlike that?",2.5f);
			m_skip = true;
            AudioManager.Instance.PlayMusic ("Level5/Chloe2", 1f, false, false, true);
			yield return new WaitForSeconds(2.6f);
			girl.Play("breathe3");


		}else if(m_step == 3)
		{
			m_step = 4;
			girl.Play("breathe3");

			AudioManager.Instance.StopMusicByPath("Level5/Chloe2");
			arrow1.gameObject.SetActive(true);
			boy.Play("lv5_1");
            text.DOText("Who said I would be dancing ballet? I don’t like the old-school stuff. Ballet is BORING.",6.3f);
			m_skip = true;
            AudioManager.Instance.PlayMusic ("Level5/Alex1", 1f, false, false, true);
			yield return new WaitForSeconds(6.4f);
            boy.Play("breath");


		}else if(m_step == 4)
		{
			m_step = 5;
            boy.Play("breath");

            AudioManager.Instance.StopMusicByPath("Level5/Alex1");
			arrow2.gameObject.SetActive(true);
			girl.Play("M5-03");
			text.DOText("OK, naughty boy. ",1.6f);
			m_skip = true;
            AudioManager.Instance.PlayMusic ("Level5/Chloe3", 1f, false, false, true);
			yield return new WaitForSeconds(1.7f);
			girl.Play("breathe3");


		}else if(m_step == 5)
		{
			m_step = 6;
			girl.Play("breathe3");

			AudioManager.Instance.StopMusicByPath("Level5/Chloe3");
			arrow2.gameObject.SetActive(true);
			girl.Play("M5-04");
            AudioManager.Instance.PlayMusic ("Level5/Chloe4", 1f, false, false, true);
			text.DOText("It’s alright if you choose to dress \nthis way, ",2f);
            // The skip button is hidden while the first half of this two-part line plays and shown
            // again before the second half.
            btnSkip.gameObject.SetActive(false);
            m_skip = true;
			yield return new WaitForSeconds(2f);
			// A zero-duration tween to a blank clears the text before the second half types in.
			text.DOText(" ",0f);
			yield return new WaitForSeconds(0.2f);

			text.DOText("but you have to catch my steps and \ncoordinate your movements. You got \nit?",3.4f);
            btnSkip.gameObject.SetActive(true);
			yield return new WaitForSeconds(3.5f);
			girl.Play("breathe3");


		}else if(m_step == 6)
		{
			m_step = 7;
			girl.Play("breathe3");

			AudioManager.Instance.StopMusicByPath("Level5/Chloe4");
			arrow1.gameObject.SetActive(true);
			boy.Play("lv5_2");
			text.DOText("Bring it on.",2.6f);
			m_skip = true;
            AudioManager.Instance.PlayMusic ("Level5/Alex2", 1f, false, false, true);
			yield return new WaitForSeconds(2.7f);
            boy.Play("breath");


        }else if(m_step == 7)
        {
            // Step 7 swaps the idle boy for the dancing one, hides the dialogue and starts the
            // minigame. m_skip stays false here, so skip clicks do nothing during play.
            m_step = 8;
            boy.Play("breath");
            boy.gameObject.SetActive(false);
            // Places the dancing animator at a fixed x before it is used in the minigame.
            boyDance.transform.SetPosX(0.995f);

            AudioManager.Instance.StopMusicByPath("Level5/Alex2");
            talkUI.gameObject.SetActive(false);
			Level5PageManager.Instance.OnStart();


		}else if(m_step == 8)
		{
			// Step 8 is reached through OnClickNext after the win. It restores the idle boy, shows
			// the hat, waits two seconds and then plays the boy's closing line.
			m_step = 9;
            boy.gameObject.SetActive(true);
            boyDance.gameObject.SetActive(false);
		    girl.Play("breathe3");

            changeCap();

            yield return new WaitForSeconds(2f);


            talkUI.gameObject.SetActive(true);

            boy.Play ("lv5_3");
            text.DOText("She is so great. I really wish I could \nspend more time with her…",4.5f);
		    m_skip = true;

            AudioManager.Instance.PlayMusic ("Level5/Alex3", 1f, false, false, true);
            yield return new WaitForSeconds(4.6f);
            boy.Play("breath");
        }
		else
		{
            // Any step past 8 closes the dialogue and starts the UI's GoNext, which saves progress
            // and leaves the scene.
            boy.Play("breath");

            talkUI.gameObject.SetActive(false);
            AudioManager.Instance.StopMusicByPath("Level5/Alex3");
			Level5PageManager.Instance.uiController.StartCoroutine(Level5PageManager.Instance.uiController.GoNext());
		
		}

	}


	/// <summary>
	/// Stops every coroutine on this component, including the current step's waits, and kills the
	/// typing tween so lines don't overlap. It then restarts ShowAnim so the already advanced step
	/// plays at once.
	/// </summary>
	public void OnClickSkip()
	{
		if(m_skip)
		{
            AudioManager.Instance.PlaySoundEffect ("UI/button_common");

			text.DOKill();
			text.DOText(" ",0f);
			m_skip = false;
			StopAllCoroutines();
			StartCoroutine(ShowAnim());

		}

	}

    /// <summary>
    /// Activates the "re_hat" child found under the "re_hat" child of slots. If the first lookup
    /// finds nothing, t is null and the second lookup throws.
    /// </summary>
    public void changeCap()
    {
        Transform t = slots.Find ("re_hat");
        t.Find("re_hat").gameObject.SetActive (true);
    }

    /// <summary>
    /// Waits for the download at url. Only when there is no error is the texture set on mat under
    /// meshName and on the girl's armature frame of that name. callBack runs whether or not the
    /// download failed, and the request is disposed last.
    /// </summary>
    public IEnumerator ChangeSkin(string meshName, string url, Action callBack = null)
    {

        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D tex = www.textureNonReadable;
            mat.SetTexture(meshName, tex);
            var armature = girl.transform.GetComponent<Bones2D.Armature>();
            armature.ChangeSpriteFrame(meshName, tex, mat);
        }

        if (callBack != null)
            callBack();

        www.Dispose();
    }


    void OnDisable()
    {



    }
}
