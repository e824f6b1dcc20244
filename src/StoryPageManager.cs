/*
 * Story intro page: once loading is removed, it enters the story module and runs a timed sequence
 * that types the sentence, plays music, reveals a pulsing skip button and finally skips on its
 * own. Skipping, by click or by the timer, hides the button, waits 0.6 s, stops the sequence and
 * the music, and loads LoadingPage bound for MapPage.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class StoryPageManager : GamePageManager
{
	[Space]
	public Image btnSkip;

	public Text text;

	protected override void Init ()
	{
		btnSkip.transform.localScale = Vector3.zero;
	}

	protected override void OnLoadingRemoved ()
	{
        ModuleManager.Instance.EnterModule("comb1.0_story");
		StartCoroutine (StartStory ());
	}

	/// <summary>
	/// Timeline from the start: the text begins typing at 1 s and takes 10 s, the skip button
	/// appears at about 3 s, the hammer sounds at about 9 s and the auto-skip fires at about 12 s.
	/// </summary>
	IEnumerator StartStory ()
	{
		yield return new WaitForSeconds (1);
        text.DOText("All rise! Alex Anderson, due to your misbehavior at the Dance Academy, I'm sentencing you to 100 hours of community service.", 10);
		AudioManager.Instance.PlayMusic ("Story/story");
		yield return new WaitForEndOfFrame ();
		yield return new WaitForSeconds (2);
		ShowSkip ();
		yield return new WaitForSeconds (6);
		AudioManager.Instance.PlaySoundEffect ("Tool/hammer");
		yield return new WaitForSeconds (3);
        OnClickSkip(); // Go to MapPage
	}

	/// <summary>
	/// The button ignores clicks until its 0.5 s grow ends and then pulses between 1 and 1.2
	/// forever; DOKill first drops any tween that is still running.
	/// </summary>
	void ShowSkip ()
	{
		btnSkip.gameObject.SetActive (true);
		btnSkip.transform.DOKill ();
		btnSkip.raycastTarget = false;
		btnSkip.transform.localScale = Vector3.zero;
		btnSkip.transform.DOScale (1f, 0.5f).SetEase (Ease.OutBack).OnComplete (() => {
			btnSkip.transform.DOScale (1.2f, 1.5f).SetEase (Ease.Linear).SetLoops (-1, LoopType.Yoyo);
		    btnSkip.raycastTarget = true;
        });
    }

	void HideSkipAndText ()
	{
		btnSkip.transform.DOKill ();
		btnSkip.transform.localScale = Vector3.zero;
		btnSkip.gameObject.SetActive (false);
	}

	public void OnClickSkip ()
	{
		btnSkip.gameObject.SetActive (false);
		btnSkip.raycastTarget = false;
        Invoke("Skip", 0.6f); // Go to MapPage
    }

    void Skip ()
    {
        HideSkipAndText();
        // Stops StartStory, so a click made before the timer runs out does not lead to a second
        // skip.
        StopAllCoroutines();
        AudioManager.Instance.StopMusicByPath("Story/story");
        UnlockManager.returnMap = false;
        UnlockManager.loadingScenes = "MapPage"; // Go to MapPage
        SceneManager.LoadScene ("LoadingPage");
    }

    protected override void OnDestroy ()
    {
		base.OnDestroy ();
	}

	void OnDisable ()
    {
	}

    protected IEnumerator LoadSpriteAndReplace (string url, RawImage sr, System.Action<Texture2D> callBack = null)
    {
        WWW www = new WWW(ResManager.streamingAssetPath + url);
        yield return www;

        if (www.isDone)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                // The old texture is destroyed only once a new one has loaded to replace it.
                if (sr && sr.texture) GameObject.DestroyImmediate(sr.texture, false);
                Texture2D t2d = www.textureNonReadable;
                t2d.wrapMode = TextureWrapMode.Clamp;
                sr.texture = t2d;
                t2d.name = url;

                if (callBack != null) callBack(t2d);
            }
            else
            {
                if (callBack != null) callBack(null);
            }
        }

        www.Dispose();
    }
}
