// Stand-in for the Unity engine (UnityEngine): objects with "fake null", game objects, components,
// transforms, the MonoBehaviour lifecycle, coroutines and the player loop on a simulated clock.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		internal bool isAsset;
		string m_name;

		public virtual string name { get { return m_name; } set { m_name = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return o != null; }

		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && destroyed); }

		public override int GetHashCode() { return base.GetHashCode(); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object obj, float t = 0f)
		{
			if ((object)obj == null) return;
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead."); return; }
			PlayerLoop.destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		public static void DestroyObject(Object obj, float t = 0f) { Destroy(obj, t); }

		/// <summary>
		/// allowDestroyingAssets is ignored in this stub: an asset is destroyed like any other
		/// object, unlike Unity, which refuses to destroy assets and logs an error unless this flag
		/// is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false)
		{
			if ((object)obj == null || obj.destroyed) return;
			if (obj is Transform) { Debug.LogError("Can't destroy Transform component of '" + obj.name + "'."); return; }
			obj.OnDestroyImmediate();
		}

		internal virtual void OnDestroyImmediate() { destroyed = true; }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			// On a child object this stub keeps the whole root hierarchy alive across loads,
			// unlike Unity, which works only for root objects and components on them and warns for
			// any other object.
			if (go) go.transform.root.gameObject.keep = true;
		}

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }

		static Object Clone(Object original, Transform parent)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (src == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType());
				CopySerialized(original, copy, null);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone;
			using (PlayerLoop.Suspend())
			{
				clone = CloneTree(src, map);
				foreach (var pair in map)
				{
					if (pair.Key is Component && !(pair.Key is Transform)) CopySerialized(pair.Key, pair.Value, map);
				}
				foreach (var pair in map)
				{
					if (pair.Key is Transform) ((Transform)pair.Key).CopyTo((Transform)pair.Value);
				}
				clone.name = src.name + "(Clone)";
				clone.transform.SetParent(parent, false);
			}
			clone.Activate();
			return original is Component ? map[original] : clone;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name, src.transform is RectTransform ? new Type[] { typeof(RectTransform) } : new Type[0]);
			go.tag = src.tag;
			go.m_activeSelf = src.m_activeSelf;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				Component nc = go.AddComponent(c.GetType());
				map[c] = nc;
			}
			foreach (Transform child in src.transform.children)
			{
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.SetParent(go.transform, false);
			}
			return go;
		}

		/// <summary>Copies the fields Unity serializes (public, not [NonSerialized]).</summary>
		internal static void CopySerialized(object from, object to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour) ((Behaviour)to).enabled = ((Behaviour)from).enabled;
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || !Serialized(f.FieldType)) continue;
					// Only public fields of game types are copied, so a private field marked
					// [SerializeField] keeps its default in the clone, unlike Unity, which copies
					// such fields too.
					if (!engine && !f.IsPublic) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static bool Serialized(Type t)
		{
			if (typeof(Delegate).IsAssignableFrom(t)) return false;
			if (typeof(Events.UnityEventBase).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || (t.IsSerializable && t.Assembly != typeof(object).Assembly);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			if (v is Object)
			{
				Object mapped;
				return map != null && map.TryGetValue((Object)v, out mapped) ? mapped : v;
			}
			Type t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || v is string) return v;
			if (v is Array)
			{
				Array a = (Array)v, b = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) b.SetValue(CopyValue(a.GetValue(i), map), i);
				return b;
			}
			if (v is IList && t.IsGenericType)
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object o in (IList)v) l.Add(CopyValue(o, map));
				return l;
			}
			if (v is Events.UnityEventBase) return ((Events.UnityEventBase)v).Copy(map);
			if (t.IsValueType || !t.IsSerializable || t.GetConstructor(Type.EmptyTypes) == null) return v;
			object copy = Activator.CreateInstance(t);
			CopySerialized(v, copy, map);
			return copy;
		}
	}

	public class GameObject : Object
	{
		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool m_activeSelf = true;
		internal bool keep;
		Transform m_transform;

		/// <summary>
		/// Any string is accepted as a tag in this stub, unlike Unity, which throws when a tag that
		/// is not defined in the project is set.
		/// </summary>
		public string tag = "Untagged";

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			m_transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			m_transform.m_gameObject = this;
			this.components.Add(m_transform);
			roots.Add(this);
			foreach (Type t in components)
				if (t != typeof(RectTransform) && t != typeof(Transform)) AddComponent(t);
		}

		public Transform transform { get { return m_transform; } }

		public bool activeSelf { get { return m_activeSelf; } }

		public bool activeInHierarchy
		{
			get { return !destroyed && !isAsset && m_activeSelf && (m_transform.parent == null || m_transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (m_activeSelf == value) return;
			if (!value)
			{
				var was = ActiveBehaviours();
				m_activeSelf = false;
				foreach (MonoBehaviour b in was) b.Disabled(true);
			}
			else
			{
				m_activeSelf = true;
				Activate();
			}
		}

		List<MonoBehaviour> ActiveBehaviours()
		{
			var list = new List<MonoBehaviour>();
			if (!activeInHierarchy) return list;
			foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>(false))
				if (b.enabled) list.Add(b);
			return list;
		}

		/// <summary>Runs Awake and OnEnable, in hierarchy order, for what has just become active.</summary>
		internal void Activate()
		{
			if (PlayerLoop.suspended > 0 || !activeInHierarchy) return;
			foreach (MonoBehaviour b in GetComponentsInChildren<MonoBehaviour>(false))
			{
				if (b.destroyed || !b.gameObject.activeInHierarchy) continue;
				b.Awaken();
				if (b.enabled && !b.destroyed && b.gameObject.activeInHierarchy) b.Enabled();
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			if (type == typeof(RectTransform) && !(m_transform is RectTransform))
			{
				var rt = new RectTransform();
				m_transform.CopyTo(rt);
				rt.m_gameObject = this;
				rt.children.AddRange(m_transform.children);
				foreach (Transform ch in rt.children) ch.m_parent = rt;
				if (m_transform.m_parent != null)
					m_transform.m_parent.children[m_transform.m_parent.children.IndexOf(m_transform)] = rt;
				rt.m_parent = m_transform.m_parent;
				components[0] = rt;
				m_transform = rt;
				return rt;
			}
			Component c = (Component)Activator.CreateInstance(type);
			c.m_gameObject = this;
			FillSerialized(c);
			components.Add(c);
			if (c is MonoBehaviour && PlayerLoop.suspended == 0 && activeInHierarchy)
			{
				var b = (MonoBehaviour)c;
				b.Awaken();
				if (b.enabled && !b.destroyed) b.Enabled();
			}
			return c;
		}

		/// <summary>As Unity's serializer does, leaves no serialized event, array or list null.</summary>
		static void FillSerialized(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
				{
					if (f.GetValue(c) != null || f.IsInitOnly) continue;
					if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
					else if (typeof(Events.UnityEventBase).IsAssignableFrom(f.FieldType) || (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)))
						f.SetValue(c, Activator.CreateInstance(f.FieldType));
				}
			}
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(this, list, includeInactive);
			return list.ToArray();
		}

		static void Collect<T>(GameObject go, List<T> list, bool includeInactive)
		{
			if (go.destroyed || (!includeInactive && !go.m_activeSelf)) return;
			foreach (Component c in go.components)
				if (!c.destroyed && c is T) list.Add((T)(object)c);
			foreach (Transform child in go.transform.children.ToArray())
				Collect(child.gameObject, list, includeInactive);
		}

		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToArray())
			{
				if (!(c is MonoBehaviour) || c.destroyed) continue;
				// When no component has the method, this stub does nothing, unlike Unity, whose
				// default SendMessage option requires a receiver and logs an error.
				MethodInfo m = PlayerLoop.FindMessage(c.GetType(), methodName, value == null ? 0 : 1);
				try { if (m != null) m.Invoke(c, value == null ? null : new object[] { value }); }
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
		}

		/// <summary>Finds an active object by name, or by a path such as "/Canvas/Middle_Anchor".</summary>
		public static GameObject Find(string name)
		{
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject root in roots.ToArray())
			{
				if (!root.activeInHierarchy) continue;
				if (name.StartsWith("/") || parts.Length > 1)
				{
					if (root.name != parts[0]) continue;
					Transform t = parts.Length == 1 ? root.transform : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1));
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
					continue;
				}
				foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
					if (t.name == name) return t.gameObject;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject root in roots.ToArray())
				foreach (Transform t in root.GetComponentsInChildren<Transform>(false))
					if (t.gameObject.tag == tag) return t.gameObject;
			// A tag that is not defined gives null in this stub, unlike Unity, which throws for a
			// tag missing from the tag list.
			return null;
		}

		internal override void OnDestroyImmediate()
		{
			var was = ActiveBehaviours();
			foreach (MonoBehaviour b in was) b.Disabled(true);
			Tear();
			if (m_transform.m_parent != null) m_transform.m_parent.children.Remove(m_transform);
			roots.Remove(this);
		}

		void Tear()
		{
			foreach (Transform child in m_transform.children.ToArray()) child.gameObject.Tear();
			foreach (Component c in components.ToArray())
			{
				if (c is MonoBehaviour) ((MonoBehaviour)c).Destroyed();
				c.destroyed = true;
			}
			destroyed = true;
		}
	}

	public class Component : Object
	{
		internal GameObject m_gameObject;

		public GameObject gameObject { get { return m_gameObject; } }

		public Transform transform { get { return m_gameObject.transform; } }

		public override string name { get { return m_gameObject.name; } set { m_gameObject.name = value; } }

		public T GetComponent<T>() { return m_gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_gameObject.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null) { m_gameObject.SendMessage(methodName, value); }

		internal override void OnDestroyImmediate()
		{
			if (this is MonoBehaviour)
			{
				var b = (MonoBehaviour)this;
				if (b.enabled && m_gameObject.activeInHierarchy) b.Disabled(true);
				b.Destroyed();
			}
			destroyed = true;
			m_gameObject.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value) return;
				m_enabled = value;
				var b = this as MonoBehaviour;
				if (b == null || destroyed || !gameObject.activeInHierarchy || PlayerLoop.suspended > 0) return;
				if (value) { b.Awaken(); b.Enabled(); }
				else b.Disabled(false);
			}
		}

		public bool isActiveAndEnabled { get { return m_enabled && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, enabledCalled;
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal void Awaken()
		{
			if (awoken) return;
			awoken = true;
			PlayerLoop.behaviours.Add(this);
			PlayerLoop.Send(this, "Awake");
		}

		internal void Enabled()
		{
			if (enabledCalled || destroyed) return;
			enabledCalled = true;
			PlayerLoop.Send(this, "OnEnable");
		}

		internal void Disabled(bool deactivated)
		{
			if (deactivated) StopAllCoroutines();
			if (!enabledCalled) return;
			enabledCalled = false;
			PlayerLoop.Send(this, "OnDisable");
		}

		internal void Destroyed()
		{
			StopAllCoroutines();
			foreach (var inv in PlayerLoop.invokes.ToArray()) if (inv.owner == this) PlayerLoop.invokes.Remove(inv);
			if (awoken && !destroyed) { destroyed = true; PlayerLoop.Send(this, "OnDestroy"); }
			destroyed = true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			coroutines.Add(co);
			co.Step();
			return co;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null) { routine.finished = true; coroutines.Remove(routine); }
		}

		public void StopAllCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray()) StopCoroutine(c);
		}

		/// <summary>
		/// A method name that matches nothing is dropped silently when the time comes, unlike
		/// Unity, which logs an error that the method couldn't be called.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			PlayerLoop.invokes.Add(new PlayerLoop.Invocation { owner = this, method = methodName, at = Time.time + time });
		}

		public static void print(object message) { Debug.Log(message); }
	}

	public class YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public class AsyncOperation : YieldInstruction
	{
		internal Action onDone;
		public bool isDone { get; internal set; }
		/// <summary>
		/// Progress jumps from 0 to 1 in this stub, unlike Unity, which reports values in between
		/// while the operation loads.
		/// </summary>
		public float progress { get { return isDone ? 1f : 0f; } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly MonoBehaviour owner;
		readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal bool finished;
		Func<bool> waitUntil;
		int yieldedFrame;
		internal bool atEndOfFrame;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			this.owner = owner;
			stack.Push(routine);
		}

		internal bool Ready { get { return !finished && Time.frameCount > yieldedFrame && (waitUntil == null || waitUntil()); } }

		/// <summary>Runs the routine until its next yield, and records what it waits for.</summary>
		internal void Step()
		{
			waitUntil = null;
			atEndOfFrame = false;
			yieldedFrame = Time.frameCount;
			while (!finished)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e)
				{
					Debug.LogException(e is TargetInvocationException ? e.InnerException : e);
					more = false;
					stack.Clear();
				}
				if (finished) return;
				if (!more)
				{
					if (stack.Count > 0) stack.Pop();
					if (stack.Count == 0) { finished = true; owner.coroutines.Remove(this); return; }
					continue;
				}
				object y = top.Current;
				if (y is CustomYieldInstruction)
				{
					var c = (CustomYieldInstruction)y;
					if (!c.keepWaiting) { waitUntil = () => true; return; }
					waitUntil = () => !c.keepWaiting;
				}
				else if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				else if (y is WaitForSeconds) { float at = Time.time + ((WaitForSeconds)y).seconds; waitUntil = () => Time.time >= at - 1e-5f; }
				else if (y is WaitForEndOfFrame) atEndOfFrame = true;
				else if (y is Coroutine) { var other = (Coroutine)y; waitUntil = () => other.finished; }
				else if (y is AsyncOperation) { var op = (AsyncOperation)y; waitUntil = () => op.isDone; }
				return;
			}
		}
	}

	/// <summary>
	/// The player loop of the stand-in: a fixed step of 1/60 s on a simulated clock, driven by the
	/// host and the tests.
	/// </summary>
	public static class PlayerLoop
	{
		/// <summary>
		/// Every frame advances the clock by exactly 1/60 s, so deltaTime never varies, unlike
		/// Unity, where it follows the real frame time.
		/// </summary>
		public const float step = 1f / 60f;
		internal static int suspended;
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		public static bool quit;

		internal class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float at;
		}

		sealed class Resume : IDisposable
		{
			public void Dispose() { suspended--; }
		}

		/// <summary>Holds back Awake/OnEnable while a scene or prefab is being built.</summary>
		public static IDisposable Suspend()
		{
			suspended++;
			return new Resume();
		}

		internal static MethodInfo FindMessage(Type type, string name, int args)
		{
			string key = type.FullName + ":" + name + ":" + args;
			MethodInfo found;
			if (messages.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args);
				if (found != null) break;
			}
			return messages[key] = found;
		}

		internal static void Send(MonoBehaviour b, string message)
		{
			MethodInfo m = FindMessage(b.GetType(), message, 0);
			if (m == null) return;
			try
			{
				object r = m.Invoke(b, null);
				// Any message that returns IEnumerator is started as a coroutine here, Awake and
				// OnEnable included, unlike Unity, which allows coroutines only for some messages
				// such as Start and reports an error for Awake.
				if (r is IEnumerator && !b.destroyed && b.gameObject.activeInHierarchy) b.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		static bool Live(MonoBehaviour b) { return !b.destroyed && b.enabled && b.gameObject.activeInHierarchy; }

		/// <summary>Plays one frame.</summary>
		public static void Step()
		{
			Time.Advance(step);
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (Live(b) && !b.started) { b.started = true; Send(b, "Start"); }
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (Live(b) && b.started) Send(b, "Update");
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				foreach (Coroutine c in b.coroutines.ToArray())
					if (!c.atEndOfFrame && c.Ready && !b.destroyed) c.Step();
			}
			foreach (Invocation i in invokes.ToArray())
			{
				if (i.at > Time.time + 1e-5f || !invokes.Remove(i)) continue;
				if (i.owner) Send(i.owner, i.method);
			}
			DG.Tweening.DOTween.ManualUpdate(Time.deltaTime);
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				if (Live(b) && b.started) Send(b, "LateUpdate");
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
			{
				foreach (Coroutine c in b.coroutines.ToArray())
					if (c.atEndOfFrame && !b.destroyed) c.Step();
			}
			foreach (var d in destroyQueue.ToArray())
			{
				if (d.Value > Time.time + 1e-5f) continue;
				destroyQueue.Remove(d);
				Object.DestroyImmediate(d.Key);
			}
			behaviours.RemoveAll(b => b.destroyed);
			Input.EndFrame();
			SceneManagement.SceneManager.LoadPending();
		}

		/// <summary>Plays frames for the given simulated time.</summary>
		public static void Run(float seconds)
		{
			int frames = Mathf.RoundToInt(seconds / step);
			for (int i = 0; i < frames && !quit; i++) Step();
		}

		/// <summary>Drops every object, listener and timer, for a new start (tests).</summary>
		public static void Reset()
		{
			foreach (GameObject go in GameObject.roots.ToArray()) Object.DestroyImmediate(go);
			GameObject.roots.Clear();
			behaviours.Clear();
			destroyQueue.Clear();
			invokes.Clear();
			DG.Tweening.DOTween.KillAll();
			Time.Reset();
			Input.EndFrame();
			quit = false;
			SceneManagement.SceneManager.Reset();
			PlayerPrefs.Reload();
		}
	}
}
