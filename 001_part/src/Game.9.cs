using UnityEngine;

public partial class Game : MonoBehaviour {
	void Start () {
		Menu = GetComponent<Menus> ();
		Sport = new Sports ();
		ItemVisible = new int[Sport.Equipment.Length];
		ResetCurrent ();
		// One cost per ball; the first ball is free, each tier costs more.
		EquipmentCosts = new int[] { 0, 100, 150, 200, 400, 500, 600, 1000, 1250, 1500, 5000 };
		RankNames = new string[] { "Rookie", "Amateur", "Starter", "Sixth Man", "Captain", "Pro", "Veteran", "All-Star", "MVP", "Champion", "Legend", "Hall of Famer" };
		RankBadges = new Texture2D[RankNames.Length];
		for (int i = 0; i < RankBadges.Length; i++)
			RankBadges [i] = (Texture2D)Resources.Load ("RankBadge" + i + Settings.Suffix);
		// Gold for the first, second, ... consecutive day of logging in.
		LoginPrizes = new int[] { 20, 30, 40, 50, 75, 100, 150 };
		InitializeTune ();
		CountryVisible = Saver.GetInt ("Country");
		// The first launch goes into the training match.
		if (!Saver.GetBoolean ("HitPlayYet"))
			Menus.GameMode = -9;
		StartCoroutine (Begin (Menus.GameMode));
	}
}
