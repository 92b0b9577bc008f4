// The menu scenes the editor would hold: the language picker, InitializationScene (kept managers and the title), the main menu and the duel screen.
using System.Collections.Generic;
using UnityEngine;

static partial class MenuScenes
{
	/// <summary>
	/// The layer is looked up by name on every read.
	/// </summary>
	static int UI { get { return LayerMask.NameToLayer("UI"); } }

	// NGUI's UIButtonMessage: a click calls the method on the target, with an argument if set.
	public class ClickCall : MonoBehaviour
	{
		public GameObject target;
		public string method;
		public bool hasArg;
		/// <summary>
		/// arg is sent only when hasArg is set, so a null argument is still passed when one is
		/// requested.
		/// </summary>
		public object arg;

		void OnClick()
		{
			// A click with no target does nothing. Otherwise, SendMessage calls the method by name
			// on every component of the target.
			if (target == null) return;
			if (hasArg) target.SendMessage(method, arg);
			else target.SendMessage(method);
		}
	}

	// NGUI's UIButtonActivate: a click shows or hides the target.
	public class ClickActivate : MonoBehaviour
	{
		public GameObject target;
		public bool state = true;

		void OnClick()
		{
			if (target != null) target.SetActive(state);
		}
	}

	// NGUI's UILocalize, generalised: the label shows what the function gives, each frame.
	public class LiveLabel : MonoBehaviour
	{
		public System.Func<string> text;

		void Update()
		{
			// The label is rewritten every frame, so the function must be cheap and must not
			// return null.
			GetComponent<UILabel>().text = text();
		}
	}

	// Gives a cloned list entry a name commands can address: its grid's name with "Item" for "Grid" and
	// the entry's index (e.g. "ShopWeaponItem1"), or a ladder row's position ("LadderRow3", "ChallengeButton3").
	public class EntryName : MonoBehaviour
	{
		void Start()
		{
			ListWidget widget = GetComponent<ListWidget>();
			if (widget != null && transform.parent != null)
				name = transform.parent.name.Replace("Grid", "Item") + widget.m_index;
			LadderBotUI row = GetComponent<LadderBotUI>();
			if (row != null)
			{
				// A position label such as "#3" gives "LadderRow3" and "ChallengeButton3". If an
				// object has both components, this ladder name replaces the list name.
				string position = row.labelPosition.text.TrimStart('#');
				name = "LadderRow" + position;
				row.buttonChallenge.name = "ChallengeButton" + position;
			}
		}
	}

	public static void Register()
	{
		// The fonts: the labels' reference font, and one a language in Resources for FontSwitcher.
		Make.font = Make.Font("GameFont");
		foreach (string language in Localization.knownLanguages)
			Player.RegisterResource(language + "Font", Make.Font(language + "Font").gameObject);
		Player.RegisterScene("LanguageSelection", LanguageSelection);
		Player.RegisterScene("InitializationScene", Initialization);
		Player.RegisterScene(GameConstants.mainMenuSceneName, MainMenuScene);
		Player.RegisterScene("Duel", Duel);
	}

	// ---- helpers ----

	public static GameObject Button(string name, Transform parent, string caption, GameObject target, string method)
	{
		// A non-null caption always creates a child Label, even when it is empty, so
		// GetComponentInChildren<UILabel> finds one.
		GameObject go = Make.Button(name, parent, caption);
		ClickCall click = go.AddComponent<ClickCall>();
		click.target = target;
		click.method = method;
		return go;
	}

	static GameObject Button(string name, Transform parent, string caption, GameObject target, string method, object arg)
	{
		GameObject go = Button(name, parent, caption, target, method);
		ClickCall click = go.GetComponent<ClickCall>();
		// An argument is used, for example, for a part-type number or the TournmentStructure a cup
		// button starts.
		click.hasArg = true;
		click.arg = arg;
		return go;
	}

	static GameObject Toggle(string name, Transform parent, string caption, GameObject target, bool state)
	{
		// Unlike Button, a toggle sends no message; it only shows or hides its target.
		return Activate(Make.Button(name, parent, caption), target, state);
	}

	// A button's own UIButtonActivate, beside what else its click does.
	static GameObject Activate(GameObject go, GameObject target, bool state)
	{
		// The ClickActivate is added beside any existing ClickCall, so one click can send a
		// message and also show or hide an object.
		ClickActivate click = go.AddComponent<ClickActivate>();
		click.target = target;
		click.state = state;
		return go;
	}

	static GameObject LoadButton(string name, Transform parent, string caption, string scene)
	{
		GameObject go = Make.Button(name, parent, caption);
		go.AddComponent<ButtonLoadScene>().sceneToLoad = scene;
		return go;
	}

	static UILabel Live(string name, Transform parent, System.Func<string> text)
	{
		// The text is taken once at build time, so the function must already work while the scene
		// is being built.
		UILabel label = Make.Label(name, parent, text());
		label.gameObject.AddComponent<LiveLabel>().text = text;
		return label;
	}

	public static void SetPrivate(object target, string field, object value)
	{
		// Only fields declared on the object's own runtime type are searched. A misspelled or
		// renamed field makes GetField return null, and the call then throws.
		target.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(target, value);
	}

	// A button keys and pad can select (UIKeyNavigation), at its place in its camera's view (in pixels from the centre, as the lists and the HUD).
	public static GameObject Nav(GameObject go, float x, float y)
	{
		go.AddComponent<UIKeyNavigation>();
		// The local position is set after the navigation component is added, and it overrides
		// whatever place the button had.
		go.transform.localPosition = new Vector3(x, y, 0f);
		return go;
	}

	static T TweenOn<T>(GameObject go, float duration) where T : UITweener
	{
		T tween = go.AddComponent<T>();
		tween.duration = duration;
		// Tweens start disabled, so they run only when enabled.
		tween.enabled = false;
		return tween;
	}

	// A bot description prefab (ladder bots, duel bots); pieces fill the active slots from the front.
	static BotInformationPrefab Bot(string name, string builder, int score, string core, string battery, string generator, int skin, params string[] pieces)
	{
		return Player.MakeAsset(() =>
		{
			BotInformationPrefab bot = BattleScenes.Bot(name, core, battery, generator, skin, pieces);
			// BattleScenes.Bot fills the parts; the builder name and ladder score then replace its
			// "Arena" default.
			bot.BuilderName = builder;
			bot.LadderScore = score;
			return bot.gameObject;
		}).GetComponent<BotInformationPrefab>();
	}

	// ---- first scene: the language picker (first launch only) ----

	static void LanguageSelection()
	{
		// The root is on the UI layer, so children made without a layer inherit it.
		GameObject root = Make.Go("LanguageManager", null, UI);
		LanguageManager manager = root.AddComponent<LanguageManager>();
		manager.popupCamera = Make.UiCamera("LanguageCamera", root.transform, "UI");

		FontSwitcher fonts = Make.Add<FontSwitcher>("FontSwitcher", root.transform);
		fonts.referenceFont = Make.font;
		string[] languages = Localization.knownLanguages;
		fonts.fontNames = new string[languages.Length];
		for (int i = 0; i < languages.Length; i++) fonts.fontNames[i] = languages[i] + "Font";
		// m_fontSwitcher is not public, so it is set by reflection.
		SetPrivate(manager, "m_fontSwitcher", fonts);

		GameObject panel = Make.Go("LanguagePanel", manager.popupCamera.transform);
		manager.panel = panel;
		Make.Label("LanguageTitle", panel.transform, "Choose your language");
		Live("LanguageLabel", panel.transform, () => Localization.language);
		Button("ConfirmLanguageButton", panel.transform, "OK", root, "Confirm").AddComponent<UIKeyNavigation>();
		Nav(Button("PreviousLanguageButton", panel.transform, "<", root, "PreviousLanguage"), -150f, 0f);
		Nav(Button("NextLanguageButton", panel.transform, ">", root, "NextLanguage"), 150f, 0f);
	}

	// ---- InitializationScene: the managers kept across scenes, and the title screen ----

	static void Initialization()
	{
		GameObject settings = Make.Go("GameSettings");
		settings.AddComponent<GameSettings>();
		settings.AddComponent<RumbleStoreEventHandler>();
		Make.Add<UINavigationHelper>("UINavigationHelper", settings.transform);

		AudioManager audio = Make.Add<AudioManager>("AudioManager");
		audio.musicSource = Make.Add<AudioSource>("MusicSource", audio.transform);
		audio.audioPlayerPrefab = Player.MakeAsset(() =>
		{
			AudioPlayer player = Make.Add<AudioPlayer>("AudioPlayer");
			player.source = player.gameObject.AddComponent<AudioSource>();
			return player.gameObject;
		}).GetComponent<AudioPlayer>();

		Make.Add<SceneManager>("SceneManager");

		PopupManager popup = Make.Add<PopupManager>("PopupManager");
		// The layer is set before the camera is made under it. The background, box and buttons
		// made under the camera then share that layer.
		popup.gameObject.layer = UI;
		popup.popupCamera = Make.UiCamera("PopupCamera", popup.transform, "UI");
		Transform cam = popup.popupCamera.transform;
		popup.darkBackground = Make.Sprite("PopupDarkBackground", cam, "dark");
		popup.box = Make.Go("PopupBox", cam).transform;
		popup.labelMessage = Make.Label("PopupMessage", popup.box);
		// The caption is empty rather than null, so a label exists for labelButton01 to hold. The
		// two buttons sit 100 units either side of centre.
		popup.button01 = Nav(Button("PopupButton01", popup.box, "", popup.gameObject, "Button01"), -100f, -100f);
		popup.labelButton01 = popup.button01.GetComponentInChildren<UILabel>();
		popup.button02 = Nav(Button("PopupButton02", popup.box, "", popup.gameObject, "Button02"), 100f, -100f);
		popup.labelButton02 = popup.button02.GetComponentInChildren<UILabel>();

		TextboxManager textbox = Make.Add<TextboxManager>("TextboxManager");
		textbox.gameObject.layer = UI;
		textbox.textboxCamera = Make.UiCamera("TextboxCamera", textbox.transform, "UI");
		cam = textbox.textboxCamera.transform;
		Make.Sprite("TextboxDarkBackground", cam, "dark");
		textbox.labelMessage = Make.Label("TextboxMessage", cam);
		textbox.labelInput = Make.Label("TextboxInput", cam);
		Button("TextboxOkButton", cam, "OK", textbox.gameObject, "Confirm").AddComponent<UIKeyNavigation>();
		Button("TextboxCancelButton", cam, "Cancel", textbox.gameObject, "Cancel");

		UITransitionManager transition = Make.Add<UITransitionManager>("UITransitionManager");
		transition.cover = Make.Go("TransitionCover", transition.transform);
		Make.Sprite("CoverSprite", transition.cover.transform, "black");
		Make.Label("LoadingLabel", transition.cover.transform, "Loading...");

		TournmentManager tournaments = Make.Add<TournmentManager>("TournmentManager");
		// The indices follow MakeTournaments' return order: tutorial, quick match, ladder.
		TournmentStructure[] list = BattleScenes.MakeTournaments(tournaments.transform);
		tournaments.tutorialTournment = list[0];
		tournaments.quickMatchTournment = list[1];
		tournaments.ladderMatch = list[2];

		Make.Add<RewardManager>("RewardManager");

		CurrencyOfferUI offer = Make.Add<CurrencyOfferUI>("CurrencyOfferUI");
		offer.gameObject.layer = UI;
		offer.popupCamera = Make.UiCamera("CurrencyOfferCamera", offer.transform, "UI");
		cam = offer.popupCamera.transform;
		offer.darkBackground = Make.Sprite("CurrencyOfferDarkBackground", cam, "dark");
		Make.Label("CurrencyOfferTitle", cam, "Get more KPS");
		Button("BuyPack01Button", cam, "5000 KPS", offer.gameObject, "BuyPack01").AddComponent<UIKeyNavigation>();
		Button("BuyPack02Button", cam, "15000 KPS", offer.gameObject, "BuyPack02");
		Button("BuyPack03Button", cam, "50000 KPS", offer.gameObject, "BuyPack03");
		offer.gameObject.AddComponent<CurrencyOfferActions>();
		Button("BestOfferButton", cam, "Best offer", offer.gameObject, "OfferKPS");
		Button("WatchVideoButton", cam, "Free KPS: watch a video", offer.gameObject, "ShowRewardedVideo");
		Nav(Button("CurrencyOfferCloseButton", cam, "Close", offer.gameObject, "Dismiss"), 0f, -100f);

		Make.Add<AdMobHandler>("AdMobHandler");

		// The title screen: nothing loads a separate title scene, so it lives here.
		GameObject title = Make.Go("TitleScreen", null, UI);
		// The touch-to-load component sits on the title root; its camera and labels are children
		// on the UI layer.
		title.AddComponent<TouchToLoad>();
		Make.UiCamera("TitleCamera", title.transform, "UI");
		Make.Label("TitleLabel", title.transform, "Battle Bots");
		Make.Label("TouchToStartLabel", title.transform, "Touch to start");
	}

	// ---- main menu ----

	static void MainMenuScene()
	{
		GameObject root = Make.Go("UIRoot", null, UI);
		UICamera cam = Make.UiCamera("MenuCamera", root.transform, "UI");
		MainMenu menu = Make.Add<MainMenu>("MainMenu", root.transform);

		BackgroundManager backgrounds = Make.Add<BackgroundManager>("BackgroundManager");
		string[] names = { "MenuBackground", "GarageBackground", "ShopBackground", "LobbyBackground", "WeaponsBackground" };
		// Five backgrounds, indexed in the order of the names array.
		backgrounds.backgroundTweens = new TweenGroupManager[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			TweenGroupManager group = Make.Add<TweenGroupManager>(names[i], backgrounds.transform);
			group.gameObject.AddComponent<UISprite>().spriteName = names[i];
			TweenAlpha fade = TweenOn<TweenAlpha>(group.gameObject, 0.5f);
			fade.from = 0f;
			fade.to = 1f;
			backgrounds.backgroundTweens[i] = group;
		}

		MusicPlayer music = Make.Add<MusicPlayer>("MusicPlayer");
		music.clips = new AudioClip[] { Make.Clip("MenuMusic", 120f) };

		// BuildGarage also sets renameButton, which the tutorial below reads. The garage must
		// therefore be built before that step.
		Garage garage = BuildGarage(root.transform, cam);
		menu.garage = garage;

		Transform panel = Make.Go("MenuPanel", cam.transform).transform;
		CreditsLabelManager credits = Make.Add<CreditsLabelManager>("CreditsLabelManager", root.transform);
		// The two labels are one on the menu panel and one in the garage.
		credits.creditLabels = new UILabel[] { Make.Label("CreditsLabel", panel), Make.Label("GarageCredits", garage.transform) };
		// The menu's buttons hide while the garage is open; Save, which closes it, shows them again.
		Activate(Button("GarageButton", panel, "Garage", garage.gameObject, "ShowGarage"), panel.gameObject, false);
		Activate(garage.buttonBack, panel.gameObject, true);
		Button("KPSButton", panel, "+KPS", garage.gameObject, "ShopKPS");
		// A button for each regular tournament, started through the kept manager.
		foreach (TournmentStructure cup in BattleScenes.MakeCups(Make.Go("Tournments").transform))
			Button(cup.name + "Button", panel, cup.name, TournmentManager.instance.gameObject, "PlayTournament", cup);
		LoadButton("DuelButton", panel, "Duel", "Duel");

		// Ladder: the ranked bots and the player's row, shown by the LadderButton.
		LadderManager ladder = Make.Add<LadderManager>("LadderManager", root.transform);
		// The ladder bots are listed from the highest ladder score (1200) to the lowest (60).
		ladder.ladderBotPrefabs = new List<BotInformationPrefab> {
			Bot("Titan", "Mira", 1200, "CoreHeavy", "Battery2", "Generator2", 2, "Saw", "Hammer"),
			Bot("Grinder", "Jonas", 900, "CoreHeavy", "Battery2", "Generator1", 1, "Saw"),
			Bot("Boomer", "Ana", 700, "CoreBasic", "Battery2", "Generator2", 1, "Launcher", "Hammer"),
			Bot("Basher", "Leo", 500, "CoreBasic", "Battery1", "Generator2", 0, "Hammer", "Hammer"),
			Bot("Buzzer", "Kim", 300, "CoreBasic", "Battery1", "Generator1", 0, "Saw"),
			Bot("Scrappy", "Tom", 150, "CoreBasic", "Battery1", "Generator1", 0, "Hammer"),
			Bot("Rookie", "Eva", 60, "CoreBasic", "Battery1", "Generator1", 0, "Hammer") };
		GameObject ladderPanel = Make.Go("LadderPanel", root.transform);
		LadderUIManager ladderUI = ladderPanel.AddComponent<LadderUIManager>();
		ladderUI.draggablePanel = Make.Add<UIScrollView>("LadderScroll", ladderPanel.transform);
		UIGrid ladderGrid = Make.Add<UIGrid>("LadderGrid", ladderUI.draggablePanel.transform);
		ladderGrid.arrangement = UIGrid.Arrangement.Vertical;
		ladderGrid.cellHeight = 60f;
		ladderUI.ladderGrid = ladderGrid.gameObject;
		ladderUI.ladderPlayerInfoPrefab = Player.MakeAsset(LadderRow);
		// Beside the menu's LadderButton that opens it.
		Nav(Toggle("LadderCloseButton", ladderPanel.transform, "Close", ladderPanel, false), -200f, -100f);
		// The ladder panel starts hidden. LadderButton shows it, and LadderCloseButton hides it
		// again.
		ladderPanel.SetActive(false);
		Toggle("LadderButton", panel, "Ladder", ladderPanel, true);
		menu.ladderUI = ladderUI;

		// Online play: a panel of the menu (it reads MainMenu.garage and the backgrounds).
		GameObject multiplayer = BuildMultiplayer(root.transform);
		Toggle("MultiplayerButton", panel, "Multiplayer", multiplayer, true);
		// Keys and pad: the menu's buttons in a column at the left of the camera's view.
		for (int i = 0; i < panel.childCount; i++)
			if (panel.GetChild(i).GetComponent<Collider>() != null) Nav(panel.GetChild(i).gameObject, -340f, 200f - 50f * i);

		// The menu's tutorial: name the player, then point at the rename button.
		TutorialManager tutorial = Make.Add<TutorialManager>("MenuTutorial", root.transform);
		tutorial.key = "tutorial_menu";
		tutorial.stepInputLayer = UI;
		tutorial.defaultInputLayer = UI;
		UISprite indicator = Make.Sprite("TutorialIndicator", root.transform, "arrow");
		indicator.gameObject.SetActive(false);
		// The naming step has an empty message and points at nothing.
		TutorialStepName nameStep = Make.Add<TutorialStepName>("NameStep", tutorial.transform);
		nameStep.message = "";
		nameStep.indicatedObjects = new Transform[0];
		nameStep.clearInputCollider = new Collider[0];
		TutorialStep renameStep = Make.Add<TutorialStep>("RenameStep", tutorial.transform);
		renameStep.message = "tutorial_name";
		renameStep.indicatedObjects = new Transform[] { renameButton.transform };
		renameStep.indicator = indicator.transform;
		renameStep.clearInputCollider = new Collider[0];
		tutorial.steps = new TutorialStep[] { nameStep, renameStep };
		menu.tutorial = tutorial;
	}

	static GameObject LadderRow()
	{
		GameObject row = Make.Go("LadderRow", null, UI);
		LadderBotUI ui = row.AddComponent<LadderBotUI>();
		ui.background = Make.Sprite("Background", row.transform, "row");
		ui.labelPosition = Make.Label("Position", row.transform);
		ui.labelNamePlayer = Make.Label("PlayerName", row.transform);
		ui.labelNameBot = Make.Label("BotName", row.transform);
		ui.labelScore = Make.Label("Score", row.transform);
		// The Challenge button sends its message to the row itself.
		ui.buttonChallenge = Button("ChallengeButton", row.transform, "Challenge", row, "Challenge");
		// EntryName renames the row from its position label once the row starts.
		row.AddComponent<EntryName>();
		return row;
	}

	// A list entry (garage parts, shop, hosts): background, icon, name, level and optionally a price.
	static ListWidget Widget(string name, bool price, string pressedEvent, string draggingEvent)
	{
		return Player.MakeAsset(() =>
		{
			GameObject go = Make.Go(name, null, UI);
			go.AddComponent<BoxCollider>();
			ListWidget w = go.AddComponent<ListWidget>();
			w.backgroundPressed = Make.Sprite("Background", go.transform, "button");
			// The pressed background is tinted mid-grey.
			w.backgroundPressed.color = new Color(0.5f, 0.5f, 0.5f);
			w.texture = Make.Sprite("Icon", go.transform);
			w.labelName = Make.Label("Name", go.transform);
			// Only shop widgets get a price label; other widgets leave labelPrice unset.
			if (price) w.labelPrice = Make.Label("Price", go.transform);
			w.levelSlider = Make.Bar<UISlider>("Level", go.transform, 0f);
			w.m_pressedEvent = pressedEvent;
			w.m_draggingEvent = draggingEvent;
			// An empty array rather than null.
			w.tweenEvidence = new UITweener[0];
			go.AddComponent<EntryName>();
			go.AddComponent<UIKeyNavigation>();
			go.AddComponent<UICenterOnSelect>();
			return go;
		}).GetComponent<ListWidget>();
	}

	static GameObject BuildMultiplayer(Transform parent)
	{
		GameObject go = Make.Go("Multiplayer", parent);
		go.AddComponent<NetworkView>();
		MultiplayerManager mp = go.AddComponent<MultiplayerManager>();

		GameObject lobby = Make.Go("LobbyPanel", go.transform);
		UIScrollView hosts = Make.Add<UIScrollView>("HostScroll", lobby.transform);
		mp.hostGrid = Make.Add<UIGrid>("HostGrid", hosts.transform);
		mp.hostGrid.arrangement = UIGrid.Arrangement.Vertical;
		// Host entries reuse the list-widget builder, with no price label.
		mp.widgetPrefab = Widget("HostWidget", false, "SetPressed", "HostPressed");
		Button("CreateGameButton", lobby.transform, "Create", go, "CreateGame").AddComponent<UIKeyNavigation>();
		Button("JoinGameButton", lobby.transform, "Join", go, "JoinGame");
		Button("RefreshHostsButton", lobby.transform, "Refresh", go, "RefreshHosts");
		Button("MultiplayerHelpButton", lobby.transform, "?", go, "ShowHelp");
		// Beside the menu's MultiplayerButton that opens it.
		Nav(Toggle("MultiplayerCloseButton", lobby.transform, "Back", go, false), -200f, -150f);

		GameObject room = Make.Go("RoomPanel", go.transform);
		mp.ipLabel = Make.Label("IPLabel", room.transform);
		mp.arenaTexture = Make.Add<UITexture>("MultiplayerArena", room.transform);
		string[] arenas = BattleScenes.Arenas;
		mp.arenaIcons = new Texture2D[arenas.Length];
		// The icons follow the order of BattleScenes.Arenas, so index 0 is ArenaPlatform.
		for (int i = 0; i < arenas.Length; i++) mp.arenaIcons[i] = Make.Texture(arenas[i] + "Icon");
		mp.arenaTexture.mainTexture = mp.arenaIcons[0];
		// The name is blank until GameSettings.instance exists.
		Live("MultiplayerArenaName", room.transform, () => GameSettings.instance != null ? GameSettings.instance.GetMultiplayerLevelName() : "");
		Button("NextArenaButton", room.transform, ">", go, "NextArena");
		Button("ReadyButton", room.transform, "Ready", go, "SetReady").AddComponent<UIKeyNavigation>();
		Button("StartGameButton", room.transform, "Start", go, "StartGame");
		Button("LeaveGameButton", room.transform, "Leave", go, "DisconnectFromGame");
		mp.multiplayerPanels = new GameObject[] { lobby, room };

		mp.botDisplays = new GameObject[2];
		mp.botPivots = new Transform[2];
		mp.botNames = new UILabel[2];
		for (int i = 0; i < 2; i++)
		{
			mp.botDisplays[i] = Make.Go("MultiplayerBotDisplay" + i, go.transform);
			mp.botPivots[i] = Make.Go("MultiplayerBotPivot" + i, mp.botDisplays[i].transform).transform;
			// The two pivots sit at x = -20 and 20, far below the menu at y = -1000.
			mp.botPivots[i].position = new Vector3(-20f + 40f * i, -1000f, 0f);
			mp.botNames[i] = Make.Label("MultiplayerBotName" + i, mp.botDisplays[i].transform);
		}
		// The panel starts hidden until MultiplayerButton shows it.
		go.SetActive(false);
		return go;
	}

	// ---- the duel screen ----

	static void Duel()
	{
		// The widgets under the camera, where UINavigationHelper finds the one a first push of the pad selects.
		Transform ui = Make.UiCamera("DuelCamera", Make.Go("DuelUI", null, UI).transform, "UI").transform;
		GameObject go = Make.Go("DuelManager");
		DuelManager duel = go.AddComponent<DuelManager>();
		// Four bots the player can choose from in the duel.
		duel.m_selectableBots = new BotInformationPrefab[] {
			Bot("Hammerhead", "Duel", 0, "CoreBasic", "Battery1", "Generator1", 0, "Hammer"),
			Bot("Sawtooth", "Duel", 0, "CoreBasic", "Battery2", "Generator1", 1, "Saw", "Saw"),
			Bot("Rocketeer", "Duel", 0, "CoreBasic", "Battery1", "Generator2", 2, "Launcher"),
			Bot("Juggernaut", "Duel", 0, "CoreHeavy", "Battery2", "Generator2", 1, "Hammer", "Saw") };

		Transform stage = Make.Go("DuelStage").transform;
		stage.position = new Vector3(0f, -2000f, 0f);
		duel.m_displayPivots = new Transform[2];
		duel.m_botNames = new UILabel[2];
		for (int i = 0; i < 2; i++)
		{
			duel.m_displayPivots[i] = Make.Go("DuelPivot" + i, stage).transform;
			duel.m_displayPivots[i].localPosition = new Vector3(-15f + 30f * i, 0f, 0f);
			// i = 0 gives 90 degrees and i = 1 gives 90 - 180 = -90, so the two bots, at x = -15
			// and 15, face each other.
			duel.m_displayPivots[i].rotation = Quaternion.Euler(0f, 90f - 180f * i, 0f);
			duel.m_botNames[i] = Make.Label("DuelBotName" + i, ui);
			// The int argument tells the manager which side's bot to change.
			Button("PreviousBot" + i + "Button", ui, "<", go, "PreviousBot", i);
			Button("NextBot" + i + "Button", ui, ">", go, "NextBot", i);
		}

		string[] arenas = BattleScenes.Arenas;
		duel.m_arenaPictures = new Texture2D[arenas.Length];
		// Each texture is named after its arena, so the live label below shows the arena's scene
		// name.
		for (int i = 0; i < arenas.Length; i++) duel.m_arenaPictures[i] = Make.Texture(arenas[i]);
		duel.m_arenaTexture = Make.Add<UITexture>("DuelArenaPicture", ui);
		duel.m_arenaTexture.mainTexture = duel.m_arenaPictures[0];
		Live("DuelArenaName", ui, () => duel.m_arenaTexture.mainTexture != null ? duel.m_arenaTexture.mainTexture.name : "");
		Button("ChangeArenaButton", ui, "Arena", go, "ChangeArena");
		Button("StartDuelButton", ui, "Fight", go, "StartBattle").AddComponent<UIKeyNavigation>();
		Nav(LoadButton("DuelBackButton", ui, "Back", GameConstants.mainMenuSceneName), 0f, -100f);

		TournmentStructure t = Make.Add<TournmentStructure>("DuelTournment", go.transform);
		t.tournmentID = "duel";
		t.totalMatches = 1;
		t.prizeCredits = new int[] { 300 };
		t.prizePiece = new string[0];
		t.prizePieceChances = new float[0];
		// No challengers are listed here.
		t.challengerBattlebots = new BotInformationPrefab[0];
		t.maxWeight = 3000f;
		t.maxDamage = 1000f;
		duel.m_tournament = t;
	}
}
