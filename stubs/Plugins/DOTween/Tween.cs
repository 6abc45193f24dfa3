// Stand-in for DOTween (DG.Tweening): tweens that really change their values over the engine
// stand-in's frames (hooked on UnityEngine.EngineHost.FrameUpdate, advanced by Time.deltaTime).
// Start values are taken when a tween starts (after its delay; inside a sequence, when the sequence
// reaches it). Eases, delays, loops (Restart/Yoyo), relative ends, sequences and OnComplete work;
// a tween whose target object was destroyed, or whose update throws, is killed (safe mode).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Core
{
	/// <summary>
	/// The enums keep only a few of DOTween's members: Ease has just Linear, OutQuad, InOutQuad,
	/// OutBack and OutBounce besides Unset, and RotateMode lacks DOTween's FastBeyond360 and
	/// WorldAxisAdd.
	/// </summary>
	public delegate T DOGetter<out T>();
	public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
	public delegate void TweenCallback();

	public enum Ease { Unset, Linear, OutQuad, InOutQuad, OutBack, OutBounce }
	public enum LoopType { Restart, Yoyo }
	public enum RotateMode { Fast, LocalAxisAdd }
	public enum LogBehaviour { Default, Verbose, ErrorsOnly }

	public abstract class Tween
	{
		internal object target;
		internal float duration, delay, elapsed;
		internal int loops = 1;
		internal LoopType loopType;
		internal Ease ease = Ease.OutQuad;
		internal bool relative, started, completed, killed;
		internal TweenCallback onComplete;

		internal float FullDuration { get { return loops < 0 ? float.PositiveInfinity : delay + duration * loops; } }

		/// <summary>Puts the tween at a time measured from its creation (delay included).</summary>
		internal void Goto(float time)
		{
			if (time < delay)
			{
				if (started)
					Apply(0f);
				return;
			}
			if (!started)
			{
				started = true;
				Startup();
			}
			float t = time - delay;
			bool done = loops >= 0 && t >= duration * loops;
			int loop;
			float pos;
			if (done || duration <= 0f)
			{
				loop = Math.Max(loops, 1) - 1;
				pos = 1f;
			}
			else
			{
				loop = (int)(t / duration);
				pos = (t - loop * duration) / duration;
			}
			if (loopType == LoopType.Yoyo && loop % 2 == 1)
				pos = 1f - pos;
			Apply(pos, loop);
			if (done && !completed)
			{
				completed = true;
				if (onComplete != null)
					onComplete();
			}
		}

		internal void Update(float dt)
		{
			elapsed += dt;
			Goto(elapsed);
		}

		internal abstract void Startup();
		internal abstract void Apply(float pos, int loop = 0);

		internal static float Evaluate(Ease ease, float t)
		{
			switch (ease)
			{
			case Ease.Linear:
				return t;
			case Ease.InOutQuad:
				return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
			case Ease.OutBack:
				const float s = 1.70158f;
				float u = t - 1f;
				return u * u * ((s + 1f) * u + s) + 1f;
			case Ease.OutBounce:
				if (t < 1f / 2.75f)
					return 7.5625f * t * t;
				if (t < 2f / 2.75f)
					return 7.5625f * (t -= 1.5f / 2.75f) * t + 0.75f;
				if (t < 2.5f / 2.75f)
					return 7.5625f * (t -= 2.25f / 2.75f) * t + 0.9375f;
				return 7.5625f * (t -= 2.625f / 2.75f) * t + 0.984375f;
			default:
				return -t * (t - 2f);
			}
		}
	}

	public abstract class Tweener : Tween
	{
	}

	/// <summary>A tween of one value of type T through a getter and a setter.</summary>
	internal sealed class TweenerCore<T> : Tweener
	{
		readonly DG.Tweening.Core.DOGetter<T> getter;
		readonly DG.Tweening.Core.DOSetter<T> setter;
		readonly Func<T, T, float, T> lerp;
		readonly Func<T, T, T> add;
		internal Func<T, T, T> adjustEnd;
		T startValue, endValue;

		internal TweenerCore(object target, DG.Tweening.Core.DOGetter<T> getter, DG.Tweening.Core.DOSetter<T> setter, T endValue, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add)
		{
			this.target = target;
			this.getter = getter;
			this.setter = setter;
			this.endValue = endValue;
			this.duration = duration;
			this.lerp = lerp;
			this.add = add;
			TweenManager.Add(this);
		}

		internal override void Startup()
		{
			startValue = getter();
			if (relative)
				endValue = add(startValue, endValue);
			if (adjustEnd != null)
				endValue = adjustEnd(startValue, endValue);
		}

		internal override void Apply(float pos, int loop = 0)
		{
			setter(lerp(startValue, endValue, Evaluate(ease, pos)));
		}
	}

	public sealed class Sequence : Tween
	{
		struct Item
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
		}

		readonly List<Item> items = new List<Item>();
		float lastAppendAt, lastTime = -1f;
		int lastLoop;

		internal Sequence()
		{
			ease = Ease.Linear;
			TweenManager.Add(this);
		}

		public Sequence Append(Tween t)
		{
			return Insert(duration, t);
		}

		public Sequence Join(Tween t)
		{
			return Insert(lastAppendAt, t);
		}

		public Sequence Insert(float atPosition, Tween t)
		{
			TweenManager.Remove(t);
			items.Add(new Item { at = atPosition, tween = t });
			lastAppendAt = atPosition;
			duration = Math.Max(duration, atPosition + t.FullDuration);
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			items.Add(new Item { at = duration, callback = callback });
			return this;
		}

		internal override void Startup()
		{
		}

		internal override void Apply(float pos, int loop = 0)
		{
			float time = pos * duration;
			bool restarted = loop != lastLoop && loopType == LoopType.Restart;
			if (restarted)
			{
				lastTime = -1f;
				foreach (var it in items)
					if (it.tween != null)
						it.tween.completed = false;
			}
			lastLoop = loop;
			foreach (var it in items)
			{
				if (it.tween != null)
					it.tween.Goto(time - it.at);
				else if (time > lastTime && it.at > lastTime && it.at <= time)
					it.callback?.Invoke();
			}
			lastTime = time;
		}
	}

	/// <summary>
	/// Unlike DOTween's TweenParams, which also sets loops, delays, callbacks and more, this one
	/// carries only an ease.
	/// </summary>
	public class TweenParams
	{
		internal Ease ease = Ease.Unset;

		public TweenParams SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}
	}

	/// <summary>The running tweens, advanced once a frame by the engine stand-in's hook.</summary>
	internal static class TweenManager
	{
		internal static readonly List<Tween> active = new List<Tween>();

		static TweenManager()
		{
			EngineHost.FrameUpdate += Update;
		}

		internal static void Add(Tween t)
		{
			active.Add(t);
		}

		internal static void Remove(Tween t)
		{
			active.Remove(t);
		}

		static void Update()
		{
			float dt = Time.deltaTime;
			foreach (var t in active.ToArray())
			{
				if (t.killed)
					continue;
				if (t.target is UnityEngine.Object o && o == null)
				{
					t.killed = true;
				}
				else
				{
					try
					{
						t.Update(dt);
					}
					catch (Exception e)
					{
						Debug.LogWarning("DOTween: a tween was killed by an error in it: " + e.Message);
						t.killed = true;
					}
				}
				if (t.killed || t.completed)
					active.Remove(t);
			}
		}
	}
}
