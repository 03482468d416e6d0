/*
 * Starts either the main menu or a match as one long coroutine, steered by the sign and size of
 * iss and by Menus.GameMode and Menus.LastMode. It first sets the crowd and music fades, clears
 * per-match state and parks both balls, then splits in two. iss 0 lays out the menu, its one-time
 * prompts and its ads. Any other value sets up the scoreboard and may wait for country choice
 * (magnitude 9) or run the turn-based shot-spot battle (GameMode 1); it then releases the ball,
 * plays a 3-2-1 countdown and starts boosts and the shot timer. It yields across many frames, so
 * the order of its steps decides what is visible and which coroutines run at each moment.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using UnityEngine;

public partial class Game : MonoBehaviour
{
	/// <summary>
	/// iss carries two things: its sign picks single play when negative, and its magnitude picks
	/// the flow, with 0 for the menu and 9 for the country-choice path. The audio checks below run
	/// before the sign is stripped, so -9 is handled apart from 9 there.
	/// </summary>
	public IEnumerator Begin (int iss)
	{
		// Coming back to the menu from a non-menu mode restarts the music from its start and fades
		// it up to MenuVolume over 1 second, while the crowd fades out over half a second.
		if (iss == 0 && Menus.LastMode != 0 && iss != -9) {
			MusicSource.Stop ();
			MusicSource.Play ();
			
			StartCoroutine (Menu.FadeAudio (MusicSource, MenuVolume, 1));
			StartCoroutine (Menu.FadeAudio (CrowdSource, 0, 0.5f));
		}
		
		// Entering any match except -9 crossfades, taking music down and the crowd to full, both
		// over a third of a second.
		if (iss != 0 && iss != -9) {
			StartCoroutine (Menu.FadeAudio (MusicSource, 0, 0.33f));
			StartCoroutine (Menu.FadeAudio (CrowdSource, 1, 0.33f));
		}
		
		if (Menus.GameMode == -9)
			StartCoroutine (Menu.FadeAudio (MusicSource, 0, 0.1f));
		
		// -9 brings the crowd to half level and leaves the music to the GameMode check above.
		if (iss == -9)
			StartCoroutine (Menu.FadeAudio (CrowdSource, 0.5f, 0.2f));
		
		// After mode -9 the boost icons go back to BoostsStartingY. Rect is a struct, so each
		// pixelInset is copied, edited and assigned back.
		if (Menus.LastMode == -9) {
			for (int i = 0; i < Boosts.Length; i++) {
				Rect BoostInset = Boosts [i].pixelInset;
				BoostInset.y = BoostsStartingY;
				Boosts [i].pixelInset = BoostInset;
			}
		}
		
		StartCoroutine (Tick ());
		
		BeginningGame = false;
		
		HalfCourtHeave = false;
		CanReignite = false;
		CanReigniteOpp = false;
		
		Menu.LoadingMatchTextSet ("");
		
		ChoosingShots = false;
			
		StartCoroutine (EnableOrtho ());
		Menu.RestartMenus ();


		ResetVariables ();
		
		HitPost = false;
		
		OppConfirmedGameOver = false;
		
		// The sign is read before Mathf.Abs, so from here iss is 0 or positive and the later
		// Mathf.Abs(iss) checks compare magnitudes only; -9 and 9 both take the country path.
		if (iss < 0)
			IsSingle = true;
		else
			IsSingle = false;
		iss = Mathf.Abs (iss);
		
		ChooseBall (true, Saver.GetInt ("CurrentEquipment0"));
		
		KicksThisGame = 0;
		MakesThisGame = 0;
		
		ShotsMadeYou = 0;
		ShotsMadeOpp = 0;
		
		// Every boost slot starts greyed at half alpha, with its used overlay stacked on the same
		// inset and both that overlay and its X marker hidden.
		for (int i = 0; i < Boosts.Length; i++) {
			Boosts [i].color = new Color (0.5f, 0.5f, 0.5f, 0.5f);
			BoostsUsed [i].color = new Color (0.5f, 0.5f, 0.5f, 0.5f);
			BoostsUsed [i].pixelInset = Boosts [i].pixelInset;
			BoostsUsed [i].gameObject.SetActive (false);
			BoostsXs [i].gameObject.SetActive (false);
		}
		
		// The velocities are cleared while the body is non-kinematic, then it is made kinematic
		// again and parented at a fixed local offset, so physics and gravity leave it there until
		// the match releases it.
		Ball.rigidbody.isKinematic = false;
		Ball.rigidbody.velocity = Vector3.zero;
		Ball.rigidbody.angularVelocity = Vector3.zero;
		Ball.rigidbody.isKinematic = true;
		Ball.transform.parent = transform;
		Ball.transform.localEulerAngles = new Vector3 (0, 0, 0);
		Ball.transform.localPosition = new Vector3 (0, 2.8f, 0.6f);
		Ball.rigidbody.useGravity = false;

		int firstVal2;
		Vector3 Transform2;

		// Dropping the opponent ball to y -1000 puts it well below the court; this method brings
		// it back only through SpawnBallOpp, which the menu, mode -2 and the country path never
		// start.
		firstVal2 = -1000;
		Transform2 = BallOpp.transform.position;
		Transform2.y = firstVal2;
		BallOpp.transform.position = Transform2;

		if (iss == 0) {
			
			camera.fieldOfView = 60;
			StartCoroutine ("Wobble", new Vector3 (32, 342, 359));
			OpponentProPack = false;
			// FirstAd runs once, on the first menu visit while Menus.FirstOpen is set; the flag is
			// cleared before the call.
			if (Menus.FirstOpen) {
				Menus.FirstOpen = false;
				Menu.FirstAd ();
			}
			// The first menu visit ever shows the welcome popup (English only) and saves
			// HitPlayYet at once so it never repeats. The menu tutorial also runs once, only after
			// a real match (LastMode not 0 or -9), and is skipped if a prize was ever claimed.
			// Otherwise the return ad plays unless OfferVideoGold is set, and a season or online
			// panel opens.
			if (!Saver.GetBoolean ("HitPlayYet")) {
				ReturnToMain ();
				Saver.Set ("HitPlayYet", true);
				Saver.Save ();
				if (Settings.Language == "English")
					Menu.Popup ("Welcome Rookie", "Your journey to stardom has begun. Tap play to begin your first match.");
			} else {
				if (!Saver.GetBoolean ("ViewedMenuTutorial") && Menus.LastMode != 0 && Menus.LastMode != -9 && Settings.Language == "English") {
					ReturnToMain ();
					Saver.Set ("ViewedMenuTutorial", true);
					Saver.Save ();
					if (!Saver.GetBoolean ("ClaimedAPrizeEver"))
						StartCoroutine ("MenuTutorial");
				} else {
					ReturnToMain ();
					if (!OfferVideoGold)
						Menu.MenuReturnAd ();
					if (IsSeason)
						ShowSeason ();
					else if (IsOnline)
						StartCoroutine (ShowOnline (0));
				}
			}
			// No ball is in play on the menu, so all four shadows are hidden and the shot clock is
			// blanked.
			StartCoroutine ("PrizeCounter");
			Shadow.renderer.enabled = false;
			Shadow2.renderer.enabled = false;
			ShadowOpp.renderer.enabled = false;
			ShadowOpp2.renderer.enabled = false;
			ShotClock.text = "";
		} else {
			
			camera.fieldOfView = 50;
			
			if (Menus.GameMode != -9) {
				Saver.Set ("PlayedBeforeYea", true);
				Menu.Achievement ("playAMatch", 100);
			}
			
			// The half-court heave turns on in mode -2 a quarter of the time, on the first match
			// ever (SeenHalfCourtHeave unset), and on every match in a debug build.
			if ((Menus.GameMode == -2 && UnityEngine.Random.value > 0.75f) || (!Saver.GetBoolean ("SeenHalfCourtHeave") || Debug.isDebugBuild)) {
				Saver.Set ("SeenHalfCourtHeave", true);
				HalfCourtHeave = true;
			}
			MainMenuBall.SetActive (false);
			EquipmentBall.SetActive (false);
			
			// Mode -2 skips the whole scoreboard setup; other negative modes first call
			// Menus.GenerateRandom.
			if (Menus.GameMode != -2) {
				if (Menus.GameMode < 0)
					Menus.GenerateRandom ();
				
				if (IsSeason)
				SetNames (Game.Sport.teamNames [Game.Sport.Ssn_YourTeam ()] + "," + Game.Sport.teamNames [Game.Sport.Ssn_CurOpponent ()]);
				
				// In a season the home side sits on the right. A home week makes the right font
				// the player's score and puts the opponent's name and flag on the left; away weeks
				// swap this. The ScoreFontYou choice also decides where the score arrow points
				// during shot choosing.
				if (IsSeason) {
					Saver.Set ("SeasonGameInProgress", true);
					Saver.Save ();
					if (Game.Sport.Ssn_CurWeekIsHome ()) {
						ScoreFontYou = ScoreFontRight;
						ScoreFontOpp = ScoreFontLeft;
						NameFontLeft.text = Game.Sport.teamNames [Game.Sport.Ssn_CurOpponent ()];
						NameFontRight.text = Game.Sport.teamNames [Game.Sport.Ssn_YourTeam ()];
						ScoreFlagLeft.texture = Countries [SeasonConvertOpponent (Game.Sport.Ssn_CurOpponent ())];
						ScoreFlagRight.texture = Countries [CountryVisible];
					} else {
						ScoreFontYou = ScoreFontLeft;
						ScoreFontOpp = ScoreFontRight;
						NameFontLeft.text = Game.Sport.teamNames [Game.Sport.Ssn_YourTeam ()];
						NameFontRight.text = Game.Sport.teamNames [Game.Sport.Ssn_CurOpponent ()];
						ScoreFlagLeft.texture = Countries [CountryVisible];
						ScoreFlagRight.texture = Countries [SeasonConvertOpponent (Game.Sport.Ssn_CurOpponent ())];
					}
				
					ScoreCountryCovers.enabled = 
						true;
				
					ScoreFlagLeft.enabled = true;
					ScoreFlagRight.enabled = true;
				
					SeasonStartingPosition = new Vector2 (0, 20);
				} else {
					// Outside a season the player is always on the left, with tag-prefixed names
					// on both sides.
					ScoreFontYou = ScoreFontLeft;
					ScoreFontOpp = ScoreFontRight;
					NameFontLeft.text = CompleteTag () + YourName;
					NameFontRight.text = CompleteTagOpp () + OppName;
				
					// Flags are set except on the country path, where ShowCountry runs later.
					if ((Mathf.Abs (iss) != 9)) {
						ScoreFlagLeft.texture = Countries [CountryVisible];
						ScoreFlagRight.texture = Countries [OpponentCountry];
					}
				}
			}
			
			ShotClock.text = "45";
			ScoreFontYou.text = "0";
			ScoreFontOpp.text = "0";
		
			// The sign of Menus.RandomSeed shifts the rig 0.3 to one side; the same sign test
			// below decides who picks the first shot spot in a shot battle.
			if (Menus.RandomSeed < 0)
				transform.position = new Vector3 (-0.3f, -0.45f, 16);
			else
				transform.position = new Vector3 (0.3f, -0.45f, 16);
			
			
			// Mode -2 overrides that with a centred position at z -16 and zero rotation.
			if (Menus.GameMode == -2) {
				transform.position = new Vector3 (0, -0.45f, -16);
				transform.eulerAngles = Vector3.zero;
			}
			
			// Mode -9 fixes the seed at 102 after the position has already been chosen, and parks
			// the opponent ball again.
			if (Menus.GameMode == -9) {
				Menus.RandomSeed = 102;

				int firstVal;
				Vector3 Transform;
				
				firstVal = -1000;
				Transform = BallOpp.transform.position;
				Transform.y = firstVal;
				BallOpp.transform.position = Transform;
			}
			
			if (Mathf.Abs (iss) == 9) {
				
				// The loop polls once per frame until the country menu closes, pinning the ball's
				// height to 0 meanwhile. If the language is not English afterwards,
				// Menu.LoadGame(0) is started and this coroutine ends, skipping the rest.
				ResetCamera ();
				
				ShowCountry ();
				
				while (CountryMenu.activeInHierarchy) {
					Vector3 Transform;
					Transform = Ball.transform.position;
					Transform.y = 0;
					Ball.transform.position = Transform;
					print ("waiting");
					yield return null;
				}

				if (Settings.Language != "English") {
					print ("luda");
					StartCoroutine (Menu.LoadGame (0));
					yield break;
				}
			} else if (Menus.GameMode == 1) {
				ChoosingShots = true;
				
				int firstVal;
				Vector3 Transform;
					
				// The ball is lifted to y 1000 while the top camera shows the court for spot
				// choosing.
				firstVal = 1000;
				Transform = Ball.transform.position;
				Transform.y = firstVal;
				Ball.transform.position = Transform;
				
				// 20 spot slots, with slot 0 fixed at (0, 18). A slot is empty while it equals
				// Vector2.zero, so the loop ends when the last slot fills or
				// ChooseSpotsCountdown's timer drops below zero. A spot landing exactly on the
				// origin would be counted as empty.
				WorldPositions = new Vector2[20];
				CameraTop.enabled = true;
				gameObject.camera.enabled = false;
				SpotDotsMenu.SetActive (true);
				for (int i = 0; i < SpotDots.Length; i++) {
					SpotDots [i].gameObject.SetActive (false);
				}
				
				// CourtHog marks the player's turn; a negative seed gives the player the first
				// pick.
				bool CourtHog = false;
				if (Menus.RandomSeed < 0) {
					CourtHog = true;
				}
				Menu.Sho ("Score");
					
				ScoreSpotArrow.gameObject.SetActive (true);
				ChooseShotsMenu.SetActive (true);

				ScoreFontLeft.enabled =
					false;
				ScoreFontRight.enabled =
					false;
				
				// ReceivedPosition is cleared so that only a spot arriving after this point counts
				// as the opponent's online pick. ShotsChosenSoFar starts at 1 for the fixed slot
				// 0.
				ReceivedPosition = Vector2.zero;
				
				ShotsChosenSoFar = 1;
				
				WorldPositions [0] = new Vector2 (0, 18);
				
				SpotDots [0].gameObject.SetActive (true);
				
				// The projected screen point has half the screen size and half the dot size
				// subtracted, which centres the dot on it with insets taken from the screen
				// centre.
				Rect FirstInset = SpotDots [0].pixelInset;
				FirstInset.x = CameraTop.WorldToScreenPoint (new Vector3 (WorldPositions [0].x, 0, WorldPositions [0].y)).x - Screen.width / 2 - SpotDots [0].pixelInset.width / 2;
				SpotDots [0].pixelInset = FirstInset;

				FirstInset = SpotDots [0].pixelInset;
				FirstInset.y = CameraTop.WorldToScreenPoint (new Vector3 (WorldPositions [0].x, 0, WorldPositions [0].y)).y - Screen.height / 2 - SpotDots [0].pixelInset.height / 2;
				SpotDots [0].pixelInset = FirstInset;
			
				StartCoroutine ("BounceSpotArrow");
				// Both coroutines are started by name so that StopCoroutine by name can end them
				// once the loop is over.
				StartCoroutine ("ChooseSpotsCountdown");
				
				// Only after the screen has been seen once, a 6% draw sets Hyperventilate, which
				// gives the simulated opponent longer pauses.
				bool Hyperventilate = false;
				if (UnityEngine.Random.value > 0.94f && Saver.GetBoolean ("SeenItAllBefore")) {
					Hyperventilate = true;
				}
				Saver.Set ("SeenItAllBefore", true);
				
				// IWantIt and SpiderMan are one-shot flags, true only on the first frame of the
				// opponent's and the player's turn, so the arrow and hand are set up once per
				// turn.
				bool IWantIt = true;
				
				bool SpiderMan = true;
				
				bool Javalin;
				
				// On the first visit (Javalin false) the rules popup shows and the tap-hand
				// animation plays; later visits hide the hand.
				Javalin = Saver.GetBoolean ("SeenChooseSpotsBefore");

				float ImagineBreakingMyOwnNoseSoThatIDontHaveToWipeItOff = 0;
				float SimWaitTime = 0;
				
				if (!Javalin) {
					if (Settings.Language == "English")
						Menu.Popup ("Shot Battle", "Take turns choosing shot locations with your opponent. Try to guide the action towards your favorite spots.");
					Saver.Set ("SeenChooseSpotsBefore", true);
					Saver.Save ();
				}
				// Each pass handles one side only: the player's branch ends its frame with
				// continue, so the opponent code below runs only while CourtHog is false.
				while (ChooseSpotsTimer >= 0 && WorldPositions [WorldPositions.Length - 1] == Vector2.zero) {
				
					if (CourtHog) {
						
						bool Robin = false;
						
						if (SpiderMan) {
							SpiderMan = false;
							
							if (!Javalin) {
								StopCoroutine ("ChooseSpotsTapAnimation");
								StartCoroutine ("ChooseSpotsTapAnimation");
							} else {
								ChooseShotsHand.color = new Color (ChooseShotsHand.color.r, ChooseShotsHand.color.g, ChooseShotsHand.color.b, 0);
							}
						}
						
						ScoreSpotArrow.texture = (Texture)Resources.Load ("ScoreSpotArrow" + (Settings.Suffix));
						
						Rect ArrowInset = ScoreSpotArrow.pixelInset;
						if (ScoreFontYou == ScoreFontLeft)
							ArrowInset.y = ScoreFontLeft.pixelOffset.y - 23 * Settings.Scale;
						else
							ArrowInset.y = ScoreFontRight.pixelOffset.y - 23 * Settings.Scale;
						ScoreSpotArrow.pixelInset = ArrowInset;
					
						// Only a new touch counts, and none while a popup is open.
						if (Menus.Touches.Length > 0 && !PopupMenu.activeInHierarchy && Menus.Touches [0].phase == TouchPhase.Began) {
							// Only the first empty slot is tried, and the break after it also ends
							// the search on a refused tap, which leaves the player on turn.
							for (int i = 1; i < WorldPositions.Length; i++) {
								if (WorldPositions [i] == Vector2.zero) {
									// The touch is cast through the top camera at a depth of the
									// camera's height plus 0.86.
									Vector3 ScreenToWorld = CameraTop.ScreenToWorldPoint (new Vector3 (Menus.Touches [0].position.x, Menus.Touches [0].position.y, CameraTop.transform.position.y + 0.86f));
									
									float Distance = Vector2.Distance (new Vector2 (ScreenToWorld.x, ScreenToWorld.z), new Vector2 (0, 25.54f));
									
									// Test is where the spot would land: a move of at most 5 units
									// from the previous spot toward the tap. From (0,18) a tap at
									// (0,30) gives (0,23), which is within 4 of (0,24) and so is
									// refused.
									Vector2 Test = Vector2.MoveTowards (WorldPositions [i - 1], new Vector2 (ScreenToWorld.x, ScreenToWorld.z), 5);
									
									float Distance2 = Vector2.Distance (new Vector2 (Test.x, Test.y), new Vector2 (0, 24));
									
									// A pick is refused, with a red flash, if the tap is within 4
									// of (0,25.54), if the step is within 4 of (0,24), or if
									// either lies in the band |x| ≤ 4.7 at depth 25.54 or more.
									if (Distance < 4 || Distance2 < 4
									    || (Mathf.Abs (ScreenToWorld.x) <= 4.7f && ScreenToWorld.z >= 25.54f)
									    || (Mathf.Abs (Test.x) <= 4.7f && Test.y >= 25.54f)) {
										StopCoroutine ("FlashRedArea");
										StartCoroutine ("FlashRedArea");
									} else {
										WorldPositions [i] = Vector2.MoveTowards (WorldPositions [i - 1], new Vector2 (ScreenToWorld.x, ScreenToWorld.z), 5);
										
										// The clamped spot is sent online as invariant-culture
										// "x,y", so a locale with comma decimals cannot break the
										// split into two values.
										if (!Menus.IsSim)
											Menus.GameCenterSend ("Camera", "ReceiveChoosePosition", WorldPositions [i].x.ToString (CultureInfo.InvariantCulture) + "," + WorldPositions [i].y.ToString (CultureInfo.InvariantCulture), true);
					
										SpotDots [i].texture = (Texture)Resources.Load ("SpotDot" + (Settings.Suffix));
										
										SpotDots [i].gameObject.SetActive (true);
										
										Vector2 DefaultPosition;

										DefaultPosition.x = CameraTop.WorldToScreenPoint 
											(new Vector3 (WorldPositions [i].x, 0, WorldPositions [i].y)).x 
												- Screen.width / 2 - SpotDots [i].pixelInset.width / 2;

										DefaultPosition.y = CameraTop.WorldToScreenPoint 
											(new Vector3 (WorldPositions [i].x, 0, WorldPositions [i].y)).y 
												- Screen.height / 2 - SpotDots [i].pixelInset.height / 2;
										
										ShotsChosenSoFar++;
										
										if (i == 0) {
											Rect SpotInset = SpotDots [i].pixelInset;
											SpotInset.x = DefaultPosition.x;
											SpotDots [i].pixelInset = SpotInset;

											SpotInset = SpotDots [i].pixelInset;
											SpotInset.y = DefaultPosition.y;
											SpotDots [i].pixelInset = SpotInset;
										} else {
											// The new dot slides from the previous dot's inset to
											// its own over about a quarter second, since t rises
											// by four times the frame time.
											for (float t = 0; t < 1; t += Time.deltaTime * 4) {
												Rect SpotInset = SpotDots [i].pixelInset;
												SpotInset.x 
													= Mathf.Lerp (SpotDots [i - 1].pixelInset.x, DefaultPosition.x, t);
												SpotDots [i].pixelInset = SpotInset;
												
												SpotInset = SpotDots [i].pixelInset;
												SpotInset.y 
													= Mathf.Lerp (SpotDots [i - 1].pixelInset.y, DefaultPosition.y, t);
												SpotDots [i].pixelInset = SpotInset;
												
												yield return null;
											}
										}
										
										Robin = true;
									}
									break;
								}
							}
							// A placed spot passes the turn to the opponent and arms IWantIt for
							// that turn's setup.
							if (Robin) {
								CourtHog = false;
								IWantIt = true;
							}
						}
						yield return null;
						continue;
					}
					
					if (IWantIt) {

						if (!Javalin) {
							StopCoroutine ("ChooseSpotsTapAnimation");
							ChooseShotsHand.color = new Color (ChooseShotsHand.color.r, ChooseShotsHand.color.g, ChooseShotsHand.color.b, 0);
						} else {
							ChooseShotsHand.color = new Color (ChooseShotsHand.color.r, ChooseShotsHand.color.g, ChooseShotsHand.color.b, 0);
						}

						// The arrow switches to the opponent's texture and is set level with the
						// opponent's score font.
						ScoreSpotArrow.texture = (Texture)Resources.Load ("ScoreSpotArrowOpp" + (Settings.Suffix));

						Rect ArrowInset = ScoreSpotArrow.pixelInset;
						if (ScoreFontOpp == ScoreFontLeft)
							ArrowInset.y = ScoreFontLeft.pixelOffset.y - 23 * Settings.Scale;
						else
							ArrowInset.y = ScoreFontRight.pixelOffset.y - 23 * Settings.Scale;
						ScoreSpotArrow.pixelInset = ArrowInset;

						IWantIt = false;
						
						// A simulated opponent waits before picking: 0.5–3 s when only slot 0 is
						// filled (1–7 s with Hyperventilate), then 0.05–0.4 s, except that with
						// Hyperventilate a 70% draw stretches it to 0.3–5 s. SimWaitTime counts up
						// from 0 toward it in the else branch below.
						if (Menus.IsSim) {
							
							if (ShotsChosenSoFar == 1)
								ImagineBreakingMyOwnNoseSoThatIDontHaveToWipeItOff = 
									Hyperventilate
										? UnityEngine.Random.Range (1f, 7f)
										: UnityEngine.Random.Range (0.5f, 3f);
							else
								ImagineBreakingMyOwnNoseSoThatIDontHaveToWipeItOff = 
									Hyperventilate && UnityEngine.Random.value > 0.3f
										? UnityEngine.Random.Range (0.3f, 5f)
										: UnityEngine.Random.Range (0.05f, 0.4f);

							SimWaitTime = 0;
						}

					}

					// Online, nothing happens until a nonzero ReceivedPosition arrives; it is
					// copied into the slot and cleared so that it is used once.
					if (Menus.IsSim || ReceivedPosition != Vector2.zero) {
						if (!Menus.IsSim || SimWaitTime >= ImagineBreakingMyOwnNoseSoThatIDontHaveToWipeItOff) {
							
							for (int i = 1; i < WorldPositions.Length; i++) {
								if (WorldPositions [i] == Vector2.zero) {

									if (!Menus.IsSim) {
										WorldPositions [i] = ReceivedPosition;
										ReceivedPosition = Vector2.zero;
									} else {
										// The target depth band widens with Menu.Level(): between
										// 12 and 23 up to level 3, between 0 and 22 up to level 6,
										// and between -8 and 22 above that.
										float DownRange = 22;
										if (Menu.Level () <= 3) {
											DownRange = UnityEngine.Random.Range (23f, 12f);
										} else if (Menu.Level () <= 6) {
											DownRange = UnityEngine.Random.Range (22f, 0f);
										} else {
											DownRange = UnityEngine.Random.Range (22f, -8f);
										}
										
										float SeeItAllBefore;
										
										Vector2 Test = Vector2.zero;
										Vector2 Test2 = new Vector2 (0, 0);
										SeeItAllBefore = 0;
										// Targets across x -13..13 are drawn until a step toward
										// one lands at least 4 from (0,24) and outside the band
										// |x| < 4.7, y > 25.54; the zero starting values force at
										// least one draw. The step is a 0–15 draw clamped to 5, so
										// two thirds of the draws take the full 5.
										while (SeeItAllBefore < 4
											|| (Mathf.Abs (Test2.x) < 4.7f && Test2.y > 25.54f)) {
											
											Test = new Vector2 (UnityEngine.Random.Range (-13f, 13f), DownRange);
											
											float Distance = Mathf.Clamp 
													(UnityEngine.Random.Range (0f, 15f), 0, 5);

											Test2 = Vector2.MoveTowards 
												(WorldPositions [i - 1],
												 Test,
												 Distance);

											SeeItAllBefore = Vector2.Distance 
												(Test2, new Vector2 (0, 24));
										}
										
										// The stored spot reuses the accepted target but steps by
										// that step's distance from (0,24) minus 2, kept within
										// 0–5, so it can stop short of Test2: a Test2 9 units away
										// steps 5, one 4.5 away steps 2.5.
										WorldPositions [i] = Vector2.MoveTowards 
												(WorldPositions [i - 1],
												 Test,
												 Mathf.Clamp (SeeItAllBefore - 2, 0, 5));
									}
									
									SpotDots [i].texture = (Texture)Resources.Load ("SpotDotOpp" + (Settings.Suffix));

									SpotDots [i].gameObject.SetActive (true);
									
					#region HOR
									Vector2 DefaultPosition;

									DefaultPosition.x = CameraTop.WorldToScreenPoint (new Vector3 (WorldPositions [i].x, 0, WorldPositions [i].y)).x - Screen.width / 2 - SpotDots [i].pixelInset.width / 2;

									DefaultPosition.y = CameraTop.WorldToScreenPoint (new Vector3 (WorldPositions [i].x, 0, WorldPositions [i].y)).y - Screen.height / 2 - SpotDots [i].pixelInset.height / 2;
					#endregion
									
									ShotsChosenSoFar++;
										
									if (i == 0) {
										Rect SpotInset = SpotDots [i].pixelInset;
										SpotInset.x = DefaultPosition.x;
										SpotDots [i].pixelInset = SpotInset;

										SpotInset = SpotDots [i].pixelInset;
										SpotInset.y = DefaultPosition.y;
										SpotDots [i].pixelInset = SpotInset;
									} else {
										for (float t = 0; t < 1; t += Time.deltaTime * 4) {
											Rect SpotInset = SpotDots [i].pixelInset;
											SpotInset.x = Mathf.Lerp 
												(SpotDots [i - 1].pixelInset.x, 
												 DefaultPosition.x, t);
											SpotDots [i].pixelInset = SpotInset;

											SpotInset = SpotDots [i].pixelInset;
											SpotInset.y = Mathf.Lerp 
												(SpotDots [i - 1].pixelInset.y, 
												 DefaultPosition.y, t);
											SpotDots [i].pixelInset = SpotInset;
											yield return null;
										}
									}
									
									break;
								}
							}
	
							// After the opponent's dot is placed, both flags hand the next frame
							// to the player's turn and its one-time setup.
							CourtHog = true;
							SpiderMan = true;
						} else {
							SimWaitTime += Time.deltaTime;
						}
					}
				
					yield return null;
				}
				// The countdown is stopped as soon as the loop ends, whether by time or by the
				// last slot filling.
				StopCoroutine ("ChooseSpotsCountdown");
				
				ScoreSpotArrow.gameObject.SetActive (false);
				
				// The fade is awaited, so the menus are hidden and the cameras swapped back only
				// after it has finished.
				yield return StartCoroutine (Menu.Fade (0.5f));
				
				ChooseShotsMenu.SetActive (false);
				SpotDotsMenu.SetActive (false);
				CameraTop.enabled = false;
				gameObject.camera.enabled = true;
				StopCoroutine ("BounceSpotArrow");
				
				ScoreFontLeft.enabled = true;
				ScoreFontRight.enabled = true;
			}
			// ChoosingShots is cleared on every match path, not only after a shot battle.
			ChoosingShots = false;

            if (Menus.GameMode == -9)
                ToggleBars (true, true);

            // The ball is unparented and handed to physics with gravity before SpawnBall starts.
            Ball.transform.parent = null;
			Ball.rigidbody.isKinematic = false;
			Ball.rigidbody.useGravity = true;
			Shadow.renderer.enabled = true;
			Shadow2.renderer.enabled = true;
			StartCoroutine (SpawnBall ());
			
			// The opponent ball and its shadows return only outside mode -2 and the country path.
			if (Menus.GameMode != -2 && (Mathf.Abs (iss) != 9)) {
				ShadowOpp.renderer.enabled = true;
				ShadowOpp2.renderer.enabled = true;
				StartCoroutine (SpawnBallOpp ());
			}
			
			// Fade(0) is not awaited, so the screen fades in while the countdown plays.
			StartCoroutine (Menu.Fade (0));
			if (Menus.GameMode != -2) {
				Menu.Sho ("Countdown");
				
				// Each digit starts at quarter size and 0.6 alpha, grows by (1 + i/5) of its full
				// size per second and loses 0.65 alpha per second, so each one lasts about 0.92 s.
				// The "1" (i 2) ends near 0.25 + 1.4 × 0.92 ≈ 1.54 times its full size, which is
				// its texture size divided by SuffixInteger and scaled.
				GUITexture[] g = new GUITexture[3];
				g [0] = Countdown3;
				g [1] = Countdown2;
				g [2] = Countdown1;
				
				for (int i = 0; i < g.Length; i++) {
					Vector2 EndSize = new Vector2 (g [i].texture.width / Settings.SuffixInteger * 
                        Settings.Scale, g [i].texture.height / Settings.SuffixInteger * Settings.Scale);
					float u = 0.25f;
					g [i].gameObject.SetActive (true);
					g [i].color = new Color (g [i].color.r, g [i].color.g, g [i].color.b, 0.6f);
					// ToggleBars(true, false) comes on the second digit in mode -9; other modes
					// call ToggleBars(false, false) on the third.
					if (i == 1 && Menus.GameMode == -9)
                        ToggleBars (true, false);
                    if (Menus.GameMode != -9 && i == 2)
                        ToggleBars (false, false);
                    KickSource.PlayOneShot (BeepLow, 1);
					while (g [i].color.a > 0) {
						u += Time.deltaTime * (1f + i / 5f);
						Rect CountInset = g [i].pixelInset;
						CountInset.width = EndSize.x * u;
						CountInset.height = EndSize.y * u;
						CountInset.x = -CountInset.width / 2;
						CountInset.y = -CountInset.height / 2;
						g [i].pixelInset = CountInset;
						g [i].color = new Color (g [i].color.r, g [i].color.g, g [i].color.b,
                            g [i].color.a - Time.deltaTime * 0.65f);
						yield return null;
					}
					g [i].gameObject.SetActive (false);
				}
				if (Mathf.Abs (iss) != 9)
					Menu.Sho ("Score");
				BoostsMenu.SetActive (true);
			}
			// Boost handling and the whistle start after the countdown, and HoldAction is cleared
			// only then.
			StartCoroutine ("ManageBoosts");
			KickSource.PlayOneShot (Whistle, 1f);
			HoldAction = false;
			if (IsSeason && Menus.GameMode != -2)
				Menu.Sho ("Pause");
			// The 45-second timer runs only for real matches, not on the country path or in mode
			// -2.
			if ((Mathf.Abs (iss) != 9) && Menus.GameMode != -2) {
				if (Debug.isDebugBuild)
					StartCoroutine ("RunTimer", 45);
				else
					StartCoroutine ("RunTimer", 45);
			}
			// The country path ends with the tutorial coroutine, English only.
			if (Mathf.Abs (iss) == 9) {
				if (Settings.Language == "English")
					StartCoroutine ("Tutorial");
			}
			ResetCamera ();
		}
		
		yield break;
	}
}
