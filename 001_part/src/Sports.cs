using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The sport's data (equipment: kind 0 holds the balls 0-10 and, by index, the country names) and the offline
/// season: 16 teams in 4 divisions, 16 regular weeks (one game a week for every team), then 3 playoff rounds
/// for the top two of each division. Saved through Saver.
/// </summary>
public class Sports {
	public class Item {
		public string Name;
		public float[] BaseStats;
	}
	public class Kind {
		public string[] StatNames;
		public Item[] Items;
	}

	public Kind[] Equipment;
	public string[] teamNames = new string[16];
	public string[] kSssnDivisions = { "North", "South", "East", "West" };
	public int kSsnTeamsPerDiv = 4;
	public int kSsnWeeksReg = 16;
	public int kSsnPlfRounds = 3;
	public int kSsnPrize = 1000;
	public int kPlfPrize = 250;

	static readonly string[] CountryNames = {
		"Angola", "Argentina", "Australia", "Brazil", "Canada", "China", "Croatia", "Czech Republic",
		"Dominican Republic", "Egypt", "Finland", "France", "Germany", "Greece", "Iran", "Italy", "Japan", "Latvia",
		"Lithuania", "Mexico", "Montenegro", "Netherlands", "New Zealand", "Nigeria", "Philippines", "Poland",
		"Puerto Rico", "Russia", "Senegal", "Serbia", "Slovenia", "South Korea", "Spain", "Sweden", "Turkey",
		"Ukraine", "United Kingdom", "United States", "Venezuela" };
	// Accuracy and control of balls 0-10; the later items are countries only.
	static readonly float[,] BallStats = {
		{ 0.2f, 0.2f }, { 0.3f, 0.25f }, { 0.25f, 0.35f }, { 0.35f, 0.3f }, { 0.4f, 0.45f }, { 0.5f, 0.4f },
		{ 0.45f, 0.55f }, { 0.6f, 0.6f }, { 0.7f, 0.65f }, { 0.65f, 0.75f }, { 0.9f, 0.9f } };

	bool inProgress;
	int week = 1;
	int yourTeam;
	int[] wins = new int[16];
	// Playoff slots: 0-7 the first round's pairs, 8-11 the second's, 12-13 the final, 14 the champion; -1 empty.
	int[] bracket = Enumerable.Repeat(-1, 15).ToArray();
	static readonly int[] RoundStart = { 0, 8, 12, 14 };

	public Sports() {
		Kind balls = new Kind();
		balls.StatNames = new string[] { "Accuracy", "Control" };
		balls.Items = new Item[CountryNames.Length];
		for (int i = 0; i < balls.Items.Length; i++) {
			balls.Items[i] = new Item();
			balls.Items[i].Name = CountryNames[i];
			balls.Items[i].BaseStats = i < BallStats.GetLength(0) ? new float[] { BallStats[i, 0], BallStats[i, 1] } : new float[2];
		}
		Equipment = new Kind[] { balls };
		Ssn_Load();
	}

	public void Ssn_New(int yourTeam) {
		inProgress = true;
		week = 1;
		this.yourTeam = yourTeam;
		wins = new int[16];
		bracket = Enumerable.Repeat(-1, 15).ToArray();
		Save();
	}

	public void Ssn_Load() {
		inProgress = Saver.GetBoolean("SsnInProgress");
		week = Mathf.Max(1, Saver.GetInt("SsnWeek"));
		yourTeam = Saver.GetInt("SsnTeam");
		wins = Parse(Saver.Get("SsnWins"), 16, 0);
		bracket = Parse(Saver.Get("SsnBracket"), 15, -1);
	}

	public void Ssn_Reset() {
		inProgress = false;
		Saver.Set("SsnInProgress", false);
		Saver.Save();
	}

	public bool Ssn_InProgress() { return inProgress; }
	public int Ssn_CurWeek() { return week; }
	public int Ssn_YourTeam() { return yourTeam; }

	public int Ssn_CurOpponent() {
		if (week <= kSsnWeeksReg) return Opponent(yourTeam, week);
		int slot = YourSlot();
		return slot < 0 ? yourTeam : bracket[slot ^ 1];
	}

	public bool Ssn_CurWeekIsHome() {
		if (week <= kSsnWeeksReg) return (yourTeam < Opponent(yourTeam, week)) == (week % 2 == 1);
		return YourSlot() % 2 == 0;
	}

	/// <summary>0 in the first week, rising to 1 in the final.</summary>
	public float Ssn_CurDifficulty() {
		return Mathf.Clamp01((week - 1f) / (kSsnWeeksReg + kSsnPlfRounds - 1));
	}

	public int Ssn_WinsForTeam(int team) { return wins[team]; }

	/// <summary>The division's teams, most wins first; equal records keep the team order.</summary>
	public int[] Ssn_OrderedDivision(int div) {
		return Enumerable.Range(div * kSsnTeamsPerDiv, kSsnTeamsPerDiv).OrderByDescending(t => wins[t]).ToArray();
	}

	public string Ssn_PlayoffNames(int week) {
		int round = week - kSsnWeeksReg - 1;
		if (round < 0 || round >= kSsnPlfRounds) return string.Empty;
		string names = string.Empty;
		for (int slot = RoundStart[round]; slot < RoundStart[round + 1]; slot += 2) {
			if (names != string.Empty) names += "\n";
			names += TeamName(bracket[slot]) + " vs " + TeamName(bracket[slot + 1]);
		}
		return names;
	}

	/// <summary>
	/// Records your game of this week, plays out the week's other games and moves on a week. After the last regular
	/// week a team outside the top two of its division ends the season; a playoff loss ends it; winning the final
	/// leaves the week at kSsnWeeksReg + kSsnPlfRounds + 1.
	/// </summary>
	public void Ssn_GameFinished(bool won) {
		if (!inProgress) return;
		int opponent = Ssn_CurOpponent();
		wins[won ? yourTeam : opponent]++;
		if (week <= kSsnWeeksReg) {
			for (int team = 0; team < 16; team++) {
				int other = Opponent(team, week);
				if (team != yourTeam && team != opponent && team < other) wins[UnityEngine.Random.value < 0.5f ? team : other]++;
			}
			week++;
			if (week > kSsnWeeksReg) {
				for (int div = 0; div < kSssnDivisions.Length; div++) {
					int[] order = Ssn_OrderedDivision(div);
					int pair = div / 2 * 4;
					bracket[pair + div % 2 * 2] = order[0];
					bracket[pair + 3 - div % 2 * 2] = order[1];
				}
				if (YourSlot() < 0) inProgress = false;
			}
		} else {
			int round = week - kSsnWeeksReg - 1;
			for (int slot = RoundStart[round]; slot < RoundStart[round + 1]; slot += 2) {
				int winner;
				if (bracket[slot] == yourTeam || bracket[slot + 1] == yourTeam) winner = won ? yourTeam : opponent;
				else {
					winner = bracket[slot + (UnityEngine.Random.value < 0.5f ? 0 : 1)];
					wins[winner]++;
				}
				bracket[RoundStart[round + 1] + (slot - RoundStart[round]) / 2] = winner;
			}
			week++;
			if (!won || week > kSsnWeeksReg + kSsnPlfRounds) inProgress = false;
		}
		Save();
	}

	/// <summary>Online playoffs: a run of kSsnPlfRounds wins completes them.</summary>
	public void Plf_Reset() {
		Saver.Set("PlfWins", 0);
		Saver.Save();
	}

	public bool Plf_Win() {
		int plfWins = Saver.GetInt("PlfWins") + 1;
		bool completed = plfWins >= kSsnPlfRounds;
		Saver.Set("PlfWins", completed ? 0 : plfWins);
		Saver.Save();
		return completed;
	}

	/// <summary>Round robin: in week w every pair whose indexes add up to 2w (mod 15) meets, and team 15 meets team w;
	/// week 16 repeats week 1.</summary>
	static int Opponent(int team, int week) {
		int round = (week - 1) % 15;
		if (team == 15) return round;
		if (team == round) return 15;
		return ((2 * round - team) % 15 + 15) % 15;
	}

	int YourSlot() {
		int round = Mathf.Min(week - kSsnWeeksReg - 1, kSsnPlfRounds - 1);
		for (int slot = RoundStart[round]; slot < RoundStart[round + 1]; slot++)
			if (bracket[slot] == yourTeam) return slot;
		return -1;
	}

	string TeamName(int team) {
		return team < 0 ? "?" : teamNames[team] ?? Equipment[0].Items[team].Name;
	}

	void Save() {
		Saver.Set("SsnInProgress", inProgress);
		Saver.Set("SsnWeek", week);
		Saver.Set("SsnTeam", yourTeam);
		Saver.Set("SsnWins", string.Join(",", wins));
		Saver.Set("SsnBracket", string.Join(",", bracket));
		Saver.Save();
	}

	static int[] Parse(string saved, int length, int blank) {
		int[] values = Enumerable.Repeat(blank, length).ToArray();
		string[] parts = saved.Split(',');
		int value;
		for (int i = 0; i < length && i < parts.Length; i++) if (int.TryParse(parts[i], out value)) values[i] = value;
		return values;
	}
}
