/*
 * Turns the server's crew replies into Crew objects, saves the player's own crew, and fills the
 * crew screens from them. Records are '|'-separated fields and lists are '~'-separated records.
 * ParseCrewRecord reads the nine shared fields, ParseYourCrew adds the invite code, admin flag and
 * members, and ParseUnfilled builds the joinable list. InCrew and ListJoinableCrews read what was
 * parsed, and the error helpers send the player back to the main menu with a popup. The
 * recorded-opponent setup for online matches and the stamina refill by unix seconds live here too.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

// Crews and the online boards. The server's reply formats are written at the top of stubs/Server/Program.cs.
public partial class Game : MonoBehaviour {
	/// <summary>
	/// A search is allowed once the typed code reaches this many characters.
	/// </summary>
	const int CrewInviteCodeLength = 6;

	/// <summary>
	/// Returns the MD5 digest of the UTF-8 text as 32 lowercase hex characters with no dashes.
	/// </summary>
	public virtual string Hash(string Text) {
		byte[] digest = MD5.Create().ComputeHash(Encoding.UTF8.GetBytes(Text));
		return BitConverter.ToString(digest).Replace("-", string.Empty).ToLower();
	}

	Crew ParseCrewRecord(string[] Fields) {
		Crew crew = new Crew();
		// A lone "0" record means no crew and yields an empty Crew with ID 0; ParseYourCrew
		// rejects it, while ParseUnfilled keeps it.
		if (Fields.Length == 1 && Fields[0] == "0") return crew;
		// Fields are 0 ID, 1 name, 2 tag, 3 icon, 4 skulls, 5 trophies, 6 admin name, 7 member
		// count and 8 motto; one unparsable number rejects the whole record with null.
		if (Fields.Length < 9) return null;
		if (!int.TryParse(Fields[0], out crew.ID) || !int.TryParse(Fields[3], out crew.Icon) || !int.TryParse(Fields[4], out crew.Skulls)
			|| !int.TryParse(Fields[5], out crew.Trophies) || !int.TryParse(Fields[7], out crew.MemberCount)) return null;
		// The icon indexes Countries, so an out-of-range icon is refused here rather than failing
		// later in InCrew or ListJoinableCrews.
		if (crew.Icon < 0 || (Countries != null && crew.Icon >= Countries.Length)) return null;
		crew.Name = NUnEscapeURL(Fields[1]);
		crew.Tag = NUnEscapeURL(Fields[2]);
		crew.AdminName = NUnEscapeURL(Fields[6]);
		crew.Motto = NUnEscapeURL(Fields[8]);
		return crew;
	}

	public virtual bool ParseYourCrew(string Text) {
		// The first record is your crew, and each later record is one member.
		string[] records = Text.Split('~');
		string[] fields = records[0].Split('|');
		// Your crew's record has twelve fields: the nine shared ones plus 9 invite code and 11
		// admin flag; field 10 is not read.
		if (fields.Length != 12) return false;
		Crew crew = ParseCrewRecord(fields);
		if (crew == null || crew.ID <= 0) return false;
		crew.InviteCode = fields[9];
		crew.YouAreAdmin = fields[11] == "1";
		for (int i = 1; i < records.Length; i++) {
			string[] member = records[i].Split('|');
			CrewMember m = new CrewMember();
			// Member records are ID|name|trophies|skulls. One bad member fails the whole reply and
			// leaves YourCrew and the saved crew as they were.
			if (member.Length != 4 || !int.TryParse(member[0], out m.ID) || !int.TryParse(member[2], out m.Trophies) || !int.TryParse(member[3], out m.Skulls)) return false;
			m.Name = NUnEscapeURL(member[1]);
			crew.Members.Add(m);
		}
		// The crew is stored and mirrored into the saved keys only after every record has parsed.
		YourCrew = crew;
		CrewMembers = crew.Members.Count;
		Saver.Set("CrewID", crew.ID);
		Saver.Set("TeamName", crew.Name);
		Saver.Set("CrewTag", crew.Tag);
		Saver.Set("CrewInviteCode", crew.InviteCode);
		Saver.Set("CrewMembers", CrewMembers);
		Saver.Save();
		return true;
	}

	public virtual bool ParseUnfilled(string Text) {
		List<Crew> crews = new List<Crew>();
		// An empty reply is a valid empty list. Any record that is neither nine fields nor "0"
		// rejects the whole reply without touching ParsedUnfilledCrew.
		if (Text != string.Empty) {
			foreach (string record in Text.Split('~')) {
				string[] fields = record.Split('|');
				Crew crew = fields.Length == 9 || record == "0" ? ParseCrewRecord(fields) : null;
				if (crew == null) return false;
				crews.Add(crew);
			}
		}
		ParsedUnfilledCrew = crews;
		return true;
	}

	/// <summary>
	/// InIt picks the in-crew screens or the join screen; either way the main menu, its ball, the
	/// equipment ball and the ticker are hidden.
	/// </summary>
	void ShowCrewMenu(bool InIt) {
		Menu.Hid("Loading");
		CrewOutMenu.SetActive(!InIt);
		CrewInMenu.SetActive(InIt);
		MyCrewMenu.SetActive(InIt);
		MainMenu.SetActive(false);
		MainMenuBall.SetActive(false);
		EquipmentBall.SetActive(false);
		TickerMenu.SetActive(false);
	}

	/// <summary>
	/// Color is a struct, so it is copied, changed and assigned back.
	/// </summary>
	static void SetAlpha(GUITexture Target, float Alpha) {
		Color color = Target.color;
		color.a = Alpha;
		Target.color = color;
	}

	public virtual void InCrew() {
		ShowCrewMenu(true);
		CrewKickMenu.SetActive(false);
		CrewMottoMenu.SetActive(false);
		MyCrewName.text = "(" + YourCrew.Tag + ") " + YourCrew.Name;
		MyCrewInviteCodeValue.text = YourCrew.InviteCode;
		// ParseCrewRecord has already refused icons outside Countries when Countries was set.
		MyCrewIcon.texture = (Texture)Countries[YourCrew.Icon];
		MyCrewTrophies.text = YourCrew.Trophies.ToString();
		MyCrewTrophiesShadow.text = MyCrewTrophies.text;
		MyCrewSkulls.text = YourCrew.Skulls.ToString();
		MyCrewSkullsShadow.text = MyCrewSkulls.text;
		MyCrewShowMotto();
		// Only the admin may kick or change the motto.
		SetAlpha(MyCrewKickButton, YourCrew.YouAreAdmin ? 0.5f : 0.2f);
		SetAlpha(MyCrewMottoButton, YourCrew.YouAreAdmin ? 0.5f : 0.2f);
		// Kick button i acts on member i's ID through CrewKickIDs.
		CrewKickIDs = new int[YourCrew.Members.Count];
		for (int i = 0; i < CrewKickIDs.Length; i++) CrewKickIDs[i] = YourCrew.Members[i].ID;
		// Rows past the member count are blanked, so a smaller crew leaves no stale names behind.
		for (int i = 0; i < MyCrewMembersNames.Length; i++) {
			bool used = i < YourCrew.Members.Count;
			MyCrewMembersNames[i].text = used ? YourCrew.Members[i].Name : string.Empty;
			MyCrewMembersTrophies[i].text = used ? YourCrew.Members[i].Trophies.ToString() : string.Empty;
			MyCrewMembersSkulls[i].text = used ? YourCrew.Members[i].Skulls.ToString() : string.Empty;
		}
		for (int i = 0; i < CrewKickButtons.Length; i++) {
			CrewKickButtons[i].gameObject.SetActive(i < YourCrew.Members.Count);
			CrewKickButtonTexts[i].text = i < YourCrew.Members.Count ? YourCrew.Members[i].Name : string.Empty;
		}
	}

	public virtual void ListJoinableCrews(List<Crew> Crews, bool Searched) {
		ListedCrews = Crews;
		// A search result replaces only ListedCrews; UnfilledCrews keeps the last plain list so
		// SearchCrewCancel can show it again.
		if (!Searched) UnfilledCrews = Crews;
		ViewingSearchResults = Searched;
		ShowCrewMenu(false);
		ChangeNotInCrewCategory(0);
		for (int row = 0; row < JoinCrewRows.Length; row++) {
			bool used = row < Crews.Count;
			JoinCrewRows[row].SetActive(used);
			Menu.Get("CrewJoinBox" + row).SetActive(used);
			JoinCrewTops[row].text = used ? "(" + Crews[row].Tag + ")" : string.Empty;
			JoinCrewNames[row].text = used ? Crews[row].Name : string.Empty;
			// Shows how full the crew is, for example 7/10 when CrewMembersLimit is 10.
			JoinCrewMembers[row].text = used ? Crews[row].MemberCount + "/" + CrewMembersLimit : string.Empty;
			JoinCrewTrophies[row].text = used ? Crews[row].Trophies.ToString() : string.Empty;
			JoinCrewShadowTrophies[row].text = JoinCrewTrophies[row].text;
			JoinCrewSkulls[row].text = used ? Crews[row].Skulls.ToString() : string.Empty;
			JoinCrewShadowSkulls[row].text = JoinCrewSkulls[row].text;
			// Unused rows keep their old icon but are hidden along with the row.
			if (used) JoinCrewIcons[row].texture = (Texture)Countries[Crews[row].Icon];
		}
	}

	void CrewErrorReturn(string Message) {
		// The next visit asks the server again instead of showing the cached screen.
		TimeSinceLastCrewButton = 60;
		LastConquestBoardUpdate = 60;
		LastCareerBoardUpdate = 60;
		Menu.Hid("Loading");
		ReturnToMain();
		Menu.Popup(Loc.L("Error"), Message);
	}

	public virtual void CrewFormatError(string Code) {
		CrewErrorReturn(Loc.L("errorFormat") + " (" + Code + ")");
	}

	public virtual void CrewConnectionError() {
		CrewErrorReturn(Loc.L("errorServer"));
	}

	public virtual void CrewAdvance(int Amount) {
		Saver.Set("Skulls", Saver.GetInt("Skulls") + Amount);
		Saver.Set("Trophies", Saver.GetInt("Trophies") + Amount);
		Saver.Save();
		StartCoroutine(GetACaccount(Amount));
	}

	public virtual void CrewUpdateConquestSecondsRemaining() {
		// A negative count shows as zero; 90061 seconds reads 1d 01:01:01.
		int seconds = Math.Max(ConquestSecondsRemaining, 0);
		OnlineWeek.text = Loc.L("Ends in") + " " + (seconds / 86400) + "d " + (seconds % 86400 / 3600).ToString("00") + ":" + (seconds % 3600 / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
	}

	public virtual void MyCrewShowMotto() {
		MyCrewDescription.text = YourCrew.Motto;
	}

	public virtual void CrewLeaveButtonEvent() {
		Menu.Popup2(Loc.L("Leave Team"), Loc.L("LeaveTeamEx"), "CrewLeaveConfirm");
	}

	public virtual void CrewCheckSearchCode() {
		// Both buttons brighten together once the code is long enough, and dim again when it is
		// shorter.
		float alpha = CrewSearchInput.text.Length >= CrewInviteCodeLength ? 0.5f : 0.2f;
		SetAlpha(CrewSearchButton, alpha);
		SetAlpha(CrewSearchCancelButton, alpha);
	}

	public virtual void SearchCrewCancel() {
		// Cancelling hides both buttons, restores the prompt text and shows the cached unfilled
		// list again.
		SetAlpha(CrewSearchButton, 0);
		SetAlpha(CrewSearchCancelButton, 0);
		CrewSearchInput.text = Loc.L("Invite Code").ToUpper();
		ListJoinableCrews(UnfilledCrews, false);
	}

	public virtual void CrewCreateReset() {
		CreateCrewName.text = string.Empty;
		CreateCrewTag.text = string.Empty;
		CreateCrewMotto.text = string.Empty;
		CreateCrewPrivacy.enabled = false;
		// A new crew's icon defaults to the player's current country.
		CreateCrewIconIndex = CountryVisible;
		CrewCreateIconBadge.texture = (Texture)Countries[CreateCrewIconIndex];
		SetAlpha(CreateCrewIcon, 0.5f);
		CreateCrewNameError.text = Loc.L("CrewNameShort");
		CreateCrewTagError.text = Loc.L("CrewTagShort");
		CrewTagApproved = false;
		// The name check runs first, then both error texts are hidden, so a fresh form shows no
		// error until it is edited.
		CrewCheckName();
		CreateCrewNameError.gameObject.SetActive(false);
		CreateCrewTagError.gameObject.SetActive(false);
	}

	// A recorded player from the server's SimFind (see Menus.FindMatch) becomes the opponent of an online match.
	public virtual bool SimOpponent(string Text, int Mode) {
		string[] fields = Text.Split('|');
		int country, level;
		// Six fields: name, country, level, crew name, crew tag and the recorded plays. The
		// country must index Countries.
		if (fields.Length != 6 || !int.TryParse(fields[1], out country) || !int.TryParse(fields[2], out level) || country < 0 || country >= Countries.Length) return false;
		SetNames(Menus.PlayerName + "," + NUnEscapeURL(fields[0]));
		OpponentCountry = country;
		OpponentLevel = level;
		OpponentCrewName = NUnEscapeURL(fields[3]);
		OpponentCrewTag = NUnEscapeURL(fields[4]);
		// The plays are kept exactly as they arrived, without unescaping.
		Menus.MatchActionOpp = fields[5];
		// IsSim marks the match as recorded, so GameCenterSend stays silent.
		Menus.IsSim = true;
		StartCoroutine(TipoffVersus(Mode));
		return true;
	}

	// Applies the refills due by Now (unix seconds of server time) to the saved "Stamina" and returns it: one
	// TuneStaminaUseAmount every TuneStaminaTimer seconds since "StaminaTime" (set when a full bar is spent).
	public virtual float RefillStamina(int Now) {
		// A missing stamina value counts as a full bar (1).
		float stamina = PlayerPrefs.GetFloat("Stamina", 1f);
		// A zero or negative clock, or a full bar, needs no refill.
		if (Now <= 0 || stamina >= 1f) return stamina;
		int since = Saver.GetInt("StaminaTime");
		// With no saved start, or a start later than Now, the timer restarts at Now with no
		// refills.
		if (since <= 0 || Now < since) since = Now;
		int period = Math.Max(1, (int)Menus.Tune("TuneStaminaTimer"));
		// Example: period 600, since 1000 and Now 2300 give 2 refills; StaminaTime moves to 2200,
		// so the leftover 100 seconds still count toward the next refill.
		int refills = (Now - since) / period;
		// This also saves when only the start moved, so a restarted timer persists.
		if (refills > 0 || since != Saver.GetInt("StaminaTime")) {
			// The result is rounded to three decimals and capped at 1.
			stamina = Math.Min(1f, Mathf.Round((stamina + refills * Menus.Tune("TuneStaminaUseAmount")) * 1000) / 1000);
			Saver.Set("Stamina", stamina);
			Saver.Set("StaminaTime", since + refills * period);
			Saver.Save();
		}
		return stamina;
	}

	public virtual int NowSeconds() {
		// Seconds since 1970 by NowTime, floored at zero.
		return (int)Math.Max(0, (NowTime() - new DateTime(1970, 1, 1)).TotalSeconds);
	}
}
