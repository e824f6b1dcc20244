/*
 * Manages the level-one scene and exposes itself through the static Instance set in Awake, which
 * the popups use for particles, controllers and step flags. Init sets up the story, UI and view
 * controllers in that order.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level1PageManager : GamePageManager
{
    public static Level1PageManager Instance;

    [Space]
    public Level1PageUIController uiController;

    public Level1PageViewController viewController;

    public Level1PageStoryController storyController;

    private void Awake()
    {
        Level1PageManager.Instance = this;
    }

    protected override void Init()
    {
        this.storyController.Init();
        this.uiController.Init();
        this.viewController.Init();
    }

    protected override void OnLoadingRemoved()
    {
        ModuleManager.Instance.EnterModule("comb1.0_core_spa", false);
        this.storyController.StartCoroutine(this.storyController.ShowAnim());
    }

    protected override void OnUnlockContents()
    {
        this.uiController.UnlockContents();
    }

    protected override void OnUnlockLevels()
    {
        this.uiController.UnlockLevels();
    }

    public void OnStart()
    {
        this.uiController.StartCoroutine(this.uiController.ShowUI());
    }

    /// <summary>
    /// Returns true only when STEP_1 to STEP_4 are all set, and then shows the next button. The
    /// saved map level is raised to 2 only if it is below 2, so later calls don't save it again.
    /// </summary>
    public bool CheckLevelComplete(bool showChangeAnim = true)
    {
        if (this.STEP_1 && this.STEP_2 && this.STEP_3 && this.STEP_4)
        {
            this.uiController.btnNext.gameObject.SetActive(true);
            if (UnlockManager.instance.GetUnlockMapLevel() < 2)
            {
                BasePageManager.sharedData["UnlockedMap"] = 2;
                UnlockManager.instance.SetMapLevel(2);
                UnlockManager.currentLv = 2;
                UnlockManager.instance.SaveCurrentlv();
            }
            return true;
        }
        return false;
    }
}
