// Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.Events,
// UnityEngine.EventSystems): the components and events the scripts use, keeping their state.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>
	/// Listeners on a component or game object are kept as (target, method, arguments), so that an
	/// instantiated copy calls its own parts.
	/// </summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		internal class Call
		{
			public object target;
			public MethodInfo method;
			public object[] args;
			public Delegate action;
		}

		internal List<Call> calls = new List<Call>();

		/// <summary>Wires a method by name, with fixed arguments, as the inspector does (host).</summary>
		public void AddPersistentListener(Object target, string methodName, params object[] args)
		{
			MethodInfo m = target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
				.First(x => x.Name == methodName && x.GetParameters().Length == args.Length);
			calls.Add(new Call { target = target, method = m, args = args });
		}

		internal void Add(Delegate d)
		{
			calls.Add(d.Target is Object && !d.Method.IsStatic ? new Call { target = d.Target, method = d.Method, action = d } : new Call { action = d });
		}

		internal void Remove(Delegate d)
		{
			calls.RemoveAll(c => c.action != null && c.action.Equals(d));
		}

		public void RemoveAllListeners() { calls.Clear(); }

		protected void InvokeCalls(object[] eventArgs)
		{
			foreach (Call c in calls.ToArray())
			{
				if (c.target is Object && !(Object)c.target) continue;
				object[] a = c.args ?? eventArgs;
				try
				{
					if (c.method != null) c.method.Invoke(c.target, c.method.GetParameters().Length == 0 ? null : a);
					else c.action.DynamicInvoke(a);
				}
				catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
		}

		internal UnityEventBase Copy(Dictionary<Object, Object> map)
		{
			var copy = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (Call c in calls)
			{
				Object mapped;
				if (c.target is Object && map != null && map.TryGetValue((Object)c.target, out mapped))
					copy.calls.Add(new Call { target = mapped, method = c.method, args = c.args == null ? null : c.args.Select(x => x is Object && map.ContainsKey((Object)x) ? map[(Object)x] : x).ToArray() });
				else
					copy.calls.Add(c);
			}
			return copy;
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { Add(call); }
		public void RemoveListener(UnityAction call) { Remove(call); }
		public void Invoke() { InvokeCalls(new object[0]); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void RemoveListener(UnityAction<T0> call) { Remove(call); }
		public void Invoke(T0 arg0) { InvokeCalls(new object[] { arg0 }); }
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
		public Vector2 delta;
		public Vector2 pressPosition;
		public GameObject pointerDrag;
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI
{
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public bool raycastTarget = true;
		public Material material;

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		public Sprite sprite;
		public Type type;
		public float fillAmount = 1f;
		public bool preserveAspect;

		public override void SetNativeSize()
		{
			if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
		}
	}

	public class RawImage : MaskableGraphic
	{
		public Texture texture;

		public override void SetNativeSize()
		{
			if (texture != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(texture.width, texture.height);
		}
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;

		public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }

		public bool IsInteractable() { return interactable && enabled; }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) onClick.Invoke();
		}
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		public ToggleEvent onValueChanged = new ToggleEvent();
		bool m_isOn = true;

		public bool isOn
		{
			get { return m_isOn; }
			set
			{
				if (m_isOn == value) return;
				m_isOn = value;
				onValueChanged.Invoke(value);
			}
		}

		public void OnPointerClick(PointerEventData eventData)
		{
			if (isActiveAndEnabled && interactable) isOn = !isOn;
		}
	}

	public class Scrollbar : Selectable
	{
		public float value;
		public float size = 0.2f;
	}

	public class ScrollRect : UIBehaviour
	{
		public RectTransform content;
		public RectTransform viewport;
		public bool horizontal = true, vertical = true;
		float m_horizontal, m_vertical;

		// The content cannot be moved past its ends, so a position is kept within 0..1.
		public float horizontalNormalizedPosition { get { return m_horizontal; } set { m_horizontal = Mathf.Clamp01(value); } }
		public float verticalNormalizedPosition { get { return m_vertical; } set { m_vertical = Mathf.Clamp01(value); } }
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}
