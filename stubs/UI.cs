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

		/// <summary>
		/// Listeners added through AddListener are copied too, and any whose target is in the map
		/// are retargeted at its copy; Unity's Instantiate carries only the persistent,
		/// inspector-wired listeners and leaves runtime ones behind.
		/// </summary>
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
		public void Invoke() { InvokeCalls(new object[0]); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { Add(call); }
		public void Invoke(T0 arg0) { InvokeCalls(new object[] { arg0 }); }
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
		public Vector2 position;
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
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

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public virtual void SetNativeSize() { }
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;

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
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
		public Graphic targetGraphic;

		/// <summary>
		/// When targetGraphic is not an Image, this falls back to an Image on the same object,
		/// where Unity's Selectable.image gives null.
		/// </summary>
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

		// Where content stands within viewport: 0 at its left or bottom end, 1 at its right or top
		// end. The content cannot be moved past its ends, so a new position is kept within 0..1.
		public float horizontalNormalizedPosition { get { return Position(0); } set { Move(0, value); } }
		public float verticalNormalizedPosition { get { return Position(1); } set { Move(1, value); } }

		float Position(int axis)
		{
			float below, hidden;
			Measure(axis, out below, out hidden);
			// Content no larger than the viewport reads 0 here; Unity's ScrollRect reads 1 when
			// the viewport's lower edge lies past the content's.
			return hidden > 0 ? below / hidden : 0;
		}

		void Move(int axis, float value)
		{
			float below, hidden;
			Measure(axis, out below, out hidden);
			float by = below - Mathf.Clamp01(value) * hidden;
			content.anchoredPosition += axis == 0 ? new Vector2(by, 0) : new Vector2(0, by);
		}

		// How far the content reaches past the viewport's lower end, and how much of it the
		// viewport cannot show, in the viewport's space.
		void Measure(int axis, out float below, out float hidden)
		{
			var corners = new Vector3[4];
			content.GetWorldCorners(corners);
			Vector3 min = viewport.InverseTransformPoint(corners[0]), max = viewport.InverseTransformPoint(corners[2]);
			Rect view = viewport.rect;
			below = axis == 0 ? view.xMin - min.x : view.yMin - min.y;
			hidden = axis == 0 ? max.x - min.x - view.width : max.y - min.y - view.height;
		}
	}

	public class InputField : Selectable
	{
		public string text = "";
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
