/*
 * Converts bot descriptions to and from a '|'-separated save string, builds a bot from the
 * Resources prefabs a description names, and keeps the player's part inventory as a cached copy of
 * what GameKeys stores. LoadBattlebot and InstantiateBattlebot both turn null or bad input into
 * DefaultBattlebot, so later steps always work on a full description. Inventory reads go through
 * CurrentBotInventory, which parses the stored string again whenever it differs from the cached
 * one. Every change is written back through SaveInventory, which updates the store and both cache
 * fields together.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Bot descriptions (BotInformation) and their save string, building a bot from a description,
/// and the player's inventory of parts.
/// </summary>
public class BattlebotUtils
{
	/// <summary>
	/// A bot by the Resources prefab names of its parts (no path, no "(Clone)").
	/// The index in ActivePieces/PassivePieces is the slot; an empty slot is null.
	/// </summary>
	public class BotInformation
	{
		public string Name;
		public string Core;
		public string MovementSystem;
		public string[] ActivePieces;
		public string[] PassivePieces;
		public string Battery;
		public string Generator;
		public string[] Armors;
		public int Skin;
	}

	// The order matters: the UI passes these as ints.
	public enum BotPartType
	{
		core,
		movement,
		active_piece,
		passive_piece,
		battery,
		generator,
		/// <summary>
		/// armor has no inventory list: GetInventoryList returns null for it, so adding, removing
		/// or counting armor in the inventory does nothing, though IsEquipped still checks the
		/// build's Armors.
		/// </summary>
		armor
	}

	// Indexes the garage's bot attribute labels and bars.
	public enum BotInformationType
	{
		health,
		damage,
		speed,
		battery,
		generator,
		weight
	}

	/// <summary>
	/// The parts the player owns, by prefab name. A name appears once per owned copy.
	/// </summary>
	public class BotInventory
	{
		public List<string> Core = new List<string>();
		public List<string> MovementSystem = new List<string>();
		public List<string> ActivePieces = new List<string>();
		public List<string> PassivePieces = new List<string>();
		public List<string> Battery = new List<string>();
		public List<string> Generator = new List<string>();
	}

	/// <summary>
	/// The parsed inventory and the exact stored string it was parsed from; the getter compares the
	/// strings to decide whether to parse again.
	/// </summary>
	private static BotInventory currentBotInventory;
	private static string currentBotInventoryString;

	/// <summary>
	/// The saved inventory; with none saved (or a bad one) the starter parts are saved. Read again
	/// whenever the save changed.
	/// </summary>
	public static BotInventory CurrentBotInventory
	{
		get
		{
			// Read on every access, so a change made elsewhere to the stored string is picked up
			// on the next read.
			string saved = GameKeys.LoadBotInventory();
			if (currentBotInventory == null || saved != currentBotInventoryString)
			{
				currentBotInventory = InventoryFromString(saved);
				currentBotInventoryString = saved;
				// Example: an empty stored string splits into one field, not six, so it is
				// replaced by the starter parts. SaveInventory also resets both cache fields, so
				// the starter inventory is what gets returned.
				if (currentBotInventory == null)
				{
					SaveInventory(StarterInventory());
				}
			}
			return currentBotInventory;
		}
	}

	// Save string
	// Nine fields separated by '|': Name|Core|MovementSystem|ActivePieces|PassivePieces|Battery|Generator|Armors|Skin
	// A text field is Uri.EscapeDataString of the text (null as empty). An array field is its
	// length followed by its entries, all separated by ',' ("5,Hammer,,,," or "0"); a null entry
	// is empty. Skin is an integer.

	const char FIELD_SEPARATOR = '|';
	const char ENTRY_SEPARATOR = ',';
	const int FIELD_COUNT = 9;

	public static string BattlebotToString(BotInformation information)
	{
		// A null description is saved as the default bot, so LoadBattlebot reads it back as a full
		// description.
		if (information == null)
		{
			information = DefaultBattlebot();
		}
		string[] fields = new string[FIELD_COUNT];
		fields[0] = Escape(information.Name);
		fields[1] = Escape(information.Core);
		fields[2] = Escape(information.MovementSystem);
		fields[3] = ArrayToString(information.ActivePieces);
		fields[4] = ArrayToString(information.PassivePieces);
		fields[5] = Escape(information.Battery);
		fields[6] = Escape(information.Generator);
		fields[7] = ArrayToString(information.Armors);
		// Invariant culture, matching the invariant parse in LoadBattlebot.
		fields[8] = information.Skin.ToString(System.Globalization.CultureInfo.InvariantCulture);
		// Escaping turns '|' and ',' into percent codes, so a name such as "A|B" cannot split a
		// field or an array entry.
		return string.Join(FIELD_SEPARATOR.ToString(), fields);
	}

	/// <summary>
	/// Reads a BattlebotToString string. Never null: an empty or bad string gives the default bot.
	/// </summary>
	public static BotInformation LoadBattlebot(string bot)
	{
		if (string.IsNullOrEmpty(bot))
		{
			return DefaultBattlebot();
		}
		// No escaped field contains '|', so any count other than nine means the string is not a
		// bot.
		string[] fields = bot.Split(FIELD_SEPARATOR);
		if (fields.Length != FIELD_COUNT)
		{
			return DefaultBattlebot();
		}

		BotInformation information = new BotInformation();
		// An empty field unescapes to "", not null, so a null Name comes back as an empty string.
		information.Name = Unescape(fields[0]);
		information.Core = Unescape(fields[1]);
		information.MovementSystem = Unescape(fields[2]);
		// ArrayFromString gives null for a malformed field; the check below turns that into the
		// default bot.
		information.ActivePieces = ArrayFromString(fields[3]);
		information.PassivePieces = ArrayFromString(fields[4]);
		information.Battery = Unescape(fields[5]);
		information.Generator = Unescape(fields[6]);
		information.Armors = ArrayFromString(fields[7]);

		int skin;
		// Skin must be a whole number; for example "2.5" fails and the whole description falls
		// back to the default bot.
		if (!int.TryParse(fields[8], System.Globalization.NumberStyles.Integer, System.Globalization.CultureInfo.InvariantCulture, out skin))
		{
			return DefaultBattlebot();
		}
		information.Skin = skin;

		// Battery and Generator may be empty; building then just leaves those parts off.
		if (string.IsNullOrEmpty(information.Core) || string.IsNullOrEmpty(information.MovementSystem)
			|| information.ActivePieces == null || information.PassivePieces == null || information.Armors == null)
		{
			return DefaultBattlebot();
		}
		return information;
	}

	// Building a bot

	public static BotCore InstantiateBattlebot(BotInformation information)
	{
		return InstantiateBattlebot(information, Vector3.zero, Quaternion.identity, false);
	}

	/// <summary>
	/// Builds the bot from its prefabs: the core, then its movement system, active pieces by slot,
	/// passive pieces, battery and generator. With network the core is a Network.Instantiate and
	/// the core's RPCs send the parts to the others. The skin is left to the caller.
	/// </summary>
	public static BotCore InstantiateBattlebot(BotInformation information, Vector3 position, Quaternion rotation, bool network)
	{
		if (information == null)
		{
			information = DefaultBattlebot();
		}

		// The named core falls back to the default core, because every other part is attached to
		// the core; only when both fail is null returned.
		GameObject corePrefab = LoadPrefab(GameConstants.PATH_CORE, information.Core);
		if (corePrefab == null)
		{
			corePrefab = LoadPrefab(GameConstants.PATH_CORE, GameConstants.DefaultCore);
			if (corePrefab == null)
			{
				return null;
			}
		}

		GameObject coreObject;
		if (network)
		{
			// The last argument is the network group.
			coreObject = Network.Instantiate(corePrefab, position, rotation, 0) as GameObject;
		}
		else
		{
			coreObject = Object.Instantiate(corePrefab, position, rotation) as GameObject;
		}
		// Keeps the object name equal to the prefab name, the form BotInformation stores.
		coreObject.name = coreObject.name.Replace("(Clone)", string.Empty);
		BotCore core = coreObject.GetComponent<BotCore>();

		// LoadPart returns the component on the prefab itself, not on an instance; the core's Set
		// methods receive that prefab component.
		BotMovementSystem movementSystem = LoadPart<BotMovementSystem>(GameConstants.PATH_MOVEMENT_SYSTEM, information.MovementSystem);
		if (movementSystem != null)
		{
			core.SetMovementSystem(movementSystem);
		}

		if (information.ActivePieces != null)
		{
			// The array index is the slot, so a null entry leaves that slot unset; for example
			// {null,"Hammer"} sets only slot 1.
			for (int i = 0; i < information.ActivePieces.Length; i++)
			{
				BotSlotPiece piece = LoadPart<BotSlotPiece>(GameConstants.PATH_ACTIVE_PIECES, information.ActivePieces[i]);
				if (piece != null)
				{
					core.SetActiveSlotPiece(i, piece);
				}
			}
		}

		if (information.PassivePieces != null)
		{
			for (int i = 0; i < information.PassivePieces.Length; i++)
			{
				BotSlotPiece piece = LoadPart<BotSlotPiece>(GameConstants.PATH_PASSIVE_PIECES, information.PassivePieces[i]);
				if (piece != null)
				{
					core.SetPassiveSlotPiece(i, piece);
				}
			}
		}

		// A null, empty or missing battery or generator is skipped; a missing prefab also logs a
		// warning.
		BotBattery battery = LoadPart<BotBattery>(GameConstants.PATH_BATTERIES, information.Battery);
		if (battery != null)
		{
			core.SetBattery(battery);
		}

		BotEnergyGenerator generator = LoadPart<BotEnergyGenerator>(GameConstants.PATH_GENERATORS, information.Generator);
		if (generator != null)
		{
			core.SetGenerator(generator);
		}

		return core;
	}

	// Inventory

	/// <summary>
	/// How many of that part the player owns; a part the build has equipped counts as owned.
	/// </summary>
	public static int CheckInBotInventory(string prefabName, BotPartType type, BotInformation build)
	{
		if (string.IsNullOrEmpty(prefabName))
		{
			return 0;
		}
		int count = 0;
		List<string> list = GetInventoryList(CurrentBotInventory, type);
		if (list != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] == prefabName)
				{
					count++;
				}
			}
		}
		// An equipped part missing from the inventory counts as one copy, so it is never shown as
		// unowned. For example, with an empty Core list the equipped core gives 1, while three
		// listed copies give 3, not 4.
		if (count == 0 && IsEquipped(prefabName, type, build))
		{
			count = 1;
		}
		return count;
	}

	public static void AddToBotInventory(string prefabName, BotPartType type)
	{
		if (string.IsNullOrEmpty(prefabName))
		{
			return;
		}
		// The same object returned by the property is changed and saved back, so the cache and the
		// store stay in step.
		BotInventory inventory = CurrentBotInventory;
		List<string> list = GetInventoryList(inventory, type);
		if (list != null)
		{
			// Duplicates are kept; each call adds one more owned copy.
			list.Add(prefabName);
			SaveInventory(inventory);
		}
	}

	/// <summary>
	/// Removes one copy (the first match).
	/// </summary>
	public static void RemoveFromBotInventory(string prefabName, BotPartType type)
	{
		BotInventory inventory = CurrentBotInventory;
		List<string> list = GetInventoryList(inventory, type);
		// Nothing is written when the name is absent, which includes null names and armor.
		if (list != null && list.Remove(prefabName))
		{
			SaveInventory(inventory);
		}
	}

	// Helpers

	private static BotInformation DefaultBattlebot()
	{
		BotInformation information = new BotInformation();
		information.Name = GameConstants.DefaultBotName;
		information.Core = GameConstants.DefaultCore;
		information.MovementSystem = GameConstants.DefaultMovementSystem;
		// Both slot arrays are BotSlotCount long; only DefaultActivePieceSlot holds a piece and
		// every other slot is null.
		information.ActivePieces = new string[GameConstants.BotSlotCount];
		information.ActivePieces[GameConstants.DefaultActivePieceSlot] = GameConstants.DefaultActivePiece;
		information.PassivePieces = new string[GameConstants.BotSlotCount];
		information.Battery = GameConstants.DefaultBattery;
		information.Generator = GameConstants.DefaultGenerator;
		// Empty, not null, so the default bot passes LoadBattlebot's null checks after being saved
		// as "0".
		information.Armors = new string[0];
		information.Skin = 0;
		return information;
	}

	private static BotInventory StarterInventory()
	{
		// No passive piece, matching the default bot's empty passive slots.
		BotInventory inventory = new BotInventory();
		inventory.Core.Add(GameConstants.DefaultCore);
		inventory.MovementSystem.Add(GameConstants.DefaultMovementSystem);
		inventory.ActivePieces.Add(GameConstants.DefaultActivePiece);
		inventory.Battery.Add(GameConstants.DefaultBattery);
		inventory.Generator.Add(GameConstants.DefaultGenerator);
		return inventory;
	}

	private static List<string> GetInventoryList(BotInventory inventory, BotPartType type)
	{
		switch (type)
		{
			case BotPartType.core:
				return inventory.Core;
			case BotPartType.movement:
				return inventory.MovementSystem;
			case BotPartType.active_piece:
				return inventory.ActivePieces;
			case BotPartType.passive_piece:
				return inventory.PassivePieces;
			case BotPartType.battery:
				return inventory.Battery;
			case BotPartType.generator:
				return inventory.Generator;
			default:
				return null;
		}
	}

	private static bool IsEquipped(string prefabName, BotPartType type, BotInformation build)
	{
		if (build == null)
		{
			return false;
		}
		switch (type)
		{
			case BotPartType.core:
				return build.Core == prefabName;
			case BotPartType.movement:
				return build.MovementSystem == prefabName;
			case BotPartType.active_piece:
				// Null slots never match here, because CheckInBotInventory has already returned
				// for a null or empty prefabName.
				return build.ActivePieces != null && System.Array.IndexOf(build.ActivePieces, prefabName) >= 0;
			case BotPartType.passive_piece:
				return build.PassivePieces != null && System.Array.IndexOf(build.PassivePieces, prefabName) >= 0;
			case BotPartType.battery:
				return build.Battery == prefabName;
			case BotPartType.generator:
				return build.Generator == prefabName;
			case BotPartType.armor:
				return build.Armors != null && System.Array.IndexOf(build.Armors, prefabName) >= 0;
			default:
				return false;
		}
	}

	// Inventory string: the six lists Core|MovementSystem|ActivePieces|PassivePieces|Battery|Generator,
	// each its escaped names separated by ','.
	private static void SaveInventory(BotInventory inventory)
	{
		// Stored first and then cached, so the getter finds the two strings equal and does not
		// parse again.
		string saved = InventoryToString(inventory);
		GameKeys.SaveBotInventory(saved);
		currentBotInventory = inventory;
		currentBotInventoryString = saved;
	}

	private static string InventoryToString(BotInventory inventory)
	{
		// Unlike the bot string there are no counts, so empty names are dropped instead of kept as
		// empty entries.
		return ListToString(inventory.Core) + FIELD_SEPARATOR
			+ ListToString(inventory.MovementSystem) + FIELD_SEPARATOR
			+ ListToString(inventory.ActivePieces) + FIELD_SEPARATOR
			+ ListToString(inventory.PassivePieces) + FIELD_SEPARATOR
			+ ListToString(inventory.Battery) + FIELD_SEPARATOR
			+ ListToString(inventory.Generator);
	}

	private static BotInventory InventoryFromString(string saved)
	{
		string[] fields = saved.Split(FIELD_SEPARATOR);
		if (fields.Length != 6)
		{
			return null;
		}
		BotInventory inventory = new BotInventory();
		inventory.Core = ListFromString(fields[0]);
		inventory.MovementSystem = ListFromString(fields[1]);
		inventory.ActivePieces = ListFromString(fields[2]);
		inventory.PassivePieces = ListFromString(fields[3]);
		inventory.Battery = ListFromString(fields[4]);
		inventory.Generator = ListFromString(fields[5]);
		return inventory;
	}

	private static string ListToString(List<string> list)
	{
		List<string> entries = new List<string>();
		for (int i = 0; i < list.Count; i++)
		{
			// Null or empty names are skipped because ListFromString would drop an empty entry
			// anyway; an empty list becomes an empty field.
			if (!string.IsNullOrEmpty(list[i]))
			{
				entries.Add(Escape(list[i]));
			}
		}
		return string.Join(ENTRY_SEPARATOR.ToString(), entries.ToArray());
	}

	private static List<string> ListFromString(string field)
	{
		List<string> list = new List<string>();
		// An empty field splits into a single empty entry, which is skipped, so it gives an empty
		// list.
		string[] entries = field.Split(ENTRY_SEPARATOR);
		for (int i = 0; i < entries.Length; i++)
		{
			if (entries[i].Length > 0)
			{
				list.Add(Unescape(entries[i]));
			}
		}
		return list;
	}

	private static string ArrayToString(string[] array)
	{
		if (array == null)
		{
			return "0";
		}
		// Example: {null,"Hammer"} gives "2,,Hammer"; the leading count lets empty entries survive
		// the round trip.
		string[] entries = new string[array.Length + 1];
		entries[0] = array.Length.ToString(System.Globalization.CultureInfo.InvariantCulture);
		for (int i = 0; i < array.Length; i++)
		{
			entries[i + 1] = Escape(array[i]);
		}
		return string.Join(ENTRY_SEPARATOR.ToString(), entries);
	}

	// null when the field is not an array
	private static string[] ArrayFromString(string field)
	{
		string[] entries = field.Split(ENTRY_SEPARATOR);
		int length;
		// NumberStyles.None accepts digits only, so a sign, space or empty field fails. The count
		// must equal the entries after it, e.g. "2,,Hammer" splits into three. A null array,
		// written as "0", reads back as an empty array.
		if (!int.TryParse(entries[0], System.Globalization.NumberStyles.None, System.Globalization.CultureInfo.InvariantCulture, out length)
			|| entries.Length != length + 1)
		{
			return null;
		}
		string[] array = new string[length];
		for (int i = 0; i < length; i++)
		{
			// Empty entries stay null, so a null slot comes back as null rather than an empty
			// string.
			if (entries[i + 1].Length > 0)
			{
				array[i] = Unescape(entries[i + 1]);
			}
		}
		return array;
	}

	private static string Escape(string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return string.Empty;
		}
		return System.Uri.EscapeDataString(text);
	}

	private static string Unescape(string text)
	{
		// Every caller passes a piece of a Split result, which is never null.
		return System.Uri.UnescapeDataString(text);
	}

	private static GameObject LoadPrefab(string path, string prefabName)
	{
		if (string.IsNullOrEmpty(prefabName))
		{
			return null;
		}
		// The folder constant and the name are joined as they are, with nothing added between
		// them.
		GameObject prefab = Resources.Load(path + prefabName) as GameObject;
		if (prefab == null)
		{
			Debug.LogWarning("BattlebotUtils: no prefab at " + path + prefabName);
		}
		return prefab;
	}

	private static T LoadPart<T>(string path, string prefabName) where T : Component
	{
		GameObject prefab = LoadPrefab(path, prefabName);
		if (prefab == null)
		{
			return null;
		}
		// Null when the prefab has no component of type T; callers then leave that part off.
		return prefab.GetComponent<T>();
	}
}
