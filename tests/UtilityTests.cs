/*
 * Checks the general helpers against plain values, game objects and the in-process engine. These
 * are random pickers, comparison and vector extensions, string and time formatting, hierarchy
 * helpers, prefs storage and serialization, background run helpers, note attributes and account
 * lookup. The constructor resets the engine and seeds Unity's random generator with 7, so shuffles
 * and picks come out the same on every run. Background helpers are checked through thread-safe
 * queues, polled by WaitFor while it steps engine frames, so callbacks the engine delivers per
 * frame can arrive.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using CymeFen;
using UnityEngine;
using Xunit;
using static IComparableExtensions;
using Random = UnityEngine.Random;

/// <summary>
/// One attribute of each constructor form, so the note text each NoteType produces can be read
/// back.
/// </summary>
[Note, Note("x"), Note(NoteAttribute.NoteType.Update), Note(NoteAttribute.NoteType.Update, "y")]
class Noted { }

public class UtilityTests
{
	public UtilityTests()
	{
		Engine.Reset();
		// A fixed seed makes the shuffle check repeatable; with another seed a shuffle could, in
		// principle, leave the order unchanged.
		Random.InitState(7);
	}

	/// <summary>
	/// Polls for up to 5 s, running one engine frame and sleeping 5 ms per pass, then asserts the
	/// condition. The frames let per-frame engine work run, and the sleep gives background threads
	/// time.
	/// </summary>
	static void WaitFor(Func<bool> done)
	{
		var sw = Stopwatch.StartNew();
		while (!done() && sw.ElapsedMilliseconds < 5000)
		{
			Engine.RunFrame(Player.PlayerProgram.FrameTime);
			Thread.Sleep(5);
		}
		Assert.True(done());
	}

	[Fact]
	public void PseudoRandomPicksEveryIndexWithoutImmediateRepeat()
	{
		var r = new PseudoRandom(3);
		var seen = new int[3];
		int last = -1;
		// Over 3000 draws among 3 indexes, each index must come up about 1000 times (850-1150) and
		// never twice in a row.
		for (int i = 0; i < 3000; i++)
		{
			int n = r.Next;
			Assert.NotEqual(last, n);
			seen[n]++;
			last = n;
		}
		Assert.All(seen, c => Assert.InRange(c, 850, 1150));
	}

	[Fact]
	public void PseudoRandomOfOneAlwaysGivesZero()
	{
		var r = new PseudoRandom(1);
		// With a single index, the no-repeat rule cannot hold, and 0 is expected every time.
		Assert.Equal(new[] { 0, 0, 0 }, new[] { r.Next, r.Next, r.Next });
	}

	[Fact]
	public void InFindsEqualElementOnly()
	{
		Assert.True(3.In(2, 3, 4));
		Assert.False(5.In(2, 3, 4));
		// With no candidates, In is false.
		Assert.False(5.In());
	}

	[Theory]
	[InlineData(CompareMode.ExcludeBorders, false, false)]
	[InlineData(CompareMode.IncludeLeftBorder, true, false)]
	[InlineData(CompareMode.IncludeRightBorder, false, true)]
	[InlineData(CompareMode.IncludeBorders, true, true)]
	public void InBetweenBordersFollowMode(CompareMode mode, bool left, bool right)
	{
		// Values inside the range are always in and values outside always out; only the two
		// borders depend on the mode.
		Assert.True(7.InBetween(5, 10, mode));
		Assert.False(4.InBetween(5, 10, mode));
		Assert.False(11.InBetween(5, 10, mode));
		Assert.Equal(left, 5.InBetween(5, 10, mode));
		Assert.Equal(right, 10.InBetween(5, 10, mode));
	}

	[Fact]
	public void VectorSwizzlesKeepNamedComponents()
	{
		var v2 = new Vector2(1, 2);
		Assert.Equal(new Vector2(1, 0), v2.X());
		Assert.Equal(new Vector2(0, 2), v2.Y());
		// A one-name swizzle keeps that component and zeroes the rest. Given a float, it sets the
		// other components to it; given a vector r, it takes the other components from r.
		Assert.Equal(new Vector2(1, 5), v2.X(5));
		Assert.Equal(new Vector2(5, 2), v2.Y(5));
		Assert.Equal(v2, v2.XY());
		var v = new Vector3(1, 2, 3);
		var r = new Vector3(7, 8, 9);
		Assert.Equal(new Vector3(1, 0, 0), v.X());
		Assert.Equal(new Vector3(0, 2, 0), v.Y());
		Assert.Equal(new Vector3(0, 0, 3), v.Z());
		Assert.Equal(new Vector3(1, 2, 0), v.XY());
		Assert.Equal(new Vector3(1, 0, 3), v.XZ());
		Assert.Equal(new Vector3(0, 2, 3), v.YZ());
		Assert.Equal(v, v.XYZ());
		Assert.Equal(new Vector3(1, 8, 9), v.X(r));
		Assert.Equal(new Vector3(7, 2, 9), v.Y(r));
		Assert.Equal(new Vector3(7, 8, 3), v.Z(r));
		Assert.Equal(new Vector3(1, 2, 9), v.XY(r));
		Assert.Equal(new Vector3(1, 8, 3), v.XZ(r));
		Assert.Equal(new Vector3(7, 2, 3), v.YZ(r));
		Assert.Equal(new Vector3(1, 2, 5), v.XY(5));
		Assert.Equal(new Vector3(1, 5, 3), v.XZ(5));
		Assert.Equal(new Vector3(5, 2, 3), v.YZ(5));
	}

	[Fact]
	public void WithAlphaKeepsRgb()
	{
		Assert.Equal(new Color(0.1f, 0.2f, 0.3f, 0.9f), new Color(0.1f, 0.2f, 0.3f, 0.4f).WithAlpha(0.9f));
	}

	[Theory]
	[InlineData("a| b|c", new[] { "a", "b", "c" })]
	[InlineData("a||b", new[] { "a", "", "b" })]
	[InlineData("a|", new[] { "a" })]
	[InlineData("", new string[0])]
	public void ParseStringSplitsOnSeparator(string source, string[] expected)
	{
		// Pieces are split on '|' and trimmed ("a| b" gives "b"). An empty piece in the middle is
		// kept, a trailing one is dropped, and an empty string gives no pieces.
		Assert.Equal(expected, VLab.parseString(source));
	}

	[Theory]
	[InlineData(125.7f, 0, "126")]
	[InlineData(125.7f, 1, "02:05")]
	[InlineData(125.25f, 2, "02:05:25")]
	[InlineData(59.996f, 2, "00:59:99")]
	[InlineData(125.7f, 3, "125.7")]
	public void TimeStringFormatsByParts(float time, int kol, string expected)
	{
		// kol 0 rounds to whole seconds (125.7 gives 126). kol 1 gives mm:ss with the fraction
		// dropped (125.7 gives 02:05). kol 2 adds hundredths without rounding up (59.996 gives
		// 00:59:99). kol 3 gives the plain number.
		Assert.Equal(expected, VLab.timeString(time, kol).Replace(',', '.'));
	}

	[Fact]
	public void StringFloatKeepsFirstNumber()
	{
		// Only the first run of digits and a point is kept, so "x12.5y.3" gives "12.5".
		Assert.Equal("12.5", VLab.StringFloat("x12.5y.3"));
	}

	[Fact]
	public void MixListAndRandomElementKeepElements()
	{
		var list = Enumerable.Range(0, 20).ToList();
		// The list is shuffled in place: the same twenty numbers, in a different order with seed
		// 7.
		VLab.mixList(list);
		Assert.Equal(Enumerable.Range(0, 20), list.OrderBy(i => i));
		Assert.NotEqual(Enumerable.Range(0, 20), list);
		Assert.Contains(VLab.randomElement(new[] { "a", "b" }), new[] { "a", "b" });
		// An empty array gives null rather than throwing.
		Assert.Null(VLab.randomElement(new string[0]));
	}

	[Fact]
	public void FindChildObjSearchesInactiveDescendants()
	{
		var root = new GameObject("root");
		var mid = new GameObject("mid");
		var leaf = new GameObject("leaf");
		mid.transform.SetParent(root.transform, false);
		leaf.transform.SetParent(mid.transform, false);
		mid.SetActive(false);
		// The search reaches a grandchild below an inactive parent.
		Assert.Same(leaf, VLab.findChildObj(root.transform, "leaf"));
		Assert.Null(VLab.findChildObj(root.transform, "none"));
	}

	[Fact]
	public void DestroyAllChildSparesExcepted()
	{
		var root = new GameObject("root");
		var kids = Enumerable.Range(0, 3).Select(i => new GameObject("c" + i)).ToList();
		kids.ForEach(k => k.transform.SetParent(root.transform, false));
		VLab.destroyAllChild(root.transform, kids[1]);
		// A frame is run because Destroy takes effect at the end of the frame, not at the call.
		Engine.RunFrame(Player.PlayerProgram.FrameTime);
		Assert.Equal(1, root.transform.childCount);
		Assert.Same(kids[1], root.transform.GetChild(0).gameObject);
		VLab.destroyAllChild(root.transform);
		Engine.RunFrame(Player.PlayerProgram.FrameTime);
		Assert.Equal(0, root.transform.childCount);
	}

	[Fact]
	public void SpawnObjPlacesCopyLocallyOrInWorld()
	{
		var parent = new GameObject("parent");
		parent.transform.position = new Vector3(10, 0, 0);
		var prefab = new GameObject("prefab");
		prefab.transform.localScale = new Vector3(3, 3, 3);
		var pos = new Vector3(1, 2, 3);
		// With local true, pos is relative to the parent, so x 1 becomes world 11, and the given
		// scale replaces the prefab's 3.
		var local = VLab.spawnObj(prefab, parent.transform, pos, Vector3.one * 2, true);
		Assert.Same(parent.transform, local.transform.parent);
		Assert.True(local.transform.position == new Vector3(11, 2, 3));
		Assert.True(local.transform.localScale == Vector3.one * 2);
		// With local false, pos is used as the world position.
		Assert.True(VLab.spawnObj(prefab, parent.transform, pos, Vector3.one, false).transform.position == pos);
		// Without position or scale, the copy sits at the parent's position with scale one.
		var reset = VLab.spawnObj(prefab, parent.transform);
		Assert.True(reset.transform.position == parent.transform.position);
		Assert.True(reset.transform.localScale == Vector3.one);
	}

	[Fact]
	public void PlayerPrefsUtilityRoundTripsSupportedTypes()
	{
		PlayerPrefs.DeleteAll();
		PlayerPrefsUtility.Set("b", true);
		PlayerPrefsUtility.Set("i", 5);
		PlayerPrefsUtility.Set("f", 1.5f);
		PlayerPrefsUtility.Set("s", "x");
		// A bool is stored as the int 1.
		Assert.Equal(1, PlayerPrefs.GetInt("b"));
		Assert.True(PlayerPrefsUtility.Get("b", false));
		Assert.Equal(5, PlayerPrefsUtility.Get("i", 0));
		Assert.Equal(1.5f, PlayerPrefsUtility.Get("f", 0f));
		Assert.Equal("x", PlayerPrefsUtility.Get<string>("s"));
		// Get<object> on an int key returns the boxed 5.
		Assert.Equal(5, PlayerPrefsUtility.Get<object>("i", 0));
		// Missing keys give the passed default.
		Assert.True(PlayerPrefsUtility.Get("none", true));
		Assert.Equal(7, PlayerPrefsUtility.Get("none", 7));
	}

	[Fact]
	public void PlayerPrefsUtilityRejectsOtherTypesUntouched()
	{
		PlayerPrefs.DeleteAll();
		// A double is refused both when saving and when reading. A null string throws
		// NullReferenceException, and none of the refused calls leave a key behind.
		Assert.ThrowsAny<Exception>(() => PlayerPrefsUtility.Set("d", 1.0));
		Assert.ThrowsAny<Exception>(() => PlayerPrefsUtility.Get("d", 1.0));
		Assert.Throws<NullReferenceException>(() => PlayerPrefsUtility.Set<string>("d", null));
		Assert.False(PlayerPrefs.HasKey("d"));
	}

	[Fact]
	public void PlayerPrefsSerializerRoundTripsDataSaveAndRefusesOtherTypes()
	{
		PlayerPrefs.DeleteAll();
		var d = new DataSave
		{
			coin = 42,
			version = 3,
			itemLockList = new List<DataSave.ItemLock> { new DataSave.ItemLock("gun1", false) },
			partEquipLis = new List<DataSave.PartSet> { new DataSave.PartSet(new List<int> { 1, 2 }) },
			camoEquipList = new List<int> { 4 }
		};
		PlayerPrefsSerializer.Save("data", d);
		// The untyped and typed loads both return a DataSave, with its nested lists intact.
		foreach (var o in new[] { PlayerPrefsSerializer.Load("data"), PlayerPrefsSerializer.Load<DataSave>("data") })
		{
			var l = Assert.IsType<DataSave>(o);
			Assert.Equal((42, 3, "gun1", false, 4), (l.coin, l.version, l.itemLockList[0].nameObjId, l.itemLockList[0].isLock, l.camoEquipList[0]));
			Assert.Equal(new[] { 1, 2 }, l.partEquipLis[0].numEquipPart);
		}
		PlayerPrefsSerializer.Save("data", new Dictionary<string, int> { { "coin", 1 } });
		// A stored dictionary is refused on load with SerializationException.
		Assert.Throws<System.Runtime.Serialization.SerializationException>(() => PlayerPrefsSerializer.Load("data"));
	}

	[Fact]
	public void PlayerPrefsSerializerMissingKeyGivesDefault()
	{
		PlayerPrefs.DeleteAll();
		// A missing key gives null for reference types and 0 for int.
		Assert.Null(PlayerPrefsSerializer.Load("none"));
		Assert.Null(PlayerPrefsSerializer.Load<DataSave>("none"));
		Assert.Equal(0, PlayerPrefsSerializer.Load<int>("none"));
	}

	[Theory]
	[InlineData(AsyncUtility.AbortionCase.Never, false)]
	[InlineData(AsyncUtility.AbortionCase.OnSceneLoading, false)]
	[InlineData(AsyncUtility.AbortionCase.Never, true)]
	public void RunCallsOneCallbackAfterAction(AsyncUtility.AbortionCase abort, bool throws)
	{
		var log = new ConcurrentQueue<string>();
		// The action runs first, then exactly one of the complete or fail callbacks, depending on
		// whether it threw.
		AsyncUtility.Run(() => { log.Enqueue("action"); if (throws) throw new Exception(); }, abort,
			() => log.Enqueue("complete"), () => log.Enqueue("fail"));
		WaitFor(() => log.Count == 2);
		// The extra 50 ms gives a wrongly fired second callback time to show up before the log is
		// compared.
		Thread.Sleep(50);
		Assert.Equal(new[] { "action", throws ? "fail" : "complete" }, log);
	}

	[Fact]
	public void RunSwallowsCallbackException()
	{
		var log = new ConcurrentQueue<string>();
		AsyncUtility.Run(() => { }, AsyncUtility.AbortionCase.Never,
			() => { log.Enqueue("complete"); throw new Exception(); }, () => log.Enqueue("fail"));
		WaitFor(() => log.Count == 1);
		Thread.Sleep(50);
		Assert.Equal(new[] { "complete" }, log);
	}

	[Fact]
	public void RepeatAlternatesActionAndBeforeWaitWithDelay()
	{
		var log = new ConcurrentQueue<string>();
		var sw = Stopwatch.StartNew();
		long firstWait = 0, secondRun = 0;
		// xunit waits for every async void call made under its context, and Repeat never ends: call it outside.
		var context = SynchronizationContext.Current;
		// The context is cleared only for the call and put back straight after.
		SynchronizationContext.SetSynchronizationContext(null);
		AsyncUtility.Repeat(() =>
		{
			log.Enqueue("a");
			if (log.Count == 3) secondRun = sw.ElapsedMilliseconds;
			// The fifth entry blocks its thread for good, so the log stops at five entries.
			if (log.Count >= 5) Thread.Sleep(Timeout.Infinite);
		}, () => { log.Enqueue("b"); if (log.Count == 2) firstWait = sw.ElapsedMilliseconds; }, 100);
		SynchronizationContext.SetSynchronizationContext(context);
		WaitFor(() => log.Count == 5);
		Assert.Equal(new[] { "a", "b", "a", "b", "a" }, log);
		// The delay falls between the before-wait callback and the next action. At least 90 ms is
		// required for a 100 ms delay, to allow for timer slack.
		Assert.True(secondRun - firstWait >= 90, (secondRun - firstWait).ToString());
	}

	[Fact]
	public void NoteUsesTypeTemplates()
	{
		// Ordinal sorting fixes the order, since reflection returns the attributes in no
		// guaranteed order.
		var notes = typeof(Noted).GetCustomAttributes(typeof(NoteAttribute), false).Cast<NoteAttribute>()
			.Select(n => n.type + ":" + n.note).OrderBy(s => s, StringComparer.Ordinal);
		// A note without text is empty for Basic and a fixed sentence for Update. Text given with
		// Update is appended to that sentence after a colon.
		Assert.Equal(new[] { "Basic:", "Basic:x", "Update:This component was added in update.",
			"Update:This component was added in update: y" }, notes);
	}

	[Fact]
	public void GetAccountsFindsByNameElseFirstWithError()
	{
		var ab = new AccountBase { accountName = "SelteMex" };
		// A matching name returns that account, whose fourth value is "black".
		Assert.Equal("black", ab.GetAccounts().value[3]);
		var old = Console.Out;
		var output = new StringWriter();
		Console.SetOut(output);
		// An unknown name falls back to the first account and logs an error. The try/finally
		// restores the console even when the assertion fails.
		try
		{
			ab.accountName = "Nobody";
			Assert.Same(ab.accounts[0], ab.GetAccounts());
		}
		finally { Console.SetOut(old); }
		Assert.Contains("Не заданн аккаунт", output.ToString());
	}
}
