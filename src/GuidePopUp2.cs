/*
 * Pop-up that, once started, swaps in a preloaded background sprite; closing goes straight to the
 * base pop-up.
 */
using UnityEngine;
using UnityEngine.UI;


public class GuidePopUp2 : BasePopUp
{
    public Image bg;

    protected override void OnStart()
    {
        base.OnStart();
        bg.sprite = loadedSprite["HUGS1005/bg/popbg3.png"];
    }

    public void OnClickClose()
    {
        Close();
    }

    public override void Close()
    {
        base.Close();
    }
}
