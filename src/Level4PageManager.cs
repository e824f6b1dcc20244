/*
 * Entry point for the level-4 page. Awake publishes the singleton that other level-4 code reaches
 * through Instance. When loading ends, it enters the dress-up module and shows the scene lock,
 * whose callback starts the story. The story later calls OnStart to show the UI, and
 * CheckLevelComplete reports completion and unlocks the next map level.
 */
using UnityEngine;

public class Level4PageManager : GamePageManager
{
    public static Level4PageManager Instance;

    [Space]
    public Level4PageUIController uiController;
    public Level4PageViewController viewController;
    public Level4PageStoryController storyController;

    private void Awake()
    {
        Instance = this;
    }

	protected override void Init()
    {
        uiController.Init();
        viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
		ModuleManager.Instance.EnterModule("comb1.0_core_dressup_boy", false);

		ShowSceneLock("Level4", ()=> {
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

    public void OnStart() {
        uiController.StartCoroutine(uiController.ShowUI());
        viewController.odorL.enabled = true;
        viewController.odorR.enabled = true;

    }

    /// <summary>
    /// Completion needs all five inherited step flags. It shows the next button and raises the map
    /// unlock to 5 only if it is below 5, so replaying never lowers a higher unlock.
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (STEP_1 && STEP_2 && STEP_3
        && STEP_4 && STEP_5) {
            uiController.btnNext.gameObject.SetActive(true);
            if (UnlockManager.instance.GetUnlockMapLevel() < 5)
            {
                BasePageManager.sharedData["UnlockedMap"] = 5;
                UnlockManager.instance.SetMapLevel(5);
                UnlockManager.currentLv = 5;
                UnlockManager.instance.SaveCurrentlv();
            }
            return true;
        }

        return false;
    }
}
