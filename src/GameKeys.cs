using UnityEngine;

/// <summary>
/// The save layer: every saved value of the game is read and written here, over PlayerPrefs.
/// </summary>
public static class GameKeys
{
	const string KEY_CREDITS = "credits";
	const string KEY_LADDER_SCORE = "ladder_score";
	const string KEY_PLAYER_NAME = "player_name";
	const string KEY_SESSIONS = "sessions";
	const string KEY_LANGUAGE = "language";
	const string KEY_TUTORIAL = "enabled_";
	const string KEY_VOLUME_MASTER = "vol_master";
	const string KEY_VOLUME_MUSIC = "vol_music";
	const string KEY_JOYSTICK_OPACITY = "joystick_opacity";
	const string KEY_HUD_OPACITY = "hud_opacity";
	const string KEY_FIXED_JOYSTICK = "fixed_joystick";
	const string KEY_POINTER_JOYSTICK = "pointer_joystick";
	const string KEY_QUALITY = "quality";
	const string KEY_BOT = "bot_";
	const string KEY_INVENTORY = "inventory";
	const string KEY_UNLOCKED_PIECE = "unlocked_piece_";
	const string KEY_UNLOCKED_SKIN = "unlocked_skin_";
	const string KEY_CORE_SKIN = "skin_";
	const string KEY_CORE_SLOT = "slot_";
	const string KEY_CORE_WINS = "wins_";

	// Player

	public static int GetPlayerCredits()
	{
		return PlayerPrefs.GetInt(KEY_CREDITS, GameConstants.StartingCredits);
	}

	/// <summary>
	/// Adds amount to the credits (a negative amount spends), or sets them when absolute.
	/// </summary>
	public static void SetPlayerCredits(int amount, bool absolute)
	{
		int credits = absolute ? amount : GetPlayerCredits() + amount;
		PlayerPrefs.SetInt(KEY_CREDITS, credits);
		Save();
		if (CreditsLabelManager.instance != null)
		{
			CreditsLabelManager.instance.UpdateLabels();
		}
	}

	public static int GetPlayerLadderScore()
	{
		return PlayerPrefs.GetInt(KEY_LADDER_SCORE, 0);
	}

	public static void SetPlayerLadderScore(int amount, bool absolute)
	{
		int score = absolute ? amount : GetPlayerLadderScore() + amount;
		PlayerPrefs.SetInt(KEY_LADDER_SCORE, score);
		Save();
	}

	public static string GetPlayerName()
	{
		return PlayerPrefs.GetString(KEY_PLAYER_NAME, GameConstants.DefaultPlayerName);
	}

	public static void SetPlayerName(string name)
	{
		PlayerPrefs.SetString(KEY_PLAYER_NAME, name ?? string.Empty);
		Save();
	}

	/// <summary>
	/// Number of launches; ads start after GameConstants.SessionsRequiredForAds.
	/// </summary>
	public static int GetPlayerSessions()
	{
		return PlayerPrefs.GetInt(KEY_SESSIONS, 0);
	}

	/// <summary>
	/// Call once per launch.
	/// </summary>
	public static void AddPlayerSession()
	{
		PlayerPrefs.SetInt(KEY_SESSIONS, GetPlayerSessions() + 1);
		Save();
	}

	// Settings

	/// <summary>
	/// Index into Localization.knownLanguages, -1 while none is chosen.
	/// </summary>
	public static int GetSelectedLanguage()
	{
		return PlayerPrefs.GetInt(KEY_LANGUAGE, -1);
	}

	public static void SetSelectedLanguage(int language)
	{
		PlayerPrefs.SetInt(KEY_LANGUAGE, language);
		Save();
	}

	public static bool GetTutorialEnabled(string key)
	{
		return PlayerPrefs.GetInt(KEY_TUTORIAL + key, 1) != 0;
	}

	public static void SetTutorialEnabled(string key, bool enabled)
	{
		PlayerPrefs.SetInt(KEY_TUTORIAL + key, enabled ? 1 : 0);
		Save();
	}

	public static float GetVolumeMaster()
	{
		return PlayerPrefs.GetFloat(KEY_VOLUME_MASTER, 1f);
	}

	public static void SetVolumeMaster(float volume)
	{
		PlayerPrefs.SetFloat(KEY_VOLUME_MASTER, volume);
		Save();
	}

	public static float GetVolumeMusic()
	{
		return PlayerPrefs.GetFloat(KEY_VOLUME_MUSIC, 1f);
	}

	public static void SetVolumeMusic(float volume)
	{
		PlayerPrefs.SetFloat(KEY_VOLUME_MUSIC, volume);
		Save();
	}

	public static float GetJoystickOpacity()
	{
		return PlayerPrefs.GetFloat(KEY_JOYSTICK_OPACITY, 1f);
	}

	public static void SetJoystickOpacity(float opacity)
	{
		PlayerPrefs.SetFloat(KEY_JOYSTICK_OPACITY, opacity);
		Save();
	}

	public static float GetHUDButtonsOpacity()
	{
		return PlayerPrefs.GetFloat(KEY_HUD_OPACITY, 1f);
	}

	public static void SetHUDButtonsOpacity(float opacity)
	{
		PlayerPrefs.SetFloat(KEY_HUD_OPACITY, opacity);
		Save();
	}

	public static bool GetFixedJoystick()
	{
		return PlayerPrefs.GetInt(KEY_FIXED_JOYSTICK, 0) != 0;
	}

	public static void SetFixedJoystick(bool value)
	{
		PlayerPrefs.SetInt(KEY_FIXED_JOYSTICK, value ? 1 : 0);
		Save();
	}

	public static bool GetPointerJoystick()
	{
		return PlayerPrefs.GetInt(KEY_POINTER_JOYSTICK, 0) != 0;
	}

	public static void SetPointerJoystick(bool value)
	{
		PlayerPrefs.SetInt(KEY_POINTER_JOYSTICK, value ? 1 : 0);
		Save();
	}

	public static GameSettings.QualitySetting GetQualityEffects()
	{
		return (GameSettings.QualitySetting)PlayerPrefs.GetInt(KEY_QUALITY, (int)GameSettings.QualitySetting.high);
	}

	public static void SetQualityEffects(GameSettings.QualitySetting quality)
	{
		PlayerPrefs.SetInt(KEY_QUALITY, (int)quality);
		Save();
	}

	// Battlebot

	/// <summary>
	/// The player's bot (slot 0). Never null: with nothing saved it is the default bot.
	/// </summary>
	public static BattlebotUtils.BotInformation LoadSelectedBattlebot()
	{
		return BattlebotUtils.LoadBattlebot(PlayerPrefs.GetString(KEY_BOT + 0, string.Empty));
	}

	/// <summary>
	/// Saves a BattlebotUtils.BattlebotToString string.
	/// </summary>
	public static void SaveBattlebot(string bot, int slot = 0)
	{
		PlayerPrefs.SetString(KEY_BOT + slot, bot);
		Save();
	}

	public static string LoadBotInventory()
	{
		return PlayerPrefs.GetString(KEY_INVENTORY, string.Empty);
	}

	public static void SaveBotInventory(string inventory)
	{
		PlayerPrefs.SetString(KEY_INVENTORY, inventory);
		Save();
	}

	/// <summary>
	/// 1 when the player bought the slot of that core, else 0.
	/// </summary>
	public static int GetCoreAvailableSlot(string coreId, int slot)
	{
		return PlayerPrefs.GetInt(KEY_CORE_SLOT + coreId + "_" + slot, 0);
	}

	public static void SetCoreAvailableSlot(string coreId, int slot)
	{
		PlayerPrefs.SetInt(KEY_CORE_SLOT + coreId + "_" + slot, 1);
		Save();
	}

	public static int GetCoreSkin(string coreId)
	{
		return PlayerPrefs.GetInt(KEY_CORE_SKIN + coreId, 0);
	}

	public static void SetCoreSkin(string coreId, int skin)
	{
		PlayerPrefs.SetInt(KEY_CORE_SKIN + coreId, skin);
		Save();
	}

	/// <summary>
	/// Skins are kept by core id; skin 0 is always unlocked.
	/// </summary>
	public static bool CheckUnlockedSkin(string coreId, int skin)
	{
		if (skin <= 0)
			return true;
		return PlayerPrefs.GetInt(KEY_UNLOCKED_SKIN + coreId + "_" + skin, 0) != 0;
	}

	public static void SetUnlockedSkin(string coreId, int skin)
	{
		PlayerPrefs.SetInt(KEY_UNLOCKED_SKIN + coreId + "_" + skin, 1);
		Save();
	}

	public static int GetCoreVictories(string coreId)
	{
		return PlayerPrefs.GetInt(KEY_CORE_WINS + coreId, 0);
	}

	/// <summary>
	/// Counts one more win with that core.
	/// </summary>
	public static void SetCoreVictory(string coreId)
	{
		PlayerPrefs.SetInt(KEY_CORE_WINS + coreId, GetCoreVictories(coreId) + 1);
		Save();
	}

	/// <summary>
	/// Pieces are kept by id and prefab name, since the levels of one piece share the id.
	/// </summary>
	public static bool CheckUnlockedPiece(string id, string prefabName)
	{
		return PlayerPrefs.GetInt(KEY_UNLOCKED_PIECE + id + "_" + prefabName, 0) != 0;
	}

	public static void SetUnlockedPiece(string id, string prefabName)
	{
		PlayerPrefs.SetInt(KEY_UNLOCKED_PIECE + id + "_" + prefabName, 1);
		Save();
	}

	static void Save()
	{
		PlayerPrefs.Save();
	}
}
