/*
 * Init gives the background and the win renderer sprites from the shared preloaded table; the UI
 * shows the win renderer later.
 */
using UnityEngine;

public class Level5PageViewController : BaseView {

	[Space]
	public SpriteRenderer bg;
	[Space]
    public SpriteRenderer win;

	public void Init()
	{

		bg.sprite = BasePageManager.loadedSprite["HUGS1005/bg/minigamebg.jpg"];
        win.sprite = BasePageManager.loadedSprite["HUGS1005/comm/win.png"];
	}
    public void ShowLisa()
    {
    }
}
