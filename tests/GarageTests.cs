// The garage's jobs, reached through the main menu's buttons as the example's scene wires them.
using UnityEngine;
using Xunit;
using Part = BattlebotUtils.BotPartType;

public class GarageTests : MenuTest
{
	/// <summary>
	/// Read through the main menu's instance on each use, so after a relaunch it follows the newly
	/// loaded menu.
	/// </summary>
	static Garage Garage { get { return MainMenu.instance.garage; } }

	static BattlebotUtils.BotInventory Inventory { get { return BattlebotUtils.CurrentBotInventory; } }

	static int Credits { get { return GameKeys.GetPlayerCredits(); } }

	/// <summary>
	/// Opens the main menu with its tutorial done, then taps the garage button.
	/// </summary>
	static void OpenGarage()
	{
		OpenMenu();
		Click("GarageButton");
	}

	/// <summary>
	/// Starts from the saved bot, so the core, engines and skin stay as they are. Only the name and
	/// the active pieces change: the weapons fill the slots from 0, and the rest of the
	/// BotSlotCount slots stay null.
	/// </summary>
	static void SaveBot(string name, params string[] weapons)
	{
		BattlebotUtils.BotInformation bot = GameKeys.LoadSelectedBattlebot();
		bot.Name = name;
		bot.ActivePieces = new string[GameConstants.BotSlotCount];
		weapons.CopyTo(bot.ActivePieces, 0);
		GameKeys.SaveBattlebot(BattlebotUtils.BattlebotToString(bot));
	}

	[Fact]
	public void OpeningTheGarageShowsTheSavedBotAndItsStats()
	{
		// The saw is added to the inventory so the saved bot fits only parts the player owns.
		BattlebotUtils.AddToBotInventory("Saw", Part.active_piece);
		SaveBot("Crusher", "Saw", "Hammer");
		OpenGarage();
		Assert.Equal("Crusher", Text("GarageBotName"));
		// Hammer 40 + saw 6 every 0.25 s; core 300 + wheels 150 + weapons 220 + battery 60 + generator 50.
		Assert.Equal(new[] { "300", "64", "780" }, new[] { Text("HealthValue"), Text("DamageValue"), Text("WeightValue") });
		// The bars hold fractions: 0.3, 0.128 and 0.78 equal 300/1000, 64/500 and 780/1000.
		Assert.Equal(0.3f, Garage.botAttributeBars[(int)BattlebotUtils.BotInformationType.health].value, 4);
		Assert.Equal(0.128f, Garage.botAttributeBars[(int)BattlebotUtils.BotInformationType.damage].value, 4);
		Assert.Equal(0.78f, Garage.botAttributeBars[(int)BattlebotUtils.BotInformationType.weight].value, 4);
	}

	[Fact]
	public void APreviewedCoreIsShownAndCancelBringsBackTheBuild()
	{
		OpenGarage();
		// One step forward in the core list previews the heavy core. Its health of 450 replaces
		// the shown 300 without buying or fitting it.
		Click("NextPieceButton");
		Assert.Equal("COREHEAVY", Text("PieceName"));
		Assert.Equal("450", Text("HealthValue"));
		Click("CancelViewButton");
		Assert.Equal("300", Text("HealthValue"));
		Assert.Equal("CoreBasic", Garage.selected_core.name);
		// Previewing costs nothing: the starting 5000 credits are untouched.
		Assert.Equal(5000, Credits);
	}

	[Fact]
	public void BrowsingTheCoresWrapsAroundTheList()
	{
		OpenGarage();
		Click("NextPieceButton");
		Assert.Equal("COREHEAVY", Text("PieceName"));
		Click("NextPieceButton");
		// With two cores the list wraps: next from the last core gives the first, and previous
		// from the first gives the last.
		Assert.Equal("COREBASIC", Text("PieceName"));
		Click("PreviousPieceButton");
		Assert.Equal("COREHEAVY", Text("PieceName"));

		// The owned batteries (one) wrap around too, both ways.
		Click("BatteryButton");
		Click("NextPieceButton");
		// Only one battery is owned, so next and previous both land on it and its first stat stays
		// 100.
		Assert.Equal("100", Text("EngineStatValue0"));
		Click("PreviousPieceButton");
		Assert.Equal("100", Text("EngineStatValue0"));
	}

	// The wheels taken off: the stats show a bot that can't move.
	[Fact]
	public void RemovingTheMovementSystemShowsTheBotWithoutIt()
	{
		OpenGarage();
		Click("MovementButton");
		Click("RemoveButton");
		Assert.Null(Garage.selected_movement_system);
		// Without the wheels the speed falls to 0 and the weight to 530.
		Assert.Equal(new[] { "0", "530" }, new[] { Text("SpeedValue"), Text("WeightValue") });
	}

	[Fact]
	public void AWeaponIsListedAndFittedOnlyInASlotItFits()
	{
		BattlebotUtils.AddToBotInventory("Launcher", Part.active_piece);
		OpenGarage();
		Click("WeaponSlot0");
		// Slot 0 lists no second weapon entry, since the launcher does not fit there.
		Assert.Null(GameObject.Find("WeaponItem1"));
		Click("WeaponSlot1");
		Click("WeaponItem1");
		// In slot 1 the launcher is listed and picked, and slot 0 keeps the hammer.
		Assert.Equal("Launcher", Garage.selected_active_pieces[1].name);
		Assert.Equal("Hammer", Garage.selected_active_pieces[0].name);
		// The part buttons stay with the weapons panel once the garage panel has faded out.
		Player.Run(0.4f);
		// Save writes the build, so the launcher comes back from the saved string.
		Click("SaveButton");
		Assert.Equal("Launcher", GameKeys.LoadSelectedBattlebot().ActivePieces[1]);
	}

	// A finger pressing a list entry and lifting it over a weapon slot.
	static void Drag(string entry, int slot)
	{
		// Presses the list entry, then touches the slot's screen position as seen by the UI camera
		// for one frame. After the release, 0.1 s lets the drop be handled.
		GameObject.Find(entry).SendMessage("OnPress", true);
		Vector3 at = Garage.uiCam.cachedCamera.WorldToScreenPoint(GameObject.Find("WeaponSlot" + slot).transform.position);
		Player.SetTouch(true, at);
		Player.Frame();
		Player.SetTouch(false, at);
		Player.Run(0.1f);
	}

	[Fact]
	public void AWeaponFittedInOneSlotIsNotDraggedIntoASecond()
	{
		BattlebotUtils.AddToBotInventory("Saw", Part.active_piece);
		OpenGarage();
		Click("WeaponsButton");
		Drag("WeaponItem1", 1);
		Assert.Equal("Saw", Garage.selected_active_pieces[1].name);
		// Dragging the same entry onto slot 0 changes nothing: the only saw owned is already in
		// slot 1, and the hammer stays in slot 0.
		Drag("WeaponItem1", 0);
		Assert.Equal("Hammer", Garage.selected_active_pieces[0].name);
		Assert.Equal("Saw", Garage.selected_active_pieces[1].name);
	}

	// An empty slot hides the weapon stats; the shop's weapon shows them again.
	[Fact]
	public void TheShopShowsItsWeaponsStatsAfterAnEmptySlot()
	{
		OpenGarage();
		Click("WeaponsButton");
		// Selecting the empty slot 1 hides the weapon stats; the shop panel then needs 0.4 s
		// before its first weapon's stat of 40 shows.
		Click("WeaponSlot1");
		Click("ShopButton");
		Player.Run(0.4f);
		Assert.Equal("40", Text("WeaponStatValue0"));
	}

	// The engines tab opens on the first battery, shown and bought as a battery.
	[Fact]
	public void TheShopsEnginesTabSellsItsFirstBatteryAsABattery()
	{
		BattlebotUtils.AddToBotInventory("Generator2", Part.generator);
		OpenGarage();
		Click("EngineButton");
		Click("ShopButton");
		Click("ShopEnginesTab");
		// The engines tab starts on the first battery, whose first stat is 100.
		Assert.Equal("100", Text("EngineStatValue0"));
		// Buying through the popup's first button adds a second Battery1; the generator added
		// before the garage opened stays listed after the fitted one.
		Click("BuyShopEngineButton");
		Settle();
		Click("PopupButton01");
		Assert.Equal(new[] { "Battery1", "Battery1" }, Inventory.Battery);
		Assert.Equal(new[] { "Generator1", "Generator2" }, Inventory.Generator);
		// The owned engines' list, renumbered after the two batteries: its entry picks the second generator.
		Click("EngineItem3");
		Assert.Equal("Generator2", Garage.selected_generator.name);
	}

	[Fact]
	public void BuyingFromTheShopTakesThePriceAndAddsThePart()
	{
		OpenGarage();
		Click("ShopButton");
		Click("ShopWeaponItem2");
		Click("BuyShopWeaponButton");
		Settle();
		// The message is the localized confirmation, formatted with the part's name in capitals
		// and its price of 900.
		Assert.Equal(string.Format(Localization.Get("purchase_confirmation"), "SAW", 900), Popup);
		Click("PopupButton01");
		// 5000 less 900 leaves 4100, both in the save and on the garage label.
		Assert.Equal(4100, Credits);
		Assert.Equal("4100", Text("GarageCredits"));
		Assert.Equal(new[] { "Hammer", "Saw" }, Inventory.ActivePieces);
		Assert.Contains(Garage.inventory_active_pieces, p => p.name == "Saw");
	}

	[Fact]
	public void BuyingWithTooFewCreditsChangesNothingAndOffersKPS()
	{
		GameKeys.SetPlayerCredits(100, true);
		OpenGarage();
		Click("ShopButton");
		Click("ShopWeaponItem2");
		Click("BuyShopWeaponButton");
		Settle();
		// With 100 credits the saw at 900 can't be bought, and the credits and inventory stay as
		// they were.
		Assert.Equal(Localization.Get("not_enough_credits"), Popup);
		Assert.Equal(100, Credits);
		Assert.Equal(new[] { "Hammer" }, Inventory.ActivePieces);

		// The popup's second button opens the currency offer, which takes the input from the menu
		// camera until its close button hands it back.
		Click("PopupButton02");
		Settle();
		Assert.True(CurrencyOfferUI.instance.popupCamera.enabled);
		Assert.False(MenuCamera.enabled);
		Click("CurrencyOfferCloseButton");
		Assert.False(CurrencyOfferUI.instance.gameObject.activeSelf);
		Assert.True(MenuCamera.enabled);
	}

	[Fact]
	public void ACoreBoughtFromTheListIsSavedWithoutThePreviewAndLoadsOnTheNextLaunch()
	{
		OpenGarage();
		Click("NextPieceButton");
		// A look at the shop between (its first weapon at 400) leaves the price the popup names.
		Click("ShopButton");
		Click("CoreButton");
		// Equipping a previewed core the player does not own offers to buy it for 2500, which
		// leaves 2500 of the 5000.
		Click("EquipButton");
		Settle();
		Assert.Equal(string.Format(Localization.Get("purchase_confirmation"), "COREHEAVY", 2500), Popup);
		Click("PopupButton01");
		Assert.Equal(2500, Credits);
		Assert.Equal(new[] { "CoreBasic", "CoreHeavy" }, Inventory.Core);
		// After the purchase, next moves the preview on, yet Save keeps the bought heavy core
		// rather than the previewed one, as the relaunch shows.
		Click("NextPieceButton");
		Click("SaveButton");

		// Relaunching and reopening the menu rebuilds the garage from the save file alone.
		Relaunch();
		OpenMenu();
		Assert.Equal("CoreHeavy", Garage.selected_core.name);
		Assert.Equal("Hammer", Garage.selected_active_pieces[0].name);
		Assert.Equal(new[] { "Battery1", "Generator1" }, new[] { Garage.selected_battery.name, Garage.selected_generator.name });
	}

	[Fact]
	public void BuyingALockedSlotChargesTheSlotPriceAndOpensIt()
	{
		OpenGarage();
		// Clicking a locked slot offers to buy it. Confirming charges the slot price, opens the
		// slot on the core and hides its lock symbol with alpha 0.
		Click("WeaponSlot2");
		Settle();
		Click("PopupButton01");
		Assert.Equal(5000 - GameConstants.slotPrice, Credits);
		Assert.True(Garage.selected_core.CheckSlotAvailable(2));
		Assert.Equal(0f, Garage.slotSymbols[2].alpha);
	}

	[Fact]
	public void SellingAWeaponPaysHalfItsPriceButTheLastOneIsKept()
	{
		BattlebotUtils.AddToBotInventory("Saw", Part.active_piece);
		SaveBot("Battlebot", "Hammer", "Saw");
		OpenGarage();
		Click("WeaponSlot1");
		Click("SellWeaponButton");
		Settle();
		Click("PopupButton01");
		// The saw sells for half its 900 price, so 5000 + 450 = 5450, and slot 1 of the saved bot
		// is emptied.
		Assert.Equal(5450, Credits);
		Assert.Equal(new[] { "Hammer" }, Inventory.ActivePieces);
		Assert.Null(GameKeys.LoadSelectedBattlebot().ActivePieces[1]);

		Click("WeaponSlot0");
		Click("SellWeaponButton");
		Settle();
		Click("PopupButton01");
		Settle();
		// Selling the last weapon is refused by a second popup after the confirmation, and nothing
		// changes.
		Assert.Equal(Localization.Get("unable_to_sell_all_weapons"), Popup);
		Assert.Equal(5450, Credits);
		Assert.Equal(new[] { "Hammer" }, Inventory.ActivePieces);
	}

	[Fact]
	public void SellingABatteryPaysHalfItsPriceButTheLastOneIsKept()
	{
		// Counting the fitted Battery1, the player now owns Battery1 twice and Battery2 once.
		BattlebotUtils.AddToBotInventory("Battery2", Part.battery);
		BattlebotUtils.AddToBotInventory("Battery1", Part.battery);
		OpenGarage();
		// One of the two fitted Battery1: the other stays fitted.
		Click("BatteryButton");
		Click("SellEngineButton");
		Settle();
		Click("PopupButton01");
		// The first sale is one Battery1 for 150, half of 300, and the fitted Battery1 stays
		// selected.
		Assert.Equal(5150, Credits);
		Assert.Equal(new[] { "Battery2", "Battery1" }, Inventory.Battery);
		Assert.Equal("Battery1", Garage.selected_battery.name);

		Click("BatteryItem0");
		Click("SellEngineButton");
		Settle();
		Click("PopupButton01");
		// Battery2 sells for 450, half of 900: 5150 + 450 = 5600.
		Assert.Equal(5600, Credits);
		Assert.Equal(new[] { "Battery1" }, Inventory.Battery);
		Assert.Equal("Battery1", Garage.selected_battery.name);

		Click("SellEngineButton");
		Settle();
		Click("PopupButton01");
		Settle();
		// The last battery cannot be sold, and the credits stay at 5600.
		Assert.Equal(Localization.Get("unable_to_sell_all_batteries"), Popup);
		Assert.Equal(5600, Credits);
		Assert.Equal(new[] { "Battery1" }, Inventory.Battery);
	}

	[Fact]
	public void AnUpgradeReplacesThePartForItsPriceButNotFromLevel1InLiteMode()
	{
		OpenGarage();
		Click("BatteryButton");
		Player.Run(0.4f);
		// The battery's weight, not the core's shown before.
		Assert.Equal("60", Text("EngineStatValue1"));
		Click("UpgradeButton");
		Settle();
		Click("PopupButton01");
		// The upgrade from Battery1 to Battery2 cost 600, 5000 less 4400, and replaces the part
		// both in the inventory and on the bot.
		Assert.Equal(4400, Credits);
		Assert.Equal(new[] { "Battery2" }, Inventory.Battery);
		Assert.Equal("Battery2", Garage.selected_battery.name);

		// The core is at level 1: the trial allows no further upgrade.
		Click("CoreButton");
		Click("UpgradeButton");
		Settle();
		Click("PopupButton01");
		Settle();
		// The trial message comes before any charge, so the credits and the core list stay as they
		// were.
		Assert.Equal(Localization.Get("trial_upgrade"), Popup);
		Assert.Equal(4400, Credits);
		Assert.Equal(new[] { "CoreBasic" }, Inventory.Core);
	}

	[Fact]
	public void TheSkinChangesAmongTheUnlockedOnesAndIsKept()
	{
		// Ten victories with the basic core unlock skin 3, the veteran one.
		for (int i = 0; i < 10; i++) GameKeys.SetCoreVictory("CoreBasic");
		OpenGarage();
		Assert.True(GameKeys.CheckUnlockedSkin("CoreBasic", 3));
		Click("NextSkinButton");
		Assert.Equal("skin_veteran", Garage.iconSkin.spriteName);
		// Next from the veteran skin wraps back to standard; previous returns to veteran, and the
		// skin shown last is saved as 3.
		Click("NextSkinButton");
		Assert.Equal("skin_standard", Garage.iconSkin.spriteName);
		Click("PreviousSkinButton");
		Assert.Equal("skin_veteran", Garage.iconSkin.spriteName);
		Assert.Equal(3, GameKeys.GetCoreSkin("CoreBasic"));
	}

	[Fact]
	public void RenamingTheBotSavesTheTypedName()
	{
		OpenGarage();
		Click("RenameButton");
		// SetText stands in for typing; OK then both shows the name and saves it.
		TextboxManager.instance.SetText("Crusher");
		Click("TextboxOkButton");
		Assert.Equal("Crusher", Text("GarageBotName"));
		Assert.Equal("Crusher", GameKeys.LoadSelectedBattlebot().Name);
	}

	[Fact]
	public void AnUnsavedBuildIsSavedWhenTheAppGoesToTheBackgroundAndWhenItQuits()
	{
		BattlebotUtils.AddToBotInventory("Saw", Part.active_piece);
		BattlebotUtils.AddToBotInventory("Saw", Part.active_piece);
		OpenGarage();
		Click("WeaponSlot1");
		Click("WeaponItem1");
		// Going to the background saves the build with the saw in slot 1, though it was never
		// saved by hand.
		Player.Pause(true);
		Assert.Equal("Saw", GameKeys.LoadSelectedBattlebot().ActivePieces[1]);

		Click("WeaponSlot0");
		// A second saw goes into slot 0 and stays unsaved until Quit. Quit saves it too, and the
		// relaunch proves that it reached the file.
		Click("WeaponItem2");
		Player.Quit();
		Relaunch();
		OpenMenu();
		Assert.Equal("Saw", Garage.selected_active_pieces[0].name);
	}
}
