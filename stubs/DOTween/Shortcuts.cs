// Stand-in for DOTween's shortcut extensions (DG.Tweening): the DO* tweens on Unity components the scripts call.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		// A tween from the getter's value at the first update to end.
		static Tweener To<T>(object target, float duration, Func<T> get, Action<T> set, T end, Func<T, T, float, T> lerp)
		{
			T start = default(T);
			return new Tweener(target, duration, () => start = get(), f => set(lerp(start, end, f)));
		}

		static float Lerp(float a, float b, float f)
		{
			return a + (b - a) * f;
		}

		static Vector3 Lerp(Vector3 a, Vector3 b, float f)
		{
			return a + (b - a) * f;
		}

		static Vector2 Lerp(Vector2 a, Vector2 b, float f)
		{
			return a + (b - a) * f;
		}

		static Color Lerp(Color a, Color b, float f)
		{
			return new Color(Lerp(a.r, b.r, f), Lerp(a.g, b.g, f), Lerp(a.b, b.b, f), Lerp(a.a, b.a, f));
		}

		// Shortest way round, normalised.
		static Quaternion Lerp(Quaternion a, Quaternion b, float f)
		{
			if (f == 1)
			{
				return b;
			}
			float k = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -1 : 1;
			float x = Lerp(a.x, k * b.x, f), y = Lerp(a.y, k * b.y, f), z = Lerp(a.z, k * b.z, f), w = Lerp(a.w, k * b.w, f);
			float n = (float)Math.Sqrt(x * x + y * y + z * z + w * w);
			return n > 0 ? new Quaternion(x / n, y / n, z / n, w / n) : b;
		}

		static Color WithAlpha(Color c, float a)
		{
			return new Color(c.r, c.g, c.b, a);
		}

		public static bool IsTweening(this Component target)
		{
			return DOTween.IsTweening(target);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return To(target, duration, () => target.color.a, a => target.color = WithAlpha(target.color, a), endValue, Lerp);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return To(target, duration, () => target.alpha, a => target.alpha = a, endValue, Lerp);
		}

		public static Tweener DOColor(this Graphic target, Color endValue, float duration)
		{
			return To(target, duration, () => target.color, c => target.color = c, endValue, Lerp);
		}

		public static Tweener DOColor(this Material target, Color endValue, float duration)
		{
			return To(target, duration, () => target.color, c => target.color = c, endValue, Lerp);
		}

		public static Tweener DOColor(this Light target, Color endValue, float duration)
		{
			return To(target, duration, () => target.color, c => target.color = c, endValue, Lerp);
		}

		public static Tweener DOFieldOfView(this Camera target, float endValue, float duration)
		{
			return To(target, duration, () => target.fieldOfView, v => target.fieldOfView = v, endValue, Lerp);
		}

		public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, duration, () => target.position, v => target.position = v, endValue, Lerp);
		}

		public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
		{
			return To(target, duration, () => target.position.z, z =>
			{
				var p = target.position;
				target.position = new Vector3(p.x, p.y, z);
			}, endValue, Lerp);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, duration, () => target.localPosition, v => target.localPosition = v, endValue, Lerp);
		}

		// Moves by the offset, added to whatever else moves the transform at the same time.
		public static Tweener DOBlendableLocalMoveBy(this Transform target, Vector3 byValue, float duration)
		{
			var done = Vector3.zero;
			return new Tweener(target, duration, null, f =>
			{
				var now = byValue * f;
				target.localPosition = target.localPosition + (now - done);
				done = now;
			});
		}

		public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
		{
			// The mode argument is ignored: the end angles are turned into a quaternion and
			// tweened as DORotateQuaternion does.
			return target.DORotateQuaternion(Quaternion.Euler(endValue), duration);
		}

		public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return To(target, duration, () => target.rotation, q => target.rotation = q, endValue, Lerp);
		}

		public static Tweener DOLocalRotateQuaternion(this Transform target, Quaternion endValue, float duration)
		{
			return To(target, duration, () => target.localRotation, q => target.localRotation = q, endValue, Lerp);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return To(target, duration, () => target.localScale, v => target.localScale = v, endValue, Lerp);
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
		{
			return To(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, Lerp);
		}
	}
}
