/*
 * Drives the UI helper components through the in-process engine, with objects built in code. Each
 * test resets the engine and captures console output, so logged errors can be asserted. It then
 * builds objects, either directly or inside a registered scene, and steps fixed-length frames.
 * Finally it checks text, transforms, activity and the captured log. Load and Wait are the only
 * ways time moves, so every timing assertion is counted in whole frames of
 * Player.PlayerProgram.FrameTime. Objects are located afterwards through the components' own
 * static lookups by name, which is why leftovers from other tests must be cleared first.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Xunit;

// Jobs 16 and 17 (UI helpers, utilities) as a script calls them: objects built in code as an editor scene holds them.
public class UiHelperTests : IDisposable
{
	/// <summary>
	/// Kept so Dispose can put the real console back; without it, output after this test would keep
	/// going into a buffer nobody reads.
	/// </summary>
	readonly TextWriter oldOut = Console.Out;
	/// <summary>
	/// Collects everything written to the console during one test, so checks can search it for the
	/// errors the components log.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	public UiHelperTests()
	{
		// Clears the shared engine state before redirecting output, so name lookups such as
		// FindText or GetItem cannot match objects left by an earlier test.
		Engine.Reset();
		Console.SetOut(log);
	}

	public void Dispose()
	{
		Console.SetOut(oldOut);
	}

	static void Wait(float seconds)
	{
		// The frame count is the seconds divided by the frame time and rounded, so any wait
		// shorter than half a frame runs no frame at all, and Wait(0) does nothing.
		for (int i = 0; i < Mathf.RoundToInt(seconds / Player.PlayerProgram.FrameTime); i++)
			Engine.RunFrame(Player.PlayerProgram.FrameTime);
	}

	// Registers a scene built by `build` and loads it (Awake/OnEnable after the build, Start on the next frame).
	static void Load(int index, Action build)
	{
		// The scene name is built from the index, so loading index 1 and then 0 again switches
		// between two distinct scenes, as the unique-object test needs.
		SceneManager.RegisterScene(index, "s" + index, build);
		SceneManager.LoadScene(index);
		Wait(2 * Player.PlayerProgram.FrameTime);
	}

	/// <summary>
	/// Gives every UI object a RectTransform of the asked size, 100 by 100 by default. Parenting
	/// with worldPositionStays false keeps the local values, so a child sits at its parent's
	/// centre; a null parent leaves it at the scene root.
	/// </summary>
	static GameObject Ui(string name, Transform parent, float w = 100, float h = 100)
	{
		var go = new GameObject(name, typeof(RectTransform));
		if (parent != null)
			go.transform.SetParent(parent, false);
		((RectTransform)go.transform).sizeDelta = new Vector2(w, h);
		return go;
	}

	[Fact]
	public void ShopShowsValuesSlidesPanelsMovesHammerAndScalesDragThreshold()
	{
		var seen = new List<string>();
		// Takes one snapshot of the shop: panel active flag, panel y position, coin text, ammo
		// text, hammer x angle and drag threshold. These are joined by spaces so each state
		// compares against one string.
		Action probe = () =>
		{
			// FindObjectsOfTypeAll also returns inactive objects, which the panel becomes once
			// hidden. The hammer is filtered to the copy active in the hierarchy.
			var panel = Resources.FindObjectsOfTypeAll<VUIAnimator>().First(a => a.nameAnimator == "main_shop");
			var hammer = Resources.FindObjectsOfTypeAll<VStateAnimator>().First(a => a.nameObj == "hammer" && a.gameObject.activeInHierarchy);
			seen.Add(string.Join(" ", panel.gameObject.activeSelf, panel.rectTrans.anchoredPosition.y.ToString("0"), VTextValue.FindText("coin").GetComponent<Text>().text,
				VTextValue.FindText("ammo_edit").GetComponent<Text>().text, hammer.transform.localEulerAngles.x.ToString("0"), EventSystem.current.pixelDragThreshold));
		};
		// Snapshots are taken before any input, 0.1 s into hiding the main panel, after a further
		// second, and just after a shot.
		PlayerRun.RunHere(PlayerRun.NewPrefsFile(), PlayerRun.Accept, probe, "click hide_main; wait 0.1", probe, "wait 1", probe, "click shot; wait 0.05", probe);
		Assert.Equal("True 0 0 7/7 320 4", seen[0]);
		// Mid-slide the panel is still active, somewhere between y -100 and -699.
		Assert.Matches("^True -[1-6][0-9][0-9] 0 7/7 320 4$", seen[1]);
		Assert.Equal("False -720 0 7/7 320 4", seen[2]);
		// The shot spends one round (7/7 to 6/7) and turns the hammer from 320 to somewhere in
		// 330-359 degrees.
		Assert.Matches("^False -720 0 6/7 3[3-5][0-9] 4$", seen[3]);
	}

	[Fact]
	public void ToastShowsTextStaysAndFadesOutRestartingOnNewMessage()
	{
		// Showing a toast while none exists only logs an error; it does not throw.
		VToast.Show("none");
		Assert.Contains("Error: Не могу найти toast", log.ToString());
		Text text = null;
		CanvasGroup group = null;
		Load(0, () =>
		{
			var go = Ui("Toast", Ui("Canvas", null, 1280, 720).transform);
			group = go.AddComponent<CanvasGroup>();
			text = Ui("Text", go.transform).AddComponent<Text>();
			go.AddComponent<VToast>();
		});
		Assert.False(group.gameObject.activeSelf);
		VToast.Show("one");
		Assert.True(group.gameObject.activeSelf);
		Assert.Equal("one", text.text);
		// Half a second in, the toast is still fully opaque.
		Wait(0.5f);
		Assert.Equal(1f, group.alpha);
		// A new message 0.5 s after the first restarts the timing. At 1.4 s after the first
		// message the toast is still opaque and shows the new text, then it reaches alpha 0 by 0.5
		// s later.
		VToast.Show("two");
		Wait(0.9f);
		Assert.Equal(("two", 1f), (text.text, group.alpha));
		Wait(0.5f);
		Assert.Equal(0f, group.alpha);
		// With the time scale at 0, a message shown and waited on for 1.5 s leaves alpha at 0. The
		// scale is set back before asserting.
		Time.timeScale = 0;
		VToast.Show("paused");
		Wait(1.5f);
		Time.timeScale = 1;
		Assert.Equal(0f, group.alpha);
	}

	[Fact]
	public void ErrorViewTryCatchShowsThrownExceptionAndHideHidesPanel()
	{
		ErrorView view = null;
		Text[] texts = null;
		Load(0, () =>
		{
			view = new GameObject("ErrorView").AddComponent<ErrorView>();
			view.viewParent = new GameObject("panel");
			view.viewParent.SetActive(false);
			texts = new Text[4].Select((_, i) => new GameObject("t" + i).AddComponent<Text>()).ToArray();
			(view.errorType, view.errorSource, view.errorMessage, view.errorStackTrace) = (texts[0], texts[1], texts[2], texts[3]);
		});
		// Building the view sets the static Instance that TryCatch and Hide belong to.
		Assert.Same(view, ErrorView.Instance);
		view.TryCatch(() => { });
		Assert.False(view.viewParent.activeSelf);
		// The exception is caught and shown rather than rethrown. Source is the name of the
		// assembly that threw, and the stack trace holds this test's name because the lambda is
		// compiled inside it.
		view.TryCatch(() => throw new InvalidOperationException("boom"));
		Assert.True(view.viewParent.activeSelf);
		Assert.Equal("System.InvalidOperationException", texts[0].text);
		Assert.Equal("Tests", texts[1].text);
		Assert.Equal("boom", texts[2].text);
		Assert.Contains(nameof(ErrorViewTryCatchShowsThrownExceptionAndHideHidesPanel), texts[3].text);
		view.Hide();
		Assert.False(view.viewParent.activeSelf);
	}

	[Fact]
	public void PoolReusesInactiveItemsAndDropsRemovedAndUnused()
	{
		// The prefab has an Image on its root, a "label" child with Text and an "icon" child
		// without Text, so both hits and misses of the VItem getters can be checked.
		var prefab = Engine.BuildPrefab(() =>
		{
			var go = Ui("item", null);
			go.AddComponent<Image>();
			var label = Ui("label", go.transform);
			label.AddComponent<Text>();
			Ui("icon", go.transform);
			var item = go.AddComponent<VItem>();
			(item.isTakeImage, item.isTakeText, item.isTakeBtn) = (true, true, true);
			return go;
		});
		Transform parent = null;
		Load(0, () =>
		{
			parent = Ui("list", null).transform;
			var pool = new GameObject("pool").AddComponent<VPool>();
			pool.timeAutoClearPool = 5;
			pool.poolSetupList = new List<VPool.Pool> { new VPool.Pool { name = "p", prefab = prefab, parent = parent, items = new List<VItem>() } };
		});
		// An unknown pool name gives null.
		Assert.Null(VPool.GetItem("none"));
		// With no inactive item available, each call makes a new instance under the pool's parent,
		// named after the pool.
		var a = VPool.GetItem("p");
		var b = VPool.GetItem("p");
		Assert.NotSame(a, b);
		Assert.Same(parent, a.transform.parent);
		Assert.Equal("p", a.nameItem);
		// Deactivating an item returns it to the pool: the next request hands back the same
		// object, active again.
		a.gameObject.SetActive(false);
		Assert.Same(a, VPool.GetItem("p"));
		Assert.True(a.gameObject.activeSelf);
		Assert.Same(a.GetText("label"), a.transform.GetChild(0).GetComponent<Text>());
		Assert.Same(a.GetImage(), a.GetComponent<Image>());
		Assert.NotNull(a.GetRect("icon"));
		// A missing component or child gives null and logs which one was missing.
		Assert.Null(a.GetText("icon"));
		Assert.Null(a.GetBtn("none"));
		Assert.Contains("Не найден <color=#ffff44>Text</color> у объекта <color=#ff4444><b>icon", log.ToString());
		Assert.Contains("Не найден объект <color=#ff4444><b>none", log.ToString());
		b.DestroyItem();
		Wait(0.1f);
		// A destroyed object converts to false through UnityEngine.Object's bool operator, which
		// is what every check on gameObject here relies on.
		Assert.False(b.gameObject);
		Assert.Equal(1, parent.childCount);
		// DestroyItem also removes an item that never came from a pool.
		var loose = Ui("loose", null).AddComponent<VItem>();
		loose.DestroyItem();
		Wait(0.1f);
		Assert.False(loose.gameObject);
		a.gameObject.SetActive(false);
		// With timeAutoClearPool 5, an inactive item is still alive after 9 s and gone by 11 s. A
		// later request then builds a fresh item.
		Wait(9);
		Assert.True(a.gameObject);
		Wait(2);
		Assert.False(a.gameObject);
		Assert.NotSame(a, VPool.GetItem("p"));
	}

	[Fact]
	public void AnimatorCyclesFramesInTheirTimesThenFadesAndHidesAfterLoops()
	{
		// Each 1x1 texture gets its own name, so the shown sprite can be told apart by name.
		var sprites = new Sprite[3].Select((_, i) => Sprite.Create(new Texture2D(1, 1) { name = "f" + i }, new Rect(0, 0, 1, 1), Vector2.zero)).ToArray();
		VAnimator anim = null;
		Load(0, () =>
		{
			anim = Ui("anim", null).AddComponent<Image>().gameObject.AddComponent<VAnimator>();
			anim.loopCount = 2;
			anim.frameList = sprites.Select((s, i) => new VAnimator.Frame { sprite = s, timeMin = 0.1f * (i + 1), timeMax = 0.1f * (i + 1) + 0.05f }).ToList();
		});
		var image = anim.GetComponent<Image>();
		var shown = new List<(string, int)>();
		// Counts how many consecutive frames each sprite stays on the Image. It stops when the
		// object deactivates or after 150 frames.
		for (int f = 0; f < 150 && anim.gameObject.activeSelf; f++)
		{
			if (shown.Count == 0 || shown[^1].Item1 != image.sprite.name)
				shown.Add((image.sprite.name, 0));
			shown[^1] = (shown[^1].Item1, shown[^1].Item2 + 1);
			Wait(Player.PlayerProgram.FrameTime);
		}
		// Frame i shows 0.1 * (i + 1) to 0.15 + 0.1 * i s; the last one stays through the 0.2 s fade.
		Assert.Equal(new[] { "f0", "f1", "f2", "f0", "f1", "f2" }, shown.Select(x => x.Item1));
		// The ranges assume six frames per 0.1 s: run i shows sprite i % 3 for about 6 * (i % 3 +
		// 1) frames. For example, run 2 (f2) must last 17-22 frames. Run 0 is left unchecked.
		for (int i = 1; i < 5; i++)
			Assert.InRange(shown[i].Item2, 6 * (i % 3 + 1) - 1, 6 * (i % 3 + 1) + 4);
		// The last f2 run covers its 0.3-0.35 s frame plus the fade, so 29-34 frames.
		Assert.InRange(shown[5].Item2, 29, 34);
		Assert.False(anim.gameObject.activeSelf);
		Assert.Equal(0f, image.color.a);
	}

	[Fact]
	public void ScaleLoopScalesBackAndForthForEver()
	{
		ScaleLoopAnimation loop = null;
		Load(0, () =>
		{
			loop = new GameObject("pulse").AddComponent<ScaleLoopAnimation>();
			(loop.startScale, loop.endScale, loop.loopTime) = (Vector3.one, Vector3.one * 2, 0.5f);
		});
		// Samples the scale every 0.25 s, half of loopTime. Even samples land on the ends of the
		// swing, 2 at 0.5 s and 1 at 1.0 s. At 9.75 s the scale is mid-way, which shows the loop
		// still running.
		var scales = new List<float>();
		for (int i = 0; i < 40; i++)
		{
			scales.Add(loop.transform.localScale.x);
			Wait(0.25f);
		}
		Assert.InRange(scales[2], 1.9f, 2f);
		Assert.InRange(scales[4], 1f, 1.1f);
		Assert.InRange(scales[38], 1.9f, 2f);
		Assert.InRange(scales[39], 1.3f, 1.7f);
	}

	[Fact]
	public void CustomShapeButtonPassesOpaquePixelsOnlyAndRemovesItselfForUnreadableTexture()
	{
		// Columns 0-2 and 7-9 opaque, 3-6 transparent; the image is 100 px wide at the screen's centre (x 590-690).
		var tex = new Texture2D(10, 10) { name = "mask" };
		for (int x = 3; x < 7; x++)
			for (int y = 0; y < 10; y++)
				tex.SetPixel(x, y, Color.clear);
		Image image = null;
		Load(0, () =>
		{
			image = Ui("shape", Ui("Canvas", null, 1280, 720).transform).AddComponent<Image>();
			// The sprite is 10 pixels at 100 pixels per unit, with 3-pixel borders on every side,
			// so slicing changes which texture column a point maps to.
			image.sprite = Sprite.Create(tex, new Rect(0, 0, 10, 10), Vector2.zero, 100, 0, SpriteMeshType.Tight, new Vector4(3, 3, 3, 3));
			image.gameObject.AddComponent<CustomShapeButton>();
		});
		// Clicks at the screen's middle height, dx pixels from the image's left edge.
		Func<float, bool> hit = dx => PointerInput.Click(image.gameObject, new Vector2(590 + dx, 360));
		// As a simple image, each 10 screen pixels is one texture column. So dx 2, 25 and 98 fall
		// on opaque columns 0, 2 and 9, while dx 35 and 50 fall on transparent columns 3 and 5.
		Assert.Equal(new[] { true, true, false, false, true }, new[] { 2f, 25, 35, 50, 98 }.Select(hit));
		image.type = Image.Type.Sliced;
		// Sliced, the 3-pixel borders stay narrow at the edges and the stretched centre samples
		// columns 3-6. dx 25 therefore misses now.
		Assert.Equal(new[] { true, false, false, true }, new[] { 2f, 25, 50, 98 }.Select(hit));
		// An unreadable texture makes the click fail and logs an error. The component removes
		// itself after a frame, after which even the transparent middle takes clicks.
		tex.isReadable = false;
		Assert.False(hit(2));
		Assert.Contains("Error: Mask texture not readable", log.ToString());
		Wait(Player.PlayerProgram.FrameTime);
		Assert.Null(image.GetComponent<CustomShapeButton>());
		Assert.True(hit(50));
	}

	[Fact]
	public void DragCorrectorScalesThresholdByDpi()
	{
		// At 420 dpi the threshold is 12. With dpi reported as 0 it is 6.
		Screen.SetDpi(420);
		EventSystem system = null;
		Load(0, () => system = new GameObject("EventSystem").AddComponent<DragCorrector>().GetComponent<EventSystem>());
		Assert.Equal(12, system.pixelDragThreshold);
		Screen.SetDpi(0);
		Load(1, () => system = new GameObject("EventSystem").AddComponent<DragCorrector>().GetComponent<EventSystem>());
		Assert.Equal(6, system.pixelDragThreshold);
	}

	[Fact]
	public void UniqueObjectKeepsFirstOfOneNameAcrossLoadsAndBannerRemovesItself()
	{
		var made = new List<GameObject>();
		Action build = () =>
		{
			made.Add(new GameObject("Keeper"));
			made[^1].AddComponent<UniqueDontDestroyGameObject>();
			made.Add(new GameObject("Banner"));
			made[^1].AddComponent<AdsBannerDestroy>();
		};
		Load(0, build);
		// After the first load the keeper survives, while the banner has destroyed itself.
		Assert.True(made[0] && !made[1]);
		Load(1, build);
		Load(0, build);
		Assert.True(made[0]);
		Assert.Equal("DontDestroyOnLoad", made[0].scene.name);
		// Calling the extension again with true on the kept object leaves it alive.
		GameObjectExtensions.DontDestroyOnLoad(made[0], true);
		Assert.True(made[0]);
		// Every later keeper, which shares the first one's name, and every banner is gone.
		Assert.DoesNotContain(made.Skip(1), g => g);
	}

	[Fact]
	public void StateAnimatorBlendsNeighbourStatesOfActiveObjectsAndTweensFromCurrent()
	{
		VStateAnimator a = null, off = null;
		Load(0, () =>
		{
			// The tuple shift leaves a holding the first object built ("a") and off holding the
			// second.
			foreach (var name in new[] { "a", "off" })
			{
				var s = new GameObject(name).AddComponent<VStateAnimator>();
				s.nameObj = "lid";
				s.stateList = new List<VStateAnimator.State> { new VStateAnimator.State(Vector3.zero, Vector3.zero, Vector3.one),
					new VStateAnimator.State(Vector3.up * 2, new Vector3(90, 0, 0), Vector3.one * 3), new VStateAnimator.State(Vector3.up * 4, Vector3.zero, Vector3.one) };
				(a, off) = (off, s);
			}
		});
		// Only active objects follow SetStateValue, so the inactive copy keeps its value 0.
		off.gameObject.SetActive(false);
		// 0.5 lies halfway between states 0 and 1: position up 1, scale 2 and x angle 45.
		VStateAnimator.SetStateValue("lid", 0.5f);
		Assert.True(a.transform.localPosition == Vector3.up && a.transform.localScale == Vector3.one * 2);
		Assert.Equal(45f, a.transform.localEulerAngles.x, 3);
		Assert.Equal(0f, off.stateValue.Value);
		// 1.25 is a quarter of the way from state 1 to 2, giving y = 2 + 0.25 * 2 = 2.5.
		VStateAnimator.SetStateValue("lid", 1.25f);
		Assert.True(a.transform.localPosition == Vector3.up * 2.5f);
		// Setting 2 moves to the last state, and a following -1 leaves the position at that
		// state's up 4.
		VStateAnimator.SetStateValue("lid", 2);
		VStateAnimator.SetStateValue("lid", -1);
		Assert.True(a.transform.localPosition == Vector3.up * 4);
		VStateAnimator.SetStateValue("lid", 1);
		// Starting from 1, the value is animated down to 0 over about 0.5 s, so it is near 0.5
		// halfway and at state 0 afterwards.
		VStateAnimator.PlayAnima("lid", 0.5f, 0, 0);
		Wait(0.25f);
		Assert.InRange(a.stateValue.Value, 0.45f, 0.55f);
		Wait(0.3f);
		Assert.True(a.transform.localPosition == Vector3.zero);
		// Lookup by name returns the active object a, not the inactive copy.
		Assert.Same(a, VStateAnimator.FindAnimator("lid"));
	}

	// State 0 keeps the position, scale and colour it marks as skipped; a state past the list only shows the panel.
	[Fact]
	public void UiAnimatorKeepsSkippedPartsAndStatesPastItsList()
	{
		VUIAnimator a = null;
		var skipped = new VUIAnimator.State(0.1f, Vector2.one * -1f, Vector3.one * -1f, default(Color), Ease.Linear, true, Vector3.zero);
		Load(0, () =>
		{
			// The first object is deactivated while it is being built, so it never runs its enable
			// code. It must not make the static calls below fail; a ends as the "panel" object.
			foreach (var name in new[] { "never_enabled", "panel" })
			{
				a = Ui(name, null).AddComponent<Image>().gameObject.AddComponent<VUIAnimator>();
				a.nameAnimator = "panel";
				a.stateList = new List<VUIAnimator.State> { name == "panel" ? skipped : new VUIAnimator.State(0.1f, Vector2.zero, Vector3.one, Color.white, Ease.Linear, true, Vector3.zero),
					new VUIAnimator.State(0.1f, new Vector2(0, 100), Vector3.one, Color.white, Ease.Linear, false, Vector3.zero) };
				a.gameObject.SetActive(name == "panel");
			}
		});
		// Applying state 0 leaves the panel's own position, scale and colour, because that state
		// marks all three as skipped.
		VUIAnimator.SetDefault("panel");
		Assert.True(a.rectTrans.anchoredPosition == Vector2.zero && a.rectTrans.localScale == Vector3.one && a.image.color == Color.white);
		// State 1, whose flag is false, ends at y 100 with the panel hidden after 0.2 s.
		VUIAnimator.SetState("panel", 1);
		Wait(0.2f);
		Assert.True(a.rectTrans.anchoredPosition == new Vector2(0, 100) && !a.gameObject.activeSelf);
		// State 5 lies past the two-entry list; it only reactivates the panel and logs no
		// exception.
		VUIAnimator.SetState("panel", 5);
		Assert.True(a.gameObject.activeSelf);
		Assert.DoesNotContain("Exception", log.ToString());
	}

	[Fact]
	public void SceneActivatorShowsItsObjectsWhenItsSceneIsAlreadyActive()
	{
		GameObject shown = null;
		Load(0, () =>
		{
			shown = new GameObject("shown");
			new GameObject("activator").AddComponent<SceneActivator>().sceneObjects = new[] { shown };
		});
		// The objects are shown even though the scene was already active when the activator
		// started.
		Assert.True(shown.activeSelf);
	}

	[Fact]
	public void TextValueShowsValueInItsFormatOnceFound()
	{
		var values = new List<VTextValue>();
		Load(0, () =>
		{
			// One object per format, each found by a name built from its format.
			foreach (var f in new[] { VTextValue.FormatValue.i, VTextValue.FormatValue.f, VTextValue.FormatValue.s })
			{
				values.Add(Ui("v" + f, null).AddComponent<Text>().gameObject.AddComponent<VTextValue>());
				(values[^1].nameText, values[^1].format) = ("v" + f, f);
			}
			// The string-typed value is inactive but is still found by FindText.
			values.Add(Ui("str", null).AddComponent<Text>().gameObject.AddComponent<VTextValue>());
			(values[^1].nameText, values[^1].isOtherType) = ("str", true);
			values[^1].gameObject.SetActive(false);
		});
		foreach (var v in values)
			v.value.Value = 2.25f;
		VTextValue.FindText("str").valueString.Value = "7/7";
		// The i format gives "2" for 2.25, while f and s give "2.25". Commas are turned into
		// points so the check does not depend on the decimal separator.
		Assert.Equal(new[] { "2", "2.25", "2.25", "7/7" }, values.Select(v => v.GetComponent<Text>().text.Replace(',', '.')));
	}
}
