// Stand-in for DOTween's DOTween, DOVirtual and tween settings (DG.Tweening): runs the tweens on the engine's frame loop.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
	public static class DOTween
	{
		public static Ease defaultEaseType = Ease.OutQuad;
		static readonly List<Tween> tweens = new List<Tween>();
		static bool hooked;

		public static Sequence Sequence()
		{
			return new Sequence();
		}

		internal static void Add(Tween t)
		{
			if (!hooked)
			{
				hooked = true;
				Engine.OnUpdate += Update;
				Engine.OnReset += Reset;
			}
			tweens.Add(t);
		}

		internal static bool IsTweening(object target)
		{
			// Only playing tweens outside a sequence count; DOTween's IsTweening by default also
			// counts paused ones.
			return tweens.Exists(t => t.target == target && t.parent == null && t.IsPlaying());
		}

		// Tweens made during this pass (in callbacks) start on the next frame.
		static void Update()
		{
			foreach (var t in tweens.ToArray())
			{
				if (!t.active || t.parent != null)
				{
					continue;
				}
				if (t.TargetDestroyed)
				{
					t.Silence();
				}
				else if (t.playing)
				{
					t.Goto(t.position + (t.unscaled ? Time.unscaledDeltaTime : Time.deltaTime));
				}
			}
			tweens.RemoveAll(t => !t.active || t.parent != null);
		}

		static void Reset()
		{
			Engine.OnUpdate -= Update;
			Engine.OnReset -= Reset;
			hooked = false;
			foreach (var t in tweens)
			{
				t.Silence();
			}
			tweens.Clear();
			defaultEaseType = Ease.OutQuad;
		}
	}

	public static class DOVirtual
	{
		public static Tweener Float(float from, float to, float duration, TweenCallback<float> onVirtualUpdate)
		{
			return new Tweener(null, duration, null, f => onVirtualUpdate(from + (to - from) * f));
		}
	}

	public static class TweenSettingsExtensions
	{
		public static T SetEase<T>(this T t, Ease ease) where T : Tween
		{
			t.ease = ease;
			return t;
		}

		// loops -1: for ever.
		public static Tweener SetLoops(this Tweener t, int loops, LoopType loopType = LoopType.Restart)
		{
			// Only a Tweener takes loops in this stub, while DOTween's SetLoops also works on
			// sequences.
			t.loops = loops < 0 ? -1 : System.Math.Max(1, loops);
			t.loopType = loopType;
			return t;
		}

		// isIndependentUpdate: runs on unscaled time.
		public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween
		{
			t.unscaled = isIndependentUpdate;
			return t;
		}

		public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onComplete = action;
			return t;
		}

		public static T OnKill<T>(this T t, TweenCallback action) where T : Tween
		{
			t.onKill = action;
			return t;
		}
	}
}
