// Stand-in for DOTween's Tween, Tweener and Sequence (DG.Tweening): frame-driven animations on a timeline, no pooling.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
	public delegate void TweenCallback();
	public delegate void TweenCallback<in T>(T value);

	public enum Ease { Unset, Linear, OutQuad, OutSine, InOutSine, OutBack }

	public enum LoopType { Restart, Yoyo }

	public enum RotateMode { Fast }

	public abstract class Tween
	{
		internal object target;
		internal Ease ease = DOTween.defaultEaseType;
		internal bool unscaled, active = true, playing = true, completed;
		internal float position;
		internal Sequence parent;
		internal TweenCallback onComplete, onKill;

		internal Tween()
		{
			DOTween.Add(this);
		}

		internal abstract float FullDuration { get; }

		// Moves to a time on the tween's own timeline (0 = start); reaching the end completes it.
		internal abstract void Goto(float time);

		internal bool TargetDestroyed
		{
			get { return target is UnityEngine.Object o && o == null; }
		}

		// Dies without callbacks.
		internal virtual void Silence()
		{
			active = false;
		}

		internal void Finish()
		{
			completed = true;
			onComplete?.Invoke();
			if (parent == null)
			{
				Kill();
			}
		}

		public void Kill(bool complete = false)
		{
			if (!active)
			{
				return;
			}
			if (complete && !completed && !float.IsInfinity(FullDuration))
			{
				Goto(FullDuration);
				if (!active)
				{
					return;
				}
			}
			Silence();
			onKill?.Invoke();
		}

		public void Complete()
		{
			if (active && !completed && !float.IsInfinity(FullDuration))
			{
				Goto(FullDuration);
			}
		}

		public void Pause()
		{
			playing = false;
		}

		public bool IsPlaying()
		{
			return active && playing && !completed;
		}

		public bool IsActive()
		{
			return active;
		}
	}

	public class Tweener : Tween
	{
		readonly float duration;
		readonly Action begin;
		readonly Action<float> apply;
		internal int loops = 1;
		internal LoopType loopType;
		bool started;

		// begin reads the target's start value (at the first update); apply sets the value for an eased fraction 0..1.
		internal Tweener(object target, float duration, Action begin, Action<float> apply)
		{
			this.target = target;
			this.duration = Math.Max(0, duration);
			this.begin = begin;
			this.apply = apply;
		}

		internal override float FullDuration
		{
			get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
		}

		internal override void Goto(float time)
		{
			if (!started)
			{
				started = true;
				begin?.Invoke();
			}
			bool done = time >= FullDuration;
			position = done ? FullDuration : time;
			float f = 1;
			if (duration > 0)
			{
				int loop = done ? loops - 1 : (int)(position / duration);
				f = done ? 1 : (position - loop * duration) / duration;
				if (loopType == LoopType.Yoyo && loop % 2 == 1)
				{
					f = 1 - f;
				}
			}
			apply(Evaluate(ease, f));
			if (done)
			{
				Finish();
			}
		}

		internal static float Evaluate(Ease ease, float f)
		{
			switch (ease == Ease.Unset ? DOTween.defaultEaseType : ease)
			{
				case Ease.Linear:
					return f;
				case Ease.OutSine:
					return (float)Math.Sin(f * Math.PI / 2);
				case Ease.InOutSine:
					return (float)(1 - Math.Cos(f * Math.PI)) / 2;
				case Ease.OutBack:
					const float s = 1.70158f;
					float g = f - 1;
					return 1 + (s + 1) * g * g * g + s * g * g;
				default:
					return 1 - (1 - f) * (1 - f);
			}
		}
	}

	public sealed class Sequence : Tween
	{
		sealed class Item
		{
			public float at;
			public Tween tween;
			public TweenCallback callback;
			public bool fired;
		}

		readonly List<Item> items = new List<Item>();
		float duration;

		internal Sequence()
		{
		}

		internal override float FullDuration
		{
			get { return duration; }
		}

		void Add(float at, Tween tween, TweenCallback callback)
		{
			if (tween != null)
			{
				tween.parent = this;
				duration = Math.Max(duration, at + tween.FullDuration);
			}
			int i = items.Count;
			while (i > 0 && items[i - 1].at > at)
			{
				i--;
			}
			items.Insert(i, new Item { at = at, tween = tween, callback = callback });
		}

		public Sequence Append(Tween t)
		{
			Add(duration, t, null);
			return this;
		}

		public Sequence Insert(float atPosition, Tween t)
		{
			Add(atPosition, t, null);
			return this;
		}

		public Sequence AppendInterval(float interval)
		{
			duration += interval;
			return this;
		}

		public Sequence AppendCallback(TweenCallback callback)
		{
			Add(duration, null, callback);
			return this;
		}

		internal override void Goto(float time)
		{
			// The sequence's own ease is never read, so its time runs straight through, whereas in
			// DOTween SetEase on a sequence eases its whole timeline.
			position = Math.Min(time, duration);
			foreach (var item in items.ToArray())
			{
				if (item.at > position)
				{
					break;
				}
				if (item.tween == null)
				{
					if (!item.fired)
					{
						item.fired = true;
						item.callback?.Invoke();
					}
				}
				else if (item.tween.active && !item.tween.completed)
				{
					if (item.tween.TargetDestroyed)
					{
						item.tween.Silence();
					}
					else
					{
						item.tween.Goto(position - item.at);
					}
				}
				if (!active)
				{
					return;
				}
			}
			if (time >= duration && !completed)
			{
				Finish();
			}
		}

		internal override void Silence()
		{
			base.Silence();
			foreach (var item in items)
			{
				item.tween?.Silence();
			}
		}
	}
}
