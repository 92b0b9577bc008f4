// The game's own core classes: bot descriptions, building a bot, and the save layer.
using UnityEngine;
using Xunit;
using BU = BattlebotUtils;

/// <summary>
/// Returns a fully filled description. Its name holds '|', ',', '%' and quote characters, and its
/// armor name holds a comma, so a round trip through the string form shows that these characters
/// survive. The null active slots and the all-null passive array check that empty slots keep their
/// positions.
/// </summary>
public class CoreClassesTests : GameTest
{
	static BU.BotInformation Described()
	{
		return new BU.BotInformation
		{
			Name = "Rex|2, the 100% \"Bot\"",
			Core = "CoreHeavy",
			MovementSystem = "Wheels",
			ActivePieces = new[] { "Hammer", null, "Saw", null, "Launcher" },
			PassivePieces = new string[5],
			Battery = "Battery2",
			Generator = "Generator1",
			Armors = new[] { "Plate,A" },
			Skin = 3
		};
	}

	/// <summary>
	/// Compares the descriptions field by field. Assert.Equal on the arrays compares element by
	/// element, so a null slot must come back null at the same index.
	/// </summary>
	static void AssertSame(BU.BotInformation expected, BU.BotInformation actual)
	{
		Assert.Equal(expected.Name, actual.Name);
		Assert.Equal(expected.Core, actual.Core);
		Assert.Equal(expected.MovementSystem, actual.MovementSystem);
		Assert.Equal(expected.ActivePieces, actual.ActivePieces);
		Assert.Equal(expected.PassivePieces, actual.PassivePieces);
		Assert.Equal(expected.Battery, actual.Battery);
		Assert.Equal(expected.Generator, actual.Generator);
		Assert.Equal(expected.Armors, actual.Armors);
		Assert.Equal(expected.Skin, actual.Skin);
	}

	[Fact]
	public void BotDescriptionComesBackEqualFromItsString()
	{
		BU.BotInformation bot = Described();
		// Serialises and parses in one step: if the parser drops or shifts any field, AssertSame
		// fails on that field.
		AssertSame(bot, BU.LoadBattlebot(BU.BattlebotToString(bot)));
	}

	[Fact]
	public void EmptyOrGarbledStringGivesTheDefaultBot()
	{
		string good = BU.BattlebotToString(Described());
		// Each entry breaks the string in one way: null, text with no structure, an active-piece
		// count of 4 that no longer matches the five entries after it, a last field replaced by a
		// non-number, and an empty core field. Each one must yield the whole default bot, not a
		// partly filled one.
		string[] bad = {
			null, "garbage", good.Replace("|5,Hammer,", "|4,Hammer,"),
			good.Substring(0, good.LastIndexOf('|')) + "|x", good.Replace("|CoreHeavy|", "||")
		};
		foreach (string s in bad)
		{
			BU.BotInformation bot = BU.LoadBattlebot(s);
			Assert.Equal(GameConstants.DefaultBotName, bot.Name);
			Assert.Equal(GameConstants.DefaultCore, bot.Core);
			Assert.Equal(GameConstants.DefaultMovementSystem, bot.MovementSystem);
			Assert.Equal(GameConstants.DefaultActivePiece, bot.ActivePieces[GameConstants.DefaultActivePieceSlot]);
			Assert.Equal(GameConstants.DefaultBattery, bot.Battery);
			Assert.Equal(GameConstants.DefaultGenerator, bot.Generator);
		}
	}

	[Fact]
	public void InstantiateBattlebotBuildsCoreWithItsPartsAndSummedWeight()
	{
		// GameSettings is built in its own step so that it exists before the bot is instantiated;
		// Player.Frame afterwards lets the new objects start.
		Player.Build(() => new GameObject("GameSettings").AddComponent<GameSettings>());
		BU.BotInformation bot = Described();
		// Only slot 2 is filled, so the loop below can check that every other slot stays empty and
		// that the saw hangs under its own slot transform.
		bot.ActivePieces = new[] { null, null, "Saw", null, null };
		BotCore core = BU.InstantiateBattlebot(bot);
		Player.Frame();

		Assert.Equal("CoreHeavy", core.name);
		Assert.Equal("Wheels", core.movementSystem.name);
		Assert.Same(core.transform, core.movementSystem.transform.parent);
		WheelCollider[] wheels = core.GetComponentsInChildren<WheelCollider>();
		Assert.Equal(4, wheels.Length);
		Assert.All(wheels, w => Assert.True(w.suspensionDistance > 0f, "a wheel without suspension travel"));
		for (int i = 0; i < core.pieces.Count; i++)
		{
			if (i != 2) Assert.True(core.pieces[i] == null, "slot " + i);
		}
		Assert.Equal("Saw", core.pieces[2].name);
		Assert.Same(core.activePieceSlots[2], core.pieces[2].transform.parent);
		Assert.Same(core, core.pieces[2].Core);
		Assert.Equal("Battery2", core.battery.name);
		// A new core starts with its energy equal to the battery's full capacity.
		Assert.Equal(core.battery.capacity, core.EnergyCurrent);
		Assert.Equal("Generator1", core.generator.name);
		float weight = 0f;
		// Rebuilds the expected weight from the weight of each part's prefab, loaded from
		// Resources by folder path; the core's total must match it to 3 decimal places.
		foreach (string folder in new[] { GameConstants.PATH_CORE + "CoreHeavy", GameConstants.PATH_MOVEMENT_SYSTEM + "Wheels",
			GameConstants.PATH_ACTIVE_PIECES + "Saw", GameConstants.PATH_BATTERIES + "Battery2", GameConstants.PATH_GENERATORS + "Generator1" })
			weight += ((GameObject)Resources.Load(folder)).GetComponent<BotComponent>().weight;
		Assert.Equal(weight, core.weightTotal, 3);
	}

	[Fact]
	public void CreditsInventoryAndSavedBotSurviveAReloadOfThePrefsFile()
	{
		BU.BotInformation bot = Described();
		// The false flag adds the amount rather than setting it: after the reload the credits read
		// as the starting amount minus 1000.
		GameKeys.SetPlayerCredits(-1000, false);
		BU.AddToBotInventory("Saw", BU.BotPartType.active_piece);
		GameKeys.SaveBattlebot(BU.BattlebotToString(bot));

		// Reset then Register stand for a new launch, so only what was written to the prefs file
		// can survive.
		Player.Reset();
		Program.Register();

		Assert.Equal(GameConstants.StartingCredits - 1000, GameKeys.GetPlayerCredits());
		Assert.Equal(1, BU.CheckInBotInventory("Saw", BU.BotPartType.active_piece, null));
		// The default weapon is still counted once, so adding the saw did not replace the starting
		// inventory.
		Assert.Equal(1, BU.CheckInBotInventory(GameConstants.DefaultActivePiece, BU.BotPartType.active_piece, null));
		AssertSame(bot, GameKeys.LoadSelectedBattlebot());
	}

	[Fact]
	public void InventoryCountsCopiesPerPartTypeAndEquippedPartsCountAsOwned()
	{
		const BU.BotPartType weapon = BU.BotPartType.active_piece;
		// A new save already owns one Hammer.
		Assert.Equal(1, BU.CheckInBotInventory("Hammer", weapon, null));
		BU.AddToBotInventory("Hammer", weapon);
		BU.AddToBotInventory("Saw", weapon);
		BU.AddToBotInventory("Battery2", BU.BotPartType.battery);
		// An empty name is ignored, as its count of 0 below shows.
		BU.AddToBotInventory("", weapon);
		Assert.Equal(2, BU.CheckInBotInventory("Hammer", weapon, null));
		Assert.Equal(1, BU.CheckInBotInventory("Saw", weapon, null));
		// Counts are kept per part type: Battery2 was added as a battery, so a lookup under
		// generator finds none.
		Assert.Equal(0, BU.CheckInBotInventory("Battery2", BU.BotPartType.generator, null));
		Assert.Equal(0, BU.CheckInBotInventory("", weapon, null));

		BU.RemoveFromBotInventory("Hammer", weapon);
		Assert.Equal(1, BU.CheckInBotInventory("Hammer", weapon, null));
		BU.RemoveFromBotInventory("Hammer", weapon);
		// Two copies and three removals leave the count at 0, not below it.
		BU.RemoveFromBotInventory("Hammer", weapon);
		Assert.Equal(0, BU.CheckInBotInventory("Hammer", weapon, null));
		Assert.Equal(1, BU.CheckInBotInventory("Saw", weapon, null));

		// Not owned, but on the bot: counts as one.
		BU.BotInformation build = Described();
		Assert.Equal(1, BU.CheckInBotInventory("Hammer", weapon, build));
		// A part on the bot counts only under the matching type: the hammer is fitted as an active
		// piece, not as a battery.
		Assert.Equal(0, BU.CheckInBotInventory("Hammer", BU.BotPartType.battery, build));
	}
}
