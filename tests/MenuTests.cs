// First launch, title, main menu, popups, text box, settings, music, tutorial and selection,
// reached as the example's scenes join them.
using System.Linq;
using UnityEngine;
using Xunit;

// The menu's way in, shared with GarageTests.
public abstract class MenuTest : GameTest
{
	// A popup shows three frames after it is asked for.
	protected static void Settle() { Player.Run(0.2f); }

	protected static string Text(string name) { return GameObject.Find(name).GetComponent<UILabel>().text; }

	/// <summary>
	/// Disabled while a popup or the text box has the input, as several tests check.
	/// </summary>
	protected static UICamera MenuCamera { get { return GameObject.Find("MenuCamera").GetComponent<UICamera>(); } }

	/// <summary>
	/// The message text of the shared popup.
	/// </summary>
	protected static string Popup { get { return PopupManager.instance.labelMessage.text; } }

	// The main menu after the title, with the menu's tutorial already done.
	protected static void OpenMenu()
	{
		// The tutorial flag is cleared before loading, so the menu opens straight on its buttons.
		GameKeys.SetTutorialEnabled("tutorial_menu", false);
		Load("InitializationScene");
		Load(GameConstants.mainMenuSceneName);
	}

	// A new start of the program on the same save file.
	protected static void Relaunch()
	{
		// Reset keeps the prefs file, so Register starts the program again on the same save.
		Player.Reset();
		Program.Register();
	}
}

public class MenuTests : MenuTest
{
	/// <summary>
	/// Touches (400, 240), one frame down and one frame up.
	/// </summary>
	static void Touch()
	{
		Player.SetTouch(true, new Vector2(400f, 240f));
		Player.Frame();
		Player.SetTouch(false, new Vector2(400f, 240f));
		Player.Frame();
	}

	[Fact]
	public void FirstLaunchShowsThePickerAndLaterLaunchesUseTheConfirmedLanguage()
	{
		try
		{
			// A new save shows the language picker first.
			Load(Program.FirstScene);
			Assert.True(LanguageManager.instance.popupCamera.enabled);
			Click("NextLanguageButton");
			Assert.Equal("Spanish", Localization.language);
			// Switching the language also switches the labels' bitmap font replacement.
			Assert.Equal("SpanishFont", Find<UILabel>().bitmapFont.replacement.name);
			Click("ConfirmLanguageButton");
			// Confirming saves index 1 and moves on to the title scene.
			Assert.Equal(1, GameKeys.GetSelectedLanguage());
			Assert.Equal("InitializationScene", Application.loadedLevelName);

			Relaunch();
			// The language is forced back to English before the second launch, so Spanish
			// afterwards can only come from the save.
			Localization.language = "English";
			Load(Program.FirstScene);
			Assert.Equal("InitializationScene", Application.loadedLevelName);
			Assert.False(LanguageManager.instance.popupCamera.enabled);
			Assert.Equal("Spanish", Localization.language);
			// A label of a scene loaded later carries the saved language's font.
			Assert.Equal("SpanishFont", GameObject.Find("TitleLabel").GetComponent<UILabel>().bitmapFont.replacement.name);

			// Shown again and confirmed unchanged: the saved language stays.
			LanguageManager.instance.Show();
			Player.Frame();
			Click("ConfirmLanguageButton");
			Assert.Equal(1, GameKeys.GetSelectedLanguage());
			Assert.Equal("Spanish", Localization.language);
		}
		finally
		{
			// Localization.language is static and outlives this test, so it is set back for the
			// others.
			Localization.language = "English";
		}
	}

	[Fact]
	public void TheTitleIgnoresAnEarlyTouchThenGoesToTheTutorialOrTheMenu()
	{
		Load("InitializationScene");
		// A touch right after loading is ignored; after 1.1 s the same touch leaves the title.
		Touch();
		Assert.Equal("InitializationScene", Application.loadedLevelName);
		Player.Run(1.1f);
		Touch();
		Assert.Equal(GameConstants.battleSceneName, Application.loadedLevelName);
		// On a new save that touch leads to the battle with the tutorial tournament.
		Assert.Same(TournmentManager.instance.tutorialTournment, TournmentManager.instance.currentTournment);

		Relaunch();
		// With the gamepad tutorial done, the Space key after 1.2 s leads to the main menu
		// instead.
		GameKeys.SetTutorialEnabled("tutorial_gamepad", false);
		Load("InitializationScene");
		Player.Run(1.2f);
		Player.SetKey(KeyCode.Space, true);
		Player.Frame();
		Assert.Equal(GameConstants.mainMenuSceneName, Application.loadedLevelName);
	}

	[Fact]
	public void TheMainMenuShowsTheCreditsAndIsSinglePlayerAgain()
	{
		GameKeys.SetPlayerCredits(1234, true);
		GameKeys.SetTutorialEnabled("tutorial_menu", false);
		Load("InitializationScene");
		// A multiplayer flag left on before the menu loads is cleared by loading it.
		GameSettings.instance.isMultiplayer = true;
		Load(GameConstants.mainMenuSceneName);
		Assert.Equal("1234", Text("CreditsLabel"));
		Assert.False(GameSettings.instance.isMultiplayer);
		Assert.Equal("CoreBasic", MainMenu.instance.garage.selected_core.name);
	}

	[Fact]
	public void EnteringTheNameSavesItAndTheTutorialGoesOn()
	{
		Load("InitializationScene");
		Load(GameConstants.mainMenuSceneName);
		// With no saved name, the menu opens the name box first.
		Assert.True(TextboxManager.instance.textboxCamera.enabled);
		Assert.Equal(Localization.Get("rumble_name"), TextboxManager.instance.labelMessage.text);
		TextboxManager.instance.SetText("Ana");
		Click("TextboxOkButton");
		Settle();
		Assert.Equal("Ana", GameKeys.GetPlayerName());
		Assert.False(TextboxManager.instance.textboxCamera.enabled);
		Assert.Equal(Localization.Get("tutorial_name"), Popup);
		Click("PopupButton01");
		// Confirming the follow-up popup ends the menu tutorial.
		Assert.False(GameKeys.GetTutorialEnabled("tutorial_menu"));
		// The ladder, built before the name was typed, shows it at once.
		Click("LadderButton");
		Assert.Equal("Ana", Text("LadderRow8/PlayerName"));
	}

	[Fact]
	public void ATutorialStepPointsAtItsObjectsInTurnAndSetsTheInputLayers()
	{
		Load("InitializationScene");
		Load(GameConstants.mainMenuSceneName);
		TutorialManager tutorial = MainMenu.instance.tutorial;
		TutorialStep step = tutorial.steps[1];
		Transform a = GameObject.Find("WeaponSlot0").transform, b = GameObject.Find("WeaponSlot1").transform;
		Collider open = GameObject.Find("RenameButton").GetComponent<Collider>();
		// Sets up the step anew: two indicated objects, blocked input, and one collider to be
		// moved to the step's input layer.
		step.indicatedObjects = new[] { a, b };
		step.blockInput = true;
		step.clearInputCollider = new[] { open };
		tutorial.stepInputLayer = LayerMask.NameToLayer("Ignore Raycast");

		// OK on the name box starts the step.
		Click("TextboxOkButton");
		Assert.True(step.indicator.gameObject.activeSelf);
		Assert.Equal(a.position, step.indicator.position);
		Assert.Equal(tutorial.stepInputLayer, open.gameObject.layer);
		// The indicator moves to b after about 1 s and back to a after one more, looping over its
		// objects.
		Player.Run(1.05f);
		Assert.Equal(b.position, step.indicator.position);
		Player.Run(1f);
		Assert.Equal(a.position, step.indicator.position);

		Click("PopupButton01");
		Assert.False(step.indicator.gameObject.activeSelf);
		// Closing the popup hides the indicator and returns the collider to the default layer.
		Assert.Equal(tutorial.defaultInputLayer, open.gameObject.layer);
	}

	[Fact]
	public void APopupCallsTheChosenButtonAndRestoresTheCamerasAndTheSelection()
	{
		OpenMenu();
		GameObject selected = GameObject.Find("NextPieceButton");
		UICamera.selectedObject = selected;
		Player.Frame();
		string chosen = "";
		// The first action goes with button 01 and the second with button 02.
		PopupManager.instance.Show("Sure?", () => chosen += "yes", "Yes", () => chosen += "no", "No");
		Settle();
		Assert.False(MenuCamera.enabled);
		// While shown, the popup holds the selection on its first button; closing it gives back
		// the cameras and the earlier selection.
		Assert.Same(PopupManager.instance.button01, UICamera.selectedObject);
		Click("PopupButton02");
		Assert.Equal("no", chosen);
		Assert.True(MenuCamera.enabled);
		Assert.False(PopupManager.instance.popupCamera.enabled);
		Assert.Same(selected, UICamera.selectedObject);

		// A null second action with an empty label hides the second button; "no" followed by "ok"
		// gives "nook".
		PopupManager.instance.Show("Done", () => chosen += "ok", "OK", null, "");
		Settle();
		Assert.False(PopupManager.instance.button02.activeSelf);
		Click("PopupButton01");
		Assert.Equal("nook", chosen);
	}

	[Fact]
	public void AStickMoveBringsBackALostSelection()
	{
		OpenMenu();
		GameObject selected = GameObject.Find("NextPieceButton");
		UICamera.selectedObject = selected;
		Player.Frame();
		// The selection is lost on purpose; a vertical stick push then restores the last selected
		// object instead of leaving none.
		UICamera.selectedObject = null;
		Player.Frame();
		Player.SetAxis("UIVertical", 1f);
		Player.Frame();
		Assert.Same(selected, UICamera.selectedObject);
	}

	static void Tap(KeyCode key)
	{
		Player.SetKey(key, true);
		Player.Frame();
		Player.SetKey(key, false);
		Player.Frame();
	}

	[Fact]
	public void KeysAndPadMoveTheSelectionAndPressTheSelectedButton()
	{
		// A joystick name makes the menu treat the input as a pad, which centres lists on the
		// selected item.
		Player.joystickNames = new[] { "Pad" };
		OpenMenu();
		Click("GarageButton");
		Assert.Equal("CoreButton", UICamera.selectedObject.name);
		Tap(KeyCode.RightArrow);
		Assert.Equal("MovementButton", UICamera.selectedObject.name);
		// A held stick moves once.
		Player.SetAxis("UIHorizontal", 1f);
		Player.Run(0.5f);
		Player.SetAxis("UIHorizontal", 0f);
		// Held for 0.5 s, the stick moved only one step, from movement to weapons.
		Assert.Equal("WeaponsButton", UICamera.selectedObject.name);
		Tap(KeyCode.RightArrow);
		Tap(KeyCode.RightArrow);
		// Pad button 0 presses the selected button, and 0.1 s lets the next panel open.
		Player.SetButton("joystick 1 button 0", true);
		Player.Frame();
		Player.SetButton("joystick 1 button 0", false);
		Player.Run(0.1f);
		// The engines' first shop item is selected; with a pad the list centres on the selected item.
		Tap(KeyCode.RightArrow);
		Assert.Equal("ShopEngineItem1", UICamera.selectedObject.name);
		Assert.Equal(0f, UICamera.selectedObject.transform.position.x);
		Tap(KeyCode.Return);
		// Return presses the selected shop item, which shows the battery's name.
		Assert.Equal("BATTERY", Text("EngineName"));
	}

	// Keys alone: the name box keeps the selection until it closes, then the menu's first button has it; the
	// garage hides the menu, and its Save, reached with the keys, closes it and shows the menu again.
	[Fact]
	public void KeysStayInTheNameBoxThenStartOnTheMenuAndLeaveTheGarage()
	{
		Load("InitializationScene");
		Load(GameConstants.mainMenuSceneName);
		// In the name box, down moves to its OK button and Return confirms it; the menu's garage
		// button then has the selection.
		Tap(KeyCode.DownArrow);
		Assert.Equal("TextboxOkButton", UICamera.selectedObject.name);
		Tap(KeyCode.Return);
		Assert.False(TextboxManager.instance.textboxCamera.enabled);
		Assert.Equal("GarageButton", UICamera.selectedObject.name);
		Settle();
		// The first Return closes the popup; the second presses the garage button, and the open
		// garage hides the KPS button.
		Tap(KeyCode.Return);
		Assert.False(PopupManager.instance.popupCamera.enabled);
		Tap(KeyCode.Return);
		Assert.Null(GameObject.Find("KPSButton"));
		Tap(KeyCode.DownArrow);
		Tap(KeyCode.RightArrow);
		// Down then right reaches Save; Return closes the garage, and the KPS button is found
		// again.
		Assert.Equal("SaveButton", UICamera.selectedObject.name);
		Tap(KeyCode.Return);
		Assert.NotNull(GameObject.Find("KPSButton"));
	}

	[Fact]
	public void CancellingTheTextBoxClosesItWithoutAnAnswer()
	{
		OpenMenu();
		string typed = null;
		// Open puts the given text in the input and takes the input from the menu camera.
		TextboxManager.instance.Open("Name?", t => typed = t, "Bot");
		Assert.Equal("Bot", TextboxManager.instance.labelInput.text);
		Assert.False(MenuCamera.enabled);
		Click("TextboxCancelButton");
		// Cancel never calls back, so typed stays null.
		Assert.Null(typed);
		Assert.True(MenuCamera.enabled);
		Assert.False(TextboxManager.instance.textboxCamera.enabled);
	}

	[Fact]
	public void SettingsAreKeptForTheNextLaunchAndMusicPlaysAtTheMusicVolume()
	{
		Load("InitializationScene");
		GameSettings s = GameSettings.instance;
		s.SetVolumeMaster(0.8f);
		s.SetVolumeMusic(0.5f);
		s.SetJoystickOpacity(0.3f);
		s.SetHudButtonsOpacity(0.6f);
		s.SetFixedJoystick(true);
		s.SetPointerJoystick(true);

		Relaunch();
		OpenMenu();
		s = GameSettings.instance;
		Assert.Equal(new object[] { 0.8f, 0.5f, 0.3f, 0.6f, true, true },
			new object[] { s.VolumeMaster, s.VolumeMusic_unchanged, s.GetJoystickOpacity, s.GetHudButtonsOpacity, s.GetFixedJoystick, s.GetPointerJoystick });
		AudioSource music = AudioManager.instance.musicSource;
		Assert.True(music.isPlaying);
		Assert.Equal("MenuMusic", music.clip.name);
		// Music plays at master volume times music volume: 0.8 × 0.5 = 0.4; raising the music
		// volume to 1 gives 0.8.
		Assert.Equal(0.4f, music.volume, 4);
		s.SetVolumeMusic(1f);
		Assert.Equal(0.8f, music.volume, 4);
	}

	[Fact]
	public void ChoosingABackgroundFadesTheOldOneOut()
	{
		OpenMenu();
		Click("GarageButton");
		Click("WeaponsButton");
		Click("ShopButton");
		// 0.6 s lets both fades finish.
		Player.Run(0.6f);
		// The shop's background faded in, the weapons' one (shown before) out.
		float[] shown = BackgroundManager.instance.backgroundTweens.Select(t => t.GetComponent<UISprite>().alpha).ToArray();
		Assert.Equal(1f, shown[2]);
		Assert.Equal(0f, shown[4]);
	}

	[Fact]
	public void ASceneButtonLoadsItsSceneUnderTheTransitionCover()
	{
		OpenMenu();
		GameObject.Find("DuelButton").SendMessage("OnClick");
		// The click shows the transition cover at once; one frame later the scene is loaded and
		// the cover is hidden.
		Assert.True(UITransitionManager.instance.cover.activeSelf);
		Player.Frame();
		Assert.Equal("Duel", Application.loadedLevelName);
		Assert.False(UITransitionManager.instance.cover.activeSelf);
	}
}
