// Stand-in for DOTween (DG.Tweening): a small tween engine driven by the stand-in player loop.
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening.Core
{
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease
	{
		Linear,
		InSine, OutSine,
		InQuad, OutQuad,
		InOutCubic,
		InQuart, OutQuart,
		InBack, OutBack
	}

	public enum LoopType { Restart, Yoyo }

	public enum RotateMode { Fast, FastBeyond360 }

	// A tween or sequence: delay, loops, ease and callbacks; time is counted from its first update.
	public abstract class Tween
	{
		internal const double Eps = 1e-5;
		internal object target;
		internal float duration, delay;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease;
		internal TweenCallback onUpdate, onComplete;
		internal bool active = true, playing = true, started, completed;
		internal double elapsed;          // time since the first update, delay included
		internal Sequence parent;         // set when the tween is nested in a sequence
		internal float seqStart;          // where it starts inside its sequence

		// Captures start values; called once, when the delay is over.
		internal abstract void Startup();

		// Shows the state at pos seconds into the current loop; false when the tween must die.
		internal abstract bool Apply(float pos);

		// Full length with delay and all loops (endless loops count once, as in a sequence).
		internal double Full { get { return delay + (double)duration * Math.Max(loops, 1); } }

		// Moves the tween to a time counted from its first update, applying values and firing
		// callbacks. False when its target was destroyed or its setter failed (kill it silently).
		internal bool Goto(double time)
		{
			if (target is UnityEngine.Object o && o == null) return false;
			elapsed = time;
			double t = time - delay;
			if (t < -Eps) return true;
			if (t < 0) t = 0;
			try
			{
				if (!started)
				{
					started = true;
					Startup();
					if (!active) return true;
				}
				bool complete = loops >= 0 && t >= (double)duration * loops - Eps;
				int loop;
				double pos;
				if (complete) { loop = loops - 1; pos = duration; }
				else if (duration <= 0) { loop = 0; pos = 0; }
				else
				{
					loop = (int)Math.Floor(t / duration);
					pos = Math.Max(0, t - (double)loop * duration);
				}
				if (loopType == LoopType.Yoyo && loop % 2 == 1) pos = duration - pos;
				if (!Apply((float)pos)) return false;
				if (!active) return true;
				DOTween.Call(onUpdate);
				if (!active) return true;
				bool was = completed;
				completed = complete;
				if (complete && !was) DOTween.Call(onComplete);
				return true;
			}
			catch (Exception e)
			{
				Debug.LogException(e);
				return false;
			}
		}

		internal virtual void Die()
		{
			active = false;
		}
	}

	// A tween of one value: startup captures the start, apply takes the eased progress (0..1,
	// overshooting for Back eases).
	public sealed class Tweener : Tween
	{
		readonly Action startup;
		readonly Action<float> apply;

		internal Tweener(object target, float duration, Action startup, Action<float> apply)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
			this.apply = apply;
			ease = Ease.OutQuad;
			DOTween.Add(this);
		}

		internal override void Startup() { startup(); }

		internal override bool Apply(float pos)
		{
			apply(EaseCurve.Evaluate(ease, pos, duration));
			return true;
		}

		// A tween from the getter's value (read at startup) to end.
		internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
		{
			T start = default(T);
			return new Tweener(target, duration, () => start = get(), p => set(lerp(start, end, p)));
		}
	}

	// Nested tweens placed one after another; the sequence drives them, they are not updated alone.
	public sealed class Sequence : Tween
	{
		internal readonly List<Tween> items = new List<Tween>();

		internal Sequence()
		{
			ease = Ease.Linear;
			DOTween.Add(this);
		}

		internal override void Startup() { }

		internal override bool Apply(float pos)
		{
			double at = duration > 0 ? duration * EaseCurve.Evaluate(ease, pos, duration) : 0;
			// Tweens that move back are rewound last to first, so the earliest one's start values
			// win (a loop restart); then the rest move forward in order.
			for (int i = items.Count - 1; i >= 0 && active; i--)
			{
				Tween c = items[i];
				double want = Want(c, at);
				if (c.active && c.started && want < c.elapsed - Eps && !c.Goto(want)) c.Die();
			}
			for (int i = 0; i < items.Count && active; i++)
			{
				Tween c = items[i];
				if (!c.active || at < c.seqStart - Eps) continue;
				double want = Want(c, at);
				if ((want > c.elapsed + Eps || !c.started) && !c.Goto(want)) c.Die();
			}
			// A nested tween that failed (destroyed target) is dropped and its time slot stays;
			// the sequence dies only when nothing is left and it has no callbacks.
			if (items.RemoveAll(c => !c.active) > 0 && items.Count == 0 && onComplete == null && onUpdate == null) return false;
			return true;
		}

		static double Want(Tween c, double at)
		{
			return Math.Max(0, Math.Min(c.Full, at - c.seqStart));
		}

		internal override void Die()
		{
			active = false;
			foreach (Tween c in items) c.Die();
		}
	}

	// Unity waits on this while the tween is alive and not complete.
	sealed class TweenCompletion : CustomYieldInstruction
	{
		readonly Tween tween;

		public TweenCompletion(Tween tween) { this.tween = tween; }

		public override bool keepWaiting { get { return tween.active && !tween.completed; } }
	}

	// DOTween's ease curves; time and duration in seconds. Back eases overshoot by 1.70158.
	static class EaseCurve
	{
		const double S = 1.70158;

		public static float Evaluate(Ease ease, double time, double duration)
		{
			double x = duration > 0 ? Math.Min(1, Math.Max(0, time / duration)) : 1;
			switch (ease)
			{
				case Ease.InSine: return (float)(1 - Math.Cos(x * Math.PI / 2));
				case Ease.OutSine: return (float)Math.Sin(x * Math.PI / 2);
				case Ease.InQuad: return (float)(x * x);
				case Ease.OutQuad: return (float)(-x * (x - 2));
				case Ease.InOutCubic: return (float)(x < 0.5 ? 4 * x * x * x : 0.5 * (Math.Pow(2 * x - 2, 3) + 2));
				case Ease.InQuart: return (float)Math.Pow(x, 4);
				case Ease.OutQuart: return (float)(1 - Math.Pow(x - 1, 4));
				case Ease.InBack: return (float)(x * x * ((S + 1) * x - S));
				case Ease.OutBack: x -= 1; return (float)(x * x * ((S + 1) * x + S) + 1);
				default: return (float)x;
			}
		}
	}

	public static class DOTween
	{
		static readonly List<Tween> tweens = new List<Tween>();
		static bool updating;

		internal static void Add(Tween t) { tweens.Add(t); }

		// Runs a callback; an exception is logged and does not stop the other tweens.
		internal static void Call(TweenCallback callback)
		{
			if (callback == null) return;
			try { callback(); }
			catch (Exception e) { Debug.LogException(e); }
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return Tweener.Make<float>(null, () => getter(), v => setter(v), endValue, duration, (a, b, p) => a + (b - a) * p);
		}

		public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
		{
			return Tweener.Make<int>(null, () => getter(), v => setter(v), endValue, duration, (a, b, p) => (int)Math.Round(a + (b - a) * (double)p));
		}

		// Kills the running top-level tweens whose target is the given object.
		public static int Kill(object targetOrId, bool complete = false)
		{
			if (targetOrId == null) return 0;
			int n = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.active && t.parent == null && ReferenceEquals(t.target, targetOrId)) { t.Kill(complete); n++; }
			}
			return n;
		}

		public static int KillAll(bool complete = false)
		{
			int n = 0;
			foreach (Tween t in tweens.ToArray())
			{
				if (t.active && t.parent == null) { t.Kill(complete); n++; }
			}
			Compact();
			return n;
		}

		public static int PauseAll()
		{
			return SetPlaying(false);
		}

		public static int PlayAll()
		{
			return SetPlaying(true);
		}

		static int SetPlaying(bool playing)
		{
			int n = 0;
			foreach (Tween t in tweens)
			{
				if (t.active && t.parent == null && t.playing != playing) { t.playing = playing; n++; }
			}
			return n;
		}

		// Advances every playing tween by the scaled frame time; the player loop calls it once a
		// frame. Tweens created meanwhile (in callbacks) wait for the next frame.
		public static void ManualUpdate(float deltaTime)
		{
			updating = true;
			int count = tweens.Count;
			for (int i = 0; i < count; i++)
			{
				Tween t = tweens[i];
				if (!t.active || !t.playing || t.parent != null) continue;
				if (!t.Goto(t.elapsed + deltaTime) || t.completed) t.Die();
			}
			updating = false;
			Compact();
		}

		static void Compact()
		{
			if (!updating) tweens.RemoveAll(t => !t.active || t.parent != null);
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			if (t != null) t.ease = ease;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops) where T : Tween
		{
			return t.SetLoops(loops, LoopType.Restart);
		}

		// -1 loops forever; 0 counts as 1, as in DOTween.
		public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
		{
			if (t == null) return t;
			t.loops = loops < -1 ? -1 : loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			if (t != null) t.delay = delay;
			return t;
		}

		public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null) t.onUpdate = action;
			return t;
		}

		// Fires once when all loops are done; never for endless loops.
		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			if (t != null) t.onComplete = action;
			return t;
		}

		// Nests a tween at the current end of the sequence (endless loops are played once).
		public static Sequence Append(this Sequence s, Tween t)
		{
			if (s == null || t == null || !t.active || t.parent != null) return s;
			if (t.loops < 0) t.loops = 1;
			t.parent = s;
			t.seqStart = s.duration;
			s.items.Add(t);
			s.duration += (float)t.Full;
			return s;
		}

		public static Sequence AppendInterval(this Sequence s, float interval)
		{
			if (s != null) s.duration += interval;
			return s;
		}
	}

	public static class TweenExtensions
	{
		// With complete, a finite tween first jumps to its end (applying it and firing OnComplete).
		public static void Kill(this Tween t, bool complete = false)
		{
			if (t == null || !t.active || t.parent != null) return;
			if (complete && t.loops >= 0 && !t.completed) t.Goto(Math.Max(t.elapsed, t.Full));
			t.Die();
		}

		public static T Play<T>(this T t) where T : Tween
		{
			if (t != null && t.active) t.playing = true;
			return t;
		}

		public static CustomYieldInstruction WaitForCompletion(this Tween t)
		{
			return t == null ? null : new TweenCompletion(t);
		}
	}

	// Transform, component and renderer shortcuts.
	public static class ShortcutExtensions
	{
		static float Lerp(float a, float b, float p, bool snap)
		{
			float v = a + (b - a) * p;
			return snap ? (float)Math.Round(v) : v;
		}

		static Vector3 Lerp(Vector3 a, Vector3 b, float p, bool snap)
		{
			return new Vector3(Lerp(a.x, b.x, p, snap), Lerp(a.y, b.y, p, snap), Lerp(a.z, b.z, p, snap));
		}

		internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration, bool snap = false)
		{
			return Tweener.Make(target, get, set, end, duration, (a, b, p) => Lerp(a, b, p, snap));
		}

		internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snap = false)
		{
			return Tweener.Make(target, get, set, end, duration, (a, b, p) => Lerp(a, b, p, snap));
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.position, v => target.position = v, endValue, duration, snapping);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.position.x, x => { Vector3 v = target.position; v.x = x; target.position = v; }, endValue, duration, snapping);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.position.y, y => { Vector3 v = target.position; v.y = y; target.position = v; }, endValue, duration, snapping);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return Vector(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.localPosition.x, x => { Vector3 v = target.localPosition; v.x = x; target.localPosition = v; }, endValue, duration, snapping);
		}

		public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return Float(target, () => target.localPosition.y, y => { Vector3 v = target.localPosition; v.y = y; target.localPosition = v; }, endValue, duration, snapping);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return Vector(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return Float(target, () => target.localScale.y, y => { Vector3 v = target.localScale; v.y = y; target.localScale = v; }, endValue, duration);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, false, endValue, duration, mode);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, true, endValue, duration, mode);
		}

		// Interpolates euler angles: Fast takes the shortest way on each axis, FastBeyond360 goes
		// the full distance (720 spins twice).
		static Tweener Rotate(Transform target, bool local, Vector3 end, float duration, RotateMode mode)
		{
			Vector3 start = Vector3.zero, change = Vector3.zero;
			return new Tweener(target, duration, () =>
			{
				start = local ? target.localEulerAngles : target.eulerAngles;
				change = end - start;
				if (mode == RotateMode.Fast) change = new Vector3(Shortest(change.x), Shortest(change.y), Shortest(change.z));
			}, p =>
			{
				Vector3 v = start + change * p;
				if (local) target.localEulerAngles = v;
				else target.eulerAngles = v;
			});
		}

		static float Shortest(float delta)
		{
			delta %= 360f;
			return delta > 180f ? delta - 360f : delta < -180f ? delta + 360f : delta;
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
		}

		// Kills the running tweens whose target is this component.
		public static int DOKill(this Component target, bool complete = false)
		{
			return DOTween.Kill(target, complete);
		}
	}

	// UI shortcuts.
	public static class DOTweenModuleUI
	{
		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return ShortcutExtensions.Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return ShortcutExtensions.Float(target, () => target.alpha, a => target.alpha = a, endValue, duration);
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return ShortcutExtensions.Vector(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
		}

		public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return ShortcutExtensions.Float(target, () => target.anchoredPosition.x, x => { Vector2 v = target.anchoredPosition; v.x = x; target.anchoredPosition = v; }, endValue, duration, snapping);
		}

		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
		{
			return ShortcutExtensions.Float(target, () => target.anchoredPosition.y, y => { Vector2 v = target.anchoredPosition; v.y = y; target.anchoredPosition = v; }, endValue, duration, snapping);
		}

		public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return ShortcutExtensions.Vector(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, snapping);
		}

		public static Tweener DOHorizontalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
		{
			return ShortcutExtensions.Float(target, () => target.horizontalNormalizedPosition, v => target.horizontalNormalizedPosition = v, endValue, duration, snapping);
		}

		public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false)
		{
			return ShortcutExtensions.Float(target, () => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = v, endValue, duration, snapping);
		}

		// Types endValue over the tween, as DOTween's string plugin: the first eased share of the
		// new characters, followed by what is left of the old text. With rich text, tags do not
		// count as characters and open ones are closed.
		public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true)
		{
			string to = endValue ?? "", from = "";
			int toLen = Plain(to, richTextEnabled).Length;
			return new Tweener(target, duration, () =>
			{
				from = Plain(target.text ?? "", richTextEnabled);
				if (to.Trim().Length > 0) Debug.Log("Text: " + to);
			}, p =>
			{
				int n = Math.Max(0, Math.Min(toLen, (int)Math.Round(toLen * p)));
				string s = Visible(to, n, richTextEnabled);
				if (n < toLen && n < from.Length)
				{
					int keep = from.Length > toLen ? from.Length - (int)(from.Length * ((float)n / toLen)) : from.Length - n;
					s += from.Substring(n, keep);
				}
				target.text = s;
			});
		}

		static string Plain(string s, bool rich)
		{
			return rich ? Regex.Replace(s, "<[^>]*>", "") : s;
		}

		// The first n visible characters of s, keeping rich text tags whole.
		static string Visible(string s, int n, bool rich)
		{
			if (!rich) return s.Substring(0, n);
			var sb = new StringBuilder();
			var open = new Stack<string>();
			for (int i = 0; i < s.Length; i++)
			{
				int end = s[i] == '<' ? s.IndexOf('>', i) : -1;
				if (end > 0)
				{
					string tag = s.Substring(i, end - i + 1);
					if (tag.StartsWith("</")) { if (open.Count > 0) open.Pop(); }
					else open.Push(tag.Substring(1, tag.Length - 2).Split('=', ' ')[0]);
					sb.Append(tag);
					i = end;
					continue;
				}
				if (n-- <= 0) break;
				sb.Append(s[i]);
			}
			foreach (string name in open) sb.Append("</").Append(name).Append('>');
			return sb.ToString();
		}
	}
}
