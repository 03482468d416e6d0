using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text.RegularExpressions;

public partial class Game : MonoBehaviour {
	/// <summary>
	/// Each call builds a new ch and a fresh enumerator, so every run sends its own request; the
	/// Game instance is handed down so the enumerator can reach its fields.
	/// </summary>
	IEnumerator CrewUnfilled() { return new ch(this).GetEnumerator(); }
	internal sealed partial class ch : Boo.Lang.GenericGenerator<WWW> {
		internal sealed partial class ci : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator {
			/// <summary>
			/// Runs in two steps: state 0 sends a GET request with no form, and state 2 handles the
			/// reply once the request has finished.
			/// </summary>
			public override bool MoveNext() {
				switch (_state) {
				case 0:
					// Every URL in this file is the same base path plus App.SystemName plus the
					// endpoint's file name.
					xh = new WWW(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("http://studio.example/System/", App.SystemName), "/CrewUnfilled.php"));
					return Yield(2, xh);
				case 2:
					// An empty error string means the transfer succeeded; otherwise nothing is
					// parsed and CrewConnectionError is shown.
					if (string.IsNullOrEmpty(xh.error)) {
						print((object)Boo.Lang.Runtime.RuntimeServices.op_Addition("CrewUnfilled(): ", xh.text));
						// ParseUnfilled returns false for text it cannot read, and otherwise fills
						// ParsedUnfilledCrew, which ListJoinableCrews reads at the end of this
						// branch.
						if (xo.ParseUnfilled(xh.text)) {
							// Color is a struct, so each alpha change is made on a stored copy and
							// then assigned back; both buttons end with alpha 0.
							xi = 0;
							xj = xo.CrewSearchButton.color;
							xj.a = xi;
							xo.CrewSearchButton.color = xj;
							xk = 0;
							xl = xo.CrewSearchCancelButton.color;
							xl.a = xk;
							xo.CrewSearchCancelButton.color = xl;
							// The input field is reset to the upper-cased localized prompt, and
							// its material alpha is set to 0.9.
							xo.CrewSearchInput.text = Loc.L("Invite Code").ToString().ToUpper();
							xm = 0.9f;
							xn = xo.CrewSearchInput.material.color;
							xn.a = xm;
							xo.CrewSearchInput.material.color = xn;
							xo.ListJoinableCrews(xo.ParsedUnfilledCrew, false);
						} else xo.CrewFormatError("0");
					} else xo.CrewConnectionError();
					// YieldDefault(1) moves to state 1, which no case handles, so any later
					// MoveNext returns false and the coroutine ends.
					YieldDefault(1);
					return false;
				}
				return false;
			}
		}
	}
	/// <summary>
	/// Posts whatever is currently in CrewSearchInput as the invite code.
	/// </summary>
	IEnumerator SearchCrew() { return new cj(this).GetEnumerator(); }
	[System.Serializable]
	internal sealed partial class ch : Boo.Lang.GenericGenerator<WWW> {
		internal Game game;
		public ch(Game self_) => game = self_;
		public override IEnumerator<WWW> GetEnumerator() => new ci(game);
		[System.Serializable]
		internal sealed partial class ci : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator {
			/// <summary>
			/// The enumerator's fields keep the request and the colour copies alive between state 0
			/// and state 2.
			/// </summary>
			internal WWW xh;
			internal float xi;
			internal Color xj;
			internal float xk;
			internal Color xl;
			internal float xm;
			internal Color xn;
			internal Game xo;
			public ci(Game self_) => xo = self_;
		}
	}
	[System.Serializable]
	internal sealed class cj : Boo.Lang.GenericGenerator<WWW> {
		internal Game game;
		public cj(Game self_) => game = self_;
		public override IEnumerator<WWW> GetEnumerator() => new ck(game);
		[System.Serializable]
		internal sealed class ck : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator {
			internal string inviteCode;
			internal WWWForm form;
			internal WWW www;
			internal float searchAlpha;
			internal Color searchColor;
			internal float noCodeAlpha;
			internal Color noCodeColor;
			internal float foundAlpha;
			internal Color foundColor;
			internal Game game;
			public ck(Game self_) => game = self_;
			public override bool MoveNext() {
				switch (_state) {
				case 0:
					Menu.LoadingDark(Loc.L("LOADING"));
					game.CrewOutMenu.SetActive(false);
					searchAlpha = 0;
					searchColor = game.CrewSearchButton.color;
					searchColor.a = searchAlpha;
					game.CrewSearchButton.color = searchColor;
					// The field starts with the upper-cased prompt text set by CrewUnfilled, so
					// that text is what gets sent if nothing was typed.
					inviteCode = game.CrewSearchInput.text;
					print((object)Boo.Lang.Runtime.RuntimeServices.op_Addition("SearchCrew(): ", inviteCode));
					form = new WWWForm();
					form.AddField("InviteCode", inviteCode);
					www = new WWW(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("http://studio.example/System/", App.SystemName), "/CrewSearch.php"), form);
					return Yield(2, www);
				case 2:
					// A reply of exactly "0" means no crew matched the code: a popup is shown and
					// the list falls back to game.UnfilledCrews.
					if (string.IsNullOrEmpty(www.error)) if (www.text == "0") {
						Menu.Popup(Loc.L("Error"), Loc.L("NoCode"));
						noCodeAlpha = 0;
						noCodeColor = game.CrewSearchButton.color;
						noCodeColor.a = noCodeAlpha;
						game.CrewSearchButton.color = noCodeColor;
						game.ListJoinableCrews(game.UnfilledCrews, false);
					} else if (game.ParseUnfilled(www.text)) {
						foundAlpha = 0;
						foundColor = game.CrewSearchButton.color;
						foundColor.a = foundAlpha;
						game.CrewSearchButton.color = foundColor;
						game.ListJoinableCrews(game.ParsedUnfilledCrew, true);
					} else game.CrewFormatError("2"); else game.CrewConnectionError();
					// The loading overlay is hidden on every path, whether the request succeeded
					// or failed.
					Menu.Hid("Loading");
					YieldDefault(1);
					return false;
				}
				return false;
			}
		}
	}
	/// <summary>
	/// Index selects an entry of ListedCrews, so it must lie within that list when the coroutine
	/// first runs.
	/// </summary>
	IEnumerator JoinCrew(int Index) { return new cl(Index, this).GetEnumerator(); }
	[System.Serializable]
	internal sealed class cl : Boo.Lang.GenericGenerator<WWW> {
		internal int index;
		internal Game game;
		public cl(int Index, Game self_) {
			index = Index;
			game = self_;
		}
		public override IEnumerator<WWW> GetEnumerator() => new cm(index, game);
		[System.Serializable]
		internal sealed class cm : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator {
			internal string crewId;
			internal string playerName;
			internal string inviteCode;
			internal WWWForm form;
			internal WWW www;
			internal int index;
			internal Game game;
			public cm(int Index, Game self_) {
				index = Index;
				game = self_;
			}
			public override bool MoveNext() {
				switch (_state) {
				case 0:
					game.CrewOutMenu.SetActive(false);
					Menu.LoadingDark(Loc.L("LOADING"));
					crewId = game.ListedCrews[index].ID.ToString();
					// The player name passes through NEscapeURL before it goes into the form, as
					// the other free-text fields in this file do.
					playerName = Game.NEscapeURL(Menus.PlayerName);
					inviteCode = game.CrewSearchInput.text;
					print((object)Boo.Lang.Runtime.RuntimeServices.op_Addition("JoinCrew(): ", crewId));
					form = new WWWForm();
					form.AddField("DeviceID", Settings.DeviceID);
					form.AddField("PlayerName", playerName);
					form.AddField("CrewID", crewId);
					form.AddField("InviteCode", inviteCode);
					www = new WWW(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("http://studio.example/System/", App.SystemName), "/CrewJoin.php"), form);
					return Yield(2, www);
				case 2:
					if (string.IsNullOrEmpty(www.error)) {
						print((object)www.text);
						// Reply codes: "-1" gives format error "3", "-2" means the team is full,
						// and "-3" means it is private; any other text is parsed as the player's
						// crew and, if it parses, leads to InCrew.
						if (www.text == "-1") game.CrewFormatError("3"); else if (www.text == "-2") {
							// On the full and private paths the overlay is hidden before
							// ReturnToMain and the popup run; the shared Hid at the end runs again
							// afterwards.
							Menu.Hid("Loading");
							game.ReturnToMain();
							Menu.Popup(Loc.L("Error"), "This team is full");
						} else if (www.text == "-3") {
							Menu.Hid("Loading");
							game.ReturnToMain();
							Menu.Popup(Loc.L("Error"), "This team is private");
						} else if (game.ParseYourCrew(www.text)) game.InCrew(); else game.CrewFormatError("4");
					} else game.CrewConnectionError();
					Menu.Hid("Loading");
					YieldDefault(1);
					return false;
				}
				return false;
			}
		}
	}
	IEnumerator CrewCreate() { return new cn(this).GetEnumerator(); }
	[System.Serializable]
	internal sealed class cn : Boo.Lang.GenericGenerator<WWW> {
		internal Game game;
		public cn(Game self_) => game = self_;
		public override IEnumerator<WWW> GetEnumerator() => new co(game);
		[System.Serializable]
		internal sealed class co : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator {
			internal string playerName;
			internal int privacy;
			internal WWWForm form;
			internal WWW www;
			internal Game game;
			public co(Game self_) => game = self_;
			public override bool MoveNext() {
				switch (_state) {
				case 0:
					// NeedToSubtractCost is set before the request goes out, on every attempt.
					game.NeedToSubtractCost = true;
					game.CrewOutMenu.SetActive(false);
					Menu.LoadingDark(Loc.L("LOADING"));
					playerName = Game.NEscapeURL(Menus.PlayerName);
					privacy = 0;
					// Privacy is sent as "1" when the CreateCrewPrivacy component is enabled and
					// as "0" otherwise.
					if (((Behaviour)game.CreateCrewPrivacy).enabled) privacy = 1;
					form = new WWWForm();
					form.AddField("DeviceID", Settings.DeviceID);
					form.AddField("PlayerName", playerName);
					// Name, tag and motto are escaped with NEscapeURL; the icon index is sent as a
					// decimal string.
					form.AddField("CrewName", Game.NEscapeURL(game.CreateCrewName.text));
					form.AddField("CrewTag", Game.NEscapeURL(game.CreateCrewTag.text));
					form.AddField("CrewIcon", game.CreateCrewIconIndex.ToString());
					form.AddField("CrewMotto", Game.NEscapeURL(game.CreateCrewMotto.text));
					form.AddField("CrewPrivacy", privacy.ToString());
					www = new WWW(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("http://studio.example/System/", App.SystemName), "/CrewCreate.php"), form);
					return Yield(2, www);
				case 2:
					// A successful reply must parse as the player's crew; otherwise format code
					// "5" is shown.
					if (string.IsNullOrEmpty(www.error)) if (game.ParseYourCrew(www.text)) game.InCrew(); else game.CrewFormatError("5"); else game.CrewConnectionError();
					Menu.Hid("Loading");
					YieldDefault(1);
					return false;
				}
				return false;
			}
		}
	}
	IEnumerator CrewLeave() { return new cp(this).GetEnumerator(); }
	[System.Serializable]
	internal sealed class cp : Boo.Lang.GenericGenerator<WWW> {
		internal Game game;
		public cp(Game self_) => game = self_;
		public override IEnumerator<WWW> GetEnumerator() => new cq(game);
		[System.Serializable]
		internal sealed class cq : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator {
			internal WWWForm form;
			internal string check;
			internal WWW www;
			internal Game game;
			public cq(Game self_) => game = self_;
			public override bool MoveNext() {
				switch (_state) {
				case 0:
					print((object)"CrewLeave()");
					Menu.LoadingDark(Loc.L("LOADING"));
					game.CrewInMenu.SetActive(false);
					form = new WWWForm();
					form.AddField("DeviceID", Settings.DeviceID);
					// The check value is Hash of DeviceID joined to a fixed string; it is posted
					// as "scra" next to the DeviceID.
					check = game.Hash(Boo.Lang.Runtime.RuntimeServices.op_Addition(Settings.DeviceID, "LEAVE_SALT_PLACEHOLDER"));
					form.AddField("scra", check);
					www = new WWW(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("http://studio.example/System/", App.SystemName), "/CrewLeave.php"), form);
					return Yield(2, www);
				case 2:
					if (string.IsNullOrEmpty(www.error)) {
						// On any reply without a transport error, the local crew state (Skulls,
						// CrewID, CrewMembers) is zeroed and saved; the reply text is not
						// inspected.
						Saver.Set("Skulls", 0);
						Saver.Set("CrewID", 0);
						Saver.Set("CrewMembers", 0);
						game.CrewMembers = 0;
						game.TimeSinceLastCrewButton = 60;
						Saver.Save();
						// CheckCrew starts only after Saver.Save, so it sees the cleared CrewID.
						game.StartCoroutine_Auto(game.CheckCrew());
					} else game.CrewConnectionError();
					YieldDefault(1);
					return false;
				}
				return false;
			}
		}
	}
	IEnumerator CrewKick(int Index) { return new cr(Index, this).GetEnumerator(); }
	[System.Serializable]
	internal sealed class cr : Boo.Lang.GenericGenerator<WWW> {
		internal int index;
		internal Game game;
		public cr(int Index, Game self_) {
			index = Index;
			game = self_;
		}
		public override IEnumerator<WWW> GetEnumerator() => new cs(index, game);
		[System.Serializable]
		internal sealed class cs : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator {
			internal WWWForm form;
			internal string check;
			internal WWW www;
			internal int index;
			internal Game game;
			public cs(int Index, Game self_) {
				index = Index;
				game = self_;
			}
			public override bool MoveNext() {
				switch (_state) {
				case 0:
					// Index must be valid in both CrewKickIDs and YourCrew.Members, since both are
					// read with it.
					print((object)Boo.Lang.Runtime.RuntimeServices.op_Addition("KickCrew: ", (object)index));
					Menu.LoadingExit(Loc.L("LOADING"));
					form = new WWWForm();
					form.AddField("DeviceID", Settings.DeviceID);
					form.AddField("KickNum", game.CrewKickIDs[index]);
					form.AddField("CrewID", Saver.GetInt("CrewID"));
					form.AddField("MemberToKick", Game.NEscapeURL(game.YourCrew.Members[index].Name));
					// The check is Hash(Hash(DeviceID + first string + CrewID) + second string +
					// Hash(third string + (kick id + 3002))); for example, a kick id of 5
					// contributes 3007 to the innermost part.
					check = game.Hash(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(game.Hash(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Settings.DeviceID, "KICK_SALT_PLACEHOLDER_1"), (object)Saver.GetInt("CrewID"))), "KICK_SALT_PLACEHOLDER_2"), game.Hash(Boo.Lang.Runtime.RuntimeServices.op_Addition("KICK_SALT_PLACEHOLDER_3", (object)(game.CrewKickIDs[index] + 3002)))));
					form.AddField("scra", check);
					www = new WWW(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("http://studio.example/System/", App.SystemName), "/CrewKick.php"), form);
					return Yield(2, www);
				case 2:
					// "-1" means the player is not the admin and "-2" means no member has that
					// name; any other reply must parse as the updated crew, or format code "6" is
					// shown.
					if (string.IsNullOrEmpty(www.error)) if (www.text == "-1") Menu.Popup(Loc.L("Error"), "You are not the admin of this team."); else if (www.text == "-2") Menu.Popup(Loc.L("Error"), "Could not find player with that name in your team."); else if (game.ParseYourCrew(www.text)) game.InCrew(); else game.CrewFormatError("6"); else game.CrewConnectionError();
					Menu.Hid("Loading");
					// HideKick runs after every response, on success and on failure.
					game.HideKick();
					YieldDefault(1);
					return false;
				}
				return false;
			}
		}
	}
	/// <summary>
	/// List picks the board: 0 is the conquest board, and any other value is the career board.
	/// </summary>
	IEnumerator ShowOnline(int List) { return new ct(List, this).GetEnumerator(); }
	[System.Serializable]
	internal sealed class ct : Boo.Lang.GenericGenerator<WWW> {
		internal int board;
		internal Game game;
		public ct(int List, Game self_) {
			board = List;
			game = self_;
		}
		public override IEnumerator<WWW> GetEnumerator() => new cu(board, game);
		[System.Serializable]
		internal sealed class cu : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator {
			internal WWWForm form;
			internal WWW www;
			internal string[] parts;
			internal List<Crew> crews;
			internal int limit;
			internal int i;
			internal string[] timeParts;
			internal int seconds;
			internal DateTime epoch;
			internal int board;
			internal Game game;
			public cu(int List, Game self_) {
				board = List;
				game = self_;
			}
			public override bool MoveNext() {
				switch (_state) {
				case 0:
					game.MainMenu.SetActive(false);
					game.MainMenuBall.SetActive(false);
					game.OnlineStaminaIncrement.gameObject.SetActive(false);
					game.OnlineStaminaIncrementShadow.gameObject.SetActive(false);
					Menu.LoadingDark(Loc.L("LOADING"));
					// BoardToShow is set before either the cached or the fetched path calls
					// ShowBoards.
					game.BoardToShow = board;
					// A fetch happens only when the board's update counter has reached 60, and the
					// counter is then reset to 0; below 60 (for example at 45) the cached message
					// and rank are shown and the coroutine ends without a request.
					if (board == 0) {
						if (game.LastConquestBoardUpdate >= 60) game.LastConquestBoardUpdate = 0; else {
							game.ShowBoards(game.LastConquestMessage, game.LastConquestRank);
							return false;
						}
					} else if (game.LastCareerBoardUpdate >= 60) game.LastCareerBoardUpdate = 0; else {
						game.ShowBoards(game.LastCareerMessage, game.LastCareerRank);
						return false;
					}
					form = new WWWForm();
					form.AddField("DeviceID", Settings.DeviceID);
					// The board number is posted as IsCareer.
					form.AddField("IsCareer", board);
					www = new WWW(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("http://studio.example/System/", App.SystemName), "/CrewBoards.php"), form);
					return Yield(2, www);
				case 2:
					if (string.IsNullOrEmpty(www.error)) {
						print((object)www.text);
						// The reply is split on backticks. It needs at least six sections: 0 is
						// the crew list, 1 the player's own crew section, 2 the rank, 3 the past
						// results, 4 the seconds remaining, and 5 the time.
						parts = Regex.Split(www.text, "`");
						if (parts.Length >= 6 && game.ParseUnfilled(parts[0])) {
							crews = new List<Crew>();
							game.ParseUnfilled(parts[0]);
							limit = 7;
							// When section 1 is "0~0~0", up to 10 crews from section 0 are listed,
							// OnlineBreak is hidden and the saved CrewID is cleared; otherwise up
							// to 7 are listed and the own-crew entries are appended.
							if (parts[1] == "0~0~0") limit = 10;
							for (i = 0; i < limit && i < game.ParsedUnfilledCrew.Count; i++) crews.Add(game.ParsedUnfilledCrew[i]);
							if (parts[1] == "0~0~0") {
								game.OnlineBreak.gameObject.SetActive(false);
								Saver.Set("CrewID", 0);
								Saver.Save();
							} else {
								game.OnlineBreak.gameObject.SetActive(true);
								// The own-crew section needs at least two entries, or format code
								// "71" ends the coroutine.
								if (game.ParseUnfilled(parts[1]) && game.ParsedUnfilledCrew.Count >= 2) {
									game.ParseUnfilled(parts[1]);
									// The first two entries are appended in swapped order: a
									// parsed list A, B, C is added as B, A, C.
									for (i = 0; i < game.ParsedUnfilledCrew.Count; i++) if (i == 0) crews.Add(game.ParsedUnfilledCrew[1]); else if (i == 1) crews.Add(game.ParsedUnfilledCrew[0]); else crews.Add(game.ParsedUnfilledCrew[i]);
								} else {
									game.CrewFormatError("71");
									return false;
								}
							}
							// Section 3 must parse to at least three crews, because indices 0 to 2
							// are read unconditionally; each crew's Icon selects an entry of
							// game.Countries.
							if (game.ParseUnfilled(parts[3])) {
								game.ParseUnfilled(parts[3]);
								for (i = 0; i < 3; i++) {
									game.OnlinePastNames[i].text = game.ParsedUnfilledCrew[i].Name;
									// The score line reads "(TAG) " followed by the localized
									// Coach word, a space and the AdminName.
									game.OnlinePastScores[i].text = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("(", game.ParsedUnfilledCrew[i].Tag), ") "), Loc.L("Coach")), " "), game.ParsedUnfilledCrew[i].AdminName.ToString());
									game.OnlinePastCountries[i].texture = (Texture)game.Countries[game.ParsedUnfilledCrew[i].Icon];
								}
							} else {
								game.CrewFormatError("72");
								return false;
							}
							// Section 4 is parsed directly as the whole number stored in
							// ConquestSecondsRemaining.
							game.ConquestSecondsRemaining = int.Parse(parts[4]);
							// Only the first ':' piece of section 5 is used, read as seconds since
							// the Unix epoch; if it does not parse, a server error popup is shown
							// but the boards are still displayed.
							timeParts = Regex.Split(parts[5], ":");
							seconds = 0;
							if (int.TryParse(timeParts[0], out seconds)) {
								epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
								game.TheTime = epoch.AddSeconds((double)seconds);
								print((object)game.TheTime);
								// ReVerifySubtraction records the whole-second Time.time at the
								// moment TheTime was refreshed.
								game.ReVerifySubtraction = (int)Time.time;
							} else Menu.Popup(Loc.L("Error"), Loc.L("errorServer"));
							// Section 2 is parsed as the rank passed to ShowBoards, in the same
							// place the cached path passes LastConquestRank or LastCareerRank.
							game.ShowBoards(crews, int.Parse(parts[2]));
						} else game.CrewFormatError("7");
					} else game.CrewConnectionError();
					YieldDefault(1);
					return false;
				}
				return false;
			}
		}
	}
	/// <summary>
	/// Carries a pause flag and the Game into its enumerator, which handles a time reply from the
	/// server.
	/// </summary>
	[System.Serializable]
	internal sealed class cx : Boo.Lang.GenericGenerator<WWW> {
		internal bool pause;
		internal Game game;
		public cx(bool pause, Game self_) {
			this.pause = pause;
			game = self_;
		}
		public override IEnumerator<WWW> GetEnumerator() => new cy(pause, game);
		[System.Serializable]
		internal sealed class cy : Boo.Lang.GenericGeneratorEnumerator<WWW>, System.Collections.IEnumerator {
			internal DateTime savedTime;
			internal bool savedFlag;
			internal int savedCount;
			internal WWW www;
			internal string[] parts;
			internal int seconds;
			internal DateTime epoch;
			internal bool pause;
			internal Game game;
			public cy(bool pause, Game self_) {
				this.pause = pause;
				game = self_;
			}
			public override bool MoveNext() {
				switch (_state) {
				// The reply must be exactly two ':'-separated parts, "1" and an integer; for
				// example, "1:120" sets TheTime to 120 seconds after the Unix epoch.
				case 2:
					print((object)www.text);
					if (string.IsNullOrEmpty(www.error)) {
						parts = Regex.Split(www.text, ":");
						seconds = 0;
						if (parts.Length == 2 && parts[0] == "1" && int.TryParse(parts[1], out seconds)) {
							epoch = new DateTime(1970, 1, 1, 0, 0, 0, 0);
							game.TheTime = epoch.AddSeconds((double)seconds);
							print((object)game.TheTime);
							game.ReVerifySubtraction = (int)Time.time;
						} else {
							// A malformed reply and a transport error end the same way: a return
							// to the main menu and the errorServer popup.
							game.ReturnToMain();
							Menu.Popup(Loc.L("Error"), Loc.L("errorServer"));
						}
					} else {
						game.ReturnToMain();
						Menu.Popup(Loc.L("Error"), Loc.L("errorServer"));
					}
					// The loading overlay is hidden on both paths before the enumerator moves to
					// its final state.
					Menu.Hid("Loading");
					YieldDefault(1);
					break;
				}
				return false;
			}
		}
	}
}
