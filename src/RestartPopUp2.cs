/*
 * Restart prompt opened by the level-3 game on failure; its restart button closes the prompt and
 * resets the level-3 UI to the pre-start state.
 */
using UnityEngine;

public class RestartPopUp2 : BasePopUp
{
    public UnityEngine.UI.Image bg;

    protected override void OnStart() {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1005/bg/popbg3.png"];
    }

    public void OnClickRestart() {
        Close();
        Level3PageManager.Instance.uiController.GameRestart();
    }

    public override void Close() {
        base.Close();
    }
}
