/*
 * Handles dropping dragged tools onto the model in the fitting room. Each OnHover method disables
 * the tool and its dragging, then starts a coroutine. The coroutine waits 0.1 s, shows a block
 * layer, may enable a clothing sprite, subscribes a one-shot callback to the drag's
 * OnTweenOverAction and sends the tool home with BackPosition. When that return tween ends, the
 * callback unsubscribes itself and removes the block layer. Depending on the tool, it then swaps
 * tools in the UI bar, marks a level step done, or opens a band or shoes sub-view. Steps 1, 2 and
 * 4 are marked here, each only once, through Level2PageManager flags followed by
 * CheckLevelComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;


public class Level2PageViewController : BaseView {

    
    [Space]
    public SpriteRenderer bg;
    [Space]
    public SpriteRenderer coat;
    [Space]
    public SpriteRenderer sockings;
    [Space]
    public SpriteRenderer tie;
    [Space]
    public SpriteRenderer toe;
    [Space]
    public SpriteRenderer shoes;
    public Transform model;

    /// <summary>
    /// Replaced by the instances returned from BandController.Show and ShoesController.Show. The UI
    /// controller's Update reads their completion rates.
    /// </summary>
    public BandController bandController;
    public ShoesController shoesController;

    /// <summary>
    /// Check marks set here: index 0 for the coat, 1 for the tie and 3 for the shoes. Index 2 is
    /// not touched in this class.
    /// </summary>
    public Transform[] yes;



    public void Init () {
        // The sprite must already be loaded under this key before Init runs.
        bg.sprite = BasePageManager.loadedSprite["HUGS1005/bg/girlfittingroombg.jpg"];
    }

    public void ShowLisa () {

    }




    public void OnHoverSock (CollisionTriggerTool tool) {
        // Disabling the trigger and dragging first stops a second drop or drag from starting
        // during the 0.1 s wait.
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverSockBack(tool));
    }

    void ToolSockBack (UGUIDrag drager) {
        
        // Runs when the dropped tool finishes its return tween. It unsubscribes itself first, so
        // later returns of the same drag don't repeat it.
        drager.OnTweenOverAction -= ToolSockBack;

        // The sock tool stays undraggable after use.
        drager.enabled = false;

        BlockLayer.Remove(0);

        // Plays the small effect at the collider the tool was touching when it returned.
        Level2PageManager.Instance.quanpingsmallParticle.transform.position = drager.transform.GetComponent<CollisionTriggerTool>().currentCollider.transform.position;
        Level2PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1);
        // Using the socks swaps Tool1 for Tool2 in the tool bar.
        Level2PageManager.Instance.uiController.firstBar.Find("Tool1").gameObject.SetActive(false);
        Level2PageManager.Instance.uiController.firstBar.Find("Tool2").gameObject.SetActive(true);
    }

    IEnumerator HoverSockBack (CollisionTriggerTool tool) {

        yield return new WaitForSeconds(0.1f);

        BlockLayer.Show("HUGS1005/BlockLayer2");

        sockings.enabled = true;

		// Removing before adding keeps exactly one subscription, even if the tool is dropped
		// repeatedly before it returns. Without this, the callback would run once per drop.
		tool.drager.OnTweenOverAction -= ToolSockBack;
        tool.drager.OnTweenOverAction += ToolSockBack;
        // Starts the return tween, whose end invokes ToolSockBack.
        tool.drager.BackPosition();

        tool.SetDragEnable(true);

        tool.enabled = true;
    }

    public void OnHoverCoat (CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverCoatBack(tool));
    }

    void ToolCoatBack (UGUIDrag drager) {
        drager.OnTweenOverAction -= ToolCoatBack;

        drager.enabled = false;

        BlockLayer.Remove(0);


        // The flag makes the effect, the check mark and the sound happen only on the first coat
        // drop. It is set before CheckLevelComplete so that check sees step 1 as done.
        if (!Level2PageManager.Instance.STEP_1) {
            Level2PageManager.Instance.quanpingParticle.Play();
            Level2PageManager.Instance.STEP_1 = true;
            Level2PageManager.Instance.CheckLevelComplete(true);
            yes[0].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1);
        }
    }

    IEnumerator HoverCoatBack (CollisionTriggerTool tool) {
        yield return new WaitForSeconds(0.1f);

        BlockLayer.Show("HUGS1005/BlockLayer2");

        coat.enabled = true;

        tool.drager.OnTweenOverAction -= ToolCoatBack;
        tool.drager.OnTweenOverAction += ToolCoatBack;
        tool.drager.BackPosition();

        tool.SetDragEnable(true);

        tool.enabled = true;
    }

    public void OnHoverTie (CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverTieBack(tool));
    }

    void ToolTieBack (UGUIDrag drager) {
        drager.OnTweenOverAction -= ToolTieBack;

        drager.enabled = false;

        BlockLayer.Remove(0);

        // Same once-only guard as the coat, for step 2.
        if (!Level2PageManager.Instance.STEP_2) {
            Level2PageManager.Instance.quanpingParticle.Play();
            Level2PageManager.Instance.STEP_2 = true;
            Level2PageManager.Instance.CheckLevelComplete(true);
                yes[1].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1);
        }
    }

    IEnumerator HoverTieBack (CollisionTriggerTool tool) {
        yield return new WaitForSeconds(0.1f);

        BlockLayer.Show("HUGS1005/BlockLayer2");

        tie.enabled = true;

        tool.drager.OnTweenOverAction -= ToolTieBack;
        tool.drager.OnTweenOverAction += ToolTieBack;
        tool.drager.BackPosition();

        tool.SetDragEnable(true);

        tool.enabled = true;
    }




    public void OnHoverBand (CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverBandBack(tool));
    }

    /// <summary>
    /// Unlike the sock and coat tools, the drag stays enabled, so the band tool can be used again.
    /// </summary>
    void ToolBandBack (UGUIDrag drager) {
        drager.OnTweenOverAction -= ToolBandBack;

        BlockLayer.Remove(0);

        // The stored controller is what the UI progress bar reads while tool index 4 is active.
        bandController = BandController.Show("Band", null);
    }

    IEnumerator HoverBandBack (CollisionTriggerTool tool) {
        yield return new WaitForSeconds(0.1f);

        // No model sprite is enabled here; the band work happens in the sub-view opened after the
        // return.
        BlockLayer.Show("HUGS1005/BlockLayer2");



        tool.drager.OnTweenOverAction -= ToolBandBack;
        tool.drager.OnTweenOverAction += ToolBandBack;
        tool.drager.BackPosition();

        tool.SetDragEnable(true);

        tool.enabled = true;
    }

    public void OnHoverToe (CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverToeBack(tool));
    }

    void ToolToeBack (UGUIDrag drager) {
        drager.OnTweenOverAction -= ToolToeBack;

        drager.enabled = false;

        BlockLayer.Remove(0);

        Level2PageManager.Instance.quanpingsmallParticle.transform.position = drager.transform.GetComponent<CollisionTriggerTool>().currentCollider.transform.position;
        Level2PageManager.Instance.quanpingsmallParticle.Play();
        AudioManager.Instance.PlaySoundEffect("UI/shiny", 1);
        // Using the toe tool swaps Tool5 for Tool6 in the tool bar.
        Level2PageManager.Instance.uiController.firstBar.Find("Tool5").gameObject.SetActive(false);
        Level2PageManager.Instance.uiController.firstBar.Find("Tool6").gameObject.SetActive(true);
    }

    IEnumerator HoverToeBack (CollisionTriggerTool tool) {
        yield return new WaitForSeconds(0.1f);

        BlockLayer.Show("HUGS1005/BlockLayer2");

        toe.enabled = true;

        tool.drager.OnTweenOverAction -= ToolToeBack;
        tool.drager.OnTweenOverAction += ToolToeBack;
        tool.drager.BackPosition();

        tool.SetDragEnable(true);

        tool.enabled = true;
    }



    public void OnHoverMakeShoes (CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverMakeShoesBack(tool));
    }

    void ToolMakeShoesBack (UGUIDrag drager) {
        drager.OnTweenOverAction -= ToolMakeShoesBack;

        BlockLayer.Remove(0);

        // This controller supplies the light and hammer rates the UI reads for tool indices 5 and
        // 6.
        shoesController = ShoesController.Show("Shoes", null);
    }

    IEnumerator HoverMakeShoesBack (CollisionTriggerTool tool) {
        yield return new WaitForSeconds(0.1f);

        BlockLayer.Show("HUGS1005/BlockLayer2");

        
        


        tool.drager.OnTweenOverAction -= ToolMakeShoesBack;
        tool.drager.OnTweenOverAction += ToolMakeShoesBack;
        tool.drager.BackPosition();

        tool.SetDragEnable(true);

        tool.enabled = true;
    }

    public void OnHoverShoes (CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverShoesBack(tool));
    }

    void ToolShoesBack (UGUIDrag drager) {
        drager.OnTweenOverAction -= ToolShoesBack;

        BlockLayer.Remove(0);

        // Unlike the coat, tie and toe, whose sprites appear before the return tween, the shoes
        // sprite is shown only after the tool has returned.
        shoes.enabled = true;

        // Same once-only guard, for step 4; there is no step 3 handling in this class.
        if (!Level2PageManager.Instance.STEP_4) {
            Level2PageManager.Instance.quanpingParticle.Play();
            Level2PageManager.Instance.STEP_4 = true;
            Level2PageManager.Instance.CheckLevelComplete(true);
                yes[3].gameObject.SetActive(true);
            AudioManager.Instance.PlaySoundEffect("UI/magic", 1);
        }
    }

    IEnumerator HoverShoesBack (CollisionTriggerTool tool) {
        yield return new WaitForSeconds(0.1f);

        BlockLayer.Show("HUGS1005/BlockLayer2");

        


        tool.drager.OnTweenOverAction -= ToolShoesBack;
        tool.drager.OnTweenOverAction += ToolShoesBack;
        tool.drager.BackPosition();

        tool.SetDragEnable(true);

        tool.enabled = true;
    }




}
