/*
 * Builds in code the objects that the Game and Menus components expect. An inactive "Camera" gets
 * Camera, Game and Menus, and Fill then sets each of their public Unity-object fields and array
 * elements to an object made by name. Obj keeps one object per name in Objects, so a field and a
 * later named button with the same name share it. Menus, buttons and texts are added, children are
 * parented under menus by name, and GUITextures are laid on a grid before Camera is activated.
 */
using System.Reflection;
using UnityEngine;

// The scene the engine would load from the scene file, built in code.
public static class Scene
{
	/// <summary>
	/// Holds every object made here, by name, inactive ones included; Program.Tap looks here before
	/// GameObject.Find.
	/// </summary>
	public static readonly Dictionary<string, GameObject> Objects = new();
	public static GameObject Main;

	// Array fields: the length the code indexes (and how many numbered CrewJoinBox buttons there are).
	static readonly Dictionary<string, int> Lengths = new()
	{
		["Boosts"] = 2, ["BoostsXs"] = 2, ["BoostsUsed"] = 2, ["BoostListNames"] = 2, ["BoostListValues"] = 2,
		["EquipmentButtons"] = 11, ["EquipmentChecks"] = 11, ["EquipmentUnlockBadges"] = 11,
		["EquipmentHeaders"] = 5, ["EquipmentHeaderTexts"] = 5, ["EquipmentStatValues"] = 2, ["EquipmentFills"] = 2,
		["OnlineRanks"] = 10, ["OnlineNames"] = 10, ["OnlineScores"] = 10, ["OnlineScoresShadow"] = 10, ["OnlneCountries"] = 10,
		["OnlinePastNames"] = 3, ["OnlinePastScores"] = 3, ["OnlinePastCountries"] = 3,
		["SeasonRStandingsDivisions"] = 4, ["SeasonRStandingsTeams"] = 4, ["SeasonRStandingsRecords"] = 4,
		["SpotDots"] = 20, ["StorePrizeIcons"] = 7, ["BallColorTextures"] = 10, ["KickSounds"] = 1, ["FireworksSounds"] = 1,
		["Countries"] = 39, ["CrewChooseIconButtons"] = 39, ["CrewKickButtons"] = 20, ["CrewKickButtonTexts"] = 20,
		["MyCrewMembersNames"] = 20, ["MyCrewMembersTrophies"] = 20, ["MyCrewMembersSkulls"] = 20,
		["NotInCrewCategoryTabs"] = 2, ["NotInCrewCategoryTabTexts"] = 2, ["JoinCrewRows"] = 10, ["JoinCrewTops"] = 10,
		["JoinCrewNames"] = 10, ["JoinCrewIcons"] = 10, ["JoinCrewMembers"] = 10, ["JoinCrewTrophies"] = 10,
		["JoinCrewShadowTrophies"] = 10, ["JoinCrewSkulls"] = 10, ["JoinCrewShadowSkulls"] = 10, ["CrewJoinBox"] = 10,
	};

	// Array elements named otherwise than field + index: the buttons the players know by these names.
	static readonly Dictionary<string, string> ElementNames = new() { ["EquipmentButtons"] = "EquipmentButton" };

	// Objects the code only finds by name.
	const string MenuNames = "Countdown Equipment More Pause Score SeasonP SeasonR Store Ticker Loading Main Play Settings Leaderboards";
	/// <summary>
	/// Each of these gets a GUITexture so it can be tapped and placed on the grid.
	/// </summary>
	const string ButtonNames = "BoostListBack BoostListBox BoostListMore CountryArrowLeft CountryArrowRight CountryBack CountryBox CountryHeader " +
		"CrewCreateCreate CrewCreateIcon CrewCreateMotto CrewCreateName CrewCreatePrivacy CrewCreateTag CrewInBack " +
		"CrewJoinSearchBox CrewJoinSearchCancel CrewJoinSearchSearch CrewMottoBox CrewMottoSubmit CrewOutBack CrewOutCreate CrewOutJoin " +
		"EquipmentBack EquipmentTeam EquipmentUnlockButton GameOverContinue GameOverQuit GameOverShare GameOverShareFacebook LeaderboardsExit " +
		"MainEquipment MainLeaderboards MainMore MainPlay MainProfile MainRate MainSettings MainShop MainStar MoreBack " +
		"MyCrewInviteEmail MyCrewInviteFacebook MyCrewInviteText MyCrewInviteTwitter MyCrewKickButton MyCrewLeaveButton MyCrewMottoButton " +
		"OnlineBack OnlineBuy OnlineChangeTeam OnlineInvite OnlinePlay OnlineVideo Pause PlayBack PlayInvite PlayOnline PlaySingle PlayoffsPlay " +
		"PopupTwo1 PopupTwo2 ProfileBack ProfileLeaderboards SeasonMatchBack SeasonMatchNew SeasonMatchPlay " +
		"SettingsBack SettingsChangeName SettingsPrivacy SettingsRestore SettingsSound SettingsTeam SettingsVibration " +
		"StoreBack StoreBoosts StoreDoubler StoreGold0 StoreGold1 StoreGold2 StoreGold3 StoreGold4 StorePrize StoreProPack " +
		"TickerCurrencyImage VideoGoldButtonYes VideoGoldButtonNo";
	/// <summary>
	/// Each of these gets a GUIText, so Program.Screen can print it.
	/// </summary>
	const string TextNames = "StoreAds SeasonPRound SeasonPPrizeAmount SeasonPNames1 SeasonPNames2 SeasonPNames3";

	// Children whose menu their name does not start with.
	static readonly Dictionary<string, string> Parents = new()
	{
		["PlayoffsPlay"] = "SeasonPMenu", ["FriendBonusValue"] = "MainMenu", ["OnlneCountries"] = "OnlineMenu",
		["NameFont"] = "ScoreMenu", ["EquipmentUnlockBadges"] = "EquipmentMenu", ["JoinCrew"] = "CrewJoinMenu",
		["CrewSearch"] = "CrewJoinMenu", ["CreateCrew"] = "CrewCreateMenu", ["NotInCrewCategory"] = "CrewOutMenu",
		["CrewJoinMenu"] = "CrewOutMenu", ["CrewCreateMenu"] = "CrewOutMenu",
		["MyCrewMenu"] = "CrewInMenu",
	};

	/// <summary>
	/// Components are added only to objects that already exist by this point in Build, for example
	/// those Fill made for same-named fields.
	/// </summary>
	static readonly Dictionary<string, Type[]> Parts = new()
	{
		["Ball"] = new[] { typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer) },
		["BallOpp"] = new[] { typeof(Rigidbody), typeof(SphereCollider), typeof(MeshRenderer) },
		["MainMenuBall"] = new[] { typeof(MeshRenderer) }, ["EquipmentBall"] = new[] { typeof(MeshRenderer) },
		["Shadow"] = new[] { typeof(MeshRenderer) }, ["Shadow2"] = new[] { typeof(MeshRenderer) },
		["ShadowOpp"] = new[] { typeof(MeshRenderer) }, ["ShadowOpp2"] = new[] { typeof(MeshRenderer) },
	};

	// "Camera" stays inactive until its fields are filled, so Awake sees them as it would after loading a scene.
	public static GameObject Build()
	{
		Physics.gravity = new Vector3(0, -24, 0);
		Main = Obj("Camera");
		Main.SetActive(false);
		Main.AddComponent<Camera>();
		var game = Main.AddComponent<Game>();
		var menus = Main.AddComponent<Menus>();
		// Both MonoBehaviours are added before either is filled, so a Game field of type Menus (or
		// the reverse) gets the component on Camera, not a new object.
		Fill(game);
		Fill(menus);
		Fill(Obj("Cloth").AddComponent<ClothController>());
		foreach (string m in MenuNames.Split(' ')) Obj(m + "Menu");
		foreach (string b in ButtonNames.Split(' ')) Need(Obj(b), typeof(GUITexture));
		foreach (string t in TextNames.Split(' ')) Need(Obj(t), typeof(GUIText));
		// Gives CrewJoinBox0 to CrewJoinBox9 their GUITextures, using the same count as an array
		// field of that name.
		for (int i = 0; i < Lengths["CrewJoinBox"]; i++) Need(Obj("CrewJoinBox" + i), typeof(GUITexture));
		foreach (var p in Parts) foreach (Type t in p.Value) if (Objects.ContainsKey(p.Key)) Need(Objects[p.Key], t);
		game.OvertimePopup?.gameObject.SetActive(false);
		game.PopupMenu.SetActive(false);
		if (game.CameraTop)
		{
			game.CameraTop.transform.position = new Vector3(0, 30, 15);
			// A 90-degree turn about x points the camera's forward axis straight down.
			game.CameraTop.transform.rotation = Quaternion.Euler(90, 0, 0);
		}

		var menuList = Objects.Values.Where(g => g.name.EndsWith("Menu")).ToList();
		foreach (GameObject g in Objects.Values)
		{
			// Balls and Camera stay at the root.
			if (g.name.EndsWith("Ball") || g == Main) continue;
			// An entry in Parents wins over the name rule: PlayoffsPlay would otherwise go under
			// PlayMenu, since it starts with "Play".
			string menu = Parents.Where(p => g.name.StartsWith(p.Key)).Select(p => p.Value).FirstOrDefault();
			// A menu with no Parents entry stays at the root; CrewJoinMenu, which has one, goes
			// under CrewOutMenu.
			if (menu == null && g.name.EndsWith("Menu")) continue;
			// Uses the longest menu whose name, minus "Menu", starts the object's name:
			// SeasonPNames1 goes under SeasonPMenu; a name matching no menu keeps no parent.
			menu ??= menuList.Select(m => m.name).Where(m => g.name.StartsWith(m[..^4])).OrderByDescending(m => m.Length).FirstOrDefault();
			if (menu != null && Objects.TryGetValue(menu, out var parent)) g.transform.parent = parent.transform;
		}

		// Every GUITexture gets a cell of its own on a grid of 16 columns over the screen; the bars the game stretches
		// over their neighbours (…Fill) lie behind them.
		var textures = Objects.Values.Select(g => g.GetComponent<GUITexture>()).Where(t => t != null).ToList();
		// Rows are rounded up: 200 textures need 13 rows, and h = min(24, 960/13 − 4 ≈ 69.8) = 24;
		// at 800 textures, 50 rows give h = 15.2.
		int rows = (textures.Count + 15) / 16;
		float h = Mathf.Min(24, 960f / rows - 4);
		for (int i = 0; i < textures.Count; i++)
		{
			// x and y are 0–1 fractions of the screen: texture 17 sits in column 1, row 1, at x =
			// 1.5/16 and y = 1 − 1.5/rows.
			textures[i].transform.position = new Vector3((i % 16 + 0.5f) / 16, 1 - (i / 16 + 0.5f) / rows, textures[i].name.Contains("Fill") ? -1 : 0);
			textures[i].pixelInset = new Rect(-16, -h / 2, 32, h);
			// A texture is added only where none is set, so a GUITexture always has one to draw.
			textures[i].texture ??= new Texture2D(32, 24) { name = textures[i].name };
		}
		Main.SetActive(true);
		return Main;
	}

	static GameObject Obj(string name)
	{
		// The same name always returns the same object, never a second one.
		if (!Objects.TryGetValue(name, out var g)) Objects[name] = g = new GameObject(name);
		return g;
	}

	/// <summary>
	/// Adds the component only when the object has none of that type.
	/// </summary>
	static Component Need(GameObject g, Type t) => g.GetComponent(t) ?? g.AddComponent(t);

	/// <summary>
	/// Only public instance fields whose type, or array element type, derives from
	/// UnityEngine.Object are set; values already present are kept.
	/// </summary>
	static void Fill(Component c)
	{
		foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
		{
			Type t = f.FieldType.IsArray ? f.FieldType.GetElementType() : f.FieldType;
			if (!typeof(UnityEngine.Object).IsAssignableFrom(t)) continue;
			if (!f.FieldType.IsArray)
			{
				if (f.GetValue(c) == null) f.SetValue(c, Make(f.Name, t));
				continue;
			}
			// An array already set keeps its length and only its null elements are made: SpotDots
			// gets SpotDots0 to SpotDots19 when empty.
			var a = (Array)f.GetValue(c) ?? Array.CreateInstance(t, Lengths.GetValueOrDefault(f.Name));
			for (int i = 0; i < a.Length; i++) a.SetValue(a.GetValue(i) ?? Make(ElementNames.GetValueOrDefault(f.Name, f.Name) + i, t), i);
			f.SetValue(c, a);
		}
	}

	static object Make(string name, Type t)
	{
		// Only MonoBehaviours are shared this way: a Camera field such as CameraTop gets its own
		// object, not Main's Camera.
		if (Main.GetComponent(t) is Component own && own is MonoBehaviour) return own;
		if (t == typeof(GameObject)) return Obj(name);
		if (t == typeof(Transform)) return Obj(name).transform;
		if (typeof(Component).IsAssignableFrom(t)) return Need(Obj(name), t);
		// Textures become 4×4 Texture2Ds; other assets are created through their constructor,
		// non-public ones included.
		var asset = t == typeof(Texture2D) || t == typeof(Texture) ? new Texture2D(4, 4)
			: (UnityEngine.Object)Activator.CreateInstance(t, true);
		asset.name = name;
		return asset;
	}
}
