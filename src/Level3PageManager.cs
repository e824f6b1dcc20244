/*
 * Drives the third level's page. Initialisation sets up the UI and view controllers. Once loading
 * is removed, it enters a minigame module and shows a scene lock whose callback starts the story
 * coroutine. When the story ends, the story controller calls OnStart through the static Instance
 * to reveal the play area. Completing the level shows the next button and raises the saved map
 * unlock to 4.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class Level3PageManager : GamePageManager
{
    public static Level3PageManager Instance;

    #region 属性

    [Space]
    public Level3PageUIController uiController;
    public Level3PageViewController viewController;
    public Level3PageStoryController storyController;

    #endregion

    #region Unity回调

    void Awake()
    {
        // Set in Awake so the story controller can reach this manager from its coroutines.
        Instance = this;
    }

    #endregion

    #region GamePageManager

    protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_minigame_lift");
        ShowSceneLock("Level3", ()=> {
            storyController.StartCoroutine(storyController.ShowAnim());
        });
    }

    protected override void OnUnlockContents()
    {
        uiController.UnlockContents();
    }

    protected override void OnUnlockLevels()
    {
        uiController.UnlockLevels();
    }

    #endregion

    #region 方法

    public void OnStart()
    {
        uiController.gameLayer.gameObject.SetActive(true);
        uiController.title.gameObject.SetActive(true);
        uiController.HowToPlay();
        uiController.StartCoroutine(uiController.ShowUI());
    }

    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        uiController.btnNext.gameObject.SetActive(true);

        // Only raises the unlock; a save already at level 4 or beyond is left as it is.
        if (UnlockManager.instance.GetUnlockMapLevel() < 4)
        {
            sharedData["UnlockedMap"] = 4;
            UnlockManager.instance.SetMapLevel(4);
            UnlockManager.currentLv = 4;
            UnlockManager.instance.SaveCurrentlv();
        }
        return true;
    }

#endregion
}
