using System.IO;
using System.Linq;
using Xunit;

// The player's chain: shoot 12 with the pistol, reload 1, bullseye 3, earn 100, watch a video, buy camo 1,
// shoot 30 with the submachine gun, bullseye 10; three slots; 100 coins a quest.
public class QuestTests
{
	const string C = "<COLOR=#00FFC0>";

	static string Repeat(int n, string cmd) => string.Concat(Enumerable.Repeat(cmd + "; ", n));

	static string[] Screens(string output) => output.Split("--- screen ---");

	[Fact]
	public void QuestsShowInTheLanguageBlinkWhenClosedThenPayAndSlideToTheNext()
	{
		var s = Screens(PlayerRun.Run(PlayerRun.Accept + "click hide_main; click mode_fire; click range 0; wait 3; screen; " +
			"click quests; click shot; wait 0.5; click shot; wait 0.5; click shot; wait 0.1; screen; " +
			"click quests; wait 0.1; screen; wait 2; screen", lang: "ru_RU.UTF-8"));
		// Entering a location opens the panel; plural forms of 12, 1 and 3.
		Assert.Contains($"description: ВЫСТРЕЛИТЕ {C}12</COLOR> РАЗ ИЗ {C}ПИСТОЛЕТА</COLOR>\ntext progress: 0 / 12", s[1]);
		Assert.Contains($"description: ПЕРЕЗАРЯДИТЕ ОРУЖИЕ {C}1</COLOR> РАЗ\n", s[1]);
		Assert.Contains($"description: ПОПАДИТЕ В ЯБЛОЧКО {C}3</COLOR> РАЗА\ntext progress: 0 / 3\ntext reward: 100", s[1]);
		Assert.DoesNotContain("image done", s[1]);
		// Three bullseyes with the panel closed: the button blinks, nothing is paid yet.
		Assert.Contains("coin: 30\n", s[2]);
		Assert.Contains("image quests: quests_on", s[2]);
		// Opening pays and shows the done quest sliding out.
		Assert.Contains("coin: 130\n", s[3]);
		Assert.Contains("image quests: quests_off", s[3]);
		Assert.Contains("progress: 3 / 3\ntext reward: 100\nimage done: done", s[3]);
		Assert.Contains("progress: 3 / 12", s[3]);
		Assert.Contains($"description: ЗАРАБОТАЙТЕ {C}100</COLOR> МОНЕТ\ntext progress: 0 / 100", s[4]);
		Assert.DoesNotContain("ЯБЛОЧКО", s[4]);
	}

	[Fact]
	public void RewardsCountOnlyForQuestsOnShowProgressCapsMatchesWeaponAndCamoRunsOutAndSurvivesRestarts()
	{
		var prefs = PlayerRun.NewPrefsFile();
		try
		{
			var a = Screens(PlayerRun.Run(PlayerRun.Accept + "click hide_main; click mode_fire; click range 0; wait 3; screen; " +
				Repeat(7, "click shot; wait 0.3") + "screen; click reload_fire; wait 0.1; screen; wait 3; " +
				Repeat(3, "click shot; wait 0.3") + "wait 1; screen", prefs));
			Assert.Contains($"description: RELOAD {C}1</COLOR> TIME\n", a[1]);
			Assert.Contains($"description: SHOOT {C}12</COLOR> TIMES WITH THE {C}PISTOL</COLOR>", a[1]);
			// The bullseye reward was paid before the money quest came: only the shots' 40 coins count.
			Assert.Contains($"EARN {C}100</COLOR> COINS\ntext progress: 40 / 100", a[2]);
			// The reload reward (100) counts for the money quest on show, which stops at its requirement.
			Assert.Contains("progress: 100 / 100\ntext reward: 100\nimage done: done", a[3]);
			Assert.Contains("coin: 395\n", a[4]);
			Assert.Contains("progress: 10 / 12", a[4]);
			Assert.Contains($"WATCH A VIDEO AND GET {C}50</COLOR> COINS\ntext progress: 0 / 1", a[4]);
			Assert.Contains($"BUY THE CAMO {C}\"DESERT\"</COLOR>\ntext progress: 0 / 1", a[4]);

			// Restart: progress and place kept. Camo 2 (by ad) is not the named camo; camo 1 and the ad finish
			// their quests and the chain's last two come; pistol shots do not count for the submachine gun.
			var b = PlayerRun.Run("wait 2; click quests; screen; click show_camo; click camo 2; wait 1; click BtnOk; wait 3; screen; " +
				"click camo 1; wait 1; click BtnOk; wait 2; click ads_game; wait 1; click BtnOk; wait 3; " +
				"click hide_camo; wait 0.5; click hide_main; click mode_fire; click range 0; wait 3; " + Repeat(2, "click shot; wait 0.3") + "wait 2; screen; " +
				"click back_gamemode; wait 2; click show_weapons; click choose 1; wait 1; click BtnOk; wait 1; click choose 1; wait 1; " +
				"click hide_weapons; wait 0.5; click hide_main; click mode_fire; click range 0; wait 3; " + Repeat(20, "click shot; wait 0.2") +
				"click reload_fire; wait 3; " + Repeat(10, "click shot; wait 0.2") + "wait 3; screen", prefs);
			Assert.DoesNotContain("Exception", b);
			var s = Screens(b);
			Assert.Contains("coin: 395\n", s[1]);
			Assert.Contains("progress: 10 / 12", s[1]);
			Assert.Contains("DESERT\"</COLOR>\ntext progress: 0 / 1", s[2]);
			Assert.DoesNotContain("PISTOL", s[3]);
			Assert.Contains($"HIT THE BULLSEYE {C}10</COLOR> TIMES\ntext progress: 2 / 10", s[3]);
			Assert.Contains($"SHOOT {C}30</COLOR> TIMES WITH THE {C}SUBMACHINE GUN</COLOR>\ntext progress: 0 / 30", s[3]);
			Assert.Contains("no_more_quests: No more quests", s[4]);
			Assert.DoesNotContain("description", s[4]);

			var c = PlayerRun.Run("wait 2; click quests; screen", prefs, lang: "ru_RU.UTF-8");
			Assert.Contains("no_more_quests: Заданий больше нет", c);
			Assert.DoesNotContain("description", c);
		}
		finally
		{
			File.Delete(prefs);
		}
	}

	// One shot finishes the chain's last bullseye quest and the pistol quest on show: the bullseye row, already
	// hidden for good when its slide-out starts, still slides out, and the panel ends at no_more_quests.
	[Fact]
	public void QuestsFinishingTogetherAtTheChainsEndSlideOutToNoMoreQuests()
	{
		var prefs = PlayerRun.NewPrefsFile();
		File.WriteAllText(prefs, "i\tPrivacyPolicyAccepted\t1\ni\tQuestNext\t8\ni\tQuestSlot0\t0\ni\tQuestSlot1\t7\n" +
			"i\tQuestSlot2\t-1\ni\tQuestProgress0\t11\ni\tQuestProgress1\t9\n");
		var output = PlayerRun.Run("click hide_main; click mode_fire; click range 0; wait 3; click shot; wait 0.1; screen; wait 2; screen", prefs);
		File.Delete(prefs);
		var s = Screens(output);
		Assert.DoesNotContain("Exception", output);
		Assert.Contains("HIT THE BULLSEYE 10 TIMES\ntext progress: 10 / 10", s[1]);
		Assert.Contains("coin: 210\n", s[2]);
		Assert.Contains("no_more_quests: No more quests", s[2]);
		Assert.DoesNotContain("description", s[2]);
	}
}
