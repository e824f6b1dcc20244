using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The catch game: behind the scene lock, the story, then tilt the boy under the notes and catch the partner.</summary>
	static void Level3()
	{
		Transform canvas = LevelParts.Canvas();
		Level3PageManager page;
		Level3PageUIController ui;
		Level3PageViewController view;
		Level3PageStoryController story;
		LevelParts.Page(canvas, out page, out ui, out view, out story, "bg/lv3title.png", "bg/minigamebg.jpg", "comm/win.png");

		// The room, the win picture and the two speakers are world objects behind the Canvas.
		view.bg = Build.Sprite("bg", null);
		view.win = Build.Sprite("win", null);
		view.win.gameObject.Hidden();
		story.girl = new GameObject("girl").Add<Animator>();
		story.boy = new GameObject("boy").Add<Animator>();
		story.boy.transform.position = new Vector3(-3, 0);
		Text text;
		story.talkUI = LevelParts.Talk(canvas, story.OnClickSkip, out text);
		story.text = text;
		story.arrow1 = Arrow("arrow1", story.talkUI, -300);
		story.arrow2 = Arrow("arrow2", story.talkUI, 300);

		LevelParts.CornerButtons(canvas, ui, ui.OnClickNext);

		Transform middle = canvas.Find("Middle_Anchor");
		ui.title = Build.Image("title", middle, 0, 800, 600, 150);
		ui.title.gameObject.Hidden();
		// The game layer: the notes fall in noteLayer, which shares the boy's and the partner's space.
		var game = (RectTransform)Build.Node("gameLayer", middle, 0, 0, Screen.width, Screen.height).Hidden().transform;
		ui.gameLayer = game;
		ui.score = Build.Text("score", game, "0");
		ui.score.rectTransform.anchoredPosition = new Vector2(250, 650);
		Transform bar = Build.Image("progress", game, 0, 650, 320, 55).transform;
		ui.progressmask = (RectTransform)Build.Image("progressmask", bar, 0, 0, 0, 55).transform;
		ui.noteLayer = (RectTransform)Build.Node("noteLayer", game, 0, 0, Screen.width, Screen.height).transform;
		ui.boy = Build.Image("boy", game, 0, -500, 200, 300).gameObject.Hidden().transform;
		ui.girl = Build.Image("girl", game, 0, -308, 150, 300).gameObject.Hidden().Add<Animator>();
		ui.note1 = Resources.Load<GameObject>("Level3/note1");
		ui.note2 = Resources.Load<GameObject>("Level3/note2");
		ui.btnStart = (RectTransform)Build.Button("btnStart", game, ui.OnClickStart, 0, 0).transform;
		ui.btnGuide = (RectTransform)Build.Button("btnGuide", game, ui.HowToPlay, 0, -200).transform;
		ui.bgMusic2 = Resources.Load<AudioClip>("HUGS1005/Music/minigame");
	}

	/// <summary>The dance game: behind the scene lock, the story, then tap the circles and drag the piece along the beam.</summary>
	static void Level5()
	{
		Transform canvas = LevelParts.Canvas();
		Level5PageManager page;
		Level5PageUIController ui;
		Level5PageViewController view;
		Level5PageStoryController story;
		LevelParts.Page(canvas, out page, out ui, out view, out story, "bg/minigamebg.jpg", "comm/win.png");

		view.bg = Build.Sprite("bg", null);
		view.win = Build.Sprite("win", null);
		view.win.gameObject.Hidden();
		story.girl = new GameObject("girl").Add<Animator>();
		story.boy = new GameObject("boy").Add<Animator>();
		story.boy.transform.position = new Vector3(-3, 0);
		// The boy's cap, put on after the dance.
		story.slots = new GameObject("slots").transform;
		story.slots.SetParent(story.boy.transform, false);
		Transform hat = new GameObject("re_hat").transform;
		hat.SetParent(story.slots, false);
		Build.Sprite("re_hat", hat).gameObject.Hidden();
		// The dancing boy waits off stage until the game.
		story.boyDance = new GameObject("boyDance").Add<Animator>();
		story.boyDance.transform.position = new Vector3(20, 0);
		ui.arm1 = new GameObject("arm1").transform;
		ui.arm1.SetParent(story.boyDance.transform, false);

		// Only the skip button on the bubble skips, so hiding it keeps a two-part line whole.
		story.text = Talk(canvas, out story.talkUI, out story.btnSkip, out story.arrow1, out story.arrow2, story.OnClickSkip);

		LevelParts.CornerButtons(canvas, ui, ui.OnClickNext);
		ui.process = LevelParts.Process(canvas);

		var game = (RectTransform)Build.Node("gameLayer", canvas.Find("Middle_Anchor"), 0, 0, Screen.width, Screen.height).Hidden().transform;
		ui.gameLayer = game;
		ui.score = Build.Text("score", game, "0");
		ui.score.rectTransform.anchoredPosition = new Vector2(250, 650);
		ui.btnStart = (RectTransform)Build.Button("btnStart", game, ui.OnClickStart, 0, 0).transform;
		ui.btnGuide = (RectTransform)Build.Button("btnGuide", game, ui.HowToPlay, 0, -200).transform;
		// The beam reaches from the target back to the piece: its right end sits on the target.
		ui.ani = (RectTransform)Build.Image("ani", game, 0, 0, 4, 40).transform;
		ui.ani.pivot = new Vector2(1, 0.5f);
		ui.ani.localScale = new Vector3(1, 0, 1);
		ui.dragCollider = (RectTransform)Build.Image("dragCollider", game, 150, 0, 150, 150).transform;
		ui.dragCollider.localScale = Vector3.zero;
		ui.btnDrag = (RectTransform)Build.Image("btnDrag", game, -150, 0).transform;
		ui.btnDrag.localScale = Vector3.zero;
		var drag = ui.btnDrag.gameObject.Add<UGUIDrag>();
		drag.dragTarget = ui.btnDrag;
		drag.onBeginDrag.AddListener(ui.DraggingBegin);
		drag.onEndDrag.AddListener(ui.DraggingEnd);
		var tool = ui.btnDrag.gameObject.Add<CollisionTriggerTool>();
		tool.drager = drag;
		tool.colliders = new[] { ui.dragCollider };
		tool.onHover.AddListener(ui.OnHoverDrag);
		// Five tap targets, each with its shrinking circle; a tap passes the button itself.
		ui.btnTap = new RectTransform[5];
		for (int i = 0; i < 5; i++)
		{
			Button b = Build.Button("btnTap" + i, game, null, 0, 0);
			b.onClick.AddPersistentListener(ui, "OnBtnTap", b.transform);
			Build.Image("circle", b.transform, 0, 0, 200, 200);
			ui.btnTap[i] = (RectTransform)b.transform;
			ui.btnTap[i].localScale = Vector3.zero;
		}
		ui.bgMusic2 = Resources.Load<AudioClip>("HUGS1005/Music/minigame");
	}

	/// <summary>A hidden arrow on the talk bubble pointing at a speaker.</summary>
	static RectTransform Arrow(string name, Transform talk, float x)
	{
		return (RectTransform)Build.Image(name, talk, x, -180, 60, 60).gameObject.Hidden().transform;
	}
}

public static partial class Prefabs
{
	static void RegisterLevels35()
	{
		// The two note prefabs the level 3 UI controller points at (no script loads them by path).
		Resources.Register("Level3/note1", () => Build.Sprite("note1", null).gameObject);
		Resources.Register("Level3/note2", () => Build.Sprite("note2", null).gameObject);
	}
}
