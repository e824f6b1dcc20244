/*
 * Plays levels 2, 4 and 6 through the Play harness with typed "wait", "click", "drag" and "open"
 * commands, then checks scene objects, step flags, saved prefs and printed log lines. Locked opens
 * a level with its scene lock up. Played builds on it: it confirms the all_level purchase, then
 * skips story lines until the dress-up. Pop4, Pick and Drop wrap the drag-and-click sequences that
 * recur, each with fixed waits, so the tests rely on those waits covering the game's animations.
 * Each test makes a new Play, whose constructor resets the shared static state before the scene
 * starts.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Levels 4 and 6: Alex's dress-up and the bar date, both behind the scene lock; and the
/// tool bar that levels 2 and 4 share.</summary>
public class Level46Tests
{
	/// <summary>
	/// Bar, Second, Mid and Model end in a slash so that a child name can be appended to form a
	/// full path; Skip is a complete command rather than a path.
	/// </summary>
	const string Skip = "click Canvas/TalkUI/talk/btnSkip", Bar = "Canvas/Left_Anchor/firstBar/", Second = "Canvas/Left_Anchor/secondBar/";
	const string Mid = "Canvas/Middle_Anchor/", Model = "Canvas/Middle_Anchor/model/";

	/// <summary>A returning player (the launch's store ids) opening a level; the scene lock is up.</summary>
	static Play Locked(string scene, string dataPath = null)
	{
		// Gives the scene two seconds of play before the caller acts on it.
		return new Play(scene, dataPath).Do("wait 2");
	}

	/// <summary>The level with all levels bought in the lock's store, its story tapped up to the dress-up.</summary>
	static Play Played(string scene, string dataPath = null)
	{
		var p = Locked(scene, dataPath);
		// The purchase is confirmed only after the locked scene is up, so the unlock happens
		// inside the running level.
		PluginManager.Instance.ConfirmPurchaseForTest(UnlockManager.all_level);
		p.Do("wait 2");
		// Level 4's sixth line hides the skip button for its first half.
		for (int i = 0; i < (scene == "level4" ? 7 : 8); i++) p.Do(i == 5 ? "wait 5" : "wait 3", Skip);
		// By here level 4 has taken seven skips with 6×3 s + 5 s = 23 s of waits, and level 6
		// eight skips with 26 s; the last wait gives the dress-up time to appear.
		return p.Do("wait 3");
	}

	/// <summary>
	/// Reads the singleton at each use, so it follows whichever instance the loaded scene holds.
	/// </summary>
	static Level4PageManager L4 { get { return Level4PageManager.Instance; } }

	static Level6PageManager L6 { get { return Level6PageManager.Instance; } }

	/// <summary>Drops a level-4 tool on Alex, waits for its popup and returns the popup's path.</summary>
	static string Pop4(Play p, string tool, string target, int n)
	{
		p.Do("drag " + Bar + tool + " " + Model + target, "wait 3");
		// The path is built from n without checking that the popup exists; for example, n = 2
		// gives Canvas/Middle_Anchor/Lv4pop2(Clone)/container/.
		return Mid + "Lv4pop" + n + "(Clone)/container/";
	}

	[Theory]
	[InlineData("level2")]
	[InlineData("level4")]
	public void FirstBar_ShowsAgainDuringOrAfterItsHide(string scene)
	{
		var p = Locked(scene);
		RectTransform bar;
		System.Action show, hide;
		// Both UI controllers have same-named members, so the test picks the right bar and methods
		// as delegates, and the checks below are shared.
		if (scene == "level2")
		{
			Level2PageUIController ui = Level2PageManager.Instance.uiController;
			bar = ui.firstBar;
			show = ui.ShowFirstBar;
			hide = ui.HideFirstBar;
		}
		else
		{
			bar = L4.uiController.firstBar;
			show = L4.uiController.ShowFirstBar;
			hide = L4.uiController.HideFirstBar;
		}
		// Calling show 0.2 s into a hide checks that the bar comes back both active and at x = 85,
		// with no leftover offset from the interrupted hide.
		hide();
		p.Do("wait 0.2");
		show();
		p.Do("wait 1");
		Assert.True(bar.gameObject.activeSelf);
		Assert.Equal(85f, bar.anchoredPosition.x);
		// A full one-second hide must leave the bar inactive, and a later show has to restore both
		// its position and its active state.
		hide();
		p.Do("wait 1");
		Assert.False(bar.gameObject.activeSelf);
		show();
		p.Do("wait 1");
		Assert.True(bar.gameObject.activeSelf);
		Assert.Equal(85f, bar.anchoredPosition.x);
	}

	[Fact]
	public void Level4_DressUpToTheMap()
	{
		var p = Played("level4");
		Assert.True(L4.viewController.odorL.enabled);

		string pop = Pop4(p, "Tool1", "body", 1);
		// The trailing 4 is the same extra drag argument that Drop passes as its hold time.
		p.Do("drag " + pop + "ToolIron " + pop + "tshirt 4", "wait 1");
		Assert.Equal(1f, L4.viewController.pop1Controller.ironCompleteRate, 3);
		Assert.Null(p.Find(pop + "ToolIron"));
		Assert.True(L4.storyController.slots.Find("re_top/re_top").gameObject.activeSelf);
		p.Do("click " + pop + "btnComplete", "wait 3");
		Assert.True(L4.STEP_1);
		Assert.True(L4.viewController.yes[0].gameObject.activeSelf);
		// Once a tool's step is finished, its drag is disabled so it can't be used again.
		Assert.False(p.Get<UGUIDrag>(Bar + "Tool1").enabled);

		pop = Pop4(p, "Tool2", "legs", 2);
		p.Do("click " + pop + "tie", "wait 1.2", "click " + pop + "tie", "wait 0.5", "click " + pop + "btnComplete", "wait 3");
		Assert.True(L4.STEP_2);
		Assert.True(L4.storyController.slots.Find("re_leg/re_leg").gameObject.activeSelf);

		pop = Pop4(p, "Tool3", "body", 3);
		p.Do("click " + pop + "gaizi", "wait 2.5", "drag " + pop + "ToolRoll " + pop + "armpit 2", "wait 1");
		Assert.NotNull(p.Find(Bar + "Tool6"));
		Assert.Null(p.Find(Bar + "Tool3"));
		p.Do("click " + pop + "btnComplete", "wait 3");
		// Finishing popup 3 swaps Tool3 for Tool6 but doesn't complete step 3; that takes Tool6 on
		// both odor spots below.
		Assert.False(L4.STEP_3);

		p.Do("drag " + Bar + "Tool6 " + Model + "odorL", "wait 3", "drag " + Bar + "Tool6 " + Model + "odorR", "wait 3");
		Assert.Null(p.Find(Model + "odorL"));
		Assert.Null(p.Find(Model + "odorR"));
		Assert.True(L4.STEP_3);
		Assert.False(p.Get<UGUIDrag>(Bar + "Tool6").enabled);

		pop = Pop4(p, "Tool4", "feet", 4);
		for (int i = 1; i <= 3; i++) p.Do("drag " + pop + "ToolTie" + i + " " + pop + "hole" + i, "wait 1");
		Assert.True(L4.storyController.slots.Find("re_shose1/re_shose1").gameObject.activeSelf);
		p.Do("click " + pop + "btnComplete", "wait 3");
		Assert.True(L4.STEP_4);
		Assert.Null(p.Find(Mid + "btnNext"));

		pop = Pop4(p, "Tool5", "head", 5);
		p.Do("click " + pop + "cap", "wait 1.2", "click " + pop + "cap", "wait 0.5", "click " + pop + "btnComplete", "wait 3");
		Assert.True(L4.STEP_5);
		Assert.False(L4.storyController.slots.Find("re_hair").gameObject.activeSelf);
		// Finishing step 5 already raises the unlocked map level to 5, before Next is pressed.
		Assert.Equal(5, UnlockManager.instance.GetUnlockMapLevel());

		p.Do("click " + Mid + "btnNext", "wait 5");
		Assert.Equal("All right. Show time!", p.Get<Text>("Canvas/TalkUI/talk/text").text);
		p.Do(Skip, "wait 10");
		Assert.True(p.Logged("Scene loaded: LoadingPage"));
		Assert.Equal("MapPage", p.Scene);
		Assert.Equal(5, PlayerPrefs.GetInt("current_level"));
	}

	/// <summary>Picks item i of the open second bar's list, then goes back to the first bar.</summary>
	static void Pick(Play p, string type, int i)
	{
		// The one-second wait after opening the type lets the list appear before the item is
		// clicked; OK then returns to the first bar.
		p.Do("wait 2", "click " + Second + type, "wait 1", "click " + Second + "list/content/item" + i + "/btn", "wait 3", "click " + Second + "btnOk", "wait 1.5");
	}

	static void Drop(Play p, string tool, float hold = 0.5f)
	{
		// Tools whose names end in "shaker" go to "air" and all others to "glass". Invariant
		// culture keeps 0.5 written as "0.5", not "0,5", under locales that use a decimal comma.
		p.Do("drag " + tool + " " + Model + (tool.EndsWith("shaker") ? "air" : "glass") + " " + hold.ToString(System.Globalization.CultureInfo.InvariantCulture), "wait 4");
	}

	[Fact]
	public void Level6_CocktailPhoneAndEnding()
	{
		var p = Played("level6");
		Assert.NotNull(p.Find(Model.TrimEnd('/')));
		Drop(p, Bar + "Tool1");
		Assert.Null(p.Find(Bar + "Tool1"));
		Drop(p, Bar + "Tool2");
		Assert.True(L6.viewController.juice.enabled);
		Pick(p, "juice", 1);
		Assert.True(L6.STEP_1);
		Assert.True(p.Get<UGUIDrag>(Bar + "Tool3").enabled);

		Drop(p, Bar + "Tool3");
		Drop(p, Bar + "Tool4");
		Assert.True(L6.STEP_2);

		Drop(p, Bar + "Tool5");
		Assert.NotNull(p.Find(Model + "cover"));
		// Holding the shaker for 4 s, instead of the default 0.5 s, drives shakeCompleteRate to at
		// least 0.99.
		Drop(p, Model + "Toolshaker", 4);
		Assert.True(L6.STEP_3);
		Assert.True(L6.viewController.shakeCompleteRate >= 0.99f);

		Drop(p, Bar + "Tool6");
		Assert.True(L6.viewController.cup.enabled);
		Pick(p, "cup", 3);
		Assert.NotNull(p.Find(Bar + "Tool7"));
		Drop(p, Bar + "Tool7");
		Assert.True(L6.STEP_4);
		Assert.Equal(1f, L6.viewController.drinks.color.a);

		Drop(p, Bar + "Tool8");
		Assert.NotNull(p.Find(Model + "decration"));
		Assert.False(L6.STEP_5);
		Pick(p, "decration", 1);
		Assert.True(L6.STEP_5);
		Assert.NotNull(p.Find(Mid + "btnNext"));
		// Read before the ending, so the +1 check below proves the ending adds exactly one.
		int count = PlayerPrefs.GetInt("level_complete_count");

		// After Next, five lines, then the phone rings; the story waits for it to be answered.
		p.Do("click " + Mid + "btnNext", "wait 5");
		for (int i = 0; i < 5; i++) p.Do(Skip, "wait 9");
		p.Do(Skip, "wait 3");
		Assert.NotNull(p.Find("Canvas/Phone(Clone)/container/phone2"));
		Assert.True(p.Logged("Sound: Tool/phone ring"));
		p.Do("click Canvas/Phone(Clone)/container/phone2", "wait 4");
		Assert.Null(p.Find("Canvas/Phone(Clone)"));
		Assert.Equal("Hello Will?", p.Get<Text>("Canvas/TalkUI/talk/text").text);
		
		// Five more lines end the date; the game then loads LoadingPage, resets current_level to
		// 1, and reaches the map after 15 s.
		for (int i = 0; i < 5; i++) p.Do("wait 7", Skip);
		p.Do("wait 3");
		Assert.Equal("LoadingPage", p.Scene);
		Assert.Equal(1, PlayerPrefs.GetInt("current_level"));
		Assert.Equal(count + 1, PlayerPrefs.GetInt("level_complete_count"));
		Assert.NotNull(Loading2.Instance);
		p.Do("wait 15");
		Assert.Equal("MapPage", p.Scene);
	}

	/// <summary>
	/// An item counts as locked when its button isn't interactable; for even items, the lock icon
	/// must also be present exactly when the button is locked.
	/// </summary>
	static bool Locked(Play p, int i)
	{
		string btn = Second + "list/content/item" + i + "/btn";
		bool locked = !p.Get<Button>(btn).interactable;
		if (i % 2 == 0) Assert.Equal(locked, p.Find(btn + "/lock") != null);
		return locked;
	}

	[Fact]
	public void Level6_EvenItemsLockedUntilBoughtOrRewarded()
	{
		// A present drawn at home unlocks its one item in level 6's list, once that list is shown.
		string saved = new Play("HomePage").Do("open Present", "wait 2.5", "click Canvas/Present(Clone)/container/box1").dataPath;
		Assert.True(UnlockManager.instance.GetById("Level6_list0_btn2"));
		var p = Played("level6", saved);
		Drop(p, Bar + "Tool1");
		Drop(p, Bar + "Tool2");
		p.Do("wait 2", "click " + Second + "juice", "wait 1");
		// The expected value is true for items 4, 6 and 8; item 2 is even but was unlocked by the
		// present.
		for (int i = 1; i <= 8; i++) Assert.Equal(i % 2 == 0 && i != 2, Locked(p, i));
		p.Do("click " + Second + "list/content/item4/btn", "wait 1");
		Assert.False(L6.STEP_1);
		Assert.Null(p.Find(Second + "list/content/item4/select"));
		p.Do("click " + Second + "cup", "wait 1");
		// The present unlocked item 2 in the juice list only, so item 2 of the cup list stays
		// locked.
		Assert.True(Locked(p, 2));

		p.Do("open IapPopUp", "wait 3");
		// The count is taken before buying, so the greater count after it proves new unlock sounds
		// were played.
		int unlocks = p.Count("Sound: UI/KeyUnlock");
		PluginManager.Instance.ConfirmPurchaseForTest(UnlockManager.all_content);
		p.Do("wait 1");
		for (int i = 1; i <= 8; i++) Assert.False(Locked(p, i));
		Assert.True(p.Count("Sound: UI/KeyUnlock") > unlocks);
		p.Do("click " + Second + "juice", "wait 1", "click " + Second + "list/content/item4/btn", "wait 1");
		Assert.True(L6.STEP_1);
		Assert.NotNull(p.Find(Second + "list/content/item4/select"));
	}

	[Fact]
	public void Level6_ScrollButtonsStepATenthAndStopAtTheEnds()
	{
		var p = Locked("level6");
		ScrollRect list = p.Get<ScrollRect>(Second + "list");
		Assert.Equal(1f, list.verticalNormalizedPosition);
		// 1 is the top: Top stays there, Down goes a tenth down.
		p.Do("click " + Second + "btnTop", "wait 0.5");
		Assert.Equal(1f, list.verticalNormalizedPosition);
		// One Down moves 0.1; a content offset of 60 at 0.9 puts the scrollable range at 600
		// units.
		p.Do("click " + Second + "btnDown", "wait 0.5");
		Assert.Equal(0.9f, list.verticalNormalizedPosition, 4);
		Assert.Equal(60f, list.content.anchoredPosition.y, 3);
		Assert.Contains("list (scroll 0.9)", Host.Tree(p.Find(Second + "list")));
		// Eleven more Downs from 0.9 would pass 0, but the position stops at 0; Top then moves up
		// by only a tenth, to 0.1.
		for (int i = 0; i < 11; i++) p.Do("click " + Second + "btnDown", "wait 0.5");
		Assert.Equal(0f, list.verticalNormalizedPosition);
		p.Do("click " + Second + "btnTop", "wait 0.5");
		Assert.Equal(0.1f, list.verticalNormalizedPosition, 4);
	}

}
