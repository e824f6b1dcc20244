/*
 * Runs the dance minigame. OnClickStart starts the music, the dance animations and GameProcess,
 * which spawns one target per second: a tap target four times, then a drag target the fifth time.
 * Tap targets reuse a pool of five buttons, and a shrinking circle times each one. The drag target
 * is a beam from a handle to a collider, re-aimed every frame while dragging. Hits add 3 or 5
 * points, capped at 100, and Update mirrors the score on the progress bar. Reaching 100 calls
 * GameSuccess, and the Next button then leads back into the story.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Spine.Unity;


public class Level5PageUIController : MonoBehaviour {



	public RectTransform btnMap;

    public RectTransform btnNext;
    public RectTransform btnMoregame;
    public RectTransform btnPhoto;
    public RectTransform gameLayer;
    public RectTransform btnStart;
    public RectTransform btnGuide;
    public RectTransform btnDrag;
    public RectTransform dragCollider;
    public RectTransform ani;



    /// <summary>
    /// Pool of tap targets used round-robin. CreateTapBtn and GameSuccess index slots 0 to 4, so it
    /// needs at least five entries.
    /// </summary>
    public RectTransform[] btnTap;



    public Text score;

    public Transform arm1;

    public RectTransform handTip;


    public Scrollbar process;

    public AudioClip bgMusic2;

    /// <summary>
    /// While true, Update drives the progress bar and arm position each frame.
    /// </summary>
    bool m_isProcess;
    /// <summary>
    /// True between DraggingBegin and DraggingEnd. During that time Update re-aims the beam every
    /// frame.
    /// </summary>
    bool m_isDragging;



    /// <summary>
    /// Ranges from 0 to 100. Taps add 3 and drags add 5, and the bar shows score / 100.
    /// </summary>
    int m_score;

    /// <summary>
    /// Counts spawns from 1. Every multiple of 5 becomes a drag target.
    /// </summary>
    int m_Index;
    /// <summary>
    /// Next pool slot to use, cycling 0, 1, 2, 3, 4, 0.
    /// </summary>
    int m_tapBtnIndex;


    void Awake () 
	{
	}


	public void Init()
	{


	}


	public void UnlockContents()
	{



	}


	public void UnlockLevels()
	{

	}



    /// <summary>
    /// After a quarter second, slides the map, more-games and photo buttons down with staggered
    /// delays, alongside three rope-swing sounds.
    /// </summary>
    public IEnumerator ShowUI()
    {

        yield return new WaitForSeconds(0.25f);

        AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0, true);

        btnMap.DOAnchorPosY(-60f, 0.2f,false).SetEase(Ease.InBack).SetDelay(0.1f);
		btnMoregame.DOAnchorPosY(-160f, 0.2f,false).SetEase(Ease.InBack).SetDelay(0.2f);
		btnPhoto.DOAnchorPosY(-160f, 0.2f,false).SetEase(Ease.InBack).SetDelay(0.1f);

		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.2f, true);

		AudioManager.Instance.PlaySoundEffect("UI/RopeSwing", 1f, 0.5f, true);
    }




	/// <summary>
	/// Hides the guide and start buttons and turns on the progress bar, the second music track and
	/// both dance animations before spawning begins.
	/// </summary>
	public void OnClickStart()
	{

		
		btnGuide.gameObject.SetActive(false);
        btnStart.gameObject.SetActive(false);

        m_isProcess = true;
        process.gameObject.SetActive(true);

        AudioManager.Instance.PlayBgMusic(bgMusic2, true);

        Level5PageManager.Instance.storyController.boyDance.Play("Dance");
        Level5PageManager.Instance.storyController.girl.Play("D3");

        StartCoroutine(GameProcess());
	}


	public void HowToPlay()
	{
        BasePopUp.Show<GuidePopUp> ("GuidePopUp");
	}

    /// <summary>
    /// Loops until GameSuccess stops all coroutines. For m_Index 1 to 4 it spawns taps, at 5 a
    /// drag, at 6 to 9 taps again, and at 10 a drag.
    /// </summary>
    public IEnumerator GameProcess()
    {

        while (true)
        {
            m_Index++;
            if (m_Index % 5 != 0)
            {
                CreateTapBtn();
            }
            else
            {
                CreateDragBtn();
            }
            yield return new WaitForSeconds(1f);

        }


    }


    /// <summary>
    /// index is captured before the counter advances, so the tween callbacks act on this slot. A
    /// slot comes back only five tap spawns later, at least five seconds on, by which time its
    /// longest run (0.2 s to appear plus up to 1.9 s of circle) has ended.
    /// </summary>
    public void CreateTapBtn()
    {
        
        int index = m_tapBtnIndex;
        m_tapBtnIndex++;
        if (m_tapBtnIndex >= 5)
            m_tapBtnIndex = 0;
        

        Transform circle = btnTap[index].Find("circle");

        // Integer Random.Range excludes its maximum, so x falls in -250 to 249 and y in -350 to
        // 349.
        btnTap[index].localPosition = new Vector3(Random.Range(-250,250), Random.Range(-350,350), 0);
        btnTap [index].localScale = Vector3.zero;
        circle.localScale = Vector3.one;
        // The target stays non-interactable until its appear tween ends, so a tap on a growing
        // target doesn't count.
        btnTap [index].GetComponent<Button>().interactable = false;

        btnTap[index].DOScale (Vector3.one, 0.2f).OnComplete(()=>
            {
                btnTap [index].GetComponent<Button>().interactable = true;
                // Random.Range(10,20) gives 10 to 19, so the circle shrinks from 1 to 0.5 over 1.0
                // to 1.9 s. If it finishes untapped, it counts as a miss: miss animations, an
                // error sound and the target shrinking away, with no points deducted.
                circle.DOScale(Vector3.one *0.5f, Random.Range(10,20)*0.1f).OnComplete(() => 
                    {
                        Level5PageManager.Instance.storyController.girl.Play("D2");
                        Level5PageManager.Instance.storyController.boyDance.Play("cry");
                        AudioManager.Instance.PlaySoundEffect("UI/Error", 1f, 0, true);

                        btnTap[index].DOScale (Vector3.zero, 0.2f);
                        
                    });
            });






    }

    public void CreateDragBtn()
    {


        // The handle spawns in the left band (x from -250 to -51) and the collider in the right
        // band (x from 50 to 249). At spawn the collider is therefore always to the right of the
        // handle.
        btnDrag.localPosition = new Vector3(Random.Range(-250,-50), Random.Range(-350,350), 0);
        btnDrag.localScale = Vector3.zero;
        dragCollider.localPosition = new Vector3 (Random.Range(50,250), Random.Range(-350,350), 0);
        dragCollider.localScale = Vector3.zero;

        // The beam's y-scale starts at 0 and grows over 0.2 s as its appear effect. Its length and
        // angle are set first, from the new positions.
        ani.SetLocalScaleY (0f);
        SetLightRotateAndScale();
        ani.localPosition = dragCollider.localPosition;

        // Dragging stays off until the beam has appeared, while the collision tool is switched on
        // now.
        btnDrag.GetComponent<UGUIDrag>().enabled = false;
        var tool=btnDrag.GetComponent<CollisionTriggerTool>();
        tool.SetDragEnable(true);
        tool.enabled = true;
        btnDrag.DOScale (Vector3.one, 0.2f);
        dragCollider.DOScale(Vector3.one, 0.2f);



        ani.DOScaleY (1, 0.2f).OnComplete(()=>
            {
                btnDrag.GetComponent<UGUIDrag>().enabled = true;
                // Tweening y-scale to the value it already has over 2 s leaves the beam unchanged
                // and serves only as a timer. If it runs out before the drag lands, the target
                // counts as a miss.
                ani.DOScaleY (1, 2f).OnComplete(() => 
                    {
                        Level5PageManager.Instance.storyController.girl.Play("D2");
                        Level5PageManager.Instance.storyController.boyDance.Play("cry");
                        AudioManager.Instance.PlaySoundEffect("UI/Error", 1f, 0, true);
                        btnDrag.DOScale (Vector3.zero, 0.2f);
                        dragCollider.DOScale(Vector3.zero, 0.2f);
                        // The tool is turned off while the target hides and back on once the beam
                        // has shrunk, so the next drag target starts with it active.
                        tool.enabled = false;
                        tool.SetDragEnable(false);
                        DraggingEnd ();
                        ani.DOScaleY (0f, 0.2f).OnComplete(() => 
                            {
                                tool.SetDragEnable(true);
                                tool.enabled = true;

                                 });
                    });
            });


    }


    /// <summary>
    /// Kills the button's appear tween and the circle's timer so the miss callback can't fire for
    /// this target.
    /// </summary>
    public void OnBtnTap(RectTransform btn)
    {

        Transform circle = btn.Find("circle");

        btn.GetComponent<Button>().interactable = false;
        btn.DOKill();
        circle.DOKill();
        btn.DOScale (Vector3.zero, 0.2f);

        // Example: at 99, adding 3 gives 102, which is capped to 100 and triggers GameSuccess
        // instead of the hit particle.
        m_score += 3;
        if (m_score > 100) m_score = 100;
        score.text = m_score.ToString();
        if (m_score >= 100) 
        {
            GameSuccess ();
        }
        else
        {
            Level5PageManager.Instance.togetherParticle.transform.position = btn.position;
            Level5PageManager.Instance.togetherParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0, true);
        }




    }
    /// <summary>
    /// Called with the drag target's collision tool when the handle lands. Killing ani's tweens
    /// cancels the 2 s miss timer set in CreateDragBtn.
    /// </summary>
    public void OnHoverDrag(CollisionTriggerTool tool)
    {
        tool.enabled = false;
        tool.SetDragEnable(false);


        btnDrag.DOKill();
        dragCollider.DOKill();
        ani.DOKill();
        btnDrag.DOScale (Vector3.zero, 0.2f);
        dragCollider.DOScale(Vector3.zero, 0.2f);
        ani.DOScaleY (0f, 0.2f).OnComplete(() => 
            {
                tool.SetDragEnable(true);
                tool.enabled = true;
                
            });

        m_score += 5;
        if (m_score > 100) m_score = 100;
        score.text = m_score.ToString();
        if (m_score >= 100) 
        {
            GameSuccess ();
        }
        else
        {

            Level5PageManager.Instance.quanpingsmallParticle.transform.position = dragCollider.position;
            Level5PageManager.Instance.quanpingsmallParticle.Play();
            AudioManager.Instance.PlaySoundEffect("UI/shiny", 1f, 0, true);
        }
    }

    void SetLightRotateAndScale()
    {
        // Works from world positions. Example: a collider 3 right of and 4 above the handle gives
        // length 5, x-scale 1.25 and an angle of about 53.13 degrees.
        float y = dragCollider.position.y - btnDrag.position.y;
        float x = dragCollider.position.x - btnDrag.position.x;
        var length = System.Math.Sqrt(y * y + x * x);
        var scaleX = length / 4f;
        ani.SetLocalScaleX((float)scaleX);

        var angle = System.Math.Atan2(y, x) * 180 / System.Math.PI;
        ani.rotation = Quaternion.Euler(new Vector3(0f, 0f, (float)angle));
    }

    void GameSuccess()
    {
        // Stops GameProcess so no new targets spawn after the win, and the targets' timers so
        // no miss plays after it.
        StopAllCoroutines();
        // Each of the five pool targets is destroyed, so none can score after the win.
        for (int i = 0; i < 5; i++) 
        {
            btnTap[i].Find("circle").DOKill();
            Destroy (btnTap[i].gameObject);        
    
        }
        // The beam's miss timer is killed; the beam and its end still shrink away.
        ani.DOKill();
        ani.DOScaleY (0f, 0.2f);
        dragCollider.DOScale(Vector3.zero, 0.2f);
        Destroy (btnDrag.gameObject);

        Level5PageManager.Instance.viewController.win.gameObject.SetActive(true);
        Level5PageManager.Instance.quanpingParticle.Play ();
        AudioManager.Instance.PlaySoundEffect("Tool/Cheers", 1f, 0, true);

        // This shows the Next button, whose OnClickNext resumes the story at step 8.
        Level5PageManager.Instance.CheckLevelComplete();
        Level5PageManager.Instance.storyController.girl.Play("D1");
        Level5PageManager.Instance.storyController.boyDance.Play("happy");
    }

    /// <summary>
    /// Example: a score of 45 gives a bar size of 0.45.
    /// </summary>
    void Update()
    {
        if(m_isProcess)
        {
           
            arm1.SetPosZ(-0.24f);
            process.size = 0.01f*m_score;
        }

        if (m_isDragging) 
        {
            SetLightRotateAndScale ();
        }
    }


    public void DraggingBegin()
    {
        m_isDragging = true;
    }
    public void DraggingEnd()
    {
        m_isDragging = false;
    }


    /// <summary>
    /// Hides Next and the win sprite and runs the story's stored step, which is 8 after the
    /// minigame.
    /// </summary>
    public void OnClickNext()
    {
        btnNext.gameObject.SetActive(false);
        Level5PageManager.Instance.viewController.win.gameObject.SetActive(false);
        Level5PageManager.Instance.storyController.StartCoroutine (Level5PageManager.Instance.storyController.ShowAnim());

    }

    /// <summary>
    /// Plays an effect, waits two seconds, saves 6 as the current level and loads the loading scene
    /// with the map page named as its target.
    /// </summary>
    public IEnumerator GoNext()
    {
        AudioManager.Instance.PlaySoundEffect("UI/MagicWand");
        Level5PageManager.Instance.levelfinishParticle.Play();

        yield return new WaitForSeconds(2f);

        int nextLv = 6;

        UnlockManager.currentLv = nextLv;
        UnlockManager.instance.SaveCurrentlv();

        UnlockManager.loadingScenes = "MapPage";
        SceneManager.LoadScene("LoadingPage");


    }


    #region 游戏过程

	/// <summary>
	/// Switches the progress bar and Update's per-frame bar and arm updates on. ToolProcessEnd
	/// switches them off.
	/// </summary>
	public void ToolProcessStart(int toolIndex)
	{
		m_isProcess = true;
		this.process.gameObject.SetActive(true);
	}
	public void ToolProcessEnd()
	{
		m_isProcess = false;
		this.process.gameObject.SetActive(false);
	}
    #endregion

}
