/// <summary>
/// Game wide settings: build switches, ads, scene names, Resources paths, prices and the
/// bounds the garage stat bars divide by.
/// </summary>
public static class GameConstants
{
	// Build switches. LiteMode is the trial build: no upgrade past level 1 (Garage.UpgradePiece).
	public const bool LiteMode = true;
	public const bool UnlockAll = false;
	public const bool FreezeEnemy = false;
	public const bool DebugMode = false;
	public const bool DuelMode = false;

	// Ads
	public const bool EnableAds = true;
	public const bool EnableBanner = true;
	public const bool EnableAdMob = true;
	public const bool EnableChartboost = true;
	public const int SessionsRequiredForAds = 3;
	public const int ADTYPE_ADMOB = 0;
	public const int ADTYPE_CHARTBOOST = 1;
	public const int _MainMenuInsterstitial = ADTYPE_CHARTBOOST;
	public const int _PostMatchInsterstitial = ADTYPE_ADMOB;

	public const string MarketURL = "market://details?id=com.example.bots";

	// Sent with the bot to the other player; both sides must match.
	public const int CurrentVersion = 1;
	// Index into Localization.knownLanguages.
	public const int DefaultLanguage = 0;

	// Scenes
	public const string battleSceneName = "BattleScene";
	public const string mainMenuSceneName = "MainMenu";

	// Resources folders of the bot parts, prefixed to a prefab name.
	public const string PATH_CORE = "Bots/Cores/";
	public const string PATH_MOVEMENT_SYSTEM = "Bots/Movement/";
	public const string PATH_ACTIVE_PIECES = "Bots/Weapons/";
	public const string PATH_PASSIVE_PIECES = "Bots/Passive/";
	public const string PATH_BATTERIES = "Bots/Batteries/";
	public const string PATH_GENERATORS = "Bots/Generators/";
	// Textures
	public const string PATH_SKINS = "Bots/Skins/";

	// The bot of a new player, which is also the starter inventory.
	public const string DefaultBotName = "Battlebot";
	public const string DefaultCore = "CoreBasic";
	public const string DefaultMovementSystem = "Wheels";
	public const string DefaultActivePiece = "Hammer";
	public const int DefaultActivePieceSlot = 0;
	public const string DefaultBattery = "Battery1";
	public const string DefaultGenerator = "Generator1";
	public const int BotSlotCount = 5;

	public const string DefaultPlayerName = "Player";
	public const int StartingCredits = 5000;
	public const int slotPrice = 1500;

	// Ladder: reward = ladderBaseScore * clamp(1 - positions above * ladderScoreMultiplier, 0, 2)
	public const int ladderBaseScore = 100;
	public const float ladderScoreMultiplier = 0.1f;
	public const int ladderMaxChallengePositionAbove = 3;

	// Garage stat bars show value / maximum, so these are float.
	public const float maximumBotHP = 1000f;
	public const float maximumBotSpeed = 30f;
	public const float maximumBotBattery = 500f;
	public const float maximumBotGenerator = 50f;
	public const float maximumBotDamage = 500f;
	public const float maximumPieceWeight = 500f;
	public const float maximumWeaponDamage = 300f;
	public const float maximumWeaponImpulse = 300000f;
	public const int maximumWeaponProjectiles = 10;

	// AdMob ad units (AdMobHandler); set to the app's own units before a release.
	public const string AdMobBannerUnitId = "bots-banner";
	public const string AdMobInterstitialUnitId = "bots-interstitial";
}
