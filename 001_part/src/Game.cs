/*
 * Holds the scene references and mutable match state for one partial MonoBehaviour, along with a
 * few small helpers that read saved player data. The public fields are cameras, balls, materials,
 * legacy GUITexture/GUIText widgets, audio sources, clips and particle objects, and Unity fills
 * them from the scene through serialization. The private fields carry touch, scoring, boost,
 * opponent and crew state that the other methods of this partial class share. ResetCurrent walks
 * every equipment kind of the static Sport, reads each saved item index into ItemVisible and
 * applies it through SetEquipment. RefreshTeamName and the two tag helpers turn saved crew data
 * into display text.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public partial class Game : MonoBehaviour {
	
//All UI
	public Camera CameraTop;
	public Camera CameraOrtho;
	public GameObject MainMenuBall;
	public GameObject EquipmentBall;
	public GameObject RedArea;
	public Material RedAreaMaterial;
	public Texture2D CountryBlank;
	public AudioClip Ding;
	public AudioClip Whistle;
	public AudioClip BeepLow;
	public ParticleSystem BoostParticles0You;
	public ParticleSystem BoostParticles1You;
	public ParticleSystem	BoostParticles0Opp;
	public ParticleSystem	BoostParticles1Opp;
	/// <summary>
	/// Both fields are static, so every Game instance shares them and other code can reach them
	/// without a Game reference; Unity never serializes static fields, so the NonSerialized
	/// attribute changes nothing here.
	/// </summary>
	[System.NonSerialized] public static Menus Menu;
	/// <summary>
	/// ResetCurrent reads Sport.Equipment.Length to bound its loop, so Sport must be assigned
	/// before that method runs or the call throws.
	/// </summary>
	[System.NonSerialized] public static Sports Sport;
	int		OpponentCountry = 0;
	
//Game Objects
	public Texture2D DiamondBallTexture;
	int		KicksThisGame = 0;
	int		MakesThisGame = 0;
	public GameObject	Ball;
	public GameObject	BallOpp;
	public GameObject	Field;
	public Transform	Shadow;
	public Transform	Shadow2;
	public Transform	ShadowOpp;
	public Transform	ShadowOpp2;
	public GameObject	YourFire;
	public GameObject	OppFire;
	public Material		ShadowMat;
	public Material		ShadowMatOpp;
	public Material		BallMat;
	public Material		BallColMat;
	public Material		BallOppMat;
	public Material		BallColOppMat;
	public Material		BallReflectionMat;
	public Material		BallReflectionOppMat;
	public Material		YourTrailMat;
	public Material		OppTrailMat;
	public Texture2D[]	BallColorTextures;
	public TrailRenderer YourTrail;
	public TrailRenderer OppTrail;

//3D Text
	public TextMesh		ShotClock;
	
//UI
		public GameObject	BarsMenu;
		public GUITexture	BarsBottom;
		public GUITexture	BarsTop;
		
        public GameObject	BoostsMenu;
		public GUITexture[]	Boosts;
		public GUITexture[]	BoostsXs;
		
		public GameObject	BoostListMenu;
		public GUIText[]	BoostListNames;
		public GUIText[]	BoostListValues;
		public GUITexture	BoostListMoreButton;
		public GUIText		BoostListMoreText;
		public GUITexture	BoostListMorePlus;
		
		public GameObject		BoostsUsedMenu;
		public GUITexture[]		BoostsUsed;
		
		public GameObject	ChooseShotsMenu;
		public GUIText		ChooseShotsChosen;
		public GUIText		ChooseShotsTime;
		public GUITexture	ChooseShotsHand;
		
		public GUITexture	Countdown1;
		public GUITexture	Countdown2;
		public GUITexture	Countdown3;
		
		public GameObject	CountryMenu;
		public GUITexture	CountryBar;
		public GUITexture	CountryBack;
		public GUIText		CountryName;
		public GUITexture	CountryCountry;
		
		public GameObject	EquipmentMenu;
		public GUIText[]	EquipmentStatValues;
		public GUITexture[]	EquipmentFills;
		
		public GameObject	EquipmentUnlockMenu;
		public GUIText		EquipmentUnlockCost;
		public GUIText		EquipmentUnlockCostShadow;
		public GUITexture	EquipmentUnlockIcon;
		
		public GUITexture[]	EquipmentButtons;
		public GUITexture[]	EquipmentChecks;
		public GUITexture[]	EquipmentHeaders;
		public GUIText[]	EquipmentHeaderTexts;
		public GUITexture[]	EquipmentUnlockBadges;
		
		public GameObject GameOverMenu;
		public GameObject GameOverExtrasTeam;
		public GameObject GameOverExtrasOnline;
		public GUIText	GameOverHeaderText;
		public GUITexture GameOverRetry;
		public GUITexture GameOverQuit;
		public GUITexture GameOverRematch;
		public GUIText	GameOverRematchText;
		public GUITexture GameOverContinue;
		public GUIText GameOverContinueText;
		public GUITexture GameOverShare;
		public GUITexture GameOverShareFacebook;
		public GUIText	GameOverSpeech;
		public GUITexture GameOverSpeechBubble;
		public GUIText GameOverNameYou;
		public GUIText GameOverNameOpp;
		public GUIText GameOverScoreYou;
		public GUIText GameOverScoreOpp;
		public GUIText GameOverStatTitles;
		public GUIText GameOverStatValues;
		public GUIText	GameOverFinalCurrency;
		public GUIText	GameOverFinalCurrencyShadow;
		public GUIText	GameOverSkulls;
		public GUIText	GameOverSkullsShadow;
		public GUIText	GameOverTrophies;
		public GUIText	GameOverTrophiesShadow;
		public GUIText GameOverRank;
		public GUIText GameOverRankProgress;
		public GUIText GameOverRankTitlePrevious;
		public GUIText	GameOverRankTitleNext;
		public GUITexture GameOverBadgePrevious;
		public GUITexture GameOverBadgeNext;
		public GUITexture GameOverFill;
		public GUITexture GameOverFillEarned;
		public GUITexture GameOverHighScore;
		
		public GameObject GameOverTeamBonus;
		public GUIText	GameOverTeamBonusText;
		
		public GameObject MainMenu;
		public GUIText	MainTeamText;
		public GUITexture MainRate;
		public GUIText	MainRateText;
		public GUIText	FriendBonusValue;
		
		public GameObject	OnlineMenu;
		public GUITexture	OnlineBreak;
		public GameObject	OnlineBuy;
		public GUIText		OnlineBuyValue;
		public GUIText		OnlineBuyValueShadow;
		public GUIText 		OnlineWeek;
		public GUIText[] 	OnlineRanks;
		public GUIText[] 	OnlineNames;
		public GUIText[] 	OnlineScores;
		public GUIText[] 	OnlineScoresShadow;
		public GUITexture[] OnlneCountries;
		public GUIText 		OnlinePastWeek;
		public GUIText[] 	OnlinePastNames;
		public GUIText[] 	OnlinePastScores;
		public GUITexture[] OnlinePastCountries;
		
		public GameObject	OnlinePlay;
		public GUITexture	OnlineInvite;
		
		public GameObject	OnlineVideo;
		public GUITexture	OnlineStaminaBox;
		public GUITexture	OnlineStaminaFill;
		public GUIText		OnlineStaminaIncrement;
		public GUIText		OnlineStaminaIncrementShadow;
		public GUIText		OnlineStaminaTimer;
		public GUIText		OnlineStaminaTitle;
		
		public GUITexture	OvertimePopup;
		
		public GameObject PlayInvite;
		public GameObject PopupMenu;
		
		public GameObject ProfileMenu;
		public GUIText ProfileName;
		public GUIText ProfileRank;
		public GUITexture ProfileBadge;
		public GUIText ProfileStatValues;
		
		public GameObject RankedUpMenu;
		public GUITexture RankedUpBadge;
		public GUIText RankedUpName;
		public GUIText RankedUpRank;
		public GUIText RankedUpUnlock;

		
		public GameObject ScoreMenu;
		public GUITexture ScoreSpotArrow;
		public GUITexture ScoreBox;
        public GameObject ScoreCenterMiddleMenu;
        public GUITexture ScoreDistance;
        public GUIText ScoreDistanceText;
		public GUITexture ScoreCountryCovers;
		public GUITexture ScoreFlagLeft;
		public GUITexture ScoreFlagRight;
		public GUIText ScoreFontLeft;
		public GUIText ScoreFontRight;
		public GUIText NameFontLeft;
		public GUIText NameFontRight;
		/// <summary>
		/// These two are private and have no initializer, so they stay null until code in this
		/// class assigns them; the Inspector cannot set them.
		/// </summary>
		GUIText		ScoreFontYou;
		GUIText		ScoreFontOpp;
		
		public GUIText SeasonRWeek;
		public GUIText SeasonRPrizeAmount;
		public GUIText SeasonRPrizeAmountShadow;
		public GUIText[] SeasonRStandingsDivisions;
		public GUIText[] SeasonRStandingsTeams;
		public GUIText[] SeasonRStandingsRecords;
		
		public GameObject SeasonMatchMenu;
		public GUITexture SeasonMatchCountryYou;
		public GUITexture SeasonMatchCountryOpp;
		public GUIText SeasonMatchNameYou;
		public GUIText SeasonMatchNameOpp;
		public GUIText SeasonMatchRecordYou;
		public GUIText SeasonMatchRecordOpp;
		
		public GUITexture SettingsChangeName;
		public GUITexture SettingsVibration;
		public GUIText	SettingsVibrationText;
		public GUIText SettingsFriendCode;
		
		public GameObject SpotDotsMenu;
		public GUITexture[] SpotDots;
		
        public GUITexture StoreBack;
        public GUIText StoreDoublerTitle;
        public GUIText StoreConsecutiveTitle;
        public GUIText StorePrizeText;
		public GUITexture StorePrize;
        public GUITexture[] StorePrizeIcons;
        public GUIText StorePrizePayouts;
		public GUITexture StoreDoubler;
        public GUIText StoreDoublerText;
        public GUITexture StoreProPack;
        public GUIText StorePrice0;
        public GUIText StorePrice1;
        public GUIText StorePrice2;
        public GUIText StorePrice3;
        public GUIText StorePrice4;
        public GUIText StorePriceDoubler;
        public GUIText StorePriceProPack;
		public GUIText	StorePriceBoosts;
		
		public GameObject TapTutorialMenu;
		public GUITexture TapTutorialHand;
		
		public GUIText	TimerFont;
		
		public GameObject TickerMenu;
        public GUIText TickerCurrencyText;
		public GUIText TickerCurrencyShadowText;
        public GUIText TickerSkullsText;
		public GUIText TickerSkullsShadowText;
        public GUIText TickerTrophiesText;
		public GUIText TickerTrophiesShadowText;
		public GUIText TickerRankValue;
		public GUITexture TickerRankFill;
        public GUIText TickerName;
        public GUITexture TickerBadge;
		
		public GameObject TutorialMenu;
		public GUITexture	TutorialBox;
		public GUITexture	TutorialExit;
		public GUIText		TutorialText;
		public GUITexture	Tutorial0;
		public GUITexture	Tutorial1;
		public GUITexture	Tutorial2;
		
		public GameObject	VersusMenu;
		public GUITexture	VersusBadgeYou;
		public GUITexture	VersusBadgeOpp;
		public GUIText VersusNameYou;
		public GUIText VersusNameOpp;
		public GUIText VersusRankYou;
		public GUIText VersusRankOpp;
		public GUIText	VersusTeamYou;
		public GUIText	VersusTeamOpp;
		public GUITexture 	VersusCountryYou;
		public GUITexture 	VersusCountryOpp;
		
        public GameObject VideoGoldMenu;
        public GameObject VideoGoldBox;
        public GameObject VideoGoldBoxSeason;
        public GUIText VideoGoldTitle;
        public GUIText VideoGoldGoldBefore;
        public GUIText VideoGoldGoldBeforeShadow;
        public GUIText VideoGoldGoldAfter;
        public GUIText VideoGoldGoldAfterShadow;
        public GUIText VideoGoldSkullsBefore;
        public GUIText VideoGoldSkullsBeforeShadow;
        public GUIText VideoGoldSkullsAfter;
        public GUIText VideoGoldSkullsAfterShadow;
		
		public GameObject	WaitPopupMenu;
		public GUITexture	WaitPopup;
	
//Audio
		public AudioSource KickSource;
		public AudioSource CrowdSource;
		public AudioSource MusicSource;
		public AudioSource IncrementerSource;
		/// <summary>
		/// This is a plain float field with a starting value of 0.9, which lies inside the 0 to 1
		/// range that Unity AudioSource volume accepts.
		/// </summary>
		float MenuVolume = 0.9f;
		
		public AudioClip[] FireworksSounds;
		public AudioClip[] KickSounds;
		public AudioClip CrowdCheer;
		public AudioClip CrowdBoo;
		public AudioClip FireLight;
		public AudioClip Swish;
		public AudioClip Gong;
	
//FX
		public ParticleEmitter[] Fireworks;
		public ParticleAnimator[] FireworksAnimator;
	
//touching
	bool	Kicked		= false;
	bool	MidSwipe		= false;
	bool 	MidSwipeSwing = false;
	
	Vector2 LastTouchPosition;
	
	bool KickedOpp = false;
	bool ResultIn = false;
	bool ResultInOpp = false;
	
	Quaternion TargetRotation;

	Vector2		CycleValue;
	
	bool		BallIsIn = false;
	
	//Game Type booleans
    bool        IsPopup = false;
	bool		IsGameOver = false;
	bool		IsSingle = false;
	bool 		IsOTQuit = false;
	bool		PreventKick = false;
	int			YourScore;
	int			OppScore;
	
	bool		IsHalfWay = false;
	
	//Frame checks
	bool		HoldAction = true;
	
	//swipe checks
	Vector2		TouchStart;
	Vector2		TouchStartSwing;
	float		GoalPlaneZ = 47.6f;
	float		ImpactPoint;
	
	bool		IsPaused = false;

    /// <summary>
    /// An int field with no other initializer already defaults to 0, so the explicit 0 here changes
    /// nothing.
    /// </summary>
    int RandomSeed = 0;

	//Back end
		string		YourName;
		string		OppName;
		
		int			ConsecutiveMakesYou;
		int			ConsecutiveMakesOpp;
		
		int			Makes;
		int			Misses;
		
		bool		AcceptOppKick;
		Vector2[]	WorldPositions;
		
		/// <summary>
		/// Being public and static, this single flag is shared by every Game instance and any class
		/// can read or write it; it is not reset by anything in this file.
		/// </summary>
		[NonSerialized] public static bool NetImpactHappened = false;
		
	//SHOT SPEED DEPENDANTS
		float		YourResistance = 0.35f;
		float 		OppDifficulty = 0.1f;
		
	//Camera sway
		float CameraSwaySpeed = 4; // High is less sway
		float CameraSwayAmp = 0.5f; // High is more sway
		Vector2 CameraSway;
		
		Vector2 ShooterCameraSway;
		float ShooterCameraSwayAmp;
		float ShooterCameraSwaySpeed;
		float ShooterCameraSwayKickPower;
		
	//online
		bool		OppSwitchTrigger;
		
		//timer
		float		StartTime;
		
		bool			StartedSwipe = false;
    
	bool CantKick = true;
	float TimeSince;

	public AudioClip CoinSound;
	public AudioSource CoinAudio;
	int		EquipmentKind;
	/// <summary>
	/// Indexed by equipment kind, this holds the item index chosen for each kind; ResetCurrent
	/// writes one slot per kind, so the array must be allocated with at least
	/// Sport.Equipment.Length entries first.
	/// </summary>
	int[]	ItemVisible;
	bool	IsSeason;
	bool	IsOnline;
    bool    IsPlayoffs;
    int     OpponentPopularity;
    /// <summary>
    /// Starting these strings at string.Empty rather than null lets CompleteTagOpp compare
    /// OpponentCrewTag without a null check before any opponent data arrives.
    /// </summary>
    string  OpponentCrewName = string.Empty;
    string  OpponentCrewTag = string.Empty;
	bool	WonLastGame;
	/// <summary>
	/// Like NetImpactHappened, this flag is static and public, so its value outlives any single
	/// Game instance and is visible to every caller.
	/// </summary>
	[System.NonSerialized] public static bool HitPost;
	int[]	EquipmentCosts;
	
	string[]	RankNames;
	Texture2D[]	RankBadges;

	int[]		LoginPrizes;
	
	int OpponentLevel;
	bool OpponentProPack;
	
	public Texture2D[] Countries;
	
	float LastFire = 0;
	float MostExtreme;
	
	int ShotsMadeYou;
	int ShotsMadeOpp;
	
	Vector2 Shake;
	Vector2 SeasonStartingPosition;
	bool	HalfCourtHeave;
	bool CanReignite;
	bool CanReigniteOpp;
	
//Boosts
bool[] BoostNoneRemaining;
bool[] BoostUsable;
bool[] BoostActive;
bool[] BoostActiveOpp;
bool[] BoostUsed;
bool[] BoostUsedOpp;
bool	YouBoostedThisMatch;
float	FlashBoostCounter;

	public int TheMode = 0;


	bool		BarsVisible = false;
	bool		BarsInstantaneous;
	float		BarsCounter = 0;
	
//Choosing locations
	public bool	ChoosingShots = false; //WHEN CHOOSING SPOTS
	Vector2		ReceivedPosition;
	public float Inc;
	public float ChooseSpotsTimer = 0;
	public int	ShotsChosenSoFar = 0;
	
//Tutorial
		bool TapTutorialHandDemo = false;
		bool ActionTut = false;
		float BoostsStartingY;
		
		bool BoostTutorial = false;
        bool OppConfirmedGameOver = false;
		
		int CoinsEarned = 0;
		
	bool OfferVideoGold = false;
	bool OfferHalfCourtHeave = false;
		bool BeginningGame = false;
		
		int	CountryVisible;

	/// <summary>
	/// The loop uses the EquipmentKind field itself as its counter, so while it runs, SetEquipment
	/// and anything it calls see the kind currently being restored. With three kinds, it reads the
	/// keys CurrentEquipment0, CurrentEquipment1 and CurrentEquipment2 in that order and applies
	/// each value straight away.
	/// </summary>
	public void ResetCurrent () {
	//Equipment
		for(EquipmentKind = 0; EquipmentKind < Sport.Equipment.Length; EquipmentKind++) {
			ItemVisible[EquipmentKind] = Saver.GetInt("CurrentEquipment" + EquipmentKind);
			SetEquipment(EquipmentKind, ItemVisible[EquipmentKind]);
		}
		// When the loop exits, EquipmentKind equals Sport.Equipment.Length, which is one past the
		// last valid index. Putting it back to 0 keeps later code that indexes arrays of that
		// length by EquipmentKind inside their bounds.
		EquipmentKind = 0;
	}

	/// <summary>
	/// A nonzero saved CrewID selects the crew branch; otherwise the label shows the localized word
	/// for Team in upper case.
	/// </summary>
	public void RefreshTeamName() {
		if (Saver.GetInt("CrewID") != 0) {
			MainTeamText.text = Saver.Get("TeamName").ToUpper();
			// Names of 14 or more characters get the smaller base size. With Settings.Scale at
			// 1.5, a 14-character name gets (int)21.0, which is 21, and a 13-character name gets
			// (int)27.0, which is 27; the int cast truncates any fraction. The non-crew branch
			// does not touch fontSize, so the label keeps whatever size was set last.
			if (Saver.Get("TeamName").Length >= 14) MainTeamText.fontSize = (int)(14 * Settings.Scale); else MainTeamText.fontSize = (int)(18 * Settings.Scale);
		} else MainTeamText.text = Loc.L("Team").ToUpper();
	}

	/// <summary>
	/// This is declared without an initializer, so it holds the default for its type until it is
	/// assigned.
	/// </summary>
	Crew YourCrew;
	
	/// <summary>
	/// Color32 channels run from 0 to 255, so both colors have alpha 255 and are fully opaque.
	/// </summary>
	Color32 ResourceValueColor = new Color32(255, 236, 206, 255);
	Color32 LordColor = new Color32(244,236,104,255);
	
	int CrewMembers = 0;
	int ConquestSecondsRemaining = 0;
	int CrewBonusPercentage = 1;
	
	int CrewMembersLimit = 20;
	
	public GameObject CrewBoardsConquestBanner;
	public GameObject CrewBoardsCareerBanner;
	public GameObject CrewOutMenu;
	public GameObject CrewInMenu;
	public GameObject CrewKickMenu;
	public GameObject CrewMottoMenu;
	public GUIText CrewMottoSubmitBox;
	public GUITexture CrewSearchButton;
	public GUITexture CrewSearchCancelButton;
	public GUIText CrewSearchInput;
	public UnityEngine.UI.Text CrewBoardsConquestEnds;
	public GUIText CreateCrewName;
	public GUIText CreateCrewNameError;
	public GUITexture CreateCrewTagButton;
	public GUIText CreateCrewTag;
	public GUIText CreateCrewTagTitle;
	public GUIText CreateCrewTagError;
	public GUITexture CreateCrewMottoButton;
	public GUIText CreateCrewMotto;
	public GUIText CreateCrewMottoTitle;
	public GUITexture CreateCrewPrivacy;
	public GUIText CreateCrewPrivacyTitle;
	public GUITexture CreateCrewIcon;
	public GUIText CreateCrewIconTitle;
	public GameObject CrewChooseIconMenu;
	public GameObject CrewCreateMenu;
	public GameObject CrewJoinMenu;
	public GameObject CrewBoardsMenu;
	
	public GUITexture CrewCreateButton;
	public GUIText CrewCreateButtonText;
	
	public GameObject MyCrewMenu;
	
	public GUITexture MyCrewKickButton;
	public GUIText MyCrewKickButtonText;
	public GUITexture MyCrewMottoButton;
	public GUIText MyCrewMottoButtonText;
	public GUITexture MyCrewLeaveButton;
	public GUIText MyCrewName;
	public GUIText MyCrewDescription;
	public GUIText MyCrewInviteCodeValue;
	public GUITexture MyCrewIcon;
	public GUIText MyCrewTrophies;
	public GUIText MyCrewTrophiesShadow;
	public GUIText MyCrewSkulls;
	public GUIText MyCrewSkullsShadow;
	public GUIText MyCrewProductionFormula;
	public GUIText MyCrewMessage;
	
	int CrewPietyRequirement = 90;
	
	/// <summary>
	/// These crew lists start out null. Unless they are allocated first, calling Add or reading
	/// Count on one throws.
	/// </summary>
	List<Crew> ParsedUnfilledCrew;
	
	int TimeSinceLastCrewButton = 60;
	bool ViewingSearchResults;
	List<Crew> SearchedCrews;
	List<Crew> ListedCrews;
	List<Crew> UnfilledCrews;
	
	public RectTransform PurchaseRowCrewJoinPurchaseCenter;
	public RectTransform PurchaseRowCrewJoinMessageMask;
	bool NeedToSubtractCost;
	int LastConquestBoardUpdate = 60;
	int LastCareerBoardUpdate = 60;
	
	List<Crew> TopCrews;
	int BoardToShow;
	int LastConquestRank;
	int LastCareerRank;
	List<Crew> LastConquestMessage;
	List<Crew> LastCareerMessage;
	
	public Sprite CrewBoardsTrophiesBox;
	public Sprite CrewBoardsSkullsBox;
	
	bool CrewNameApproved;
	bool CrewTagApproved;
	
	public GUITexture[] CrewChooseIconButtons;
	int CreateCrewIconIndex;
	public GUITexture CrewCreateIconBadge;
	
	int[] CrewKickIDs;
	public GUITexture[] CrewKickButtons;
	public GUIText[] CrewKickButtonTexts;
	
	/// <summary>
	/// These row arrays are private and not serialized, so unlike the public JoinCrew arrays they
	/// cannot come from the Inspector and must be built in code before use.
	/// </summary>
	GameObject[] CrewBoardsRows;
	UnityEngine.UI.Text[] CrewBoardsNumbers;
	UnityEngine.UI.Text[] CrewBoardsNames;
	UnityEngine.UI.Text[] CrewBoardsValues;
	UnityEngine.UI.Image[] CrewBoardsValueBoxes;
	UnityEngine.UI.Image[] CrewBoardsIcons;
	UnityEngine.UI.Text[] CrewBoardsTags;
	
	public GameObject[] JoinCrewRows;
	public GUIText[] JoinCrewTops;
	public GUIText[] JoinCrewNames;
	public GUITexture[] JoinCrewIcons;
	public GUIText[] JoinCrewMembers;
	public GUIText[] JoinCrewTrophies;
	public GUIText[] JoinCrewShadowTrophies;
	public GUIText[] JoinCrewSkulls;
	public GUIText[] JoinCrewShadowSkulls;
	
	public GUIText[] MyCrewMembersNames;
	public GUIText[] MyCrewMembersTrophies;
	public GUIText[] MyCrewMembersSkulls;
	
	int CrewCategory;
	public GUITexture[] NotInCrewCategoryTabs;
	public GUIText[] NotInCrewCategoryTabTexts;
	
	/// <summary>
	/// As a struct, DateTime defaults to DateTime.MinValue until it is assigned, and never to null.
	/// </summary>
	System.DateTime TheTime;
	
	int ReVerifySubtraction;
	
	public GameObject LeaderboardsMenu;
	
	/// <summary>
	/// The result depends only on saved data: if CrewID is 0 the result is empty, and otherwise the
	/// saved CrewTag is wrapped in parentheses, so a tag of ABC gives (ABC).
	/// </summary>
	public string CompleteTag() {
		return Saver.GetInt("CrewID") == 0 ? string.Empty : "(" + Saver.Get("CrewTag") + ")";
	}
	
	/// <summary>
	/// Both an empty tag and one made of a single space count as no tag and give an empty result.
	/// Any other value, including two spaces, is wrapped, so a tag of XY returns (XY) and two
	/// spaces return a pair of parentheses around them.
	/// </summary>
	public string CompleteTagOpp() {
		return OpponentCrewTag != string.Empty && OpponentCrewTag != " " ? "(" + OpponentCrewTag + ")" : string.Empty;
	}
}
