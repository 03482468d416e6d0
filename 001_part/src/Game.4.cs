/*
 * Game's coroutines, each written as a MoveNext that resumes at the point stored in _state. A
 * numbered Yield resumes at that case, YieldDefault yields null so Unity resumes on the next
 * frame, and state 1 ends the routine. An opponent kick launches BallOpp and starts
 * DetectResultOpp, which judges the shot and then spawns a new opponent ball; DetectResult does
 * the same for the player's Ball and also awards score, fire and coins. ManageBoosts recolours the
 * boost icons every frame from flag arrays that UseBoost sets when a boost starts and clears after
 * one kick. Tick updates the conquest counters once a second.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Collections.Generic;
using Boo.Lang;
using UnityScript.Lang;

public partial class Game : MonoBehaviour
{
	internal sealed partial class s : GenericGenerator<WaitForSeconds>
	{
		internal sealed partial class t : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			/// <summary>
			/// State 2 has no case of its own, so it re-enters the default branch; the kick
			/// therefore waits for ks.AcceptOppKick, re-checking every 0.3 s. If KickedOpp is still
			/// set from an earlier kick, that kick's DetectResultOpp is stopped by name and a fresh
			/// ball is spawned. After a 0.1–0.2 s pause, state 3 goes straight to the launch code.
			/// </summary>
			public override bool MoveNext()
			{
				bool result = true;
				switch (_state)
				{
				case 1:
					return false;
				case 3:
					break;
				default:
					if (!ks.AcceptOppKick)
					{
						return Yield(2, new WaitForSeconds(0.3f));
					}
					ks.OppTrail.time = 0.5f;
					ks.AcceptOppKick = false;
					// Volume falls with distance: 0.4 at distance 0, 0.2 at 8 units, 0 at 16
					// units, and negative beyond that.
					kj = 0.4f - Vector3.Distance(ks.BallOpp.transform.position, ks.transform.position) / 40f;
					ks.KickSource.PlayOneShot(ks.KickSounds[Random.Range(0, ks.KickSounds.Length)], kj);
					if (ks.KickedOpp == result)
					{
						ks.StopCoroutine("DetectResultOpp");
						ks.StartCoroutine_Auto(ks.SpawnBallOpp());
						return Yield(3, new WaitForSeconds(Random.Range(0.1f, 0.2f)));
					}
					break;
				}
				ks.BallOpp.rigidbody.useGravity = true;
				ks.KickedOpp = true;
				// Heading from the ball toward the point (0, 25.613) in the XZ plane; atan2(dx,
				// dz) gives 0 when that point lies straight along +z.
				kk = Mathf.Atan2(0f - ks.BallOpp.transform.position.x, 0f - ks.BallOpp.transform.position.z + 25.613f);
				kl = new Vector2(0f, 0f);
				// The sideways speed is parsed with the invariant culture so "0.5" reads the same
				// in every locale; a non-numeric kr makes float.Parse throw.
				kl.x = float.Parse(kr, CultureInfo.InvariantCulture);
				if (ks.BoostActiveOpp[0])
				{
					kl.x = 0f;
				}
				km = Vector2.Distance(new Vector2(ks.BallOpp.transform.position.x, ks.BallOpp.transform.position.z), new Vector2(0f, 25.6133f));
				kn = (2.6f - ks.BallOpp.transform.position.y) * 0.02f;
				// Forward speed is the distance times (1.162 + kn), plus half the sideways speed;
				// kn adds 0.02 for each unit the ball sits below y 2.6.
				kl.y = Vector2.Distance(new Vector2(0f, 25.6133f), new Vector2(ks.BallOpp.transform.position.x, ks.BallOpp.transform.position.z)) * (1.162f + kn) + Mathf.Abs(kl.x) / 2f;
				// ko runs from 1 at the target to 1.5 at 27 units or more. kp is a quadratic in ko
				// that gives 1.0 at ko 1 and 1.65 at ko 1.5.
				ko = 1f + Mathf.Clamp(km, 0f, 27f) / 27f * 0.5f;
				kp = -0.24f * ko * ko + 1.9f * ko - 0.66f;
				// Example: km 13.5 gives ko 1.25 and kp 1.34. A ball at y 2.6 with no sideways
				// speed then gets kl.y = 13.5 × 1.162 / 1.34 ≈ 11.7 and an upward speed of 12 ×
				// 1.25 = 15.
				kl.y /= kp;
				kq = kl.y;
				// Rotates (sideways, forward) by kk into world x and z, so the forward part points
				// at the target.
				kl = new Vector2(Mathf.Sin(kk) * kl.y + Mathf.Cos(kk) * kl.x, -Mathf.Sin(kk) * kl.x + Mathf.Cos(kk) * kl.y);
				ks.BallOpp.collider.enabled = true;
				ks.BallOpp.rigidbody.velocity = new Vector3(kl.x, 12f * ko , kl.y);
				// Spin about the ball's local z axis, scaled by minus twice the unrotated forward
				// speed kq.
				ks.BallOpp.rigidbody.angularVelocity = ks.BallOpp.transform.TransformDirection(new Vector3(0f, 0f, 0f - kq) * 2f);
				// The tracker records the ball's position on its first step, so it starts only
				// once the ball is launched.
				ks.StartCoroutine("DetectResultOpp");
				YieldDefault(1);
				return false;
			}
		}
	}

	IEnumerator ManageBoosts() { return new u(this).GetEnumerator(); }
	[System.Serializable]
	internal sealed class u : GenericGenerator<object>
	{
		internal Game self;

		public u(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new v(self);
		}

		[System.Serializable]
		internal sealed class v : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal int index;
			internal int usedIndex;
			internal Game self;

			public v(Game self_)
			{
				self = self_;
			}

			/// <summary>
			/// The default branch runs once: it sizes all six flag arrays to Boosts and marks every
			/// boost whose saved "Boosts"+index count is zero or less. After that, state 2 skips
			/// setup, and the icon loop runs each frame until BoostTutorial is set.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					break;
				default:
					self.YouBoostedThisMatch = false;
					self.BoostNoneRemaining = new bool[UnityScript.Lang.Extensions.get_length(self.Boosts)];
					self.BoostUsable = new bool[UnityScript.Lang.Extensions.get_length(self.Boosts)];
					self.BoostActive = new bool[UnityScript.Lang.Extensions.get_length(self.Boosts)];
					self.BoostActiveOpp = new bool[UnityScript.Lang.Extensions.get_length(self.Boosts)];
					self.BoostUsed = new bool[UnityScript.Lang.Extensions.get_length(self.Boosts)];
					self.BoostUsedOpp = new bool[UnityScript.Lang.Extensions.get_length(self.Boosts)];
					index = default(int);
					for (; index < UnityScript.Lang.Extensions.get_length(self.Boosts); index++)
					{
						if (Saver.GetInt(Boo.Lang.Runtime.RuntimeServices.op_Addition("Boosts", index.ToString())) <= 0)
						{
							self.BoostNoneRemaining[index] = true;
						}
					}
					break;
				}
				// The tutorial flag is checked every frame, so setting it later also stops the
				// updates.
				if (self.BoostTutorial)
				{
					return false;
				}
				self.FlashBoostCounter = self.FlashBoostCounter + Time.deltaTime * 10f;
				index = 0;
				while (index < UnityScript.Lang.Extensions.get_length(self.Boosts))
				{
					// Usability rule: no boost is usable while Kicked. Otherwise boost 0 is always
					// usable, boost 1 only while CanReignite is set, and every other index never.
					self.BoostUsable[index] = false;
					if (self.Kicked)
					{
						self.BoostUsable[index] = false;
					}
					else if (index == 0)
					{
						self.BoostUsable[index] = true;
					}
					else if (index == 1 && self.CanReignite)
					{
						self.BoostUsable[index] = true;
					}
					usedIndex = 0;
					// Once any of your own boosts has been used, YouBoostedThisMatch stays true;
					// this loop never sets it back to false.
					while (usedIndex < UnityScript.Lang.Extensions.get_length(self.Boosts))
					{
						if (self.BoostUsed[usedIndex])
						{
							self.YouBoostedThisMatch = true;
							break;
						}
						usedIndex++;
					}
					// Colour priority: a boost used by the opponent is dimmest (alpha 0.35).
					// Own-used, none-left and unusable boosts share the dark grey at 0.5. Only a
					// usable boost gets the lighter grey.
					if (self.BoostUsedOpp[index])
					{
						self.Boosts[index].color = new Color(0.2f, 0.2f, 0.2f, 0.35f);
					}
					else if (self.BoostUsed[index])
					{
						self.Boosts[index].color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
					}
					else if (self.BoostNoneRemaining[index])
					{
						self.Boosts[index].color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
					}
					else if (self.BoostUsable[index])
					{
						self.Boosts[index].color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
					}
					else
					{
						self.Boosts[index].color = new Color(0.2f, 0.2f, 0.2f, 0.5f);
					}
					index++;
				}
				return YieldDefault(2);
			}
		}
	}

	IEnumerator UseBoost(bool WasYou, int SelectedBoost) { return new ad(WasYou, SelectedBoost, this).GetEnumerator(); }
	[System.Serializable]
	internal sealed class ad : GenericGenerator<object>
	{
		internal bool wasYou;
		internal int selectedBoost;
		internal Game self;

		public ad(bool WasYou, int SelectedBoost, Game self_)
		{
			wasYou = WasYou;
			selectedBoost = SelectedBoost;
			self = self_;
		}

		public override IEnumerator<object> GetEnumerator()
		{
			return new ae(wasYou, selectedBoost, self);
		}

		[System.Serializable]
		internal sealed class ae : GenericGeneratorEnumerator<object>, System.Collections.IEnumerator
		{
			internal string elapsedText;
			internal bool wasYou;
			internal int selectedBoost;
			internal Game self;

			public ae(bool WasYou, int SelectedBoost, Game self_)
			{
				wasYou = WasYou;
				selectedBoost = SelectedBoost;
				self = self_;
			}

			public override bool MoveNext()
			{
				// Any state outside 1–6, including the fresh start, runs from the top. Each wait
				// resumes at its own step and then falls through the blocks below it.
				int step = (_state >= 1 && _state <= 6) ? _state : 0;
				if (step == 1)
				{
					return false;
				}
				bool starting = false;
				if (step == 0)
				{
					if (Menus.GameMode == -9)
					{
						self.BoostsMenu.SetActive(false);
					}
					if (wasYou)
					{
						self.BoostActive[selectedBoost] = true;
						self.BoostUsed[selectedBoost] = true;
						starting = true;
					}
					else
					{
						// The opponent path skips the player setup and goes to step 2.
						step = 2;
					}
				}
				if (step == 2)
				{
					// Waits while the opponent's kick is in progress, re-checking every frame.
					if (self.KickedOpp)
					{
						return YieldDefault(2);
					}
					// In a sim, a second opponent use of the same boost ends here without showing,
					// flagging or playing anything.
					if (Menus.IsSim && self.BoostUsedOpp[selectedBoost])
					{
						return false;
					}
					self.BoostsXs[selectedBoost].gameObject.SetActive(true);
					self.BoostActiveOpp[selectedBoost] = true;
					self.BoostUsedOpp[selectedBoost] = true;
					starting = true;
				}
				if (starting)
				{
					// Example: the player in GameMode 2, outside a sim, has just set BoostUsed, so
					// shuffle and flash are skipped. An opponent boost skips them only when the
					// player has already used that same boost.
					if (!(Menus.GameMode > 1 && !Menus.IsSim && self.BoostUsed[selectedBoost]))
					{
						self.StartCoroutine_Auto(self.ShuffleBoost(wasYou, selectedBoost));
						self.StartCoroutine_Auto(self.FlashBoost(wasYou, selectedBoost));
					}
					// Boost 0 gives red particles, and boost 1 lights the fire with orange
					// particles; any other index keeps the previous colour.
					if (selectedBoost == 0)
					{
						if (wasYou)
						{
							self.BoostParticles0You.startColor = new Color(1f, 0f, 0f, 0.7f);
						}
						else
						{
							self.BoostParticles0Opp.startColor = new Color(1f, 0f, 0f, 0.7f);
						}
					}
					else if (selectedBoost == 1)
					{
						if (wasYou)
						{
							self.Fire(self.YourFire, true);
							self.BoostParticles0You.startColor = new Color(1f, 0.68f, 0f, 0.7f);
						}
						else
						{
							self.Fire(self.OppFire, true);
							self.BoostParticles0Opp.startColor = new Color(1f, 0.68f, 0f, 0.7f);
						}
					}
					if (wasYou)
					{
						self.BoostParticles1You.startColor = self.BoostParticles0You.startColor;
						self.BoostParticles0You.Clear();
						self.BoostParticles1You.Clear();
						self.BoostParticles0You.Play();
						self.BoostParticles1You.Play();
						if (Menus.GameMode != -9)
						{
							// The saved stock drops by one and is saved at once, except in
							// GameMode -9.
							Saver.Set(Boo.Lang.Runtime.RuntimeServices.op_Addition("Boosts", selectedBoost.ToString()), Saver.GetInt(Boo.Lang.Runtime.RuntimeServices.op_Addition("Boosts", selectedBoost.ToString())) - 1);
							Saver.Save();
						}
						self.KickSource.PlayOneShot(self.Ding, 1f);
						Menus.GameCenterSend("Camera", "ReceiveBoostOpp", selectedBoost.ToString(), true);
						// The ",," separator goes only between entries, never before the first
						// one.
						if (Menus.MatchAction != string.Empty)
						{
							Menus.AppendMatchAction(",,");
						}
						// Time since LastFire, with two decimals, or one when the second decimal
						// is zero, and with a leading zero dropped. Example: 1.50 s gives "1.5",
						// and 0.75 s gives ".75", so the entry is ".75,Boost,0".
						elapsedText = (Time.time - self.LastFire).ToString("F2", CultureInfo.InvariantCulture);
						if (Mathf.Round((Time.time - self.LastFire) * 10f) / 10f == Mathf.Round((Time.time - self.LastFire) * 100f) / 100f)
						{
							elapsedText = (Time.time - self.LastFire).ToString("F1", CultureInfo.InvariantCulture);
						}
						if (elapsedText.Substring(0, 1) == "0")
						{
							elapsedText = elapsedText.Substring(1, elapsedText.Length - 1);
						}
						Menus.AppendMatchAction(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(elapsedText, ","), "Boost"), ","), selectedBoost.ToString()));
						// Resetting LastFire makes the next logged action time itself from this
						// boost.
						self.LastFire = Time.time;
					}
					else
					{
						self.BoostParticles1Opp.startColor = self.BoostParticles0Opp.startColor;
						self.BoostParticles0Opp.Clear();
						self.BoostParticles1Opp.Clear();
						self.BoostParticles0Opp.Play();
						self.BoostParticles1Opp.Play();
						self.KickSource.PlayOneShot(self.Ding, 0.6f);
					}
					// The player's boost waits on Kicked, the opponent's on KickedOpp.
					step = wasYou ? 3 : 5;
				}
				// Steps 3–4 (and 5–6) wait for the kick to start and then to end, so the boost
				// stays active for one kick.
				if (step == 3)
				{
					if (!self.Kicked)
					{
						return YieldDefault(3);
					}
					step = 4;
				}
				if (step == 4)
				{
					if (self.Kicked)
					{
						return YieldDefault(4);
					}
				}
				if (step == 5)
				{
					if (!self.KickedOpp)
					{
						return YieldDefault(5);
					}
					step = 6;
				}
				if (step == 6)
				{
					if (self.KickedOpp)
					{
						return YieldDefault(6);
					}
				}
				// Only the Active flag is cleared; Used stays set, so the icon stays dim for the
				// rest of the match.
				if (wasYou)
				{
					self.BoostActive[selectedBoost] = false;
				}
				else
				{
					self.BoostActiveOpp[selectedBoost] = false;
				}
				YieldDefault(1);
				return false;
			}
		}
	}

	IEnumerator DetectResult() { return new af(this).GetEnumerator(); }
	[System.Serializable]
	internal sealed class af : GenericGenerator<WaitForSeconds>
	{
		internal Game self;

		public af(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new ag(self);
		}

		[System.Serializable]
		internal sealed class ag : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			internal float timer;
			internal Vector3 initialPosition;
			internal bool made;
			internal Game self;

			public ag(Game self_)
			{
				self = self_;
			}

			/// <summary>
			/// State 2 re-runs the tracking test each frame. Once the shot is decided, state 3
			/// comes 0.7 s later and either spawns a new ball or, in GameMode -2, adds or removes
			/// CoinsEarned and starts Game.Menu.LoadGame(0).
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 3:
					if (Menus.GameMode == -2)
					{
						if (made)
						{
							self.AddCurrency(self.CoinsEarned);
						}
						else
						{
							self.AddCurrency(-self.CoinsEarned);
						}
						self.StartCoroutine_Auto(Game.Menu.LoadGame(0));
					}
					else
					{
						self.StartCoroutine_Auto(self.SpawnBall());
						YieldDefault(1);
					}
					return false;
				case 2:
					break;
				default:
					timer = 0f;
					initialPosition = self.Ball.transform.position;
					made = false;
					// Cleared at launch, so boost 1 stays unusable during this shot unless the
					// shot is missed while on fire.
					self.CanReignite = false;
					break;
				}
				// Tracking continues while under 4 s, with the ball still within 4 units of the
				// launch point or above y 3.76, and above y 0.5. When any of these fails before
				// the ball enters the goal box, the shot counts as a miss.
				if (!(timer >= 4f) && (Vector3.Distance(self.Ball.transform.position, initialPosition) < 4f || !(self.Ball.transform.position.y <= 3.76f)) && self.Ball.transform.position.y > 0.5f)
				{
					timer += Time.deltaTime;
					// The shot is made only once the ball is inside the box |x| < 0.38, 25.2 < z <
					// 26.2, y < 4.53; until then the routine waits a frame.
					if (self.Ball.transform.position.y >= 4.53f || self.Ball.transform.position.z <= 25.2f || self.Ball.transform.position.z >= 26.2f || Mathf.Abs(self.Ball.transform.position.x) >= 0.38f)
					{
						return YieldDefault(2);
					}
					made = true;
				}
				self.ResetCamera();
				if (made)
				{
					self.Makes = self.Makes + 1;
					self.KickSource.PlayOneShot(self.Swish, 1f);
					self.KickSource.PlayOneShot(self.FireworksSounds[Random.Range(0, self.FireworksSounds.Length)], 1f);
					self.KickSource.PlayOneShot(self.CrowdCheer, 0.8f);
					self.Ball.rigidbody.velocity = self.Ball.rigidbody.velocity * 0.5f;
					self.ShotsMadeYou = self.ShotsMadeYou + 1;
					// Being on fire doubles the points for a make.
					if (self.YourFire.active)
					{
						self.IncrementScore(2);
					}
					else
					{
						self.IncrementScore(1);
					}
					self.MakesThisGame = self.MakesThisGame + 1;
					self.ConsecutiveMakesYou = self.ConsecutiveMakesYou + 1;
					// The count goes 1, 2, 3, 4, so the fire lights on the fourth make in a row.
					if (self.ConsecutiveMakesYou > 3 && !self.YourFire.active)
					{
						self.Fire(self.YourFire, true);
						Menus.GameCenterSend("Camera", "SetFire", "1", true);
					}
					if (Menus.GameMode != -9)
					{
						Menus.Score("goals");
					}
				}
				else
				{
					self.Misses = self.Misses + 1;
					if (!self.HoldAction)
					{
						self.KickSource.PlayOneShot(self.CrowdBoo, 0.8f);
					}
					if (self.YourFire.active)
					{
						self.Fire(self.YourFire, false);
						Menus.GameCenterSend("Camera", "SetFire", "0", true);
						// A miss while on fire sets CanReignite, which makes boost 1 usable in
						// ManageBoosts.
						self.CanReignite = true;
					}
					self.ConsecutiveMakesYou = 0;
				}
				self.ResultIn = true;
				return Yield(3, new WaitForSeconds(0.7f));
			}
		}
	}

	IEnumerator DetectResultOpp() { return new ah(this).GetEnumerator(); }
	[System.Serializable]
	internal sealed class ah : GenericGenerator<WaitForSeconds>
	{
		internal Game self;

		public ah(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new ai(self);
		}

		[System.Serializable]
		internal sealed class ai : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			internal float timer;
			internal Vector3 initialPosition;
			internal bool made;
			internal Game self;

			public ai(Game self_)
			{
				self = self_;
			}

			/// <summary>
			/// Uses the same tracking test and box as DetectResult, applied to BallOpp. After a 0.7
			/// s pause, state 3 spawns the next opponent ball.
			/// </summary>
			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 3:
					self.StartCoroutine_Auto(self.SpawnBallOpp());
					YieldDefault(1);
					return false;
				case 2:
					break;
				default:
					timer = 0f;
					initialPosition = self.BallOpp.transform.position;
					made = false;
					self.CanReigniteOpp = false;
					break;
				}
				if (!(timer >= 4f) && (Vector3.Distance(self.BallOpp.transform.position, initialPosition) < 4f || !(self.BallOpp.transform.position.y <= 3.76f)) && self.BallOpp.transform.position.y > 0.5f)
				{
					timer += Time.deltaTime;
					if (self.BallOpp.transform.position.y >= 4.53f || self.BallOpp.transform.position.z <= 25.2f || self.BallOpp.transform.position.z >= 26.2f || Mathf.Abs(self.BallOpp.transform.position.x) >= 0.38f)
					{
						return YieldDefault(2);
					}
					made = true;
				}
				if (made)
				{
					self.BallOpp.rigidbody.velocity = self.BallOpp.rigidbody.velocity * 0.5f;
					self.KickSource.PlayOneShot(self.Swish, 0.7f);
					// The opponent's score and fire change here only in single play or a sim; the
					// make count and the streak update in every mode.
					if (self.IsSingle || Menus.IsSim)
					{
						if (self.OppFire.active)
						{
							self.OpponentScore("2");
						}
						else
						{
							self.OpponentScore("1");
						}
					}
					self.ShotsMadeOpp = self.ShotsMadeOpp + 1;
					self.ConsecutiveMakesOpp = self.ConsecutiveMakesOpp + 1;
					// As for the player, the opponent's fire lights on the fourth make in a row.
					if (self.ConsecutiveMakesOpp > 3 && !self.OppFire.active && (self.IsSingle || Menus.IsSim))
					{
						self.Fire(self.OppFire, true);
					}
				}
				else
				{
					if (self.OppFire.active && (self.IsSingle || Menus.IsSim))
					{
						self.CanReigniteOpp = true;
						self.Fire(self.OppFire, false);
					}
					self.ConsecutiveMakesOpp = 0;
				}
				self.ResultInOpp = true;
				return Yield(3, new WaitForSeconds(0.7f));
			}
		}
	}

	IEnumerator Tick() { return new an(this).GetEnumerator(); }
	[System.Serializable]
	internal sealed class an : GenericGenerator<WaitForSeconds>
	{
		internal Game self;

		public an(Game self_)
		{
			self = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new ao(self);
		}

		[System.Serializable]
		internal sealed class ao : GenericGeneratorEnumerator<WaitForSeconds>, System.Collections.IEnumerator
		{
			internal int week;
			internal Game self;

			public ao(Game self_)
			{
				self = self_;
			}

			/// <summary>
			/// Only state 1 is handled, so state 2 falls through to the tick body, and the routine
			/// repeats every second indefinitely.
			/// </summary>
			public override bool MoveNext()
			{
				if (_state == 1)
				{
					return false;
				}
				self.ConquestSecondsRemaining = self.ConquestSecondsRemaining - 1;
				self.LastConquestBoardUpdate = self.LastConquestBoardUpdate + 1;
				self.LastCareerBoardUpdate = self.LastCareerBoardUpdate + 1;
				self.TimeSinceLastCrewButton = self.TimeSinceLastCrewButton + 1;
				self.CrewUpdateConquestSecondsRemaining();
				// A nonzero tuned week that differs from the saved one resets Skulls to 0 and
				// stores the new week, rounded, then saves.
				if (Menus.Tune("TuneConquestWeek") != 0 && Menus.Tune("TuneConquestWeek") != Saver.GetInt("ConquestWeek"))
				{
					Saver.Set("Skulls", 0);
					week = (int)Mathf.Round(Menus.Tune("TuneConquestWeek"));
					Saver.Set("ConquestWeek", week);
					Saver.Save();
				}
				return Yield(2, new WaitForSeconds(1f));
			}
		}
	}
}
