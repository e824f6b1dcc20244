// Stand-in for the Unity engine (UnityEngine): Transform and RectTransform (2D: rotation about z
// composes positions; UI world space is screen space).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal Transform m_parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 localEulerAngles;

		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		public Transform root { get { return m_parent == null ? this : m_parent.root; } }

		public int childCount { get { return children.Count; } }

		public Transform GetChild(int index) { return children[index]; }

		public void SetAsLastSibling()
		{
			// A root transform stays where it is here, whereas Unity's SetAsLastSibling also moves
			// a root object to the end of its scene's root list.
			if (m_parent == null) return;
			m_parent.children.Remove(this);
			m_parent.children.Add(this);
		}

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
			bool wasActive = gameObject.activeInHierarchy;
			if (m_parent != null) m_parent.children.Remove(this);
			else GameObject.roots.Remove(gameObject);
			m_parent = parent;
			if (parent != null) parent.children.Add(this);
			else if (!gameObject.isAsset) GameObject.roots.Add(gameObject);
			if (worldPositionStays)
			{
				position = pos;
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				eulerAngles = euler;
			}
			if (!wasActive && gameObject.activeInHierarchy) gameObject.Activate();
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Vector3 lossyScale
		{
			get { return m_parent == null ? localScale : Vector3.Scale(m_parent.lossyScale, localScale); }
		}

		public Vector3 eulerAngles
		{
			get { return m_parent == null ? localEulerAngles : m_parent.eulerAngles + localEulerAngles; }
			set { localEulerAngles = m_parent == null ? value : value - m_parent.eulerAngles; }
		}

		public Quaternion rotation
		{
			get { return Quaternion.Euler(eulerAngles); }
			set { eulerAngles = value.eulerAngles; }
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 s = Vector3.Scale(lossyScale, p);
			float a = eulerAngles.z * Mathf.Deg2Rad, c = Mathf.Cos(a), n = Mathf.Sin(a);
			return position + new Vector3(s.x * c - s.y * n, s.x * n + s.y * c, s.z);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 d = p - position, ls = lossyScale;
			float a = -eulerAngles.z * Mathf.Deg2Rad, c = Mathf.Cos(a), n = Mathf.Sin(a);
			Vector3 r = new Vector3(d.x * c - d.y * n, d.x * n + d.y * c, d.z);
			return new Vector3(Div(r.x, ls.x), Div(r.y, ls.y), Div(r.z, ls.z));
		}

		/// <summary>Finds a child by name or by a path such as "a/b".</summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform next = null;
				foreach (Transform c in t.children)
					if (c.name == part) { next = c; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		internal virtual void CopyTo(Transform t)
		{
			t.localPosition = localPosition;
			t.localScale = localScale;
			t.localEulerAngles = localEulerAngles;
		}
	}

	public class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100);
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
		/// <summary>
		/// No member here reads either anchor, so anchoredPosition is plain localPosition and rect
		/// comes from sizeDelta alone; in Unity the anchors set the point anchoredPosition is
		/// measured from, and anchors that are apart add the parent's span to the rect's size.
		/// </summary>
		public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax = new Vector2(0.5f, 0.5f);

		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}

		public Rect rect
		{
			get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
		}

		public Vector2 offsetMin
		{
			get { return anchoredPosition - Vector2.Scale(sizeDelta, pivot); }
			set { Vector2 max = offsetMax; sizeDelta = max - value; anchoredPosition = value + Vector2.Scale(sizeDelta, pivot); }
		}

		public Vector2 offsetMax
		{
			get { return anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot); }
			set { Vector2 min = offsetMin; sizeDelta = value - min; anchoredPosition = min + Vector2.Scale(sizeDelta, pivot); }
		}

		public void GetWorldCorners(Vector3[] corners)
		{
			Rect r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}

		internal override void CopyTo(Transform t)
		{
			base.CopyTo(t);
			var r = t as RectTransform;
			if (r == null) return;
			r.sizeDelta = sizeDelta;
			r.pivot = pivot;
			r.anchorMin = anchorMin;
			r.anchorMax = anchorMax;
		}
	}
}
