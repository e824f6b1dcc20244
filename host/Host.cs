using System;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the Unity player's part. Registers the scenes and prefabs, loads the first
/// scene, plays frames on the simulated clock and carries out the typed commands.
/// </summary>
public static class Host
{
	public static readonly string[] sceneNames = { "LaunchPage", "HomePage", "LoadingPage", "StoryPage", "MapPage", "level1", "level2", "level3", "level4", "level5", "level6" };

	public static void Main(string[] args)
	{
		Start(args.Length > 0 ? args[0] : "LaunchPage");
		string line;
		while (!PlayerLoop.quit && (line = Console.ReadLine()) != null)
		{
			try { Execute(line); }
			catch (Exception e) { Console.WriteLine("? " + e.Message); }
		}
	}

	/// <summary>Registers every scene and prefab and loads the named scene.</summary>
	public static void Start(string scene)
	{
		foreach (string name in sceneNames) SceneManager.Register(name, Scenes.builders[name]);
		Prefabs.Register();
		SceneManager.LoadScene(scene);
		PlayerLoop.Step();
	}

	/// <summary>Carries out one typed command.</summary>
	public static void Execute(string line)
	{
		string[] w = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		switch (w[0])
		{
			case "wait":
				PlayerLoop.Run(Number(w, 1));
				break;
			case "click":
				Click(Find(w[1]));
				break;
			case "drag":
				Drag(Find(w[1]), Find(w[2]), w.Length > 3 ? Number(w, 3) : 0.5f);
				break;
			case "type":
				Type(Find(w[1]), line.Trim().Substring(w[0].Length).TrimStart().Substring(w[1].Length).TrimStart());
				break;
			case "key":
				if (w.Length < 2 || w[1] != "escape") throw new ArgumentException("only 'key escape' is known");
				Input.PressKey(KeyCode.Escape);
				PlayerLoop.Step();
				break;
			case "tilt":
				Input.acceleration = new Vector3(Number(w, 1), 0, 0);
				PlayerLoop.Step();
				break;
			case "resume":
				PluginManager.Instance.SimulateApplicationResume();
				PlayerLoop.Step();
				break;
			case "open":
				BasePopUp.Show<BasePopUp>(w[1]);
				PlayerLoop.Step();
				break;
			case "tree":
				Console.Write(Tree(w.Length > 1 ? Find(w[1]) : null));
				break;
			case "quit":
				PlayerLoop.quit = true;
				break;
			default:
				throw new ArgumentException("unknown command " + w[0]);
		}
	}

	static float Number(string[] w, int i)
	{
		if (w.Length <= i) throw new ArgumentException(w[0] + " needs a number");
		return float.Parse(w[i], CultureInfo.InvariantCulture);
	}

	/// <summary>Finds an active object by its hierarchy path, e.g. Canvas/Middle_Anchor/btnPlay.</summary>
	public static GameObject Find(string path)
	{
		GameObject go = GameObject.Find("/" + path.TrimStart('/'));
		if (go == null) throw new ArgumentException("no active object at " + path);
		return go;
	}

	/// <summary>The object the pointer reaches: none where its picture lets taps through (raycastTarget off).</summary>
	static GameObject Hit(GameObject go)
	{
		var graphic = go.GetComponent<Graphic>();
		return graphic == null || graphic.raycastTarget ? go : null;
	}

	/// <summary>Sends an event to the object's active and enabled handlers, as Unity's event system does.</summary>
	static void Send<T>(GameObject go, Action<T> call)
	{
		if (go == null) return;
		foreach (T h in go.GetComponents<T>())
			if (((Behaviour)(object)h).isActiveAndEnabled) call(h);
	}

	/// <summary>A tap: the pointer goes down (Input) and the click reaches the object's handlers.</summary>
	public static void Click(GameObject go)
	{
		Input.PressMouseButton(0);
		var data = new PointerEventData { position = go.transform.position };
		Send<IPointerClickHandler>(Hit(go), h => h.OnPointerClick(data));
		PlayerLoop.Step();
	}

	/// <summary>Drags an object (from where its dragged picture is) onto a target over a quarter second, holds it there, and lets go.</summary>
	public static void Drag(GameObject go, GameObject target, float hold)
	{
		var drag = go.GetComponent<UGUIDrag>();
		Vector3 from = drag != null ? drag.dragTarget.position : go.transform.position, to = target.transform.position;
		var data = new PointerEventData { position = from };
		go = Hit(go);
		Send<IBeginDragHandler>(go, h => h.OnBeginDrag(data));
		PlayerLoop.Step();
		int frames = 15;
		for (int i = 1; i <= frames; i++)
		{
			data.position = Vector3.Lerp(from, to, (float)i / frames);
			Send<IDragHandler>(go, h => h.OnDrag(data));
			PlayerLoop.Step();
		}
		int held = Mathf.RoundToInt(hold / PlayerLoop.step);
		for (int i = 0; i < held; i++)
		{
			Send<IDragHandler>(go, h => h.OnDrag(data));
			PlayerLoop.Step();
		}
		Send<IEndDragHandler>(go, h => h.OnEndDrag(data));
		PlayerLoop.Step();
	}

	/// <summary>Types into an input field as the keyboard does: its text becomes the given one.</summary>
	public static void Type(GameObject go, string text)
	{
		var field = go.GetComponent<InputField>();
		if (field.IsInteractable()) field.text = text;
		PlayerLoop.Step();
	}

	/// <summary>The active objects under a path (or every root), with what they show.</summary>
	public static string Tree(GameObject from)
	{
		var sb = new StringBuilder();
		var roots = from != null ? new[] { from } : SceneManager.GetActiveScene().GetRootGameObjects();
		foreach (GameObject go in roots) Print(go.transform, 0, sb);
		return sb.ToString();
	}

	static void Print(Transform t, int depth, StringBuilder sb)
	{
		if (!t.gameObject.activeSelf) return;
		sb.Append(new string(' ', depth * 2)).Append(t.name);
		var text = t.GetComponent<Text>();
		if (text != null && text.text.Length > 0) sb.Append(" \"").Append(text.text).Append('"');
		var image = t.GetComponent<Image>();
		if (image != null && image.sprite != null) sb.Append(" [").Append(image.sprite.name).Append(']');
		var graphic = t.GetComponent<Graphic>();
		if (graphic != null && graphic.color.a < 1f) sb.Append(" alpha=").Append(graphic.color.a.ToString("0.##", CultureInfo.InvariantCulture));
		var button = t.GetComponent<Selectable>();
		if (button != null && !button.IsInteractable()) sb.Append(" (disabled)");
		var toggle = t.GetComponent<Toggle>();
		if (toggle != null) sb.Append(toggle.isOn ? " (on)" : " (off)");
		var input = t.GetComponent<InputField>();
		if (input != null) sb.Append(" input \"").Append(input.text).Append('"');
		var scroll = t.GetComponent<ScrollRect>();
		if (scroll != null) sb.Append(" (scroll ").Append((scroll.vertical ? scroll.verticalNormalizedPosition : scroll.horizontalNormalizedPosition).ToString("0.##", CultureInfo.InvariantCulture)).Append(')');
		if (t.localScale == Vector3.zero) sb.Append(" (scale 0)");
		sb.AppendLine();
		foreach (Transform c in t) Print(c, depth + 1, sb);
	}
}
