using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>The talk bubble with its own skip button (a line may hide it) and the two arrows.</summary>
	static Text Talk(Transform canvas, out RectTransform talkUI, out Transform btnSkip, out RectTransform arrow1, out RectTransform arrow2, UnityEngine.Events.UnityAction onSkip)
	{
		Text text;
		talkUI = LevelParts.Talk(canvas, null, out text);
		btnSkip = Build.Button("btnSkip", talkUI, onSkip, 0, 0).transform;
		((RectTransform)btnSkip).sizeDelta = talkUI.sizeDelta;
		arrow1 = Arrow("arrow1", talkUI, -300);
		arrow2 = Arrow("arrow2", talkUI, 300);
		return text;
	}

	/// <summary>Alex's dress-up: behind the scene lock, the story, then clothes, trousers, deodorant, shoes and cap.</summary>
	static void Level4()
	{
		Transform canvas = LevelParts.Canvas();
		Level4PageManager page;
		Level4PageUIController ui;
		Level4PageViewController view;
		Level4PageStoryController story;
		LevelParts.Page(canvas, out page, out ui, out view, out story, "bg/homebg.jpg", "bg/boyfittingroombg.jpg");

		// The home and the fitting room, Chloe and Alex are world objects behind the Canvas.
		view.bg = Build.Sprite("bg", null);
		view.bg2 = Build.Sprite("bg2", null);
		view.bg2.enabled = false;
		story.girl = new GameObject("girl").Add<Animator>();
		story.boy = new GameObject("boy").Add<Animator>();
		story.boy.transform.position = new Vector3(-3, 0);
		story.mat = new Material();
		// Alex's slots: his own picture shown, the new outfit's (named as the slot) hidden.
		Transform slots = new GameObject("slots").transform;
		slots.SetParent(story.boy.transform, false);
		story.slots = slots;
		string[,] outfit = { { "re_top", "re_w_body" }, { "re_hand1", "re_w1" }, { "re_hand2", "re_w2" }, { "re_hand1_1", "re_w1_1" },
			{ "re_hand2_1", "re_w2_1" }, { "re_leg", "re_w_leg" }, { "re_leg1", "re_w_leg1" }, { "re_leg2", "re_w_leg2" },
			{ "re_leg1_1", "re_w_leg1_1" }, { "re_leg2_1", "re_w_leg2_1" }, { "re_shose1", "re_shose1_1" }, { "re_shose2", "re_shose2_1" } };
		for (int i = 0; i < outfit.GetLength(0); i++) Slot(slots, outfit[i, 0], new[] { outfit[i, 1] }, outfit[i, 0]);
		Slot(slots, "re_hat", new string[0], "re_hat");
		Slot(slots, "re_hair", new[] { "re_hair" });

		story.text = Talk(canvas, out story.talkUI, out story.btnSkip, out story.arrow1, out story.arrow2, story.OnClickSkip);
		LevelParts.CornerButtons(canvas, ui, ui.OnClickNext);
		ui.handTip = LevelParts.HandTip(canvas.Find("HandUITipX"));
		ui.process = LevelParts.Process(canvas);
		view.yes = LevelParts.Ticks(canvas, 5);

		// Where the tools are dropped on Alex; the two odours (shown once the dress-up starts) each
		// hold the two points the deodorant scrubs between.
		Transform model = Build.Node("model", canvas.Find("Middle_Anchor"), 100, 0, 600, 1800).transform;
		RectTransform head = LevelParts.Target(model, "head", 0, 600);
		RectTransform body = LevelParts.Target(model, "body", 0, 100, 300, 300);
		RectTransform legs = LevelParts.Target(model, "legs", 0, -300, 200, 300);
		RectTransform feet = LevelParts.Target(model, "feet", 0, -650);
		view.odorL = Odor(model, "odorL", -220);
		view.odorR = Odor(model, "odorR", 220);

		RectTransform bar = LevelParts.Bar(canvas);
		ui.firstBar = bar;
		LevelParts.Tool(bar, "Tool1", 0, 500, body).onHover.AddListener(view.OnHoverClothes);
		LevelParts.Tool(bar, "Tool2", 0, 300, legs).onHover.AddListener(view.OnHoverTrousers);
		LevelParts.Tool(bar, "Tool3", 0, 100, body).onHover.AddListener(view.OnHoverDeo);
		LevelParts.Tool(bar, "Tool4", 0, -100, feet).onHover.AddListener(view.OnHoverShoes);
		LevelParts.Tool(bar, "Tool5", 0, -300, head).onHover.AddListener(view.OnHoverCap);
		CollisionTriggerTool deo = LevelParts.Tool(bar, "Tool6", 0, 100, (RectTransform)view.odorL.transform, (RectTransform)view.odorR.transform);
		deo.onHover.AddListener(view.OnHoverOdor);
		deo.gameObject.Hidden();
	}

	/// <summary>An odour MODEL/NAME (not drawn until enabled) with its scrub points p1 and p2.</summary>
	static SpriteRenderer Odor(Transform model, string name, float x)
	{
		GameObject odor = Build.Node(name, model, x, 250, 120, 120);
		Build.Node("p1", odor.transform, 0, 0, 10, 10);
		Build.Node("p2", odor.transform, 30, -30, 10, 10);
		var sr = odor.Add<SpriteRenderer>();
		sr.enabled = false;
		return sr;
	}

	/// <summary>The bar date: behind the scene lock, the phone call, the cocktail at the bar, the second call and the ending.</summary>
	static void Level6()
	{
		Transform canvas = LevelParts.Canvas();
		Level6PageManager page;
		Level6PageUIController ui;
		Level6PageViewController view;
		Level6PageStoryController story;
		LevelParts.Page(canvas, out page, out ui, out view, out story, "Lv6/phone/girlroom.png", "Lv6/phone/manroom.png", "Lv6/phone/line.png", "Lv6/phone/frame.png");

		// The phone call: the two rooms split by a line, in a frame.
		story.phone = new GameObject("phone").transform;
		story.girlRoom = Build.Sprite("girlRoom", story.phone);
		story.manRoom = Build.Sprite("manRoom", story.phone);
		story.line = Build.Sprite("line", story.phone);
		story.frame = Build.Sprite("frame", story.phone);
		// The bar with its crowd, and the counter of the cocktail task.
		view.bg = Build.Sprite("bg", null);
		view.bar = Build.Sprite("bar", view.bg.transform);
		view.crowd = Build.Sprite("crowd", view.bg.transform);
		view.bg.gameObject.Hidden();
		view.bg2 = Build.Sprite("bg2", null);
		view.bg2.gameObject.Hidden();
		story.girl = new GameObject("girl").Add<Animator>();
		Transform girlSlots = new GameObject("slots").transform;
		girlSlots.SetParent(story.girl.transform, false);
		Build.Sprite("phone21", girlSlots).gameObject.Hidden();
		story.boy = new GameObject("boy").Add<Animator>();
		story.boy.transform.position = new Vector3(-3, 0);
		story.slots = new GameObject("slots").transform;
		story.slots.SetParent(story.boy.transform, false);
		Slot(story.slots, "re_hat", new string[0], "re_hat");
		story.mat = new Material();
		story.bgMusic2 = Resources.Load<AudioClip>("HUGS1005/Music/bar");

		story.text = Talk(canvas, out story.talkUI, out story.btnSkip, out story.arrow1, out story.arrow2, story.OnClickSkip);
		// The black cover faded in and out while the scene moves to the bar.
		story.block = Build.Image("block", canvas, 0, 0, Screen.width, Screen.height);
		story.block.color = new Color(0, 0, 0, 0);

		LevelParts.CornerButtons(canvas, ui, ui.OnClickNext);
		ui.handTip = LevelParts.HandTip(canvas.Find("HandUITipX"));
		ui.process = LevelParts.Process(canvas);
		view.yes = LevelParts.Ticks(canvas, 5);

		// The counter: the shaker bottle, and the glass every tool is dropped on, with the points
		// the tools move to (p0 vodka, p1 juice and decoration, p2 ice and cover, p3 the cover's rest).
		Transform model = Build.Node("model", canvas.Find("Middle_Anchor"), 100, 0, 600, 1800).Hidden().transform;
		view.model = model;
		view.bottle = Build.Image("bottle", model, 0, -200, 250, 400).transform;
		RectTransform glass = LevelParts.Target(model, "glass", 0, -200, 300, 400);
		Build.Node("p0", glass, 0, 350, 10, 10);
		Build.Node("p1", glass, 0, 250, 10, 10);
		Build.Node("p2", glass, 0, 150, 10, 10);
		Build.Node("p3", glass, 0, 200, 10, 10);
		view.cover = Build.Image("cover", model, 0, 300, 250, 100).gameObject.Hidden().transform;
		view.shaker = Build.Image("shaker", model, 0, 200, 200, 300).gameObject.Hidden().transform;
		view.vodka = Build.Sprite("vodka", model);
		view.vodka_drop1 = Build.Sprite("vodka_drop1", view.vodka.transform);
		view.vodka_drop2 = Build.Sprite("vodka_drop2", view.vodka.transform);
		view.vodka_drop3 = Build.Sprite("vodka_drop3", view.vodka.transform);
		view.vodka.gameObject.Hidden();
		view.juice = Build.Sprite("juice", model);
		view.juice.enabled = false;
		view.juice.gameObject.Add<Animator>().enabled = false;
		view.juice_drop1 = Build.Sprite("juice_drop1", view.juice.transform);
		view.juice_drop2 = Build.Sprite("juice_drop2", view.juice.transform);
		view.juice_drop3 = Build.Sprite("juice_drop3", view.juice.transform);
		view.cup = Build.Sprite("cup", model);
		view.cup.enabled = false;
		view.drinks = Build.Sprite("drinks", model);
		view.drinks.color = new Color(1, 1, 1, 0);
		view.drink_drop1 = Build.Sprite("drink_drop1", view.drinks.transform);
		view.drink_drop2 = Build.Sprite("drink_drop2", view.drinks.transform);
		view.drink_drop3 = Build.Sprite("drink_drop3", view.drinks.transform);
		// One decoration place per cup.
		view.decration = Build.Node("decration", model, 0, 0).Hidden().transform;
		for (int i = 1; i <= 6; i++) Build.Sprite(i.ToString(), view.decration);
		// The shaker, shown once the cover is on, is shaken in the air above the counter.
		RectTransform air = LevelParts.Target(model, "air", 0, 400, 600, 400);
		CollisionTriggerTool shake = LevelParts.Tool(model, "Toolshaker", 250, -200, air);
		shake.onHover.AddListener(view.OnHoverShaker);
		shake.drager.onBeginDrag.AddPersistentListener(ui, "ToolProcessStart", 1);
		shake.drager.onEndDrag.AddListener(ui.ToolProcessEnd);
		view.Toolshaker = (RectTransform)shake.gameObject.Hidden().transform;

		// The first bar: a tool's picture is its Image child; a greyed tool waits for its step.
		RectTransform bar = LevelParts.Bar(canvas);
		ui.firstBar = bar;
		BarTool(bar, "Tool1", 500, glass, view.OnHoverVodka, true, false);
		BarTool(bar, "Tool2", 500, glass, view.OnHoverJuice, false, false);
		BarTool(bar, "Tool3", 250, glass, view.OnHoverIce, true, true);
		BarTool(bar, "Tool4", 250, glass, view.OnHoverIce, false, false);
		BarTool(bar, "Tool5", 0, glass, view.OnHoverCover, true, true);
		BarTool(bar, "Tool6", -250, glass, view.OnHoverCup, true, true);
		BarTool(bar, "Tool7", -250, glass, view.OnHoverDrinks, false, false);
		BarTool(bar, "Tool8", -500, glass, view.OnHoverDecration, true, true);

		// The second bar: a type tab per list, the scrolling list of eight items (each with its
		// select mark; the even ones paid), the scroll buttons and OK to go back.
		RectTransform second = LevelParts.Bar(canvas, "secondBar");
		ui.secondBar = second;
		string[] types = { "juice", "cup", "decration" };
		for (int t = 0; t < types.Length; t++)
			Build.Button(types[t], second, null, 0, 750 - 110 * t).onClick.AddPersistentListener(view, "OnRefreshButton", t);
		// The list and its content hang from their top edges: the content at y 0 shows the top.
		var viewport = (RectTransform)Build.Node("list", second, 0, 450, 150, 1000).transform;
		viewport.pivot = new Vector2(0.5f, 1);
		ScrollRect list = viewport.gameObject.Add<ScrollRect>();
		list.viewport = viewport;
		list.horizontal = false;
		var content = (RectTransform)Build.Node("content", viewport, 0, 0, 150, 1600).transform;
		content.pivot = viewport.pivot;
		list.content = content;
		ui.content = content;
		view.makeupButton = new Button[8];
		for (int i = 1; i <= 8; i++)
		{
			Transform item = Build.Node("item" + i, content, 0, -100 - 200 * (i - 1), 150, 200).transform;
			Button b = Build.Button("btn", item, null, 0, 0);
			b.onClick.AddPersistentListener(view, "ChangeShin", i);
			Build.Image("select", item, 0, 0, 150, 200).gameObject.Hidden();
			if (i % 2 == 0) b.gameObject.Add<ToolIconButton>().lockIcon = Build.Image("lock", b.transform, 30, -30, 50, 50).gameObject;
			view.makeupButton[i - 1] = b;
		}
		ScrollButton(second, "btnTop", 520, list, ScrollButtonController.Direction.TopBtn);
		ScrollButton(second, "btnDown", -620, list, ScrollButtonController.Direction.DownBtn);
		Build.Button("btnOk", second, ui.HideSecondBar, 0, -720);
	}

	/// <summary>A first-bar tool dragging its Image onto the glass; hidden or greyed (drag off) until its turn.</summary>
	static void BarTool(Transform bar, string name, float y, RectTransform glass, UnityEngine.Events.UnityAction<CollisionTriggerTool> onHover, bool shown, bool grey)
	{
		CollisionTriggerTool tool = LevelParts.Tool(bar, name, 0, y, glass);
		tool.drager.dragTarget.name = "Image";
		tool.onHover.AddListener(onHover);
		if (grey)
		{
			tool.drager.enabled = false;
			tool.drager.dragTarget.GetComponent<Image>().color = Color.gray;
		}
		if (!shown) tool.gameObject.Hidden();
	}

	static void ScrollButton(Transform parent, string name, float y, ScrollRect list, ScrollButtonController.Direction direction)
	{
		var s = Build.Button(name, parent, null, 0, y).gameObject.Add<ScrollButtonController>();
		s.scrollRect = list;
		s.direction = direction;
	}
}

public static partial class Prefabs
{
	static void RegisterLevels46()
	{
		Resources.Register("HUGS1005/Lv4pop1", Lv4pop1);
		Resources.Register("HUGS1005/Lv4pop2", Lv4pop2);
		Resources.Register("HUGS1005/Lv4pop3", Lv4pop3);
		Resources.Register("HUGS1005/Lv4pop4", Lv4pop4);
		Resources.Register("HUGS1005/Lv4pop5", Lv4pop5);
		Resources.Register("HUGS1005/Phone", Phone);
	}

	/// <summary>Level 4's ironing popup: iron the vest until it is smooth.</summary>
	static GameObject Lv4pop1()
	{
		var p = LevelParts.PopUp<Lv4pop1Controller>("Lv4pop1", "bg/popbg2.png", "Lv4/clothes/1.png", "Lv4/clothes/iron.png");
		Transform c = p.container;
		p.bg = Build.Image("bg", c, 0, 0, 1000, 1500);
		p.tshirt = Build.Image("tshirt", c, 0, 100, 700, 800);
		CollisionTriggerTool iron = LevelParts.Tool(c, "ToolIron", -380, -550, p.tshirt.rectTransform);
		p.iron = iron.drager.dragTarget.GetComponent<Image>();
		p.iron.name = "iron";
		Build.Node("bath_hot_air", p.iron.transform).Hidden();
		iron.onHover.AddListener(p.OnHoverIron);
		iron.drager.onBeginDrag.AddPersistentListener(p, "ToolProcessStart", 1);
		iron.drager.onEndDrag.AddListener(p.ToolProcessEnd);
		p.btnClose = Build.Button("btnClose", c, p.OnBtnClose, 420, 650);
		p.btnComplete = HiddenButton("btnComplete", c, p.OnComplete, 0, -700);
		p.handTip = LevelParts.HandTip(c);
		return p.gameObject;
	}

	/// <summary>Level 4's trousers popup: tap the tie twice.</summary>
	static GameObject Lv4pop2()
	{
		var p = LevelParts.PopUp<Lv4pop2Controller>("Lv4pop2", "bg/popbg2.png", "Lv4/trousers/1.png", "Lv4/trousers/top.png", "Lv4/trousers/ku.png");
		Transform c = p.container;
		p.bg = Build.Image("bg", c, 0, 0, 1000, 1500);
		p.ku = Build.Image("ku", c, 0, -100, 500, 800);
		p.top = Build.Image("top", c, 0, 400, 500, 300);
		Button tie = Build.Button("tie", c, null, 0, 250);
		tie.onClick.AddPersistentListener(p, "OnBtnTie", tie);
		p.tie = tie.image;
		p.btnClose = Build.Button("btnClose", c, p.OnBtnClose, 420, 650);
		p.btnComplete = HiddenButton("btnComplete", c, p.OnComplete, 0, -700);
		p.handTip = LevelParts.HandTip(tie.transform);
		return p.gameObject;
	}

	/// <summary>Level 4's deodorant popup: take the cap off, then roll the stick on.</summary>
	static GameObject Lv4pop3()
	{
		var p = LevelParts.PopUp<Lv4pop3Controller>("Lv4pop3", "bg/popbg2.png", "Lv4/deo/gao.png", "Lv4/deo/jichu.png", "Lv4/deo/jichu1.png", "Lv4/deo/deo.png", "Lv4/deo/gaizi.png");
		Transform c = p.container;
		p.bg = Build.Image("bg", c, 0, 0, 1000, 1500);
		p.deo = Build.Image("deo", c, 0, -200, 250, 500);
		p.gao = Build.Image("gao", p.deo.transform, 0, -23, 200, 300);
		Button cap = Build.Button("gaizi", c, null, 0, 100);
		cap.onClick.AddPersistentListener(p, "OnBtnCover", cap);
		p.gaizi = cap.image;
		RectTransform armpit = LevelParts.Target(c, "armpit", 0, 450, 400, 300);
		CollisionTriggerTool roll = LevelParts.Tool(c, "ToolRoll", -380, -550, armpit);
		p.roll = Build.Image("roll", roll.drager.dragTarget);
		p.roll1 = Build.Image("roll1", roll.drager.dragTarget);
		roll.onHover.AddListener(p.OnHoverRoll);
		roll.drager.onBeginDrag.AddPersistentListener(p, "ToolProcessStart", 3);
		roll.drager.onEndDrag.AddListener(p.ToolProcessEnd);
		p.toolRoll = (RectTransform)roll.gameObject.Hidden().transform;
		p.btnClose = Build.Button("btnClose", c, p.OnBtnClose, 420, 650);
		p.btnComplete = HiddenButton("btnComplete", c, p.OnComplete, 0, -700);
		p.handTip = LevelParts.HandTip(c);
		return p.gameObject;
	}

	/// <summary>Level 4's shoelace popup: three laces, one after another, into their holes.</summary>
	static GameObject Lv4pop4()
	{
		var p = LevelParts.PopUp<Lv4pop4Controller>("Lv4pop4", "bg/popbg2.png", "Lv4/shoes/1.png", "Lv4/shoes/shose.png");
		Transform c = p.container;
		p.bg = Build.Image("bg", c, 0, 0, 1000, 1500);
		p.shoe = Build.Image("shoe", c, 0, 100, 800, 600);
		p.tie = Build.Image("tie", c, 0, 100, 800, 600);
		for (int i = 1; i <= 3; i++)
		{
			RectTransform hole = LevelParts.Target(c, "hole" + i, -150 + 150 * (i - 1), 150, 60, 60);
			CollisionTriggerTool lace = LevelParts.Tool(c, "ToolTie" + i, -300 + 300 * (i - 1), -550, hole);
			lace.onHover.AddListener(p.OnHoverHole);
			lace.drager.enabled = i == 1;
		}
		p.btnClose = Build.Button("btnClose", c, p.OnBtnClose, 420, 650);
		p.btnComplete = HiddenButton("btnComplete", c, p.OnComplete, 0, -700);
		p.handTip = LevelParts.HandTip(c);
		p.handTip2 = LevelParts.HandTip(c);
		p.handTip2.name = "handTip2";
		p.handTip3 = LevelParts.HandTip(c);
		p.handTip3.name = "handTip3";
		return p.gameObject;
	}

	/// <summary>Level 4's cap popup: tap the cap twice.</summary>
	static GameObject Lv4pop5()
	{
		var p = LevelParts.PopUp<Lv4pop5Controller>("Lv4pop5", "bg/popbg2.png", "Lv4/cap/1.png");
		Transform c = p.container;
		p.bg = Build.Image("bg", c, 0, 0, 1000, 1500);
		Button cap = Build.Button("cap", c, null, 0, 100);
		cap.onClick.AddPersistentListener(p, "OnBtnTie", cap);
		p.cap = cap.image;
		p.btnClose = Build.Button("btnClose", c, p.OnBtnClose, 420, 650);
		p.btnComplete = HiddenButton("btnComplete", c, p.OnComplete, 0, -700);
		p.handTip = LevelParts.HandTip(cap.transform);
		return p.gameObject;
	}

	/// <summary>Level 6's phone popup: the phone rings; answer it.</summary>
	static GameObject Phone()
	{
		var p = LevelParts.PopUp<PhoneController>("Phone");
		Transform c = p.container;
		p.phone1 = (RectTransform)Build.Image("phone1", c, 0, 0, 400, 700).transform;
		p.phone2 = Build.Button("phone2", c, p.OnBtnPhone, 0, 0);
		((RectTransform)p.phone2.transform).sizeDelta = new Vector2(400, 700);
		p.phone2.gameObject.Hidden();
		p.signal = (RectTransform)Build.Image("signal", c, 0, 450, 300, 150).gameObject.Hidden().transform;
		p.handTip = LevelParts.HandTip(c);
		return p.gameObject;
	}
}
