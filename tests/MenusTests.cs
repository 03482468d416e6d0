/*
 * Drives the main menu, settings, country, equipment, store, rate, more, leaderboards and tutorial
 * screens through PlayerRun scripts and checks the printed lines and the preferences each run
 * saves. Play runs a script with a fixed seed and fails on any printed exception. InOrder and
 * Between then check or slice its output. The last few tests call Menus and Game methods directly
 * on inactive objects, setting PlayerPrefs by hand, to check the level curve, tier locks and the
 * daily prize streak.
 */
using UnityEngine;
using Xunit;

public class MenusTests
{
	/// <summary>
	/// A saved-preferences fragment with a player name, so that runs do not stop to ask for one.
	/// </summary>
	const string Named = "\"HitPlayYet\":\"i1\",\"PlayerName\":\"sAlice\"";

	static string[] Play(string script, string prefs, string seed = "5")
	{
		// The seed defaults to "5", so random draws repeat from run to run.
		string[] lines = PlayerRun.Run(script + "\nquit", prefs, seed: seed).Out.Split('\n').Select(l => l.TrimEnd()).ToArray();
		Assert.DoesNotContain(lines, l => l.Contains("Exception"));
		return lines;
	}

	// Each expected line is found after the one before it.
	static void InOrder(string[] lines, params string[] expected)
	{
		// at moves past each match, so one printed line can satisfy only one expectation, and
		// repeated expectations need repeated lines.
		int at = 0;
		foreach (string e in expected)
		{
			while (at < lines.Length && lines[at] != e) at++;
			Assert.True(at < lines.Length, "missing in order: " + e + "\n" + string.Join("\n", lines));
			at++;
		}
	}

	static string[] Between(string[] lines, string from, string to)
	{
		// from is taken at its last occurrence and to is searched from there on. A missing from (a
		// = -1) starts at the first line, and a missing to runs to the end. Math.Max keeps the
		// start index of IndexOf at 0 or above. For example, [x, A, y, B] from A to B gives a = 1
		// and b = 3, which returns [y].
		int a = Array.LastIndexOf(lines, from), b = Array.IndexOf(lines, to, Math.Max(a, 0));
		return lines.Skip(a + 1).Take((b < 0 ? lines.Length : b) - a - 1).ToArray();
	}

	[Fact]
	public void NameIsAskedUntilGivenThenKept()
	{
		string prefs = PlayerRun.Save("\"HitPlayYet\":\"i1\"");
		// The first MainPlay asks for a name. An empty entry is not accepted, Alice is, and the
		// second MainPlay opens the play menu. Renaming in settings then saves Bob.
		string[] lines = Play("wait 1\ntap MainPlay\ntype\ntype Alice\ntap MainPlay\nscreen\ntap PlayBack\ntap MainSettings\ntap SettingsChangeName\ntype Bob\nscreen", prefs);
		Assert.DoesNotContain("no keyboard", lines);
		InOrder(lines, "MainPlay", "MainPlay", "PlayMenu", "TickerName = Alice", "SettingsChangeName", "TickerName = Bob");
		Assert.Equal("sBob", PlayerRun.Saved(prefs)["PlayerName"]);
	}

	[Fact]
	public void SettingsToggleAndLeave()
	{
		string prefs = PlayerRun.Save(Named);
		// Sound is toggled once and saved as MuteIt 1. The second run toggles it back to 0, and
		// the team button opens the country menu.
		string[] lines = Play("wait 1\ntap MainSettings\nscreen\ntap SettingsSound\ntap SettingsVibration\nscreen\ntap SettingsPrivacy\ntap SettingsBack\nscreen", prefs);
		InOrder(lines, "SettingsMenu", "SettingsVibrationText = VIBRATION: OFF", "SettingsVibration", "SettingsVibrationText = VIBRATION: ON",
			"OpenURL: http://games.example/AppPrivacyPolicy.pdf", "SettingsBack", "MainMenu");
		Assert.DoesNotContain("SettingsMenu", Between(lines, "SettingsBack", "quit"));
		Assert.Equal("i1", PlayerRun.Saved(prefs)["MuteIt"]);
		lines = Play("wait 1\ntap MainSettings\ntap SettingsSound\ntap SettingsTeam\nscreen", prefs);
		Assert.Equal("i0", PlayerRun.Saved(prefs)["MuteIt"]);
		Assert.Contains("CountryMenu", Between(lines, "SettingsTeam", "quit"));
	}

	[Fact]
	public void CountryArrowsWrapAndTheBoxSaves()
	{
		var items = new Sports().Equipment[0].Items;
		string prefs = PlayerRun.Save(Named);
		// The left arrow from country 0 wraps to the last item. Two right taps go from there to 0
		// and then 1, and the box saves 1.
		string[] lines = Play("wait 1\ntap MainSettings\ntap SettingsTeam\ntap CountryArrowLeft\nscreen\ntap CountryArrowRight\ntap CountryArrowRight\nscreen\ntap CountryBox\nscreen", prefs);
		InOrder(lines, "CountryArrowLeft", "CountryName = " + items[^1].Name.ToUpper(), "CountryArrowRight", "CountryArrowRight",
			"CountryName = " + items[1].Name.ToUpper(), "CountryBox", "MainMenu");
		Assert.DoesNotContain("CountryMenu", Between(lines, "CountryBox", "quit"));
		Assert.Equal("i1", PlayerRun.Saved(prefs)["Country"]);
	}

	[Fact]
	public void EquipmentUnlocksOnlyWithGoldAndInReachedTiers()
	{
		// With 150 gold, item 1 costs 100 and leaves 50. Item 2 then costs more than 50 and is
		// refused. Item 4 lies in an unreached tier and is locked. Only item 1 is saved as
		// unlocked, and the final tap on button 0 selects it as current.
		string prefs = PlayerRun.Save(Named + ",\"Currency\":\"i150\"");
		string[] lines = Play("wait 1\ntap MainEquipment\nscreen\ntap EquipmentButton1\nscreen\ntap EquipmentUnlockButton\nscreen\n" +
			"tap EquipmentButton2\ntap EquipmentUnlockButton\nscreen\ntap PopupOne\ntap EquipmentButton4\ntap EquipmentUnlockButton\nscreen\ntap PopupOne\ntap EquipmentButton0", prefs);
		Assert.Contains(Between(lines, "EquipmentButton1", "EquipmentUnlockButton"), l => l == "EquipmentUnlockCost = -100");
		// "quit" is used as a from that is not expected to appear, so this slice covers the lines
		// before the first button tap.
		Assert.Contains(Between(lines, "quit", "EquipmentButton1"), l => l.StartsWith("EquipmentStatValues0 = "));
		InOrder(lines, "EquipmentUnlockButton", "TickerCurrencyText = 50", "EquipmentButton2", "EquipmentUnlockButton", "PopupTitle = Not Enough Gold",
			"EquipmentButton4", "EquipmentUnlockButton", "PopupTitle = Tier Locked", "EquipmentButton0");
		var saved = PlayerRun.Saved(prefs);
		Assert.Equal("i1", saved["Unlok0_1"]);
		Assert.False(saved.ContainsKey("Unlok0_2"));
		Assert.Equal("i50", saved["Currency"]);
		Assert.Equal("i0", saved["CurrentEquipment0"]);
	}

	[Fact]
	public void StoreShowsPricesBuysNothingUnpaidAndPaysThePrizeOncePerDay()
	{
		string prefs = PlayerRun.Save(Named);
		// The purchase reports not paid, so gold stays 0. The first prize tap pays 20, and the
		// second tap in the same moment pays nothing.
		string[] lines = Play("wait 1\ntap MainShop\nscreen\ntap StoreGold0\nscreen\ntap StorePrize\nscreen\ntap StorePrize\ntap StoreBack\nscreen", prefs);
		InOrder(lines, "StoreMenu", "StorePrice0 = " + Store.Price("gold0"), "StorePrice2 = " + Store.Price("gold2"), "StoreGold0", "Store: purchase gold0",
			"TickerCurrencyText = 0", "StorePrize", "StorePrize", "StoreBack", "TickerCurrencyText = 20");
		// the day's wait has just begun
		Assert.Contains(lines, l => l.StartsWith("StorePrizeText = 23:59:5"));
		Assert.DoesNotContain("StoreMenu", Between(lines, "StoreBack", "quit"));
		Assert.Equal("i20", PlayerRun.Saved(prefs)["Currency"]);
	}

	[Fact]
	public void RatePaysOnceOpensTheStoreLinkAndHides()
	{
		string prefs = PlayerRun.Save(Named);
		// The button hides after the first tap, so the second tap is never printed. The single tap
		// pays 20 and opens the store link built from the bundle id.
		string[] lines = Play("wait 1\ntap MainRate\ntap MainRate\nscreen", prefs);
		Assert.Single(lines, "MainRate");
		Assert.Contains("OpenURL: " + Menus.GenerateGoogleLink(App.BundleID), lines);
		Assert.Contains("TickerCurrencyText = 20", lines);
		Assert.Equal("i20", PlayerRun.Saved(prefs)["Currency"]);
	}

	[Fact]
	public void MoreOpensAndClosesAndLeaderboardsShowTheReportedScores()
	{
		string prefs = PlayerRun.Save(Named + ",\"SeenSeasonMenu\":\"i1\",\"ViewedMenuTutorial\":\"i1\"");
		// The 60-second wait lets the season match finish, so the leaderboard report shows one
		// game played.
		string[] lines = Play("wait 1\ntap MainMore\nscreen\ntap MoreBack\nscreen\ntap MainPlay\ntap PlaySingle\ntap SeasonMatchPlay\nwait 60\n" +
			"tap GameOverContinue\ntap PopupTwo2\nwait 3\ntap SeasonMatchBack\ntap PlayBack\ntap MainLeaderboards\nscreen\ntap LeaderboardsExit\nscreen", prefs);
		InOrder(lines, "MainMore", "MoreMenu", "MoreBack", "MainMenu", "MainLeaderboards", "LeaderboardsMenu", "LeaderboardsExit");
		Assert.Contains(lines, l => l.StartsWith("GameCenter: leaderboards") && l.Contains(" gamesPlayed=1"));
		Assert.DoesNotContain("MoreMenu", Between(lines, "MoreBack", "MainPlay"));
		Assert.DoesNotContain("LeaderboardsMenu", Between(lines, "LeaderboardsExit", "quit"));
	}

	[Fact]
	public void MenuTutorialTakesOnlyTheFlashingButton()
	{
		string prefs = PlayerRun.Save(Named + ",\"SeenSeasonMenu\":\"i1\"");
		// Without ViewedMenuTutorial, the first match ends in the tutorial. Until then, only the
		// flashing button answers: MainSettings never registers, and MainPlay registers only once
		// after PopupTwo2.
		string[] lines = Play("wait 1\ntap MainPlay\ntap PlaySingle\ntap SeasonMatchPlay\nwait 60\ntap GameOverContinue\ntap PopupTwo2\nwait 3\nscreen\n" +
			"tap PopupOne\ntap MainSettings\ntap MainPlay\ntap MainShop\ntap StorePrize\ntap MainSettings\ntap MainPlay\nwait 1\nscreen", prefs);
		InOrder(lines, "PopupTitle = Training Complete", "MainShop", "StorePrize", "MainPlay", "PopupTitle = " + Loc.L("PR_Claimed"));
		Assert.DoesNotContain("MainSettings", lines);
		Assert.Single(Between(lines, "PopupTwo2", "quit"), "MainPlay");
		Assert.Equal("i1", PlayerRun.Saved(prefs)["ConsecutiveLogins"]);
	}

	[Fact]
	public void LevelCurve()
	{
		var holder = new GameObject("LevelCurve");
		holder.SetActive(false);
		var menus = holder.AddComponent<Menus>();
		Assert.Equal(0, menus.TotalExperienceAtLevel(1));
		for (int level = 1; level < 20; level++)
			Assert.Equal(menus.TotalExperienceAtLevel(level) + menus.ExperienceForCompletingLevel(level), menus.TotalExperienceAtLevel(level + 1));
		foreach (var (xp, level, progress) in new[] { (0, 1, 0f), (99, 1, 0.99f), (100, 2, 0f), (250, 2, 0.75f), (300, 3, 0f) })
		{
			PlayerPrefs.SetInt("XP", xp);
			Assert.Equal(level, menus.Level());
			Assert.Equal(progress, menus.Progress(), 3);
		}
	}

	[Fact]
	public void TierLocksFollowTheUnlockedGroups()
	{
		Game.Sport = new Sports();
		var holder = new GameObject("Tiers");
		holder.SetActive(false);
		var game = holder.AddComponent<Game>();
		PlayerPrefs.SetInt("ProPack", 0);
		// Clears the unlock flags of group 0's items 0 to 10, so that no tier is reached except
		// the first.
		for (int i = 0; i < 11; i++) PlayerPrefs.SetInt("Unlok0_" + i, 0);
		Assert.Equal(1, game.HighestUnlockedTier(0, 0));
		Assert.True(game.EquipmentButtonActive(3, 1));
		Assert.False(game.EquipmentButtonActive(4, 1));
		foreach (int i in new[] { 1, 2, 3 }) PlayerPrefs.SetInt("Unlok0_" + i, 1);
		Assert.Equal(2, game.HighestUnlockedTier(0, 0));
		Assert.True(game.EquipmentButtonActive(6, 2));
		Assert.False(game.EquipmentButtonActive(7, 2));
		// Unlocking 7 to 9 while 4 to 6 stay locked already gives tier 4.
		foreach (int i in new[] { 7, 8, 9 }) PlayerPrefs.SetInt("Unlok0_" + i, 1);
		Assert.Equal(4, game.HighestUnlockedTier(0, 0));
		Assert.True(game.EquipmentButtonActive(10, 4));
	}

	[Fact]
	public void PrizeWaitsADayAndCountsConsecutiveDays()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		string Claim(long ago, int logins)
		{
			// Builds preferences whose last prize was claimed ago seconds before now. A missing
			// Currency is reported as i0.
			string prefs = PlayerRun.Save(Named + ",\"ClaimedAPrizeEver\":\"i1\",\"ConsecutiveLogins\":\"i" + logins + "\",\"LastPrizeTime\":\"s" + (now - ago) + "\"");
			Play("wait 1\ntap MainShop\ntap StorePrize", prefs);
			var saved = PlayerRun.Saved(prefs);
			return (saved.GetValueOrDefault("Currency") ?? "i0") + " " + saved["ConsecutiveLogins"];
		}
		// Less than a day pays nothing and keeps the streak. Just over a day extends it: 1 becomes
		// 2 and pays 30, while a streak of 7 stays 7 and pays 150. Three days resets it to 1 and
		// pays 20.
		Assert.Equal("i0 i1", Claim(86400 - 60, 1));
		Assert.Equal("i30 i2", Claim(86400 + 60, 1));
		Assert.Equal("i150 i7", Claim(86400 + 60, 7));
		Assert.Equal("i20 i1", Claim(3 * 86400, 4));
	}
}
