// Stand-in for DOTween (DG.Tweening): the static DOTween class, the shortcut extensions on
// Transform/RectTransform and the chained settings. See Tween.cs.
using System;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
	/// <summary>
	/// Imitates DOTween's entry points by building TweenerCore objects over getter and setter
	/// delegates and by flagging entries of TweenManager.active as killed.
	/// </summary>
	public static class DOTween
	{
		/// <summary>
		/// Does nothing in this stub, whereas DOTween's Init applies the given settings and sets up
		/// its engine.
		/// </summary>
		public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null)
		{
		}

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		public static Tweener To(DOGetter<Vector2> getter, DOSetter<Vector2> setter, Vector2 endValue, float duration)
		{
			return new TweenerCore<Vector2>(null, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
		}

		public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3>(null, getter, setter, endValue, duration, ShortcutExtensions.Lerp, (a, b) => a + b);
		}

		public static bool IsTweening(object targetOrId)
		{
			foreach (var t in TweenManager.active)
				if (t.target == targetOrId && !t.killed && !t.completed)
					return true;
			return false;
		}

		public static int Kill(object targetOrId)
		{
			int n = 0;
			foreach (var t in TweenManager.active)
				if (t.target == targetOrId && !t.killed)
				{
					t.killed = true;
					n++;
				}
			return n;
		}

		public static void KillAll(bool complete = false)
		{
			foreach (var t in TweenManager.active.ToArray())
			{
				if (complete && t.loops >= 0)
					t.Goto(t.FullDuration);
				t.killed = true;
			}
			TweenManager.active.Clear();
		}
	}

	public static class ShortcutExtensions
	{
		internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
		{
			return a + (b - a) * t;
		}

		static Tweener V3(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
		{
			return new TweenerCore<Vector3>(target, getter, setter, endValue, duration, Lerp, (a, b) => a + b);
		}

		static Tweener F(Transform target, DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
		{
			return new TweenerCore<float>(target, getter, setter, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
		}

		public static int DOKill(this Transform target)
		{
			return DOTween.Kill(target);
		}

		/// <summary>
		/// The snapping argument is ignored here, as in the other shortcuts that take it, whereas
		/// DOTween rounds the tweened values to whole numbers when it is true.
		/// </summary>
		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return V3(target, () => target.position, v => target.position = v, endValue, duration);
		}

		public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return F(target, () => target.position.x, x => { var p = target.position; p.x = x; target.position = p; }, endValue, duration);
		}

		public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
		{
			return F(target, () => target.position.y, y => { var p = target.position; p.y = y; target.position = p; }, endValue, duration);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
		{
			return V3(target, () => target.localPosition, v => target.localPosition = v, endValue, duration);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration);
		}

		public static Tweener DOScale(this Transform target, float endValue, float duration)
		{
			return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
		}

		public static Tweener DOScaleX(this Transform target, float endValue, float duration)
		{
			return F(target, () => target.localScale.x, x => { var s = target.localScale; s.x = x; target.localScale = s; }, endValue, duration);
		}

		public static Tweener DOScaleY(this Transform target, float endValue, float duration)
		{
			return F(target, () => target.localScale.y, y => { var s = target.localScale; s.y = y; target.localScale = s; }, endValue, duration);
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, () => target.eulerAngles, v => target.eulerAngles = v, endValue, duration, mode);
		}

		public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			return Rotate(target, () => target.localEulerAngles, v => target.localEulerAngles = v, endValue, duration, mode);
		}

		// Fast: the shortest way to the given angles; LocalAxisAdd: the given angles are added in full.
		static Tweener Rotate(Transform target, DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration, RotateMode mode)
		{
			var t = new TweenerCore<Vector3>(target, getter, setter, endValue, duration, Lerp, (a, b) => a + b);
			t.adjustEnd = mode == RotateMode.LocalAxisAdd
				? (Func<Vector3, Vector3, Vector3>)((s, e) => s + endValue)
				: (s, e) => new Vector3(s.x + Shortest(e.x - s.x), s.y + Shortest(e.y - s.y), s.z + Shortest(e.z - s.z));
			return t;
		}

		static float Shortest(float d)
		{
			d %= 360f;
			if (d > 180f)
				d -= 360f;
			else if (d < -180f)
				d += 360f;
			return d;
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
		{
			return new TweenerCore<Vector2>(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
		}
	}

	/// <summary>The chained settings; each returns the tween it was called on.</summary>
	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
		{
			t.loops = loops == 0 ? 1 : loops;
			t.loopType = loopType;
			return t;
		}

		public static T SetDelay<T>(this T t, float delay) where T : Tween
		{
			t.delay = delay;
			return t;
		}

		public static T SetTarget<T>(this T t, object target) where T : Tween
		{
			t.target = target;
			return t;
		}

		public static T SetRelative<T>(this T t) where T : Tween
		{
			t.relative = true;
			return t;
		}

		/// <summary>
		/// Copies only the ease in this stub, whereas DOTween copies all the settings held in the
		/// TweenParams.
		/// </summary>
		public static T SetAs<T>(this T t, TweenParams tweenParams) where T : Tween
		{
			if (tweenParams.ease != Ease.Unset)
				t.ease = tweenParams.ease;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		/// <summary>
		/// Returns the tween unchanged in this stub, whereas DOTween's Play resumes a paused tween.
		/// </summary>
		public static T Play<T>(this T t) where T : Tween
		{
			return t;
		}

		public static float Duration(this Tween t, bool includeLoops = true)
		{
			return includeLoops ? (t.loops < 0 ? float.PositiveInfinity : t.duration * t.loops) : t.duration;
		}
	}
}
