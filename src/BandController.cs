/*
 * Runs a pop-up mini-game in which holding a tool over a figure fills a progress value frame by
 * frame. When the tool is held, StartBand tilts the limb and band transforms and swaps the
 * pointing hint for the pulsing hold marker. Update then raises bandCompleteRate each frame while
 * m_startBand is set. Releasing before 0.99 calls EndBand, which rotates everything back and
 * restores the hint. Reaching 0.99 hides the tool and the close button and shows the complete
 * button, whose press records the level step when the pop-up closes.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Utils;

public class BandController : BasePopUp
{
    [Space]
    public Image bg;
    public RectTransform arm2;
    public RectTransform arm4;
    public RectTransform leg2;
    public RectTransform band1;
    public RectTransform band2;
    public Image hold;
    public CollisionTriggerTool ToolBand;
    public Button btnClose;
    public Button btnComplete;
    public RectTransform handTip;

    /// <summary>
    /// Progress toward 0.99; nothing here resets it, so releasing and holding again resumes from
    /// where it stopped.
    /// </summary>
    public float bandCompleteRate = 0;

    bool m_startBand = false;

    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1005/bg/bandbg.png"];
    }

    protected override void OnShow()
    {
        base.OnShow();
        StartCoroutine(Init());
    }

    System.Collections.IEnumerator Init()
    {
        // The hint appears half a second after the pop-up shows; SetLoops(-1) repeats the rotation
        // and the fade without end, each loop restarting from its start value.
        yield return new WaitForSeconds(.5f);
        if (handTip)
        {
            handTip.gameObject.SetActive(true);
            handTip.DORotate(new Vector3(0f, 0f, 20f), 1f).SetLoops(-1);
        }
        if (hold)
        {
            hold.DOFade(0, 1f).SetLoops(-1);
        }
    }


    public void ToolProcessStart(int toolIndex)
    {
        Level2PageManager.Instance.uiController.ToolProcessStart(toolIndex);
    }

    public void ToolProcessEnd()
    {
        Level2PageManager.Instance.uiController.ToolProcessEnd();
    }

    public void StartBand()
    {
        m_startBand = true;
        arm2.DOLocalRotate(new Vector3(0f, 0f, 20f), .5f);
        arm4.DOLocalRotate(new Vector3(0f, 0f, 20f), .5f);
        leg2.DOLocalRotate(new Vector3(0f, 0f, 20f), .5f);
        band1.DOLocalRotate(new Vector3(0f, 0f, -5f), .5f);
        band2.DOLocalRotate(new Vector3(0f, 0f, -5f), .5f);
        handTip.gameObject.SetActive(false);
        hold.gameObject.SetActive(true);
    }

    public void EndBand()
    {
        m_startBand = false;
        // DOKill(false) stops the tilt tweens without snapping them to their end values, so the
        // return rotation starts from the current angle.
        arm2.DOKill(false);
        arm4.DOKill(false);
        leg2.DOKill(false);
        band1.DOKill(false);
        band2.DOKill(false);

        arm2.DOLocalRotate(Vector3.zero, .5f);
        arm4.DOLocalRotate(Vector3.zero, .5f);
        leg2.DOLocalRotate(Vector3.zero, .5f);
        band1.DOLocalRotate(Vector3.zero, .5f);
        band2.DOLocalRotate(Vector3.zero, .5f);

        // Only a release before completion brings the hint back and hides the hold marker; at
        // completion Update hides the marker itself.
        if (bandCompleteRate < 0.99f)
        {
            handTip.gameObject.SetActive(true);
            hold.gameObject.SetActive(false);
        }
    }

    public void OnHoldBand(CollisionTriggerTool tool)
    {
        handTip.gameObject.SetActive(false);
        if (!m_startBand)
        {
            this.StartBand();
            m_startBand = true;
        }
    }


    public void OnBtnClose()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
        // Disabling the Button component blocks a second tap while the pop-up closes.
        btnClose.enabled = false;
        Close();
    }

    public void OnComplete()
    {
        AudioManager.Instance.PlaySoundEffect("UI/button_common",1,0);
        btnComplete.enabled = false;
        StartCoroutine(Complete());
    }

    System.Collections.IEnumerator Complete()
    {
        BlockLayer.Show("HUGS1005/BlockLayer2");
        Level2PageManager.Instance.quanpingParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/theStarsFlash", 1, 0);
        yield return new WaitForSeconds(1.5f);
        BlockLayer.Remove();
        // The listener runs when the pop-up closes. The toolbar's fourth tool loses dragging every
        // time, but the STEP_3 check lets the celebration and the completion check happen only the
        // first time.
        onCloseEvent.AddListener(delegate
        {
            Level2PageManager.Instance.uiController.firstBar.Find("Tool4").GetComponent<UGUIDrag>().enabled = false;
            if (Level2PageManager.Instance.STEP_3 == false)
            {
                Level2PageManager.Instance.quanpingParticle.Play();
                Level2PageManager.Instance.STEP_3 = true;
                Level2PageManager.Instance.CheckLevelComplete();
                Level2PageManager.Instance.viewController.yes[2].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic", 1, 0);
            }
        });
        Close();
    }

    void Update()
    {
        if (m_startBand)
        {
            handTip.gameObject.SetActive(false);
            // The step is per frame, not scaled by time: starting from 0, about 495 frames reach
            // 0.99.
            bandCompleteRate += .002f;
            if (bandCompleteRate >= .99f)
            {
                ToolBand.gameObject.SetActive(false);
                // EndBand clears m_startBand, so this completion block runs once.
                EndBand();
                hold.gameObject.SetActive(false);
                btnClose.gameObject.SetActive(false);
                btnComplete.gameObject.SetActive(true);
                Level2PageManager.Instance.quanpingParticle.Play();
                AudioManager.Instance.PlaySoundEffect("UI/shiny",1,0);
            }
        }

    }



    /// <summary>
    /// Hides the base Show. It loads the prefab from Resources, places it under the canvas's
    /// Middle_Anchor at unit scale and zero position, and returns null if the prefab has no
    /// BandController.
    /// </summary>
    public static new BandController Show(string name, Transform scaleCenter = null)
    {
        var prefab = Resources.Load<Transform>("HUGS1005/" + name);
        Transform tempT = Instantiate(prefab);
        GameObject canvas = GameObject.FindGameObjectWithTag("Canvas");
        tempT.SetParent(canvas.transform.Find("Middle_Anchor"));
        tempT.transform.localScale = Vector3.one;
        tempT.transform.localPosition = Vector3.zero;
        var popup = tempT.GetComponent<BasePopUp>();
        if (popup)
        {
            popup.scaleCenter = scaleCenter;
        }

        return tempT.GetComponent<BandController>();
    }
}
