/*
 * Runs the menu layer shared with Game. Each frame, touches are hit-tested against GUI textures,
 * and the pressed object's name goes to Game.ButtonWasPressed; Begins and Trim then let handlers
 * read that name. Menus are found by object name and shown or hidden with Sho, Hid and
 * RestartMenus, and one popup object serves both one-button notices and two-button questions.
 * Static fields hold match state (mode, recorded-opponent flag, recorded plays) and the tuning
 * table, which other classes share. The rest wraps saved experience and levels, the daily prize,
 * store purchases, ads, Game Center and share links.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MenuColor {
	public Color Col;
	public MenuColor(Color col) { Col = col; }
}

public partial class Menus : MonoBehaviour {
	/// <summary>
	/// 0 is the menus. Load sets this before Begin runs, and other code treats 1 as the shot
	/// battle, -2 as half court and -9 as training.
	/// </summary>
	public static int GameMode = 0;
	/// <summary>
	/// The previous mode; MenuReturnAd reads it to skip the ad when the menus themselves were the
	/// last mode.
	/// </summary>
	public static int LastMode = 0;
	public static bool IsSim;
	public static bool IsTutorial;
	public static string TutorialAllow = string.Empty;
	public static int TutorialState;
	public static string PopupInstance = string.Empty;
	public static string PlayerName = string.Empty;
	public static bool GameEnded;
	public static bool FoundOpponent;
	public static bool FirstOpen = true;
	public static bool IsFriendMatch;
	public static int RandomSeed;
	public static Touch[] Touches = new Touch[0];
	public static AudioSource EffectsSource;
	public static float TimeSinceLastPrize;
	/// <summary>
	/// Your plays this match as comma text, appended by Game.Update and then uploaded and cleared
	/// by ReportYourSimData.
	/// </summary>
	public static string MatchAction = string.Empty;
	public static string MatchActionOpp = string.Empty;
	/// <summary>
	/// Filled by TuneAdd. Tune returns 0 for names never added, so divisors taken from it need a
	/// floor, as WorldPosition and RefillStamina apply.
	/// </summary>
	static Dictionary<string, float> Tunes = new Dictionary<string, float>();
	static readonly string[] RivalNames = { "Marcus", "Tyrell", "Andre", "Kobe", "Jalen", "Dante", "Malik", "Darius", "Isaiah", "Trey", "Quinn", "Rico" };

	public AudioSource Effects;
	public GUITexture Fader;
	public GUIText PopupTitle;
	public GUIText PopupBody;
	public GUITexture PopupOne;
	public GUITexture PopupTwo1;
	public GUITexture PopupTwo2;
	public GUIText PopupTwo1Text;
	public GUIText PopupTwo2Text;
	public GUIText LoadingText;
	public GUITexture LoadingCover;
	public GUIText LoadingMatchText;

	// The code reads 0 (normal), 10 (dim), 12 (victory), 13 (defeat) and 18 (warning); the others are plain white.
	public MenuColor[] Colors = {
		new MenuColor(Color.white), new MenuColor(Color.white), new MenuColor(Color.white), new MenuColor(Color.white),
		new MenuColor(Color.white), new MenuColor(Color.white), new MenuColor(Color.white), new MenuColor(Color.white),
		new MenuColor(Color.white), new MenuColor(Color.white), new MenuColor(new Color(0.5f, 0.5f, 0.5f, 0.5f)), new MenuColor(Color.white),
		new MenuColor(new Color(0.4f, 1f, 0.4f, 1f)), new MenuColor(new Color(1f, 0.3f, 0.3f, 1f)), new MenuColor(Color.white),
		new MenuColor(Color.white), new MenuColor(Color.white), new MenuColor(Color.white), new MenuColor(new Color(1f, 0.2f, 0.1f, 1f))
	};
	/// <summary>
	/// The characters KeyboardEntry accepts for names; anything else that is typed is dropped.
	/// </summary>
	public string KeyboardName = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789 .-_!?'";
	public string KeyboardLetNum = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";
	/// <summary>
	/// The interval between daily prizes: 86400 seconds, one day.
	/// </summary>
	public float TimeBetweenPrizes = 86400;

	/// <summary>
	/// The name of the last pressed object, read by Begins and Trim.
	/// </summary>
	string Pressed = string.Empty;
	/// <summary>
	/// Each Fade takes a new number; an older fade stops as soon as a newer one starts.
	/// </summary>
	int FadeNumber;
	Game game;

	Game TheGame {
		get {
			// Looked up once and cached after that.
			if (game == null) game = GetComponent<Game>();
			return game;
		}
	}

	void Awake() {
		PlayerName = Saver.Get("PlayerName");
		EffectsSource = Effects;
		AudioListener.volume = Saver.GetBoolean("MuteIt") ? 0f : 1f;
		Fader.color = new Color(0f, 0f, 0f, 0f);
		Fader.enabled = false;
	}

	void Update() {
		// Only touches that begin this frame press buttons, so a held finger presses once.
		Touches = Input.touches;
		foreach (Touch touch in Touches) {
			if (touch.phase != TouchPhase.Began) continue;
			GUITexture button = ButtonAt(touch.position);
			if (button != null) Press(button.gameObject.name);
		}
	}

	// The topmost texture under the finger takes the touch: the one with the highest z, as the engine's GUI layer tests hits.
	GUITexture ButtonAt(Vector2 position) {
		// While a popup is open, only objects whose names start with "Popup" can be hit.
		bool popupOpen = Get("PopupMenu") != null && Get("PopupMenu").activeInHierarchy;
		GUITexture top = null;
		foreach (GUITexture button in FindObjectsOfType(typeof(GUITexture))) {
			// The fader and the loading cover are skipped, so they never take a press.
			if (!button.enabled || button == Fader || button == LoadingCover) continue;
			if (popupOpen && !button.gameObject.name.StartsWith("Popup")) continue;
			if (button.HitTest(position) && (top == null || button.transform.position.z > top.transform.position.z)) top = button;
		}
		return top;
	}

	void Press(string name) {
		// In the tutorial only the one allowed name counts, and each accepted press advances
		// TutorialState.
		if (IsTutorial) {
			if (name != TutorialAllow) return;
			TutorialState++;
		}
		Pressed = name;
		// Any Popup button closes the popup before Game handles the press, so a handler can open a
		// new one.
		if (name.StartsWith("Popup")) ClosePopup();
		if (name == "LeaderboardsExit") Hid("Leaderboards");
		TheGame.ButtonWasPressed(name);
	}

	public bool Begins(string prefix) {
		return Pressed.StartsWith(prefix);
	}

	public int Trim() {
		// Reads the trailing digits: "CrewJoinBox12" gives 12, and a name with no trailing digits
		// gives 0. A run of digits too long for int makes int.Parse throw.
		int start = Pressed.Length;
		while (start > 0 && char.IsDigit(Pressed[start - 1])) start--;
		return start < Pressed.Length ? int.Parse(Pressed.Substring(start)) : 0;
	}

	public GameObject Get(string name) {
		// FindObjectsOfTypeAll includes inactive objects, so hidden menus can be found; the first
		// object with the exact name wins.
		foreach (GameObject candidate in Resources.FindObjectsOfTypeAll(typeof(GameObject))) {
			if (candidate.name == name) return candidate;
		}
		return null;
	}

	GameObject MenuObject(string name) {
		// A name resolves to "<name>Menu" first, then to the bare name.
		GameObject menu = Get(name + "Menu");
		return menu != null ? menu : Get(name);
	}

	public void Sho(string name) {
		GameObject menu = MenuObject(name);
		if (menu != null) menu.SetActive(true);
	}

	public void Hid(string name) {
		GameObject menu = MenuObject(name);
		if (menu != null) menu.SetActive(false);
		// Hiding "Popup" also turns off every popup part.
		if (name == "Popup") ClosePopup();
	}

	// Hides every menu but those inside another menu (tabs keep their state and show again with it). A one-button notice
	// stays until its button is pressed; a question (two buttons) belongs to the screen it asked on and is closed.
	public void RestartMenus() {
		// The open notice is found before the sweep so that the sweep can exempt it.
		GameObject notice = PopupOne.gameObject.activeInHierarchy ? Get("PopupMenu") : null;
		foreach (GameObject menu in Resources.FindObjectsOfTypeAll(typeof(GameObject))) {
			Transform parent = menu.transform.parent;
			// Left alone are the Menus object itself, the open notice, and menus whose parent is
			// another menu.
			if (menu.name.EndsWith("Menu") && menu != gameObject && menu != notice && (parent == null || !parent.name.EndsWith("Menu"))) menu.SetActive(false);
		}
		if (notice == null) ClosePopup();
	}

	public void Popup(string title, string body) {
		PopupTitle.text = title;
		// The body is wrapped at 30 characters per line.
		PopupBody.text = BreakText(body, 30);
		Sho("Popup");
		PopupOne.gameObject.SetActive(true);
		PopupTwo1.gameObject.SetActive(false);
		PopupTwo2.gameObject.SetActive(false);
		PopupTwo1Text.gameObject.SetActive(false);
		PopupTwo2Text.gameObject.SetActive(false);
		PopupTitle.gameObject.SetActive(true);
		PopupBody.gameObject.SetActive(true);
	}

	/// <summary>
	/// The chosen button is matched later through PopupInstance. The yes and no labels default to
	/// Loc's "Yes" and "No".
	/// </summary>
	public void Popup2(string title, string body, string instance, string yes = null, string no = null) {
		Popup(title, body);
		PopupInstance = instance;
		PopupOne.gameObject.SetActive(false);
		PopupTwo1.gameObject.SetActive(true);
		PopupTwo2.gameObject.SetActive(true);
		PopupTwo1Text.gameObject.SetActive(true);
		PopupTwo2Text.gameObject.SetActive(true);
		PopupTwo1Text.text = yes != null ? yes : Loc.L("Yes");
		PopupTwo2Text.text = no != null ? no : Loc.L("No");
	}

	void ClosePopup() {
		GameObject popup = Get("PopupMenu");
		if (popup != null) popup.SetActive(false);
		foreach (Component part in new Component[] { PopupTitle, PopupBody, PopupOne, PopupTwo1, PopupTwo2, PopupTwo1Text, PopupTwo2Text }) {
			if (part != null) part.gameObject.SetActive(false);
		}
	}

	public IEnumerator KeyboardEntry(GUIText target, int maxLength, string allowed, Action onChange = null) {
		TouchScreenKeyboard keyboard = TouchScreenKeyboard.Open(target.text);
		string last = target.text;
		while (true) {
			string typed = string.Empty;
			// The text is rebuilt from the keyboard each frame, keeping only allowed characters
			// and stopping at maxLength.
			foreach (char c in keyboard.text) {
				if (allowed.IndexOf(c) >= 0 && typed.Length < maxLength) typed += c;
			}
			// onChange runs only when the filtered text differs, not on every frame.
			if (typed != last) {
				last = typed;
				target.text = typed;
				if (onChange != null) onChange();
			}
			// Entry ends when the keyboard is done or dismissed, and the last filtered text stays
			// on the target.
			if (keyboard.done || !keyboard.active) yield break;
			yield return null;
		}
	}

	public void Login() {
		StartCoroutine(AskName());
	}

	IEnumerator AskName() {
		GUIText entry = TheGame.TickerName;
		// The prompt repeats until the name holds something other than spaces.
		do {
			entry.text = PlayerName;
			yield return StartCoroutine(KeyboardEntry(entry, 16, KeyboardName));
		} while (entry.text.Trim() == string.Empty);
		PlayerName = entry.text.Trim();
		Saver.Set("PlayerName", PlayerName);
		Saver.Save();
		if (TheGame.MainMenu.activeInHierarchy) TheGame.ReturnToMain();
	}

	public IEnumerator LoadGame(int mode) {
		// Load runs on Menus, so it survives the Game.StopAllCoroutines call inside it.
		StartCoroutine(Load(mode));
		yield break;
	}

	IEnumerator Load(int mode) {
		yield return StartCoroutine(Fade(0.5f));
		// This ends PrizeCounter, Wobble and any match coroutines before Begin starts the new
		// mode.
		TheGame.StopAllCoroutines();
		LastMode = GameMode;
		GameMode = mode;
		GameEnded = false;
		// Going back to the menus clears IsSim; starting a match clears the previous recorded
		// plays.
		if (mode == 0) IsSim = false; else MatchAction = string.Empty;
		TheGame.StartCoroutine(TheGame.Begin(mode));
		StartCoroutine(Fade(0));
	}

	public IEnumerator Fade(float alpha) {
		int number = ++FadeNumber;
		Fader.enabled = true;
		Fader.gameObject.SetActive(true);
		Color color = Fader.color;
		// Alpha moves at 1.5 per second, so fading from 0 to 0.5 takes a third of a second.
		while (color.a != alpha && number == FadeNumber) {
			color.a = Mathf.MoveTowards(color.a, alpha, Time.deltaTime * 1.5f);
			Fader.color = color;
			yield return null;
		}
		// Only the latest fade, and only a fade to zero, disables the fader, so a newer fade-in is
		// not cut off.
		if (number == FadeNumber && alpha == 0) Fader.enabled = false;
	}

	public IEnumerator FadeAudio(AudioSource source, float volume, float seconds) {
		float start = source.volume;
		for (float t = 0; t < seconds; t += Time.deltaTime) {
			source.volume = Mathf.Lerp(start, volume, t / seconds);
			yield return null;
		}
		source.volume = volume;
	}

	public void LoadingDark(string text) {
		LoadingExit(text);
		LoadingCover.enabled = true;
	}

	public void LoadingExit(string text) {
		Sho("Loading");
		LoadingText.text = text;
		LoadingCover.enabled = false;
	}

	public void LoadingMatchTextSet(string text) {
		LoadingMatchText.text = text;
	}

	public string BreakText(string text, int width) {
		string result = string.Empty;
		string line = string.Empty;
		foreach (string word in text.Split(' ')) {
			// A word moves to a new line when it would pass the width; a single word longer than
			// the width stays whole on its own line.
			if (line.Length > 0 && line.Length + 1 + word.Length > width) {
				result += line + "\n";
				line = word;
			} else line = line.Length > 0 ? line + " " + word : word;
		}
		return result + line;
	}

	public int Experience() {
		return Saver.GetInt("XP");
	}

	public int ExperienceForCompletingLevel(int level) {
		return 100 * level;
	}

	public int TotalExperienceAtLevel(int level) {
		// Total XP needed to reach a level: 0 at level 1, 100 at 2 and 300 at 3, consistent with
		// 100 per level in ExperienceForCompletingLevel.
		return 50 * level * (level - 1);
	}

	public int Level() {
		int level = 1;
		while (TotalExperienceAtLevel(level + 1) <= Experience()) level++;
		return level;
	}

	public float Progress() {
		int level = Level();
		// At 350 XP, level 3 spans 300 points starting at 300, so progress is 50/300, about 0.17.
		return (Experience() - TotalExperienceAtLevel(level)) * 1f / ExperienceForCompletingLevel(level);
	}

	public IEnumerator ClaimPrizeHit(bool inStore) {
		int[] prizes = TheGame.LoginPrizeTable();
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		long last;
		long.TryParse(Saver.Get("LastPrizeTime"), out last);
		int logins = 1;
		// A claim within two prize intervals of the last one continues the streak, capped at the
		// table length; otherwise the streak restarts at day 1, which is prize index 0.
		if (last > 0 && now - last < 2 * TimeBetweenPrizes) logins = Mathf.Min(Saver.GetInt("ConsecutiveLogins") + 1, prizes.Length);
		Saver.Set("ConsecutiveLogins", logins);
		// Stored as unix-seconds text, which PrizeCounter reads back.
		Saver.Set("LastPrizeTime", now.ToString());
		Saver.Set("ClaimedAPrizeEver", true);
		Saver.Save();
		TimeSinceLastPrize = 0;
		TheGame.AddCurrency(prizes[logins - 1]);
		if (inStore) TheGame.ShowStore();
		if (IsTutorial) {
			Hid("Store");
			TheGame.MainMenuBall.SetActive(true);
		}
		yield break;
	}

	public string PurchasableItemCost(string id) {
		return Store.Price(id);
	}

	public void Purchase(string id) {
		// Grant runs only when the store reports a payment.
		Store.Buy(id, paid => { if (paid) Grant(id); });
	}

	void Grant(string id) {
		// The digits after "gold" index the five amounts, so "gold2" grants 600.
		if (id.StartsWith("gold")) TheGame.AddCurrency(new int[] { 100, 250, 600, 1500, 4000 }[int.Parse(id.Substring(4))]);
		else if (id == "doubler") Saver.Set("Doubler", true);
		else if (id == "propack") Saver.Set("ProPack", true);
		else if (id == "boosts") for (int i = 0; i < TheGame.Boosts.Length; i++) Saver.Set("Boosts" + i, Saver.GetInt("Boosts" + i) + 5);
		Saver.Save();
		// If the store is open it is redrawn so the new balances show.
		if (Get("StoreMenu") != null && Get("StoreMenu").activeInHierarchy) TheGame.ShowStore();
	}

	public void Restore() {
		// Restored ids go through the same Grant as new purchases.
		Store.Restore(Grant);
	}

	bool AdsRemoved() {
		// Either the doubler or the pro pack turns off interstitial ads.
		return Saver.GetBoolean("Doubler") || Saver.GetBoolean("ProPack");
	}

	public void FirstAd() {
		if (!AdsRemoved()) Ads.ShowInterstitial();
	}

	public void MenuReturnAd() {
		// No ad is shown when the previous mode was the menus.
		if (LastMode != 0 && !AdsRemoved()) Ads.ShowInterstitial();
	}

	public bool CachedVideo() {
		return Ads.VideoReady;
	}

	public IEnumerator RunVideo() {
		bool ended = false;
		bool watched = false;
		Ads.PlayVideo(w => { watched = w; ended = true; });
		while (!ended) yield return null;
		if (watched) TheGame.CompletedRewardedVideo(2);
	}

	public void Achievement(string id, float percent) {
		GameCenter.ReportAchievement(id, percent);
	}

	public void ShowLeaderboards() {
		GameCenter.ShowLeaderboards();
		Sho("Leaderboards");
	}

	public void GameCenterInviteFriend(int mode) {
		if (!GameCenter.FindMatch()) Popup("Invite", "No friends are available to play right now.");
	}

	public IEnumerator RematchProcessBegan() {
		if (!GameCenter.FindMatch()) yield break;
	}

	public void ShareTwitter(string text) {
		Application.OpenURL("https://studio.example/share/post?text=" + WWW.EscapeURL(text));
	}

	public void ShareFacebook(string url) {
		Application.OpenURL("https://studio.example/share/link?u=" + WWW.EscapeURL(url));
	}

	public static void AppendMatchAction(string s) {
		MatchAction += s;
	}

	public static float Tune(string name) {
		float value;
		return Tunes.TryGetValue(name, out value) ? value : 0f;
	}

	public static void TuneAdd(string name, float value) {
		Tunes[name] = value;
	}

	public static void Score(string name, int amount = 1) {
		Saver.Set(name, Saver.GetInt(name) + amount);
		Saver.Save();
		GameCenter.ReportScore(name, Saver.GetInt(name));
	}

	public static void HighScore(string name, int value) {
		// Only a new best is saved and reported.
		if (value <= Saver.GetInt(name)) return;
		Saver.Set(name, value);
		Saver.Save();
		GameCenter.ReportScore(name, value);
	}

	public static void GameCenterSend(string target, string method, string arg, bool reliable) {
		// Messages reach the peer only in the shot battle (mode 1) against a live player, not a
		// recorded one.
		if (GameMode == 1 && !IsSim) GameCenter.Send(target, method, arg, reliable);
	}

	public static void GenerateRandom() {
		// The seed lies in ±1..999 and is never zero.
		RandomSeed = UnityEngine.Random.Range(1, 1000) * (UnityEngine.Random.value < 0.5f ? -1 : 1);
		string you = PlayerName != string.Empty ? PlayerName : "You";
		// Falls back to "You" when no name is set, and picks the rival from the fixed list.
		Game.Menu.SendMessage("SetNames", you + "," + RivalNames[UnityEngine.Random.Range(0, RivalNames.Length)]);
	}

	public static void SendEmail(string subject, string body) {
		Application.OpenURL("mailto:?subject=" + Game.NEscapeURL(subject) + "&body=" + Game.NEscapeURL(body));
	}

	public static void SendText(string body) {
		Application.OpenURL("sms:?body=" + Game.NEscapeURL(body));
	}

	public static string GenerateAllLinks() {
		return GenerateGoogleLink(App.BundleID) + "\n" + GenerateAmazonLink(App.BundleID);
	}

	public static string GenerateGoogleLink(string id) {
		return "https://studio.example/store/google/" + id;
	}

	public static string GenerateAmazonLink(string id) {
		return "https://studio.example/store/amazon/" + id;
	}

	public static AndroidStorefronts AndroidStorefront() {
		// Always returns Google.
		return AndroidStorefronts.Google;
	}
}
