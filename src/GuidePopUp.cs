/*
 * Guide popup that, on start, sets its background from the base class's preloaded sprites and
 * closes when clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.Events;

public class GuidePopUp : BasePopUp {
    public Image bg;
    protected override void OnStart() {
       base.OnStart();
       bg.sprite = loadedSprite["HUGS1005/bg/lv5guide.png"];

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
