/*
 * Runs the game's crew, online and stamina screens from start to finish through PlayerRun scripts
 * against a GameServer that the test starts on a free loopback port, and checks both the printed
 * screen lines and the server's own replies. xUnit builds a new instance for each test, so the
 * constructor starts a fresh server with empty in-memory state and Dispose stops it. Post, Create
 * and Join set up crews directly with form posts, and Run then plays the game as a chosen device.
 * The last tests call Game's parsing, input-check and stamina methods directly on a Game built by
 * NewGame, and read its private fields by reflection.
 */
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using Xunit;

// Issue 5: crews and the online screen through Player against stubs/Server started here on a free port.
public class CrewTests : IDisposable
{
	readonly Microsoft.AspNetCore.Builder.WebApplication server;
	readonly string url;
	static readonly HttpClient http = new();

	public CrewTests()
	{
		// Port 0 makes the OS pick a free port. The listener is stopped right away so that
		// GameServer.Start can bind the same port.
		var l = new TcpListener(IPAddress.Loopback, 0);
		l.Start();
		int port = ((IPEndPoint)l.LocalEndpoint).Port;
		l.Stop();
		server = GameServer.Start(port);
		url = "http://127.0.0.1:" + port;
	}

	/// <summary>
	/// Blocks until the server has stopped, so its port and crews do not carry over into the next
	/// test.
	/// </summary>
	public void Dispose() => server.StopAsync().Wait();

	/// <summary>
	/// Uses the same /System/{system}/{file} route as the game and blocks on the reply body. The
	/// fields are sent as given, so callers must escape any values themselves.
	/// </summary>
	string Post(string file, string fields) =>
		http.PostAsync(url + "/System/" + App.SystemName + "/" + file, new StringContent(fields, null, "application/x-www-form-urlencoded")).Result.Content.ReadAsStringAsync().Result;

	// A crew made on the server by another device; returns its record as the admin sees it.
	string[] Create(string device, string name, string tag, int privacy = 0) =>
		Post("CrewCreate.php", $"DeviceID={device}&PlayerName={device}&CrewName={Uri.EscapeDataString(Uri.EscapeDataString(name))}&CrewTag={tag}&CrewIcon=2&CrewMotto=&CrewPrivacy={privacy}").Split('~')[0].Split('|');

	/// <summary>
	/// The reply is ignored. With the default empty code, a private crew answers -3 and the device
	/// is not added.
	/// </summary>
	void Join(string device, string crewId, string code = "") => Post("CrewJoin.php", $"DeviceID={device}&PlayerName={device}&CrewID={crewId}&InviteCode={code}");

	/// <summary>
	/// The extra text is appended straight after the last pair, so it must begin with a comma. Each
	/// value carries a one-letter type before its text, as in "i1" and "sBob".
	/// </summary>
	static string Prefs(string extra = "", string name = "Bob")
	{
		return PlayerRun.Save("\"HitPlayYet\":\"i1\",\"PlayerName\":\"s" + name + "\",\"SeenOnlineMenu\":\"i1\"" + extra);
	}

	/// <summary>
	/// Wraps the script in a one-second wait and a quit. online false passes no server url.
	/// Trailing whitespace, including any '\r', is trimmed so that exact line matches work.
	/// </summary>
	string[] Run(string device, string script, string prefs = null, bool online = true, string culture = null) =>
		PlayerRun.Run("wait 1\n" + script + "\nquit", prefs ?? Prefs(), device, "1", online ? url : null, culture: culture).Out.Split('\n').Select(s => s.TrimEnd()).ToArray();

	[Fact]
	public void WithoutACrewTheProfileShowsTheJoinListAndTheCreateTab()
	{
		// This crew has only its creator, so the join list shows it as 1/20.
		Create("a1", "Rim Rockers", "RIM");
		string full = Create("a2", "Full House", "FUL")[0];
		// The admin plus 19 joins makes 20 members, which is the server's limit, so CrewUnfilled
		// leaves this crew out of the join list.
		for (int i = 0; i < 19; i++) Join("f" + i, full);
		string[] o = Run("d1", "tap MainProfile\nwait 1\nscreen\ntap CrewOutBack\ntap MainProfile\nscreen\ntap CrewOutCreate\nscreen");
		// The join list is printed once on the first visit and once after going back and reopening
		// the profile, so the name appears twice.
		Assert.Equal(2, o.Count(l => l == "JoinCrewNames0 = Rim Rockers"));
		Assert.Contains("JoinCrewMembers0 = 1/20", o);
		Assert.DoesNotContain(o, l => l.Contains("Full House"));
		Assert.Contains("CrewCreateMenu", o);
	}

	[Fact]
	public void CreatingACrewShowsMyCrewAndTheTeamName()
	{
		// "abc" is shorter than the four characters the name needs. "mark" is not a script
		// command, so the game prints "unknown command mark", and that line splits the output into
		// before and after the fix.
		string[] o = Run("d1", "tap MainProfile\nwait 1\ntap CrewOutCreate\ntap CrewCreateName\ntype abc\ntap CrewCreateTag\nscreen\nmark\n"
			+ "tap CrewCreateName\ntype Good Team\ntap CrewCreateTag\ntype abc\ntap CrewCreateMotto\ntype We win\ntap CrewCreateIcon\n"
			+ "tap CrewChooseIconButtons5\ntap CrewCreateCreate\nwait 1\nscreen\ntap CrewInBack\nscreen\ntap MainProfile\nscreen");
		int mark = Array.IndexOf(o, "unknown command mark");
		Assert.Contains(o.Take(mark), l => l.StartsWith("CreateCrewNameError = "));
		Assert.DoesNotContain(o.Take(mark), l => l.StartsWith("CreateCrewTag ="));
		// The first record is the crew row plus Code, Private and admin fields. After the nine row
		// fields, index 9 holds the invite code. The server keeps the name escaped as the game
		// sent it, and the typed tag "abc" arrives upper-cased.
		string[] crew = Post("CrewCheck.php", "DeviceID=d1").Split('~')[0].Split('|');
		Assert.Equal(new[] { "Good%20Team", "ABC", "5" }, crew[1..4]);
		Assert.Contains("MyCrewName = (ABC) Good Team", o);
		Assert.Contains("MyCrewDescription = We win", o);
		Assert.Contains("MyCrewInviteCodeValue = " + crew[9], o);
		// The crew screen is printed twice, right after creating the crew and again after
		// reopening the profile.
		Assert.Equal(2, o.Count(l => l == "MyCrewMembersNames0 = Bob"));
		Assert.Contains("MainTeamText = GOOD TEAM", o);
	}

	[Fact]
	public void ASecondPlayerJoinsByInviteCode()
	{
		string code = Create("d1", "Good Team", "ABC")[9];
		// The unknown code ZZZZZZ gives the popup first. The real code then lists the crew in box
		// 0, and joining puts Ann at index 1, after the admin at index 0.
		string[] o = Run("d2", "tap MainProfile\nwait 1\ntap CrewJoinSearchBox\ntype ZZZZZZ\ntap CrewJoinSearchSearch\nwait 1\nscreen\ntap PopupOne\n"
			+ $"tap CrewJoinSearchBox\ntype {code}\ntap CrewJoinSearchSearch\nwait 1\ntap CrewJoinBox0\nwait 1\nscreen", Prefs(name: "Ann"));
		Assert.Contains("PopupBody = No team has that invite code.", o);
		Assert.Contains("MyCrewMembersNames1 = Ann", o);
		Assert.Contains("MyCrewMembersNames1 = Ann", Run("d1", "tap MainProfile\nwait 1\nscreen"));
	}

	[Fact]
	public void AFullOrPrivateCrewIsRefused()
	{
		// A private crew with one member is the only one in the join list, because the full crew
		// is left out. Box 0 is therefore Secret Club, and joining it without a code gets -3.
		// Searching by the full crew's code still finds that crew, because CrewSearch does not
		// filter full crews, and joining it gets -2.
		Create("a1", "Secret Club", "SEC", 1);
		string[] full = Create("a2", "Full House", "FUL");
		for (int i = 0; i < 19; i++) Join("f" + i, full[0]);
		string[] o = Run("d2", "tap MainProfile\nwait 1\ntap CrewJoinBox0\nwait 1\nscreen\ntap PopupOne\n"
			+ $"wait 60\ntap MainProfile\nwait 1\ntap CrewJoinSearchBox\ntype {full[9]}\ntap CrewJoinSearchSearch\nwait 1\ntap CrewJoinBox0\nwait 1\nscreen");
		Assert.Contains("PopupBody = This team is private", o);
		Assert.Contains("PopupBody = This team is full", o);
		Assert.Equal("-1", Post("CrewCheck.php", "DeviceID=d2"));
	}

	[Fact]
	public void TheAdminKicksAndAMemberLeaves()
	{
		// Members are in join order: d1 as admin at index 0, then d2 and d3. Kick button 0 names
		// d1 itself, which the server refuses with -2. Kick button 1 removes d2, which moves d3 up
		// to index 1.
		string id = Create("d1", "Good Team", "ABC")[0];
		Join("d2", id);
		Join("d3", id);
		// Kicking your own name is refused with an error, and no loading screen is left behind.
		string[] o = Run("d1", "tap MainProfile\nwait 1\ntap MyCrewKickButton\ntap CrewKickButtons0\nwait 1\nscreen\ntap PopupOne\n"
			+ "tap MyCrewKickButton\ntap CrewKickButtons1\nwait 1\nscreen");
		Assert.Contains("PopupTitle = Error", o);
		Assert.DoesNotContain("LoadingMenu", o);
		Assert.Contains("MyCrewMembersNames1 = d3", o);
		Assert.Equal("-1", Post("CrewCheck.php", "DeviceID=d2"));
		// PopupTwo1 confirms leaving. Afterwards the game falls back to the join menu and the
		// server no longer has d3 in any crew.
		o = Run("d3", "tap MainProfile\nwait 1\ntap MyCrewLeaveButton\ntap PopupTwo1\nwait 1\nscreen");
		Assert.Contains("CrewJoinMenu", o);
		Assert.Equal("-1", Post("CrewCheck.php", "DeviceID=d3"));
	}

	[Fact]
	public void TheMottoIsSentAndInvitesCarryTheCode()
	{
		// Index 9 of the admin's record is the invite code, which the first three invite links
		// must carry.
		string code = Create("d1", "Good Team", "ABC")[9];
		string[] o = Run("d1", "tap MainProfile\nwait 1\ntap MyCrewMottoButton\ntype Hoops all day\ntap CrewMottoSubmit\nwait 1\nscreen\n"
			+ "tap MyCrewInviteEmail\ntap MyCrewInviteText\ntap MyCrewInviteTwitter\ntap MyCrewInviteFacebook");
		Assert.Contains("MyCrewDescription = Hoops all day", o);
		// The server stores the motto escaped, exactly as the game posted it. The surrounding
		// pipes pin it as a whole field.
		Assert.Contains("|Hoops%20all%20day|", Post("CrewCheck.php", "DeviceID=d1"));
		string[] links = o.Where(l => l.StartsWith("OpenURL: ")).ToArray();
		Assert.Equal(4, links.Length);
		Assert.All(links[..3], l => Assert.Contains(code, l));
	}

	[Fact]
	public void TheOnlineScreenShowsBoardsCountdownAndStamina()
	{
		Create("a1", "Rim Rockers", "RIM");
		// AddWins finds the crew by UserID matching a member's device and adds Group, here 3, to
		// that crew's weekly skulls. Good Team, created afterwards with 0 skulls, therefore ranks
		// second.
		http.GetStringAsync(url + "/System/" + App.SystemName + "/AddWins.php?UserID=a1&Group=3").Wait();
		Create("d1", "Good Team", "ABC");
		string[] o = Run("d1", "tap MainProfile\nwait 1\ntap CrewInBack\ntap MainPlay\ntap PlayOnline\nwait 1\nscreen");
		Assert.Contains("OnlineNames0 = Rim Rockers", o);
		Assert.Contains("OnlineScores0 = 3", o);
		Assert.Contains("OnlineNames7 = Rim Rockers", o);
		Assert.Contains("OnlineNames8 = Good Team", o);
		Assert.Contains("OnlineRanks8 = 2", o);
		Assert.Contains(o, l => l.StartsWith("OnlineWeek = Ends in "));
		Assert.Contains("OnlineStaminaTimer = FULL", o);
	}

	[Fact]
	public void AnOnlineMatchPlaysARecordedPlayerAndReportsYourPlays()
	{
		// The recorded player's shots go far wide, so you win and your crew advances. The device writes decimal commas:
		// the plays are read and recorded with dots all the same.
		Post("SimReport.php", "DeviceID=rec&PlayerName=Rita&Country=3&Level=2&CrewName=%2520&CrewTag=%2520&Plays=1.5,40,,2.0,-40");
		Create("d1", "Good Team", "ABC");
		// Twelve upward swipes, each followed by three seconds for the shot to land.
		string shots = string.Concat(Enumerable.Repeat("swipe 320 200 320 600\nwait 3\n", 12));
		// The French culture makes the device format decimals with commas. The match ends with a
		// quit and a refusal of the video offer.
		string[] o = Run("d1", "tap MainProfile\nwait 1\ntap CrewInBack\ntap MainPlay\ntap PlayOnline\nwait 1\ntap OnlinePlay\nwait 1\nscreen\n"
			+ "wait 3\nscreen\ntap PopupOne\ntouch 320 400\nwait 30\n" + shots + "wait 30\nscreen\ntap GameOverQuit\ntap VideoGoldButtonNo\nwait 1",
			culture: "fr_FR.UTF-8");
		Assert.Contains("VersusNameOpp = Rita", o);
		Assert.Contains("ChooseShotsMenu", o);
		Assert.Contains("GameOverHeaderText = VICTORY", o);
		Assert.DoesNotContain(o, l => l.StartsWith("Exception"));
		// SimFind leaves out the asking device's own record, so asking as "rec" can only return
		// d1's record, which carries the default name Bob.
		string[] found = Post("SimFind.php", "DeviceID=rec").Split('|');
		Assert.Equal("Bob", found[0]);
		// The Plays field must be pairs of a two-decimal and a three-decimal number, with ",,"
		// between pairs and dots as decimal points despite the French culture.
		Assert.Matches(@"^\d+\.\d\d,-?\d+\.\d{3}(,,\d+\.\d\d,-?\d+\.\d{3})*$", found[5]);
		// Field 4 of the crew row is the weekly skulls, and the single win added 1.
		Assert.Equal("1", Post("CrewCheck.php", "DeviceID=d1").Split('|')[4]);
	}

	[Fact]
	public void WithoutStaminaOnlineBuyRefillsOrOpensTheStore()
	{
		long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		// Zero stamina with the last refill 30 seconds ago leaves 29:30 of the 1800-second period,
		// so the timer reads 29:something. It is read again after the season match and must have
		// counted down in between.
		string empty = $",\"Stamina\":\"f0\",\"StaminaTime\":\"i{now - 30}\"";
		string[] o = Run("d1", "tap MainPlay\ntap PlayOnline\nwait 1\nscreen\ntap OnlineBack\ntap PlaySingle\ntap SeasonMatchPlay\nwait 4\ntap Pause\n"
			+ "tap PopupTwo1\nwait 3\ntap SeasonMatchBack\ntap PlayOnline\nwait 1\nscreen\ntap OnlineBuy\nwait 1\nscreen\ntap OnlinePlay\nwait 1\nscreen",
			Prefs(empty + ",\"Currency\":\"i30\",\"SeenSeasonMenu\":\"i1\",\"ViewedMenuTutorial\":\"i1\""));
		// the timer counts on after a match
		string[] timers = o.Where(l => l.StartsWith("OnlineStaminaTimer = 29:")).ToArray();
		Assert.Equal(2, timers.Length);
		Assert.NotEqual(timers[0], timers[1]);
		Assert.Contains("OnlineStaminaTimer = FULL", o);
		// Buying refills stamina for 20 gold out of 30, leaving 10. Playing then finds no recorded
		// opponent, because no SimReport was posted in this test.
		Assert.Contains("TickerCurrencyText = 10", o);
		Assert.Contains(o, l => l.StartsWith("PopupBody = No opponent"));
		// The same empty stamina with no Currency saved cannot pay, so OnlineBuy opens the store
		// instead.
		Assert.Contains("StoreMenu", Run("d1", "tap MainPlay\ntap PlayOnline\nwait 1\ntap OnlineBuy\nwait 1\nscreen", Prefs(empty)));
	}

	[Fact]
	public void WithoutTheServerCrewAndOnlineScreensShowTheConnectionError()
	{
		// With no server url, both the profile and the online screen show the connection error and
		// return to the main menu.
		string[] o = Run("d1", "tap MainProfile\nwait 1\nscreen\ntap PopupOne\ntap MainPlay\ntap PlayOnline\nwait 1\nscreen", online: false);
		Assert.Equal(2, o.Count(l => l.StartsWith("PopupBody = Could not reach the server.")));
		Assert.Equal(2, o.Count(l => l == "MainMenu"));
	}

	// Rules, called directly on a Game of blank parts, named apart from the scene's (the game finds some by name).
	static Game NewGame()
	{
		// Gives the game's saved settings an empty starting set, as the game reads them from this
		// variable.
		Environment.SetEnvironmentVariable("PLAYER_PREFS", PlayerRun.Save());
		var go = new GameObject("CrewRules");
		go.SetActive(false);
		var game = go.AddComponent<Game>();
		// Every public GameObject, GUIText and GUITexture field gets its own new object, so the
		// rule methods that set text, colour or activity find an object to work on.
		foreach (FieldInfo f in typeof(Game).GetFields(BindingFlags.Public | BindingFlags.Instance))
			if (f.FieldType == typeof(GameObject)) f.SetValue(game, new GameObject("Rules" + f.Name));
			else if (f.FieldType == typeof(GUIText) || f.FieldType == typeof(GUITexture)) f.SetValue(game, new GameObject("Rules" + f.Name).AddComponent(f.FieldType));
		game.InitializeTune();
		return game;
	}

	/// <summary>
	/// Reads a private instance field by name. A wrong name makes GetField return null, so the call
	/// fails with a NullReferenceException.
	/// </summary>
	static T Field<T>(Game game, string name) => (T)typeof(Game).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game);

	[Fact]
	public void ParsersReadGoodRepliesAndRefuseMalformedOnes()
	{
		Game game = NewGame();
		// The trailing "~0" is a blank row and parses as a crew with a null Name. An empty reply
		// counts as a valid list with no crews.
		Assert.True(game.ParseUnfilled("1|Good%20Team|ABC|5|3|4|Bob|2|We%20win~0"));
		var crews = Field<List<Crew>>(game, "ParsedUnfilledCrew");
		Assert.Equal(("Good Team", 3, 2), (crews[0].Name, crews[0].Skulls, crews[0].MemberCount));
		Assert.Null(crews[1].Name);
		Assert.True(game.ParseUnfilled(""));
		// These are refused in order: a bare error code, a non-numeric crew ID and a negative
		// icon.
		foreach (string bad in new[] { "-1", "x|Good|ABC|5|3|4|Bob|2|m", "1|Good|ABC|-1|3|4|Bob|2|m" })
			Assert.False(game.ParseUnfilled(bad), bad);

		// This is the crew row plus code, Private 0 and YouAreAdmin 1, followed by two member rows
		// of ID|Name|Trophies|Skulls. On success the crew ID, name, code and member count are also
		// saved.
		Assert.True(game.ParseYourCrew("7|Good%20Team|ABC|5|0|0|Bob|2|We%20win|PS578U|0|1~1|Bob|0|0~2|Ann|3|1"));
		Crew mine = Field<Crew>(game, "YourCrew");
		Assert.Equal(("Ann", 2, true), (mine.Members[1].Name, mine.Members[1].ID, mine.YouAreAdmin));
		Assert.Equal((7, "Good Team", "PS578U", 2), (Saver.GetInt("CrewID"), Saver.Get("TeamName"), Saver.Get("CrewInviteCode"), Saver.GetInt("CrewMembers")));
		// These are refused: an error code, a member row with too few fields and crew ID 0.
		// Assert.Same then shows that a refused reply leaves the earlier YourCrew object in place.
		foreach (string bad in new[] { "-1", "7|Good|ABC|5|0|0|Bob|2|m|C|0|1~1|Bob", "0|Good|ABC|5|0|0|Bob|2|m|C|0|1" })
			Assert.False(game.ParseYourCrew(bad), bad);
		Assert.Same(mine, Field<Crew>(game, "YourCrew"));
	}

	[Fact]
	public void NameTagAndCodeChecks()
	{
		Game game = NewGame();
		// A name under four characters shows the error and dims the tag button to alpha 0.2. A
		// valid name lifts it to 0.5.
		game.CreateCrewName.text = "abc";
		game.CrewCheckName();
		Assert.True(game.CreateCrewNameError.gameObject.activeSelf);
		Assert.Equal(0.2f, game.CreateCrewTagButton.color.a);
		game.CreateCrewName.text = "Good";
		game.CrewCheckName();
		Assert.Equal(0.5f, game.CreateCrewTagButton.color.a);
		game.CreateCrewTag.text = "ab";
		game.CrewCheckTag();
		Assert.Equal(0.2f, game.CrewCreateButton.color.a);
		// A four-letter tag is cut to three letters and upper-cased, which enables both the create
		// button and the motto button.
		game.CreateCrewTag.text = "abcd";
		game.CrewCheckTag();
		Assert.Equal(("ABC", 0.5f, 0.5f), (game.CreateCrewTag.text, game.CrewCreateButton.color.a, game.CreateCrewMottoButton.color.a));
		// An invite code needs six characters before the search button is enabled.
		game.CrewSearchInput.text = "ABCDE";
		game.CrewCheckSearchCode();
		Assert.Equal(0.2f, game.CrewSearchButton.color.a);
		game.CrewSearchInput.text = "ABCDEF";
		game.CrewCheckSearchCode();
		Assert.Equal(0.5f, game.CrewSearchButton.color.a);
	}

	[Fact]
	public void StaminaRefillsOneMatchEveryTimerPeriod()
	{
		Game game = NewGame();
		// Each refill adds 0.2, which is one match, after every full 1800 seconds. 1799 seconds
		// adds nothing. 1805 seconds adds one step, and StaminaTime moves forward by exactly 1800
		// to 2800 rather than to now, so the spare 5 seconds count towards the next step. Any long
		// wait caps stamina at 1.
		Saver.Set("Stamina", 0.2f);
		Saver.Set("StaminaTime", 1000);
		Assert.Equal(0.2f, game.RefillStamina(1000 + 1799));
		Assert.Equal(0.4f, game.RefillStamina(1000 + 1800 + 5));
		Assert.Equal(2800, Saver.GetInt("StaminaTime"));
		Assert.Equal(1f, game.RefillStamina(100000));
		Assert.Equal(1f, game.RefillStamina(100001));
	}
}
