using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Parts every level scene shares. Positions are screen units from the parent's centre; the Canvas
/// from Canvas() has its side and top anchors at the screen's edges, as in the game.
/// </summary>
public static class LevelParts
{
	/// <summary>Sets a script's field by name, as the inspector does for fields every level's scripts share.</summary>
	static void Set(object script, string field, object value)
	{
		script.GetType().GetField(field).SetValue(script, value);
	}

	static T Child<T>(Component parent, string name) where T : Component
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go.Add<T>();
	}

	/// <summary>A level's page LevelNPage: its manager P, with children UI, View and Story holding the controllers set on its fields, the preload list (paths without "HUGS1005/") and the particles.</summary>
	public static void Page<P, U, V, S>(Transform canvas, out P page, out U ui, out V view, out S story, params string[] preload)
		where P : GamePageManager where U : Component where V : Component where S : Component
	{
		page = new GameObject(typeof(P).Name.Replace("Manager", "")).Add<P>();
		ui = Child<U>(page, "UI");
		view = Child<V>(page, "View");
		story = Child<S>(page, "Story");
		Set(page, "uiController", ui);
		Set(page, "viewController", view);
		Set(page, "storyController", story);
		page.preLoadTextures = Build.Sprites(preload);
		Particles(canvas, page);
	}

	/// <summary>The root Canvas (Build.Canvas) with Left_Anchor at the left edge and the top anchors at the top corners.</summary>
	public static Transform Canvas()
	{
		Transform canvas = Build.Canvas();
		canvas.Find("Left_Anchor").localPosition = new Vector3(-Screen.width / 2f, 0);
		canvas.Find("Left_Top_Anchor").localPosition = new Vector3(-Screen.width / 2f, Screen.height / 2f);
		canvas.Find("Right_Top_Anchor").localPosition = new Vector3(Screen.width / 2f, Screen.height / 2f);
		return canvas;
	}

	/// <summary>The talk bubble TalkUI/talk (hidden) with its Text talk/text; a tap on the bubble calls onSkip.</summary>
	public static RectTransform Talk(Transform canvas, UnityAction onSkip, out Text text)
	{
		Button bubble = Build.Button("talk", canvas.Find("TalkUI"), onSkip, 0, -600);
		((RectTransform)bubble.transform).sizeDelta = new Vector2(900, 300);
		text = Build.Text("text", bubble.transform);
		bubble.gameObject.Hidden();
		return (RectTransform)bubble.transform;
	}

	/// <summary>Left_Top_Anchor/btnMap and Right_Top_Anchor/btnPhoto (through a CommUIButtonController on the Canvas), Right_Top_Anchor/btnMoregame, and the hidden Middle_Anchor/btnNext calling onNext, set on the UI controller's fields of those names.</summary>
	public static void CornerButtons(Transform canvas, Component ui, UnityAction onNext)
	{
		var comm = canvas.gameObject.Add<CommUIButtonController>();
		Set(ui, "btnMap", Build.Button("btnMap", canvas.Find("Left_Top_Anchor"), comm.OnClickMapButton, 80, 100).transform);
		Button photo = Build.Button("btnPhoto", canvas.Find("Right_Top_Anchor"), null, -80, 100);
		photo.onClick.AddPersistentListener(comm, "OnClickCamera", canvas);
		Set(ui, "btnPhoto", photo.transform);
		Set(ui, "btnMoregame", Build.Image("btnMoregame", canvas.Find("Right_Top_Anchor"), -200, 100).transform);
		Set(ui, "btnNext", Build.Button("btnNext", canvas.Find("Middle_Anchor"), onNext, 400, -800).gameObject.Hidden().transform);
	}

	/// <summary>The four particles GamePageManager plays, at Canvas/particles/NAME, set on the page.</summary>
	public static void Particles(Transform canvas, GamePageManager page)
	{
		Transform group = Build.Node("particles", canvas).transform;
		page.quanpingParticle = Build.Particle("quanping", group);
		page.quanpingsmallParticle = Build.Particle("quanpingsmall", group);
		page.togetherParticle = Build.Particle("together", group);
		page.levelfinishParticle = Build.Particle("levelfinish", group);
	}

	/// <summary>A tool bar Left_Anchor/NAME, parked off the left edge, with its plain background as child 0.</summary>
	public static RectTransform Bar(Transform canvas, string name = "firstBar")
	{
		var bar = (RectTransform)Build.Node(name, canvas.Find("Left_Anchor"), -90, 0, 150, 1400).transform;
		Build.Image("bg", bar, 0, 0, 150, 1400);
		return bar;
	}

	/// <summary>A tool PARENT/NAME: UGUIDrag + CollisionTriggerTool, dragging its picture NAME/icon, dropping on targets.</summary>
	public static CollisionTriggerTool Tool(Transform parent, string name, float x, float y, params RectTransform[] targets)
	{
		GameObject go = Build.Node(name, parent, x, y);
		var drag = go.Add<UGUIDrag>();
		drag.dragTarget = (RectTransform)Build.Image("icon", go.transform).transform;
		var tool = go.Add<CollisionTriggerTool>();
		tool.drager = drag;
		tool.colliders = targets;
		return tool;
	}

	/// <summary>A drop target PARENT/NAME: a plain rectangle.</summary>
	public static RectTransform Target(Transform parent, string name, float x, float y, float w = 200, float h = 200)
	{
		return (RectTransform)Build.Node(name, parent, x, y, w, h).transform;
	}

	/// <summary>The tool progress bar Canvas/process (hidden).</summary>
	public static Scrollbar Process(Transform canvas)
	{
		Scrollbar bar = Build.Node("process", canvas, 0, 700, 600, 40).Add<Scrollbar>();
		bar.size = 0;
		bar.gameObject.Hidden();
		return bar;
	}

	/// <summary>A hand hint PARENT/handTip (hidden) with its picture handTip/hand.</summary>
	public static RectTransform HandTip(Transform parent)
	{
		GameObject tip = Build.Node("handTip", parent);
		Build.Image("hand", tip.transform);
		return (RectTransform)tip.Hidden().transform;
	}

	/// <summary>The step ticks Right_Top_Anchor/yes/yes1..N, hidden until their step is done.</summary>
	public static Transform[] Ticks(Transform canvas, int count)
	{
		Transform group = Build.Node("yes", canvas.Find("Right_Top_Anchor"), -80, -300).transform;
		var ticks = new Transform[count];
		for (int i = 0; i < count; i++) ticks[i] = Build.Image("yes" + (i + 1), group, 0, -110 * i).gameObject.Hidden().transform;
		return ticks;
	}

	/// <summary>A popup root NAME holding a T with its mask and NAME/container; preload lists the popup's own sprites (paths without "HUGS1005/").</summary>
	public static T PopUp<T>(string name, params string[] preload) where T : BasePopUp
	{
		GameObject root = Build.Node(name, null, 0, 0, Screen.width, Screen.height);
		var popup = root.Add<T>();
		popup.mask = Build.Image("mask", root.transform, 0, 0, Screen.width, Screen.height);
		popup.container = (RectTransform)Build.Node("container", root.transform, 0, 0, Screen.width, Screen.height).transform;
		popup.preLoadTextures = Build.Sprites(preload);
		return popup;
	}
}
