using System;
using System.Globalization;
using System.Linq;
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
		Application.streamingAssetsPath = System.IO.Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
		foreach (string name in sceneNames)
		{
			Action build;
			SceneManager.Register(name, Scenes.builders.TryGetValue(name, out build) ? build : () => { });
		}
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

	/// <summary>A tap: the pointer goes down (Input) and the click reaches the object's handlers.</summary>
	public static void Click(GameObject go)
	{
		Input.PressMouseButton(0);
		var data = new PointerEventData { position = go.transform.position };
		foreach (IPointerClickHandler h in go.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
		PlayerLoop.Step();
	}

	/// <summary>Drags an object onto a target over a quarter second, holds it there, and lets go.</summary>
	public static void Drag(GameObject go, GameObject target, float hold)
	{
		Vector3 from = go.transform.position, to = target.transform.position;
		var data = new PointerEventData { position = from, pressPosition = from, pointerDrag = go };
		foreach (IBeginDragHandler h in go.GetComponents<IBeginDragHandler>()) h.OnBeginDrag(data);
		PlayerLoop.Step();
		int frames = 15;
		for (int i = 1; i <= frames; i++)
		{
			Vector2 p = Vector3.Lerp(from, to, (float)i / frames);
			data.delta = p - data.position;
			data.position = p;
			foreach (IDragHandler h in go.GetComponents<IDragHandler>()) h.OnDrag(data);
			PlayerLoop.Step();
		}
		int held = Mathf.RoundToInt(hold / PlayerLoop.step);
		for (int i = 0; i < held; i++)
		{
			data.delta = Vector2.zero;
			foreach (IDragHandler h in go.GetComponents<IDragHandler>()) h.OnDrag(data);
			PlayerLoop.Step();
		}
		foreach (IEndDragHandler h in go.GetComponents<IEndDragHandler>()) h.OnEndDrag(data);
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
		if (t.localScale == Vector3.zero) sb.Append(" (scale 0)");
		sb.AppendLine();
		foreach (Transform c in t) Print(c, depth + 1, sb);
	}
}
