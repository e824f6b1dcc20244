/*
 * Manages level 2's page. It publishes itself as the static Instance, sets up the story, UI and
 * view controllers, starts the story once loading is removed, and unlocks the next map when all
 * four steps are done.
 */
using UnityEngine;
using Utils;

public class Level2PageManager : GamePageManager
{

    public static Level2PageManager Instance;

    [Space]
    public Level2PageUIController uiController;
    public Level2PageViewController viewController;
    public Level2PageStoryController storyController;

    void Awake()
    {
        // Each new manager overwrites Instance in Awake.
        Instance = this;
    }

    protected override void Init()
    {
        storyController.bg.sprite = loadedSprite["HUGS1005/bg/dancebg.png"];
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_dressup", false);
        ShowSceneLock("Level2", delegate
        {
            // The story coroutine is started on the story controller, so that controller's
            // StopAllCoroutines can stop it.
            storyController.StartCoroutine(storyController.ShowAnim());
        });
    }

    protected override void OnUnlockContents()
    {
        //Contents 解锁时调用
        uiController.UnlockContents();
    }

    protected override void OnUnlockLevels()
    {
        //Levels 解锁时调用
        uiController.UnlockLevels();
    }

    /*      模块流程      */

    // 剧情结束，进入关卡
    public void OnStart()
    {
        viewController.bg.gameObject.SetActive(true);
        viewController.model.gameObject.SetActive(true);
        uiController.StartCoroutine(uiController.ShowUI());
    }

    // 检查是否完成了所有步骤
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (STEP_1 && STEP_2 && STEP_3 && STEP_4 )
        {
            uiController.btnNext.gameObject.SetActive(true);

                // Raises the saved map level to 3 only if it is lower, so replaying never lowers
                // progress.
                if (UnlockManager.instance.GetUnlockMapLevel() < 3) {
                    BasePageManager.sharedData ["UnlockedMap"] = 3;
                    UnlockManager.instance.SetMapLevel (3);
                    UnlockManager.currentLv = 3;
                    UnlockManager.instance.SaveCurrentlv ();
                }

            return true;
        }
        return false;
    }


}
