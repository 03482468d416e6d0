/*
 * Handles the menu button dispatch, the equipment unlock tiers and the opponent's ball spawning
 * for the Game MonoBehaviour. ButtonWasPressed sends each pressed button name to menu changes,
 * purchases, saved settings and coroutines, and reads popup and menu state from Menus and Menu.
 * The equipment methods share saved flags in Saver: "ProPack" and "Unlok{Kind}_{Item}" feed
 * HighestUnlockedTier. That tier then gates EquipmentButtonActive before an unlock spends gold.
 * SpawnBallOpp is a resumable step machine that places the opponent ball, may trigger fake boosts
 * and then calls SimKickOpp after a random delay. ReceiveKickOpp holds a message and the game for
 * its own enumerator.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Game : MonoBehaviour
{
	/// <summary>
	/// Decides whether the equipment button at Index can be used for the player's unlocked tier.
	/// Tier 4 allows every index, tier 3 all but 10, and tier 2 everything except 7 to 10. Tier 1
	/// blocks 4 to 10, so it allows 0 to 3 and also any index outside 4 to 10. Any other tier value
	/// allows only 0 to 3. Example: with items 4, 5 and 6 unlocked, HighestUnlockedTier returns 3,
	/// so only index 10 is refused.
	/// </summary>
	public virtual bool EquipmentButtonActive(int Index, int HighestTier)
	{
		int active;
		if (HighestTier == 4)
		{
			active = 1;
		}
		else if (HighestTier == 3)
		{
			active = ((Index != 10) ? 1 : 0);
		}
		else if (HighestTier == 2)
		{
			switch (Index)
			{
			case 10:
			case 9:
			case 8:
			case 7:
				active = 0;
				break;
			default:
				active = 1;
				break;
			}
		}
		else if (HighestTier == 1)
		{
			switch (Index)
			{
			case 10:
			case 9:
			case 8:
			case 7:
			case 6:
			case 5:
			case 4:
				active = 0;
				break;
			default:
				active = 1;
				break;
			}
		}
		else
		{
			switch (Index)
			{
			case 0:
			case 1:
			case 2:
			case 3:
				active = 1;
				break;
			default:
				active = 0;
				break;
			}
		}
		return active != 0;
	}

	public virtual bool HasUnlocked(int Kind, int Item)
	{
		// Item 0 always counts as unlocked, and owning ProPack unlocks every item of every kind.
		return Item == 0 || Saver.GetBoolean("ProPack") || Saver.GetBoolean("Unlok" + Kind.ToString() + "_" + Item.ToString());
	}

	public virtual string HighestUnlockedTierName(int Kind, int Item)
	{
		// Maps tier 1 to Professional, 2 to Veteran and 3 to Champion; tier 4 yields an empty
		// string. Each comparison calls HighestUnlockedTier again, which rebuilds the array and
		// rereads the saved flags.
		if (HighestUnlockedTier(Kind, Item) != 1)
		{
			return HighestUnlockedTier(Kind, Item) != 2 ? (HighestUnlockedTier(Kind, Item) != 3 ? string.Empty : "Champion") : "Veteran";
		}
		else
		{
			return "Professional";
		}
	}

	public virtual string PreviousTierName(int Kind, int Item)
	{
		// Names the tier whose balls must all be unlocked to reach Item: 10 needs Champion, 7 to 9
		// need Veteran, and every other item needs Professional. Its result is built into the
		// "Tier Locked" popup text.
		if (Item == 10)
		{
			return "Champion";
		}
		switch (Item)
		{
		case 9:
		case 8:
		case 7:
			return "Veteran";
		default:
			return "Professional";
		}
	}

	public virtual int HighestUnlockedTier(int Kind, int Item)
	{
		// Needs at least ten items of this kind, because indexes up to 9 are read below.
		var unlocked = new bool[Sport.Equipment[Kind].Items.Length];
		for (int i = 0; i < unlocked.Length; i++)
		{
			if (Saver.GetBoolean("ProPack") || Saver.GetBoolean("Unlok" + Kind.ToString() + "_" + i.ToString()))
			{
				unlocked[i] = true;
			}
		}
		// Tests the highest group first and does not look at lower groups. If items 7, 8 and 9 are
		// unlocked, the result is 4 even when 1 to 6 are still locked; if no group of three is
		// complete, the result is 1.
		if (unlocked[9] && unlocked[8] && unlocked[7])
		{
			return 4;
		}
		else if (unlocked[6] && unlocked[5] && unlocked[4])
		{
			return 3;
		}
		else
		{
			return unlocked[3] && unlocked[2] && unlocked[1] ? 2 : 1;
		}
	}

	public virtual float EquipmentStatsCalculate(int Kind, int Item, int Stat)
	{
		float value = Sport.Equipment[Kind].Items[Item].BaseStats[Stat];
		// With ProPack, item 10 reports 1 for every stat instead of its base value.
		return !(Item == 10 && Saver.GetBoolean("ProPack")) ? value : 1f;
	}

	public virtual void SetEquipment(int Kind, int Item)
	{
		// Stores the chosen item under "CurrentEquipment{Kind}" and refreshes the ball, whatever
		// the kind is.
		Saver.Set("CurrentEquipment" + Kind.ToString(), Item);
		ChooseBall(true, Item);
		if (Kind == 0)
		{
			// Only kind 0 changes resistance: 1 minus 70% of the average of stats 0 and 1.
			// Example: stats 0.5 and 0.7 average 0.6, times 0.7 gives 0.42, so resistance is 0.58.
			// For ProPack item 10 both stats are 1, which gives 0.3.
			YourResistance = 1f - (EquipmentStatsCalculate(Kind, Item, 0) + EquipmentStatsCalculate(Kind, Item, 1)) / 2f * 0.7f;
		}
		Saver.Save();
	}

	public virtual void YouDisconnected()
	{
		if (IsPlayoffs)
		{
			Sport.Plf_Reset();
		}
	}

	public virtual IEnumerator HideBallIfNecessary()
	{
		// Waits one frame, so the leaderboard menu opened just before this coroutine started is
		// tested on the next frame.
		yield return null;
		if (LeaderboardsMenu.activeInHierarchy)
		{
			MainMenuBall.SetActive(false);
		}
	}
	
	public virtual void InitializeTune()
	{
		// Registers default tuning values by key. Other code reads them through Menus.Tune; for
		// example, OnlineBuy compares gold to TuneOnlineBuyCost, and SpawnBallOpp rolls against
		// TuneFakeBoostChanceUsable.
		Menus.TuneAdd("TuneOppDifficultyScale", 1.25f);
		Menus.TuneAdd("TuneOnlineBuyCost", 20);
		Menus.TuneAdd("TuneStaminaTimer", 1800);
		Menus.TuneAdd("TuneStaminaUseAmount", 0.2f);
		Menus.TuneAdd("TuneConquestWeek", 0);
		Menus.TuneAdd("TuneSeasonStepScalar", 0.7f);
		Menus.TuneAdd("TuneVideoGoldChance", 0.5f);
		Menus.TuneAdd("TuneOppDifficultyBase", 0.3f);
		Menus.TuneAdd("TuneFakeBoostChance", 0.001f);
		Menus.TuneAdd("TuneSensitivity", 0.9f);
		Menus.TuneAdd("TuneCoinPayout", 1f);
		Menus.TuneAdd("TuneSeasonStepsIn", 5);
		Menus.TuneAdd("TuneFakeBoostChanceUsable", 0.01f);
	}

	/// <summary>
	/// Routes one button press by its name and its name group; the first matching branch wins.
	/// Groups act on the currently shown popup, menu or store, and several branches write Saver
	/// values and then save at once.
	/// </summary>
	public virtual void ButtonWasPressed(string Name)
	{
		string text = null;
		print(Name);
		if (Menu.Begins("Popup"))
		{
			// The first popup button confirms the action stored in Menus.PopupInstance; the second
			// button is handled only for HalfCourtHeave.
			if (Name == "PopupTwo1")
			{
				if (Menus.PopupInstance == "NewSeason")
				{
					Sport.Ssn_Reset();
					ReturnToMain();
				}
				else if (Menus.PopupInstance == "Paused")
				{
					if (IsSeason)
					{
						// Reads the week before the game is recorded as finished, so the message
						// below refers to the week that was in play when the player quit.
						int week = Sport.Ssn_CurWeek();
						bool flag = false;
						// Debug builds pass true to Ssn_GameFinished and all other builds pass
						// false.
						if (Debug.isDebugBuild)
						{
							flag = true;
						}
						if (!flag)
						{
							Sport.Ssn_GameFinished(false);
						}
						else
						{
							Sport.Ssn_GameFinished(true);
						}
						if (!Sport.Ssn_InProgress())
						{
							// After the season ends, quitting in week 16 shows the missed playoffs
							// message and quitting in a later week shows the eliminated message;
							// earlier weeks show nothing.
							if (week == 16)
							{
								Menu.Popup(Loc.L("S_Sorry"), Loc.L("S_MissedPlayoffs"));
							}
							else if (week > 16)
							{
								Menu.Popup(Loc.L("S_Sorry"), Loc.L("S_Eliminated"));
							}
						}
					}
					StartCoroutine_Auto(Menu.LoadGame(0));
				}
				else if (Menus.PopupInstance == "EndSeason")
				{
					Saver.Set("Country", CountryVisible);
					Saver.Save();
					Sport.Ssn_Reset();
					ReturnToMain();
				}
				else if (Menus.PopupInstance == "PurchaseBoosts")
				{
					ShowStore();
				}
				else if (Menus.PopupInstance == "CrewLeaveConfirm")
				{
					StartCoroutine_Auto(CrewLeave());
				}
				else if (Menus.PopupInstance == "JoinATeam")
				{
					ReturnToMain();
					StartCoroutine_Auto(CheckCrew());
				}
				else if (Menus.PopupInstance == "HalfCourtHeave")
				{
					StartCoroutine_Auto(Menu.LoadGame(-2));
				}
			}
			else if (Name == "PopupTwo2" && (Menus.PopupInstance == "HalfCourtHeave"))
			{
				StartCoroutine_Auto(Menu.LoadGame(0));
			}
		}
		else if (Menu.Begins("Main"))
		{
			if (Name == "MainPlay")
			{
				// Without a player name, the login screen opens instead of the play menu, and the
				// menu ball is hidden.
				if (Menus.PlayerName != string.Empty)
				{
					ShowPlay();
				}
				else
				{
					MainMenuBall.SetActive(false);
					Menu.Login();
				}
			}
			else if (Name == "MainEquipment")
			{
				ResetCurrent();
				ShowEquipment();
			}
			else if (Name == "MainMore")
			{
				MainMenu.SetActive(false);
				MainMenuBall.SetActive(false);
				Menu.Sho("More");
			}
			else if (Name == "MainShop")
			{
				ShowStore();
			}
			else if (Name == "MainProfile")
			{
				StartCoroutine_Auto(CheckCrew());
			}
			else if (Name == "MainStar")
			{
				MainMenuBall.SetActive(false);
			}
			else if (Name == "MainSettings")
			{
				ShowSettings();
			}
			else if (Name == "MainLeaderboards")
			{
				Menu.ShowLeaderboards();
				StartCoroutine_Auto(HideBallIfNecessary());
			}
			else if (Name == "MainRate")
			{
				// Hides the rate button, marks the game as rated and grants 20 currency, then
				// opens the store page for App.BundleID on whichever storefront
				// Menus.AndroidStorefront reports.
				MainRate.gameObject.SetActive(false);
				Saver.Set("RatedIt", true);
				AddCurrency(20);
				if (Menus.AndroidStorefront() == AndroidStorefronts.Google)
				{
					Application.OpenURL(Menus.GenerateGoogleLink(App.BundleID));
				}
				else
				{
					Application.OpenURL(Menus.GenerateAmazonLink(App.BundleID));
				}
			}
		}
		else if (Name == "LeaderboardsExit")
		{
			if (MainMenu.activeInHierarchy)
			{
				MainMenuBall.SetActive(true);
			}
		}
		else if (Menu.Begins("CrewOut"))
		{
			if (Name == "CrewOutJoin")
			{
				if (CrewCategory != 0)
				{
					ChangeNotInCrewCategory(0);
				}
			}
			else if (Name == "CrewOutCreate")
			{
				if (CrewCategory != 1)
				{
					ChangeNotInCrewCategory(1);
				}
			}
			else if (Name == "CrewOutBack")
			{
				ReturnToMain();
			}
		}
		else if (Menu.Begins("CrewJoin"))
		{
			if (Menu.Begins("CrewJoinBox"))
			{
				StartCoroutine_Auto(JoinCrew(Menu.Trim()));
			}
			else if (Name == "CrewJoinSearchBox")
			{
				CrewSearchInput.text = string.Empty;
				Color color = CrewSearchInput.material.color;
				color.a = 1f;
				CrewSearchInput.material.color = color;
				// Clears the search field and makes its text fully opaque before keyboard entry,
				// which allows up to 8 letters or digits and is checked by CrewCheckSearchCode.
				StartCoroutine_Auto(Menu.KeyboardEntry(CrewSearchInput, 8, Menu.KeyboardLetNum, CrewCheckSearchCode));
			}
			else if (Name == "CrewJoinSearchSearch")
			{
				// Crew buttons act only while their color alpha is exactly 0.5. The same test is
				// used for the crew create, kick and motto buttons below.
				if (CrewSearchButton.color.a == 0.5f)
				{
					StartCoroutine_Auto(SearchCrew());
				}
			}
			else if (Name == "CrewJoinSearchCancel" && CrewSearchCancelButton.color.a == 0.5f)
			{
				SearchCrewCancel();
			}
		}
		else if (Menu.Begins("CrewCreate"))
		{
			if (Name == "CrewCreateCreate")
			{
				if (CrewCreateButton.color.a == 0.5f)
				{
					StartCoroutine_Auto(CrewCreate());
				}
			}
			else if (Name == "CrewCreateIcon")
			{
				if (CreateCrewIcon.color.a == 0.5f)
				{
					CrewChooseIcon();
				}
			}
			else if (Name == "CrewCreateName")
			{
				StartCoroutine_Auto(Menu.KeyboardEntry(CreateCrewName, 16, Menu.KeyboardName, CrewCheckName));
			}
			else if (Name == "CrewCreateTag")
			{
				if (CreateCrewTagButton.color.a == 0.5f)
				{
					StartCoroutine_Auto(Menu.KeyboardEntry(CreateCrewTag, 3, Menu.KeyboardName, CrewCheckTag));
				}
			}
			else if (Name == "CrewCreateMotto")
			{
				if (CreateCrewMottoButton.color.a == 0.5f)
				{
					StartCoroutine_Auto(Menu.KeyboardEntry(CreateCrewMotto, 40, Menu.KeyboardName));
				}
			}
			else if (Name == "CrewCreatePrivacy")
			{
				CreateCrewPrivacy.enabled = !CreateCrewPrivacy.enabled;
			}
		}
		else if (Menu.Begins("CrewChooseIcon"))
		{
			CrewChooseIconSelect(Menu.Trim());
		}
		else if (Name == "CrewInBack")
		{
			ReturnToMain();
		}
		else if (Menu.Begins("MyCrew"))
		{
			if (Name == "MyCrewLeaveButton")
			{
				CrewLeaveButtonEvent();
			}
			else if (Name == "MyCrewKickButton")
			{
				if (MyCrewKickButton.color.a == 0.5f)
				{
					ShowKickCrew();
				}
			}
			else if (Name == "MyCrewMottoButton")
			{
				if (MyCrewMottoButton.color.a == 0.5f)
				{
					CrewShowMotto();
				}
			}
			else if (Name == "MyCrewInviteEmail")
			{
				CrewInvite("Email");
			}
			else if (Name == "MyCrewInviteText")
			{
				CrewInvite("Text");
			}
			else if (Name == "MyCrewInviteTwitter")
			{
				CrewInvite("Tweet");
			}
			else if (Name == "MyCrewInviteFacebook")
			{
				CrewInvite("Share");
			}
		}
		else if (Menu.Begins("CrewKick"))
		{
			StartCoroutine_Auto(CrewKick(Menu.Trim()));
		}
		else if (Menu.Begins("CrewMotto"))
		{
			if (Name == "CrewMottoBox")
			{
				CrewShowMotto();
			}
			else if (Name == "CrewMottoSubmit")
			{
				CrewMottoSubmit();
			}
		}
		else if (Menu.Begins("Boosts"))
		{
			int boost = Menu.Trim();
			// A boost is used only while the game is running and the boost is usable, has some
			// remaining, and has not been used by the player or by the opponent.
			if (!Menus.GameEnded && BoostUsable[boost] && !BoostNoneRemaining[boost] && !BoostUsed[boost] && !BoostUsedOpp[boost])
			{
				StartCoroutine_Auto(UseBoost(true, Menu.Trim()));
			}
		}
		else if (Menu.Begins("BoostList"))
		{
			if (Name == "BoostListBack")
			{
				BoostListMenu.SetActive(false);
				if (IsSeason)
				{
					ShowSeason();
				}
				else
				{
					OnlineMenu.SetActive(true);
				}
			}
			else if (Name == "BoostListBox" || Name == "BoostListMore")
			{
				ShowStore();
			}
		}
		else if (Name == "PlayoffsPlay")
		{
			StartCoroutine_Auto(Menu.FindMatch(1));
		}
		else if (Menu.Begins("Play"))
		{
			if (Name == "PlayOnline")
			{
				IsSeason = false;
				IsOnline = true;
				StartCoroutine_Auto(ShowOnline(0));
				BoostListMenu.SetActive(false);
			}
			else if (Name == "PlaySingle")
			{
				IsSeason = true;
				IsOnline = false;
				ShowSeason();
				BoostListMenu.SetActive(false);
			}
			else if (Name == "PlayInvite")
			{
				Menu.GameCenterInviteFriend(1);
			}
			else if (Name == "PlayBack")
			{
				ReturnToMain();
			}
		}
		else if (Menu.Begins("Online"))
		{
			if (Name == "OnlinePlay")
			{
				StartCoroutine_Auto(Menu.FindMatch(1));
				// Stopping by name before starting keeps a single FakeFindMatch running when the
				// button is pressed again.
				StopCoroutine("FakeFindMatch");
				StartCoroutine("FakeFindMatch");
			}
			else if (Name == "OnlineVideo")
			{
				StartCoroutine_Auto(Menu.RunVideo());
			}
			else if (Name == "OnlineBuy")
			{
				// Spends TuneOnlineBuyCost gold to refill stamina to 1 and restarts the stamina
				// timer. If there is not enough gold, the player goes back to the main menu and
				// the store opens.
				if (Saver.GetInt("Currency") >= Menus.Tune("TuneOnlineBuyCost"))
				{
					AddCurrency(-(int)Menus.Tune("TuneOnlineBuyCost"));
					Saver.Set("Stamina", 1f);
					Saver.Save();
					StopCoroutine("TickStaminaTimer");
					StartCoroutine("TickStaminaTimer");
				}
				else
				{
					ReturnToMain();
					ShowStore();
				}
			}
			else if (Name == "OnlineInvite")
			{
				Menu.GameCenterInviteFriend(1);
			}
			else if (Name == "OnlineBack")
			{
				OnlineMenu.SetActive(false);
				ShowPlay();
			}
			else if (Name == "OnlineChangeTeam")
			{
				OnlineMenu.SetActive(false);
				// Setting the saved online team to -1 clears the choice before the online menu is
				// shown again.
				Saver.Set("OnlineTeam", -1);
				StartCoroutine_Auto(ShowOnline(0));
			}
		}
		else if (Menu.Begins("SeasonMatch"))
		{
			if (Name == "SeasonMatchPlay")
			{
				Menu.Hid("SeasonR");
				Menu.Hid("SeasonP");
				SeasonMatchMenu.SetActive(false);
				StartCoroutine_Auto(Menu.LoadGame(-1));
			}
			else if (Name == "SeasonMatchNew")
			{
				Menu.Popup2(Loc.L("S_NewSeason"), Loc.L("S_NewSeasonEx"), "NewSeason");
			}
			else if (Name == "SeasonMatchBack")
			{
				Menu.Hid("SeasonR");
				Menu.Hid("SeasonP");
				SeasonMatchMenu.SetActive(false);
				ShowPlay();
			}
		}
		else if (Menu.Begins("GameOver"))
		{
			if (Name == "GameOverQuit" || Name == "GameOverContinue")
			{
				// At game end, the player is offered in turn the video doubler, then the half
				// court heave, and otherwise the next game loads.
				if (OfferVideoGold)
				{
					VideoGoldMenu.SetActive(true);
					GameOverMenu.SetActive(false);
					if (Settings.Language == "English")
					{
						VideoGoldTitle.text = "WATCH A VIDEO TO EARN DOUBLE PRIZES?";
					}
					else
					{
						if (Settings.Language == "Spanish")
						{
							text = "¿";
						}
						// Non-English titles are built from localized parts, with an opening
						// question mark added only for Spanish.
						VideoGoldTitle.text = (text + Loc.L("Doubler_1").ToUpper() + 
							" " + Loc.L("Doubler_2").ToUpper() + "?");
					}
					if (IsSeason)
					{
						VideoGoldBox.SetActive(false);
						VideoGoldBoxSeason.SetActive(true);
						VideoGoldSkullsBefore.enabled = false;
						VideoGoldSkullsBeforeShadow.enabled = false;
						VideoGoldSkullsAfter.enabled = false;
						VideoGoldSkullsAfterShadow.enabled = false;
					}
					else
					{
						VideoGoldBox.SetActive(true);
						VideoGoldBoxSeason.SetActive(false);
						VideoGoldSkullsBefore.enabled = true;
						VideoGoldSkullsBeforeShadow.enabled = true;
						VideoGoldSkullsAfter.enabled = true;
						VideoGoldSkullsAfterShadow.enabled = true;
					}
					// The doubler preview shows the coins earned and twice that amount.
					VideoGoldGoldBefore.text = "+" + CoinsEarned.ToString();
					VideoGoldGoldBeforeShadow.text = VideoGoldGoldBefore.text;
					VideoGoldGoldAfter.text = "+" + (CoinsEarned * 2).ToString();
					VideoGoldGoldAfterShadow.text = VideoGoldGoldAfter.text;
					VideoGoldSkullsBefore.text = "+1";
					VideoGoldSkullsAfter.text = "+2";
					// Skull rewards of +1 and +2 apply only in sim games; all other games show +0.
					// In season games the skull texts are hidden anyway.
					if (!Menus.IsSim)
					{
						VideoGoldSkullsBefore.text = "+0";
						VideoGoldSkullsAfter.text = "+0";
					}
					VideoGoldSkullsBeforeShadow.text = 
						VideoGoldSkullsBefore.text;
					VideoGoldSkullsAfterShadow.text = 
						VideoGoldSkullsAfter.text;
				}
				else if (OfferHalfCourtHeave && Settings.Language == "English" && (!Saver.GetBoolean("SeenHeave") || 
					UnityEngine.Random.value > 0.3f))
				{
					GameOverMenu.SetActive(false);
					Saver.Set("SeenHeave", true);
					Menu.Popup2("Half Court Heave", 
						"Would you like to take a shot from half court to earn double or nothing on your gold?", 
						"HalfCourtHeave");
				}
				else
				{
					StartCoroutine_Auto(Menu.LoadGame(0));
				}
			}
			else if (Name == "GameOverShare")
			{
				Menu.ShareTwitter("I beat " + OppName + " in " + App.Name + 
					". It's free! http://games.example/" + App.EvbebexURL + "/");
				// Both share buttons are hidden after either share, so each result screen can be
				// shared once.
				GameOverShare.gameObject.SetActive(false);
				GameOverShareFacebook.gameObject.SetActive(false);
			}
			else if (Name == "GameOverShareFacebook")
			{
				Menu.ShareFacebook("http://games.example/" + App.EvbebexURL + "/");
				GameOverShare.gameObject.SetActive(false);
				GameOverShareFacebook.gameObject.SetActive(false);
			}
		}
		else if (Menu.Begins("VideoGold"))
		{
			if (Name == "VideoGoldButtonYes")
			{
				Menus.FoundOpponent = false;
				StartCoroutine_Auto(Menu.RunVideo());
			}
			else
			{
				// Any VideoGold button other than Yes declines the video; in sim games of mode 1,
				// the crew still advances by one before the next game loads.
				if (Menus.GameMode == 1 && Menus.IsSim)
				{
					CrewAdvance(1);
				}
				StartCoroutine_Auto(Menu.LoadGame(0));
			}
		}
		else if (Menu.Begins("Country"))
		{
			if (Name == "CountryArrowRight")
			{
				// Country choices wrap around the kind 0 item count. Example with 12 items: right
				// from 11 goes to 0, and left from 0 goes to 11.
				CountryVisible++;
				if (CountryVisible > Sport.Equipment[0].Items.Length - 1)
				{
					CountryVisible = 0;
				}
				ShowCountry();
			}
			else if (Name == "CountryArrowLeft")
			{
				CountryVisible--;
				if (CountryVisible < 0)
				{
					CountryVisible = Sport.Equipment[0].Items.Length - 1;
				}
				ShowCountry();
			}
			else if (Name == "CountryBox" || Name == "CountryBack" || 
				Name == "CountryHeader")
			{
				// In game mode 9 or -9, the country is saved and applied at once.
				if (Math.Abs(Menus.GameMode) == 9)
				{
					CountryMenu.SetActive(false);
					EquipmentBall.SetActive(false);
					Saver.Set("Country", CountryVisible);
					SetCountry(true, Saver.GetInt("Country"));
					Saver.Save();
				}
				else if (!Sport.Ssn_InProgress() || Sport.Ssn_CurWeek() > Sport.kSsnWeeksReg + 
						 Sport.kSsnPlfRounds || CountryVisible == Saver.GetInt("Country"))
				{
					CountryMenu.SetActive(false);
					ReturnToMain();
					Saver.Set("Country", CountryVisible);
					Saver.Save();
				}
				else
				{
					Menu.Popup2(Loc.L("S_NewSeason"), Loc.L("S_NewSeasonEx"), 
						"EndSeason");
				}
			}
		}
		else if (Menu.Begins("Equipment"))
		{
			if (Name == "EquipmentUnlockButton")
			{
				// The tier test always uses kind 0 unlocks, while the saved unlock key below uses
				// EquipmentKind. The tier test comes first, so a locked tier never reaches
				// EnoughGold.
				if (!EquipmentButtonActive(ItemVisible[EquipmentKind], 
					HighestUnlockedTier(0, ItemVisible[EquipmentKind])))
				{
					Menu.Popup("Tier Locked", 
						"Unlock all of the balls in the " + 
						PreviousTierName(0, ItemVisible[EquipmentKind]) + 
						" tier to gain access");
				}
				else if (EnoughGold(EquipmentCosts[ItemVisible[EquipmentKind]]))
				{
					Saver.Set("Unlok" + EquipmentKind.ToString() + "_" + 
						ItemVisible[EquipmentKind].ToString(), true);
					Saver.Save();
					ShowEquipment();
				}
			}
			else if (Name == "EquipmentBack")
			{
				ReturnToMain();
			}
			else if (Name == "EquipmentTeam")
			{
				ShowCountry();
			}
			else if (Menu.Begins("EquipmentButton"))
			{
				// Selects the item whose index Menu.Trim returns and redraws the equipment screen.
				ItemVisible[EquipmentKind] = Menu.Trim();
				ShowEquipment();
			}
		}
		else if (Menu.Begins("Ticker"))
		{
			if (Name == "TickerCurrencyImage")
			{
				ShowStore();
			}
		}
		else if (Name == "MoreBack")
		{
			Menu.Sho("Ticker");
			Menu.Hid("More");
			MainMenu.SetActive(true);
			// This check runs after MainMenu has been activated, so the ball is shown only when
			// the main menu is really visible in the hierarchy.
			if (MainMenu.activeInHierarchy)
			{
				MainMenuBall.SetActive(true);
			}
		}
		else if (Menu.Begins("Profile"))
		{
			if (Name == "ProfileLeaderboards")
			{
				Menu.ShowLeaderboards();
			}
			else if (Name == "ProfileBack")
			{
				ProfileMenu.SetActive(false);
				MainMenu.SetActive(true);
				MainMenuBall.SetActive(true);
			}
		}
		else if (Menu.Begins("Store"))
		{
			if (Name == "StoreBack")
			{
				if (MainMenu.activeInHierarchy)
				{
					MainMenuBall.SetActive(true);
				}
				else if (EquipmentMenu.activeInHierarchy)
				{
					ShowEquipment();
				}
				Menu.Hid("Store");
			}
			else if (Name == "StorePrize")
			{
				// The prize can be claimed only once the time since the last prize has reached
				// TimeBetweenPrizes.
				if (Menu.TimeBetweenPrizes - Menus.TimeSinceLastPrize <= 0)
				{
					StartCoroutine_Auto(Menu.ClaimPrizeHit(true));
				}
			}
			else if (Name == "StoreGold0")
			{
				Menu.Purchase("gold0");
			}
			else if (Name == "StoreGold1")
			{
				Menu.Purchase("gold1");
			}
			else if (Name == "StoreGold2")
			{
				Menu.Purchase("gold2");
			}
			else if (Name == "StoreGold3")
			{
				Menu.Purchase("gold3");
			}
			else if (Name == "StoreGold4")
			{
				Menu.Purchase("gold4");
			}
			else if (Name == "StoreDoubler")
			{
				// The doubler and the pro pack are offered for purchase only while they are not
				// already owned; gold and boosts can be bought again.
				if (!Saver.GetBoolean("Doubler"))
				{
					Menu.Purchase("doubler");
				}
			}
			else if (Name == "StoreProPack" && 
				!Saver.GetBoolean("ProPack"))
			{
				Menu.Purchase("propack");
			}
			else if (Name == "StoreBoosts")
			{
				Menu.Purchase("boosts");
			}
		}
		else if (Menu.Begins("Settings"))
		{
			if (Name == "SettingsVibration")
			{
				Saver.Set("VibrationAllowed", !Saver.GetBoolean("VibrationAllowed"));
				Saver.Save();
				ShowSettings();
			}
			else if (Name == "SettingsPrivacy")
			{
				Application.OpenURL("http://games.example/AppPrivacyPolicy.pdf");
			}
			else if (Name == "SettingsChangeName")
			{
				Menu.Login();
			}
			else if (Name == "SettingsRestore")
			{
				Menu.Restore();
			}
			else if (Name == "SettingsBack")
			{
				Menu.Hid("Settings");
				ReturnToMain();
			}
			else if (Name == "SettingsTeam")
			{
				Menu.Hid("Settings");
				ShowCountry();
			}
			else if (Name == "SettingsSound")
			{
				// Toggles the saved mute flag and applies it at once through the global
				// AudioListener volume.
				Saver.Set("MuteIt", !Saver.GetBoolean("MuteIt"));
				if (Saver.GetBoolean("MuteIt"))
				{
					AudioListener.volume = 0f;
				}
				else
				{
					AudioListener.volume = 1f;
				}
				Saver.Save();
			}
		}
		else if (Name == "Pause")
		{
			Menu.Popup2(Loc.L("Paused"), Loc.L("QuitWarning"), "Paused", 
				Loc.L("Quit"), Loc.L("Resume"));
		}
	}

	/// <summary>
	/// n is the enumerable for SpawnBallOpp: it keeps the game and hands it to each new o
	/// enumerator.
	/// </summary>
	IEnumerator SpawnBallOpp() { return new n(this).GetEnumerator(); }
	[Serializable]
	internal sealed class n : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal Game game;

		public n(Game self_) => game = self_;

		public override IEnumerator<WaitForSeconds> GetEnumerator() => new o(game);

		[Serializable]
		internal sealed class o : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal float angle;

			internal Vector3 position;

			internal Game game;

			public o(Game self_) => game = self_;

			/// <summary>
			/// _state records where the last yield stopped, and the switch turns it back into a
			/// step. State 1 means finished; states 3 and 5 repeat the HoldAction waits, state 4
			/// resumes after the fake boost delay, and states 6 and 7 resume at the kick. Any other
			/// state, including the start, begins at step 0.
			/// </summary>
			public override bool MoveNext()
			{
				int step;
				switch (_state)
				{
					case 1:
						return false;
					case 3:
						step = 1;
						break;
					case 4:
						step = 2;
						break;
					case 5:
						step = 4;
						break;
					case 6:
					case 7:
						step = 5;
						break;
					default:
						step = 0;
						break;
				}
				while (true)
				{
					switch (step)
					{
						case 0:
							// While the game has ended, yields a frame and rechecks from step 0 on
							// every resume.
							if (Menus.GameEnded)
							{
								return YieldDefault(2);
							}
							game.OppTrail.time = 0f;
							// Gets the heading in degrees from the opponent's shot position toward
							// the point (0, 25.613) in the x/z plane. The ball is then placed 1.2
							// units along that heading at a height of 2.6.
							angle = Mathf.Atan2(
								 - game.WorldPosition(false, game.ShotsMadeOpp).x, 
								 - game.WorldPosition(false, game.ShotsMadeOpp).y + 25.613f) * 57.29578f;
							position = new Vector3(
								game.WorldPosition(false, game.ShotsMadeOpp).x + 
								1.2f * Mathf.Sin(angle * 0.017453292f), 2.6f, 
								game.WorldPosition(false, game.ShotsMadeOpp).y + 
								1.2f * Mathf.Cos(angle * 0.017453292f));
							// Resets the kick flags and freezes the ball: no collider, no velocity
							// and no gravity until the kick.
							game.AcceptOppKick = true;
							game.KickedOpp = false;
							game.ResultInOpp = false;
							game.BallOpp.collider.enabled = false;
							game.BallOpp.transform.position = position;
							game.BallOpp.transform.eulerAngles = new Vector3(0, 90 + 
								Mathf.Atan2(
									- game.BallOpp.transform.position.x, 
									- game.BallOpp.transform.position.z + 25.613f) * 57.29578f, 0);
							game.BallOpp.rigidbody.velocity = new Vector3(0, 0, 0);
							game.BallOpp.rigidbody.angularVelocity = new Vector3(0, 0, 0);
							game.BallOpp.rigidbody.useGravity = false;
							// Only sim games of mode 1 restart FakeShake and roll for fake boosts;
							// all other games go straight to step 3.
							if (Menus.GameMode == 1 && Menus.IsSim)
							{
								game.StopCoroutine("FakeShake");
								game.StartCoroutine("FakeShake");
								step = 1;
							}
							else
							{
								step = 3;
							}
							break;
						case 1:
							// Waits frame by frame while HoldAction is set, returning here through
							// state 3.
							if (game.HoldAction)
							{
								return YieldDefault(3);
							}
							// The first roll grants an immediate boost if the opponent can
							// reignite. The second roll with the same chance waits 0.03 to 0.1
							// seconds and then grants boost "0" in step 2, but only if the
							// opponent has not kicked yet.
							if (game.CanReigniteOpp && UnityEngine.Random.value < Menus.Tune("TuneFakeBoostChanceUsable"))
							{
								game.ReceiveBoostOpp("1");
								step = 3;
							}
							else if (UnityEngine.Random.value < Menus.Tune("TuneFakeBoostChanceUsable"))
							{
								return Yield(4, new WaitForSeconds(UnityEngine.Random.Range(0.03f, 0.1f)));
							}
							else
							{
								step = 3;
							}
							break;
						case 2:
							if (!game.KickedOpp)
							{
								game.ReceiveBoostOpp("0");
							}
							step = 3;
							break;
						case 3:
							// When the game is not single, the sequence ends here without a kick,
							// and state 1 makes later MoveNext calls return false.
							if (!game.IsSingle)
							{
								YieldDefault(1);
								return false;
							}
							step = 4;
							break;
						case 4:
							if (game.HoldAction)
							{
								return YieldDefault(5);
							}
							// Waits a random 0.2 to 0.5 seconds scaled by 1.2 minus OppDifficulty.
							// Example: a roll of 0.4 with difficulty 0.7 gives 0.4 × 0.5 = 0.2
							// seconds.
							return Yield(6, new WaitForSeconds(
								UnityEngine.Random.Range(0.2f, 0.5f) * (1.2f - game.OppDifficulty)));
						default:
							// The delay can run past the end of the game, so the game-ended state
							// is checked again before the opponent kicks.
							if (Menus.GameEnded)
							{
								return YieldDefault(7);
							}
							game.SimKickOpp();
							YieldDefault(1);
							return false;
					}
				}
			}
		}
	}

	/// <summary>
	/// s keeps the message in kh and the game in ki, and passes both to each new t enumerator.
	/// </summary>
	IEnumerator ReceiveKickOpp(string message) { return new s(message, this).GetEnumerator(); }
	[Serializable]
	internal sealed partial class s : Boo.Lang.GenericGenerator<WaitForSeconds>
	{
		internal string kh;

		internal Game ki;

		public s(string message, Game self_)
		{
			kh = message;
			ki = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator() =>
			new t(kh, ki);
		
		[Serializable]
		internal sealed partial class t : Boo.Lang.GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal float kj;

			internal float kk;

			internal Vector2 kl;

			internal float km;

			internal float kn;

			internal float ko;

			internal float kp;

			internal float kq;

			internal string kr;

			internal Game ks;

			/// <summary>
			/// t keeps the message in kr and the game in ks.
			/// </summary>
			public t(string message, Game self_)
			{
				kr = message;
				ks = self_;
			}
		}
	}
}
