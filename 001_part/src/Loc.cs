/*
 * Looks up display text by key in a fixed English table. L returns the table's text, or the key
 * itself when there is no entry, so keys such as "Yes", "No", "Claim" and "Vibration" used
 * elsewhere are shown unchanged.
 */
using System.Collections.Generic;

/// <summary>
/// The game's texts by key, in English. A key with no text is shown as it is.
/// </summary>
public static class Loc {
	/// <summary>
	/// Keys match case-sensitively with the default comparer, so "LOADING" and "Loading" would be
	/// separate entries.
	/// </summary>
	static readonly Dictionary<string, string> English = new Dictionary<string, string> {
		{ "Coach", "Coach" },
		{ "CrewNameShort", "Names need at least 4 letters." },
		{ "CrewTagShort", "Tags need 3 letters." },
		{ "Defeat", "Defeat" },
		{ "Doubler_1", "Double" },
		{ "Doubler_2", "your gold" },
		{ "Ends in", "Ends in" },
		{ "Error", "Error" },
		{ "errorFormat", "The server sent a reply the game could not read." },
		{ "errorServer", "Could not reach the server. Please try again later." },
		{ "FULL", "FULL" },
		{ "Invite Code", "Invite Code" },
		{ "Leave Team", "Leave Team" },
		{ "LeaveTeamEx", "Leave your team? You can join another one any time." },
		{ "LOADING", "LOADING" },
		{ "NoCode", "No team has that invite code." },
		{ "NoOpponent", "No opponent found right now. Try again soon." },
		{ "P_Eliminated", "You were knocked out of the playoffs." },
		{ "Paused", "Paused" },
		{ "PR_Claimed", "Prize Claimed" },
		{ "PR_ComeBack", "Come back tomorrow for a bigger prize!" },
		{ "Quit", "Quit" },
		{ "QuitWarning", "Quitting now counts as a loss." },
		{ "RemoveAds", "Remove Ads" },
		{ "Resume", "Resume" },
		{ "S_Congrats", "Congratulations!" },
		{ "S_Eliminated", "You were eliminated from the playoffs. Better luck next season!" },
		{ "S_MissedPlayoffs", "Your team missed the playoffs this season." },
		{ "S_NewSeason", "New Season" },
		{ "S_NewSeasonEx", "Start a new season? Your current season will end." },
		{ "S_Sorry", "Sorry" },
		{ "S_WonSeason", "Your team won the championship!" },
		{ "SEARCHING", "SEARCHING" },
		{ "Season", "Season" },
		{ "SHOT BATTLE", "Shot Battle" },
		{ "Team", "Team" },
		{ "Victory", "Victory" },
		{ "Week", "Week" },
	};

	/// <summary>
	/// A null key makes TryGetValue throw ArgumentNullException rather than fall back to the key.
	/// </summary>
	public static string L(string Key) {
		string text;
		return English.TryGetValue(Key, out text) ? text : Key;
	}
}
