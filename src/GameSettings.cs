/*
 * Keeps one settings object across scene loads: the first instance survives and later copies
 * destroy themselves. Audio, joystick and HUD values live in private fields that are loaded from
 * GameKeys on Awake. Each setter writes its field and saves it through GameKeys at once, and
 * SaveSettings writes all of them together. The arena, multiplayer and control-scheme fields are
 * public and are not persisted here.
 */
using UnityEngine;
using Battlebrains;

/*************************
 * Singleton that contains the static game settings
 * */
public class GameSettings : MonoBehaviour 
{
	public static GameSettings instance;
	public string selectedArena = "ArenaPlatform";
	public bool isMultiplayer = false;
	public int multiplayerLevel = 0;
	public int multiplayerIndex = 0;
	public float battleTime = 20f;
	/// <summary>
	/// Indexed by multiplayerLevel and by the duel lobby's arena index.
	/// </summary>
	public string[] multiplayerLevelNames = {"ArenaPlatform","ArenaPlatformNight", "ArenaScrapyard", "ArenaScrapyardNight"};
	public QualitySetting qualityEffects = QualitySetting.high;
	public  ControlScheme controlScheme;
	public enum QualitySetting{low,high};
	public enum ControlScheme{JoystickOnly,JoystickAccelerometer};
	
	private float volumeMaster;
	private float volumeMusic;
	private float joystickOpacity;
	private float hudButtonsOpacity;
	private bool fixedJoystick;
	private bool pointerJoystick;


	public float VolumeMaster{ get { return volumeMaster; } }
	/// <summary>
	/// Music volume is scaled by master volume: master 0.5 and music 0.8 give 0.4.
	/// VolumeMusic_unchanged returns the raw value.
	/// </summary>
	public float VolumeMusic{ get { return volumeMusic * volumeMaster; } }
	public float VolumeMusic_unchanged{ get { return volumeMusic; } }
	public float GetJoystickOpacity{ get { return joystickOpacity;} }
	public float GetHudButtonsOpacity{ get {return hudButtonsOpacity;} }
	public bool GetFixedJoystick{ get {return fixedJoystick;} }
	public bool GetPointerJoystick{ get {return pointerJoystick;} }

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			// LoadSettings does not read the control scheme, so each launch starts as
			// joystick-only.
			SetJoystickOnly();
			LoadSettings();
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
			// Only the surviving instance disconnects the network when it is destroyed. Duplicates
			// destroyed in Awake skip this.
			Network.Disconnect();
		}
	}

	public void SetJoystickOnly()
	{
		controlScheme = ControlScheme.JoystickOnly;
	}

	public void SetJoystickAccelerometer(bool accelerometer)
	{
		if(accelerometer)
		{
			controlScheme = ControlScheme.JoystickAccelerometer;
		}
		else
		{
			controlScheme = ControlScheme.JoystickOnly;
		}
	}

	public void SetVolumeMaster(float volume)
	{
		volumeMaster = volume;
		// Master volume also drives NGUI's sound volume. Music is re-applied because VolumeMusic
		// depends on master.
		NGUITools.soundVolume = volume;
		if(AudioManager.instance)
		{
			AudioManager.instance.AdjustMusicVolume();
		}
		GameKeys.SetVolumeMaster(volumeMaster);
	}

	public void SetVolumeMusic(float volume)
	{
		volumeMusic = volume;
		if(AudioManager.instance)
		{
			AudioManager.instance.AdjustMusicVolume();
		}
		GameKeys.SetVolumeMusic(volumeMusic);
	}

	public void SetJoystickOpacity(float opacity)
	{
		joystickOpacity = opacity;
		GameKeys.SetJoystickOpacity(joystickOpacity);
	}

	public void SetHudButtonsOpacity(float opacity)
	{
		hudButtonsOpacity = opacity;
		GameKeys.SetHUDButtonsOpacity(hudButtonsOpacity);
	}

	public void SetFixedJoystick(bool value)
	{
		fixedJoystick = value;
		GameKeys.SetFixedJoystick(fixedJoystick);
	}

	public void SetPointerJoystick(bool value)
	{
		pointerJoystick = value;
		GameKeys.SetPointerJoystick(pointerJoystick);
	}

	public void LoadSettings()
	{
		volumeMaster = GameKeys.GetVolumeMaster();
		volumeMusic = GameKeys.GetVolumeMusic();
		joystickOpacity = GameKeys.GetJoystickOpacity();
		hudButtonsOpacity = GameKeys.GetHUDButtonsOpacity();
		qualityEffects = GameKeys.GetQualityEffects();
		fixedJoystick = GameKeys.GetFixedJoystick();
		pointerJoystick = GameKeys.GetPointerJoystick();
		GameKeys.SetPointerJoystick(pointerJoystick);
	}

	public void SaveSettings()
	{
		GameKeys.SetVolumeMaster(volumeMaster);
		GameKeys.SetVolumeMusic(volumeMusic);
		GameKeys.SetJoystickOpacity(joystickOpacity);
		GameKeys.SetHUDButtonsOpacity(hudButtonsOpacity);
		GameKeys.SetQualityEffects(qualityEffects);
		GameKeys.SetFixedJoystick(fixedJoystick);
		GameKeys.SetPointerJoystick(pointerJoystick);
	}
	
	public string GetMultiplayerLevelName()
	{
		// Throws if multiplayerLevel is outside the array's range.
		return multiplayerLevelNames[multiplayerLevel];
	}
}
