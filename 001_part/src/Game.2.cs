/*
 * Handles the crew (team) screens, the online leaderboard and stamina display, the offline season
 * screens, the store and the equipment screen, all as UI work on the shared Game component.
 * CrewCheckName and CrewCheckTag each set one approval flag, and both end by calling
 * CrewCheckBadge, which reads the two flags together. Progress and purchases are read from and
 * written to the Saver store under string keys. Coroutines are started by name so a later
 * StopCoroutine with the same string can end them. Season screens turn the season's team indices
 * into country indices through SeasonTeamCountries before looking up flags and names.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class Game : MonoBehaviour {
  /// <summary>
  /// Season team index to country index, as used for Countries and Sport.Equipment[0].Items. For
  /// example, team 2 maps to 4. SeasonConvertOpponent reads entries 0–14, and SeasonReverseOpponent
  /// searches all entries.
  /// </summary>
  private static readonly int[] SeasonTeamCountries = new int[] { 38, 22, 4, 12, 3, 0, 30, 35, 13, 14, 19, 23, 36, 37, 31, 20 };

  public virtual void CrewCheckName() {
    // A lone space is wiped from the input field itself, not only ignored by the length test.
    if (CreateCrewName.text.Length == 1 && CreateCrewName.text == " ") CreateCrewName.text = string.Empty;
    Color color;
    // Names shorter than 4 characters dim the tag section and the create button. The valid branch
    // never raises the create button's alpha; only CrewCheckTag does that.
    if (CreateCrewName.text.Length < 4) {
      CrewNameApproved = false;
      CreateCrewNameError.gameObject.SetActive(true);
      color = CreateCrewTagTitle.color;
      color.a = 0.5f;
      CreateCrewTagTitle.color = color;
      color = CreateCrewTagButton.color;
      color.a = 0.2f;
      CreateCrewTagButton.color = color;
      color = CreateCrewTag.color;
      color.a = 0.2f;
      CreateCrewTag.color = color;
      color = CrewCreateButton.color;
      color.a = 0.2f;
      CrewCreateButton.color = color;
      color = CrewCreateButtonText.color;
      color.a = 0.25f;
      CrewCreateButtonText.color = color;
    } else {
      CrewNameApproved = true;
      CreateCrewNameError.gameObject.SetActive(false);
      color = CreateCrewTagTitle.color;
      color.a = 1f;
      CreateCrewTagTitle.color = color;
      color = CreateCrewTagButton.color;
      color.a = 0.5f;
      CreateCrewTagButton.color = color;
      color = CreateCrewTag.color;
      color.a = 1f;
      CreateCrewTag.color = color;
    }
    // Runs after the flag update so the motto section shows the latest name and tag state.
    CrewCheckBadge();
  }

  public virtual void CrewCheckTag() {
    // A single non-overlapping pass, so three spaces become two, not one.
    CreateCrewTag.text = CreateCrewTag.text.Replace("  ", " ");
    CreateCrewTag.text = CreateCrewTag.text.ToUpper();
    if (CreateCrewTag.text.Length == 1 && CreateCrewTag.text == " ") CreateCrewTag.text = string.Empty;
    Color color;
    // The length is tested before the cut to 3 characters below. "ABCDE" is approved and then
    // shortened to "ABC".
    if (CreateCrewTag.text.Length < 3) {
      CrewTagApproved = false;
      color = CrewCreateButton.color;
      color.a = 0.2f;
      CrewCreateButton.color = color;
      color = CrewCreateButtonText.color;
      color.a = 0.25f;
      CrewCreateButtonText.color = color;
      CreateCrewTagError.gameObject.SetActive(true);
    } else {
      color = CrewCreateButton.color;
      color.a = 0.5f;
      CrewCreateButton.color = color;
      color = CrewCreateButtonText.color;
      color.a = 1f;
      CrewCreateButtonText.color = color;
      CrewTagApproved = true;
      CreateCrewTagError.gameObject.SetActive(false);
    }
    if (CreateCrewTag.text.Length > 3) CreateCrewTag.text = CreateCrewTag.text.Substring(0, 3);
    CrewCheckBadge();
  }

  /// <summary>
  /// The motto section is fully visible only when both the name and the tag have passed their
  /// checks; otherwise it is dimmed.
  /// </summary>
  public virtual void CrewCheckBadge() {
    Color color;
    if (CrewNameApproved && CrewTagApproved) {
      color = CreateCrewMotto.color;
      color.a = 0.9f;
      CreateCrewMotto.color = color;
      color = CreateCrewMottoTitle.color;
      color.a = 1f;
      CreateCrewMottoTitle.color = color;
      color = CreateCrewMottoButton.color;
      color.a = 0.5f;
      CreateCrewMottoButton.color = color;
    } else {
      color = CreateCrewMotto.color;
      color.a = 0.2f;
      CreateCrewMotto.color = color;
      color = CreateCrewMottoTitle.color;
      color.a = 0.25f;
      CreateCrewMottoTitle.color = color;
      color = CreateCrewMottoButton.color;
      color.a = 0.2f;
      CreateCrewMottoButton.color = color;
    }
  }

  public virtual void CrewChooseIcon() {
    CrewChooseIconMenu.SetActive(true);
  }

  public virtual void CrewChooseIconSelect(int IconIndex) {
    // IconIndex picks both the badge texture from Countries and the value kept in
    // CreateCrewIconIndex for crew creation.
    CrewCreateIconBadge.texture = (Texture)Countries[IconIndex];
    CrewChooseIconMenu.SetActive(false);
    CreateCrewIconIndex = IconIndex;
  }

  public virtual void CrewChooseIconHide() {
    CrewChooseIconMenu.SetActive(false);
  }

  public virtual void ShowKickCrew() {
    CrewKickMenu.SetActive(true);
  }

  public virtual void HideKick() {
    CrewKickMenu.SetActive(false);
  }

  public virtual void CrewShowMotto() {
    // The box is cleared before the menu opens, so each motto entry starts empty.
    CrewMottoSubmitBox.text = string.Empty;
    CrewMottoMenu.SetActive(true);
    StartCoroutine_Auto(Menu.KeyboardEntry(CrewMottoSubmitBox, 40, Menu.KeyboardName));
  }

  public virtual void CrewMottoSubmit() {
    WWWForm form = new WWWForm();
    // Escaped with spaces as %20; this escaped form is both sent and hashed.
    string motto = NEscapeURL(CrewMottoSubmitBox.text);
    // The signature is built from the hashed device ID and the hashed escaped motto, combined with
    // fixed strings, and goes out in the "scra" field.
    string signature = Hash(Hash("SALT_PLACEHOLDER_1" + Settings.DeviceID + "SALT_PLACEHOLDER_2") + "SALT_PLACEHOLDER_3" + Hash(motto + "SALT_PLACEHOLDER_4"));
    form.AddField("DeviceID", Settings.DeviceID);
    form.AddField("CrewMotto", motto);
    form.AddField("CrewID", Saver.GetInt("CrewID").ToString());
    form.AddField("scra", signature);
    // The request object is not kept, so the local motto and display below update without waiting
    // for a server reply.
    new WWW("http://evbebex.com/System/" + App.SystemName + "/CrewMotto.php", form);
    CrewMottoMenu.SetActive(false);
    // The unescaped text is kept locally for display.
    YourCrew.Motto = CrewMottoSubmitBox.text;
    MyCrewShowMotto();
  }

  /// <summary>
  /// Message picks the channel. Email adds generated links, text and tweet embed the invite code
  /// plus a link, and "Share" posts only the link. Any other value does nothing.
  /// </summary>
  public virtual void CrewInvite(string Message) {
    if (Message == "Email") {
      string subject = "Join my team in " + App.Name;
      string body = "Join my team in " + App.Name + " with invite code " + Saver.Get("CrewInviteCode") + ". It's free!\n\n";
      body = body + Menus.GenerateAllLinks();
      Menus.SendEmail(subject, body);
    } else if (Message == "Text") {
      Menus.SendText("Join my team in " + App.Name + " with invite code " + Saver.Get("CrewInviteCode") + ". It's free! http://evbebex.com/" + App.EvbebexURL + "/");
    } else if (Message == "Tweet") {
      Menu.ShareTwitter("Join my team in " + App.Name + " with invite code " + Saver.Get("CrewInviteCode") + ". It's free! http://evbebex.com/" + App.EvbebexURL + "/");
    } else if (Message == "Share") {
      Menu.ShareFacebook("http://evbebex.com/" + App.EvbebexURL + "/");
    }
  }

  public virtual void ChangeNotInCrewCategory(int Cat) {
    CrewCategory = Cat;
    // Two tabs: the selected one is drawn dimmer (0.2/0.4 alpha) than the other (0.5/0.8).
    for (int tab = 0; tab < 2; tab++) {
      Color color;
      if (tab == Cat) {
        color = NotInCrewCategoryTabs[tab].color;
        color.a = 0.2f;
        NotInCrewCategoryTabs[tab].color = color;
        color = NotInCrewCategoryTabTexts[tab].color;
        color.a = 0.4f;
        NotInCrewCategoryTabTexts[tab].color = color;
      } else {
        color = NotInCrewCategoryTabs[tab].color;
        color.a = 0.5f;
        NotInCrewCategoryTabs[tab].color = color;
        color = NotInCrewCategoryTabTexts[tab].color;
        color.a = 0.8f;
        NotInCrewCategoryTabTexts[tab].color = color;
      }
    }
    if (Cat == 0) {
      CrewCreateMenu.SetActive(false);
      CrewJoinMenu.SetActive(true);
    } else {
      // The create form is reset each time its tab is chosen, before it becomes visible.
      CrewCreateReset();
      CrewCreateMenu.SetActive(true);
      CrewJoinMenu.SetActive(false);
    }
  }

  public virtual void ClearStaminaNotification() {
  }

  public virtual void SetStaminaNotification() {
  }

  /// <summary>
  /// Refreshes the stamina bar, play/buy buttons and countdown every frame until stopped by name.
  /// </summary>
  public virtual IEnumerator TickStaminaTimer() {
    while (true) {
      int now = NowSeconds();
      float stamina = RefillStamina(now);
      Rect inset = OnlineStaminaFill.pixelInset;
      // The fill width is proportional to stamina. At 0.5 stamina and a 200-pixel box, the fill is
      // 100 pixels.
      inset.width = OnlineStaminaBox.pixelInset.width * stamina;
      OnlineStaminaFill.pixelInset = inset;
      // Without enough stamina for a match, the buy button takes the place of the play button.
      bool enough = stamina + 0.001f >= Menus.Tune("TuneStaminaUseAmount");
      OnlinePlay.SetActive(enough);
      OnlineBuy.SetActive(!enough);
      OnlineBuyValue.text = Menus.Tune("TuneOnlineBuyCost").ToString();
      OnlineBuyValueShadow.text = OnlineBuyValue.text;
      if (stamina >= 1f) {
        OnlineStaminaTimer.text = Loc.L("FULL");
      } else {
        // Seconds until the next refill: StaminaTime + TuneStaminaTimer − now, floored at 0. With
        // 1000 + 600 − 1450 it gives 150, shown as "02:30".
        int left = Math.Max(0, Saver.GetInt("StaminaTime") + (int)Menus.Tune("TuneStaminaTimer") - now);
        OnlineStaminaTimer.text = (left / 60).ToString("00") + ":" + (left % 60).ToString("00");
      }
      yield return null;
    }
  }

  public virtual DateTime NowTime() {
    // The current time is the stored TheTime advanced by game time elapsed since
    // ReVerifySubtraction.
    return TheTime.AddSeconds((double)(Time.time - ReVerifySubtraction));
  }

  public virtual void CompletedRewardedVideo(int Amount) {
    // In game mode 1 while IsSim, the crew advances by 2 before the coins are added and scene 0
    // loads.
    if (Menus.GameMode == 1 && Menus.IsSim) CrewAdvance(2);
    AddCurrency(CoinsEarned);
    StartCoroutine(Menu.LoadGame(0));
  }

  public virtual void ShowBoards(List<Crew> Crews, int YourCrewRank) {
    Menu.Hid("Loading");
    // The stamina timer runs whenever the online screen is shown, fetched or cached (a match stops it).
    StopCoroutine("TickStaminaTimer");
    StartCoroutine("TickStaminaTimer");
    // The intro popup appears on the first visit. Later, the team notice appears once for players
    // with no crew and at least one finished match. Both flags are saved even when the language
    // skips the popup.
    if (!Saver.GetBoolean("SeenOnlineMenu")) {
      Saver.Set("SeenOnlineMenu", true);
      Saver.Save();
      if (Settings.Language == "English") Menu.Popup("Game Day Has Arrived", "The leaderboards show this week's top teams. Press Play to search for your first opponent!");
    } else if (!Saver.GetBoolean("SeenOnlineTeamNotice") && Saver.GetInt("CrewID") == 0 && Saver.GetInt("totalWins") + Saver.GetInt("totalLosses") > 0) {
      Saver.Set("SeenOnlineTeamNotice", true);
      Saver.Save();
      if (Settings.Language == "English") Menu.Popup2("Team Competition", "You are not currently on a team, so you will not be able to compete for weekly prizes. Join one now?", "JoinATeam");
    }
    // Board 0 is cached as the conquest board and also refreshes its remaining-time display; any
    // other value is cached as the career board.
    if (BoardToShow == 0) {
      LastConquestMessage = Crews;
      LastConquestRank = YourCrewRank;
      CrewUpdateConquestSecondsRemaining();
    } else {
      LastCareerMessage = Crews;
      LastCareerRank = YourCrewRank;
    }
    // The label arrays must hold at least Crews.Count entries.
    for (int row = 0; row < Crews.Count; row++) {
      OnlineRanks[row].text = string.Empty;
      if (Crews[row].Name != null) {
        OnlineNames[row].text = Crews[row].Name;
        OnlineScores[row].text = Crews[row].Skulls.ToString();
        // Rows 0–6 show places 1–7. For a player in a crew, rows 7–9 show the ranks around the
        // crew. With rank 25, they read 24, 25 and 26. Rows past 9 get no rank text.
        if (row < 7 || Saver.GetInt("CrewID") == 0) {
          OnlineRanks[row].text = (row + 1).ToString();
        } else if (row == 7) {
          OnlineRanks[row].text = (YourCrewRank - 1).ToString();
        } else if (row == 8) {
          OnlineRanks[row].text = YourCrewRank.ToString();
        } else if (row == 9) {
          OnlineRanks[row].text = (YourCrewRank + 1).ToString();
        }
        OnlneCountries[row].texture = (Texture)Countries[Crews[row].Icon];
      } else {
        OnlineNames[row].text = string.Empty;
        OnlineScores[row].text = string.Empty;
        OnlneCountries[row].texture = null;
      }
      // The shadow label mirrors the score, blank or not.
      OnlineScoresShadow[row].text = OnlineScores[row].text;
    }
    Menu.Hid("Play");
    OnlineMenu.SetActive(true);
  }

  public virtual int SeasonConvertOpponent(int TeamNum) {
    // The player's team shows the player's visible country. Other indices outside 0–14 fall back
    // to 20.
    if (TeamNum == Sport.Ssn_YourTeam()) return CountryVisible;
    if (TeamNum >= 0 && TeamNum < 15) return SeasonTeamCountries[TeamNum];
    return 20;
  }

  public virtual int SeasonReverseOpponent(int TeamNum) {
    // Returns −1 when the country is not in the table.
    return Array.IndexOf(SeasonTeamCountries, TeamNum);
  }

  public virtual void FixTeamNames() {
    // Names all 16 season teams from the country item names.
    for (int team = 0; team < 16; team++) {
      Sport.teamNames[team] = Sport.Equipment[0].Items[SeasonConvertOpponent(team)].Name;
    }
  }

  public virtual void ShowSeason() {
    Menu.RestartMenus();
    TickerMenu.SetActive(true);
    SeasonMatchMenu.SetActive(true);
    MainMenuBall.SetActive(false);
    if (Settings.Language != "English") SeasonMatchNameYou.fontSize = (int)(18 * Settings.Scale);
    if (!Saver.GetBoolean("SeenSeasonMenu") && Settings.Language == "English") {
      Saver.Set("SeenSeasonMenu", true);
      Menu.Popup("Season mode", "Compete in an offline league. Can you make it all the way to the championship? " + Sport.kSsnPrize.ToString() + " gold will be awarded to the winner.");
    }
    // A new season starts when none is running or the week is past the last playoff round. The
    // player gets the team matching their country, or else a random team 0–15. ShowSeason then
    // calls itself to draw the result.
    if (!Sport.Ssn_InProgress() || Sport.Ssn_CurWeek() > Sport.kSsnWeeksReg + Sport.kSsnPlfRounds) {
      if (SeasonReverseOpponent(CountryVisible) > -1) {
        Sport.Ssn_New(SeasonReverseOpponent(CountryVisible));
      } else {
        Sport.Ssn_New(UnityEngine.Random.Range(0, 16));
      }
      FixTeamNames();
      ShowSeason();
    } else {
      Sport.Ssn_Load();
      FixTeamNames();
      SetCountry(false, SeasonConvertOpponent(Sport.Ssn_CurOpponent()));
      // The ball colour follows season progress. At week 10 of 20 with 8 textures: floor(0.5 × 8)
      // − 1 = 3, clamped at 0 or more.
      int ball = (int)Mathf.Clamp(Mathf.Floor(1f * Sport.Ssn_CurWeek() / (Sport.kSsnWeeksReg + Sport.kSsnPlfRounds) * BallColorTextures.Length) - 1, 0f, 999f);
      ChooseBall(false, ball);
      // Difficulty is base + current difficulty × scale, clamped to 0–1.
      OppDifficulty = Mathf.Clamp(Menus.Tune("TuneOppDifficultyBase") + Sport.Ssn_CurDifficulty() * Menus.Tune("TuneOppDifficultyScale"), 0f, 1f);
      print(OppDifficulty);
      SeasonMatchCountryYou.texture = (Texture)Countries[CountryVisible];
      SeasonMatchCountryOpp.texture = (Texture)Countries[SeasonConvertOpponent(Sport.Ssn_CurOpponent())];
      SeasonMatchNameYou.text = Sport.Equipment[0].Items[CountryVisible].Name.ToUpper();
      SeasonMatchNameOpp.text = Sport.Equipment[0].Items[SeasonConvertOpponent(Sport.Ssn_CurOpponent())].Name.ToUpper();
      // Losses are CurWeek − wins − 1, since the current week is not yet played. At week 5 with 3
      // wins, the text shows "(3-1)".
      SeasonMatchRecordYou.text = "(" + Sport.Ssn_WinsForTeam(Sport.Ssn_YourTeam()).ToString() + "-" + (Sport.Ssn_CurWeek() - Sport.Ssn_WinsForTeam(Sport.Ssn_YourTeam()) - 1).ToString() + ")";
      SeasonMatchRecordOpp.text = "(" + Sport.Ssn_WinsForTeam(Sport.Ssn_CurOpponent()).ToString() + "-" + (Sport.Ssn_CurWeek() - Sport.Ssn_WinsForTeam(Sport.Ssn_CurOpponent()) - 1).ToString() + ")";
      // Weeks up to kSsnWeeksReg show regular-season standings; later weeks show the playoff
      // bracket.
      if (Sport.Ssn_CurWeek() <= Sport.kSsnWeeksReg) {
        Menu.Sho("SeasonR");
        SeasonRWeek.text = (Loc.L("Season") + " - " + Loc.L("Week") + " " + Sport.Ssn_CurWeek().ToString() + "/" + Sport.kSsnWeeksReg.ToString()).ToUpper();
        SeasonRPrizeAmount.text = "+" + Sport.kSsnPrize.ToString();
        SeasonRPrizeAmountShadow.text = SeasonRPrizeAmount.text;
        for (int division = 0; division < Sport.kSssnDivisions.Length; division++) {
          string teams = string.Empty;
          string records = string.Empty;
          int[] ordered = Sport.Ssn_OrderedDivision(division);
          for (int place = 0; place < Sport.kSsnTeamsPerDiv; place++) {
            if (place != 0) {
              teams = teams + "\n";
              records = records + "\n";
            }
            // The player's own team is wrapped in a green rich-text colour tag.
            if (ordered[place] == Sport.Ssn_YourTeam()) teams = teams + "<color=#00ff00>";
            teams = teams + Sport.Equipment[0].Items[SeasonConvertOpponent(ordered[place])].Name;
            if (ordered[place] == Sport.Ssn_YourTeam()) teams = teams + "</color>";
            int wins = Sport.Ssn_WinsForTeam(ordered[place]);
            // Each row uses the same losses formula as the records above.
            records = records + (wins.ToString() + "-" + (Sport.Ssn_CurWeek() - wins - 1).ToString());
          }
          SeasonRStandingsDivisions[division].text = Sport.kSssnDivisions[division];
          SeasonRStandingsTeams[division].text = teams;
          SeasonRStandingsRecords[division].text = records;
        }
      } else {
        Menu.Sho("SeasonP");
        Menu.Get("SeasonPRound").guiText.text = (Loc.L("Season") + " - " + (Sport.Ssn_CurWeek() - Sport.kSsnWeeksReg).ToString() + "/" + Sport.kSsnPlfRounds.ToString()).ToUpper();
        Menu.Get("SeasonPPrizeAmount").guiText.text = "+" + Sport.kSsnPrize.ToString();
        for (int round = 1; round < Sport.kSsnPlfRounds + 1; round++) {
          // Only rounds already reached are filled. Round r reads the names for week r +
          // kSsnWeeksReg.
          if (round <= Sport.Ssn_CurWeek() - Sport.kSsnWeeksReg) {
            Menu.Get("SeasonPNames" + round.ToString()).guiText.text = Sport.Ssn_PlayoffNames(round + Sport.kSsnWeeksReg);
          } else {
            Menu.Get("SeasonPNames" + round.ToString()).guiText.text = string.Empty;
          }
        }
      }
    }
  }

  public virtual void ShowStore() {
    MainMenuBall.SetActive(false);
    EquipmentBall.SetActive(false);
    Menu.Sho("Store");
    GUIText storeAds = Menu.Get("StoreAds").guiText;
    storeAds.text = Loc.L("RemoveAds").ToUpper();
    if (Settings.Language != "English") {
      StoreDoublerTitle.fontSize = (int)(12 * Settings.Scale);
      StoreConsecutiveTitle.fontSize = (int)(13 * Settings.Scale);
    }
    Color color;
    // Owning Doubler or ProPack dims that item, hides its price and hides the remove-ads label.
    if (Saver.GetBoolean("Doubler")) {
      color = StoreDoubler.color;
      color.a = 0.2f;
      StoreDoubler.color = color;
      color = StoreDoublerText.material.color;
      color.a = 0.2f;
      StoreDoublerText.material.color = color;
      StorePriceDoubler.enabled = false;
      storeAds.enabled = false;
    }
    if (Saver.GetBoolean("ProPack")) {
      color = StoreProPack.color;
      color.a = 0.2f;
      StoreProPack.color = color;
      StorePriceProPack.enabled = false;
      storeAds.enabled = false;
    }
    string payouts = string.Empty;
    int logins = Saver.GetInt("ConsecutiveLogins");
    // Prizes are revealed for as many days as ConsecutiveLogins. With 2 logins the first two
    // amounts and icons show, and the rest read "+??". Lines are newline-separated with no
    // trailing newline.
    for (int day = 0; day < LoginPrizes.Length; day++) {
      if (day < logins) {
        payouts = payouts + ("+" + LoginPrizes[day].ToString());
        StorePrizeIcons[day].enabled = true;
      } else {
        payouts = payouts + "+??";
        StorePrizeIcons[day].enabled = false;
      }
      if (day != LoginPrizes.Length - 1) payouts = payouts + "\n";
    }
    StorePrizePayouts.text = payouts;
    StorePrice0.text = Menu.PurchasableItemCost("gold0");
    StorePrice1.text = Menu.PurchasableItemCost("gold1");
    StorePrice2.text = Menu.PurchasableItemCost("gold2");
    StorePrice3.text = Menu.PurchasableItemCost("gold3");
    StorePrice4.text = Menu.PurchasableItemCost("gold4");
    StorePriceDoubler.text = Menu.PurchasableItemCost("doubler");
    StorePriceProPack.text = Menu.PurchasableItemCost("propack");
    StorePriceBoosts.text = Menu.PurchasableItemCost("boosts");
  }

  public static string NEscapeURL(string str) {
    str = WWW.EscapeURL(str);
    return str.Replace("+", "%20");
  }

  public static string NUnEscapeURL(string str) {
    // This reverses NEscapeURL: %20 goes back to '+', which the unescape then reads as a space.
    str = str.Replace("%20", "+");
    return WWW.UnEscapeURL(str);
  }

  public virtual void ShowEquipment() {
    Menu.Hid("Main");
    Menu.Sho("Equipment");
    MainMenuBall.SetActive(false);
    Vector3 position = EquipmentBall.transform.localPosition;
    // The ball's offset scales with Settings.Scale so it keeps its place at every screen scale.
    position.x = 117 * Settings.Scale;
    EquipmentBall.transform.localPosition = position;
    position = EquipmentBall.transform.localPosition;
    position.y = -4 * Settings.Scale;
    EquipmentBall.transform.localPosition = position;
    EquipmentBall.SetActive(true);
    // The shown item is the one last viewed for the current equipment kind.
    int item = ItemVisible[EquipmentKind];
    ChooseBall(true, item);
    int unlockKind = 0;
    for (int stat = 0; stat < Sport.Equipment[EquipmentKind].StatNames.Length; stat++) {
      float value = EquipmentStatsCalculate(EquipmentKind, item, stat);
      // Stats are shown as the value × 1000, rounded. A value of 0.42 shows "420", and its bar is
      // about 71 pixels wide at scale 1.
      EquipmentStatValues[stat].text = Mathf.Round(value * 1000).ToString();
      Rect inset = EquipmentFills[stat].pixelInset;
      inset.width = 169 * Settings.Scale * value;
      EquipmentFills[stat].pixelInset = inset;
    }
    // Any earlier flash is stopped first, so at most one runs before a new one starts for a locked
    // item.
    StopCoroutine("FlashUnlockIcon");
    // Unlock checks here use kind 0, for both the shown item and every button below.
    if (HasUnlocked(unlockKind, item)) {
      EquipmentUnlockMenu.SetActive(false);
      // Viewing an unlocked item also equips it.
      SetEquipment(EquipmentKind, ItemVisible[EquipmentKind]);
    } else {
      EquipmentUnlockMenu.SetActive(true);
      EquipmentUnlockCost.text = "-" + EquipmentCosts[item].ToString();
      EquipmentUnlockCostShadow.text = EquipmentUnlockCost.text;
      StartCoroutine("FlashUnlockIcon", item);
    }
    // ProPack owners see slot 4's header and button 10 relabelled as diamond.
    if (Saver.GetBoolean("ProPack")) {
      EquipmentHeaderTexts[4].text = "DIAMOND";
      EquipmentButtons[10].texture = (Texture)Resources.Load("EquipmentButtonDiamond" + Settings.Suffix);
    }
    int current = Saver.GetInt("CurrentEquipment0");
    for (int button = 0; button < EquipmentButtons.Length; button++) {
      if (HasUnlocked(unlockKind, button)) {
        EquipmentUnlockBadges[button].gameObject.SetActive(false);
      } else {
        EquipmentUnlockBadges[button].gameObject.SetActive(true);
        EquipmentUnlockBadges[button].color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
      }
      // The check mark goes on the button whose index equals the saved CurrentEquipment0.
      if (button == current) {
        EquipmentChecks[button].gameObject.SetActive(true);
      } else {
        EquipmentChecks[button].gameObject.SetActive(false);
      }
    }
  }

  public virtual IEnumerator FlashUnlockIcon(int Item) {
    float Val = 0f;
    while (true) {
      // The grey level swings as 0.5 ± 0.35, between 0.15 and 0.85. At 10 radians per second it
      // repeats about every 0.63 seconds, until stopped by name.
      Val += Time.deltaTime * 10f;
      float Usable = Mathf.Sin(Val) * 0.35f;
      EquipmentUnlockIcon.color = new Color(0.5f + Usable, 0.5f + Usable, 0.5f + Usable, 0.5f);
      // The locked item's badge copies the icon's colour, so both pulse together.
      EquipmentUnlockBadges[Item].color = EquipmentUnlockIcon.color;
      yield return null;
    }
  }
}
