/*
 * Drives levels 1 and 2 through a Play session by sending it command strings (waits, clicks, timed
 * drags, taps on the talk box). Between commands it checks which scene paths exist and what the
 * level's singleton page manager reports: its STEP flags, controller states and picture names.
 * Level1Dressing and Level2UpToShoes take a fresh session to a shared midpoint, asserting each
 * stage on the way, and several facts continue from there. The page managers and UnlockManager are
 * read through static instances, so each check sees the state left by the commands just run.
 */
using System;
using System.Linq;
using Bones2D;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Levels 1 and 2 played through with a user's commands, and the step rules they rest on.</summary>
public class Level12Tests
{
	/// <summary>
	/// The path constants end in "/" so a child name can be appended directly, as in Bar + "Tool1";
	/// Tap is a whole click command rather than a path.
	/// </summary>
	const string Tap = "click Canvas/TalkUI/talk", Bar = "Canvas/Left_Anchor/firstBar/", Model = "Canvas/Middle_Anchor/model/";
	const string Hair = "Canvas/Middle_Anchor/Hair(Clone)/container/", Bag = "Canvas/Middle_Anchor/Bag(Clone)/container/";
	const string Band = "Canvas/Middle_Anchor/Band(Clone)/container/", Shoes = "Canvas/Middle_Anchor/Shoes(Clone)/container/";

	static string[] Taps(int n) { return Enumerable.Repeat(Tap, n).ToArray(); }

	static string Drag(string tool, string target, float hold = 0.5f)
	{
		// Produces "drag <tool> <target> <hold>"; the invariant culture writes the hold with a
		// dot, so 0.5f reads "0.5" whatever the machine's locale.
		return "drag " + tool + " " + target + " " + hold.ToString(System.Globalization.CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Shown means only that Find returned a non-null object for the path.
	/// </summary>
	static bool Shown(Play p, string path) { return p.Find(path) != null; }

	static string HairPicture { get { return Level1PageManager.Instance.viewController.hairController.hair.sprite.name; } }

	/// <summary>Level 1 up to the tool bar: the first line, then eight taps.</summary>
	static Play Level1Dressing()
	{
		Play p = new Play("level1").Do("wait 3");
		Assert.StartsWith("I’m Chloe", p.Get<Text>("Canvas/TalkUI/talk/text").text);
		p.Do(Taps(7));
		// After the first line and seven taps the story is at M1-08 and the bar is still hidden;
		// the eighth tap and a wait are what bring the tools in.
		Assert.Equal("M1-08", Level1PageManager.Instance.storyController.girl.state);
		Assert.False(Shown(p, Bar + "Tool1"));
		return p.Do(Tap, "wait 3");
	}

	[Fact]
	public void Level1_StoryHairMakeupClothesBag_ThenNextLeavesForTheMap()
	{
		Play p = Level1Dressing();
		// Only Tool1, Tool2, Tool3 and Tool6 are checked here; Tool4 and Tool5 appear later, as
		// the coat and sock go on.
		Assert.True(Shown(p, Bar + "Tool1") && Shown(p, Bar + "Tool2") && Shown(p, Bar + "Tool3") && Shown(p, Bar + "Tool6"));
		Level1PageManager page = Level1PageManager.Instance;

		// Hair: 60-odd frames of combing give the second picture; 200 the fifth, and the comb gives way
		// to the band. The comb is caught again on its way home.
		p.Do(Drag(Bar + "Tool1", Model + "head", 0.3f), "wait 3", Drag(Hair + "ToolComb", Hair + "head", 0.9f));
		// 0.9 seconds of combing reaches picture 2 with the rubber band still held back; a further
		// 3-second comb reaches picture 5.
		Assert.Equal("2.png", HairPicture);
		Assert.False(Shown(p, Hair + "ToolRubberband"));
		p.Do(Drag(Hair + "ToolComb", Hair + "head", 3), "wait 1");
		Assert.Equal("5.png", HairPicture);
		Assert.False(Shown(p, Hair + "ToolComb"));
		p.Do(Drag(Hair + "ToolRubberband", Hair + "head"), "wait 1");
		Assert.True(Shown(p, Hair + "btnComplete") && !Shown(p, Hair + "btnClose"));
		p.Do("click " + Hair + "btnComplete", "wait 4");
		// Completing sets STEP_1 and removes the Hair clone, and Tool1's drag component is
		// disabled, so the finished hair step cannot be opened again from the bar.
		Assert.True(page.STEP_1 && !Shown(p, "Canvas/Middle_Anchor/Hair(Clone)"));
		Assert.False(page.uiController.firstBar.Find("Tool1").GetComponent<UGUIDrag>().enabled);

		// Makeup: 200 frames of brushing, then letting go; the zoom goes back even after a brush end
		// with no start before it.
		page.viewController.OnEndBrush();
		p.Do(Drag(Bar + "Tool2", Model + "face", 4));
		Assert.True(page.viewController.brushCompleteRate >= 1);
		// The slot's alpha equals the brush rate exactly, so the makeup's opacity is the rate
		// itself.
		Assert.Equal(page.viewController.brushCompleteRate, page.storyController.slots.Find("yan_p").GetComponent<Slot>().color.a);
		p.Do("wait 1");
		Assert.True(page.STEP_2);
		Assert.Equal(Vector3.one, page.viewController.bg.transform.localScale);

		// Coat, sock and shoes, each showing the next.
		p.Do(Drag(Bar + "Tool3", Model + "body"), "wait 1");
		// Each clothing drag swaps the used tool for the next, and STEP_3 stays false until the
		// third drag, the shoes.
		Assert.True(Shown(p, Bar + "Tool4") && !Shown(p, Bar + "Tool3") && !page.STEP_3);
		p.Do(Drag(Bar + "Tool4", Model + "legs"), "wait 1");
		Assert.True(Shown(p, Bar + "Tool5") && Shown(p, "girl/slots/leg1/leg1_X") && !page.STEP_3);
		p.Do(Drag(Bar + "Tool5", Model + "feet"), "wait 1");
		Assert.True(page.STEP_3 && Shown(p, "girl/slots/foot1/foot1_X"));
		Assert.False(Shown(p, "Canvas/Middle_Anchor/btnNext"));

		// Bag: the drawer, then five items into the bag.
		p.Do(Drag(Bar + "Tool6", Model + "body"), "wait 3", "click " + Bag + "drawer/handle", "wait 1.5");
		for (int i = 1; i <= 5; i++)
		{
			// Checked before every item, so btnComplete is absent after items 1 to 4 and only
			// appears once the fifth is in the bag.
			Assert.False(Shown(p, Bag + "btnComplete"));
			p.Do(Drag(Bag + "drawer/item" + i, Bag + "bagClose"), "wait 1.5");
		}
		p.Do("click " + Bag + "btnComplete", "wait 4");
		Assert.True(page.STEP_4 && Shown(p, "girl/slots/bag1/bag"));
		Assert.True(Shown(p, "Canvas/Middle_Anchor/btnNext"));
		Assert.Equal(2, UnlockManager.instance.GetUnlockMapLevel());
		// Four steps completed, four magic sounds counted, and the unlocked map level is now 2.
		Assert.Equal(4, p.Count("Sound: UI/magic"));

		p.Do("click Canvas/Middle_Anchor/btnNext", "wait 5");
		Assert.StartsWith("Go Chloe", p.Get<Text>("Canvas/TalkUI/talk/text").text);
		p.Do(Tap, "wait 3");
		// The last tap starts LoadingPage; the map only arrives after the further 10-second wait,
		// with level 2's button enabled.
		Assert.True(p.Logged("Scene loaded: LoadingPage"));
		p.Do("wait 10");
		Assert.Equal("MapPage", p.Scene);
		Assert.True(p.Get<Button>("Canvas/Middle_Anchor/container/lv2").enabled);
		// The failure message is the whole session log, one entry per line.
		Assert.False(p.Logged("Exception") || p.Logged("Error"), string.Join("\n", p.log));
	}

	/// <summary>Level 2 bought and played up to the shoes (Tool7) being shown.</summary>
	static Play Level2UpToShoes()
	{
		// Level 2 opens behind a purchase popup; clicking its all-levels button and confirming the
		// all_level purchase lifts the lock within the 12-second wait.
		Play p = new Play("level2").Do("wait 3", "click Canvas/MiniIapPopup(Clone)/container/btnAllLevel");
		PluginManager.Instance.ConfirmPurchaseForTest(UnlockManager.all_level);
		p.Do("wait 12");
		Assert.True(UnlockManager.instance.GetUnlockAllLevel());
		Assert.False(Shown(p, "Canvas/ScenLocked(Clone)"));
		Assert.StartsWith("Today’s practice", p.Get<Text>("Canvas/TalkUI/talk/text").text);
		p.Do(Taps(3)).Do("wait 3");
		Level2PageManager page = Level2PageManager.Instance;

		p.Do(Drag(Bar + "Tool1", Model + "legs"), "wait 1", Drag(Bar + "Tool2", Model + "body"), "wait 1");
		Assert.True(page.STEP_1 && page.viewController.sockings.enabled && page.viewController.coat.enabled);
		p.Do(Drag(Bar + "Tool3", Model + "neck"), "wait 1");
		Assert.True(page.STEP_2);

		// The band popup: holding the band fills the bar.
		p.Do(Drag(Bar + "Tool4", Model + "body"), "wait 3", Drag(Band + "ToolBand", Band + "leg", 4));
		// Four seconds of holding the band is not enough for btnComplete; after five more the rate
		// is at least 0.99 and the button appears.
		Assert.False(Shown(p, Band + "btnComplete"));
		p.Do(Drag(Band + "ToolBand", Band + "leg", 5));
		Assert.True(page.viewController.bandController.bandCompleteRate >= 0.99f && Shown(p, Band + "btnComplete"));
		p.Do("click " + Band + "btnComplete", "wait 4");
		Assert.True(page.STEP_3 && !page.STEP_4);

		// The toe, then the shoe-making popup, tool by tool.
		p.Do(Drag(Bar + "Tool5", Model + "feet"), "wait 1", Drag(Bar + "Tool6", Model + "feet"), "wait 3");
		for (int i = 1; i <= 4; i++)
		{
			// The scissors stay hidden until all four dots are drawn, and the pen is gone after
			// the fourth.
			Assert.False(Shown(p, Shoes + "toolscissors"));
			p.Do(Drag(Shoes + "toolpen", Shoes + "shoes/dot" + i), "wait 1");
		}
		Assert.False(Shown(p, Shoes + "toolpen"));
		p.Do(Drag(Shoes + "toolscissors", Shoes + "elastic"), "wait 1");
		Assert.True(Shown(p, Shoes + "elastic/half1/edge1"));
		p.Do(Drag(Shoes + "toollight", Shoes + "elastic", 4), "wait 1",
			Drag(Shoes + "toolelastic1", Shoes + "shoes/elastic1"), "wait 1", Drag(Shoes + "toolelastic2", Shoes + "shoes/elastic2"), "wait 1",
			Drag(Shoes + "toolribbon", Shoes + "shoes/ribbon"), "wait 1");
		// A hammer let go early stops swinging.
		p.Do(Drag(Shoes + "toolhammer", Shoes + "shoes/wrinkle", 0.3f), "wait 1");
		Transform hammer = page.viewController.shoesController.toolhammer.GetComponent<UGUIDrag>().dragTarget;
		Assert.Equal(0f, hammer.eulerAngles.z);
		p.Do("wait 0.1");
		// Read straight after the short drag and again 0.1 seconds later, both at zero.
		Assert.Equal(0f, hammer.eulerAngles.z);
		p.Do(Drag(Shoes + "toolhammer", Shoes + "shoes/wrinkle", 4), "wait 1");
		// Precision 1 compares to one decimal place, so any alpha that rounds to 1.0 passes.
		Assert.Equal(1f, page.viewController.shoesController.wrinkle.color.a, 1);
		p.Do("click " + Shoes + "btnComplete", "wait 4");
		Assert.True(Shown(p, Bar + "Tool7") && !Shown(p, Bar + "Tool6"));
		return p;
	}

	[Fact]
	public void Level2_BoughtPlaysStoryOutfitBandAndShoes_ThenReturnsToTheMap()
	{
		Play p = Level2UpToShoes();
		Level2PageManager page = Level2PageManager.Instance;
		p.Do(Drag(Bar + "Tool7", Model + "feet"), "wait 1");
		Assert.True(page.STEP_4 && page.viewController.shoes.enabled && Shown(p, "Canvas/Middle_Anchor/btnNext"));
		Assert.Equal(3, UnlockManager.instance.GetUnlockMapLevel());
		p.Do("click Canvas/Middle_Anchor/btnNext", "wait 4");
		Assert.StartsWith("Hi, Will", p.Get<Text>("Canvas/TalkUI/talk/text").text);
		p.Do(Taps(7)).Do("wait 15");
		Assert.Equal("MapPage", p.Scene);
		Assert.False(p.Logged("Exception") || p.Logged("Error"), string.Join("\n", p.log));
	}

	[Fact]
	public void StepDoneAgain_PlaysItsRewardOnce()
	{
		Play p = Level2UpToShoes();
		p.Do(Drag(Bar + "Tool7", Model + "feet"), "wait 1");
		// Counted after the first Tool7 drop, so the repeat must add no magic sound while the
		// fourth yes entry stays active.
		int magic = p.Count("Sound: UI/magic");
		p.Do(Drag(Bar + "Tool7", Model + "feet"), "wait 1");
		Assert.Equal(magic, p.Count("Sound: UI/magic"));
		Assert.True(Level2PageManager.Instance.viewController.yes[3].gameObject.activeSelf);
	}

	[Fact]
	public void PopupClosedUnfinished_LeavesItsStepOpen()
	{
		Play p = Level1Dressing();
		// One second of combing completes nothing, and btnClose dismisses the popup without
		// setting STEP_1.
		p.Do(Drag(Bar + "Tool1", Model + "head"), "wait 3", Drag(Hair + "ToolComb", Hair + "head", 1), "click " + Hair + "btnClose", "wait 3");
		Assert.False(Shown(p, "Canvas/Middle_Anchor/Hair(Clone)"));
		Assert.False(Level1PageManager.Instance.STEP_1);
		// The comb still opens a fresh popup.
		p.Do(Drag(Bar + "Tool1", Model + "head"), "wait 3");
		Assert.True(Shown(p, Hair + "ToolComb"));
		// The reopened popup starts again from picture 1; the earlier combing is not carried over.
		Assert.Equal("1.png", HairPicture);
	}
}
