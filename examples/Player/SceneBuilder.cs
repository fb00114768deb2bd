// Small builders for the scenes: objects, UI rects in screen pixels, buttons, texts, colliders, animators.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
	/// <summary>
	/// Creates the objects and components the scene builders use. Go and Rect make and parent
	/// objects; Img, Txt and Btn stack a component on Rect, and VBtn, Lock and Panel stack on
	/// those, each returning the component it added last. Box, Poses and Prefab serve the 3D
	/// scenes, and the extension methods Add and Inactive let calls chain, as in
	/// Go(name).Inactive().Add&lt;T&gt;().
	/// </summary>
	static class SceneBuilder
	{
		public static GameObject Go(string name, Transform parent = null, Vector3 pos = default(Vector3), string tag = null)
		{
			var go = new GameObject(name);
			if (parent != null)
				go.transform.SetParent(parent, false);
			go.transform.localPosition = pos;
			if (tag != null)
				go.tag = tag;
			return go;
		}

		/// <summary>
		/// init runs on the new component before it is returned, letting callers set fields inline.
		/// </summary>
		public static T Add<T>(this GameObject go, Action<T> init = null) where T : Component
		{
			var c = go.AddComponent<T>();
			init?.Invoke(c);
			return c;
		}

		public static GameObject Inactive(this GameObject go)
		{
			go.SetActive(false);
			return go;
		}

		// A screen-space canvas covering the screen; children are placed by their centre relative to the screen centre.
		public static RectTransform Canvas(string name)
		{
			var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
			rt.gameObject.Add<Canvas>().renderMode = RenderMode.ScreenSpaceOverlay;
			return rt;
		}

		public static RectTransform Rect(string name, Transform parent, float x, float y, float w, float h)
		{
			var rt = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
			rt.SetParent(parent, false);
			// A new RectTransform anchors at the parent's centre with a centred pivot, so x, y is
			// the offset of this rect's centre from the parent's.
			rt.anchoredPosition = new Vector2(x, y);
			rt.sizeDelta = new Vector2(w, h);
			return rt;
		}

		public static Image Img(string name, Transform parent, float x, float y, float w, float h)
		{
			return Rect(name, parent, x, y, w, h).gameObject.Add<Image>();
		}

		public static Text Txt(string name, Transform parent, float x, float y, float w, float h, string text = "")
		{
			var t = Rect(name, parent, x, y, w, h).gameObject.Add<Text>();
			t.text = text;
			return t;
		}

		public static Button Btn(string name, Transform parent, float x, float y, float w = 100, float h = 50)
		{
			var img = Img(name, parent, x, y, w, h);
			return img.gameObject.Add<Button>();
		}

		public static T VBtn<T>(string nameObject, int id, Transform parent, float x, float y, float w = 100, float h = 50) where T : VButton
		{
			// The object name gets an _id suffix only for non-zero ids, e.g. choose with id 2
			// gives choose_2; Commands.Find matches nameObject and id, not this name.
			var b = Img(id == 0 ? nameObject : nameObject + "_" + id, parent, x, y, w, h).gameObject.Add<T>();
			b.nameObject = nameObject;
			b.id = id;
			return b;
		}

		public static VButton VBtn(string nameObject, Transform parent, float x, float y, int id = 0)
		{
			return VBtn<VButton>(nameObject, id, parent, x, y);
		}

		// A locked-item button: lock image (ad), coin object with the price (coins).
		public static VButtonLock Lock(string nameObject, int id, Transform parent, float x, float y)
		{
			var b = VBtn<VButtonLock>(nameObject, id, parent, x, y);
			b.lockImage = Img("lock", b.transform, -30, 0, 20, 20);
			// Not a raycast target, so pointer hits over the lock land on the button.
			b.lockImage.raycastTarget = false;
			b.coinObj = Rect("coin", b.transform, 20, -15, 60, 20).gameObject;
			b.costText = Txt("cost", b.coinObj.transform, 0, 0, 60, 20);
			return b;
		}

		// A panel that VUIAnimator shows (state 1, in place) and hides (state 0, slid off below, then inactive).
		public static VUIAnimator Panel(string nameAnimator, Transform parent, float x, float y, float w, float h)
		{
			var a = Img(nameAnimator, parent, x, y, w, h).gameObject.Add<VUIAnimator>();
			a.nameAnimator = nameAnimator;
			// The hidden state sits 720 px lower than the shown one, e.g. a panel at y 0 hides at
			// y -720.
			a.stateList = new List<VUIAnimator.State>
			{
				new VUIAnimator.State(0.25f, new Vector2(x, y - 720), Vector3.one, Color.white, DG.Tweening.Ease.OutQuad, false, Vector3.zero),
				new VUIAnimator.State(0.25f, new Vector2(x, y), Vector3.one, Color.white, DG.Tweening.Ease.OutQuad, true, Vector3.zero)
			};
			return a;
		}

		public static VTextValue Value(string nameText, Transform parent, float x, float y, bool isString)
		{
			var v = Txt(nameText, parent, x, y, 160, 40).gameObject.Add<VTextValue>();
			v.nameText = nameText;
			v.isOtherType = isString;
			return v;
		}

		public static BoxCollider Box(string name, Transform parent, Vector3 pos, Vector3 size, string tag = null)
		{
			var c = Go(name, parent, pos, tag).Add<BoxCollider>();
			c.size = size;
			c.gameObject.Add<MeshRenderer>();
			return c;
		}

		// A part of a model that VStateAnimator moves between poses (position, euler rotation; scale one).
		public static VStateAnimator Poses(GameObject go, string nameObj, params Vector3[] posRot)
		{
			var a = go.Add<VStateAnimator>();
			a.nameObj = nameObj;
			a.stateList = new List<VStateAnimator.State>();
			// Vectors are read in pairs, position then rotation, one state per pair; four vectors
			// give states 0 and 1, and a trailing odd vector is ignored.
			for (int i = 0; i + 1 < posRot.Length; i += 2)
				a.stateList.Add(new VStateAnimator.State(posRot[i], posRot[i + 1], Vector3.one));
			return a;
		}

		public static GameObject Prefab(Func<GameObject> build)
		{
			return Engine.BuildPrefab(build);
		}
	}
}
