/*
 * Drives the shooting range through scripted runs of the player and checks what they print or
 * leave in the scene. Each test gives PlayerRun a string of clicks, drags, waits and screen dumps.
 * Text checks split the output at the screen markers, while RunHere runs Action callbacks between
 * command chunks so they can read live objects such as targets, cans, cameras and the weapon.
 * Those callbacks append to a local log that the test checks at the end, to show each one ran. The
 * Escape test instead resets the engine, registers a scene of its own and runs frames by hand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// Jobs 6, 7, 14 and 15: the shooting range, targets and cans, back and Escape, scene switching.
public class RangeTests
{
	/// <summary>
	/// Common opening: accepts the privacy prompt, leaves the main menu and enters fire mode, where
	/// the range choice shows; each test appends the range to enter.
	/// </summary>
	const string Fire = PlayerRun.Accept + "click hide_main; click mode_fire; wait 1; ";

	/// <summary>
	/// Every printed coin balance in output order, so a test can compare the whole run of payouts
	/// at once: output holding text coin: 10 and later text coin: 15 gives ["10", "15"].
	/// </summary>
	static string[] Coins(string output) => Regex.Matches(output, "text coin: (\\d+)").Select(m => m.Groups[1].Value).ToArray();

	/// <summary>
	/// A target counts as hittable when all colliders under it are enabled; a component with no
	/// colliders also passes, since All is true on an empty sequence.
	/// </summary>
	static bool Colliders(Component c) => c.GetComponentsInChildren<Collider>().All(x => x.enabled);

	/// <summary>
	/// FindObjectsOfTypeAll also returns inactive objects, which the activeSelf checks need; the
	/// scene-name filter drops objects that belong to no scene, and First throws when no scene
	/// object has the name.
	/// </summary>
	static GameObject Root(string name) => Resources.FindObjectsOfTypeAll<GameObject>().First(g => g.name == name && g.scene.name != null);

	/// <summary>
	/// Receives the event added to the hands' animator in the entering test, which calls Got with
	/// its string. The list is static so a check can read it without holding the component, and the
	/// test must clear it first because it outlives a run.
	/// </summary>
	public class HandsProbe : MonoBehaviour
	{
		public static List<string> got = new List<string>();
		void Got(string s) => got.Add(s);
	}

	[Fact]
	public void FireModeShootsReloadsAimsAndGoesBackToShop()
	{
		// Each piece of s starts at a screen marker and runs until the next one, so lines printed
		// by later commands, such as the aim log after the fourth screen, are checked in the piece
		// of the screen before them.
		var outp = PlayerRun.Run(Fire + "screen; click range 0; wait 2; screen; click shot; wait 0.5; screen; click reload_fire; wait 2; screen; click aim; wait 1; click aim; wait 1; click mode_edit; wait 1; screen");
		var s = outp.Split("--- screen ---");
		Assert.Contains("button range 1", s[1]);
		Assert.Contains("text cost: 200", s[1]);
		Assert.Contains("text ammo_fire: 7/7", s[2]);
		Assert.Contains("text description: SHOOT", s[2]);
		Assert.Contains("sound: impact_wood_", s[2]);
		Assert.Contains("text ammo_fire: 6/7", s[3]);
		Assert.Contains("sound: pist_magout", s[3]);
		Assert.Contains("text ammo_fire: 7/7", s[4]);
		Assert.Contains("isAim TRUE offset for weapon: weapon_0", s[4]);
		Assert.Contains("text coin: 10", s[3]);
		Assert.Contains("button show_weapons", s[5]);
		Assert.DoesNotContain("button mode_edit", s[5]);
	}

	[Fact]
	public void RingsPayTheirPricesMovingTargetsPayMoreAndMissesPayNothing()
	{
		// About 0.006 m a dragged pixel at 25 m; ring bands are 1 m wide, the crosshair sways under 0.4 m.
		var outp = PlayerRun.Run(Fire + "click range 0; wait 2; click shot; wait 0.5; screen; drag TouchPadWeapon 250 0; wait 1; click shot; wait 0.5; screen; drag TouchPadWeapon 165 0; wait 1; click shot; wait 0.5; screen; "
			+ "drag TouchPadWeapon 165 0; wait 1; click shot; wait 0.5; screen; drag TouchPadWeapon 320 0; wait 1; click shot; wait 0.5; screen; drag TouchPadWeapon -900 0; wait 1; click target_setting; click target_mode 1; wait 1; click shot; wait 0.5; screen");
		// Payouts step by 10, 5, 3, 1, 0 and 20: drags totalling 250, 415 and 580 pixels move the
		// aim about 1.5, 2.5 and 3.5 m into the outer rings, 900 pixels misses the target, and
		// back at the centre the moving mode pays 20 for the same hit.
		Assert.Equal(new[] { "10", "15", "18", "19", "19", "39" }, Coins(outp));
		// A ring hit's numbered impact sound must be printed directly before a pistol shot sound.
		Assert.Matches("sound: impact_0\\d\nsound: wp_01_shot", outp);
	}

	[Fact]
	public void SideTargetsHiddenInModeTwoCanBeHitAgainAfterComingBack()
	{
		// Mode 2 hides the side targets; after leaving for edit mode and entering again, the
		// 1570-pixel drags either way aim at each side target in turn.
		var outp = PlayerRun.Run(Fire + "click range 0; wait 2; click target_setting; click target_mode 2; wait 1.5; click mode_edit; wait 1; click hide_main; click mode_fire; wait 1; click range 0; wait 2; "
			+ "drag TouchPadWeapon 1570 0; wait 1; click shot; wait 0.5; drag TouchPadWeapon -3140 0; wait 1; click shot; wait 0.5");
		// Only output from the second entry into the range counts: both side shots must make wood
		// impact sounds and neither a numbered impact sound.
		var back = outp.Substring(outp.LastIndexOf("click range 0"));
		Assert.Equal(2, Regex.Matches(back, "sound: impact_wood_").Count);
		Assert.DoesNotContain("sound: impact_0", back);
	}

	[Fact]
	public void ReloadCostsCoinsOrOffersAnAdWhenShort()
	{
		// Finished quests pay nothing here, so that only the reload moves the coins.
		var outp = PlayerRun.RunHere(PlayerRun.NewPrefsFile(), Fire, Check("calm"), "click range 0; wait 2; click shot; wait 0.5; click reload_fire; wait 2; screen; click shot; wait 0.5", Check("three"),
			"click reload_fire; wait 1; screen; click BtnOk; wait 3; screen; click reload_fire; wait 2; screen");
		// Both checks zero the quest reward. "calm" runs before entering and starts the coins at
		// 0; "three" runs just before the second reload and leaves 3 coins, two short of its
		// price.
		Action Check(string n) => () =>
		{
			QuestManager.Instance.rewardAmount = 0;
			Setting.Instance.COIN.Value = n == "three" ? 3 : 0;
		};
		var s = outp.Split("--- screen ---");
		// 0 coins, plus 10 for the centre shot, minus 5 for the reload, leaves 5.
		Assert.Contains("text coin: 5", s[1]);
		// The message holds a literal backslash and n rather than a line break, hence the doubled
		// backslash.
		Assert.Contains("text message: Not enough <b>2</b> coins.\\nView ads and get <b>50</b> coins?", s[2]);
		Assert.Contains("ad: rewarded", s[2]);
		// The rewarded ad adds 50 to the 3 coins but does not reload: the magazine stays at 6/7
		// and the popup is gone.
		Assert.Contains("text coin: 53", s[3]);
		Assert.Contains("text ammo_fire: 6/7", s[3]);
		Assert.DoesNotContain("button BtnOk", s[3]);
		// The next reload succeeds and charges 5, so 53 minus 5 gives 48.
		Assert.Contains("text ammo_fire: 7/7", s[4]);
		Assert.Contains("text coin: 48", s[4]);
	}

	[Fact]
	public void CansRangeIsBoughtByAnAdAndAHitCanBreaks()
	{
		// The cans range is locked: the first click offers an ad, BtnOk watches it and unlocks the
		// range, the second click enters it, and one shot at a can pays 10 coins.
		var outp = PlayerRun.Run(Fire + "click range 2; screen; click BtnOk; wait 3; click range 2; wait 2; click shot; wait 0.5; screen");
		var s = outp.Split("--- screen ---");
		Assert.Contains("text message: Open new element for viewing ads?", s[1]);
		Assert.Contains("sound: impact_metal_", s[1]);
		Assert.Contains("text coin: 10", s[2]);
	}

	[Fact]
	public void BackAndEscapeLeaveTheRangeSelectionThenTheRange()
	{
		// Four exits: Escape from the range choice, the back button, Escape while the locked
		// range's popup is open, and Escape inside a range. The first three must land on the mode
		// choice with no range buttons or popup left over; the last returns to the shop.
		var outp = PlayerRun.Run(Fire + "key Escape; wait 1; screen; click mode_fire; wait 1; click back_gamemode; wait 1; screen; click mode_fire; wait 1; click range 1; key Escape; wait 1; screen; "
			+ "click mode_fire; wait 1; click range 0; wait 2; key Escape; wait 2; screen");
		var s = outp.Split("--- screen ---");
		foreach (var i in new[] { 1, 2, 3 })
		{
			Assert.Contains("button mode_fire", s[i]);
			Assert.DoesNotContain("button range", s[i]);
			Assert.DoesNotContain("button BtnOk", s[i]);
		}
		// The first Escape inside the third piece is the one pressed in the range, and after it
		// the fon sound must play.
		Assert.Contains("sound: fon", s[3].Substring(s[3].IndexOf("key Escape")));
		Assert.Contains("button show_weapons", s[4]);
	}

	[Fact]
	public void EnteringARangeShowsItsSceneHandsAndAimThenSwitchesScenes()
	{
		// The probe's list is static, so it is emptied before the hands are probed.
		HandsProbe.got.Clear();
		var log = new List<string>();
		// Weapon 2 (a rifle) unlocked by an ad, with the red dot (scope 0).
		PlayerRun.RunHere(PlayerRun.NewPrefsFile(), PlayerRun.Accept, Check("probe"), "click show_weapons; click choose 2; click BtnOk; wait 3; click choose 2; click hide_weapons; click show_edit; click part 7; click hide_edit; wait 0.5; "
			+ "click hide_main; click mode_fire; wait 1; click range 0; wait 2", Check("in"), "click shot; wait 0.3; drag TouchPadWeapon 900 0; wait 1; click shot; wait 0.5", Check("decals"),
			"drag TouchPadWeapon 0 1600; wait 0.5", Check("sky"), "drag TouchPadWeapon 0 -1600; wait 0.5; click aim; wait 1", Check("aim"), "click aim; wait 1", Check("scenes"));
		// Checks run between command chunks in the order given; each named case returns early, so
		// only the final "scenes" call reaches the scene-switching code after the switch, whose
		// last step writes "done" to the log.
		Action Check(string n) => () =>
		{
			var gm = Object.FindObjectOfType<GameMode>();
			var cam = gm.touchPadWeapon.camWeapon;
			log.Add(n);
			switch (n)
			{
				case "probe":
					// Adds the probe and an event at time 0 of type_2 that calls Got with
					// "type_2", so the animations played on entering a range are recorded.
					HandsManager.Instance.hands.AddComponent<HandsProbe>();
					HandsManager.Instance.hands.GetComponent<Animator>().runtimeAnimatorController.AddEvent("type_2", 0f, "Got", "type_2");
					return;
				case "in":
					// On entering the first range only the targets root is active, the rifle hangs
					// on mount_2, the hands fired only type_2 events and the quest panel shows.
					Assert.Equal(new[] { true, false, false }, new[] { "TargetsRange", "LightsRange", "CansRange" }.Select(r => Root(r).activeSelf));
					Assert.True(HandsManager.Instance.hands.activeSelf);
					Assert.Equal("mount_2", gm.currentWeapon.transform.parent.name);
					Assert.NotEmpty(HandsProbe.got);
					Assert.All(HandsProbe.got, g => Assert.Equal("type_2", g));
					Assert.True(Root("QuestPanel").activeInHierarchy);
					return;
				case "decals":
					// The centre shot leaves a decal under the ring object named 10, and the shot
					// after the 900-pixel drag leaves one on the wall; sorting makes the find
					// order irrelevant.
					Assert.Equal(new[] { "10", "Wall" }, GameObject.FindGameObjectsWithTag("decal").Select(d => d.transform.parent.name).OrderBy(x => x));
					return;
				case "sky":
					// Looking over the wall the aim ray hits nothing: the weapon turns along it.
					var ray = gm.touchPadWeapon.rayCasterTrans.position - cam.transform.position;
					Assert.False(Physics.Raycast(cam.transform.position, ray, out _));
					Assert.True((gm.mainWeaponTrans.forward - ray.normalized).magnitude < 0.2f);
					return;
				case "aim":
					// Aiming narrows the view to 25 and hides the crosshair, and the weapon sits
					// 0.2 below the crosshair root, to three decimals.
					Assert.Equal((25f, false, 1), (cam.fieldOfView, Root("Crosshair").activeInHierarchy, gm.numEquipScope.Value));
					Assert.Equal(-0.2f, gm.mainWeaponTrans.position.y - Root("CrosshairRoot").transform.position.y, 3);
					return;
			}
			// Out of aim the view is back to 35 with the crosshair shown.
			Assert.Equal((35f, true), (cam.fieldOfView, Root("Crosshair").activeInHierarchy));
			var scenes = GameScenesController.Instance;
			// start is read before the call, so at == start + 2 means the location event fired
			// when the frame count was two past the call.
			int start = Time.frameCount, at = -1, id = -1;
			scenes.OnActivateLocation += i => (at, id) = (Time.frameCount, i);
			scenes.ActivateLocation(1);
			for (int f = 0; f < 3; f++)
				Engine.RunFrame(Player.PlayerProgram.FrameTime);
			Assert.Equal((start + 2, 1, "RangeLights"), (at, id, SceneManager.GetActiveScene().name));
			Assert.Equal(new[] { false, true, false }, new[] { "TargetsRange", "LightsRange", "CansRange" }.Select(r => Root(r).activeSelf));
			// Going back to the shop deactivates the lights range at once, without running a
			// frame.
			scenes.ActivateShop();
			Assert.False(Root("LightsRange").activeSelf);
			log.Add("done");
		};
		// Shows the scenes check ran through to its end.
		Assert.Equal("done", log.Last());
	}

	[Fact]
	public void TargetModesShowAllPopUpOrOneAtATime()
	{
		var log = new List<string>();
		PlayerRun.RunHere(PlayerRun.NewPrefsFile(), Fire, Check("coins"), "click range 0; wait 2", Check("all"), "click target_setting; click target_mode 1; wait 1", Check("up"), "wait 2", Check("down"),
			"click target_setting; click target_mode 2; wait 1.5", Check("one"), "wait 3", Check("one"), "wait 3", Check("one"), "wait 3", Check("one"),
			"click mode_edit; wait 1; click hide_main; click mode_fire; wait 1; click range 1; click BtnOk; wait 1; click range 1; wait 2", Check("lall"), "click target_setting; click target_mode 2; wait 1", Check("lone"),
			"click shot; click shot; click shot; click shot; click shot; click shot; click shot; wait 0.5", Check("empty"), "click reload_fire; wait 2", Check("full"));
		// "coins" runs before entering any range and gives 200 coins, enough for the lights range,
		// whose price shows as 200 in the fire-mode test.
		Action Check(string n) => () =>
		{
			if (n == "coins")
				Setting.Instance.COIN.Value = 200;
			var t = TargetsAnimatorOperator.GetTargets;
			// The cases treat a state below 0.1 as up and above 0.5 as down; live holds the
			// indexes of targets whose colliders are all on.
			var states = t.Select(x => x.stateValue.Value).ToArray();
			var live = t.Select((x, i) => Colliders(x) ? i : -1).Where(i => i >= 0).ToArray();
			var op = Object.FindObjectsOfType<TargetsAnimatorOperator>().FirstOrDefault();
			// Null when no operator is found; otherwise the indexes of the enabled target lights.
			var spots = op?.targetLights?.Select((l, i) => l.enabled ? i : -1).Where(i => i >= 0).ToArray();
			// The distinct colours across all light meshes; the empty and full cases demand
			// exactly one.
			var meshes = LightsMeshOperator.Meshes.Select(m => m.material.color).Distinct().ToArray();
			switch (n)
			{
				case "all":
				case "up":
					Assert.All(states, v => Assert.True(v < 0.1f));
					Assert.Equal(3, live.Length);
					break;
				case "down":
					Assert.All(states, v => Assert.True(v > 0.5f));
					break;
				// Mode 2 leaves one live, raised target and the others fully lowered; its index is
				// logged so the test can show the choice changes over the four checks, 3 s apart.
				case "one":
					Assert.Single(live);
					Assert.True(states[live[0]] < 0.1f);
					Assert.All(states.Where((v, i) => i != live[0]), v => Assert.True(v > 0.9f));
					log.Add("" + live[0]);
					break;
				case "lall":
					Assert.Equal((TargetsAnimatorOperator.RangeType.LIGHT, true, 3), (op.rangeType, op.mainLight.enabled, live.Length));
					break;
				case "lone":
					// In the lights range mode 2 turns the main light off and lights only the live
					// target.
					Assert.False(op.mainLight.enabled);
					Assert.Equal(spots, live);
					Assert.Single(live);
					break;
				case "empty":
				case "full":
					// Seven shots empty the magazine and turn every mesh dark red; the reload
					// brings white back. Colours are compared as formatted text rather than as
					// floats.
					Assert.Equal((n == "empty" ? new Color(0.3f, 0.1f, 0.1f) : Color.white).ToString(), Assert.Single(meshes).ToString());
					log.Add(n);
					break;
			}
		};
		// Six entries: four from the one-at-a-time checks plus empty and full; among the first
		// four at least two indexes must differ.
		Assert.Equal(6, log.Count);
		Assert.True(log.Take(4).Distinct().Count() > 1);
	}

	[Fact]
	public void CansStandStillMoveToFreeStandsOrComeOneAtATimeAndAHitCanIsReplaced()
	{
		var log = new List<string>();
		CanTarget hit = null;
		float[] xs = null;
		var outp = PlayerRun.RunHere(PlayerRun.NewPrefsFile(), Fire + "click range 2; click BtnOk; wait 3; click range 2; wait 2", Check("still"), "wait 1", Check("still"), "click shot; wait 0.1", Check("hit"),
			"wait 3.6", Check("replaced"), "click target_setting; click target_mode 1; wait 1", Check("moving"), "wait 0.5", Check("moved"), "click target_setting; click target_mode 2; wait 1", Check("one"),
			"wait 3", Check("new"));
		Action Check(string n) => () =>
		{
			var cans = Object.FindObjectsOfType<CanTarget>();
			foreach (var c in cans)
			{
				// For every can: height 0.5, x within -11 to 9, no other can bound for the same
				// next stand, and previous stands at least two apart, except in "moved", where
				// they need only differ.
				Assert.Equal(0.5f, c.transform.position.y, 3);
				Assert.InRange(c.transform.position.x, -11f, 9f);
				Assert.DoesNotContain(cans, d => d != c && (Mathf.Abs(d.prevTarget - c.prevTarget) <= (n == "moved" ? 0 : 1) || d.nextTarget == c.nextTarget));
			}
			var now = cans.Select(c => c.transform.position.x).ToArray();
			switch (n)
			{
				case "still":
					Assert.Equal(4, cans.Length);
					// Standing cans sit at x = -10 + 2 × stand index, so stand 5 is at 0, where
					// the centred shot lands, and positions must match the previous check.
					Assert.All(cans, c => Assert.Equal(-10 + 2 * c.prevTarget, c.transform.position.x, 3));
					Assert.True(xs == null || xs.SequenceEqual(now));
					break;
				case "hit":
					// The struck can breaks: only colliders named Fragment remain, and a rigidbody
					// is present under it.
					hit = Assert.Single(cans, c => c.transform.position.x == 0);
					Assert.All(hit.GetComponentsInChildren<Collider>(), c => Assert.Equal("Fragment", c.name));
					Assert.NotNull(hit.GetComponentInChildren<Rigidbody>());
					break;
				case "replaced":
					// A destroyed Unity object converts to false, so this shows the broken can is
					// gone while four stand again.
					Assert.False(hit);
					Assert.Equal(4, cans.Length);
					break;
				case "moved":
					Assert.Equal(4, cans.Length);
					Assert.NotEqual(xs, now);
					// Moving cans travel between neighbouring stands, so next and previous indexes
					// differ by at most one.
					Assert.All(cans, c => Assert.InRange(Math.Abs(c.nextTarget - c.prevTarget), 0, 1));
					break;
				case "one":
					// Mode 2 keeps a single can; three seconds later that can has been destroyed
					// and another single can stands.
					hit = Assert.Single(cans);
					break;
				case "new":
					Assert.False(hit);
					Assert.Single(cans);
					break;
			}
			xs = now;
			log.Add(n);
		};
		Assert.Contains("sound: impact_metal_", outp);
		// Eight checks ran: two still, then hit, replaced, moving, moved, one and new.
		Assert.Equal(8, log.Count);
	}

	[Fact]
	public void EscapeStackPopsOneEntryAPress()
	{
		// Resets the engine so the stack holds only the entries made here; the reset at the end
		// spares later tests.
		Engine.Reset();
		var custom = 0;
		EscapeBehaviour e = null;
		SceneManager.RegisterScene(0, "esc", () =>
		{
			// Four entries in creation order: Quit, None and two Custom ones, each Custom listener
			// adding 1; e keeps the last, the panel on top.
			foreach (var r in new[] { EscapeBehaviour.EscapeReaction.Quit, EscapeBehaviour.EscapeReaction.None, EscapeBehaviour.EscapeReaction.Custom, EscapeBehaviour.EscapeReaction.Custom })
			{
				e = new GameObject("esc").AddComponent<EscapeBehaviour>();
				e.escapeReaction = r;
				e.escapeCustomEvent.AddListener(() => custom++);
			}
		});
		SceneManager.LoadScene(0);
		Engine.RunFrame(Player.PlayerProgram.FrameTime);
		// The panel on top is hidden by other means: its entry is passed over.
		e.escapeCustomEvent.AddListener(() => custom += 10);
		e.gameObject.SetActive(false);
		for (int press = 1; press <= 2; press++)
		{
			Input.QueueKey(KeyCode.Escape);
			Engine.RunFrame(Player.PlayerProgram.FrameTime);
			Engine.RunFrame(Player.PlayerProgram.FrameTime);
			// The first press runs one custom listener once and does not quit, so the hidden top's
			// +10 and +1 never fire. After the second press the count is unchanged and quit has
			// been requested.
			Assert.Equal((1, press == 2), (custom, Engine.QuitRequested));
		}
		Engine.Reset();
	}
}
