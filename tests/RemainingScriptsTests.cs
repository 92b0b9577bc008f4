// The remaining scripts, each run on objects built here through the stand-ins.
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Runs the smaller game scripts one by one: each test builds a few objects inside Player.Build,
/// drives them through Player's frame clock, touch, tilt, platform or GUI slider values, and checks
/// what the script did to its objects. Recorder logs messages that scripts send by name so tests
/// can check their order and count. Add and Tween are shared builders, and BuildWidget wires one
/// ListWidget for the two widget tests.
/// </summary>
public class RemainingScriptsTests : GameTest
{
	// Records the messages a script sends to the object it reports to.
	public class Recorder : MonoBehaviour
	{
		/// <summary>
		/// Each received message as "name argument", in arrival order; tests compare the whole
		/// list, so duplicates and order both count.
		/// </summary>
		public List<string> got = new List<string>();

		/// <summary>
		/// These handlers are private and are found by message name, as SendMessage finds them, so
		/// their names must match exactly what the scripts send.
		/// </summary>
		void OnPress(bool pressed) { got.Add("OnPress " + pressed); }
		void SetPressed(int index) { got.Add("SetPressed " + index); }
		void SetDragging(int index) { got.Add("SetDragging " + index); }
		void CheckUpgrade() { got.Add("CheckUpgrade"); }
		void BuyShop() { got.Add("BuyShop"); }
	}

	/// <summary>
	/// Creates a named GameObject, parents it when a parent is given, and returns a new component
	/// of type T on it.
	/// </summary>
	static T Add<T>(string name, Transform parent = null) where T : Component
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A position tween toward x = 10 over the given seconds, created disabled so nothing moves
	/// until the script under test starts it; its start is left unset, which the tests read back as
	/// x = 0.
	/// </summary>
	static TweenPosition Tween(float duration)
	{
		TweenPosition tween = Add<TweenPosition>("Tween");
		tween.to = new Vector3(10f, 0f, 0f);
		tween.duration = duration;
		tween.enabled = false;
		return tween;
	}

	[Fact]
	public void UIViewportFollowsTheCornersAsTheSourceCameraSeesThem()
	{
		Camera source = null, cam = null;
		Transform topLeft = null, bottomRight = null;
		Player.Build(() =>
		{
			source = Add<Camera>("Source");
			topLeft = new GameObject("TopLeft").transform;
			bottomRight = new GameObject("BottomRight").transform;
			cam = Add<Camera>("Viewport");
			UIViewport viewport = cam.gameObject.AddComponent<UIViewport>();
			viewport.sourceCamera = source;
			viewport.topLeft = topLeft;
			viewport.bottomRight = bottomRight;
			viewport.fullSize = 2f;
		});
		// Corners at screen pixels (200, 360) and (600, 120) of the 800x480 screen.
		topLeft.position = source.ScreenToWorldPoint(new Vector3(200f, 360f, 0f));
		bottomRight.position = source.ScreenToWorldPoint(new Vector3(600f, 120f, 0f));
		Player.Frame();
		// Worked numbers on the 800x480 screen: x = 200 / 800 = 0.25, y = 120 / 480 = 0.25, width
		// = 400 / 800 = 0.5, height = 240 / 480 = 0.5, and the size 1 equals fullSize 2 × height
		// 0.5.
		AssertRect(cam.rect, 0.25f, 0.25f, 0.5f, 0.5f);
		Assert.Equal(1f, cam.orthographicSize, 3);

		bottomRight.position = source.ScreenToWorldPoint(new Vector3(400f, 240f, 0f));
		Player.Frame();
		// Moving the bottom-right corner to (400, 240) gives y = 240 / 480 = 0.5, width 200 / 800
		// = 0.25, height 120 / 480 = 0.25, and size 2 × 0.25 = 0.5.
		AssertRect(cam.rect, 0.25f, 0.5f, 0.25f, 0.25f);
		Assert.Equal(0.5f, cam.orthographicSize, 3);
	}

	static void AssertRect(Rect r, float x, float y, float width, float height)
	{
		Assert.Equal(x, r.x, 3);
		Assert.Equal(y, r.y, 3);
		Assert.Equal(width, r.width, 3);
		Assert.Equal(height, r.height, 3);
	}

	[Theory]
	[InlineData(RuntimePlatform.Android, true, false, true)]
	[InlineData(RuntimePlatform.IPhonePlayer, true, false, false)]
	[InlineData(RuntimePlatform.OSXPlayer, true, true, false)]
	[InlineData(RuntimePlatform.WindowsEditor, false, false, true)]
	public void VersionedObjectStaysActiveOnlyWhereItsFlagsAllow(RuntimePlatform platform, bool android, bool iOS, bool active)
	{
		// The platform is set before Build, and the assert follows Build with no frame between, so
		// the object's active state is settled during the build.
		Player.platform = platform;
		VersionedObject versioned = null;
		Player.Build(() =>
		{
			versioned = Add<VersionedObject>("Versioned");
			versioned.m_android = android;
			versioned.m_iOS = iOS;
		});
		Assert.Equal(active, versioned.gameObject.activeSelf);
	}

	[Fact]
	public void UnloadAssetsFreesUnusedAssetsOnceAtStart()
	{
		// The count is 0 straight after the build and exactly 1 after 0.2 s of frames, so the
		// unload happens after a frame has run and is not repeated each frame.
		Player.Build(() => Add<UnloadAssets>("Unload"));
		Assert.Equal(0, Player.unloadCount);
		Player.Run(0.2f);
		Assert.Equal(1, Player.unloadCount);
	}

	[Fact]
	public void BotInformationTesterBuildsTheDescribedBotSkinnedFrozenAndWeighed()
	{
		BotInformationPrefab info = null;
		Player.Build(() =>
		{
			Add<GameSettings>("GameSettings");
			info = Add<BotInformationPrefab>("BotInfo");
			// The bot is described by part ids: only slot 0 of the five ActivePieces is filled,
			// and skin 2 shows up as the "_skin2" texture name checked below.
			info.Core = "CoreBasic";
			info.MovementSystem = "Wheels";
			info.ActivePieces = new string[] { "Hammer", null, null, null, null };
			info.Battery = "Battery1";
			info.Generator = "Generator1";
			info.skin = 2;
			Add<BotInformationTester>("Tester").prefab = info;
		});
		Player.Frame();

		BotCore core = Find<BotCore>();
		Assert.Equal("CoreBasic", core.name);
		Assert.Equal("Hammer", core.pieces[0].id);
		Assert.Equal("CoreBasic_skin2", core.coreRenderers[0].material.mainTexture.name);
		// Every rigidbody in the scene must be fully frozen, not just the core's.
		Rigidbody[] bodies = (Rigidbody[])Object.FindObjectsOfType(typeof(Rigidbody));
		Assert.NotEmpty(bodies);
		Assert.All(bodies, b => Assert.Equal(RigidbodyConstraints.FreezeAll, b.constraints));
		// CoreBasic 300 + Wheels 150 + Hammer 120 + Battery1 60 + Generator1 50.
		Assert.Equal(680f, info.weight);
	}

	[Fact]
	public void TorchSliderShowsAndSetsTheIntensity()
	{
		Torchelight torch = null;
		Player.Build(() =>
		{
			torch = Add<Torchelight>("Torch");
			// The torch starts at intensity 1 with a maximum of 3; after a frame the slider has
			// drawn its "Light Intensity" label, and after the next one the slider value 2.5 has
			// reached the torch.
			torch.IntensityLight = 1f;
			torch.MaxLightIntensity = 3f;
			TorchSlider slider = Add<TorchSlider>("Slider");
			slider.TorcheObj = torch.gameObject;
			slider.SkinSlider = new GUISkin();
		});
		Player.Frame();
		Assert.Contains("Light Intensity", Player.guiLabels);
		Assert.Equal(1f, torch.IntensityLight);

		Player.guiSliderValue = 2.5f;
		Player.Frame();
		Assert.Equal(2.5f, torch.IntensityLight);
	}

	[Fact]
	public void ToggleTweenPlaysItsTweenForwardOrBack()
	{
		TweenPosition tween = null;
		ToggleTween toggle = null;
		Player.Build(() =>
		{
			tween = Tween(0.5f);
			toggle = Add<ToggleTween>("Toggle");
			// m_tweener is private, so it is set by reflection; the string must match the field's
			// name in ToggleTween or GetField returns null and the call fails.
			typeof(ToggleTween).GetField("m_tweener", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(toggle, tween);
		});
		// Play(true) runs the 0.5 s tween forward to x = 10 and Play(false) runs it back to 0;
		// each 0.6 s run is longer than the duration, so the tween has finished when checked.
		toggle.Play(true);
		Player.Run(0.6f);
		Assert.Equal(10f, tween.transform.localPosition.x, 3);
		toggle.Play(false);
		Player.Run(0.6f);
		Assert.Equal(0f, tween.transform.localPosition.x, 3);
	}

	[Fact]
	public void RandomTweenPlaysItsTweensAgainAfterARandomDelayWithinItsBounds()
	{
		// A fixed seed gives the same random delays on every run.
		Random.seed = 12;
		TweenPosition tween = null;
		Player.Build(() =>
		{
			tween = Tween(0.1f);
			RandomTween random = Add<RandomTween>("Random");
			random.tweens = new UITweener[] { tween };
			random.delayMin = 1f;
			random.delayMax = 2f;
		});
		// Each play toggles the tweens: the rest pose before each play alternates between start and end.
		List<float> plays = new List<float>();
		bool was = false;
		// 30 × 12 frames is twelve seconds at the 30 frames a second that the gap rounding below
		// also uses.
		for (int i = 0; i < 30 * 12; i++)
		{
			Player.Frame();
			// A play is counted only on the frame the tween goes from disabled to enabled, so a
			// play lasting several frames is counted once.
			if (tween.enabled && !was)
			{
				Assert.Equal(plays.Count % 2 == 0 ? 0f : 10f, tween.transform.localPosition.x, 3);
				plays.Add(Time.time);
			}
			was = tween.enabled;
		}
		Assert.True(plays.Count >= 5, "plays: " + plays.Count);
		HashSet<int> frames = new HashSet<int>();
		float last = 0f;
		foreach (float t in plays)
		{
			// Each gap must lie within delayMin and delayMax, with 0.04 s of slack, a little over
			// one 1/30 s frame; the first gap is measured from time 0 and is not rounded into
			// frames, and two or more distinct frame counts show the delay is drawn again each
			// time.
			Assert.InRange(t - last, 1f - 0.04f, 2f + 0.04f);
			if (last > 0f) frames.Add(Mathf.RoundToInt((t - last) * 30f));
			last = t;
		}
		Assert.True(frames.Count > 1, "each replay draws a new delay");
	}

	[Fact]
	public void SelectionColorColoursOneSelectedWidgetAtATime()
	{
		UISprite[] widgets = new UISprite[3];
		SelectionColor selection = null;
		Player.Build(() =>
		{
			for (int i = 0; i < 3; i++) widgets[i] = Add<UISprite>("Widget" + i);
			selection = Add<SelectionColor>("Selection");
			selection.widgets = widgets;
			selection.index = 1;
			selection.defaultColor = Color.white;
			selection.selectionColor = Color.red;
		});
		// Widget 1 is selected at set-up, so after one frame only it is red; SetSelection(2) then
		// moves the red to widget 2 at once and turns the rest white.
		Player.Frame();
		AssertSelected(widgets, 1);
		selection.SetSelection(2);
		AssertSelected(widgets, 2);
	}

	static void AssertSelected(UISprite[] widgets, int selected)
	{
		for (int i = 0; i < widgets.Length; i++)
			Assert.Equal(i == selected ? Color.red : Color.white, widgets[i].color);
	}

	// ScrollListController's next/previous with wrap: OutsideLibsTests covers it (GoToPosition...WrapsAtTheEnds).

	ListWidget BuildWidget(out Recorder receiver, out TweenPosition evidence)
	{
		// Wires a ListWidget with background, icon, labels, level slider and one evidence tween,
		// plus a Recorder to receive its messages, then runs a frame; the pressed colours (yellow,
		// black) differ from the resting ones (green, white) so tests can tell the two states
		// apart.
		ListWidget widget = null;
		Recorder r = null;
		TweenPosition e = null;
		Player.Build(() =>
		{
			r = Add<Recorder>("Receiver");
			widget = Add<ListWidget>("Widget");
			Transform t = widget.transform;
			widget.backgroundPressed = Add<UISprite>("Background", t);
			widget.backgroundPressed.color = Color.green;
			widget.texture = Add<UISprite>("Icon", t);
			widget.labelName = Add<UILabel>("Name", t);
			widget.labelName.color = Color.white;
			widget.labelPrice = Add<UILabel>("Price", t);
			widget.levelSlider = Add<UISlider>("Level", t);
			widget.colorBackgroundPressed = Color.yellow;
			widget.colorTextPressed = Color.black;
			e = Tween(0.5f);
			widget.tweenEvidence = new UITweener[] { e };
		});
		Player.Frame();
		receiver = r;
		evidence = e;
		return widget;
	}

	[Fact]
	public void ListWidgetSetsUpAndReportsPressClickUpgradeAndBuyToItsReceiver()
	{
		Recorder receiver;
		TweenPosition evidence;
		ListWidget widget = BuildWidget(out receiver, out evidence);
		// The price 900 shows as "$900", the slider reads 0.6, and the icon is scaled to half
		// size; every message the receiver gets afterwards carries the index 3.
		widget.SetupWidget(3, "icon_saw", "Saw", 900, 3, "SawPrefab", receiver.gameObject);
		Assert.Equal("icon_saw", widget.texture.spriteName);
		Assert.Equal(new Vector3(0.5f, 0.5f, 1f), widget.texture.transform.localScale);
		Assert.Equal("Saw", widget.labelName.text);
		Assert.Equal("$900", widget.labelPrice.text);
		Assert.Equal(0.6f, widget.levelSlider.value, 3);
		Assert.Equal("SawPrefab", widget.prefabName);

		// Expected log in order: the press sends SetDragging, the release and the click each send
		// SetPressed, then Upgrade and BuyShop send CheckUpgrade and BuyShop; the pressed colours
		// are left on after the click.
		widget.SendMessage("OnPress", true);
		widget.SendMessage("OnPress", false);
		widget.SendMessage("OnClick");
		Assert.Equal(Color.yellow, widget.backgroundPressed.color);
		Assert.Equal(Color.black, widget.labelName.color);
		widget.Upgrade();
		widget.BuyShop();
		Assert.Equal(new[] { "SetDragging 3", "SetPressed 3", "SetPressed 3", "CheckUpgrade", "BuyShop" }, receiver.got);
	}

	[Fact]
	public void ListWidgetSelectionSwitchesColoursAndStopsTheEvidenceTweens()
	{
		Recorder receiver;
		TweenPosition evidence;
		ListWidget widget = BuildWidget(out receiver, out evidence);
		// SetInEvidence(true) starts the evidence tween toward x = 10; SetSelected(true) then
		// stops it, puts it back at x = 0 and switches to the pressed colours.
		widget.SetInEvidence(true);
		Player.Run(0.2f);
		Assert.True(evidence.enabled);
		Assert.True(evidence.transform.localPosition.x > 0f);

		widget.SetSelected(true);
		Assert.False(evidence.enabled);
		Assert.Equal(0f, evidence.transform.localPosition.x);
		Assert.Equal(Color.yellow, widget.backgroundPressed.color);
		Assert.Equal(Color.black, widget.labelName.color);
		widget.SetSelected(false);
		Assert.Equal(Color.green, widget.backgroundPressed.color);
		Assert.Equal(Color.white, widget.labelName.color);

		// Select and Unselect give the same colour changes as SetSelected(true) and
		// SetSelected(false).
		widget.Select();
		Assert.Equal(Color.yellow, widget.backgroundPressed.color);
		widget.Unselect();
		Assert.Equal(Color.green, widget.backgroundPressed.color);
		Assert.Equal(Color.white, widget.labelName.color);
	}

	[Fact]
	public void HoverActivationPressesEachButtonDraggedAcrossAndReleasesThemAll()
	{
		GameObject hover = null;
		Recorder[] buttons = new Recorder[3];
		Player.Build(() =>
		{
			int ui = LayerMask.NameToLayer("2D UI");
			GameObject root = new GameObject("UIRoot");
			root.layer = ui;
			GameObject camGo = new GameObject("UICamera");
			camGo.transform.parent = root.transform;
			camGo.transform.position = new Vector3(0f, 0f, -10f);
			camGo.AddComponent<Camera>().orthographicSize = 240f;
			camGo.AddComponent<UICamera>();
			hover = new GameObject("Hover");
			hover.transform.parent = root.transform;
			hover.AddComponent<HoverActivation>();
			// Screen pixel (x, y) is world (x - 400, y - 240): buttons at pixels 200, 400 and 600.
			for (int i = 0; i < 3; i++)
			{
				buttons[i] = Add<Recorder>("Button" + i, root.transform);
				buttons[i].transform.position = new Vector3(-200f + 200f * i, 0f, 0f);
				buttons[i].gameObject.AddComponent<BoxCollider>().size = new Vector3(100f, 100f, 1f);
				// The last one is not on the "2D UI" layer.
				buttons[i].gameObject.layer = i < 2 ? ui : 0;
			}
		});
		Player.Frame();

		// Press on button 0, drag over 1 (twice: pressed once), back over 0, then over the other layer's button.
		Touch(200f);
		hover.SendMessage("OnPress", true);
		// Trace: 400 presses button 1, 410 is still inside its 100-wide box so it is not pressed
		// again, 200 presses button 0 a second time, and 600 lands on button 2, which is off the
		// UI layer and gets nothing.
		foreach (float x in new[] { 400f, 410f, 200f, 600f })
		{
			Touch(x);
			hover.SendMessage("OnDrag", new Vector2(10f, 0f));
		}
		Assert.Equal(new[] { "OnPress True", "OnPress True" }, buttons[0].got);
		Assert.Equal(new[] { "OnPress True" }, buttons[1].got);
		// Releasing sends OnPress false once to each button pressed during the drag, so button 0
		// gets one release although it was pressed twice.
		hover.SendMessage("OnPress", false);
		Assert.Equal(new[] { "OnPress True", "OnPress True", "OnPress False" }, buttons[0].got);
		Assert.Equal(new[] { "OnPress True", "OnPress False" }, buttons[1].got);
		Assert.Empty(buttons[2].got);

		// The next press starts afresh: its release leaves the earlier buttons alone.
		Touch(400f);
		hover.SendMessage("OnPress", true);
		hover.SendMessage("OnPress", false);
		// The new press on button 1 adds its press and release there (four entries), while button
		// 0 keeps its three.
		Assert.Equal(3, buttons[0].got.Count);
		Assert.Equal(4, buttons[1].got.Count);
	}

	static void Touch(float x)
	{
		// The touch's y of 240 is the screen's middle row, world y 0, where the buttons sit.
		Player.SetTouch(true, new Vector2(x, 240f));
		Player.Frame();
	}

	[Fact]
	public void AccelerometerInputTurnsTiltPastTheDeadZoneIntoItsValue()
	{
		AccelerometerInput input = null;
		Player.Build(() => input = Add<AccelerometerInput>("Accelerometer"));
		// Only the z tilt is read: 0.1 lies inside the dead zone and gives 0, while -0.5 gives -5.
		float[] tilts = { 0.1f, -0.5f };
		float[] values = { 0f, -5f };
		for (int i = 0; i < tilts.Length; i++)
		{
			Player.acceleration = new Vector3(0f, 0f, tilts[i]);
			Player.Frame();
			Assert.Equal(values[i], input.Value, 3);
		}
	}

	[Fact]
	public void InputHandlerInTiltModeSteersTheBotByTheDeviceTilt()
	{
		Load("InitializationScene");
		// Tilt control is switched on in the settings before the tutorial tournament starts, and
		// the loop below waits at most twenty seconds of frames for the bot to become functional.
		GameSettings.instance.SetJoystickAccelerometer(true);
		TournmentManager.instance.PlayTutorialTournament();
		Player.Frame();
		BotCore core = InputHandler.instance.ControlledCore;
		// The fight starts after the show-off; until then the bot takes no input.
		for (int i = 0; i < 30 * 20 && !core.IsFuntional; i++) Player.Frame();
		BotMovementSystem movement = core.movementSystem;
		// The one stick drives throttle only: its steer half is switched off.
		Assert.Equal(0f, InputHandler.instance.steerStick.scale.x);

		// The x tilt drives steering: 0.1 is dropped as 0, 0.5 and -0.3 pass through unchanged,
		// and in each case throttle equals the size of the steer.
		float[] tilts = { 0.1f, 0.5f, -0.3f };
		float[] steers = { 0f, 0.5f, -0.3f };
		for (int i = 0; i < tilts.Length; i++)
		{
			Player.acceleration = new Vector3(tilts[i], 0f, 0f);
			Player.Frame();
			Assert.Equal(steers[i], movement.Steer, 3);
			Assert.Equal(Mathf.Abs(steers[i]), movement.Throttle, 3);
		}
	}
}
