/*
 * Checks the gun shop by scripted runs of the player. Most tests pass command strings to PlayerRun
 * and read the printed screens, buttons, coins and sounds, while RunHere inserts Action callbacks
 * between command chunks to inspect the weapon on show, its children and the saved data. Tests
 * that carry progress across runs pass the same prefs file to several runs, copy it, or write an
 * older save into it before starting. The ad sequence and a trigger pull are kept as command
 * snippets. The sound test skips the player script, resetting the engine and capturing Console
 * output directly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The gun shop: weapons, parts and camo, dry fire, saved progress, settings, sounds, ads and the shop camera.
public class ShopTests
{
	// s[i]: what was printed since the screen before, up to the end of screen i (from 1).
	static string[] Screens(string output) => ("\n---\n" + output).Split("\n---\n");
	/// <summary>
	/// Output from the first echo of the given command to the end; IndexOf gives -1 when the
	/// command never ran, and Substring then throws.
	/// </summary>
	static string From(string output, string command) => output.Substring(output.IndexOf("> " + command));
	/// <summary>
	/// Single throws unless exactly one weapon is in the scene, so every check through it also
	/// asserts one weapon on show.
	/// </summary>
	static Weapon Shown => Object.FindObjectsOfType<Weapon>().Single();
	// An object of the weapon on show by its path of names, e.g. "laser_light/beam".
	static GameObject Child(string path) => path.Split('/').Aggregate(Shown.gameObject, (go, name) => go.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject);
	/// <summary>
	/// Counts objects by name, used here for spawned clones such as shells, smoke and magazines,
	/// and for sound objects named after their clip.
	/// </summary>
	static int Count(string name) => Object.FindObjectsOfType<Transform>().Count(t => t.name == name);
	/// <summary>
	/// Copies are joined with "; " and nothing follows the last one, so callers append their own
	/// separator before the next command.
	/// </summary>
	static string Repeat(string command, int n) => string.Join("; ", Enumerable.Repeat(command, n));
	/// <summary>
	/// Offers, accepts and waits out a rewarded ad; each one pays 50 coins, as the ads test shows.
	/// </summary>
	const string Ad = "click ads_game; click BtnOk; wait 2; ";
	const string Shot = "press shot; release shot; wait 0.3; ";

	/// <summary>
	/// With no coins, weapon 1 (100) offers an ad instead; weapon 2 is unlocked by an ad and
	/// chosen, showing its 30-round magazine. Two ads give 100 coins, enough to buy weapon 1 after
	/// a confirmation, leaving 0 and a 20-round magazine on show.
	/// </summary>
	[Fact]
	public void WeaponsAreChosenAndBoughtWithCoinsOrAds()
	{
		var s = Screens(PlayerRun.Run(PlayerRun.Accept + "screen; click show_weapons; wait 1; screen; click choose 1; wait 0.5; screen; "
			+ "click BtnNo; wait 0.5; click choose 2; screen; click BtnOk; wait 2; click choose 2; click hide_weapons; wait 0.5; click hide_main; wait 1; screen; "
			+ "click show_main; wait 1; click show_weapons; wait 1; " + Ad + Ad + "click choose 1; wait 0.5; screen; click BtnOk; wait 0.5; "
			+ "click choose 1; click hide_weapons; wait 0.5; click show_edit; wait 0.5; screen; click hide_edit; wait 0.5; click show_camo; wait 0.5; screen; "
			+ "click hide_camo; wait 0.5; click hide_main; wait 1; screen"));
		// The second screen is the weapon list, so the main-menu button is gone there.
		Assert.Contains("button show_weapons", s[1]);
		Assert.Contains("text cost: 100", s[2]);
		Assert.DoesNotContain("button show_weapons", s[2]);
		Assert.Contains("Not enough <b>100</b> coins.\\nView ads and get <b>50</b> coins?", s[3]);
		Assert.Contains("Open new element for viewing ads?", s[4]);
		Assert.Contains("sound: choose", s[5]);
		Assert.Contains("text ammo_edit: 30/30", s[5]);
		Assert.Contains("Buy the selected item for <b>100</b> coins?", s[6]);
		Assert.Contains("text coin: 100", s[6]);
		Assert.Contains("button part 3", s[7]);
		Assert.Contains("button camo 3", s[8]);
		Assert.Contains("text ammo_edit: 20/20", s[9]);
		Assert.Contains("text coin: 0", s[9]);
	}

	[Fact]
	public void PopupClosesUnpaidAndTooFewCoinsOfferAnAd()
	{
		// The open popup takes every click: a second ads_game does not open it again over a stopped time.
		var o = PlayerRun.Run(PlayerRun.Accept + "click ads_game; click ads_game; click BtnNo; " + Ad + "click show_edit; wait 0.5; click part 6; click BtnNo; wait 0.5; screen; "
			+ "click part 6; key Escape; wait 1; screen; click show_edit; wait 0.5; click part 2; screen; click BtnOk; wait 2; screen; click part 2; screen");
		// The second ads_game is not hit under the popup; after BtnNo one ad gives 50 coins. Part
		// 6 costs 50 and is declined, then closed by Escape, both leaving 50. Part 2 is 50 short,
		// so its price is 100; the ad offered for it raises the coins to 100 and the next click
		// asks to buy it.
		var s = Screens(o);
		Assert.Contains("not hit: ads_game", s[1]);
		Assert.Contains("text coin: 50", s[1]);
		Assert.Contains("text cost: 50", s[1]);
		Assert.DoesNotContain("message", s[1] + s[2]);
		Assert.Contains("text coin: 50", s[2]);
		Assert.Contains("Not enough <b>50</b> coins", s[3]);
		Assert.Contains("text coin: 100", s[4]);
		Assert.Contains("Buy the selected item for <b>100</b> coins?", s[5]);
	}

	[Fact]
	public void PartsAndCamoAreEquippedOnTheWeaponOnShow()
	{
		// Three ads give 150 coins. On the pistol part 8 is not shown, parts 6 and 5 and camo 2
		// are confirmed with BtnOk and clicked again to equip; the first check sees camo_2, hidden
		// iron sights and a hidden magazine mesh.
		var o = PlayerRun.RunHere(PlayerRun.NewPrefsFile(), PlayerRun.Accept + Ad + Ad + Ad + "click show_edit; wait 0.5; screen; click part 1; click part 8; click part 7; click part 6; click BtnOk; wait 0.5; "
			+ "click part 6; click part 5; click BtnOk; wait 2; click part 5; click hide_edit; wait 0.5; click show_camo; wait 0.5; click camo 2; click BtnOk; wait 2; click camo 2; "
			+ "click hide_camo; wait 0.5; click hide_main; wait 1; screen; " + Shot, (Action)(() =>
			{
				Assert.Equal("camo_2", Shown.GetComponentInChildren<MeshRenderer>().material.name);
				Assert.False(Child("iron_sights").activeSelf);
				Assert.False(Shown.magazineObj.GetComponent<MeshRenderer>().enabled);
			}), "click show_main; wait 1; click show_edit; wait 0.5; click part 2; click BtnOk; wait 0.5; click part 2; click hide_edit; wait 0.5; click hide_main; wait 1; screen; "
			+ "click laser_edit; wait 0.2", (Action)(() => Assert.True(Child("laser_light/beam").activeSelf)), "click light_edit; wait 0.2", (Action)(() =>
			{
				Assert.True(Child("flashlight").activeSelf);
				Assert.False(Child("laser_light/beam").activeSelf);
			}), "click show_main; wait 1; click show_edit; wait 0.5; click part 0; click hide_edit; wait 0.5; click hide_main; wait 1; screen", (Action)(() =>
			{
				Assert.True(Child("iron_sights").activeSelf);
				Assert.True(Shown.magazineObj.GetComponent<MeshRenderer>().enabled);
			}), "click show_main; wait 1; click show_weapons; wait 0.5; click choose 2; click BtnOk; wait 2; click choose 2; click hide_weapons; wait 0.5; click show_camo; wait 0.5; click camo 2; screen",
			(Action)(() => Assert.Equal("camo_2", Shown.GetComponentInChildren<MeshRenderer>().material.name)));
		// Later, part 2 adds the laser, whose beam the light button swaps for the flashlight, and
		// part 0 brings back the iron sights and magazine. Last, camo 2 clicked on weapon 2 shows
		// its price of 150 with no popup and puts camo_2 on the rifle.
		var s = Screens(o);
		Assert.DoesNotContain("button part 3", s[1]);
		// The pistol shows no part 8: nothing is clicked in its place.
		Assert.Contains("no active object: part 8", s[2]);
		Assert.Contains("button part 5", s[1]);
		Assert.Contains("text ammo_edit: 12/12", s[2]);
		Assert.Contains("button laser_edit", s[2]);
		Assert.DoesNotContain("button light_edit", s[2]);
		// Only output from the first trigger pull on is searched: the silencer sound plays in
		// place of the plain pistol shot.
		Assert.Contains("sound: pist_silencer", From(o, "press shot"));
		Assert.DoesNotContain("wp_01_shot", From(o, "press shot"));
		Assert.Contains("button light_edit", s[3]);
		// Part 0 brings the magazine back to 7 rounds and drops the laser button.
		Assert.Contains("text ammo_edit: 7/7", s[4]);
		Assert.DoesNotContain("button laser_edit", s[4]);
		Assert.DoesNotContain("message", s[5]);
		Assert.Contains("text cost: 150", s[5]);
	}

	[Fact]
	public void DryFireCountsDownEmptiesAndReloads()
	{
		// The hammer rests at 320° and moves past 330 while the trigger is held; release leaves
		// one shell and one smoke. After that shot seven more empty the 7-round magazine, the last
		// playing the empty sound. Two reload clicks 0.5 s apart leave only one dropped magazine.
		var o = PlayerRun.RunHere(PlayerRun.NewPrefsFile(), PlayerRun.Accept + "click hide_main; wait 1", (Action)(() => Assert.Equal(320, Child("hammer").transform.localEulerAngles.x, 1)),
			"press shot; wait 0.02", (Action)(() => Assert.InRange(Child("hammer").transform.localEulerAngles.x, 330, 360)), "release shot; wait 0.2", (Action)(() =>
			{
				Assert.Equal(1, Count("shell(Clone)"));
				Assert.Equal(1, Count("smoke(Clone)"));
			}), "screen; " + Repeat(Shot, 7) + "screen; click reload_edit; wait 0.5; click reload_edit; wait 0.2", (Action)(() => Assert.Equal(1, Count("magazine(Clone)"))),
			"wait 2; screen; " + Shot + "screen; " + Ad + "click show_main; wait 1; click show_weapons; wait 0.5; click choose 2; click BtnOk; wait 2; click choose 2; "
			+ "click hide_weapons; wait 0.5; click hide_main; wait 1; press shot; wait 1; release shot; wait 0.5; screen; press shot; wait 4; release shot; wait 0.5; screen");
		var s = Screens(o);
		Assert.Contains("text ammo_edit: 6/7", s[1]);
		Assert.Contains("text ammo_edit: 0/7", s[2]);
		Assert.Contains("sound: atch_mag_empty", s[2]);
		// One reload from the first click: magout, magin and slider in order, and magout exactly
		// once, so the second click started no other.
		var reload = From(o, "click reload_edit");
		Assert.Matches("pist_magout(.|\n)*pist_magin(.|\n)*pist_slider", reload);
		Assert.Equal(1, reload.Split("magout").Length - 1);
		Assert.Contains("text ammo_edit: 7/7", s[3]);
		Assert.Contains("text ammo_edit: 6/7", s[4]);
		// Weapon 2 keeps firing while held: 8 to 12 shots in one second. With 10, the screen shows
		// 20/30, and holding 4 s more fires the other 20 and runs empty.
		int held = s[5].Split("sound: wp_03_shot").Length - 1;
		Assert.InRange(held, 8, 12);
		Assert.Contains("text ammo_edit: " + (30 - held) + "/30", s[5]);
		Assert.Equal(30 - held, s[6].Split("sound: wp_03_shot").Length - 1);
		Assert.Contains("sound: atch_mag_empty", s[6]);
		Assert.Contains("text ammo_edit: 0/30", s[6]);
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		var prefs = PlayerRun.NewPrefsFile();
		// First run: two ads give 100 coins; parts 1 and 5 and camo 2 are equipped, part 5 and
		// camo 2 after a BtnOk, and weapon 1 is bought for the 100 coins, leaving 0.
		PlayerRun.Run(PlayerRun.Accept + Ad + Ad + "click show_edit; wait 0.5; click part 1; click part 5; click BtnOk; wait 2; click part 5; click hide_edit; wait 0.5; "
			+ "click show_camo; wait 0.5; click camo 2; click BtnOk; wait 2; click camo 2; click hide_camo; wait 0.5; click show_weapons; wait 0.5; click choose 1; click BtnOk; wait 0.5", prefs);
		// Second run on the same file: the pistol still wears camo_2, shows 12 rounds and the
		// laser button, and weapon 1 is chosen without a popup; no NEW DATA line is printed.
		var o = PlayerRun.RunHere(prefs, "wait 2; click hide_main; wait 1; screen", (Action)(() => Assert.Equal("camo_2", Shown.GetComponentInChildren<MeshRenderer>().material.name)),
			"click show_main; wait 1; click show_weapons; wait 0.5; click choose 1; screen");
		var s = Screens(o);
		Assert.DoesNotContain("NEW DATA", o);
		Assert.Contains("text coin: 0", s[1]);
		Assert.Contains("text ammo_edit: 12/12", s[1]);
		Assert.Contains("button laser_edit", s[1]);
		Assert.Contains("sound: choose", s[2]);
		Assert.DoesNotContain("message", s[2]);
	}

	// Equipping is saved at pause, quit or a scene change: a copy of the saved file taken before the app goes to the
	// background lacks the laser, one taken after it has it.
	[Fact]
	public void PausingSavesTheProgress()
	{
		var prefs = PlayerRun.NewPrefsFile();
		PlayerRun.RunHere(prefs, PlayerRun.Accept + "click show_edit; wait 0.5; click part 1; wait 0.5", (Action)(() => File.Copy(prefs, prefs + ".before")),
			"pause", (Action)(() => File.Copy(prefs, prefs + ".after")));
		foreach (var copy in new[] { ".before", ".after" })
		{
			var o = PlayerRun.RunHere(prefs + copy, "wait 2; click hide_main; wait 1; screen");
			File.Delete(prefs + copy);
			Assert.Equal(copy == ".after", o.Contains("button laser_edit"));
		}
		File.Delete(prefs);
	}

	// The shop's script disabled and enabled again: the ad button answers once, a range is entered.
	[Fact]
	public void ShopEnabledAgainAnswersTheAdButtonOnceAndEntersARange()
	{
		// GameMode is disabled and enabled before any click; afterwards the ad pays once, 50
		// coins, and a range click still reaches the touch pad.
		var o = PlayerRun.RunHere(PlayerRun.NewPrefsFile(), PlayerRun.Accept, (Action)(() =>
		{
			var mode = Object.FindObjectOfType<GameMode>();
			mode.enabled = false;
			mode.enabled = true;
		}), Ad + "screen; click hide_main; click mode_fire; wait 1; click range; wait 3; screen");
		var s = Screens(o);
		// Splitting at each click sound and skipping the first piece leaves one piece per sound,
		// so Single means exactly one click sound between ads_game and the next BtnOk.
		Assert.Single(From(o, "click ads_game").Split("> click BtnOk")[0].Split("sound: click").Skip(1));
		Assert.Contains("text coin: 50", s[1]);
		Assert.Contains("button TouchPadWeapon", s[2]);
	}

	[Fact]
	public void NewGameLocksFollowThePrices()
	{
		// Every item a new game must lock: weapons 1-3, camos 1-3, ranges 1-2, and for each weapon
		// index 0-7 parts 2, 4, 5, 6 and 8 and camos 1-3 prefixed with the index, e.g. "0part2" or
		// "7camo3": 8 + 8 × 8 = 72 names.
		var expected = new[] { "choose1", "choose2", "choose3", "camo1", "camo2", "camo3", "range1", "range2" }
			.Concat(Enumerable.Range(0, 8).SelectMany(w => new[] { "part2", "part4", "part5", "part6", "part8", "camo1", "camo2", "camo3" }.Select(p => w + p)));
		PlayerRun.RunHere(PlayerRun.NewPrefsFile(), PlayerRun.Accept, (Action)(() =>
		{
			var ds = Setting.Instance.ds;
			Assert.Equal(expected.OrderBy(x => x), ds.itemLockList.Where(x => x.isLock).Select(x => x.nameObjId).OrderBy(x => x));
			// No unlocked entry may exist beside them: every entry in the list is locked.
			Assert.Equal(ds.itemLockList.Count, ds.itemLockList.Count(x => x.isLock));
			Assert.Equal(2, ds.version);
			Assert.Equal(8, ds.camoEquipList.Count);
			Assert.Equal(8, ds.partEquipLis.Count);
		}));
	}

	// Data as an older version saved it: version 0 had no camos nor ranges; version 1 unlocked a camo per weapon.
	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	public void OlderSavedDataIsUpgraded(int version)
	{
		var prefs = PlayerRun.NewPrefsFile();
		// 120 coins with weapons 1 and 2 unlocked and part 5 on weapon 0; version 1 adds the camo
		// entries, all locked but weapon 0's camo 1, which it also equips.
		var ds = new DataSave { coin = 120, version = version, itemLockList = new List<DataSave.ItemLock> { new DataSave.ItemLock("choose1", false), new DataSave.ItemLock("choose2", false) } };
		ds.partEquipLis = Enumerable.Range(0, 8).Select(i => new DataSave.PartSet(new List<int>(i == 0 ? new[] { 5 } : new int[0]))).ToList();
		if (version == 1)
		{
			ds.camoEquipList = new List<int> { 1, 0, 0, 0, 0, 0, 0, 0 };
			for (int w = 0; w < 8; w++)
				foreach (var camo in new[] { 1, 2, 3 })
					ds.itemLockList.Add(new DataSave.ItemLock(w + "camo" + camo, camo != 1 || w != 0));
		}
		// The save is written through the prefs library pointed at the new file by the environment
		// variable; prefs are reloaded after the switch, and the old value is put back afterwards.
		var env = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", prefs);
		PlayerPrefs.Reload();
		PlayerPrefs.SetInt("PrivacyPolicyAccepted", 1);
		PlayerPrefsSerializer.Save("data", ds);
		Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", env);
		var o = PlayerRun.RunHere(prefs, "wait 2; click show_weapons; wait 0.5; click choose 2; click hide_weapons; wait 0.5; click show_camo; wait 0.5; screen; click hide_camo; wait 0.5; "
			+ "click hide_main; wait 1; screen; click mode_fire; wait 1; screen", (Action)(() => Assert.Equal(2, Setting.Instance.ds.version)));
		var s = Screens(o);
		// After loading, the data is at version 2 with the 120 coins kept; weapon 2's camo screen
		// shows a price of 150 only for a version 0 save and 300 for both, and the range price is
		// 200.
		Assert.Contains("text coin: 120", s[2]);
		Assert.Equal(version == 0, s[1].Contains("text cost: 150"));
		Assert.Contains("text cost: 300", s[1]);
		Assert.Contains("text cost: 200", s[3]);
		// A further run shows the pistol in camo_1 only for a version 1 save, camo_0 otherwise,
		// and the saved part 5 gives 12 rounds.
		var again = PlayerRun.RunHere(prefs, "wait 2; click hide_main; wait 1; screen", (Action)(() => Assert.Equal(version == 1 ? "camo_1" : "camo_0", Shown.GetComponentInChildren<MeshRenderer>().material.name)));
		Assert.Contains("text ammo_edit: 12/12", again);
	}

	[Fact]
	public void SettingsSwitchesMuteExcludeAndAreKept()
	{
		var prefs = PlayerRun.NewPrefsFile();
		// Sound is muted before any shot, so nothing after leaving the menu prints a sound; the
		// camera is switched twice, light and vibration once.
		var o = PlayerRun.Run(PlayerRun.Accept + "click switch_sound; click hide_main; wait 1; " + Shot + Shot + "click switch_camera; click switch_light; click switch_camera; click switch_vibro", prefs);
		Assert.DoesNotContain("sound:", From(o, "click hide_main"));
		// Switches are stored as tab-separated lines in the prefs file: i, the name and the
		// integer value.
		foreach (var kept in new[] { "SoundEnabled\t0", "CameraEnabled\t1", "LightEnabled\t0", "VibrationEnabled\t0" })
			Assert.Contains("i\t" + kept + "\n", File.ReadAllText(prefs));
		// Second run: still muted until switch_sound, after which the shot sounds again; the
		// camera now goes to 0 and vibration back to 1.
		o = PlayerRun.Run("wait 2; click hide_main; wait 1; " + Shot + "click switch_camera; click switch_vibro; click switch_sound; " + Shot, prefs);
		Assert.DoesNotContain("sound:", o.Substring(0, o.IndexOf("> click switch_sound")));
		Assert.Contains("sound: wp_01_shot", From(o, "click switch_sound"));
		foreach (var kept in new[] { "SoundEnabled\t1", "CameraEnabled\t0", "LightEnabled\t0", "VibrationEnabled\t1" })
			Assert.Contains("i\t" + kept + "\n", File.ReadAllText(prefs));
	}

	[Fact]
	public void SoundsPlayStopPauseAndMuteByName()
	{
		var output = new StringWriter();
		var old = Console.Out;
		// Console output is captured to count printed sound lines; it and sound are restored in
		// finally even when an assert fails.
		Console.SetOut(output);
		try
		{
			// A fresh engine and an empty scene of its own; DestroyAllSounds then starts from no
			// sound objects.
			Engine.Reset();
			SceneManager.RegisterScene(95, "sounds", () => { });
			SceneManager.LoadScene(95);
			Engine.RunFrame(0);
			VSound.DestroyAllSounds();
			VSound.Play("wp_01_shot", false, false, true, 1.2f);
			VSound.Play("wp_01_shot", false, false);
			VSound.Play("choose");
			VSound.Play("choose");
			VSound.Play("fon", true, true, false);
			Engine.RunFrame(0.1f);
			// The two shot calls make two sound objects, the repeated choose call shares one
			// object yet prints twice, and the first shot keeps its 1.2 pitch.
			Assert.Equal(2, Count("wp_01_shot"));
			Assert.Equal(1, Count("choose"));
			Assert.Equal(2, output.ToString().Split("sound: choose").Length - 1);
			Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.name == "wp_01_shot" && a.pitch == 1.2f);
			// Stop with false leaves the shot playing; the plain call stops it.
			VSound.Stop("wp_01_shot", false);
			Assert.True(VSound.IsPlaying("wp_01_shot"));
			VSound.Stop("wp_01_shot");
			Assert.False(VSound.IsPlaying("wp_01_shot"));
			// Played plainly, choose has ended a second later; played with true it is still
			// playing after one.
			Engine.RunFrame(1);
			Assert.False(VSound.IsPlaying("choose"));
			VSound.Play("choose", true);
			Engine.RunFrame(1);
			Assert.True(VSound.IsPlaying("choose"));
			VSound.Stop("choose");
			Assert.True(VSound.IsPlaying("fon"));
			VSound.Pause("fon");
			Assert.False(VSound.IsPlaying("fon"));
			VSound.Play("fon", true, true, false);
			// StopAllSounds stops fon but the click played just before it keeps playing.
			VSound.Click();
			VSound.StopAllSounds();
			Assert.True(VSound.IsPlaying("click"));
			Assert.False(VSound.IsPlaying("fon"));
			// With sound disabled, neither play prints anything: the output length is unchanged.
			VPreferences.soundEnabled.Value = false;
			Engine.RunFrame(0.1f);
			var before = output.ToString().Length;
			VSound.Play("choose");
			VSound.Play("but_buy");
			Engine.RunFrame(0.1f);
			Assert.Equal(before, output.ToString().Length);
			// DestroyAllSounds removes the choose object but leaves the fon object.
			VSound.DestroyAllSounds();
			Engine.RunFrame(0.1f);
			Assert.Equal(0, Count("choose"));
			Assert.Equal(1, Count("fon"));
		}
		finally
		{
			VPreferences.soundEnabled.Value = true;
			Console.SetOut(old);
		}
	}

	[Fact]
	public void AdsPayCoinsAfterTheAdAndInterstitialsShowOnModeChanges()
	{
		// Coins stay 0 on the screen right after BtnOk and reach 50 two seconds later; declining
		// the second offer keeps 50. Three interstitials show during the mode changes, one of them
		// after mode_edit.
		var o = PlayerRun.Run(PlayerRun.Accept + "click ads_game; screen; click BtnOk; screen; wait 2; screen; click ads_game; click BtnNo; wait 2; "
			+ "click hide_main; wait 1; click mode_fire; wait 1; click range; wait 1; click mode_edit; wait 1; screen");
		var s = Screens(o);
		Assert.Contains("View ads and get <b>50</b> coins?", s[1]);
		Assert.Contains("ad: rewarded", s[2]);
		Assert.Contains("text coin: 0", s[2]);
		Assert.Contains("text coin: 50", s[3]);
		Assert.Contains("text coin: 50", s[4]);
		Assert.Equal(3, o.Split("ad: interstitial").Length - 1);
		Assert.Contains("ad: interstitial", From(o, "click mode_edit"));
	}

	[Fact]
	public void ShopCameraOrbitsWithinLimitsZoomsAndReturns()
	{
		Transform cam = null;
		float yaw = 0;
		// Zoom steps are 1: 18 goes to 17, 14 more would reach 3 but stop at 7, and 30 zoom-outs
		// would reach 37 but stop at 30.
		Func<float> distance = () => Object.FindObjectOfType<TouchPad>().GetDistance();
		// Dragging 300 pixels turns the orbit between 10° and 90° at distance 18, and the turn
		// keeps going for a second after. A 3000-pixel drag up stops at pitch 300°, that is -60.
		// Left alone for 11 s the camera returns to (0, 0, -18) with no rotation.
		PlayerRun.RunHere(PlayerRun.NewPrefsFile(), PlayerRun.Accept + "click hide_main; wait 1", (Action)(() => cam = Camera.main.transform), "drag TouchPad 300 0", (Action)(() =>
			{
				yaw = cam.eulerAngles.y;
				Assert.InRange(yaw, 10, 90);
				Assert.Equal(18, distance(), 2);
			}), "wait 1", (Action)(() => Assert.True(cam.eulerAngles.y > yaw + 1)), "drag TouchPad 0 3000; wait 1", (Action)(() => Assert.Equal(300, cam.eulerAngles.x, 1)),
			"wait 11", (Action)(() =>
			{
				Assert.Equal(0, Vector3.Distance(cam.position, new Vector3(0, 0, -18)), 2);
				Assert.Equal(0, Quaternion.Angle(cam.rotation, Quaternion.identity), 1);
			}), "click zoom_in; wait 0.3", (Action)(() => Assert.Equal(17, distance(), 2)), Repeat("click zoom_in; wait 0.3", 14), (Action)(() => Assert.Equal(7, distance(), 2)),
			Repeat("click zoom_out; wait 0.3", 30), (Action)(() => Assert.Equal(30, distance(), 2)));
	}
}
