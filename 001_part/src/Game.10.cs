/*
 * Drives the main menu's ticker and a few side screens, and keeps the player's gold and experience
 * in Saver. ReturnToMain rebuilds the ticker from saved skulls, trophies and gold, plus the level
 * and progress that Menus derives from the saved XP. AddCurrency writes gold and redraws its two
 * ticker texts, so EnoughGold and the refresh in ReturnToMain both go through it. Rank names and
 * badges are indexed by level minus one, clamped to their tables. PrizeCounter and Wobble are
 * endless coroutines that update one thing each frame until they are stopped.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class Game : MonoBehaviour {
	public virtual void ReturnToMain() {
		Menu.RestartMenus();
		MainMenu.SetActive(true);
		TickerMenu.SetActive(true);
		MainMenuBall.SetActive(true);
		EquipmentBall.SetActive(false);
		// Adding zero saves and redraws the gold texts without changing the balance.
		AddCurrency(0);
		TickerSkullsText.text = Saver.GetInt("Skulls").ToString();
		TickerSkullsShadowText.text = TickerSkullsText.text;
		TickerTrophiesText.text = Saver.GetInt("Trophies").ToString();
		TickerTrophiesShadowText.text = TickerTrophiesText.text;
		int level = Menu.Level();
		TickerRankValue.text = GetRankName(level) + " (" + level.ToString() + ")";
		Rect fill = TickerRankFill.pixelInset;
		// The bar is 90 scaled pixels wide at full progress; progress 0.25 at scale 2 gives 45.
		fill.width = 90 * Settings.Scale * Menu.Progress();
		TickerRankFill.pixelInset = fill;
		TickerName.text = CompleteTag() + Menus.PlayerName;
		TickerBadge.texture = GetRankBadge(level);
		RefreshTeamName();
		MainRate.gameObject.SetActive(!Saver.GetBoolean("RatedIt"));
	}

	public virtual void ShowPlay() {
		Menu.RestartMenus();
		TickerMenu.SetActive(true);
		MainMenuBall.SetActive(false);
		Menu.Sho("Play");
		PlayInvite.SetActive(GameCenter.Authenticated);
	}

	public virtual void ShowSettings() {
		MainMenu.SetActive(false);
		MainMenuBall.SetActive(false);
		Menu.Sho("Settings");
		SettingsVibrationText.text = (Loc.L("Vibration") + ": " + Loc.L(Saver.GetBoolean("VibrationAllowed") ? "On" : "Off")).ToUpper();
		// Only the first eight characters of the device ID are shown as the friend code.
		SettingsFriendCode.text = Settings.DeviceID.Length > 8 ? Settings.DeviceID.Substring(0, 8).ToUpper() : Settings.DeviceID.ToUpper();
	}

	public virtual void ShowCountry() {
		MainMenu.SetActive(false);
		MainMenuBall.SetActive(false);
		CountryMenu.SetActive(true);
		CountryName.text = Sport.Equipment[0].Items[CountryVisible].Name.ToUpper();
		// The name is read by index from the first equipment list, but the flag texture is set
		// only when the index is inside Countries.
		if (CountryVisible < Countries.Length) CountryCountry.texture = Countries[CountryVisible];
	}

	public virtual void SetCountry(bool you, int country) {
		if (you) CountryVisible = country; else OpponentCountry = country;
	}

	public virtual void ChooseBall(bool you, int item) {
		// Item 10 shows the diamond texture only with the pro pack; otherwise the item is clamped
		// into the colour textures, so an out-of-range item takes the nearest end.
		Texture texture = item == 10 && Saver.GetBoolean("ProPack") ? DiamondBallTexture : BallColorTextures[Mathf.Clamp(item, 0, BallColorTextures.Length - 1)];
		if (you) BallMat.mainTexture = texture; else BallOppMat.mainTexture = texture;
	}

	public virtual void AddCurrency(int amount) {
		Saver.Set("Currency", Saver.GetInt("Currency") + amount);
		Saver.Save();
		TickerCurrencyText.text = Saver.GetInt("Currency").ToString();
		TickerCurrencyShadowText.text = TickerCurrencyText.text;
	}

	public virtual bool EnoughGold(int cost) {
		// On success the cost is already taken, so a caller that gets true must not charge again.
		if (Saver.GetInt("Currency") < cost) {
			Menu.Popup("Not Enough Gold", "You need " + cost.ToString() + " gold. Visit the shop to get more.");
			return false;
		}
		AddCurrency(-cost);
		return true;
	}

	public virtual void AddXP(int amount) {
		Saver.Set("XP", Menu.Experience() + amount);
		Saver.Save();
	}

	public virtual string GetRankName(int level) {
		// Level 1 maps to the first name, levels past the table repeat the last name, and level 0
		// or below gives the first.
		return RankNames[Mathf.Clamp(level - 1, 0, RankNames.Length - 1)];
	}

	public virtual Texture2D GetRankBadge(int level) {
		return RankBadges[Mathf.Clamp(level - 1, 0, RankBadges.Length - 1)];
	}

	public int[] LoginPrizeTable() {
		return LoginPrizes;
	}

	public virtual IEnumerator PrizeCounter() {
		while (true) {
			long last;
			long.TryParse(Saver.Get("LastPrizeTime"), out last);
			// LastPrizeTime holds unix seconds, so it is scaled to milliseconds before subtracting
			// and the result is turned back into seconds; a missing or unparsable value counts as
			// a full interval elapsed, which makes the prize claimable.
			Menus.TimeSinceLastPrize = last > 0 ? (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - last * 1000) / 1000f : Menu.TimeBetweenPrizes;
			float left = Menu.TimeBetweenPrizes - Menus.TimeSinceLastPrize;
			// With 3725 seconds left the text reads 01:02:05; at zero or below it offers the claim
			// instead.
			if (left <= 0) StorePrizeText.text = Loc.L("Claim").ToUpper();
			else StorePrizeText.text = ((int)left / 3600).ToString("00") + ":" + ((int)left % 3600 / 60).ToString("00") + ":" + ((int)left % 60).ToString("00");
			// During the tutorial the button colour is left to the tutorial's own flashing.
			if (!Menus.IsTutorial) StorePrize.color = new Color(0.5f, 0.5f, 0.5f, left <= 0 ? 0.5f : 0.2f);
			yield return null;
		}
	}

	public virtual IEnumerator Wobble(Vector3 angles) {
		while (true) {
			float t = Time.time;
			// X sways with a sine and Y with a cosine at 0.7 of that rate, both scaled by
			// CameraSwayAmp around the given angles; a larger CameraSwaySpeed slows the sway.
			transform.eulerAngles = angles + new Vector3(Mathf.Sin(t / CameraSwaySpeed) * CameraSwayAmp, Mathf.Cos(t / CameraSwaySpeed * 0.7f) * CameraSwayAmp, 0);
			yield return null;
		}
	}
}
