/*
 * Plays levels 3 and 5 after buying all levels past the scene lock, then drives their mini-games
 * with scripted input. Steer turns the positions of the boy, the lowest note and the falling
 * partner into one tilt command per iteration, and Dance clicks tap targets and drags the drag
 * target whenever they are ready. Both loops read the live UI controllers through the level
 * singletons on every pass, so their choices follow whatever the game has spawned or destroyed.
 * The facts then check score text, progress width, win and restart popups, unlock level, and
 * sounds counted in the Play log.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Levels 3 and 5: the catch game and the dance game, both behind the scene lock.</summary>
public class Level35Tests
{
	const string Talk = "Canvas/TalkUI/talk", Game = "Canvas/Middle_Anchor/gameLayer/";

	/// <summary>A returning player (the launch's store ids) opening a level; the scene lock is up.</summary>
	static Play Locked(string scene)
	{
		// Only waits; nothing is bought, so the scene lock is still up on return.
		return new Play(scene).Do("wait 2");
	}

	/// <summary>The level with all levels bought in the lock's store, its story tapped through to the game.</summary>
	static Play Played(string scene)
	{
		var p = Locked(scene);
		PluginManager.Instance.ConfirmPurchaseForTest(UnlockManager.all_level);
		// Level 3's story advances by clicking the talk box itself, level 5's by its btnSkip
		// child; seven clicks for level 3 and six for level 5, each after 2.5 seconds.
		string skip = scene == "level3" ? Talk : Talk + "/btnSkip";
		for (int i = 0; i < (scene == "level3" ? 7 : 6); i++) p.Do("wait 2.5", "click " + skip);
		return p.Do("wait 1.5");
	}

	static Level3PageUIController UI3 { get { return Level3PageManager.Instance.uiController; } }

	static Level5PageUIController UI5 { get { return Level5PageManager.Instance.uiController; } }

	/// <summary>Tilts the boy each frame under the lowest note (or away from it) and, in her last
	/// stretch down, under the falling partner (or away from her), until done or out of time.</summary>
	static void Steer(Play p, float seconds, bool notes, bool partner, Func<bool> done = null)
	{
		Level3PageUIController ui = UI3;
		// Kept between iterations so the partner's y can be compared with the last one to tell
		// whether she is moving down.
		float lastY = ui.girl.transform.localPosition.y;
		// At most seconds * 60 iterations, one tilt each; done is checked before every iteration,
		// and a null done runs the full count.
		for (int f = 0; f < seconds * 60 && (done == null || !done()); f++)
		{
			float x = ui.boy.localPosition.x, target = x;
			Transform low = Lowest();
			// With no note present, target stays at the boy's own x and the tilt works out to
			// zero.
			if (low != null) target = Aim(low.localPosition.x, notes);
			Vector3 girl = ui.girl.transform.localPosition;
			// The partner overrides the note only while she is falling and below -150.
			if (girl.y < lastY && girl.y < -150) target = Aim(girl.x, partner);
			lastY = girl.y;
			// The gap is divided by 8 and clamped to ±5. With the boy at 0: target 250 gives
			// 31.25, clamped to 5; target -12 gives -1.5; target 1 gives 0.125, under the 0.2
			// cut-off and sent as 0.
			float tilt = Mathf.Clamp((target - x) / 8, -5, 5);
			p.Do("tilt " + (Mathf.Abs(tilt) > 0.2f ? tilt : 0).ToString(CultureInfo.InvariantCulture));
		}
		// A tilt stays in force across later waits, so it is reset to zero on exit.
		p.Do("tilt 0");
	}

	/// <summary>The note nearest the ground.</summary>
	static Transform Lowest()
	{
		Transform low = null;
		// Null when noteLayer is empty; on equal heights the first child found is kept.
		foreach (Transform n in UI3.noteLayer)
			if (low == null || n.localPosition.y < low.localPosition.y) low = n;
		return low;
	}

	/// <summary>
	/// Otherwise the far edge on the other side: x = 30 gives -250, and x = 0 or any negative x
	/// gives 250.
	/// </summary>
	static float Aim(float x, bool under) { return under ? x : (x > 0 ? -250 : 250); }

	/// <summary>Taps each tap target once it has popped in and drags each drag target onto its beam's end.</summary>
	static void Dance(Play p, float seconds, Func<bool> done)
	{
		Level5PageUIController ui = UI5;
		// Each iteration ends with a 0.05-second wait, so seconds * 20 iterations span that many
		// seconds.
		for (int f = 0; f < seconds * 20 && !done(); f++)
		{
			for (int i = 0; i < 5; i++)
			{
				RectTransform b = ui.btnTap[i];
				// A target still popping in, with its circle at x scale 0.5 or less, is skipped
				// and retried on the next iteration.
				if (b.localScale == Vector3.one && b.GetComponent<Button>().interactable && b.Find("circle").localScale.x > 0.5f)
					p.Do("click " + Game + "btnTap" + i);
			}
			if (ui.btnDrag.localScale == Vector3.one && ui.btnDrag.GetComponent<UGUIDrag>().enabled)
				p.Do("drag " + Game + "btnDrag " + Game + "dragCollider 0.1");
			p.Do("wait 0.05");
		}
	}

	[Fact]
	public void Level3_CatchingNotesTo100WinsAndReturnsToTheMap()
	{
		var p = Played("level3");
		Assert.Null(p.Find("Canvas/ScenLocked(Clone)"));
		Assert.True(p.Logged("Level3/Chloe4"));
		Assert.Null(p.Find(Talk));
		Assert.NotNull(p.Find("Canvas/GuidePopUp2(Clone)"));
		Assert.Equal("popbg3", p.Get<GuidePopUp2>("Canvas/GuidePopUp2(Clone)").bg.sprite.name);
		p.Do("click Canvas/GuidePopUp2(Clone)/container/btnClose", "wait 2", "click " + Game + "btnStart");
		Assert.Null(p.Find("Canvas/GuidePopUp2(Clone)"));
		Assert.Null(p.Find(Game + "btnStart"));
		Steer(p, 200, true, true, () => UI3.score.text == "100");
		Assert.Equal("100", UI3.score.text);
		// The mask width is 3.2 per point: 100 gives 320 here, while 4 gives 12.8 and 0 gives 0 in
		// the tilt test.
		Assert.Equal(320f, UI3.progressmask.sizeDelta.x);
		Assert.True(Level3PageManager.Instance.viewController.win.gameObject.activeSelf);
		Assert.Equal(4, UnlockManager.instance.GetUnlockMapLevel());
		Assert.Null(p.Find("Canvas/GuidePopUp2(Clone)"));
		p.Do("wait 3");
		Assert.Equal(0, UI3.noteLayer.childCount);
		p.Do("click Canvas/Middle_Anchor/btnNext", "wait 2.5");
		Assert.Equal(4, UnlockManager.currentLv);
		p.Do("wait 8");
		Assert.Equal("MapPage", p.Scene);
	}

	[Fact]
	public void Level3_TiltMovesTheBoyWithinBoundsAndNotesScoreOrCostFour()
	{
		var p = Played("level3").Do("click " + Game + "btnStart");
		Transform boy = UI3.boy;
		p.Do("tilt 0.05", "wait 0.5");
		Assert.Equal(0f, boy.localPosition.x);
		p.Do("tilt 2", "wait 0.1");
		Assert.Equal(7 * 16f, boy.localPosition.x, 1);
		p.Do("wait 1");
		// One more second at tilt 2 pins the boy at the 250 edge, and the partner's x follows him
		// there.
		Assert.Equal(250f, boy.localPosition.x);
		Assert.Equal(250f, UI3.girl.transform.localPosition.x);
		p.Do("tilt -3", "wait 1", "tilt 0");
		Assert.Equal(-250f, boy.localPosition.x);
		// The first note caught, the next two missed: 4, 0, and 0 again.
		Steer(p, 6, true, true, () => UI3.score.text == "4");
		Assert.Equal("4", UI3.score.text);
		Assert.Equal(4 * 3.2f, UI3.progressmask.sizeDelta.x, 2);
		for (int i = 0; i < 2; i++)
		{
			// Captured before steering away; Unity's equality reports a destroyed note as null, so
			// the loop ends once that note is gone.
			Transform note = Lowest();
			Steer(p, 8, false, true, () => note == null);
			Assert.True(note == null);
			Assert.Equal("0", UI3.score.text);
			Assert.Equal(0f, UI3.progressmask.sizeDelta.x);
		}
	}

	[Fact]
	public void Level3_PartnerCaughtGoesOnDroppedTipsOverAndRestartResets()
	{
		var p = Played("level3").Do("click " + Game + "btnStart");
		Transform girl = UI3.girl.transform;
		Steer(p, 12.5f, true, true);
		Assert.True(p.Logged("UI/magicwand1"));
		Assert.Equal(-308f, girl.localPosition.y, 1);
		Assert.Equal(UI3.boy.localPosition.x, girl.localPosition.x, 1);
		Assert.Null(p.Find("Canvas/RestartPopUp2(Clone)"));
		// Dodging only the partner for 11 seconds drops her: she tips to 90 degrees, her image is
		// disabled and the restart popup appears.
		Steer(p, 11, true, false);
		Assert.True(p.Logged("Level3/fall"));
		Assert.Equal(90f, girl.eulerAngles.z, 1);
		Assert.False(UI3.girl.enabled);
		Assert.NotNull(p.Find("Canvas/RestartPopUp2(Clone)"));
		p.Do("wait 2", "click Canvas/RestartPopUp2(Clone)/container/btnRestart", "wait 2");
		Assert.Null(p.Find("Canvas/RestartPopUp2(Clone)"));
		Assert.NotNull(p.Find(Game + "btnStart"));
		Assert.NotNull(p.Find(Game + "btnGuide"));
		Assert.Equal("0", UI3.score.text);
		Assert.Equal(0f, girl.eulerAngles.z, 1);
		// Restart stands her upright at the boy's x and -308 and clears every note; only a new
		// start enables her and spawns the first note.
		Assert.Equal(new Vector3(UI3.boy.localPosition.x, -308), girl.localPosition);
		Assert.Equal(0, UI3.noteLayer.childCount);
		p.Do("click " + Game + "btnStart", "wait 0.1");
		Assert.True(UI3.girl.enabled);
		Assert.Equal(1, UI3.noteLayer.childCount);
	}

	[Fact]
	public void Level3_ScreenshotPausesTheRoundAndClosingResumesIt()
	{
		var p = Played("level3").Do("click " + Game + "btnStart", "wait 1", "click Canvas/Right_Top_Anchor/btnPhoto", "wait 1");
		Assert.Null(p.Find("Canvas/Middle_Anchor/gameLayer"));
		Assert.False(Level3PageManager.Instance.viewController.win.enabled);
		Transform note = UI3.noteLayer.GetChild(0);
		Vector3 at = note.localPosition;
		p.Do("tilt 3", "wait 4", "tilt 0");
		// Over four paused seconds the note keeps its exact position, the tilt leaves the boy at 0
		// and no second note spawns.
		Assert.Equal(at, note.localPosition);
		Assert.Equal(0f, UI3.boy.localPosition.x);
		Assert.Equal(1, UI3.noteLayer.childCount);
		p.Do("click Canvas/ScreenShotPopUp(Clone)/container/btnClose", "wait 1");
		Assert.NotNull(p.Find("Canvas/Middle_Anchor/gameLayer"));
		Assert.True(Level3PageManager.Instance.viewController.win.enabled);
		Assert.Null(p.Find("Canvas/ScreenShotPopUp(Clone)"));
		p.Do("wait 1.5");
		Assert.True(note.localPosition.y < at.y);
		Assert.Equal(2, UI3.noteLayer.childCount);
	}

	[Fact]
	public void Level5_DancingTo100WinsClearsTheTargetsAndReturnsToTheMap()
	{
		var p = Played("level5");
		Assert.True(p.Logged("Level5/Alex2"));
		Assert.Null(p.Find(Talk));
		Assert.Equal("lv5guide", p.Get<GuidePopUp>("Canvas/GuidePopUp(Clone)").bg.sprite.name);
		p.Do("click Canvas/GuidePopUp(Clone)/container/btnClose", "wait 2", "click " + Game + "btnStart");
		Assert.Null(p.Find("Canvas/GuidePopUp(Clone)"));
		Assert.NotNull(p.Find("Canvas/process"));
		Assert.Equal("Dance", Level5PageManager.Instance.storyController.boyDance.state);
		// Dance runs at most 120 seconds and stops at 95 or more, leaving the last points to the
		// loop below.
		Dance(p, 120, () => int.Parse(UI5.score.text) >= 95);
		// The last taps come while a drag target's beam is up: its timer plays no miss after the win.
		for (int f = 0; f < 600 && UI5.score.text != "100"; f++)
		{
			// While beam is false an iteration only waits 0.05 seconds; 600 iterations cap the
			// loop at 30 seconds.
			bool beam = UI5.btnDrag.localScale == Vector3.one && UI5.btnDrag.GetComponent<UGUIDrag>().enabled;
			for (int i = 0; i < 5 && beam; i++)
			{
				RectTransform b = UI5.btnTap[i];
				if (b.localScale == Vector3.one && b.GetComponent<Button>().interactable && b.Find("circle").localScale.x > 0.5f)
					p.Do("click " + Game + "btnTap" + i);
			}
			p.Do("wait 0.05");
		}
		Assert.Equal("100", UI5.score.text);
		p.Do("wait 0.1");
		Assert.Equal(1f, UI5.process.size, 3);
		Assert.True(Level5PageManager.Instance.viewController.win.gameObject.activeSelf);
		Assert.Equal("happy", Level5PageManager.Instance.storyController.boyDance.state);
		Assert.Equal(6, UnlockManager.instance.GetUnlockMapLevel());
		// The targets are gone with the win, so nothing more spawns or scores.
		Assert.True(UI5.btnDrag == null);
		Assert.All(UI5.btnTap, b => Assert.True(b == null));
		// Counted before a five-second wait that must add none, so no timed-out target plays its
		// miss after the win.
		int errors = p.Count("UI/Error");
		p.Do("wait 5");
		Assert.Equal(errors, p.Count("UI/Error"));
		Assert.Equal("happy", Level5PageManager.Instance.storyController.boyDance.state);
		Assert.Equal(0f, UI5.ani.localScale.y);
		p.Do("click Canvas/Middle_Anchor/btnNext", "wait 2.5");
		Assert.False(Level5PageManager.Instance.viewController.win.gameObject.activeSelf);
		Assert.NotNull(p.Find("Canvas/TalkUI/talk"));
		Assert.True(p.Logged("Level5/Alex3"));
		Assert.True(Level5PageManager.Instance.storyController.slots.Find("re_hat/re_hat").gameObject.activeSelf);
		p.Do("wait 5", "click " + Talk + "/btnSkip", "wait 2.5");
		Assert.Equal(6, UnlockManager.currentLv);
		p.Do("wait 8");
		Assert.Equal("MapPage", p.Scene);
	}

	[Fact]
	public void Level5_TapScoresThreeDragFiveAndTimedOutTargetsPlayTheMiss()
	{
		var p = Played("level5").Do("click " + Game + "btnStart", "wait 0.3");
		Assert.True(UI5.btnTap[0].GetComponent<Button>().interactable);
		p.Do("click " + Game + "btnTap0");
		Assert.Equal("3", UI5.score.text);
		Assert.False(UI5.btnTap[0].GetComponent<Button>().interactable);
		Assert.Equal(0, p.Count("UI/Error"));
		// The fifth spawn is the drag target; meanwhile taps 1 to 3 time out.
		p.Do("wait 4");
		Assert.Equal(Vector3.zero, UI5.btnTap[4].localScale);
		Assert.Equal(Vector3.one, UI5.btnDrag.localScale);
		Assert.Equal(1f, UI5.ani.localScale.y);
		p.Do("drag " + Game + "btnDrag " + Game + "dragCollider 0.1");
		// The drag adds 5 to the tap's 3, giving 8.
		Assert.Equal("8", UI5.score.text);
		Assert.True(Level5PageManager.Instance.quanpingsmallParticle.isPlaying);
		p.Do("wait 0.5");
		// Half a second later taps 1 to 3 have each played one miss and shrunk to zero.
		Assert.Equal(3, p.Count("UI/Error"));
		Assert.All(new[] { 1, 2, 3 }, i => Assert.Equal(Vector3.zero, UI5.btnTap[i].localScale));
		Assert.Equal("D2", Level5PageManager.Instance.storyController.girl.state);
		Assert.Equal("cry", Level5PageManager.Instance.storyController.boyDance.state);
		// The next drag target, left alone, times out after two seconds.
		p.Do("wait 7.5");
		Assert.Equal("8", UI5.score.text);
		Assert.Equal(Vector3.zero, UI5.btnDrag.localScale);
		Assert.Equal(0f, UI5.ani.localScale.y);
		Assert.True(UI5.btnDrag.GetComponent<CollisionTriggerTool>().enabled);
		// At least eight misses in all: the three counted above plus at least five more.
		Assert.True(p.Count("UI/Error") >= 3 + 4 + 1);
	}
}
