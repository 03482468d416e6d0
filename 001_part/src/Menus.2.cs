using System;
using System.Collections;
using UnityEngine;

public partial class Menus : MonoBehaviour {
	// An online match: a live peer through Game Center (the stand-in never finds one), else a recorded player from
	// the server. The stamina is spent only once an opponent is found.
	public IEnumerator FindMatch(int Mode) {
		Game game = GetComponent<Game>();
		float stamina = game.RefillStamina(game.NowSeconds());
		if (stamina + 0.001f < Tune("TuneStaminaUseAmount")) yield break;
		game.OnlineMenu.SetActive(false);
		LoadingDark(Loc.L("SEARCHING"));
		IsSim = false;
		FoundOpponent = GameCenter.FindMatch();
		if (FoundOpponent) yield break;
		WWWForm form = new WWWForm();
		form.AddField("DeviceID", Settings.DeviceID);
		WWW www = new WWW("http://studio.example/System/" + App.SystemName + "/SimFind.php", form);
		yield return www;
		if (!string.IsNullOrEmpty(www.error)) {
			game.CrewConnectionError();
		} else if (www.text == "0") {
			Hid("Loading");
			game.OnlineMenu.SetActive(true);
			Popup(Loc.L("Error"), Loc.L("NoOpponent"));
		} else if (game.SimOpponent(www.text, Mode)) {
			if (stamina >= 1f) Saver.Set("StaminaTime", game.NowSeconds());
			Saver.Set("Stamina", Math.Max(0f, Mathf.Round((stamina - Tune("TuneStaminaUseAmount")) * 1000) / 1000));
			Saver.Save();
		} else {
			game.CrewFormatError("8");
		}
	}

	// Uploads the plays recorded in the match just finished, so others can meet you as a recorded player.
	public IEnumerator ReportYourSimData() {
		if (MatchAction == string.Empty) yield break;
		bool inCrew = Saver.GetInt("CrewID") != 0;
		WWWForm form = new WWWForm();
		form.AddField("DeviceID", Settings.DeviceID);
		form.AddField("PlayerName", Game.NEscapeURL(PlayerName));
		form.AddField("Country", Saver.GetInt("Country"));
		form.AddField("Level", Level());
		form.AddField("CrewName", Game.NEscapeURL(inCrew ? Saver.Get("TeamName") : " "));
		form.AddField("CrewTag", Game.NEscapeURL(inCrew ? Saver.Get("CrewTag") : " "));
		form.AddField("Plays", MatchAction);
		MatchAction = string.Empty;
		yield return new WWW("http://studio.example/System/" + App.SystemName + "/SimReport.php", form);
	}
}
