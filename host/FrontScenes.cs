/*
 * Builds the front scenes (launch, home, loading, story and map) and registers factories for the
 * shared overlays and popups. Each scene builder adds the GlobalManager first, then makes the
 * Canvas with LevelParts.Canvas, adds its page manager and fills that manager's fields with the UI
 * it builds. Button clicks go to the manager itself, or to a CommUIButtonController sitting on the
 * manager or on the Canvas. RegisterFront only stores builder delegates under path keys, and each
 * delegate builds its object when that key is requested. Most popups start from LevelParts.PopUp,
 * which supplies the mask, the container and the preload list; all the prefabs size themselves
 * from screenW and screenH.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The kept [GlobalManager]; every front scene has one, and a second copy removes itself.</summary>
	static void GlobalManager()
	{
		// Every scene builder below calls this as its first step, before it makes the Canvas or
		// the page manager.
		new GameObject("GlobalManager").Add<MyGlobalManager>();
	}

	static void LaunchPage()
	{
		GlobalManager();
		// LevelParts.Canvas moves the left and top anchors out to the screen edges and leaves
		// Middle_Anchor at the centre, so Middle_Anchor children are placed from the screen
		// centre.
		Transform canvas = LevelParts.Canvas();
		var mgr = new GameObject("LaunchPageManager").Add<LaunchPageManager>();
		mgr.launch = Build.Image("launch", canvas.Find("Middle_Anchor"), 0, 0, 600, 600).transform;
		// Store ids: plain settings of the scene, known to no store here.
		mgr.ios_full_version = mgr.gp_full_version = mgr.amazon_full_version = "full_version";
		// All three stores get the same id for each product, so changing a product id means
		// changing all three fields in its line.
		mgr.ios_all_content = mgr.gp_all_content = mgr.amazon_all_content = "all_content";
		mgr.ios_all_level = mgr.gp_all_level = mgr.amazon_all_level = "all_level";
		mgr.ios_no_ads = mgr.gp_no_ads = mgr.amazon_no_ads = "no_ads";
	}

	static void HomePage()
	{
		GlobalManager();
		// middle and left are looked up on the canvas declared in the same statement, so canvas
		// has to stay first in this list.
		Transform canvas = LevelParts.Canvas(), middle = canvas.Find("Middle_Anchor"), left = canvas.Find("Left_Anchor");
		var mgr = new GameObject("HomePageManager").Add<HomePageManager>();
		// The manager's GameObject also carries the CommUIButtonController, and btnStore's click
		// goes to that component.
		var comm = mgr.gameObject.Add<CommUIButtonController>();
		mgr.preLoadTextures = Build.Sprites("bg/homebg.jpg");
		mgr.privacyUrl = "https://example.invalid/privacy";
		// Passing a null parent leaves the background sprite at the scene root, outside the
		// Canvas.
		mgr.bg = Build.Sprite("bg", null);
		mgr.girl = new GameObject("girl").Add<Animator>();
		// These are world positions, not UI units: the girl sits 6 units left of the origin and
		// boy1 sits 6 units right of it.
		mgr.girl.transform.position = new Vector3(-6, 0);
		mgr.arm = new GameObject("arm").Add<Bones2D.Slot>().transform;
		// worldPositionStays is false, so the arm takes its place relative to the girl.
		mgr.arm.SetParent(mgr.girl.transform, false);
		mgr.boy1 = new GameObject("boy1").Add<Spine.Unity.SkeletonAnimation>();
		mgr.boy1.transform.position = new Vector3(6, 0);
		mgr.boy1.gameObject.Hidden();
		mgr.boy2 = new GameObject("boy2").Add<Spine.Unity.SkeletonAnimation>();
		mgr.boy2.gameObject.Hidden();

		// The Animator and LogoController are added while the logo is still active, and only then
		// is it hidden.
		var logo = Build.Image("logo", middle, 0, 600, 700, 400).gameObject;
		mgr.logoAnimator = logo.Add<Animator>();
		logo.Add<LogoController>();
		logo.Hidden();
		Button play = Build.Button("btnPlay", middle, mgr.OnClickPlay, 0, -500);
		Build.Node("particle", play.transform).Add<Particle2DUGUI>();
		// The manager keeps the button's Image rather than its Button.
		mgr.btnPlay = play.GetComponent<Image>();
		// Left_Anchor sits at the screen's left edge, so x 120 and 260 are measured inward from
		// that edge, and both buttons share y -1000.
		mgr.btnStore = (RectTransform)Build.Button("btnStore", left, comm.OnClickStore, 120, -1000).transform;
		mgr.btnRateus = (RectTransform)Build.Button("btnRateus", left, mgr.OnClickRateus, 260, -1000).transform;
		// Measured from the top-left corner, this places the button 100 in from the left and 80
		// down from the top.
		Build.Button("btnPrivacy", canvas.Find("Left_Top_Anchor"), mgr.OnClickPrivacy, 100, -80);
		// Shown again by the ChangeName popup (which opens beside it) once both names are saved.
		Build.Image("ButtonChangeName", canvas, 400, -800).gameObject.Hidden();
	}

	static void LoadingPage()
	{
		GlobalManager();
		Transform canvas = LevelParts.Canvas();
		var mgr = new GameObject("LoadingPageManager").Add<LoadingPageManager>();
		mgr.bg = Build.Sprite("bg", null);
		// Hidden returns the GameObject, which lets .transform be chained onto it; the whole
		// loading group starts inactive.
		mgr.loadingNode = Build.Node("loading", canvas.Find("Middle_Anchor")).Hidden().transform;
		mgr.logo = Build.Image("logo", mgr.loadingNode, 0, 200, 500, 300).gameObject.Add<Animator>();
		// The logo is hidden on its own as well, so showing it needs both it and loadingNode
		// active.
		mgr.logo.gameObject.Hidden();
		// A progress bar no script sets: bar slides along, probar is the fill, lights sweep over it.
		var pb = Build.Node("ProgressBar", mgr.loadingNode, 0, -500, 700, 60).Add<ProgressBar>();
		// In the 700-wide bar, lights at x 270 with width 80 reaches out to 310, which is still
		// inside the 350 half-width.
		pb.probar = (RectTransform)Build.Image("probar", pb.transform, 0, 0, 30, 40).transform;
		pb.bar = (RectTransform)Build.Image("bar", pb.transform, 0, 0, 60, 60).transform;
		pb.lights = (RectTransform)Build.Image("lights", pb.transform, 270, 0, 80, 60).transform;
	}

	static void StoryPage()
	{
		GlobalManager();
		Transform canvas = LevelParts.Canvas();
		var mgr = new GameObject("StoryPageManager").Add<StoryPageManager>();
		// Build.Text gives a 400 by 100 box at the centre of Middle_Anchor.
		mgr.text = Build.Text("text", canvas.Find("Middle_Anchor"));
		// Measured from the top-right corner, btnSkip sits 120 left and 120 down; the manager
		// keeps its Image.
		mgr.btnSkip = Build.Button("btnSkip", canvas.Find("Right_Top_Anchor"), mgr.OnClickSkip, -120, -120).GetComponent<Image>();
		mgr.btnSkip.gameObject.Hidden();
	}

	static void MapPage()
	{
		GlobalManager();
		Transform canvas = LevelParts.Canvas(), top = canvas.Find("Left_Top_Anchor"), right = canvas.Find("Right_Top_Anchor");
		var mgr = new GameObject("MapPageManager").Add<MapPageManager>();
		mgr.preLoadTextures = Build.Sprites("bg/mapbg.jpg");
		// The particle hangs straight off the Canvas rather than off any anchor.
		mgr.togetherParticle = Build.Particle("together", canvas);
		// On the Canvas itself, so hiding the anchors (screenshot) leaves its coroutines running.
		var ui = mgr.uiController = canvas.gameObject.Add<MapUIController>();
		// The same Canvas object now holds two components: MapUIController and
		// CommUIButtonController.
		var comm = canvas.gameObject.Add<CommUIButtonController>();
		ui.bg = Build.Sprite("bg", null);
		ui.btnHome = (RectTransform)Build.Button("btnHome", top, comm.OnClickHomeButton, 80, 100).transform;
		ui.btnMoregame = (RectTransform)Build.Image("btnMoregame", top, 220, 100).transform;
		ui.btnSound = Build.Image("btnSound", top, 360, 100).gameObject.Add<Toggle>();
		// The sound toggle starts off.
		ui.btnSound.isOn = false;
		// Relative to the left edge, x -100 puts this button's centre 100 units left of the screen
		// edge.
		ui.btnStore = (RectTransform)Build.Button("btnStore", canvas.Find("Left_Anchor"), comm.OnClickStore, -100, -600).transform;
		Button camera = Build.Button("btnCamera", right, null, -80, -100);
		// With no direct handler passed to Build.Button, this listener names comm's OnClickCamera
		// by string and gives it the Canvas as its argument.
		camera.onClick.AddPersistentListener(comm, "OnClickCamera", canvas);
		Build.Button("btnMap", right, comm.OnClickMapButton, -220, -100);

		ui.container = (RectTransform)Build.Node("container", canvas.Find("Middle_Anchor"), 0, 0, 1080, 1920).transform;
		ui.lv = new Image[6];
		ui.label = new Image[6];
		for (int i = 0; i < 6; i++)
		{
			// Levels alternate left and right and step down 260 each time: level 1 is at (-250,
			// 650), level 2 at (250, 390) and level 6 at (250, -650).
			float x = i % 2 == 0 ? -250 : 250, y = 650 - 260 * i;
			// The cover hides a locked level; its Button is off until the level opens.
			Button b = Build.Button("lv" + (i + 1), ui.container, null, x, y);
			// Each button stores its own index (0 to 5) as the listener argument, so the index is
			// never read from the shared loop variable.
			b.onClick.AddPersistentListener(ui, "OnClickLevel", i);
			b.enabled = false;
			ui.lv[i] = b.GetComponent<Image>();
			// Each label sits 110 below its level, so level 1's label is at y 540; it starts
			// disabled.
			ui.label[i] = Build.Image("label" + (i + 1), ui.container, x, y - 110, 200, 60);
			ui.label[i].enabled = false;
		}
		// The wipe animation lives inside the container, far below the level grid.
		ui.wipe = Build.Node("wipe", ui.container, 83, -1700).Add<Spine.Unity.SkeletonAnimation>();
	}
}

public static partial class Prefabs
{
	/// <summary>
	/// These values are read once, when Prefabs is first used, so every prefab built later uses
	/// that screen size.
	/// </summary>
	static readonly float screenW = Screen.width, screenH = Screen.height;

	static void RegisterFront()
	{
		// Register only records the builder; the lambda runs when the key is requested.
		Resources.Register("HUGS1005/GlobalLoading", () =>
		{
			// Overlay roots like this one are centred at half the screen size, while the popup
			// roots further down sit at (0, 0).
			GameObject root = Build.Node("GlobalLoading", null, screenW / 2, screenH / 2, screenW, screenH);
			root.Add<GlobalLoading>().mask = Build.Image("mask", root.transform, 0, 0, screenW, screenH);
			return root;
		});
		Resources.Register("HUGS1005/Black", () =>
		{
			Image img = Build.Image("Black", null, screenW / 2, screenH / 2, screenW, screenH);
			var black = img.gameObject.Add<GlobalBlackPopUp>();
			black.img = img;
			// The loading sprite is loaded each time the prefab is built, and its path keeps the
			// HUGS1005/ prefix.
			black.loadingSprite = Resources.Load<Sprite>("HUGS1005/comm/loading.png");
			return img.gameObject;
		});
		// One builder serves two keys, and only the object's name differs between them.
		Resources.Register("HUGS1005/BlockLayer2", () => Block("BlockLayer2"));
		Resources.Register("BlockLayer", () => Block("BlockLayer"));
		Resources.Register("HUGS1005/Loading3", Loading3Prefab);
		Resources.Register("HUGS1005/Loading2", Loading2Prefab);
		Resources.Register("HUGS1005/ConfirmPopUp", ConfirmPrefab);
		Resources.Register("GameTipAlertPop", GameTipPrefab);
		Resources.Register("HUGS1005/RateUsPopUp", RateUsPrefab);
		// Both store popups come from Store; the shop type decides which pictures and buttons it
		// gets.
		Resources.Register("HUGS1005/IapPopUp", () => Store("IapPopUp", IapPopUp.IapShopType.All));
		Resources.Register("HUGS1005/MiniIapPopup", () => Store("MiniIapPopup", IapPopUp.IapShopType.Full_Level));
		Resources.Register("HUGS1005/ScenLocked", SceneLockPrefab);
		Resources.Register("HUGS1005/ScreenShotPopUp", ScreenShotPrefab);
		Resources.Register("HUGS1005/ChangeName", ChangeNamePrefab);
		Resources.Register("HUGS1005/CheckList", CheckListPrefab);
		Resources.Register("HUGS1005/Present", PresentPrefab);
		// The guide and restart popups below share one shape: a single picture and one button,
		// built by Picture.
		Resources.Register("HUGS1005/GuidePopUp", () =>
		{
			var p = LevelParts.PopUp<GuidePopUp>("GuidePopUp", "bg/lv5guide.png");
			p.bg = Picture(p, "btnClose", p.OnClickClose);
			return p.gameObject;
		});
		Resources.Register("HUGS1005/GuidePopUp2", () =>
		{
			var p = LevelParts.PopUp<GuidePopUp2>("GuidePopUp2", "bg/popbg3.png");
			p.bg = Picture(p, "btnClose", p.OnClickClose);
			return p.gameObject;
		});
		Resources.Register("HUGS1005/RestartPopUp", () =>
		{
			var p = LevelParts.PopUp<RestartPopUp>("RestartPopUp", "bg/lv5restart.png");
			p.bg = Picture(p, "btnRestart", p.OnClickRestart);
			return p.gameObject;
		});
		Resources.Register("HUGS1005/RestartPopUp2", () =>
		{
			var p = LevelParts.PopUp<RestartPopUp2>("RestartPopUp2", "bg/popbg3.png");
			p.bg = Picture(p, "btnRestart", p.OnClickRestart);
			return p.gameObject;
		});
	}

	static GameObject Block(string name)
	{
		Image img = Build.Image(name, null, screenW / 2, screenH / 2, screenW, screenH);
		// The colour is clear, but the image keeps raycastTarget from its default, so under
		// Host.Hit a tap on it still reaches its handlers.
		img.color = Color.clear;
		img.gameObject.Add<BlockLayer>();
		return img.gameObject;
	}

	static GameObject Loading3Prefab()
	{
		GameObject root = Build.Node("Loading3", null, screenW / 2, screenH / 2, screenW, screenH);
		var l = root.Add<Loading3>();
		// The background is a child of the group's CanvasGroup, so the group's alpha applies to it
		// as well.
		l.group = Build.Node("group", root.transform, 0, 0, screenW, screenH).Add<CanvasGroup>();
		l.bg = Build.Image("bg", l.group.transform, 0, 0, screenW, screenH);
		return root;
	}

	static GameObject Loading2Prefab()
	{
		GameObject root = Build.Node("Loading2", null, screenW / 2, screenH / 2, screenW, screenH);
		var l = root.Add<Loading2>();
		l.group = Build.Node("group", root.transform, 0, 0, screenW, screenH).Add<CanvasGroup>();
		// The black background is not kept in any field.
		Build.Image("bg", l.group.transform, 0, 0, screenW, screenH).color = Color.black;
		// All five texts are 400 by 100 at the group's centre, so they overlap; only the title
		// starts with text.
		l.title = Build.Text("title", l.group.transform, "To be continued");
		l.text0 = Build.Text("text0", l.group.transform);
		l.text1 = Build.Text("text1", l.group.transform);
		l.text2 = Build.Text("text2", l.group.transform);
		l.text3 = Build.Text("text3", l.group.transform);
		l.text4 = Build.Text("text4", l.group.transform);
		return root;
	}

	static GameObject ConfirmPrefab()
	{
		GameObject root = Build.Node("ConfirmPopUp", null, 0, 0, screenW, screenH);
		var c = root.Add<ConfirmPopUpController>();
		c.mask = Build.Image("mask", root.transform, 0, 0, screenW, screenH);
		c.container = (RectTransform)Build.Image("container", root.transform, 0, 0, 800, 600).transform;
		// Each info image is built from a different picture name but all three share the spot (0,
		// 100), for example txtQuit is assigned to txtInfo1.
		c.txtInfo1 = Build.Image("txtQuit", c.container, 0, 100, 600, 150);
		c.txtInfo2 = Build.Image("txtHome", c.container, 0, 100, 600, 150);
		c.txtInfo3 = Build.Image("txtMap", c.container, 0, 100, 600, 150);
		// Yes and No sit 180 left and right of centre.
		Build.Button("btnYes", c.container, c.OnClickYES, -180, -180);
		Build.Button("btnNo", c.container, c.OnClickNO, 180, -180);
		return root;
	}

	static GameObject GameTipPrefab()
	{
		GameObject root = Build.Node("GameTipAlertPop", null, 0, 0, screenW, screenH);
		var t = root.Add<GameTipPopUpController>();
		t.mask = Build.Image("mask", root.transform, 0, 0, screenW, screenH);
		t.container = (RectTransform)Build.Image("container", root.transform, 0, 0, 800, 600).transform;
		t.word = Build.Text("word", t.container);
		Build.Button("btnClose", t.container, t.OnClickClose, 0, -200);
		return root;
	}

	static GameObject RateUsPrefab()
	{
		const string r = "comm/rate/";
		var p = LevelParts.PopUp<RateUsPopUp>("RateUsPopUp", r + "RateBg.png", r + "BtnRate.png", r + "BtnNotNow.png", r + "BtnWhy.png", r + "RateText1.png", r + "RateText2.png");
		// Two panels: the first asks (Why shows the second); Not now closes either.
		p.contain1 = (RectTransform)Build.Node("contain1", p.container, 0, 0, 800, 900).transform;
		p.contain2 = (RectTransform)Build.Node("contain2", p.container, 0, 0, 800, 900).transform;
		// Scale zero keeps the second panel active but invisible, and Host.Tree marks it "(scale
		// 0)".
		p.contain2.localScale = Vector3.zero;
		p.bg1 = Build.Image("bg", p.contain1, 0, 0, 800, 900);
		p.text1 = Build.Image("text", p.contain1, 0, 200, 600, 200);
		p.btnRateus1 = Build.Button("btnRate", p.contain1, p.OnClickRateUs, 0, -100).GetComponent<Image>();
		p.btnWhy = Build.Button("btnWhy", p.contain1, p.OnPopUpSecond, 0, -250).GetComponent<Image>();
		p.bg2 = Build.Image("bg", p.contain2, 0, 0, 800, 900);
		p.text2 = Build.Image("text", p.contain2, 0, 200, 600, 200);
		p.btnRateus2 = Build.Button("btnRate", p.contain2, p.OnClickRateUs, 0, -100).GetComponent<Image>();
		// Not now hangs on the container, outside both panels, so it stays visible whichever panel
		// shows.
		p.btnNotNow = Build.Button("btnNotNow", p.container, p.Close, 0, -400).GetComponent<Image>();
		return p.gameObject;
	}

	/// <summary>The store: the full one (All) or the small one a scene lock opens.</summary>
	static GameObject Store(string name, IapPopUp.IapShopType type)
	{
		const string s = "comm/store/";
		// For Full_Level the picks below become MiniBg, MiniTitle, BtnStore and BtnVideo; for All
		// they are StoreBg, StoreTitle, BtnNoads and BtnRestore.
		bool all = type == IapPopUp.IapShopType.All;
		var p = LevelParts.PopUp<IapPopUp>(name, s + "Store499.png", s + "StoreDiscount.png", s + "StoreStar.png", s + "BtnFullversion.png", s + "BtnClose.png",
			s + (all ? "StoreBg.png" : "MiniBg.png"), s + (all ? "StoreTitle.png" : "MiniTitle.png"), s + "BtnLevels.png", s + "BtnDecoration.png",
			s + (all ? "BtnNoads.png" : "BtnStore.png"), s + (all ? "BtnRestore.png" : "BtnVideo.png"));
		p.shopType = type;
		Transform box = p.container;
		p.bg = Build.Image("bg", box, 0, 0, 900, 1300);
		p.title = Build.Image("title", box, 0, 550, 600, 150);
		p.btnFullVersion = Build.Button("btnFullVersion", box, p.OnClickGetFullVersion, 0, 300);
		// These three pictures are children of the full-version button, so their positions are
		// measured from it.
		p.store499 = Build.Image("store499", p.btnFullVersion.transform, 150, 0);
		p.discount = Build.Image("discount", p.btnFullVersion.transform, -150, 40);
		p.star = Build.Image("star", p.btnFullVersion.transform, 200, 40);
		p.btnAllLevel = Build.Button("btnAllLevel", box, p.OnClickGetAllLevel, -200, 50);
		p.btnDecoration = Build.Button("btnDecoration", box, p.OnClickGetAllContent, 200, 50);
		// Only one pair of buttons is built for each type; the other pair's fields stay
		// unassigned.
		if (all)
		{
			p.btnNoAds = Build.Button("btnNoAds", box, p.OnClickGetNoAds, 0, -200);
			p.btnRestore = Build.Button("btnRestore", box, p.OnClickRestore, 0, -450);
		}
		else
		{
			p.btnVideo = Build.Button("btnVideo", box, p.OnClickVideo, -200, -250);
			p.btnStore = Build.Button("btnStore", box, p.OnClickStore, 200, -250);
		}
		// Close sits near the top-right corner of the 900 by 1300 background, whose half sizes are
		// 450 and 650.
		p.btnClose = Build.Button("btnClose", box, p.Close, 380, 580);
		return p.gameObject;
	}

	static GameObject SceneLockPrefab()
	{
		GameObject root = Build.Node("ScenLocked", null, 0, 0, screenW, screenH);
		var s = root.Add<ScenLockedController>();
		s.mask = Build.Image("mask", root.transform, 0, 0, screenW, screenH);
		// The controller keeps only the lock button's Transform.
		s.lockBtn = Build.Button("btnLock", root.transform, s.OnClickLock, 0, 0).transform;
		Build.Button("btnMap", root.transform, s.OnClickMap, -440, 860);
		return root;
	}

	static GameObject ScreenShotPrefab()
	{
		GameObject root = Build.Node("ScreenShotPopUp", null, 0, 0, screenW, screenH);
		var s = root.Add<ScreenShotPopUP>();
		s.mask = Build.Image("mask", root.transform, 0, 0, screenW, screenH);
		s.container = Build.Node("container", root.transform, 0, 0, 900, 1400).transform;
		// The picture is a RawImage, 800 by 1100, raised 100 inside the 900 by 1400 container.
		s.pic = Build.Node("pic", s.container, 0, 100, 800, 1100).Add<RawImage>();
		Build.Button("btnDownload", s.container, s.OnClickDownload, -200, -600);
		Build.Button("btnClose", s.container, s.OnClickClose, 200, -600);
		return root;
	}

	static GameObject ChangeNamePrefab()
	{
		var p = LevelParts.PopUp<ChangeName>("ChangeName", "bg/namebg.png");
		p.bg = Build.Image("bg", p.container, 0, 0, 800, 700);
		// Both name fields are InputFields on Image objects, with the boy's field 150 above the
		// girl's.
		p.boyName = Build.Image("boyName", p.container, 0, 100, 500, 100).gameObject.Add<InputField>();
		p.girlName = Build.Image("girlName", p.container, 0, -50, 500, 100).gameObject.Add<InputField>();
		Build.Button("btnConfirm", p.container, p.OnClickConfirm, 0, -250);
		return p.gameObject;
	}

	static GameObject CheckListPrefab()
	{
		// The book background is added to the preload list by the popup itself.
		var p = LevelParts.PopUp<CheckListPopup>("CheckList");
		p.bg = Build.Image("bg", p.container, 0, 0, 900, 1100);
		// The five steps run in one column at x 250, spaced 150 apart from y 300 down to -300.
		p.step1 = Build.Image("step1", p.container, 250, 300);
		p.step2 = Build.Image("step2", p.container, 250, 150);
		p.step3 = Build.Image("step3", p.container, 250, 0);
		p.step4 = Build.Image("step4", p.container, 250, -150);
		p.step5 = Build.Image("step5", p.container, 250, -300);
		Build.Button("btnClose", p.container, p.Close, 400, 500);
		return p.gameObject;
	}

	static GameObject PresentPrefab()
	{
		const string b = "comm/box/";
		// The popup preloads eight box sprites.
		var p = LevelParts.PopUp<PresentPopupController>("Present", b + "bg.png", b + "choose.png", b + "box1_2.png", b + "box2_2.png", b + "box3_2.png", b + "box1_1.png", b + "box2_1.png", b + "box3_1.png");
		// The opening animation ends by enabling the boxes (its event), here once the popup shows.
		p.gameObject.Add<Animator>().enabled = false;
		p.onShowEvent.AddPersistentListener(p, "OnAnimComplete");
		p.bg = Build.Image("bg", p.container, 0, 0, 900, 1100);
		p.title = Build.Image("title", p.container, 0, 450, 600, 150);
		Image[] boxes = new Image[3];
		for (int i = 0; i < 3; i++)
		{
			// The opened picture is read by the box's name, so the boxes are named box1..box3.
			Button box = Build.Button("box" + (i + 1), p.container, null, -300 + 300 * i, 0);
			// Each box passes its own Image to OnClickBox.
			box.onClick.AddPersistentListener(p, "OnClickBox", box.GetComponent<Image>());
			box.interactable = false;
			boxes[i] = box.GetComponent<Image>();
		}
		p.box1 = boxes[0];
		p.box2 = boxes[1];
		p.box3 = boxes[2];
		p.reward = Build.Image("reward", p.container, 0, 0, 200, 200);
		// The reward image exists from the start but is fully transparent.
		p.reward.color = Color.clear;
		p.paticle = Build.Particle("paticle", p.container);
		p.datas = new[]
		{
			new PresentPopupController.Data { lv = "6", id = "Level6_list0_btn2", img = "Level6_list0_btn2" },
			new PresentPopupController.Data { lv = "6", id = "Level6_list1_btn2", img = "Level6_list1_btn2" },
			new PresentPopupController.Data { lv = "6", id = "Level6_list2_btn2", img = "Level6_list2_btn2" },
		};
		return p.gameObject;
	}

	/// <summary>The picture of a guide or restart popup, and the button under it that closes (or restarts) it.</summary>
	static Image Picture(BasePopUp p, string button, UnityAction onClick)
	{
		// The button is built after the picture, so it is the later sibling and UGUI draws it on
		// top.
		Image bg = Build.Image("bg", p.container, 0, 0, 900, 1200);
		Build.Button(button, p.container, onClick, 0, -500);
		return bg;
	}
}
