/*
 * Sets the level-3 mini-game background and the win sprite from the preloaded sprite table.
 */
using UnityEngine;

public class Level3PageViewController : BaseView
{
    [Space]
    public SpriteRenderer bg;
    [Space]
    public SpriteRenderer win;

    // Use this for initialization
    public void Init()
    {
        bg.sprite = BasePageManager.loadedSprite["HUGS1005/bg/minigamebg.jpg"];
        win.sprite = BasePageManager.loadedSprite["HUGS1005/comm/win.png"];
    }

    public void ShowLisa() {
    }
}
