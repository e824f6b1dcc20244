/*
 * Coordinates the dance level page and keeps itself in a static field so the level's controllers
 * can reach it. After loading, it enters a named module and shows a scene lock. The lock's
 * callback starts the story sequence. The story later calls OnStart to open the minigame, and the
 * UI calls CheckLevelComplete once the player wins.
 */
using UnityEngine;

public class Level5PageManager : GamePageManager {

	public static Level5PageManager Instance;
	[Space]
	public Level5PageUIController uiController;
	public Level5PageViewController viewController;
	public Level5PageStoryController storyController;

	void Awake()
	{
		// Instance is assigned in Awake, before any other script uses it, and it refers to the
		// most recently awakened page.
		Instance = this;
	}

	protected override void Init()
	{
		uiController.Init();
		viewController.Init();
	}

	protected override void OnLoadingRemoved()
	{

        ModuleManager.Instance.EnterModule ("comb1.0_minigame_dance", false);

		// Dialogue begins only when the scene-lock callback runs, so the story never plays before
		// the lock display has been handled.
		ShowSceneLock("Level5",()=> 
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

	/// <summary>
	/// Called from story step 7: it reveals the game layer, opens the guide popup and slides the
	/// top buttons in.
	/// </summary>
	public void OnStart()
	{
		uiController.gameLayer.gameObject.SetActive(true);
		uiController.HowToPlay();
		uiController.StartCoroutine(uiController.ShowUI());

	}


	/// <summary>
	/// Shows the Next button and returns true in every case, so a win is accepted with no further
	/// checks.
	/// </summary>
	public bool CheckLevelComplete(bool showChangeAnim = true)
	{
		uiController.btnNext.gameObject.SetActive(true);
		// Raises the saved map unlock only upward: a stored 4 becomes 6 in shared data, the unlock
		// manager and the saved current level, while a stored 7 is left as it is.
		if(UnlockManager.instance.GetUnlockMapLevel()<6)
		{
            BasePageManager.sharedData ["UnlockedMap"] = 6;
			UnlockManager.instance.SetMapLevel(6);
			UnlockManager.currentLv = 6;
			UnlockManager.instance.SaveCurrentlv();
		}
		return true;

	}


}
