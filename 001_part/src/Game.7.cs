/*
 * Coroutines on the partial Game class drive the end-of-match screen, the versus card before
 * tipoff, the crew status check, a random matchmaking progress display and the replay of an
 * opponent's recorded plays. GameOver fills the game-over menu, derives XP and coins from the
 * score and result, updates counters kept through Saver, advances season or playoff state, then
 * starts GameOverXPBar and ticks the coin display up frame by frame. SimMatch replays the
 * opponent's actions until GameOver stops it by name. State is shared through Saver keys such as
 * "CrewID", "WinStreak", "CrewMembers" and "Currency".
 */
using System;
using System.Collections;
using System.Globalization;
using System.Xml.Serialization;
using System.Security.Cryptography;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class Game : MonoBehaviour
{
	IEnumerator GameOver()
	{
		Menus.GameEnded = true;
		Game.Menu.RestartMenus();
		Menus.EffectsSource.PlayOneShot(Gong,0.6f);
		OfferVideoGold = false;
		OfferHalfCourtHeave = false;
		GameOverMenu.SetActive(true);
		StartCoroutine(Game.Menu.ReportYourSimData());
		GameOverShare.gameObject.SetActive(false);
		GameOverShareFacebook.gameObject.SetActive(false);
		GameOverRematch.color = new Color(0.5f,0.5f,0.5f,0.5f);
		GameOverRematchText.material.color = Game.Menu.Colors[10].Col;
		GameOverSpeech.text = "...";
		GameOverRetry.gameObject.SetActive(false);
		GameOverRematch.gameObject.SetActive(false);
		GameOverContinue.gameObject.SetActive(false);
		GameOverQuit.gameObject.SetActive(false);
		GameOverTeamBonus.SetActive(false);
		// These stay zero except for a simulated win in GameMode 1.
		int TrophiesEarned = 0;
		int SkullsEarned = 0;
		if (Settings.Language == "Russian") GameOverContinueText.fontSize = (int)(12*Settings.Scale);
        if (Settings.Language == "Chinese" || Settings.Language=="Japanese") GameOverNameYou.fontSize = (int)(14*Settings.Scale);
		if (IsSeason)
		{
			GameOverNameYou.text = YourName.ToUpper();
			GameOverNameOpp.text = OppName.ToUpper();
		}
		else
		{
			GameOverNameYou.text = CompleteTag()+YourName.ToUpper();
			GameOverNameOpp.text = CompleteTagOpp()+OppName.ToUpper();
		}
		GameOverScoreYou.text = YourScore.ToString();
		GameOverScoreOpp.guiText.text = OppScore.ToString();
		GameOverExtrasOnline.SetActive(false);
		GameOverExtrasTeam.SetActive(false);
		// Stops the opponent replay so no more opponent actions arrive once the result is on
		// screen.
		StopCoroutine("SimMatch");
		CoinsEarned = 0;
		int XPWinBonus = 0;
		int XPStreakBonus = 0;
		int XPAmount = 0;
		// The in-progress flag is cleared and saved before any reward is worked out.
		Saver.Set("SeasonGameInProgress",false);
		Saver.Save();
		if (IsSeason || IsPlayoffs)
		{
			GameOverRetry.gameObject.SetActive(false);
			GameOverRematch.gameObject.SetActive(false);
			GameOverSpeechBubble.gameObject.SetActive(false);
			GameOverContinue.gameObject.SetActive(true);
			GameOverQuit.gameObject.SetActive(false);
		}
		else
		{
			GameOverRetry.gameObject.SetActive(false);
			GameOverRematch.gameObject.SetActive(true);
			GameOverSpeechBubble.gameObject.SetActive(true);
			GameOverQuit.gameObject.SetActive(true);
			StartCoroutine(Game.Menu.RematchProcessBegan());
		}
		Menus.Score("gamesPlayed");
		// Read before Ssn_GameFinished changes the week, so it is the week this game was played
		// in; the popups below compare it with kSsnWeeksReg.
		int Wk = Game.Sport.Ssn_CurWeek();
		// The score is clamped to 0..15 and scaled to 0..50 XP, e.g. a score of 9 gives 9/15*50 =
		// 30 and any score of 15 or more gives 50.
		XPAmount = Convert.ToInt32(Mathf.Round(Mathf.Clamp(YourScore*1.0f,0,15)/15 * 50));
		if (YourScore > OppScore)
		{
			// XPAmount/8 is integer division, so a 30 XP game pays 3 + 3 = 6 coins before the
			// multipliers below.
			CoinsEarned = Convert.ToInt32(3 + Mathf.Round((XPAmount/8)));
			Saver.Set("WinStreak",Saver.GetInt("WinStreak") + 1);
			XPWinBonus = 50;
			// Runs after the streak increment, so a first win gives 10 and eight or more straight
			// wins give the cap of 80.
			XPStreakBonus = Mathf.Clamp(10*Saver.GetInt("WinStreak"),0,80);
			GameOverHeaderText.text = Loc.L("Victory").ToUpper();
			GameOverHeaderText.material.color = Game.Menu.Colors[12].Col;
			WonLastGame = true;
			// Offered with probability 1 minus the tune value, and only when a video is already
			// cached.
			if (Random.value > Menus.Tune("TuneVideoGoldChance") && Game.Menu.CachedVideo()) OfferVideoGold = true;
			Saver.Set("CoinsWinStreak",Saver.GetInt("CoinsWinStreak")+1);
			Menus.HighScore("highScore",YourScore);
			Game.Menu.Achievement("wins1",Saver.GetInt("totalWins")*1.0f/100*100);
			Menus.Score("totalWins");
			if (!Menus.IsSim && Menus.IsFriendMatch) Menus.Score("friendWins");
			if (IsSeason)
			{
				int newTotalSeasonWins = Saver.GetInt("TotalSeasonWins")+1;
				Saver.Set("TotalSeasonWins",newTotalSeasonWins);
				// When the season ends short of the title, finishing on the last regular week
				// means the playoffs were missed; a later week means elimination in the playoffs.
				Game.Sport.Ssn_GameFinished(true);
				// This runs after Ssn_GameFinished, so a week one past all regular weeks and
				// playoff rounds means this win closed the final round.
				if (Game.Sport.Ssn_CurWeek() == Game.Sport.kSsnWeeksReg+Game.Sport.kSsnPlfRounds+1)
				{
					Menus.Score("seasonChampionships");
					AddCurrency(Game.Sport.kSsnPrize);
					Game.Menu.Popup(Loc.L("S_Congrats"),Loc.L("S_WonSeason"));
				}
				else if (!Game.Sport.Ssn_InProgress())
					if (Wk == Game.Sport.kSsnWeeksReg) Game.Menu.Popup(Loc.L("S_Sorry"),Loc.L("S_MissedPlayoffs"));
					else if (Wk > Game.Sport.kSsnWeeksReg) Game.Menu.Popup(Loc.L("S_Sorry"),Loc.L("S_Eliminated"));
				GameOverExtrasOnline.SetActive(true);
			}
			else if (IsPlayoffs)
			{
				int newTotalPlayoffWins = Saver.GetInt("TotalPlayoffWins")+1;
				Saver.Set("TotalPlayoffWins",newTotalPlayoffWins);
				if (Game.Sport.Plf_Win())
				{
					Menus.Score("playoffChampionships");
					AddCurrency(Game.Sport.kPlfPrize);
					Game.Menu.Popup(Loc.L("S_Congrats"),Loc.L("S_WonSeason"));
				}
			}
			// In GameMode 1 a simulated win gives one trophy and one skull; a crew advance is
			// skipped while the video gold offer is up.
			if (Menus.GameMode == 1)
			{
				if (Menus.IsSim)
				{
					TrophiesEarned = 1;
					SkullsEarned = 1;
				}
				if (Saver.GetInt("CrewID") == 0) GameOverExtrasTeam.SetActive(true);
				if (!OfferVideoGold && Menus.IsSim) CrewAdvance(1);
			}
		}
		else
		{
			OfferHalfCourtHeave = true;
			// Integer division again: XPAmount below 20 pays no coins, and 30 XP pays 1.
			CoinsEarned = Convert.ToInt32(0 + Mathf.Round(XPAmount/20));
			Saver.Set("WinStreak",0);
			GameOverHeaderText.text = Loc.L("Defeat").ToUpper();
			GameOverHeaderText.material.color = Game.Menu.Colors[13].Col;
			Saver.Set("totalLosses",Saver.GetInt("totalLosses")+1);
			WonLastGame = false;
			Saver.Set("CoinsWinStreak",0);
			if (IsSeason)
			{
				Game.Sport.Ssn_GameFinished(false);
				if (!Game.Sport.Ssn_InProgress())
					if (Wk == Game.Sport.kSsnWeeksReg) Game.Menu.Popup(Loc.L("S_Sorry"),Loc.L("S_MissedPlayoffs"));
					else if (Wk > Game.Sport.kSsnWeeksReg) Game.Menu.Popup(Loc.L("S_Sorry"),Loc.L("S_Eliminated"));
			}
			else if (IsPlayoffs)
			{
				// A playoff loss clears playoff progress.
				Game.Sport.Plf_Reset();
				Game.Menu.Popup(Loc.L("S_Sorry"),Loc.L("P_Eliminated"));
			}
		}
		// Three lines in the order win bonus, streak bonus, score XP.
		GameOverStatValues.text = XPWinBonus.ToString()+"\n"+XPStreakBonus.ToString()+"\n"+XPAmount.ToString();
		// Compared with the saved "HighestScore", not with the value passed to Menus.HighScore.
		if (YourScore > Saver.GetInt("HighestScore"))
		{
			GameOverHighScore.enabled = true;
			Saver.Set("HighestScore",YourScore);
		}
		else
		{
			GameOverHighScore.enabled = false;
		}

		int XP = XPWinBonus + XPStreakBonus + XPAmount;
		// Progress and level are taken before AddXP so the bar animation knows its start point and
		// whether a level was gained.
		float XPBeginning = Game.Menu.Progress();
		int LevelBeginning = Game.Menu.Level();
		AddXP(XP);
		StartCoroutine(GameOverXPBar(XPBeginning,Game.Menu.Progress(),(LevelBeginning != Game.Menu.Level())));

		// ADJUST XP BAR
		float xFill1 = GameOverFill.pixelInset.x + GameOverFill.pixelInset.width;
		// The earned segment starts at the right edge of the current fill.
		Rect earnedInset = GameOverFillEarned.pixelInset;
		earnedInset.x = xFill1;
		GameOverFillEarned.pixelInset = earnedInset;
		// Width is this game's XP as a share of what the level now reached needs, times the full
		// bar of 234.5*Scale, clamped so it cannot run past the bar's end; e.g. 90 XP of 300 at
		// scale 1 gives 70.35.
		float xFill2 = Mathf.Clamp(XP*1.0f/(Game.Menu.ExperienceForCompletingLevel(Game.Menu.Level())) * (234.5f*Settings.Scale),0,((234.5f*Settings.Scale)-GameOverFill.pixelInset.width));
		earnedInset = GameOverFillEarned.pixelInset;
		earnedInset.width = xFill2;
		GameOverFillEarned.pixelInset = earnedInset;

		// SET RANK NAME
		GameOverRank.text = "("+Game.Menu.Level().ToString()+")";
		GameOverRankTitlePrevious.text = GetRankName(Game.Menu.Level());
		GameOverBadgePrevious.texture = (Texture)GetRankBadge(Game.Menu.Level());
		GameOverRankTitleNext.text = GetRankName(Game.Menu.Level()+1);
		GameOverBadgeNext.texture = (Texture)GetRankBadge(Game.Menu.Level()+1);

		// SET XP BARS
		GameOverRankProgress.text = (Game.Menu.Experience()-Game.Menu.TotalExperienceAtLevel(Game.Menu.Level())).ToString()+" / "+Game.Menu.ExperienceForCompletingLevel(Game.Menu.Level()).ToString()+" XP";
		GameOverSkulls.text = "+"+SkullsEarned.ToString();
		GameOverSkullsShadow.text = GameOverSkulls.text;
		GameOverTrophies.text = "+"+TrophiesEarned.ToString();
		GameOverTrophiesShadow.text = GameOverTrophies.text;

		if (Saver.GetInt("CrewID") != 0)
		{
			GameOverTeamBonus.SetActive(true);
			// The label shows members times CrewBonusPercentage as a percent, while the coins gain
			// Ceil(members*percentage*0.01), e.g. 10 members at 5 shows +50% and adds 1 coin.
			GameOverTeamBonusText.text = "+"+Mathf.Round(Saver.GetInt("CrewMembers")*CrewBonusPercentage) +"%";
			CoinsEarned = (int)(CoinsEarned + Mathf.Ceil(Saver.GetInt("CrewMembers")*CrewBonusPercentage*0.01f));
		}
		// The tune multiplier is applied and truncated first, and the doubler is applied after it.
		CoinsEarned = (int)(CoinsEarned*Menus.Tune("TuneCoinPayout"));
		if (Saver.GetBoolean("Doubler")) CoinsEarned = CoinsEarned * 2;
		Menus.Score("careerCoins",CoinsEarned);
		int IncreaseCoinsEarned = 0;
		int IncreaseXPEarned = 0;
		// The balance before AddCurrency, so the ticker counts up from the old total to the new
		// one.
		int FinalCoins = Saver.GetInt("Currency");
		AddCurrency(CoinsEarned);
		IncrementerSource.Play();
		// One step per frame: coins go up by 1, and XP goes up by 4 while more than 10 remain and
		// then by 1, so it never overshoots. With XP 100 the counter takes 23 steps to reach 92,
		// then 8 single steps.
		while (IncreaseCoinsEarned < CoinsEarned || IncreaseXPEarned < XP)
		{
			if (IncreaseCoinsEarned < CoinsEarned) IncreaseCoinsEarned++;
			if ((XP-IncreaseXPEarned)>10) IncreaseXPEarned = IncreaseXPEarned+4; else IncreaseXPEarned++;
			TickerCurrencyText.text = (FinalCoins+IncreaseCoinsEarned).ToString();
			TickerCurrencyShadowText.text = TickerCurrencyText.text;
			GameOverFinalCurrency.text = "+"+IncreaseCoinsEarned.ToString();
			GameOverFinalCurrencyShadow.text = GameOverFinalCurrency.text;
			yield return null;
		}
		IncrementerSource.Stop();
		CoinAudio.Play();
	}

	/// <summary>
	/// Grows the fill over 1.5 seconds from the old progress to the new one, starting from empty
	/// when a level was gained; Mathf.Lerp clamps t, so the final frame lands exactly on xMax.
	/// </summary>
	IEnumerator GameOverXPBar(float PreviousProgress, float NewProgress, bool GainedLevel)
	{
		// Runs at once when started, so GameOver's later assignment with the " XP" suffix replaces
		// this text.
		GameOverRankProgress.text = (Game.Menu.Experience()-Game.Menu.TotalExperienceAtLevel(Game.Menu.Level())).ToString()+" / "+Game.Menu.ExperienceForCompletingLevel(Game.Menu.Level()).ToString();
		float xMin = 0.0f;
		if (GainedLevel) xMin = 0; else xMin = (234.5f*Settings.Scale)*PreviousProgress;
		float xMax = (234.5f*Settings.Scale)*NewProgress;
		float timeElapsed = 0;
		float lerpDuration = 1.5f;
		while (timeElapsed < lerpDuration)
		{
			timeElapsed += Time.deltaTime;
			float xFill = Mathf.Lerp(xMin,xMax,timeElapsed/lerpDuration);
			Rect fillInset = GameOverFill.pixelInset;
			fillInset.width = xFill;
			GameOverFill.pixelInset = fillInset;
			yield return null;
		}
	}

	/// <summary>
	/// The versus card appears only for GameMode 0 with Mode 1, staying 2 seconds before the music
	/// fades; every path ends by starting LoadGame with the same Mode.
	/// </summary>
	IEnumerator TipoffVersus(int Mode)
	{
		if (Menus.GameMode == 0 && Mode == 1)
		{
			Game.Menu.RestartMenus();
			VersusMenu.SetActive(true);
			VersusBadgeYou.texture=(Texture)GetRankBadge(Game.Menu.Level());
			VersusBadgeOpp.texture=(Texture)GetRankBadge(OpponentLevel);
			if (Saver.GetInt("CrewID") != 0) VersusTeamYou.text = Saver.Get("TeamName"); else
			{
				VersusCountryYou.texture = (Texture)CountryBlank;
				if (Settings.Language == "English") VersusTeamYou.text = "NO TEAM"; else VersusTeamYou.text = "";
			}
			// The opponent team is shown only when neither tag nor name is a single space.
			if (OpponentCrewTag != " " && OpponentCrewName != " ") VersusTeamOpp.text = OpponentCrewName; else
			{
				VersusCountryOpp.texture = (Texture)CountryBlank;
				if (Settings.Language == "English") VersusTeamOpp.text = "NO TEAM"; else VersusTeamOpp.text = "";
			}
			VersusNameYou.text = CompleteTag()+YourName;
			VersusNameOpp.text = CompleteTagOpp()+OppName;
			VersusRankYou.text = GetRankName(Game.Menu.Level())+" ("+Game.Menu.Level().ToString()+")";
			VersusRankOpp.text = GetRankName(OpponentLevel)+" ("+OpponentLevel.ToString()+")";
			// Flags are indexed by CountryVisible and OpponentCountry.
			VersusCountryYou.texture = (Texture)Countries[CountryVisible];
			VersusCountryOpp.texture = (Texture)Countries[OpponentCountry];
			Menus.EffectsSource.PlayOneShot(Gong,0.6f);
			yield return new WaitForSeconds(2);
			StartCoroutine(Game.Menu.FadeAudio(MusicSource,0,0.2f));
		}
		StartCoroutine(Game.Menu.LoadGame(Mode));
	}

	IEnumerator CheckCrew()
	{

		// The server is asked at most once per 60 units of TimeSinceLastCrewButton; otherwise the
		// saved "CrewID" chooses which crew menu opens.
		if (TimeSinceLastCrewButton >= 60)
		{
			// Reset before the request, so presses inside the window take the saved path even if
			// this request fails.
			TimeSinceLastCrewButton = 0;
			Game.Menu.LoadingDark(Loc.L("LOADING"));
			CrewOutMenu.SetActive(false);
			CrewInMenu.SetActive(false);
			WWWForm CrewCheck = new WWWForm();
			CrewCheck.AddField("DeviceID",Settings.DeviceID);
			// Posts the DeviceID. The replies "0", "00" and "-2" report format errors A1 to A3,
			// "-1" means no crew and clears the saved crew data, and any other reply is parsed as
			// crew data.
			WWW w = new WWW("http://game-server.example/System/"+App.SystemName+"/CrewCheck.php", CrewCheck);
			yield return w;
			if(String.IsNullOrEmpty(w.error))
			{
				print(w.text);
				if (w.text == "0") CrewFormatError("A1");
				else if (w.text == "00") CrewFormatError("A2");
				else if (w.text == "-2") CrewFormatError("A3");
				else if (w.text == "-1")
				{
					Saver.Set("CrewID",0);
					Saver.Set("CrewMembers",0);
					Saver.Save();
					StartCoroutine(CrewUnfilled());
				}
				else if (ParseYourCrew(w.text)) InCrew(); else CrewFormatError("1");
			}
			else
			{
				CrewConnectionError();
			}
		}
		else
		{
			if (Saver.GetInt("CrewID") == 0)
			{
				Game.Menu.Hid("Loading");
				CrewOutMenu.SetActive(true);
				MainMenu.SetActive(false);
				MainMenuBall.SetActive(false);
				EquipmentBall.SetActive(false);
				TickerMenu.SetActive(false);
			}
			else
			{
				Game.Menu.Hid("Loading");
				CrewOutMenu.SetActive(false);
				CrewInMenu.SetActive(true);
				MainMenu.SetActive(false);
				MainMenuBall.SetActive(false);
				EquipmentBall.SetActive(false);
				TickerMenu.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The displayed "balls/speed" figures come only from random numbers. Nothing changes until
	/// ballThresholdAccel seconds pass; then a ball is counted at random gaps of up to 2 seconds
	/// until 3 to 8 are reached.
	/// </summary>
	IEnumerator FakeFindMatch()
	{
		float MyNumber = 0;
		float NewSpeed = Random.Range(0.0f,100.0f);
		float CurrentSpeedDisplay = 0.0f;
		int ball = 0;
		float ballThresholdAccel = Random.Range(0.1f,1f);
		int ballRolls = Random.Range(3,9);
		Game.Menu.LoadingMatchTextSet("0/0");
		float NewBallBoom = Random.Range(ballThresholdAccel,1.5f);
		float WhenSpeedUpdate = Random.Range(ballThresholdAccel,1.0f);
		while (ball < ballRolls)
		{
			MyNumber += Time.deltaTime;
			if (MyNumber > ballThresholdAccel)
			{
				if (MyNumber > NewBallBoom)
				{
					ball++;
					NewBallBoom = MyNumber+Random.Range(0f,2f);
				}
				if (MyNumber > WhenSpeedUpdate)
				{
					// Every 0 to 0.5 seconds a new rate of 0 to 100 per second is picked, and that
					// rate feeds the running speed figure.
					WhenSpeedUpdate = MyNumber+Random.Range(0.0f,0.5f);
					NewSpeed = Random.Range(0.0f,100.0f);
				}
				CurrentSpeedDisplay += NewSpeed*Time.deltaTime;
			}
			Game.Menu.LoadingMatchTextSet(ball.ToString()+"/"+Mathf.Round(CurrentSpeedDisplay).ToString());
			yield return null;
		}
		Game.Menu.LoadingMatchTextSet(String.Empty);
		print("DONEHERE");
	}

	/// <summary>
	/// MatchActionOpp holds entries split by ",,", each "delay,action" or "delay,Boost,arg"; each
	/// delay is waited after the previous action and parsed with the invariant culture.
	/// </summary>
	IEnumerator SimMatch()
	{
		string[] oppPlays = Regex.Split(Menus.MatchActionOpp,",,");
		for (int o = 0; o < oppPlays.Length; o++)
		{
			string[] oppPlay = oppPlays[o].ToString().Split(","[0]);
			yield return new WaitForSeconds(float.Parse(oppPlay[0], CultureInfo.InvariantCulture));
			if (oppPlay[1] == "Boost")
			{
				ReceiveBoostOpp(oppPlay[2]);
			}
			else
			{
				StartCoroutine(ReceiveKickOpp(oppPlay[1].ToString()));
			}
		}
		// After the first pass the entries are replayed forever from index 1, skipping the first,
		// until the coroutine is stopped; with a single entry this loop only yields one frame at a
		// time.
		while (true)
		{
			for (int r = 1; r < oppPlays.Length; r++)
			{
				string[] oppPlayR = oppPlays[r].ToString().Split(","[0]);
				yield return new WaitForSeconds(float.Parse(oppPlayR[0], CultureInfo.InvariantCulture));
				if (oppPlayR[1] == "Boost")
				{
					ReceiveBoostOpp(oppPlayR[2]);
				}
				else
				{
					StartCoroutine(ReceiveKickOpp(oppPlayR[1].ToString()));
				}
			}
			yield return null;
		}
	}
}
