// Stand-in for the Unity engine (UnityEngine): time, input, application, screen, logging,
// PlayerPrefs, Resources, scenes, WWW, assets (art is a blank placeholder), audio and renderers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; private set; }
		public static float deltaTime { get; private set; }
		public static float timeScale = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			deltaTime = dt * timeScale;
			time += deltaTime;
		}

		internal static void Reset()
		{
			time = deltaTime = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	/// <summary>Input as the host sets it: a key or tap lasts one frame.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		static readonly HashSet<int> buttons = new HashSet<int>();
		public static Vector3 acceleration;
		public static bool multiTouchEnabled = true;

		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key); }
		public static bool GetMouseButtonDown(int button) { return buttons.Contains(button); }

		public static void PressKey(KeyCode key) { keys.Add(key); }
		public static void PressMouseButton(int button) { buttons.Add(button); }

		internal static void EndFrame()
		{
			keys.Clear();
			buttons.Clear();
		}
	}

	public static class Application
	{
		static string m_persistentDataPath = Path.Combine(Path.GetTempPath(), "game-data");
		public static int targetFrameRate = -1;
		public static string streamingAssetsPath = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");

		/// <summary>
		/// The platform is fixed at LinuxPlayer and isEditor at false, unlike Unity, which reports
		/// the platform actually running.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
		public static bool isEditor { get { return false; } }

		public static string persistentDataPath
		{
			get { return m_persistentDataPath; }
			set { m_persistentDataPath = value; PlayerPrefs.Reload(); }
		}

		/// <summary>
		/// Only logs the URL, unlike Unity, which opens it with the system's browser or handler.
		/// </summary>
		public static void OpenURL(string url) { Debug.Log("Open URL: " + url); }

		public static void Quit()
		{
			Debug.Log("Application quit");
			PlayerLoop.quit = true;
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed and writable here, unlike Unity's read-only properties that report the real screen
		/// size.
		/// </summary>
		public static int width = 1080;
		public static int height = 1920;
	}

	public static class Debug
	{
		public static Action<string> output = Console.WriteLine;

		public static void Log(object message) { output(message == null ? "Null" : message.ToString()); }
		public static void LogError(object message) { output("Error: " + message); }
		public static void LogException(Exception e) { output("Exception: " + e); }
	}

	/// <summary>Preferences kept in a file under Application.persistentDataPath.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> values;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }

		static Dictionary<string, string> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (File.Exists(FilePath))
				{
					foreach (string line in File.ReadAllLines(FilePath))
					{
						int i = line.IndexOf('=');
						if (i > 0) values[Uri.UnescapeDataString(line.Substring(0, i))] = Uri.UnescapeDataString(line.Substring(i + 1));
					}
				}
				return values;
			}
		}

		internal static void Reload() { values = null; }

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			return Values.TryGetValue(key, out v) ? int.Parse(v) : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string v;
			return Values.TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		/// <summary>
		/// Writes the whole file on every set, unlike Unity, which keeps changes in memory until
		/// Save or quit.
		/// </summary>
		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
			Debug.Log("Saved: " + key + " = " + value);
		}

		public static void Save()
		{
			Directory.CreateDirectory(Application.persistentDataPath);
			File.WriteAllLines(FilePath, Values.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value)));
		}
	}

	public class ResourceRequest : AsyncOperation
	{
		public Object asset { get; internal set; }
	}

	/// <summary>Prefabs registered by the host under their path; art loads as a blank placeholder.</summary>
	public static class Resources
	{
		static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

		public static void Register(string path, Func<GameObject> build) { builders[path] = build; prefabs.Remove(path); }

		static GameObject Prefab(string path)
		{
			GameObject go;
			if (prefabs.TryGetValue(path, out go) && go) return go;
			Func<GameObject> build;
			if (!builders.TryGetValue(path, out build)) return null;
			using (PlayerLoop.Suspend()) go = build();
			GameObject.roots.Remove(go);
			foreach (Transform t in go.GetComponentsInChildren<Transform>(true)) t.gameObject.isAsset = true;
			return prefabs[path] = go;
		}

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type type)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type) || type == typeof(Object))
			{
				GameObject go = Prefab(path);
				if (go == null) return null;
				return type == typeof(GameObject) || type == typeof(Object) ? go : go.GetComponent(type);
			}
			return Placeholder(path, type);
		}

		internal static Object Placeholder(string path, Type type)
		{
			string name = Path.GetFileNameWithoutExtension(path);
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), Vector2.one * 0.5f, 100f);
			if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(4, 4) { name = name };
			if (type == typeof(AudioClip)) return new AudioClip { name = path };
			if (type == typeof(TextAsset)) return new TextAsset { name = name };
			return null;
		}

		/// <summary>
		/// Always returns an empty array, unlike Unity, which returns every matching asset under
		/// the folder.
		/// </summary>
		public static T[] LoadAll<T>(string path) where T : Object
		{
			return new T[0];
		}

		/// <summary>
		/// Loads synchronously and is done on return, unlike Unity, which completes over later
		/// frames.
		/// </summary>
		public static ResourceRequest LoadAsync<T>(string path) where T : Object
		{
			return new ResourceRequest { asset = Load(path, typeof(T)), isDone = true };
		}

		public static AsyncOperation UnloadUnusedAssets() { return new AsyncOperation { isDone = true }; }
	}

	public class Texture : Object
	{
		public int width, height;
		public TextureWrapMode wrapMode;
		public FilterMode filterMode;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; name = ""; }

		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

		/// <summary>Reads the screen; nothing is rendered here, so the pixels stay blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true) { }

		public void Apply() { }

		/// <summary>Writes a real PNG of the texture's size with blank (white) pixels.</summary>
		public byte[] EncodeToPNG()
		{
			var raw = new MemoryStream();
			byte[] row = new byte[1 + width * 3];
			for (int i = 1; i < row.Length; i++) row[i] = 255;
			using (var z = new System.IO.Compression.ZLibStream(raw, System.IO.Compression.CompressionLevel.Optimal, true))
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new MemoryStream();
			WriteBE(ihdr, width); WriteBE(ihdr, height);
			ihdr.Write(new byte[] { 8, 2, 0, 0, 0 }, 0, 5);
			Chunk(png, "IHDR", ihdr.ToArray());
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteBE(Stream s, int v) { s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v }, 0, 4); }

		static void Chunk(Stream s, string type, byte[] data)
		{
			WriteBE(s, data.Length);
			byte[] body = System.Text.Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			s.Write(body, 0, body.Length);
			uint crc = 0xFFFFFFFF;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			WriteBE(s, (int)~crc);
		}
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Rect textureRect { get { return rect; } }
		public bool packed { get { return false; } }

		internal Sprite(Texture2D texture, Rect rect) { this.texture = texture; this.rect = rect; name = texture.name; }

		/// <summary>
		/// Pivot, pixels per unit, extrude and mesh type are ignored here; Unity uses them to build
		/// the sprite.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f, uint extrude = 0, SpriteMeshType meshType = SpriteMeshType.Tight)
		{
			return new Sprite(texture, rect);
		}
	}

	public class TextAsset : Object
	{
		public string text = "";
	}

	public class Material : Object
	{
		/// <summary>
		/// Does nothing, unlike Unity, which sets the named texture property on the material.
		/// </summary>
		public void SetTexture(string name, Texture value) { }
	}

	/// <summary>Reads a file:// URL or a path; a missing file sets error and gives the placeholder texture.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		readonly byte[] data;
		public string url { get; private set; }
		public string error { get; private set; }
		/// <summary>
		/// The file is read whole in the constructor, so this is true at once; Unity's WWW fetches
		/// over later frames.
		/// </summary>
		public bool isDone { get { return true; } }
		public override bool keepWaiting { get { return false; } }

		public WWW(string url)
		{
			this.url = url;
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			try { data = File.ReadAllBytes(path); }
			catch (Exception e) when (e is IOException || e is UnauthorizedAccessException) { error = "Couldn't open file " + path; }
		}

		public byte[] bytes { get { return data ?? new byte[0]; } }

		public Texture2D texture
		{
			get
			{
				int w = 8, h = 8;
				byte[] d = bytes;
				if (d.Length > 24 && d[0] == 137 && d[1] == 80)
				{
					w = d[16] << 24 | d[17] << 16 | d[18] << 8 | d[19];
					h = d[20] << 24 | d[21] << 16 | d[22] << 8 | d[23];
				}
				else if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
				{
					for (int i = 2; i + 9 < d.Length;)
					{
						if (d[i] != 0xFF) break;
						byte marker = d[i + 1];
						int len = d[i + 2] << 8 | d[i + 3];
						if (marker >= 0xC0 && marker <= 0xC3) { h = d[i + 5] << 8 | d[i + 6]; w = d[i + 7] << 8 | d[i + 8]; break; }
						i += 2 + len;
					}
				}
				return new Texture2D(w, h) { name = Path.GetFileName(url) };
			}
		}

		public Texture2D textureNonReadable { get { return texture; } }

		public void Dispose() { }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = clip != null;
			if (clip != null) Debug.Log("Sound: " + clip.name + (loop ? " (loop)" : ""));
		}

		/// <summary>
		/// Only logs the clip name and ignores volumeScale; Unity plays the sound.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null) Debug.Log("Sound: " + clip.name);
		}

		public void Stop()
		{
			if (isPlaying && clip != null) Debug.Log("Sound stopped: " + clip.name);
			isPlaying = false;
		}
	}

	public static class AudioListener
	{
		public static float volume = 1f;
		public static bool pause;
	}

	public class Renderer : Component
	{
		public bool enabled = true;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	/// <summary>Records the state it is told to play; nothing is animated.</summary>
	public class Animator : Behaviour
	{
		public string state { get; private set; }

		public void Play(string stateName) { state = stateName; }

	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
	}

	/// <summary>Device-only Java bridge; never reached on this platform.</summary>
	public class AndroidJavaObject : IDisposable
	{
		public T GetStatic<T>(string fieldName) { throw new NotSupportedException("AndroidJavaObject is only on Android"); }

		public void Call(string methodName, params object[] args) { throw new NotSupportedException("AndroidJavaObject is only on Android"); }

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) { }
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }

		/// <summary>The root objects, those kept across loads included.</summary>
		public GameObject[] GetRootGameObjects() { return GameObject.roots.Where(g => !g.destroyed).ToArray(); }
	}

	/// <summary>Scenes the host registers by name and build index; a load replaces every root object not kept.</summary>
	public static class SceneManager
	{
		static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static Scene active;
		static string pending;
		static AsyncOperation pendingOp;

		public static void Register(string name, Action build)
		{
			scenes.RemoveAll(s => s.Key == name);
			scenes.Add(new KeyValuePair<string, Action>(name, build));
		}

		public static Scene GetActiveScene() { return active; }

		public static void LoadScene(string sceneName) { pending = sceneName; pendingOp = null; }

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			LoadScene(sceneName);
			return pendingOp = new AsyncOperation();
		}

		internal static void LoadPending()
		{
			if (pending == null) return;
			string name = pending;
			AsyncOperation op = pendingOp;
			pending = null;
			foreach (GameObject root in GameObject.roots.ToArray())
				if (!root.keep) Object.DestroyImmediate(root);
			// An unregistered name still destroys every unkept root and gives buildIndex -1,
			// whereas Unity logs an error and leaves the current scene loaded.
			int index = scenes.FindIndex(s => s.Key == name);
			active = new Scene { name = name, buildIndex = index };
			var before = new HashSet<GameObject>(GameObject.roots);
			using (PlayerLoop.Suspend())
			{
				if (index >= 0) scenes[index].Value();
			}
			Debug.Log("Scene loaded: " + name);
			foreach (GameObject root in GameObject.roots.ToArray())
				if (!before.Contains(root)) root.Activate();
			if (op != null) op.isDone = true;
		}

		internal static void Reset()
		{
			pending = null;
			pendingOp = null;
			active = new Scene();
		}
	}
}
