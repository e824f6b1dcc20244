/*
 * On start, the popup sets its background from the preloaded sprites; clicking restart just closes
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class RestartPopUp : BasePopUp {

	public Image bg;

   protected override void OnStart () {
		base.OnStart();
		bg.sprite = loadedSprite["HUGS1005/bg/lv5restart.png"];
	}
	public void OnClickRestart()
	{
		Close();


	}


    public override void Close()
    {

        base.Close();


    }
}
