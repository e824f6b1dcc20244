/*
 * Holds the level's scene backgrounds and handles tools dropped onto targets. For clothes,
 * trousers, deodorant, shoes and cap, the hover handler turns the tool off, waits 0.1 s, blocks
 * input and sends the tool back to its start. When that return tween ends, the matching callback
 * unsubscribes itself, removes the block layer and opens a popup, and the first three popups are
 * kept as fields. An odor target instead gets a rubbing animation and is destroyed. After the
 * second one, step 3 is marked done and the level completion check runs.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections;

public class Level4PageViewController : BaseView {
    
    [Space]
    public SpriteRenderer bg;
    [Space]
    public SpriteRenderer bg2;

    [Space]
    public SpriteRenderer odorL;
    [Space]
    public SpriteRenderer odorR;

    /// <summary>
    /// Check marks: ToolOdorBack turns on yes[2] and the first popup turns on yes[0], so the array
    /// needs at least three entries.
    /// </summary>
    public Transform[] yes;

    public Lv4pop1Controller pop1Controller;
    public Lv4pop2Controller pop2Controller;
    public Lv4pop3Controller pop3Controller;

    public void Init() {
        // The sprites are looked up by key in BasePageManager.loadedSprite, so both keys must
        // already be loaded when Init runs.
        bg.sprite = BasePageManager.loadedSprite["HUGS1005/bg/homebg.jpg"];
        bg2.sprite = BasePageManager.loadedSprite["HUGS1005/bg/boyfittingroombg.jpg"];
    }

    public void ShowLisa() {

    }

    public void OnHoverClothes(CollisionTriggerTool tool) {
        // Turning off the trigger and dragging stops further hover calls until the coroutine
        // re-enables them.
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverClothesBack(tool));
    }

    void ToolClothesBack(UGUIDrag drager) {
        drager.OnTweenOverAction -= ToolClothesBack;
        BlockLayer.Remove();

        // Kept as a field because Level4PageUIController.Update reads ironCompleteRate from it.
        pop1Controller = Lv4pop1Controller.Show("Lv4pop1");
    }

    IEnumerator HoverClothesBack(CollisionTriggerTool tool) {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.OnTweenOverAction -= ToolClothesBack;
        // The handler is removed before it is added, so it stays subscribed once even if this runs
        // twice. It is added before BackPosition so it catches the end of that return tween.
        tool.drager.OnTweenOverAction += ToolClothesBack;
        tool.drager.BackPosition();
        // Drag and trigger come back on while the tool is still returning. Until the callback
        // removes it, the block layer is what holds off input.
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    public void OnHoverTrousers(CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverTrousersBack(tool));
    }

    void ToolTrousersBack(UGUIDrag drager) {
        drager.OnTweenOverAction -= ToolTrousersBack;
        BlockLayer.Remove();
        pop2Controller = Lv4pop2Controller.Show("Lv4pop2");
    }

    IEnumerator HoverTrousersBack(CollisionTriggerTool tool) {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.OnTweenOverAction -= ToolTrousersBack;
        tool.drager.OnTweenOverAction += ToolTrousersBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    public void OnHoverDeo(CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverDeoBack(tool));
    }

    void ToolDeoBack(UGUIDrag drager) {
        drager.OnTweenOverAction -= ToolDeoBack;
        BlockLayer.Remove();
        // Level4PageUIController.Update reads this reference for tool index 3's rollCompleteRate.
        pop3Controller = Lv4pop3Controller.Show("Lv4pop3");
    }

    IEnumerator HoverDeoBack(CollisionTriggerTool tool) {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.OnTweenOverAction -= ToolDeoBack;
        tool.drager.OnTweenOverAction += ToolDeoBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    /// <summary>
    /// Counts cleared odor targets. Step 3 completes at 2.
    /// </summary>
    int m_OdorIndex;
    public void OnHoverOdor(CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable(false);
        // The collider's children 0 and 1 are the rubbing points. The tool moves to child 0 in 0.4
        // s, then goes back and forth toward child 1 with 6 yoyo loops of 0.2 s (1.2 s in all).
        // With an even loop count it ends at child 0.
        var col = tool.currentCollider.transform;
        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.dragTarget.DOMove(col.GetChild(0).position, 0.4f).OnComplete(() => {
            tool.drager.dragTarget.DOMove(col.GetChild(1).position, 0.2f).SetLoops(6, LoopType.Yoyo).OnComplete(() => {
                Level4PageManager.Instance.togetherParticle.transform.position = col.position;
                Level4PageManager.Instance.togetherParticle.Play();
                // Destroying the target, along with its rubbing points, means it cannot be hit
                // again.
                Destroy(col.gameObject);

                tool.drager.OnTweenOverAction -= ToolOdorBack;
                tool.drager.OnTweenOverAction += ToolOdorBack;
                tool.drager.BackPosition();
                tool.SetDragEnable(true);
                tool.enabled = true;
            });
        });
    }

    void ToolOdorBack(UGUIDrag drager) {
        drager.OnTweenOverAction -= ToolOdorBack;
        BlockLayer.Remove();
        m_OdorIndex++;
        // Only the second return triggers this. The STEP_3 check means the particle, the
        // completion check, the check mark and the sound run at most once. The sibling Tool6 under
        // the same parent is also disabled.
        if (m_OdorIndex == 2) {
            drager.enabled = false;
            if (!Level4PageManager.Instance.STEP_3) {
                Level4PageManager.Instance.quanpingParticle.Play();
                Level4PageManager.Instance.STEP_3 = true;
                Level4PageManager.Instance.CheckLevelComplete(true);
                yes[2].gameObject.SetActive(true);
                AudioManager.Instance.PlaySoundEffect("UI/magic");
                drager.transform.parent.Find("Tool6").GetComponent<UGUIDrag>().enabled = false;
            }
        }
    }

    public void OnHoverShoes(CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable(false);
        StartCoroutine(HoverShoesBack(tool));
    }

    void ToolShoesBack(UGUIDrag drager) {
        drager.OnTweenOverAction -= ToolShoesBack;
        BlockLayer.Remove();
        Lv4pop4Controller.Show("Lv4pop4");
    }

    IEnumerator HoverShoesBack(CollisionTriggerTool tool) {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.OnTweenOverAction -= ToolShoesBack;
        tool.drager.OnTweenOverAction += ToolShoesBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }

    public void OnHoverCap(CollisionTriggerTool tool) {
        tool.enabled = false;
        tool.SetDragEnable(false);

        StartCoroutine(HoverCapBack(tool));
    }

    void ToolCapBack(UGUIDrag drager) {
        drager.OnTweenOverAction -= ToolCapBack;
        BlockLayer.Remove();
        Lv4pop5Controller.Show("Lv4pop5");
    }

    IEnumerator HoverCapBack(CollisionTriggerTool tool) {
        yield return new WaitForSeconds(0.1f);
        BlockLayer.Show("HUGS1005/BlockLayer2");
        tool.drager.OnTweenOverAction -= ToolCapBack;
        tool.drager.OnTweenOverAction += ToolCapBack;
        tool.drager.BackPosition();
        tool.SetDragEnable(true);
        tool.enabled = true;
    }
}
