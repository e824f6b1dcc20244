using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Builds scene and prefab objects in code, with only what the scripts need of them. UI world space
/// is screen space: the Canvas sits at the centre of the screen.
/// </summary>
public static class Build
{
	/// <summary>A UI object (RectTransform) placed at x, y in its parent.</summary>
	public static GameObject Node(string name, Transform parent = null, float x = 0, float y = 0, float w = 100, float h = 100)
	{
		var go = new GameObject(name, typeof(RectTransform));
		var rt = (RectTransform)go.transform;
		rt.sizeDelta = new Vector2(w, h);
		if (parent != null) rt.SetParent(parent, false);
		rt.anchoredPosition = new Vector2(x, y);
		return go;
	}

	public static T Add<T>(this GameObject go) where T : Component
	{
		return go.AddComponent<T>();
	}

	/// <summary>An object that starts hidden.</summary>
	public static GameObject Hidden(this GameObject go)
	{
		go.SetActive(false);
		return go;
	}

	public static Image Image(string name, Transform parent, float x = 0, float y = 0, float w = 100, float h = 100)
	{
		return Node(name, parent, x, y, w, h).Add<Image>();
	}

	public static Text Text(string name, Transform parent, string text = "")
	{
		var t = Node(name, parent, 0, 0, 400, 100).Add<Text>();
		t.text = text;
		return t;
	}

	/// <summary>A button with its picture; the click calls the given handler.</summary>
	public static Button Button(string name, Transform parent, UnityAction onClick, float x = 0, float y = 0)
	{
		var image = Image(name, parent, x, y);
		var b = image.gameObject.Add<Button>();
		b.targetGraphic = image;
		if (onClick != null) b.onClick.AddListener(onClick);
		return b;
	}

	public static ParticleSystem Particle(string name, Transform parent)
	{
		return Node(name, parent).Add<ParticleSystem>();
	}

	public static SpriteRenderer Sprite(string name, Transform parent)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return go.Add<SpriteRenderer>();
	}

	/// <summary>The root Canvas (tagged Canvas) with the anchors the scripts look for.</summary>
	public static Transform Canvas()
	{
		var canvas = Node("Canvas", null, Screen.width / 2f, Screen.height / 2f, Screen.width, Screen.height);
		canvas.tag = "Canvas";
		foreach (string anchor in new[] { "Left_Anchor", "Left_Top_Anchor", "Right_Top_Anchor", "Middle_Anchor", "TalkUI", "HandUITipX" })
			Node(anchor, canvas.transform, 0, 0, Screen.width, Screen.height);
		return canvas.transform;
	}

	/// <summary>A preload entry for a page or popup: a Resources sprite.</summary>
	public static BasePageManager.Asset Asset(string path)
	{
		return new BasePageManager.Asset { path = path, type = BasePageManager.AssetType.Sprite, pivot = Vector2.one * 0.5f };
	}

	/// <summary>Preload entries for many Resources sprites.</summary>
	public static BasePageManager.Asset[] Sprites(params string[] paths)
	{
		var list = new List<BasePageManager.Asset>();
		foreach (string p in paths) list.Add(Asset(p));
		return list.ToArray();
	}
}
