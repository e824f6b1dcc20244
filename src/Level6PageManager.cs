using UnityEngine;

 /// <summary>
 /// Coordinates another level page the same way: Awake stores the instance, and Init sets up the
 /// UI, view and story controllers. After loading, it enters a named module and shows a scene lock
 /// whose callback starts the story. OnStart calls the view's loadVodka and animates the UI.
 /// CheckLevelComplete succeeds only when all five step flags are set.
 /// </summary>
 public class Level6PageManager : GamePageManager {

	public static Level6PageManager Instance;
	[Space]
	public Level6PageUIController uiController;
	public Level6PageViewController viewController;
	public Level6PageStoryController storyController;

	void Awake()
	{
		Instance = this;
	}

	protected override void Init()
	{
		uiController.Init();
		viewController.Init();
        storyController.Init();
	}


	protected override void OnLoadingRemoved()
	{

        ModuleManager.Instance.EnterModule ("comb1.0_noncore_date_bar", false);

		ShowSceneLock("Level6",()=> 
		{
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

	public void OnStart()
	{
        viewController.loadVodka ();
		uiController.StartCoroutine(uiController.ShowUI());

	}


	public bool CheckLevelComplete(bool showChangeAnim = true)
	{

		// Returns false and changes nothing unless all five flags are true. On success it shows
		// Next, saves 1 as the current level and saves the completion count.
		if (STEP_1 && STEP_2 && STEP_3 && STEP_4 && STEP_5)
        {
			uiController.btnNext.gameObject.SetActive(true);
            UnlockManager.currentLv = 1;
            UnlockManager.instance.SaveCurrentlv();
            UnlockManager.instance.SaveLvCompleteCount();
			return true;
		}
        return false;

	}


}
