using System.Collections.Generic;

/// <summary>
/// The game's texts by key, in English. A key with no text is shown as it is.
/// </summary>
public static class Loc {
	static readonly Dictionary<string, string> English = new Dictionary<string, string> {
		{ "Coach", "Coach" },
		{ "Defeat", "Defeat" },
		{ "Doubler_1", "Double" },
		{ "Doubler_2", "your gold" },
		{ "Error", "Error" },
		{ "Invite Code", "Invite Code" },
		{ "LOADING", "LOADING" },
		{ "NoCode", "No team has that invite code." },
		{ "PR_Claimed", "Prize Claimed" },
		{ "PR_ComeBack", "Come back tomorrow for a bigger prize!" },
		{ "P_Eliminated", "You were knocked out of the playoffs." },
		{ "Paused", "Paused" },
		{ "Quit", "Quit" },
		{ "QuitWarning", "Quitting now counts as a loss." },
		{ "RemoveAds", "Remove Ads" },
		{ "Resume", "Resume" },
		{ "SHOT BATTLE", "Shot Battle" },
		{ "S_Congrats", "Congratulations!" },
		{ "S_Eliminated", "You were eliminated from the playoffs. Better luck next season!" },
		{ "S_MissedPlayoffs", "Your team missed the playoffs this season." },
		{ "S_NewSeason", "New Season" },
		{ "S_NewSeasonEx", "Start a new season? Your current season will end." },
		{ "S_Sorry", "Sorry" },
		{ "S_WonSeason", "Your team won the championship!" },
		{ "Season", "Season" },
		{ "Team", "Team" },
		{ "Victory", "Victory" },
		{ "Week", "Week" },
		{ "errorServer", "Could not reach the server. Please try again later." },
	};

	public static string L(string Key) {
		string text;
		return English.TryGetValue(Key, out text) ? text : Key;
	}
}
