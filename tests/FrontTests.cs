using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>The front of the game: launch, home, story, loading, map and the shared popups.</summary>
public class FrontTests
{
	/// <summary>
	/// Path prefixes for buttons in the full and the mini store popups, joined with a button name
	/// as in Store + "btnRestore".
	/// </summary>
	const string Store = "Canvas/IapPopUp(Clone)/container/", Mini = "Canvas/MiniIapPopup(Clone)/container/";

	/// <summary>
	/// Read afresh on each use, so it always follows the map page of the current Play.
	/// </summary>
	static MapUIController Map { get { return MapPageManager.Instance.uiController; } }

	[Fact]
	public void Launch_PicksIdsReadsStateSetsVolumeThenFadesIntoHome()
	{
		// The setup blanks both product ids and saves level 4 before setting the in-memory level
		// to 1, so the checks at 0.5 s pass only if launch filled the ids and read the level back
		// from storage.
		var p = new Play("LaunchPage", setup: () =>
		{
			UnlockManager.full_version = UnlockManager.no_ads = string.Empty;
			UnlockManager.currentLv = 4;
			UnlockManager.instance.SaveCurrentlv();
			UnlockManager.currentLv = 1;
			PlayerPrefs.SetInt("audio", 0);
		});
		p.Do("wait 0.5");
		Assert.Equal("full_version", UnlockManager.full_version);
		Assert.Equal("no_ads", UnlockManager.no_ads);
		Assert.Equal(4, UnlockManager.currentLv);
		// The saved audio preference of 0 shows up as a muted listener.
		Assert.Equal(0f, AudioListener.volume);
		Assert.Equal("LaunchPage", p.Scene);
		// At 5.5 s the GlobalLoading cover exists; by 7.5 s Home has loaded and the cover is gone.
		p.Do("wait 5");
		Assert.True(GlobalLoading.Instance != null);
		p.Do("wait 2");
		Assert.Equal("HomePage", p.Scene);
		Assert.True(GlobalLoading.Instance == null);
		// The intro starts from GlobalLoading.onRemoved.
		Assert.True(p.Logged("Home/home"));
	}

	[Fact]
	public void Home_PlayIsEnabledAfterTheIntroAndGoesThroughLoadingToStory()
	{
		var p = new Play("HomePage");
		var play = p.Get<Button>("Canvas/Middle_Anchor/btnPlay");
		// At 11 s the intro still holds the play button disabled, so the click plays no button
		// sound; by 12 s it is enabled.
		p.Do("wait 11", "click Canvas/Middle_Anchor/btnPlay");
		Assert.False(play.enabled);
		Assert.False(p.Logged("button_common2"));
		p.Do("wait 1");
		Assert.True(play.enabled);
		p.Do("click Canvas/Middle_Anchor/btnPlay");
		// The second click starts the button's particle burst, then loading follows at about 1.1 s
		// and the story a second later.
		Assert.True(play.GetComponentInChildren<Particle2DUGUI>().isPlaying);
		p.Do("wait 1.1");
		Assert.Equal("LoadingPage", p.Scene);
		p.Do("wait 1");
		Assert.Equal("StoryPage", p.Scene);
	}

	[Fact]
	public void Home_LogoRateUsAndPrivacy()
	{
		var p = new Play("HomePage");
		// Two logo clicks 0.2 s apart give a single breakup sound, and the logo is still scaled
		// mid-animation until it settles back to 1 by 0.5 s later.
		p.Do("wait 4", "click Canvas/Middle_Anchor/logo", "wait 0.2", "click Canvas/Middle_Anchor/logo");
		Transform logo = p.Find("Canvas/Middle_Anchor/logo").transform;
		Assert.Equal(1, p.Count("Home/breakup"));
		Assert.NotEqual(1f, logo.localScale.x);
		p.Do("wait 0.5");
		Assert.Equal(1f, logo.localScale.y, 3);
		p.Do("click Canvas/Left_Anchor/btnRateus");
		Assert.NotNull(p.Find("Canvas/RateUsPopUp(Clone)"));
		p.Do("click Canvas/Left_Top_Anchor/btnPrivacy");
		// The privacy button only logs the URL it opens.
		Assert.True(p.Logged("Open URL: https://example.invalid/privacy"));
	}

	[Fact]
	public void Home_EscapeAsksToQuit_NoOnlyCloses_YesQuits()
	{
		var p = new Play("HomePage");
		// A second escape press must not stack another popup: exactly one confirm popup exists,
		// showing the quit text and not the map text.
		p.Do("key escape", "key escape", "wait 1.5");
		Assert.Single(p.Find("Canvas").GetComponentsInChildren<ConfirmPopUpController>());
		Assert.NotNull(p.Find("Canvas/ConfirmPopUp(Clone)/container/txtQuit"));
		Assert.Null(p.Find("Canvas/ConfirmPopUp(Clone)/container/txtMap"));
		p.Do("click Canvas/ConfirmPopUp(Clone)/container/btnNo", "wait 1.5");
		// Compared with == because a destroyed object equals null this way, while Assert.Null only
		// sees a null reference.
		Assert.True(ConfirmPopUpController.instance == null);
		Assert.False(p.Logged("Application quit"));
		// Only the Yes answer quits the application.
		p.Do("key escape", "wait 1.5", "click Canvas/ConfirmPopUp(Clone)/container/btnYes", "wait 1.5");
		Assert.True(p.Logged("Application quit"));
	}

	[Fact]
	public void Story_TypesTheJudgesLineThenLeavesForTheMapByItself()
	{
		var p = new Play("StoryPage");
		p.Do("wait 3");
		// The judge's line is typed out over time: at 3 s it has begun but not finished, and by
		// 11.5 s it is complete.
		var text = p.Get<Text>("Canvas/Middle_Anchor/text");
		Assert.StartsWith("All rise!", text.text);
		Assert.False(text.text.EndsWith("service."));
		p.Do("wait 8.5");
		Assert.EndsWith("100 hours of community service.", text.text);
		// The page leaves by itself, logging the loading scene by 13.5 s and reaching the map by
		// 15 s.
		Assert.Equal("StoryPage", p.Scene);
		p.Do("wait 2");
		Assert.True(p.Logged("Scene loaded: LoadingPage"));
		p.Do("wait 1.5");
		Assert.Equal("MapPage", p.Scene);
	}

	[Fact]
	public void Story_SkipGoesThroughLoadingToTheMap()
	{
		var p = new Play("StoryPage");
		// The first skip click at 3.1 s leaves the page in place; only the second one goes to
		// loading, with MapPage set as the target.
		p.Do("wait 3.1", "click Canvas/Right_Top_Anchor/btnSkip", "wait 0.7");
		Assert.Equal("StoryPage", p.Scene);
		p.Do("click Canvas/Right_Top_Anchor/btnSkip", "wait 0.7");
		Assert.Equal("LoadingPage", p.Scene);
		Assert.Equal("MapPage", UnlockManager.loadingScenes);
		p.Do("wait 1.5");
		Assert.Equal("MapPage", p.Scene);
	}

	[Fact]
	public void Loading3_FadesInLoadsTheTargetFadesOutAndGoes()
	{
		var p = new Play("LoadingPage", setup: () => UnlockManager.loadingScenes = "MapPage");
		p.Do("wait 0.6");
		Loading3 l = Loading3.Instance;
		Assert.NotNull(p.Find("Canvas/Middle_Anchor/loading/logo"));
		// At 0.6 s the group is partway through fading in.
		Assert.InRange(l.group.alpha, 0.01f, 0.99f);
		p.Do("wait 0.4");
		Assert.Equal("MapPage", p.Scene);
		// At 1 s the map has loaded but the loading object is still alive and the map module is
		// not yet entered; a second later the same reference equals null and the module is
		// entered.
		Assert.True(l != null);
		Assert.False(p.Logged("Module: comb1.0_map"));
		p.Do("wait 1");
		Assert.True(l == null);
		Assert.True(p.Logged("Module: comb1.0_map"));
	}

	/// <summary>
	/// The loading background is shown, with a sprite set, for the map and a level target, and
	/// hidden for the story.
	/// </summary>
	[Theory]
	[InlineData("MapPage", true)]
	[InlineData("level6", true)]
	[InlineData("StoryPage", false)]
	public void Loading3_BackgroundFollowsTheTarget(string target, bool shown)
	{
		var p = new Play("LoadingPage", setup: () => UnlockManager.loadingScenes = target);
		p.Do("wait 0.2");
		Image bg = Loading3.Instance.bg;
		Assert.Equal(shown, bg.gameObject.activeSelf);
		Assert.Equal(shown, bg.sprite != null);
	}

	[Fact]
	public void Loading2_TypesTheClosingLineAndAlwaysReturnsToTheMap()
	{
		var p = new Play("LoadingPage", setup: () => UnlockManager.loadingScenes = "End");
		p.Do("wait 5");
		Loading2 l = Loading2.Instance;
		// The End target uses the other loading page, which has no loading logo, and it plays the
		// closing sound.
		Assert.Null(p.Find("Canvas/Middle_Anchor/loading"));
		Assert.StartsWith("What will Chloe do?", l.text1.text);
		Assert.True(p.Logged("End/end"));
		p.Do("wait 6");
		// Although the target was End, the page goes to the map by 11 s, after it finishes typing
		// its line.
		Assert.Equal("MapPage", p.Scene);
		Assert.EndsWith("Stay tuned for our next game!", l.text1.text);
		p.Do("wait 1");
		Assert.True(l == null);
	}

	[Fact]
	public void Map_OpensLevelsUpToTheSavedOneAndHighlightsTheCurrent()
	{
		// Saved in one run, read in the next (a restart with the same saved data).
		string saved = new Play("MapPage", setup: () => UnlockManager.instance.SetMapLevel(3)).dataPath;
		var p = new Play("MapPage", saved, () => UnlockManager.currentLv = 2);
		p.Do("wait 1");
		for (int i = 0; i < 6; i++)
		{
			// Levels 1 to 3 (indexes 0 to 2) have a clear cover, an enabled button and a visible
			// label; indexes 3 to 5 stay covered, disabled and unlabelled.
			Assert.Equal(i < 3 ? 0f : 1f, Map.lv[i].color.a);
			Assert.Equal(i < 3, Map.lv[i].GetComponent<Button>().enabled);
			Assert.Equal(i < 3, Map.label[i].enabled);
		}
		// Current level 2 is label index 1, the only yellow one.
		Assert.Equal(new Color(1, 1, 0, 1), Map.label[1].color);
		Assert.Equal(Color.white, Map.label[0].color);
	}

	[Fact]
	public void Map_WipeRevealsANewlyUnlockedLevel()
	{
		// Passing UnlockedMap 3 marks level 3 as newly unlocked, and the map consumes the key when
		// it starts.
		var p = new Play("MapPage", setup: () => { UnlockManager.instance.SetMapLevel(3); BasePageManager.sharedData["UnlockedMap"] = 3; });
		p.Do("wait 1");
		Assert.False(BasePageManager.sharedData.ContainsKey("UnlockedMap"));
		// Level 3 (index 2) starts covered and disabled; by 6 s the wipe plays, the button is
		// enabled and the particles run, and by 8 s the cover is clear.
		Assert.Equal(1f, Map.lv[2].color.a);
		Assert.False(Map.lv[2].GetComponent<Button>().enabled);
		p.Do("wait 5");
		Assert.Equal("animation", Map.wipe.AnimationName);
		Assert.True(Map.lv[2].GetComponent<Button>().enabled);
		Assert.True(MapPageManager.Instance.togetherParticle.isPlaying);
		p.Do("wait 2");
		Assert.Equal(0f, Map.lv[2].color.a);
	}

	[Fact]
	public void Map_BuyingAllLevelsOpensAllSix()
	{
		var p = new Play("MapPage");
		p.Do("wait 1", "click Canvas/Left_Anchor/btnStore", "wait 2", "click " + Store + "btnAllLevel", "wait 0.2");
		// The unpaid request changes nothing; level 6 (index 5) stays covered until the test
		// confirms the purchase.
		Assert.True(p.Logged("Purchase not completed (no billing): all_level"));
		Assert.Equal(1f, Map.lv[5].color.a);
		PluginManager.Instance.ConfirmPurchaseForTest("all_level");
		Assert.All(Map.lv, lv => Assert.Equal(0f, lv.color.a));
		Assert.All(Map.lv, lv => Assert.True(lv.GetComponent<Button>().enabled));
		Assert.True(UnlockManager.instance.GetUnlockAllLevel());
	}

	[Fact]
	public void Map_ChoosingALevelSavesItAsCurrentAndLoadsIt()
	{
		var p = new Play("MapPage", setup: () => UnlockManager.instance.SetMapLevel(2));
		// With map level 2, a click on level 3 is ignored and plays no select sound.
		p.Do("wait 1", "click Canvas/Middle_Anchor/container/lv3");
		Assert.False(p.Logged("Map/selectlevel"));
		p.Do("click Canvas/Middle_Anchor/container/lv2", "wait 2.1");
		// Level 2 is kept both in memory and under the current_level preference before loading
		// moves on to the level2 scene.
		Assert.Equal(2, UnlockManager.currentLv);
		Assert.Equal(2, PlayerPrefs.GetInt("current_level"));
		Assert.Equal("LoadingPage", p.Scene);
		p.Do("wait 1.5");
		Assert.True(p.Logged("Scene loaded: level2"));
	}

	[Theory]
	[InlineData(3, false, true)]
	[InlineData(4, false, false)]
	[InlineData(0, false, false)]
	[InlineData(3, true, false)]
	public void Map_RateUsComesOnEveryThirdReturnUntilRated(int visits, bool rated, bool prompt)
	{
		// Only 3 visits without a rating brings the popup; 4, 0, and 3 after rating do not, and in
		// every row the counter goes up by one, e.g. 3 becomes 4.
		var p = new Play("MapPage", setup: () => { UnlockManager.rateUsNum = visits; if (rated) UnlockManager.instance.SaveRateused(); });
		p.Do("wait 0.5");
		Assert.Equal(prompt, p.Find("Canvas/RateUsPopUp(Clone)") != null);
		Assert.Equal(visits + 1, UnlockManager.rateUsNum);
	}

	[Fact]
	public void Map_SoundToggleMutesAndSaves()
	{
		var p = new Play("MapPage");
		var sound = p.Get<Toggle>("Canvas/Left_Top_Anchor/btnSound");
		p.Do("wait 1", "click Canvas/Left_Top_Anchor/btnSound");
		// After one click from sound on, the toggle is on while the sound is muted, so on means
		// muted.
		Assert.True(sound.isOn);
		Assert.Equal(0, PlayerPrefs.GetInt("audio", 1));
		Assert.Equal(0f, AudioListener.volume);
		// Relaunched muted, the toggle shows it and one tap brings the sound back.
		p = new Play("MapPage", p.dataPath, () => AudioListener.volume = 0);
		Assert.True(p.Get<Toggle>("Canvas/Left_Top_Anchor/btnSound").isOn);
		p.Do("wait 1", "click Canvas/Left_Top_Anchor/btnSound");
		Assert.Equal(1, PlayerPrefs.GetInt("audio", 0));
		Assert.Equal(1f, AudioListener.volume);
	}

	[Fact]
	public void Map_ConfirmStoreAndHomeButtons()
	{
		var p = new Play("MapPage");
		p.Do("wait 1", "click Canvas/Right_Top_Anchor/btnMap", "wait 1.5");
		// The map button asks with the map text, not the quit text.
		Assert.NotNull(p.Find("Canvas/ConfirmPopUp(Clone)/container/txtMap"));
		Assert.Null(p.Find("Canvas/ConfirmPopUp(Clone)/container/txtQuit"));
		p.Do("click Canvas/ConfirmPopUp(Clone)/container/btnYes", "wait 1.5");
		Assert.Equal("LoadingPage", p.Scene);
		p.Do("wait 2", "click Canvas/Left_Anchor/btnStore");
		Assert.Equal("MapPage", p.Scene);
		// The store button opens the store with every product while the scene stays on the map.
		Assert.Equal(IapPopUp.IapShopType.All, p.Get<IapPopUp>("Canvas/IapPopUp(Clone)").shopType);
		p.Do("click Canvas/Left_Top_Anchor/btnHome", "wait 0.1");
		Assert.Equal("LoadingPage", p.Scene);
		p.Do("wait 2");
		Assert.Equal("HomePage", p.Scene);
	}

	[Fact]
	public void Store_UnpaidPurchaseOrRestoreUnlocksNothing()
	{
		var p = new Play("MapPage");
		p.Do("open IapPopUp", "wait 2", "click " + Store + "btnFullVersion", "wait 1", "click " + Store + "btnRestore", "wait 1");
		Assert.True(p.Logged("Purchase not completed (no billing): full_version"));
		// Neither the purchase nor the restore unlocks any product, and the store leaves no
		// BlockLayer behind.
		Assert.False(UnlockManager.instance.GetUnlockFullVersion() || UnlockManager.instance.GetUnlockAllLevel() || UnlockManager.instance.GetUnlockAllContent());
		Assert.True(p.Get<Button>(Store + "btnFullVersion").enabled);
		Assert.Null(p.Find("BlockLayer(Clone)"));
	}

	[Fact]
	public void Store_ConfirmedPurchaseUnlocksGreysAndRaisesTheEvents()
	{
		var p = new Play("MapPage");
		p.Do("open IapPopUp", "wait 2", "click " + Store + "btnDecoration");
		// Counters for the two Messenger unlock events, registered after the click so that only
		// the confirmations below count.
		int content = 0, level = 0;
		Messenger.AddListener("event_unlock_content", () => content++);
		Messenger.AddListener("event_unlock_level", () => level++);
		PluginManager.Instance.ConfirmPurchaseForTest("all_content");
		Assert.True(UnlockManager.instance.GetUnlockAllContent());
		// The bought button turns grey and disabled, while the all-levels button is untouched.
		Assert.Equal(Color.gray, p.Get<Image>(Store + "btnDecoration").color);
		Assert.False(p.Get<Button>(Store + "btnDecoration").enabled);
		Assert.True(p.Get<Button>(Store + "btnAllLevel").enabled);
		Assert.Equal(1, content);
		PluginManager.Instance.ConfirmPurchaseForTest("full_version");
		// The full version raises the content event again and the level event once, giving 2 and
		// 1, and it also removes ads.
		Assert.Equal(new[] { 2, 1 }, new[] { content, level });
		Assert.True(PluginManager.Instance.IsAdRemovedByIAP);
		Assert.False(p.Get<Button>(Store + "btnNoAds").enabled);
		p.Do("wait 2");
		// Unlike a video unlock, a bought product leaves the store open.
		Assert.NotNull(p.Find("Canvas/IapPopUp(Clone)"));
	}

	[Fact]
	public void Store_AlreadyPurchasedAlerts()
	{
		var p = new Play("MapPage");
		p.Do("open IapPopUp", "wait 2");
		PluginManager.Instance.ConfirmPurchaseForTest(UnlockManager.all_level);
		// Once all levels are owned, the mini store's all-levels button alerts instead of buying.
		p.Do("wait 1", "open MiniIapPopup", "wait 2", "click " + Mini + "btnAllLevel");
		Assert.True(p.Logged("Alert: You've already purchased this item."));
		PluginManager.Instance.ConfirmPurchaseForTest(UnlockManager.full_version);
		// With the full version owned, restore alerts that every item is bought, and no purchase
		// request is ever logged.
		p.Do("wait 2", "click " + Store + "btnRestore");
		Assert.True(p.Logged("Alert: You've already purchased all items."));
		Assert.False(p.Logged("Purchase not completed"));
	}

	[Fact]
	public void Store_VideoWithNoAdUnlocksNothing()
	{
		var p = new Play("MapPage");
		p.Do("open MiniIapPopup", "wait 2");
		bool unlocked = false;
		// The video reward would set the flag, but with no ad available it never runs and the
		// popup stays open.
		p.Get<IapPopUp>("Canvas/MiniIapPopup(Clone)").SetVideoUnlockCallback("Level2", () => unlocked = true);
		p.Do("click " + Mini + "btnVideo", "wait 2");
		Assert.False(unlocked);
		Assert.NotNull(p.Find("Canvas/MiniIapPopup(Clone)"));
	}

	[Fact]
	public void SceneLock_HoldsTheStoryUntilAllLevelsAreBought()
	{
		var p = new Play("level2");
		p.Do("wait 11");
		// At 11 s level2 is locked behind the mini store offering all levels, and the first voice
		// line has not played.
		Assert.NotNull(p.Find("Canvas/ScenLocked(Clone)"));
		Assert.Equal(IapPopUp.IapShopType.Full_Level, p.Get<IapPopUp>("Canvas/MiniIapPopup(Clone)").shopType);
		Assert.False(p.Logged("Level2/Chloe1"));
		// Buying all levels removes the lock and the store within 2 s, and the story resumes with
		// that voice line.
		PluginManager.Instance.ConfirmPurchaseForTest("all_level");
		p.Do("wait 2");
		Assert.Null(p.Find("Canvas/ScenLocked(Clone)"));
		Assert.Null(p.Find("Canvas/MiniIapPopup(Clone)"));
		p.Do("wait 10");
		Assert.True(p.Logged("Level2/Chloe1"));
	}

	[Fact]
	public void SceneLock_MapButtonReturnsToTheMap()
	{
		var p = new Play("level2");
		p.Do("wait 2", "click Canvas/ScenLocked(Clone)/btnMap", "wait 2");
		Assert.Equal("MapPage", p.Scene);
	}

	[Fact]
	public void RateUs_SecondPanelThenRatingSavesOpensTheStoreAndCloses()
	{
		var p = new Play("MapPage");
		// The why button swaps the panels, scaling the first to zero and the second to one.
		p.Do("open RateUsPopUp", "wait 2", "click Canvas/RateUsPopUp(Clone)/container/contain1/btnWhy", "wait 2");
		var rate = p.Get<RateUsPopUp>("Canvas/RateUsPopUp(Clone)");
		Assert.Equal(Vector3.zero, rate.contain1.localScale);
		Assert.Equal(Vector3.one, rate.contain2.localScale);
		p.Do("click Canvas/RateUsPopUp(Clone)/container/contain2/btnRate");
		// Rating is saved and passed to the SDK at once; the popup is gone 2.5 s later.
		Assert.True(UnlockManager.instance.GetRateused());
		Assert.True(p.Logged("Rate us"));
		p.Do("wait 2.5");
		Assert.Null(p.Find("Canvas/RateUsPopUp(Clone)"));
	}

	[Fact]
	public void RateUs_NotNowClosesWithoutRating()
	{
		var p = new Play("MapPage");
		p.Do("open RateUsPopUp", "wait 2", "click Canvas/RateUsPopUp(Clone)/container/btnNotNow", "wait 2");
		Assert.Null(p.Find("Canvas/RateUsPopUp(Clone)"));
		Assert.False(UnlockManager.instance.GetRateused());
	}

	[Fact]
	public void ConfirmAndTipAnswerOnceAndGo()
	{
		var p = new Play("MapPage");
		var answers = new System.Collections.Generic.List<bool>();
		ConfirmPopUpController.CreateAlert().Show(ConfirmPopUpController.PopupType.Return_Home, answers.Add);
		p.Do("wait 1.5");
		Assert.NotNull(p.Find("Canvas/ConfirmPopUp(Clone)/container/txtHome"));
		// Yes and No are clicked back to back, but only the first answer reaches the callback.
		p.Do("click Canvas/ConfirmPopUp(Clone)/container/btnYes", "click Canvas/ConfirmPopUp(Clone)/container/btnNo", "wait 1.5");
		Assert.Equal(new[] { true }, answers);
		Assert.Null(p.Find("Canvas/ConfirmPopUp(Clone)"));

		int closed = 0;
		GameTipPopUpController.CreateAlert().Show("Drag the brush", () => closed++);
		p.Do("wait 0.6");
		Assert.Equal("Drag the brush", p.Get<Text>("Canvas/GameTipAlertPop(Clone)/container/word").text);
		// Two quick close clicks run the close callback once.
		p.Do("click Canvas/GameTipAlertPop(Clone)/container/btnClose", "click Canvas/GameTipAlertPop(Clone)/container/btnClose", "wait 0.5");
		Assert.Equal(1, closed);
		Assert.Null(p.Find("Canvas/GameTipAlertPop(Clone)"));
	}

	[Fact]
	public void BlockLayer_ALayerDestroyedAnotherWayLeavesRemoveTheNewestLiveOne()
	{
		var p = new Play("MapPage").Do("wait 3");
		BlockLayer.Show();
		GameObject older = p.Find("BlockLayer2(Clone)");
		// Renaming the first layer keeps it apart from the second, which is destroyed directly
		// rather than through Remove.
		older.name = "older";
		BlockLayer.Show();
		UnityEngine.Object.Destroy(p.Find("BlockLayer2(Clone)"));
		p.Do("wait 0.1");
		BlockLayer.Remove();
		p.Do("wait 0.1");
		// Remove skips the destroyed layer and takes the newest one still alive, which is the
		// renamed older one.
		Assert.True(older == null);
	}

	[Fact]
	public void ScreenShot_HidesTheUiForTheCaptureShowsItSavesAndCloses()
	{
		var p = new Play("MapPage");
		p.Do("wait 1", "click Canvas/Right_Top_Anchor/btnCamera");
		// The capture hides the two anchors at once and brings them back within 0.1 s.
		Assert.Null(p.Find("Canvas/Middle_Anchor"));
		Assert.Null(p.Find("Canvas/Left_Top_Anchor"));
		p.Do("wait 0.1");
		Assert.NotNull(p.Find("Canvas/Middle_Anchor"));
		p.Do("wait 0.6");
		var shot = p.Get<ScreenShotPopUP>("Canvas/ScreenShotPopUp(Clone)");
		Assert.Equal(Vector3.one, shot.transform.localScale);
		Assert.NotNull(shot.pic.texture);
		p.Do("click Canvas/ScreenShotPopUp(Clone)/container/btnDownload");
		// The download writes the image to the run's data folder; 0x89 is the first byte of the
		// PNG signature.
		byte[] png = File.ReadAllBytes(Path.Combine(p.dataPath, "Dance Love.png"));
		Assert.Equal(0x89, png[0]);
		p.Do("click Canvas/ScreenShotPopUp(Clone)/container/btnClose", "wait 0.7");
		Assert.Null(p.Find("Canvas/ScreenShotPopUp(Clone)"));

		// A landscape screen is cropped to the same shape, from the left.
		Screen.width = 1920;
		Screen.height = 1080;
		try
		{
			p.Do("click Canvas/Right_Top_Anchor/btnCamera", "wait 0.7");
			Texture tex = p.Get<ScreenShotPopUP>("Canvas/ScreenShotPopUp(Clone)").pic.texture;
			Assert.Equal(1080, tex.height);
			// A 1920 by 1080 screen gives a picture 1080 high and about 733 wide (0.6792 × 1080).
			Assert.Equal(0.6792, (double)tex.width / tex.height, 0.001);
		}
		finally
		{
			Screen.width = 1080;
			Screen.height = 1920;
		}
	}

	[Fact]
	public void CheckList_TicksEachFinishedStep()
	{
		var p = new Play("MapPage");
		p.Do("wait 0.5");
		// Steps 1 and 3 are marked done before the list opens, so their ticks show at full scale
		// and the others at zero.
		GamePageManager.gamePageInstance.STEP_1 = GamePageManager.gamePageInstance.STEP_3 = true;
		p.Do("open CheckList", "wait 2.5");
		var list = p.Get<CheckListPopup>("Canvas/CheckList(Clone)");
		Assert.Equal("openBook", list.bg.sprite.name);
		Assert.Equal(new[] { 1f, 0f, 1f, 0f, 0f }, new[] { list.step1, list.step2, list.step3, list.step4, list.step5 }.Select(s => s.transform.localScale.x));
		p.Do("click Canvas/CheckList(Clone)/container/btnClose", "wait 2");
		Assert.Null(p.Find("Canvas/CheckList(Clone)"));
	}

	[Fact]
	public void Present_ABoxDrawsOneRewardSavesItAndGoesToTheMap()
	{
		var p = new Play("HomePage");
		// A box clicked at 0.5 s is not yet clickable and plays no button sound.
		p.Do("open Present", "wait 0.5", "click Canvas/Present(Clone)/container/box2");
		Assert.False(p.Logged("UI/button_common"));
		p.Do("wait 2", "click Canvas/Present(Clone)/container/box2", "click Canvas/Present(Clone)/container/box1");
		var present = p.Get<PresentPopupController>("Canvas/Present(Clone)");
		Assert.Equal("box2_1", present.box2.sprite.name);
		Assert.Equal("box1_2", present.box1.sprite.name);
		// Exactly one of the rewards on offer ends up unlocked.
		Assert.Single(present.datas, d => UnlockManager.instance.GetById(d.id));
		// After the reward the page goes to loading with the map as its target.
		p.Do("wait 6");
		Assert.True(p.Logged("Scene loaded: LoadingPage"));
		Assert.Equal("MapPage", UnlockManager.loadingScenes);
	}

	[Fact]
	public void ChangeName_SavesBothNamesAndShowsTheButtonAgain()
	{
		var p = new Play("HomePage");
		p.Do("open ChangeName", "wait 2");
		const string Names = "Canvas/ChangeName(Clone)/container/";
		// The boy's input starts with the default name filled in.
		Assert.Contains("boyName input \"Alex\"", Host.Tree(p.Find(Names + "boyName")));
		// Typing with no text clears the name, and confirming then keeps the popup open and the
		// change-name button hidden.
		p.Do("type " + Names + "boyName", "click " + Names + "btnConfirm", "wait 2");
		Assert.NotNull(p.Find("Canvas/ChangeName(Clone)"));
		Assert.Null(p.Find("Canvas/ButtonChangeName"));
		// A name with a space is saved whole, and a valid confirm closes the popup and shows the
		// button again.
		p.Do("type " + Names + "boyName Ben", "type " + Names + "girlName Amy Lee", "click " + Names + "btnConfirm", "wait 2");
		Assert.Equal(new[] { "Ben", "Amy Lee" }, new[] { UnlockManager.instance.GetBoyName(), UnlockManager.instance.GetGirlName() });
		Assert.NotNull(p.Find("Canvas/ButtonChangeName"));
		Assert.Null(p.Find("Canvas/ChangeName(Clone)"));
	}

	[Fact]
	public void GlobalManager_OneAcrossScenes_ResumeRemovesTheCoverWithNoAd()
	{
		var p = new Play("MapPage");
		p.Do("wait 0.5");
		GameObject global = p.Find("[GlobalManager]");
		p.Do("click Canvas/Left_Top_Anchor/btnHome", "wait 2");
		Assert.Equal("HomePage", p.Scene);
		// The same GlobalManager object survives the move to Home, and only one root object
		// carries MyGlobalManager.
		Assert.Same(global, p.Find("[GlobalManager]"));
		Assert.Single(SceneManager.GetActiveScene().GetRootGameObjects(), g => g.GetComponent<MyGlobalManager>() != null);
		// A resume shows the black cover ahead of an interstitial; with no ad available it is
		// removed within 1.1 s.
		p.Do("resume");
		Assert.True(p.Logged("will show interstitial"));
		Assert.NotNull(p.Find("Black(Clone)"));
		p.Do("wait 1.1");
		Assert.Null(p.Find("Black(Clone)"));
	}

	[Theory]
	[InlineData("RestartPopUp", "btnRestart", "lv5restart")]
	public void GuideAndRestartPopUps_OpenAndClose(string name, string button, string picture)
	{
		var p = new Play("MapPage");
		p.Do("open " + name, "wait 2");
		// Each popup shows its own background picture and closes from its own button.
		Assert.Equal(picture, p.Find("Canvas/" + name + "(Clone)/container/bg").GetComponent<Image>().sprite.name);
		p.Do("click Canvas/" + name + "(Clone)/container/" + button, "wait 2");
		Assert.Null(p.Find("Canvas/" + name + "(Clone)"));
	}

	[Fact]
	public void ProgressBar_ClampsSlidesAndKeepsTheFillWidthInBounds()
	{
		var p = new Play("LoadingPage", setup: () => UnlockManager.loadingScenes = "StoryPage");
		p.Do("wait 0.1");
		var bar = p.Get<ProgressBar>("Canvas/Middle_Anchor/loading/ProgressBar");
		// Progress above 1 is clamped to 1, with the marker at 335 and the fill 367 wide; below 0
		// it becomes 0, with the marker at 0 and the fill 30 wide.
		bar.progress = 1.5f;
		p.Do("wait 0.2");
		Assert.Equal(1f, bar.progress);
		Assert.Equal(335f, bar.bar.anchoredPosition.x, 3);
		Assert.Equal(367f, bar.probar.sizeDelta.x, 3);
		bar.progress = -2f;
		p.Do("wait 0.2");
		Assert.Equal(0f, bar.bar.anchoredPosition.x, 3);
		Assert.Equal(30f, bar.probar.sizeDelta.x, 3);
	}
}
