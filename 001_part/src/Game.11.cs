using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

public partial class Game : MonoBehaviour
{
	/// <summary>
	/// Each frame: the bars, the shadows under both balls, and the swipe shot. A touch that begins while a shot may be
	/// taken and ends above where it began kicks your ball; the swipe's angle from straight up gives the sideways
	/// speed (none while boost 0 is active), launched the way ReceiveKickOpp launches the opponent's ball.
	/// </summary>
	public virtual void Update()
	{
		if (!BarsInstantaneous)
			BarsCounter = Mathf.MoveTowards(BarsCounter, BarsVisible ? 1 : 0, Time.deltaTime * 3);
		BarsMenu.SetActive(BarsCounter > 0);
		BarsTop.color = new Color(0, 0, 0, 0.5f * BarsCounter);
		BarsBottom.color = BarsTop.color;

		Shadow.position = new Vector3(Ball.transform.position.x, Shadow.position.y, Ball.transform.position.z);
		Shadow2.position = new Vector3(Ball.transform.position.x, Shadow2.position.y, Ball.transform.position.z);
		ShadowOpp.position = new Vector3(BallOpp.transform.position.x, ShadowOpp.position.y, BallOpp.transform.position.z);
		ShadowOpp2.position = new Vector3(BallOpp.transform.position.x, ShadowOpp2.position.y, BallOpp.transform.position.z);

		if (Input.touchCount == 0)
			return;
		Touch touch = Input.GetTouch(0);
		bool canKick = Menus.GameMode != 0 && !HoldAction && !CantKick && !Kicked && !PreventKick && !ChoosingShots
			&& !Menus.GameEnded && !PopupMenu.activeInHierarchy;
		if (touch.phase == TouchPhase.Began) {
			MidSwipe = canKick;
			TouchStart = touch.position;
			return;
		}
		if (!MidSwipe || (touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled))
			return;
		MidSwipe = false;
		Vector2 swipe = touch.position - TouchStart;
		if (!canKick || swipe.y < 20 * Settings.Scale)
			return;

		float side = Mathf.Atan2(swipe.x, swipe.y) * Mathf.Rad2Deg * 0.15f * YourResistance * Menus.Tune("TuneSensitivity");
		Kicked = true;
		CantKick = true;
		KicksThisGame++;
		YourTrail.time = 0.5f;
		KickSource.PlayOneShot(KickSounds[UnityEngine.Random.Range(0, KickSounds.Length)], 0.4f);
		Ball.rigidbody.useGravity = true;
		float heading = Mathf.Atan2(-Ball.transform.position.x, -Ball.transform.position.z + 25.613f);
		Vector2 kick = new Vector2(BoostActive[0] ? 0 : side, 0);
		float distance = Vector2.Distance(new Vector2(Ball.transform.position.x, Ball.transform.position.z), new Vector2(0, 25.6133f));
		kick.y = distance * (1.162f + (2.6f - Ball.transform.position.y) * 0.02f) + Mathf.Abs(kick.x) / 2;
		float range = 1 + Mathf.Clamp(distance, 0, 27) / 27 * 0.5f;
		kick.y /= -0.24f * range * range + 1.9f * range - 0.66f;
		float forward = kick.y;
		kick = new Vector2(Mathf.Sin(heading) * kick.y + Mathf.Cos(heading) * kick.x, -Mathf.Sin(heading) * kick.x + Mathf.Cos(heading) * kick.y);
		Ball.collider.enabled = true;
		Ball.rigidbody.velocity = new Vector3(kick.x, 12 * range, kick.y);
		Ball.rigidbody.angularVelocity = Ball.transform.TransformDirection(new Vector3(0, 0, -forward) * 2);
		StartCoroutine("DetectResult");

		Menus.GameCenterSend("Camera", "ReceiveKickOpp", side.ToString("F3", CultureInfo.InvariantCulture), true);
		if (Menus.MatchAction != string.Empty)
			Menus.AppendMatchAction(",,");
		Menus.AppendMatchAction((Time.time - LastFire).ToString("F2", CultureInfo.InvariantCulture) + "," + side.ToString("F3", CultureInfo.InvariantCulture));
		LastFire = Time.time;
	}

	/// <summary>Places your ball at your next spot, held still until the swipe.</summary>
	public virtual IEnumerator SpawnBall()
	{
		while (Menus.GameEnded)
			yield return null;
		YourTrail.time = 0;
		Vector2 spot = WorldPosition(true, ShotsMadeYou);
		float angle = Mathf.Atan2(-spot.x, -spot.y + 25.613f);
		Ball.collider.enabled = false;
		Ball.transform.position = new Vector3(spot.x + 1.2f * Mathf.Sin(angle), 2.6f, spot.y + 1.2f * Mathf.Cos(angle));
		Ball.transform.eulerAngles = new Vector3(0, 90 + angle * Mathf.Rad2Deg, 0);
		Ball.rigidbody.velocity = Vector3.zero;
		Ball.rigidbody.angularVelocity = Vector3.zero;
		Ball.rigidbody.useGravity = false;
		Kicked = false;
		ResultIn = false;
		CantKick = false;
	}

	/// <summary>
	/// The spot (x, z) of a side's shot after that many makes: the shot battle's chosen spots (GameMode 1), half court
	/// (GameMode -2), otherwise a step of TuneSeasonStepScalar back from SeasonStartingPosition per make, starting
	/// over after TuneSeasonStepsIn steps.
	/// </summary>
	public virtual Vector2 WorldPosition(bool you, int shot)
	{
		if (Menus.GameMode == -2)
			return Vector2.zero;
		if (Menus.GameMode == 1 && WorldPositions != null)
			return WorldPositions[Mathf.Clamp(shot, 0, ShotsChosenSoFar - 1)];
		int steps = Mathf.Max(1, (int)Menus.Tune("TuneSeasonStepsIn"));
		return SeasonStartingPosition - new Vector2(0, Menus.Tune("TuneSeasonStepScalar") * (shot % steps));
	}

	/// <summary>The computer's shot: its sideways error shrinks as OppDifficulty grows.</summary>
	public virtual void SimKickOpp()
	{
		float error = UnityEngine.Random.Range(-1f, 1f) * (1.5f - OppDifficulty);
		StartCoroutine(ReceiveKickOpp(error.ToString("F3", CultureInfo.InvariantCulture)));
	}

	public virtual void ReceiveBoostOpp(string boost)
	{
		StartCoroutine(UseBoost(false, int.Parse(boost)));
	}

	public virtual void OpponentScore(string amount)
	{
		OppScore += int.Parse(amount);
		ScoreFontOpp.text = OppScore.ToString();
	}

	public virtual void IncrementScore(int amount)
	{
		YourScore += amount;
		ScoreFontYou.text = YourScore.ToString();
	}

	public virtual void Fire(GameObject fire, bool on)
	{
		if (on && !fire.activeSelf)
			KickSource.PlayOneShot(FireLight, 1);
		fire.SetActive(on);
	}

	public virtual void SetFire(string on)
	{
		Fire(OppFire, on == "1");
	}

	public virtual void ReceiveChoosePosition(string position)
	{
		string[] xy = position.Split(',');
		ReceivedPosition = new Vector2(float.Parse(xy[0], CultureInfo.InvariantCulture), float.Parse(xy[1], CultureInfo.InvariantCulture));
	}

	public virtual void ConfirmGameOver(string confirmed)
	{
		OppConfirmedGameOver = true;
	}

	public virtual void SetNames(string names)
	{
		string[] both = names.Split(',');
		YourName = both[0];
		OppName = both[1];
	}

	/// <summary>Clears the last match's state; the gold it earned stays for the heave and the video.</summary>
	public virtual void ResetVariables()
	{
		YourScore = 0;
		OppScore = 0;
		Makes = 0;
		Misses = 0;
		ConsecutiveMakesYou = 0;
		ConsecutiveMakesOpp = 0;
		Kicked = false;
		KickedOpp = false;
		ResultIn = false;
		ResultInOpp = false;
		AcceptOppKick = false;
		MidSwipe = false;
		HoldAction = true;
		CantKick = true;
		PreventKick = false;
		IsHalfWay = false;
		BoostTutorial = false;
		ReceivedPosition = Vector2.zero;
		SeasonStartingPosition = new Vector2(0, 20);
		Fire(YourFire, false);
		Fire(OppFire, false);
		ScoreCenterMiddleMenu.SetActive(Menus.GameMode != 0 && Menus.GameMode != -9);
		WaitPopupMenu.SetActive(false);
		for (int i = 0; i < Boosts.Length; i++)
			Boosts[i].gameObject.SetActive(true);
		ToggleBars(Menus.GameMode != 0 && Menus.GameMode != -9, true);
	}

	/// <summary>Straightens the match camera; its position is set by Begin.</summary>
	public virtual void ResetCamera()
	{
		StopCoroutine("Wobble");
		transform.eulerAngles = Vector3.zero;
		Shake = Vector2.zero;
	}

	public virtual void ToggleBars(bool visible, bool instantaneous)
	{
		BarsVisible = visible;
		BarsInstantaneous = instantaneous;
		if (instantaneous)
			BarsCounter = visible ? 1 : 0;
	}

	public virtual IEnumerator EnableOrtho()
	{
		yield return null;
		CameraOrtho.enabled = true;
	}

	/// <summary>Shows the wait popup when the end of the clock still waits on a shot in flight.</summary>
	public virtual IEnumerator ShowWaitPopup()
	{
		yield return new WaitForSeconds(0.5f);
		if (Menus.GameEnded && (KickedOpp && !ResultInOpp || Kicked && !ResultIn || Menus.GameMode > 0 && !Menus.IsSim && !OppConfirmedGameOver))
			WaitPopupMenu.SetActive(true);
	}

	/// <summary>The used boost's icon rises and fades.</summary>
	public virtual IEnumerator ShuffleBoost(bool you, int boost)
	{
		GUITexture icon = BoostsUsed[boost];
		Rect start = Boosts[boost].pixelInset;
		icon.gameObject.SetActive(true);
		for (float t = 0; t < 1; t += Time.deltaTime * 2) {
			Rect inset = start;
			inset.y = start.y + 40 * Settings.Scale * t;
			icon.pixelInset = inset;
			icon.color = new Color(0.5f, 0.5f, 0.5f, 0.5f * (1 - t));
			yield return null;
		}
		icon.pixelInset = start;
		icon.gameObject.SetActive(false);
	}

	/// <summary>The boosted side's ball flashes while the boost lasts.</summary>
	public virtual IEnumerator FlashBoost(bool you, int boost)
	{
		Material flash = you ? BallColMat : BallColOppMat;
		Color start = flash.color;
		while (you ? BoostActive[boost] : BoostActiveOpp[boost]) {
			Color color = start;
			color.a = start.a * (0.5f + 0.5f * Mathf.Sin(FlashBoostCounter));
			flash.color = color;
			yield return null;
		}
		flash.color = start;
	}

	/// <summary>The computer's ball wavers while it hesitates.</summary>
	public virtual IEnumerator FakeShake()
	{
		Vector3 angles = BallOpp.transform.eulerAngles;
		for (float t = 0; t < 0.5f && !KickedOpp; t += Time.deltaTime) {
			Shake = new Vector2(UnityEngine.Random.Range(-6f, 6f), UnityEngine.Random.Range(-6f, 6f)) * (1 - t / 0.5f);
			BallOpp.transform.eulerAngles = angles + new Vector3(Shake.x, 0, Shake.y);
			yield return null;
		}
		if (!KickedOpp)
			BallOpp.transform.eulerAngles = angles;
		Shake = Vector2.zero;
	}

	public virtual IEnumerator BounceSpotArrow()
	{
		while (true) {
			Color color = ScoreSpotArrow.color;
			color.a = 0.35f + 0.15f * Mathf.Sin(Time.time * 8);
			ScoreSpotArrow.color = color;
			yield return null;
		}
	}

	/// <summary>The hand shows where to tap, fading in and out.</summary>
	public virtual IEnumerator ChooseSpotsTapAnimation()
	{
		while (true) {
			for (float t = 0; t < 1; t += Time.deltaTime * 1.5f) {
				Color color = ChooseShotsHand.color;
				color.a = 0.5f * Mathf.Sin(t * Mathf.PI);
				ChooseShotsHand.color = color;
				yield return null;
			}
		}
	}

	/// <summary>The refused area flashes red once.</summary>
	public virtual IEnumerator FlashRedArea()
	{
		RedArea.SetActive(true);
		for (float a = 0.5f; a > 0; a -= Time.deltaTime) {
			Color color = RedAreaMaterial.color;
			color.a = a;
			RedAreaMaterial.color = color;
			yield return null;
		}
		RedArea.SetActive(false);
	}

	public virtual IEnumerator TutorialFlash(GUITexture target)
	{
		while (true) {
			float grey = 0.5f + 0.25f * Mathf.Sin(Time.time * 10);
			target.color = new Color(grey, grey, grey, 0.5f);
			yield return null;
		}
	}
}
