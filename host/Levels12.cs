/*
 * Builds the Level 1 and Level 2 scenes in code and registers four popup builders (Hair, Bag,
 * Band, Shoes) under path strings. Each scene builder makes a canvas, gets its four level
 * controllers from LevelParts.Page through out parameters, and then fills their fields with the
 * objects it creates. It also places invisible drop targets on a model and puts tools on a bar,
 * wiring each tool's hover and drag events to controller methods. Each popup builder fills a
 * controller's container the same way and returns the popup's root object. Part, Slot,
 * HiddenButton and Hide are small helpers shared by both classes.
 */
using Bones2D;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>A plain object PARENT/NAME holding a T.</summary>
	static T Part<T>(string name, Transform parent) where T : Component
	{
		var go = new GameObject(name);
		// Passing false keeps the new object's local position, rotation and scale as created
		// instead of preserving its world placement, so it starts at the parent's origin.
		go.transform.SetParent(parent, false);
		return go.Add<T>();
	}

	/// <summary>A girl's slot SLOTS/NAME with its pictures; the ones named in hidden start off.</summary>
	static Transform Slot(Transform slots, string name, string[] shown, params string[] hidden)
	{
		// The slot object carries a Slot component. Shown pictures are created first and hidden
		// ones after, so foot1 gets its children in the order sy L, foot1_X, foot1-S.
		Transform slot = Part<Slot>(name, slots).transform;
		foreach (string s in shown) Build.Sprite(s, slot);
		foreach (string s in hidden) Build.Sprite(s, slot).gameObject.Hidden();
		return slot;
	}

	/// <summary>Chloe's room: the story, then hair, makeup, clothes and bag on the tool bar.</summary>
	static void Level1()
	{
		Transform canvas = LevelParts.Canvas();
		Level1PageManager page;
		Level1PageUIController ui;
		Level1PageViewController view;
		Level1PageStoryController story;
		// page, ui, view and story are assigned only here, so every later line that fills their
		// fields depends on this call coming first.
		LevelParts.Page(canvas, out page, out ui, out view, out story, "bg/girlroom.jpg", "bg/popbg1.png", "makeup/hair/back.png",
			"bg/bagbg.png", "makeup/bag/drawer.png", "makeup/bag/drawertop.png");

		// The room and the girl are world objects behind the Canvas.
		view.bg = Build.Sprite("bg", null);
		// The girl is a root object with no parent; the Armature goes on the same object as its
		// Animator.
		story.girl = new GameObject("girl").Add<Animator>();
		story.girl.gameObject.Add<Armature>();
		story.mat = new Material();
		Transform slots = Build.Node("slots", story.girl.transform).transform;
		story.slots = slots;
		// The yan_p slot gets no pictures and has its colour alpha set to 0.
		Part<Slot>("yan_p", slots).color.a = 0;
		Slot(slots, "hair2", new[] { "hair2" }, "hair3");
		// bag1 has an empty shown list, so nothing in this slot is visible until its bag picture
		// is shown.
		Slot(slots, "bag1", new string[0], "bag");
		Slot(slots, "leg1", new[] { "leg1_S" }, "leg1_X");
		Slot(slots, "leg2", new[] { "leg2_S" }, "leg2_X");
		Slot(slots, "leg3", new[] { "leg3" }, "leg3_X");
		Slot(slots, "leg4", new[] { "leg4" }, "leg4_X");
		Slot(slots, "foot1", new[] { "sy L" }, "foot1_X", "foot1-S");
		Slot(slots, "foot2", new[] { "sy R" }, "foot2_X", "foot2-S");

		Text text;
		story.talkUI = LevelParts.Talk(canvas, story.OnClickSkip, out text);
		// btnSkip is set to the bubble itself, the same object Talk was given OnClickSkip for,
		// rather than to a separate button.
		story.btnSkip = story.talkUI;
		story.text = text;
		LevelParts.CornerButtons(canvas, ui, ui.OnClickNext);
		// Transform.Find returns null when no child of that name exists, so HandUITipX must
		// already be under the canvas when this runs.
		ui.handTip = LevelParts.HandTip(canvas.Find("HandUITipX"));
		ui.process = LevelParts.Process(canvas);
		view.yes = LevelParts.Ticks(canvas, 4);

		// Where the tools are dropped on the girl.
		Transform model = Build.Node("model", canvas.Find("Middle_Anchor"), 100, 0, 600, 1800).transform;
		// Target positions are local to model, running from head at y 600 down to feet at -650;
		// calls with only two numbers leave the size to Target.
		RectTransform head = LevelParts.Target(model, "head", 0, 600);
		RectTransform face = LevelParts.Target(model, "face", 0, 380, 200, 150);
		RectTransform body = LevelParts.Target(model, "body", 0, 100, 300, 300);
		RectTransform legs = LevelParts.Target(model, "legs", 0, -300, 200, 300);
		RectTransform feet = LevelParts.Target(model, "feet", 0, -650);

		RectTransform bar = LevelParts.Bar(canvas);
		ui.firstBar = bar;
		LevelParts.Tool(bar, "Tool1", 0, 500, head).onHover.AddListener(view.OnHoverComb);
		CollisionTriggerTool brush = LevelParts.Tool(bar, "Tool2", 0, 300, face);
		brush.onHover.AddListener(view.OnHoverBrush);
		brush.drager.onBeginDrag.AddListener(view.OnStartBrush);
		// ToolProcessStart is named by a string with the argument 2, so renaming that method on
		// the UI controller also needs this string changed.
		brush.drager.onBeginDrag.AddPersistentListener(ui, "ToolProcessStart", 2);
		brush.drager.onEndDrag.AddListener(view.OnEndBrush);
		// On drag end, OnEndBrush is added before ToolProcessEnd, so it is listed first.
		brush.drager.onEndDrag.AddListener(ui.ToolProcessEnd);
		LevelParts.Tool(bar, "Tool3", 0, 100, body).onHover.AddListener(view.OnHoverCoat);
		// Tool4 and Tool5 use the same y of 100 as Tool3 and start hidden, so when shown they take
		// the coat tool's place on the bar.
		CollisionTriggerTool sock = LevelParts.Tool(bar, "Tool4", 0, 100, legs);
		sock.onHover.AddListener(view.OnHoverSock);
		sock.gameObject.Hidden();
		CollisionTriggerTool shoes = LevelParts.Tool(bar, "Tool5", 0, 100, feet);
		shoes.onHover.AddListener(view.OnHoverShoes);
		shoes.gameObject.Hidden();
		LevelParts.Tool(bar, "Tool6", 0, -100, body).onHover.AddListener(view.OnHoverBag);
	}

	/// <summary>The dance room: behind the scene lock, the story, then the outfit, the band and the shoe-making popups.</summary>
	static void Level2()
	{
		Transform canvas = LevelParts.Canvas();
		Level2PageManager page;
		Level2PageUIController ui;
		Level2PageViewController view;
		Level2PageStoryController story;
		LevelParts.Page(canvas, out page, out ui, out view, out story, "bg/dancebg.png", "bg/girlfittingroombg.jpg");

		// The dance room belongs to the story controller, while view.bg below is the separate
		// fitting room.
		story.bg = Build.Sprite("dancebg", null);
		story.girl = new GameObject("girl").Add<Animator>();
		story.mat = new Material();
		Text text;
		story.talkUI = LevelParts.Talk(canvas, story.OnClickSkip, out text);
		story.btnSkip = story.talkUI;
		story.text = text;

		LevelParts.CornerButtons(canvas, ui, ui.OnClickNext);
		ui.handTip = LevelParts.HandTip(canvas.Find("HandUITipX"));
		ui.process = LevelParts.Process(canvas);
		view.yes = LevelParts.Ticks(canvas, 4);

		// The fitting room and the model being dressed show once the story hands over.
		view.bg = Build.Sprite("fittingroombg", null);
		view.bg.gameObject.Hidden();
		// The model and every target and sprite under it start hidden together.
		Transform model = Build.Node("model", canvas.Find("Middle_Anchor"), 100, 0, 600, 1800).Hidden().transform;
		view.model = model;
		view.sockings = Build.Sprite("sockings", model);
		view.coat = Build.Sprite("coat", model);
		view.tie = Build.Sprite("tie", model);
		view.toe = Build.Sprite("toe", model);
		view.shoes = Build.Sprite("shoes", model);
		// These renderers are disabled rather than hidden, so their objects stay active while
		// nothing is drawn.
		foreach (SpriteRenderer sr in new[] { view.sockings, view.coat, view.tie, view.toe, view.shoes }) sr.enabled = false;
		RectTransform neck = LevelParts.Target(model, "neck", 0, 450, 200, 150);
		RectTransform body = LevelParts.Target(model, "body", 0, 100, 300, 300);
		RectTransform legs = LevelParts.Target(model, "legs", 0, -300, 200, 300);
		RectTransform feet = LevelParts.Target(model, "feet", 0, -650);

		RectTransform bar = LevelParts.Bar(canvas);
		ui.firstBar = bar;
		LevelParts.Tool(bar, "Tool1", 0, 500, legs).onHover.AddListener(view.OnHoverSock);
		// Coat shares Tool1's y of 500 and starts hidden, so it takes the sock tool's place on the
		// bar.
		CollisionTriggerTool coat = LevelParts.Tool(bar, "Tool2", 0, 500, body);
		coat.onHover.AddListener(view.OnHoverCoat);
		coat.gameObject.Hidden();
		LevelParts.Tool(bar, "Tool3", 0, 300, neck).onHover.AddListener(view.OnHoverTie);
		LevelParts.Tool(bar, "Tool4", 0, 100, body).onHover.AddListener(view.OnHoverBand);
		LevelParts.Tool(bar, "Tool5", 0, -100, feet).onHover.AddListener(view.OnHoverToe);
		// Tool5, Tool6 and Tool7 all sit at y -100 on the feet target; only Tool5 starts visible.
		CollisionTriggerTool make = LevelParts.Tool(bar, "Tool6", 0, -100, feet);
		make.onHover.AddListener(view.OnHoverMakeShoes);
		make.gameObject.Hidden();
		CollisionTriggerTool shoes = LevelParts.Tool(bar, "Tool7", 0, -100, feet);
		shoes.onHover.AddListener(view.OnHoverShoes);
		shoes.gameObject.Hidden();
	}
}

public static partial class Prefabs
{
	static void RegisterLevels12()
	{
		// Builders are passed as method groups and are not called here.
		Resources.Register("HUGS1005/Hair", Hair);
		Resources.Register("HUGS1005/Bag", Bag);
		Resources.Register("HUGS1005/Band", Band);
		Resources.Register("HUGS1005/Shoes", Shoes);
	}

	/// <summary>A hidden button PARENT/NAME.</summary>
	static Button HiddenButton(string name, Transform parent, UnityEngine.Events.UnityAction onClick, float x, float y)
	{
		// The button is built and wired to onClick before it is hidden.
		Button b = Build.Button(name, parent, onClick, x, y);
		b.gameObject.Hidden();
		return b;
	}

	/// <summary>Level 1's hair popup: comb the hair on its head, then drop the rubber band on it.</summary>
	static GameObject Hair()
	{
		var hair = LevelParts.PopUp<HairController>("Hair");
		Transform c = hair.container;
		hair.bg = Build.Image("bg", c, 0, 0, 1000, 1500);
		// back and hair share the same rectangle; hair is created later, so it is the later
		// sibling.
		hair.back = Build.Image("back", c, 0, 100, 600, 700);
		hair.hair = Build.Image("hair", c, 0, 100, 600, 700);
		hair.rubberband = Build.Image("rubberband", c, 0, 350);
		hair.rubberband.gameObject.Hidden();
		RectTransform head = LevelParts.Target(c, "head", 0, 100, 500, 500);
		// The comb and the rubber-band tool both start at (-380, -550) and use the same head
		// target; the band starts hidden.
		CollisionTriggerTool comb = LevelParts.Tool(c, "ToolComb", -380, -550, head);
		comb.onHover.AddListener(hair.OnCombComplete);
		comb.drager.onBeginDrag.AddPersistentListener(hair, "ToolProcessStart", 1);
		comb.drager.onEndDrag.AddListener(hair.ToolProcessEnd);
		// The explicit cast throws if the tool's transform is not a RectTransform.
		hair.ToolComb = (RectTransform)comb.transform;
		CollisionTriggerTool band = LevelParts.Tool(c, "ToolRubberband", -380, -550, head);
		band.onHover.AddListener(hair.OnRubberBandComplete);
		band.gameObject.Hidden();
		hair.ToolRubberband = (RectTransform)band.transform;
		hair.btnClose = Build.Button("btnClose", c, hair.OnBtnClose, 420, 650);
		hair.btnComplete = HiddenButton("btnComplete", c, hair.OnComplete, 0, -700);
		hair.handTip = LevelParts.HandTip(c);
		return hair.gameObject;
	}

	/// <summary>Level 1's bag popup: pull the drawer open, then drop its five items into the bag.</summary>
	static GameObject Bag()
	{
		var bag = LevelParts.PopUp<BagController>("Bag");
		Transform c = bag.container;
		bag.bg = Build.Image("bg", c, 0, 0, 1000, 1500);
		bag.bag = Build.Image("bag", c, 0, 450, 400, 400);
		// bag, bagBottom, bagClose and bagTop share one rectangle at (0, 450) and are created in
		// this order. Two of them have only their Image component disabled, so their objects stay
		// active.
		bag.bagBottom = Build.Image("bagBottom", c, 0, 450, 400, 400);
		bag.bagClose = Build.Image("bagClose", c, 0, 450, 400, 400);
		bag.bagTop = Build.Image("bagTop", c, 0, 450, 400, 400);
		bag.bagBottom.enabled = false;
		bag.bagTop.enabled = false;
		// The drawer slides up from below when its handle is pulled, bringing the items with it.
		bag.drawer = Build.Image("drawer", c, 0, -500, 900, 400);
		// The drawer top, handle, items and first hand tip are all children of the drawer, so they
		// move with it.
		bag.drawerTop = Build.Image("drawerTop", bag.drawer.transform, 0, 150, 900, 100);
		Button handle = Build.Button("handle", bag.drawer.transform, null, 0, -150);
		// The click passes the handle button itself to OpenDrawer.
		handle.onClick.AddPersistentListener(bag, "OpenDrawer", handle);
		// Item x positions follow -340 + 170 * i: -340, -170, 0, 170 and 340. All five use
		// bagClose as their drop target.
		for (int i = 0; i < 5; i++)
			LevelParts.Tool(bag.drawer.transform, "item" + (i + 1), -340 + 170 * i, 0, (RectTransform)bag.bagClose.transform).onHover.AddListener(bag.OnHonerBag);
		bag.btnClose = Build.Button("btnClose", c, bag.OnBtnClose, 420, 650);
		bag.btnComplete = HiddenButton("btnComplete", c, bag.OnComplete, 0, -800);
		bag.handTip = LevelParts.HandTip(bag.drawer.transform);
		bag.handTip2 = LevelParts.HandTip(c);
		// The second tip is given its own name, handTip2, so it differs by name from the tip on
		// the drawer.
		bag.handTip2.name = "handTip2";
		return bag.gameObject;
	}

	/// <summary>Level 2's band popup: hold the band on Will's leg until the bar is full.</summary>
	static GameObject Band()
	{
		var band = LevelParts.PopUp<BandController>("Band", "bg/bandbg.png");
		Transform c = band.container;
		band.bg = Build.Image("bg", c, 0, 0, 1000, 1500);
		band.arm2 = (RectTransform)Build.Image("arm2", c, -250, 250, 100, 300).transform;
		band.arm4 = (RectTransform)Build.Image("arm4", c, 250, 250, 100, 300).transform;
		band.leg2 = (RectTransform)Build.Image("leg2", c, 100, -250, 120, 500).transform;
		// Both bands are children of leg2, 50 above and 50 below its centre.
		band.band1 = (RectTransform)Build.Image("band1", band.leg2, 0, 50).transform;
		band.band2 = (RectTransform)Build.Image("band2", band.leg2, 0, -50).transform;
		band.hold = Build.Image("hold", c, 0, -650, 300, 100);
		band.hold.gameObject.Hidden();
		// The leg target sits at leg2's position (100, -250) but measures 200 by 400 rather than
		// 120 by 500.
		RectTransform leg = LevelParts.Target(c, "leg", 100, -250, 200, 400);
		CollisionTriggerTool tool = LevelParts.Tool(c, "ToolBand", -380, -550, leg);
		tool.onHover.AddListener(band.OnHoldBand);
		tool.drager.onBeginDrag.AddPersistentListener(band, "ToolProcessStart", 4);
		// EndBand is added before ToolProcessEnd, so it is listed first.
		tool.drager.onEndDrag.AddListener(band.EndBand);
		tool.drager.onEndDrag.AddListener(band.ToolProcessEnd);
		// Unlike the other popups, ToolBand stores the tool component itself rather than its
		// RectTransform.
		band.ToolBand = tool;
		band.btnClose = Build.Button("btnClose", c, band.OnBtnClose, 420, 650);
		band.btnComplete = HiddenButton("btnComplete", c, band.OnComplete, 0, -800);
		band.handTip = LevelParts.HandTip(c);
		return band.gameObject;
	}

	/// <summary>Level 2's shoe-making popup: pen dots, scissors, lighter, two elastics, ribbon and hammer, each tool showing the next.</summary>
	static GameObject Shoes()
	{
		var pop = LevelParts.PopUp<ShoesController>("Shoes", "bg/popbg1.png");
		Transform c = pop.container;
		pop.bg = Build.Image("bg", c, 0, 0, 1000, 1500);

		// The shoe, with the four dots to mark (each with its arrow, in a line up from the pen) and the
		// parts the tools add.
		pop.shoes = (RectTransform)Build.Node("shoes", c, -42, 35, 600, 600).transform;
		pop.dot = new Image[4];
		for (int i = 0; i < 4; i++)
		{
			// Dot y follows -210 + 140 * i: -210, -70, 70 and 210, all at x -150.
			pop.dot[i] = Build.Image("dot" + (i + 1), pop.shoes, -150, -210 + 140 * i, 60, 60);
			// Disabling a dot's Image does not disable its children, so each Arrow built next
			// still draws.
			pop.dot[i].enabled = false;
			Build.Image("Arrow", pop.dot[i].transform, -60, 0, 40, 40);
		}
		string[] parts = { "elastic1", "elastic2", "ribbon" };
		// These parts are found again by name further down, so their names must match the Find
		// calls.
		for (int i = 0; i < parts.Length; i++) Build.Image(parts[i], pop.shoes, 150, -200 + 200 * i, 150, 100).enabled = false;
		pop.wrinkle = Build.Image("wrinkle", pop.shoes, 0, -50, 300, 200);
		// The wrinkle is fully transparent but stays active and serves as the hammer's target.
		pop.wrinkle.color = new Color(1, 1, 1, 0);

		// The elastic band the scissors cut in two halves, whose cut edges the lighter seals.
		pop.elastic = (RectTransform)Build.Node("elastic", c, 0, -350, 400, 100).Hidden().transform;
		Image half1 = Build.Image("half1", pop.elastic, -60, 0, 120, 60);
		Image half2 = Build.Image("half2", pop.elastic, 60, 0, 120, 60);
		// half1 sits at -60 and its edge at +60 within it, and half2 sits at +60 with its edge at
		// -60, so both edges meet at x 0 of the elastic.
		pop.edge1 = Build.Image("edge1", half1.transform, 60, 0, 20, 60);
		pop.edge2 = Build.Image("edge2", half2.transform, -60, 0, 20, 60);
		pop.edge1.gameObject.Hidden();
		pop.edge2.gameObject.Hidden();

		// The dots are cast to RectTransforms so the pen can take all four as targets.
		RectTransform[] dots = System.Array.ConvertAll(pop.dot, d => (RectTransform)d.transform);
		CollisionTriggerTool pen = LevelParts.Tool(c, "toolpen", -192, -650, dots);
		pen.onHover.AddListener(pop.OnHoverPen);

		CollisionTriggerTool scissors = LevelParts.Tool(c, "toolscissors", 420, -650, pop.elastic);
		// The Animator goes on the scissors' drag target and starts disabled; the same Animator is
		// passed to OnScissorStart and OnScissorEnd.
		Animator cut = scissors.drager.dragTarget.gameObject.Add<Animator>();
		cut.enabled = false;
		scissors.onHover.AddListener(pop.OnHoverScissor);
		scissors.drager.onBeginDrag.AddPersistentListener(pop, "OnScissorStart", cut);
		scissors.drager.onEndDrag.AddPersistentListener(pop, "OnScissorEnd", cut);
		pop.toolscissors = Hide(scissors);

		CollisionTriggerTool light = LevelParts.Tool(c, "toollight", 420, -650, pop.elastic);
		Build.Image("top", light.drager.dragTarget, 0, 40, 60, 30);
		// The fire starts hidden on the lighter's drag target, which is passed to OnLightStart and
		// OnLightEnd.
		Build.Image("fire", light.drager.dragTarget, 0, 80, 40, 60).gameObject.Hidden();
		light.onHover.AddListener(pop.OnHoverLight);
		light.drager.onBeginDrag.AddPersistentListener(pop, "OnLightStart", light.drager.dragTarget);
		light.drager.onBeginDrag.AddPersistentListener(pop, "ToolProcessStart", 5);
		light.drager.onEndDrag.AddPersistentListener(pop, "OnLightEnd", light.drager.dragTarget);
		light.drager.onEndDrag.AddListener(pop.ToolProcessEnd);
		pop.toollight = Hide(light);

		// Transform.Find returns null if no elastic1 child exists, and casting that null gives
		// null rather than throwing.
		CollisionTriggerTool elastic1 = LevelParts.Tool(c, "toolelastic1", 420, -650, (RectTransform)pop.shoes.Find("elastic1"));
		elastic1.onHover.AddListener(pop.OnHoverElastic1);
		Hide(elastic1);
		// elastic2 starts at y -450, above the -650 spot shared by the scissors, lighter,
		// elastic1, ribbon and hammer.
		CollisionTriggerTool elastic2 = LevelParts.Tool(c, "toolelastic2", 420, -450, (RectTransform)pop.shoes.Find("elastic2"));
		elastic2.onHover.AddListener(pop.OnHoverElastic2);
		Hide(elastic2);

		CollisionTriggerTool ribbon = LevelParts.Tool(c, "toolribbon", 420, -650, (RectTransform)pop.shoes.Find("ribbon"));
		ribbon.onHover.AddListener(pop.OnHoverRibbon);
		pop.toolribbon = Hide(ribbon);

		// The hammer uses the transparent wrinkle as its drop target.
		CollisionTriggerTool hammer = LevelParts.Tool(c, "toolhammer", 420, -650, (RectTransform)pop.wrinkle.transform);
		hammer.onHover.AddListener(pop.OnHoverHammer);
		hammer.drager.onBeginDrag.AddListener(pop.OnHammerStart);
		hammer.drager.onBeginDrag.AddPersistentListener(pop, "ToolProcessStart", 6);
		hammer.drager.onEndDrag.AddListener(pop.OnHammerEnd);
		hammer.drager.onEndDrag.AddListener(pop.ToolProcessEnd);
		pop.toolhammer = Hide(hammer);

		pop.btnClose = Build.Button("btnClose", c, pop.OnBtnClose, 420, 650);
		pop.btnComplete = HiddenButton("btnComplete", c, pop.OnComplete, 0, -800);
		pop.handTip = LevelParts.HandTip(c);
		return pop.gameObject;
	}

	/// <summary>Hides a tool until the step before it is done.</summary>
	static RectTransform Hide(CollisionTriggerTool tool)
	{
		// Returning the RectTransform lets callers hide a tool and store its transform in one
		// line.
		tool.gameObject.Hidden();
		return (RectTransform)tool.transform;
	}
}
