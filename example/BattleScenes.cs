// The battle scene, the arenas it loads additively and the tournaments, as the editor's scenes would hold them.
using UnityEngine;

static class BattleScenes
{
	/// <summary>
	/// The four arena scene names, shared by the quick-match tournament, the multiplayer room's
	/// arena icons and the duel's arena pictures. Arena reads each name's prefix and suffix, so a
	/// new entry must start with "ArenaScrapyard" or get the platform layout, and must end with
	/// "Night" to get the night light and sky.
	/// </summary>
	public static readonly string[] Arenas = { "ArenaPlatform", "ArenaPlatformNight", "ArenaScrapyard", "ArenaScrapyardNight" };

	public static void Register()
	{
		Player.RegisterScene(GameConstants.battleSceneName, Battle);
		foreach (string arena in Arenas)
		{
			// The loop variable is copied so that each lambda captures its own name. Each
			// registered arena scene then calls Arena with the name it was registered under.
			string name = arena;
			Player.RegisterScene(name, () => Arena(name));
		}
	}

	/// <summary>
	/// Makes an empty child object and sets whether it starts active. Groups built inactive here
	/// stay hidden until the manager they are handed to shows them.
	/// </summary>
	static GameObject Group(string name, Transform parent, bool active)
	{
		GameObject go = Make.Go(name, parent);
		go.SetActive(active);
		return go;
	}

	static void Battle()
	{
		// The manager object also receives the messages the HUD, pause and post-match buttons
		// send, and the message the pivot tween sends when it finishes.
		GameObject managerGo = Make.Go("BattleSceneManager");
		BattleSceneManager bsm = managerGo.AddComponent<BattleSceneManager>();
		managerGo.AddComponent<NetworkView>();

		// Camera: follows the pivot, turns slowly until the fight starts; the pivot's tween frames each bot in turn.
		GameObject camGo = Make.Go("BattleCamera");
		camGo.tag = "MainCamera";
		camGo.transform.position = new Vector3(0f, 60f, -200f);
		camGo.AddComponent<Camera>();
		SmoothFollow follow = camGo.AddComponent<SmoothFollow>();
		follow.distance = 200f;
		follow.height = 60f;
		camGo.AddComponent<AutoRotate>().rotation = new Vector3(0f, 15f, 0f);
		// battleCameraTransform is not public, so it is set by reflection.
		MenuScenes.SetPrivate(bsm, "battleCameraTransform", camGo.transform);
		GameObject pivotGo = Make.Go("CameraPivot");
		TweenRotation showOff = pivotGo.AddComponent<TweenRotation>();
		showOff.from = new Vector3(0f, -30f, 0f);
		showOff.to = new Vector3(0f, 30f, 0f);
		showOff.duration = 1.5f;
		// When the swing from -30 to 30 degrees ends, NGUI's UITweener sends "ShowOffChallengers"
		// to the manager object.
		showOff.eventReceiver = managerGo;
		showOff.callWhenFinished = "ShowOffChallengers";
		// The tween starts disabled, so it only swings once something enables it.
		showOff.enabled = false;
		bsm.cameraPivot = pivotGo.transform;

		// Sound and music.
		MusicPlayer music = Make.Add<MusicPlayer>("MusicPlayer");
		music.clips = new AudioClip[] { Make.Clip("music_battle", 90f) };
		// The battle track waits for the manager; the opening, rumble, victory and defeat clips
		// are handed to it separately.
		music.playOnStart = false;
		bsm.musicPlayer = music;
		bsm.musicVictory = Make.Clip("music_victory", 6f);
		bsm.musicDefeat = Make.Clip("music_defeat", 6f);
		bsm.musicOpening = Make.Clip("music_opening", 4f);
		bsm.musicRumble = Make.Clip("music_rumble", 2f);
		bsm.voiceRumble = Make.Clip("voice_rumble", 1.5f);
		bsm.voiceReady = Make.Clip("voice_ready", 1f);
		bsm.voiceWinner = Make.Clip("voice_winner", 1.5f);
		bsm.voiceDefeat = Make.Clip("voice_defeat", 1.5f);

		// HUD.
		UICamera uiCam = Make.UiCamera("HUDCamera", null, "UI");
		Transform ui = uiCam.transform;
		GameObject hudGo = Make.Go("HUD", ui);
		UIPanel hud = hudGo.AddComponent<UIPanel>();
		// hudPanel is not public, so it is set by reflection. hudAlpha fades the same object in
		// from 0 to 1.
		MenuScenes.SetPrivate(bsm, "hudPanel", hud);
		TweenAlpha hudAlpha = hudGo.AddComponent<TweenAlpha>();
		hudAlpha.from = 0f;
		hudAlpha.to = 1f;
		hudAlpha.duration = 0.5f;
		hudAlpha.enabled = false;
		bsm.hudAlpha = hudAlpha;
		Transform h = hudGo.transform;
		// In each array, index 0 is the player and index 1 is the challenger. The same order is
		// used for EnergyBars and botNames.
		bsm.HealthBars = new UISlider[] { Make.Bar<UISlider>("PlayerHealth", h), Make.Bar<UISlider>("ChallengerHealth", h) };
		bsm.EnergyBars = new UISlider[] { Make.Bar<UISlider>("PlayerEnergy", h), Make.Bar<UISlider>("ChallengerEnergy", h) };
		bsm.botNames = new UILabel[] { Make.Label("PlayerName", h), Make.Label("ChallengerName", h) };
		bsm.labelTimer = Make.Label("Timer", h);
		// Only the "II" caption label is kept. The button itself sends "PauseGame" to the manager.
		bsm.labelPause = MenuScenes.Button("PauseButton", h, "II", managerGo, "PauseGame").GetComponentInChildren<UILabel>();

		GameObject weapons = Make.Go("WeaponButtons", h);
		bsm.activationButtonsGroup = weapons;
		// Five slots, matching the five ActivePieces entries that Bot fills for every challenger.
		bsm.activationButtons = new GameObject[5];
		bsm.playerWeaponIcons = new UISprite[5];
		for (int i = 0; i < 5; i++)
		{
			GameObject b = Make.Button("WeaponButton" + i, weapons.transform);
			// Three columns of 60 units (i % 3) and rows 60 apart (i / 3). For example, i = 0, 1,
			// 2 sit at x 250, 310, 370 and y -120, while i = 3, 4 sit at x 250, 310 and y -60.
			b.transform.localPosition = new Vector3(250f + 60f * (i % 3), -120f + 60f * (i / 3), 0f);
			// The slot index tells each button which active piece it fires.
			b.AddComponent<ActivationButton>().slot = i;
			Make.Sprite("Background", b.transform, "button_weapon");
			bsm.playerWeaponIcons[i] = Make.Sprite("Icon", b.transform, "icon_empty");
			bsm.activationButtons[i] = b;
		}

		GameObject stickGo = Make.Go("Joystick", h);
		JoystickNGUI stick = stickGo.AddComponent<JoystickNGUI>();
		Make.Sprite("StickBase", stickGo.transform, "joystick_base");
		Make.Sprite("StickThumb", stickGo.transform, "joystick_thumb");
		bsm.joystickGroup = stickGo;

		// The RUMBLE! label starts hidden. Its TweenScale starts at three times its size, and the
		// 'to' value is left at the component's default.
		GameObject rumble = Group("Rumble", h, false);
		Make.Label("RumbleLabel", rumble.transform, "RUMBLE!");
		TweenScale rumbleScale = rumble.AddComponent<TweenScale>();
		rumbleScale.from = new Vector3(3f, 3f, 3f);
		rumbleScale.duration = 0.5f;
		bsm.rumbleTweens = rumble;

		// Pause panel: opened by PauseGame, its tweens run while time stands still.
		GameObject pause = Group("PausePanel", ui, false);
		// The pause panel gets its own UIPanel, separate from the HUD's panel.
		pause.AddComponent<UIPanel>();
		TweenAlpha pauseAlpha = pause.AddComponent<TweenAlpha>();
		pauseAlpha.from = 0f;
		pauseAlpha.to = 1f;
		pauseAlpha.duration = 0.3f;
		pauseAlpha.enabled = false;
		TweenGroupManager pauseGroup = pause.AddComponent<TweenGroupManager>();
		// The group holds only the fade, so whatever plays the group plays that one tween.
		pauseGroup.tweens = new UITweener[] { pauseAlpha };
		bsm.pauseTweenGroup = pauseGroup;
		Make.Label("PauseTitle", pause.transform, "PAUSED");
		// Resume, Restart and Quit sit in a column 50 units apart, each reachable by keys and pad.
		MenuScenes.Nav(MenuScenes.Button("ResumeButton", pause.transform, "Resume", managerGo, "ResumeGame"), 0f, 50f);
		MenuScenes.Nav(MenuScenes.Button("RestartButton", pause.transform, "Restart", managerGo, "Restart"), 0f, 0f);
		MenuScenes.Nav(MenuScenes.Button("QuitButton", pause.transform, "Quit", managerGo, "QuitGame"), 0f, -50f);
		Make.Label("VolumeMasterLabel", pause.transform, "Volume");
		bsm.sliderVolumeMaster = Make.Bar<UISlider>("VolumeMaster", pause.transform);
		Make.Label("VolumeMusicLabel", pause.transform, "Music");
		bsm.sliderVolumeMusic = Make.Bar<UISlider>("VolumeMusic", pause.transform);

		// Post-match screen.
		PostMatchManager post = Make.Add<PostMatchManager>("PostMatch", ui);
		// post.pivot is the hidden panel that the tweenUp component moves. Its result and reward
		// groups below are also built hidden.
		GameObject panel = Group("PostMatchPanel", post.transform, false);
		post.pivot = panel;
		panel.AddComponent<PostMatchInterstitial>();
		TweenPosition up = panel.AddComponent<TweenPosition>();
		// The panel starts 480 units below its place. The tween is disabled until the post-match
		// manager runs it.
		up.from = new Vector3(0f, -480f, 0f);
		up.duration = 0.5f;
		up.enabled = false;
		post.tweenUp = up;
		Transform p = panel.transform;
		post.resultWinner = Group("Winner", p, false);
		Make.Label("WinnerLabel", post.resultWinner.transform, "YOU WIN!");
		post.resultLoser = Group("Loser", p, false);
		Make.Label("LoserLabel", post.resultLoser.transform, "YOU LOSE");
		// Retry sends the same "Restart" message as the pause panel's Restart button. Because it
		// sits under the Loser group, it shows only when that group is shown.
		post.retryButton = MenuScenes.Button("RetryButton", post.resultLoser.transform, "Retry", managerGo, "Restart");
		post.retryButton.AddComponent<UIKeyNavigation>();
		MenuScenes.Button("MenuButton", post.resultLoser.transform, "Menu", managerGo, "QuitGame");
		post.continueGroup = Group("Continue", p, false);
		// The message name "AdvanceTournment" must match the manager's method name exactly,
		// because SendMessage looks it up by name.
		MenuScenes.Button("ContinueButton", post.continueGroup.transform, "Continue", managerGo, "AdvanceTournment").AddComponent<UIKeyNavigation>();
		post.rewardCreditsGroup = Group("RewardCredits", p, false);
		post.labelCreditsReward = Make.Label("CreditsReward", post.rewardCreditsGroup.transform);
		post.rewardPieceGroup = Group("RewardPiece", p, false);
		post.rewardPieceIcon = Make.Sprite("PieceIcon", post.rewardPieceGroup.transform);
		post.labelPieceRewardName = Make.Label("PieceName", post.rewardPieceGroup.transform);
		// Unlike the other buttons, this one sends its message to the post-match manager, not to
		// the battle manager.
		post.openMarketButton = MenuScenes.Button("MarketButton", p, "Get the full game", post.gameObject, "OpenMarketURL");
		post.openMarketButton.SetActive(false);
		post.audioCongratulation = Make.Clip("congratulation", 2f);

		// Input: the stick drives, keys and pad go through the weapon buttons.
		GameObject inputGo = Make.Go("InputHandler");
		InputHandler input = inputGo.AddComponent<InputHandler>();
		input.throttleStick = stick;
		// One joystick fills both roles, so a single stick both drives and steers.
		input.steerStick = stick;
		input.padController = inputGo.AddComponent<PadController>();

		// Tutorials, shown once when the fight starts.
		UISprite arrow = Make.Sprite("TutorialArrow", ui, "arrow");
		arrow.gameObject.SetActive(false);
		// Both tutorials share one hidden arrow and the UI camera's layer. The HUD tutorial points
		// at the stick and the first weapon button; the pad tutorial points only at the first
		// weapon button.
		bsm.tutorialHUD = Tutorial("TutorialHUD", "tutorial_hud", "tutorial_hud_1", arrow.transform, uiCam.gameObject.layer,
			stickGo.transform, bsm.activationButtons[0].transform);
		bsm.tutorialGamePad = Tutorial("TutorialGamePad", "tutorial_gamepad", "tutorial_gamepad_1", arrow.transform, uiCam.gameObject.layer,
			bsm.activationButtons[0].transform);
	}

	/// <summary>
	/// Builds a tutorial with a single step. Step and default input both use the given layer, and
	/// the params list becomes the objects the indicator points at.
	/// </summary>
	static TutorialManager Tutorial(string name, string key, string message, Transform indicator, int layer, params Transform[] indicated)
	{
		TutorialManager tutorial = Make.Add<TutorialManager>(name);
		tutorial.key = key;
		tutorial.stepInputLayer = layer;
		tutorial.defaultInputLayer = layer;
		TutorialStep step = Make.Add<TutorialStep>("Step1", tutorial.transform);
		step.message = message;
		step.indicatedObjects = indicated;
		step.indicator = indicator;
		// The step gets an empty array rather than null, so the step has no colliders to clear.
		step.clearInputCollider = new Collider[0];
		tutorial.steps = new TutorialStep[] { step };
		return tutorial;
	}

	// One builder for the four arenas: Scrapyard adds scrap piles, Night a darker light and sky (and no south wall on the platform).
	static void Arena(string name)
	{
		// For example, "ArenaScrapyardNight" gives scrapyard and night, while "ArenaPlatform"
		// gives neither. The scrapyard is a 140-unit square; the platform is a 120-unit square.
		bool scrapyard = name.StartsWith("ArenaScrapyard");
		bool night = name.EndsWith("Night");
		float half = scrapyard ? 70f : 60f;
		int layer = LayerMask.NameToLayer("Environment");

		GameObject root = Make.Go(name);
		EnvironmentManager env = root.AddComponent<EnvironmentManager>();
		Material sky = new Material();
		sky.name = night ? "SkyNight" : "SkyDay";
		env.skybox = sky;
		Transform t = root.transform;

		// Spawn points sit 0.6 × half from the centre: z ±36 on the platform and ±42 on the
		// scrapyard. The challenger is turned 180 degrees and the third and fourth are turned ±90
		// degrees, so every spawn faces the centre.
		env.spawnPoints = new Transform[] {
			Parts.Node("SpawnPlayer", t, new Vector3(0f, 1f, -half * 0.6f)),
			Parts.Node("SpawnChallenger", t, new Vector3(0f, 1f, half * 0.6f), new Vector3(0f, 180f, 0f)),
			Parts.Node("SpawnThird", t, new Vector3(-half * 0.6f, 1f, 0f), new Vector3(0f, 90f, 0f)),
			Parts.Node("SpawnFourth", t, new Vector3(half * 0.6f, 1f, 0f), new Vector3(0f, -90f, 0f)) };
		// s is 45 on the platform and 52.5 on the scrapyard. That puts the strategic corners at
		// three quarters of the way to the walls.
		float s = half * 0.75f;
		env.strategicBounds = new Transform[] {
			Parts.Node("StrategicNW", t, new Vector3(-s, 1f, s)), Parts.Node("StrategicNE", t, new Vector3(s, 1f, s)),
			Parts.Node("StrategicSW", t, new Vector3(-s, 1f, -s)), Parts.Node("StrategicSE", t, new Vector3(s, 1f, -s)) };
		// Three points: the (-half, -half) corner, and the maximum x and maximum z, each on its
		// own axis.
		env.limitBounds = new Transform[] {
			Parts.Node("LimitMin", t, new Vector3(-half, 0f, -half)), Parts.Node("LimitMaxX", t, new Vector3(half, 0f, 0f)),
			Parts.Node("LimitMaxZ", t, new Vector3(0f, 0f, half)) };

		// A floor 2 thick, centred at -1, has its top at y = 0, where the walls start.
		Solid("Floor", t, layer, new Vector3(0f, -1f, 0f), new Vector3(half * 2f, 2f, half * 2f));
		// Walls are 4 thick, with their inner faces at ±half. The north and south walls are 8
		// wider than the floor, which covers the 4-unit east and west walls at both corners.
		Solid("WallNorth", t, layer, new Vector3(0f, 15f, half + 2f), new Vector3(half * 2f + 8f, 30f, 4f));
		// The night platform is open to the south, behind the player's spawn: a bot driven or pushed off that edge falls.
		if (scrapyard || !night) Solid("WallSouth", t, layer, new Vector3(0f, 15f, -half - 2f), new Vector3(half * 2f + 8f, 30f, 4f));
		Solid("WallEast", t, layer, new Vector3(half + 2f, 15f, 0f), new Vector3(4f, 30f, half * 2f));
		Solid("WallWest", t, layer, new Vector3(-half - 2f, 15f, 0f), new Vector3(4f, 30f, half * 2f));
		if (scrapyard)
		{
			// The two scrap piles are 10-unit cubes at x = ±25, resting on the floor (centre 3,
			// height 6).
			Solid("ScrapPileWest", t, layer, new Vector3(-25f, 3f, 0f), new Vector3(10f, 6f, 10f));
			Solid("ScrapPileEast", t, layer, new Vector3(25f, 3f, 0f), new Vector3(10f, 6f, 10f));
		}

		// Whatever falls off the arena lands here: fall damage, then back to its spawn.
		GameObject fall = Make.Go("FallTrigger", t);
		fall.transform.localPosition = new Vector3(0f, -40f, 0f);
		// The box is half × 8 wide (480 units on the platform), 40 below the floor and 10 tall, so
		// it reaches well beyond the walls.
		Parts.Box(fall, Vector3.zero, new Vector3(half * 8f, 10f, half * 8f), true);
		fall.AddComponent<RespawnEvent>().percentualDamage = 0.25f;

		// The light is tilted 50 degrees down. Night swaps the warm white for a dim blue.
		Light sun = Parts.Node("DirectionalLight", t, new Vector3(0f, 100f, 0f), new Vector3(50f, -30f, 0f)).gameObject.AddComponent<Light>();
		sun.type = LightType.Directional;
		sun.color = night ? new Color(0.3f, 0.35f, 0.6f) : new Color(1f, 0.95f, 0.85f);
	}

	static void Solid(string name, Transform parent, int layer, Vector3 pos, Vector3 size)
	{
		// The passed layer overrides the parent's, because Make.Go applies any non-zero layer
		// after copying the parent's.
		GameObject go = Make.Go(name, parent, layer);
		go.transform.localPosition = pos;
		// The collision box and the visible mesh share one size and sit at the object's own
		// origin.
		Parts.Box(go, Vector3.zero, size, false);
		Parts.Mesh("Mesh", go.transform, Vector3.zero, size);
	}

	// The tournaments the persistent TournmentManager holds: tutorial, quick match and ladder match.
	public static TournmentStructure[] MakeTournaments(Transform parent)
	{
		// The tutorial runs one match on the platform for 250 credits. Its challenger's percentual
		// damage and health are both 0.5.
		TournmentStructure tutorial = Tournment("TutorialTournment", parent, "tutorial", 0, 1, new[] { "ArenaPlatform" }, new[] { 250 }, 0.5f, 0.5f,
			Bot("Rookie", "CoreBasic", "Battery1", "Generator1", 0, "Hammer"));
		// Quick match draws from all four arenas.
		TournmentStructure quick = Tournment("QuickMatch", parent, "quickmatch", 0, 1, Arenas, new[] { 400 }, 1f, 1f,
			Bot("Sparring", "CoreBasic", "Battery1", "Generator1", 0, "Hammer"));
		TournmentStructure ladder = Tournment("LadderMatch", parent, "ladder", 0, 1, new[] { "ArenaPlatform", "ArenaScrapyard" }, new[] { 300 }, 1f, 1f,
			Bot("Ladder", "CoreBasic", "Battery1", "Generator1", 0, "Hammer"));
		return new TournmentStructure[] { tutorial, quick, ladder };
	}

	// The regular tournaments, built with the main menu (each run starts on a fresh structure), each started by its own menu button.
	public static TournmentStructure[] MakeCups(Transform parent)
	{
		// The launcher prize path is built from the active-pieces folder.
		string launcher = GameConstants.PATH_ACTIVE_PIECES + "Launcher";
		TournmentStructure scrap = Tournment("ScrapCup", parent, "tournment01", 1, 3, new[] { "ArenaPlatform", "ArenaScrapyard" }, new[] { 300, 500, 800 }, 0.8f, 0.8f,
			Bot("Rusty", "CoreBasic", "Battery1", "Generator1", 0, "Hammer"),
			Bot("Buzz", "CoreBasic", "Battery1", "Generator1", 1, "Saw"),
			Bot("Crusher", "CoreHeavy", "Battery1", "Generator2", 0, "Hammer", "Saw"));
		// Tournment starts each tournament with empty prize arrays. A cup with a prize piece
		// replaces both arrays, with one chance per piece.
		scrap.prizePiece = new[] { launcher };
		scrap.prizePieceChances = new[] { 1f };
		scrap.ladderScoreReward = 50;
		// The Iron League holds three matches and four credit prizes, with challengers whose
		// percentual damage is 1 and health 1.1.
		TournmentStructure iron = Tournment("IronLeague", parent, "tournment02", 2, 3, new[] { "ArenaPlatformNight", "ArenaScrapyardNight" }, new[] { 500, 800, 1200, 2000 }, 1f, 1.1f,
			Bot("Grinder", "CoreHeavy", "Battery1", "Generator1", 0, "Saw"),
			Bot("Boomer", "CoreBasic", "Battery2", "Generator1", 1, "Hammer", "Launcher"),
			Bot("Twins", "CoreBasic", "Battery2", "Generator2", 2, "Hammer", null, null, "Saw", "Saw"));
		// The boss is not passed through Tournment, so it is re-parented under the tournament by
		// hand, like the challengers are there.
		iron.challengerBoss = Bot("Overlord", "CoreHeavy", "Battery2", "Generator2", 2, "Hammer", "Launcher", null, "Saw", "Saw");
		iron.challengerBoss.transform.parent = iron.transform;
		iron.prizePiece = new[] { launcher, GameConstants.PATH_BATTERIES + "Battery2" };
		iron.prizePieceChances = new[] { 1f, 1f };
		iron.ladderScoreReward = 100;
		return new TournmentStructure[] { scrap, iron };
	}

	static TournmentStructure Tournment(string name, Transform parent, string id, int level, int matches, string[] arenas, int[] prizes,
		float damage, float health, params BotInformationPrefab[] challengers)
	{
		// Each tournament becomes a child of the given parent.
		TournmentStructure ts = Make.Add<TournmentStructure>(name, parent);
		ts.tournmentID = id;
		// The icon id is derived from the tournament id. For example, "tournment01" gives
		// "icon_tournment01".
		ts.tournamentIconID = "icon_" + id;
		ts.tournmentLevel = level;
		ts.totalMatches = matches;
		ts.arenaName = arenas;
		ts.prizeCredits = prizes;
		ts.prizePiece = new string[0];
		ts.prizePieceChances = new float[0];
		ts.enemyPercentualDamage = damage;
		ts.enemyPercentualHealth = health;
		// Every tournament built here shares the same weight and damage limits.
		ts.maxWeight = 3000f;
		ts.maxDamage = 1000f;
		// Challengers are moved under the tournament object so they are kept with it.
		foreach (BotInformationPrefab bot in challengers) bot.transform.parent = ts.transform;
		ts.challengerBattlebots = challengers;
		return ts;
	}

	// A challenger; pieces fill the active slots from the front (null leaves a slot empty).
	public static BotInformationPrefab Bot(string name, string core, string battery, string generator, int skin, params string[] pieces)
	{
		// BuilderName is always "Arena" here. MenuScenes.Bot overwrites it for ladder and duel
		// bots.
		BotInformationPrefab bot = Make.Add<BotInformationPrefab>(name);
		bot.Name = name;
		bot.BuilderName = "Arena";
		bot.Core = core;
		bot.MovementSystem = "Wheels";
		// Always five slots. Missing pieces leave null, and any piece past the fifth is dropped.
		bot.ActivePieces = new string[5];
		for (int i = 0; i < pieces.Length && i < 5; i++) bot.ActivePieces[i] = pieces[i];
		// Passive slots stay five nulls, and the armor list is empty.
		bot.PassivePieces = new string[5];
		bot.Battery = battery;
		bot.Generator = generator;
		bot.Armors = new string[0];
		bot.skin = skin;
		return bot;
	}
}
