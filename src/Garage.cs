/*
 * Runs the garage screen, where the player builds a battlebot from a core, a movement system,
 * weapons in active slots, a battery and a generator, and buys, sells and upgrades parts. Start
 * turns the saved inventory names into prefabs through Resources, sorts the store lists, builds
 * the list widgets and then replays the saved bot. The fields selection,
 * current_inventory_selection and current_active_slot choose which list and index the display and
 * the action methods work on. ViewPart puts a part on the shown bot as a preview, CacheSelection
 * snapshots the committed build into cached_bot_information, LoadFromCache rebuilds from that
 * snapshot to undo a preview, and SelectPart commits by previewing and then re-caching.
 * UpdatePieceDisplay and UpdateBotInformation redraw part and bot stats, and do nothing until
 * LoadBattlebot sets initialized_battlebot.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Garage : MonoBehaviour
{
	/// <summary>
	/// Orders cores by name, then by weight, then by health, each ascending. For example, two cores
	/// with equal names and weights 3 and 5 put the weight-3 core first.
	/// </summary>
	public class BotCoreComparer : IComparer<BotCore>
	{
		public BotCoreComparer()
		{
		}

		public int Compare(BotCore x, BotCore y)
		{
			// string.CompareTo is a culture-sensitive comparison, so name order follows the
			// current culture rather than raw character codes.
			if (x.name.CompareTo(y.name) != 0)
				return x.name.CompareTo(y.name);

			if (x.weight.CompareTo(y.weight) != 0)
				return (x.weight.CompareTo(y.weight));

			return (x.health.CompareTo(y.health));
		}
	}

	/// <summary>
	/// Orders movement systems by name, then weight, then top speed, all ascending. Start sorts
	/// store_movement_systems with it, and that order fixes which entry each value of
	/// current_inventory_selection refers to.
	/// </summary>
	public class BotMovementComparer : IComparer<BotMovementSystem>
	{
		public BotMovementComparer()
		{
		}

		public int Compare(BotMovementSystem x, BotMovementSystem y)
		{
			if (x.name.CompareTo(y.name) != 0)
				return x.name.CompareTo(y.name);

			if (x.weight.CompareTo(y.weight) != 0)
				return (x.weight.CompareTo(y.weight));

			return (x.topSpeed.CompareTo(y.topSpeed));
		}
	}
	
	/// <summary>
	/// Orders weapons by level from highest to lowest, then by name and weight ascending. Start
	/// sorts store_active_pieces with it before building the shop widgets, so widget index i
	/// matches store_active_pieces[i].
	/// </summary>
	public class BotWeaponComparer : IComparer<BotSlotPiece>
	{
		public BotWeaponComparer()
		{
		}

		public int Compare(BotSlotPiece x, BotSlotPiece y)
		{
			// The operands are swapped on purpose so that higher levels sort first; for levels 1
			// and 3, y.level.CompareTo(x.level) is positive and the level-3 piece comes first.
			if (x.level.CompareTo(y.level) != 0)
				return (y.level.CompareTo(x.level));

			if (x.name.CompareTo(y.name) != 0)
				return x.name.CompareTo(y.name);

			return (x.weight.CompareTo(y.weight));
		}
	}
	
	/// <summary>
	/// Orders batteries by name, then weight, then capacity, all ascending; the sorted order
	/// becomes the index range 0 to Count-1 of the shop engine widgets.
	/// </summary>
	public class BotBatteryComparer : IComparer<BotBattery>
	{
		public BotBatteryComparer()
		{
		}

		public int Compare(BotBattery x, BotBattery y)
		{
			if (x.name.CompareTo(y.name) != 0)
				return x.name.CompareTo(y.name);

			if (x.weight.CompareTo(y.weight) != 0)
				return (x.weight.CompareTo(y.weight));

			return (x.capacity.CompareTo(y.capacity));
		}
	}
	
	/// <summary>
	/// Orders generators by name, then weight, then generation factor, all ascending; shop
	/// generator widgets take indices after all store batteries.
	/// </summary>
	public class BotGeneratorComparer : IComparer<BotEnergyGenerator>
	{
		public BotGeneratorComparer()
		{
		}

		public int Compare(BotEnergyGenerator x, BotEnergyGenerator y)
		{
			if (x.name.CompareTo(y.name) != 0)
				return x.name.CompareTo(y.name);

			if (x.weight.CompareTo(y.weight) != 0)
				return (x.weight.CompareTo(y.weight));

			return (x.generationFactor.CompareTo(y.generationFactor));
		}
	}

	/// <summary>
	/// Wraps the viewing flag so that every assignment also shows or hides the cancel-view button;
	/// writing the backing field directly would leave the button out of step with the preview
	/// state.
	/// </summary>
	private bool viewingPiece
	{
		get
		{
			return viewing;
		}
		set
		{
			viewing = value;
			buttonCancelView.SetActive(viewing);
		}
	}

	/// <summary>
	/// The category the garage controls act on. It picks which list current_inventory_selection
	/// indexes and which branch ViewPart, UpdatePieceDisplay and the sell and upgrade code take.
	/// </summary>
	public BattlebotUtils.BotPartType selection = BattlebotUtils.BotPartType.core;

	/// <summary>
	/// Index into the list for the current category: store_cores or store_movement_systems for core
	/// and movement, and the owned inventory_* lists for weapons, batteries and generators.
	/// </summary>
	public int current_inventory_selection;

	/// <summary>
	/// Wrap bound for the next and previous arrows. SetSelectionType sets it to the size of the
	/// list the current category browses.
	/// </summary>
	public int current_inventory_selection_length;

	/// <summary>
	/// Slot index shared by selected_active_pieces and the core's activePieceSlots; weapon
	/// previews, equips, removals and slot purchases act on it.
	/// </summary>
	public int current_active_slot;

	public int current_passive_slot;

	/// <summary>
	/// The weapon prefab equipped in each active slot, or null for an empty slot. Its length,
	/// GameConstants.BotSlotCount, also bounds the slot-cycling loops.
	/// </summary>
	public BotSlotPiece[] selected_active_pieces = new BotSlotPiece[GameConstants.BotSlotCount];

	public BotSlotPiece[] selected_passive_pieces = new BotSlotPiece[GameConstants.BotSlotCount];

	public UIWidget[] slotSymbols;

	public UITexture teamLogo;

	public BotCore selected_core;

	public BotMovementSystem selected_movement_system;

	public BotBattery selected_battery;

	public BotEnergyGenerator selected_generator;

	/// <summary>
	/// The store lists hold the full catalogue for each category. Start overwrites owned cores and
	/// movement systems in them with the owned variant, so core and movement browsing reads these
	/// lists.
	/// </summary>
	public List<BotCore> store_cores;

	public List<BotMovementSystem> store_movement_systems;

	public List<BotSlotPiece> store_active_pieces;

	public List<BotSlotPiece> store_passive_pieces;

	public List<BotBattery> store_batteries;

	public List<BotEnergyGenerator> store_generators;

	/// <summary>
	/// Owned parts, which Start appends from the saved inventory names. A part owned twice appears
	/// twice, and widget indices for weapons and engines are positions in these lists.
	/// </summary>
	public List<BotCore> inventory_cores;

	public List<BotMovementSystem> inventory_movement_systems;

	public List<BotSlotPiece> inventory_active_pieces;

	public List<BotSlotPiece> inventory_passive_pieces;

	public List<BotBattery> inventory_batteries;

	public List<BotEnergyGenerator> inventory_generators;

	/// <summary>
	/// The part shown in the detail panel. EquipPart, BuyPart, SellPart, UpgradePiece and the
	/// buy/equip label all act on it, so it must match selection and current_inventory_selection
	/// before any of them runs.
	/// </summary>
	public BotComponent currentSelection;

	public GameObject displayBackground;

	public Transform displayBotPosition;

	public Camera store_display_camera;

	public Camera bot_display_camera;

	public Camera bot_topView_camera;

	public Camera bot_preiew_camera;

	public GameObject buttonCancelView;

	public GameObject buttonRemove;

	public GameObject buttonUpgrade;

	public GameObject buttonSell;

	public GameObject buttonSellEngine;

	public UILabel[] labelBotName;

	public UILabel labelPieceName;

	public UILabel labelWeaponName;

	public UILabel labelEngineName;

	public UILabel labelPiecePrice;

	public UISprite spriteWeaponIcon;

	public UISprite spriteEngineIcon;

	/// <summary>
	/// Text labels that show the slot purchase price; UpdateSlotPrices fills every one of them with
	/// the same price.
	/// </summary>
	public UILabel[] labelSlotPrices;

	public UILabel labelButtonBuyEquip;

	/// <summary>
	/// Whole-bot stat rows indexed by BattlebotUtils.BotInformationType. The set ending in 2
	/// mirrors this set and also gets the colours that compare the build with the previous one.
	/// </summary>
	public UILabel[] botAttributeValues;

	public UISlider[] botAttributeBars;

	public UILabel[] botAttributeValues2;

	public UISlider[] botAttributeBars2;

	public UILabel[] coreAttributeNames;

	public UILabel[] coreAttributeValues;

	public UISlider[] coreAttributeBars;

	public UILabel[] weaponAttributeNames;

	public UILabel[] weaponAttributeValues;

	public UISlider[] weaponAttributeBars;

	public UILabel[] engineAttributeNames;

	public UILabel[] engineAttributeValues;

	public UISlider[] engineAttributeBars;
	
	public UILabel shopSelectionName;

	public UILabel[] shopAttributeNames;
	
	public UILabel[] shopAttributeValues;

	public UISlider[] shopAttributeBars;

	public GameObject groupSlotButtons;

	/// <summary>
	/// One tween per UI panel, indexed by UIPanelType values; SetPanel plays the current one
	/// backward and the new one forward.
	/// </summary>
	public UITweener[] panelTweens;

	public AudioClip soundConfirm;

	public AudioClip soundCancel;

	public GameObject skinsGroup;

	public GameObject buttonBack;

	public UIScrollView panelShopWeapons;

	public UIScrollView panelShopEngines;

	public UIGrid gridShopWeapons;

	public UIGrid gridShopEngines;
	
	/// <summary>
	/// Category of the shop list. SetShopCategory turns a generator request into battery, and
	/// SetPressedShop switches between battery and generator according to the pressed index.
	/// </summary>
	public BattlebotUtils.BotPartType shopCategory;

	public ListWidget shopWidgetPrefab;

	public ListWidget buttonShopWeapon;

	public ListWidget buttonShopEngine;

	public GameObject buttonBuyShopWeapons;

	public GameObject buttonBuyShopEngine;

	private bool m_open = false;

	/// <summary>
	/// Snapshot of the committed build. LoadFromCache restores from it, and CheckAvailability and
	/// the equip/upgrade label compare against it, so a preview never changes it.
	/// </summary>
	private BattlebotUtils.BotInformation cached_bot_information;

	public Color defaultStatusColor = Color.green;

	public Color invalidStatusColor = Color.red;

	private bool viewing;

	/// <summary>
	/// False while LoadBattlebot replays the saved parts. CacheSelection, LoadFromCache,
	/// UpdatePieceDisplay and UpdateBotInformation return early during the replay, and
	/// SetSelectionType skips its panel changes.
	/// </summary>
	private bool initialized_battlebot;

	private int current_panel;

	/// <summary>
	/// Last values shown by UpdateBotInformation. The next call colours the comparison labels
	/// against them, and a value of 0 leaves the colour unchanged, since it counts as no previous
	/// value.
	/// </summary>
	private float cached_hp;

	private float cached_damage;

	private float cached_speed;

	private float cached_battery;

	private float cached_generator;

	private float cached_armor;

	private float cached_weight;

	public ListWidget listPrefab;

	public UISprite[] slotIcons;

	public UIGrid weaponsGrid;

	public UIGrid engineGrid;

	public UIGrid batteryGrid;

	/// <summary>
	/// Off-screen spot where DismissCategoryButtons parks the category buttons once their hide
	/// tween has finished.
	/// </summary>
	private Vector3 disposePosition = new Vector3(0, -5000, 0);

	/// <summary>
	/// Y rotation, in degrees, that RotateToSlot turns the display bot to for each slot index. Its
	/// length equals the slot count.
	/// </summary>
	private float[] m_slotAngles = new float[GameConstants.BotSlotCount];

	public UIScrollView weaponsListPanel;

	public UIScrollView engineListPanel;

	public UIScrollView batteryListPanel;

	/// <summary>
	/// Inventory weapon widgets, rebuilt by RefreshWeaponInventory. Each widget's m_index is the
	/// position of its weapon in inventory_active_pieces.
	/// </summary>
	public List<ListWidget> weaponWidgets;

	public List<ListWidget> engineWidgets;

	public List<ListWidget> batteryWidgets;

	/// <summary>
	/// Shop widgets. Engine widgets have indices 0 to Count-1 for store batteries and indices
	/// offset by store_batteries.Count for generators.
	/// </summary>
	public List<ListWidget> shopWeaponWidgets;

	public List<ListWidget> shopEngineWidgets;

	public UITweener categoryTween;

	public UISprite draggingIcon;

	public UICamera uiCam;

	public UISprite engineIcon;

	public UISlider engineLevelSlider;

	public UISprite batteryIcon;

	public UISlider batteryLevelSlider;

	/// <summary>
	/// Index into selected_core.skinIconNames. ViewPart loads it from GameKeys whenever the core
	/// changes, and SaveChanges stores it with the bot.
	/// </summary>
	private int selected_skin = 0;

	public UISprite iconSkin;

	/// <summary>
	/// Index into store_active_pieces, store_batteries or store_generators, according to
	/// shopCategory. For generators the battery offset has already been taken off.
	/// </summary>
	private int current_shop_selection;
	
	public BotComponent currentShopSelection;

	private void OnActivated()
	{
		ShowGarage();
	}

	/// <summary>
	/// The order of steps matters. Inventory lists are filled before any widget is built, store
	/// lists are sorted before their widgets get indices, and LoadBattlebot needs both so that it
	/// can find saved parts by index. SaveChanges(false) then writes the loaded build back without
	/// closing.
	/// </summary>
	private void Start()
	{
		// With UnlockAll set, every store weapon, battery and generator is marked unlocked before
		// the shop lists are built, so none of them is filtered out below. Cores and movement
		// systems are not touched here.
		if (GameConstants.UnlockAll)
		{
			for (int i = 0; i < store_active_pieces.Count; i++)
			{
				GameKeys.SetUnlockedPiece(store_active_pieces[i].id, store_active_pieces[i].name);
			}

			for (int i = 0; i < store_batteries.Count; i++)
			{
				GameKeys.SetUnlockedPiece(store_batteries[i].id, store_batteries[i].name);
			}

			for (int i = 0; i < store_generators.Count; i++)
			{
				GameKeys.SetUnlockedPiece(store_generators[i].id, store_generators[i].name);
			}
		}

		// Blank saved names are skipped. Each other name is loaded as a prefab from PATH_CORE plus
		// that name.
		for (int i = 0; i < BattlebotUtils.CurrentBotInventory.Core.Count; i++)
		{
			if (string.IsNullOrEmpty(BattlebotUtils.CurrentBotInventory.Core[i]))
			{
				continue;
			}
			inventory_cores.Add(((GameObject)Resources.Load(GameConstants.PATH_CORE + BattlebotUtils.CurrentBotInventory.Core[i])).GetComponent<BotCore>());
			// An owned core takes the store slot with the same id. If the store holds the level-1
			// prefab and the player owns the upgraded one with that id, core browsing and
			// LoadBattlebot then find the upgraded one.
			for (int j = 0; j < store_cores.Count; j++)
			{
				if (store_cores[j].id == inventory_cores[inventory_cores.Count - 1].id)
				{
					store_cores[j] = inventory_cores[inventory_cores.Count - 1];
				}
			}
		}

		for (int i = 0; i < BattlebotUtils.CurrentBotInventory.MovementSystem.Count; i++)
		{
			if (string.IsNullOrEmpty(BattlebotUtils.CurrentBotInventory.MovementSystem[i]))
			{
				continue;
			}
			inventory_movement_systems.Add(((GameObject)Resources.Load(GameConstants.PATH_MOVEMENT_SYSTEM + BattlebotUtils.CurrentBotInventory.MovementSystem[i])).GetComponent<BotMovementSystem>());
			for (int j = 0; j < store_movement_systems.Count; j++)
			{
				if (store_movement_systems[j].id == inventory_movement_systems[inventory_movement_systems.Count - 1].id)
				{
					store_movement_systems[j] = inventory_movement_systems[inventory_movement_systems.Count - 1];
				}
			}
		}

		// Weapons, batteries and generators are not merged into the store lists; each saved name
		// adds one inventory entry, so duplicates stay as separate copies.
		for (int i = 0; i < BattlebotUtils.CurrentBotInventory.ActivePieces.Count; i++)
		{
			if (string.IsNullOrEmpty(BattlebotUtils.CurrentBotInventory.ActivePieces[i]))
			{
				continue;
			}
			inventory_active_pieces.Add(((GameObject)Resources.Load(GameConstants.PATH_ACTIVE_PIECES + BattlebotUtils.CurrentBotInventory.ActivePieces[i])).GetComponent<BotSlotPiece>());
		}

		for (int i = 0; i < BattlebotUtils.CurrentBotInventory.PassivePieces.Count; i++)
		{
			if (string.IsNullOrEmpty(BattlebotUtils.CurrentBotInventory.PassivePieces[i]))
			{
				continue;
			}
			inventory_passive_pieces.Add(((GameObject)Resources.Load(GameConstants.PATH_PASSIVE_PIECES + BattlebotUtils.CurrentBotInventory.PassivePieces[i])).GetComponent<BotSlotPiece>());
		}

		for (int i = 0; i < BattlebotUtils.CurrentBotInventory.Battery.Count; i++)
		{
			if (string.IsNullOrEmpty(BattlebotUtils.CurrentBotInventory.Battery[i]))
			{
				continue;
			}
			inventory_batteries.Add(((GameObject)Resources.Load(GameConstants.PATH_BATTERIES + BattlebotUtils.CurrentBotInventory.Battery[i])).GetComponent<BotBattery>());
		}

		for (int i = 0; i < BattlebotUtils.CurrentBotInventory.Generator.Count; i++)
		{
			if (string.IsNullOrEmpty(BattlebotUtils.CurrentBotInventory.Generator[i]))
			{
				continue;
			}
			inventory_generators.Add(((GameObject)Resources.Load(GameConstants.PATH_GENERATORS + BattlebotUtils.CurrentBotInventory.Generator[i])).GetComponent<BotEnergyGenerator>());
		}

		//Sort movement systems
		BotMovementComparer movementComparer = new BotMovementComparer();
		// Only movement systems are sorted here; store_cores keeps its assigned order, which is
		// what core indices refer to.
		store_movement_systems.Sort(movementComparer);

		//Store weapons
		BotWeaponComparer weaponComparer = new BotWeaponComparer();
		// Sorting before the loop ties each shop widget index to the same index in
		// store_active_pieces, which SetPressedShop relies on.
		store_active_pieces.Sort(weaponComparer);
		for (int i = 0; i < store_active_pieces.Count; i++)
		{
			// A piece that is unlockable and not yet unlocked gets no widget, but the others keep
			// their store index i, so widget indices can skip numbers without breaking the lookup.
			if (!store_active_pieces[i].unlockable || GameKeys.CheckUnlockedPiece(store_active_pieces[i].id, store_active_pieces[i].name))
			{
				AddShopWeaponToList(i, store_active_pieces[i].id, store_active_pieces[i].iconID, store_active_pieces[i].price, store_active_pieces[i].level, store_active_pieces[i].name);
			}
		}

		//Inventory weapons
		for (int i = 0; i < inventory_active_pieces.Count; i++)
		{
			AddWeaponToList(i, inventory_active_pieces[i].id, inventory_active_pieces[i].iconID, inventory_active_pieces[i].level, inventory_active_pieces[i].name);
		}

		//Store engines
		BotGeneratorComparer generatorComparer = new BotGeneratorComparer();
		store_generators.Sort(generatorComparer);

		BotBatteryComparer batteryComparer = new BotBatteryComparer();
		store_batteries.Sort(batteryComparer);

		// Store engine widgets share one list. Batteries take indices 0 to Count-1 and generators
		// take store_batteries.Count + i; with 3 batteries, the generator at position 1 gets index
		// 4.
		for (int i = 0; i < store_batteries.Count; i++)
		{
			if (!store_batteries[i].unlockable || GameKeys.CheckUnlockedPiece(store_batteries[i].id, store_batteries[i].name))
			{
				AddShopEngineToList(i, store_batteries[i].id, store_batteries[i].iconID, store_batteries[i].price, store_batteries[i].level, store_batteries[i].name);
			}
		}
		for (int i = 0; i < store_generators.Count; i++)
		{
			if (!store_generators[i].unlockable || GameKeys.CheckUnlockedPiece(store_generators[i].id, store_generators[i].name))
			{
				AddShopEngineToList(store_batteries.Count + i, store_generators[i].id, store_generators[i].iconID, store_generators[i].price, store_generators[i].level, store_generators[i].name);
			}
		}

		//Inventory engines
		for (int i = 0; i < inventory_batteries.Count; i++)
		{
			// The owned engine list uses the same scheme. SetPressed and SetPreview split indices
			// at inventory_batteries.Count.
			AddEngineToList(i, inventory_batteries[i].id, inventory_batteries[i].iconID, inventory_batteries[i].level, inventory_batteries[i].name);
		}
		for (int i = 0; i < inventory_generators.Count; i++)
		{
			AddEngineToList(inventory_batteries.Count + i, inventory_generators[i].id, inventory_generators[i].iconID, inventory_generators[i].level, inventory_generators[i].name);
		}

		// LoadBattlebot needs the filled and sorted lists. The calls after it put the view in the
		// core category, keep the bot display hidden until ShowGarage, apply victory skins, unlock
		// level-1 engines and save the result.
		LoadBattlebot();
		SetSelectionType((int)BattlebotUtils.BotPartType.core);
		TurnDisplay(false);
		CheckCoreVictories();
		UnlockInitialBatteries();
		SaveChanges(false);
		UpdateSlotPrices();
	}

	/// <summary>
	/// Reads the saved bot through GameKeys and replays it.
	/// </summary>
	private void LoadBattlebot()
	{
		BattlebotUtils.BotInformation botInformation = GameKeys.LoadSelectedBattlebot();
		LoadBattlebot(botInformation);
	}

	/// <summary>
	/// Rebuilds the shown bot by sending each saved part through SetSelectionType, an index and
	/// SelectPart, so a loaded bot is built by the same code path as one the player assembles.
	/// Clearing initialized_battlebot keeps the many intermediate SelectPart calls from caching or
	/// redrawing.
	/// </summary>
	private void LoadBattlebot(BattlebotUtils.BotInformation botInformation)
	{
		initialized_battlebot = false;

		// The replay changes selection many times, so the category the player was on is saved here
		// and restored at the end.
		BattlebotUtils.BotPartType cachedSelection = selection;

		for (int i = 0; i < labelBotName.Length; i++)
		{
			labelBotName[i].text = botInformation.Name;
		}

		for (int i = 0; i < store_cores.Count; i++)
		{
			// Both names drop their first character before comparing, so two core names that
			// differ only in that character match. Remove(0, 1) throws on an empty string, so the
			// saved Core name must not be empty. The loop does not break, so if several cores
			// match, the last one stays selected.
			if (store_cores[i].name.Remove(0, 1) == botInformation.Core.Remove(0, 1))
			{
				SetSelectionType((int)BattlebotUtils.BotPartType.core);
				current_inventory_selection = i;
				SelectPart();
			}
		}
		// Falls back to the first store core when nothing matched. Only a first load can reach
		// this, because a later load starts with a core already on display.
		if (selected_core == null)
		{
			SetSelectionType((int)BattlebotUtils.BotPartType.core);
			current_inventory_selection = 0;
			SelectPart();
		}

		for (int i = 0; i < store_movement_systems.Count; i++)
		{
			if (store_movement_systems[i].name.Remove(0, 1) == botInformation.MovementSystem.Remove(0, 1))
			{
				SetSelectionType((int)BattlebotUtils.BotPartType.movement);
				current_inventory_selection = i;
				SelectPart();
			}
		}
		if (selected_movement_system == null)
		{
			SetSelectionType((int)BattlebotUtils.BotPartType.movement);
			current_inventory_selection = 0;
			SelectPart();
		}

		// Each inventory weapon whose name equals a slot's saved name is equipped into that slot
		// in turn, so with duplicate copies the last one stays. SelectPart still checks slot
		// positions, so a saved weapon that no longer fits its slot is refused with the cancel
		// sound.
		for (int i = 0; i < inventory_active_pieces.Count; i++)
		{
			for (int j = 0; j < botInformation.ActivePieces.Length; j++)
			{
				if (inventory_active_pieces[i].name == botInformation.ActivePieces[j])
				{
					SetSelectionType((int)BattlebotUtils.BotPartType.active_piece);
					current_inventory_selection = i;
					current_active_slot = j;
					SelectPart();
				}
			}
		}

		for (int i = 0; i < inventory_passive_pieces.Count; i++)
		{
			for (int j = 0; j < botInformation.PassivePieces.Length; j++)
			{
				if (inventory_passive_pieces[i].name == botInformation.PassivePieces[j])
				{
					SetSelectionType((int)BattlebotUtils.BotPartType.passive_piece);
					current_inventory_selection = i;
					current_passive_slot = j;
					SelectPart();
				}
			}
		}

		for (int i = 0; i < inventory_batteries.Count; i++)
		{
			if (inventory_batteries[i].name == botInformation.Battery)
			{
				SetSelectionType((int)BattlebotUtils.BotPartType.battery);
				current_inventory_selection = i;
				SelectPart();
			}
		}
		// Falls back to the first owned battery, so the player is expected to own at least one
		// battery; the same holds for generators below.
		if (selected_battery == null)
		{
			SetSelectionType((int)BattlebotUtils.BotPartType.battery);
			current_inventory_selection = 0;
			SelectPart();
		}

		for (int i = 0; i < inventory_generators.Count; i++)
		{
			if (inventory_generators[i].name == botInformation.Generator)
			{
				SetSelectionType((int)BattlebotUtils.BotPartType.generator);
				current_inventory_selection = i;
				SelectPart();
			}
		}
		if (selected_generator == null)
		{
			SetSelectionType((int)BattlebotUtils.BotPartType.generator);
			current_inventory_selection = 0;
			SelectPart();
		}

		// The flag is set before CacheSelection so that the snapshot is really taken. The original
		// category is then restored and both panels are redrawn once with the finished build.
		initialized_battlebot = true;
		CacheSelection();
		SetSelectionType((int)cachedSelection);
		UpdateBotInformation();
		UpdatePieceDisplay();
		// Unlocks skins by core level. The core with id "Mouz" earns skin 1 at level 1 and skin 2
		// at level 2; other cores earn them at levels 2 and 3. Because of else-if, at most one
		// skin unlocks per load; a level-3 core missing both gets skin 1 now and skin 2 on a later
		// load.
		if (selected_core.id == "Mouz")
		{
			if (selected_core.level >= 1 && !GameKeys.CheckUnlockedSkin(selected_core.id, 1))
			{
				RewardManager.instance.UnlockSkin(selected_core.name, 1);
			}
			else if (selected_core.level >= 2 && !GameKeys.CheckUnlockedSkin(selected_core.id, 2))
			{
				RewardManager.instance.UnlockSkin(selected_core.name, 2);
			}
		}
		else
		{
			if (selected_core.level >= 2 && !GameKeys.CheckUnlockedSkin(selected_core.id, 1))
			{
				RewardManager.instance.UnlockSkin(selected_core.name, 1);
			}
			else if (selected_core.level >= 3 && !GameKeys.CheckUnlockedSkin(selected_core.id, 2))
			{
				RewardManager.instance.UnlockSkin(selected_core.name, 2);
			}
		}
	}

	/// <summary>
	/// Shows or hides the bot display camera and the background. The store camera is switched off
	/// in both cases.
	/// </summary>
	private void TurnDisplay(bool OnOff)
	{
		if (displayBackground != null)
		{
			displayBackground.SetActive(OnOff);
		}
		store_display_camera.enabled = false;
		bot_display_camera.enabled = OnOff;
	}

	private void TurnTopViewDisplay(bool OnOff)
	{
		bot_topView_camera.enabled = OnOff;
	}

	private void TurnPreviewDisplay(bool OnOff)
	{
		bot_preiew_camera.enabled = OnOff;
	}

	private void SaveChanges()
	{
		SaveChanges(true);
	}

	/// <summary>
	/// Serializes the committed build through BattlebotUtils.BattlebotToString and saves it with
	/// GameKeys. An active preview is reverted first, so a previewed part is never saved.
	/// Instantiate adds "(Clone)" to names, which the Replace calls strip so the saved names match
	/// the prefab names loaded in Start.
	/// </summary>
	private void SaveChanges(bool closeGarage)
	{
		if (viewingPiece)
		{
			LoadFromCache();
		}
		BattlebotUtils.BotInformation botInformation = new BattlebotUtils.BotInformation();
		botInformation.Name = labelBotName[0].text;
		botInformation.Core = selected_core.name.Replace("(Clone)", string.Empty);
		botInformation.MovementSystem = selected_movement_system.name.Replace("(Clone)", string.Empty);
		// One entry per slot; empty slots stay null in the saved array.
		botInformation.ActivePieces = new string[selected_active_pieces.Length];
		for (int i = 0; i < selected_active_pieces.Length; i++)
		{
			if (selected_active_pieces[i] != null)
			{
				botInformation.ActivePieces[i] = selected_active_pieces[i].name.Replace("(Clone)", string.Empty);
			}
		}
		botInformation.PassivePieces = new string[selected_passive_pieces.Length];
		for (int i = 0; i < selected_active_pieces.Length; i++)
		{
			if (selected_active_pieces[i] != null)
			{
				botInformation.ActivePieces[i] = selected_active_pieces[i].name.Replace("(Clone)", string.Empty);
			}
		}
		botInformation.Battery = selected_battery.name.Replace("(Clone)", string.Empty);
		botInformation.Generator = selected_generator.name.Replace("(Clone)", string.Empty);
		botInformation.Armors = new string[0];
		botInformation.Skin = selected_skin;

		// closeGarage is false when this runs from Start, on rename, after selling, on pause and
		// on quit, so those saves leave the screen open.
		GameKeys.SaveBattlebot(BattlebotUtils.BattlebotToString(botInformation));

		if (closeGarage)
		{
			CloseGarage();
		}
	}

	/// <summary>
	/// Records the current build as the undo point for previews. The movement system may be null
	/// after RemovePart, so it is guarded; the core, battery and generator are read without a
	/// check. The skin is not part of the snapshot.
	/// </summary>
	public void CacheSelection()
	{
		if (!initialized_battlebot)
		{
			return;
		}
		BattlebotUtils.BotInformation botInformation = new BattlebotUtils.BotInformation();
		botInformation.Core = selected_core.name.Replace("(Clone)", string.Empty);
		botInformation.MovementSystem = selected_movement_system != null ? selected_movement_system.name.Replace("(Clone)", string.Empty) : null;
		botInformation.ActivePieces = new string[selected_active_pieces.Length];
		for (int i = 0; i < selected_active_pieces.Length; i++)
		{
			if (selected_active_pieces[i] != null)
			{
				botInformation.ActivePieces[i] = selected_active_pieces[i].name.Replace("(Clone)", string.Empty);
			}
		}
		botInformation.PassivePieces = new string[selected_passive_pieces.Length];
		for (int i = 0; i < selected_active_pieces.Length; i++)
		{
			if (selected_active_pieces[i] != null)
			{
				botInformation.ActivePieces[i] = selected_active_pieces[i].name.Replace("(Clone)", string.Empty);
			}
		}
		botInformation.Battery = selected_battery.name.Replace("(Clone)", string.Empty);
		botInformation.Generator = selected_generator.name.Replace("(Clone)", string.Empty);
		botInformation.Armors = new string[0];
		botInformation.Name = labelBotName[0].text;

		cached_bot_information = botInformation;
	}

	/// <summary>
	/// Opens the garage: turns on the bot display, switches to the core category and gives UI
	/// navigation focus to the first UIKeyNavigation below this object.
	/// </summary>
	public void ShowGarage()
	{
		TurnDisplay(true);

		SetSelectionType((int)BattlebotUtils.BotPartType.core);

		m_open = true;

		UICamera.selectedObject = GetComponentInChildren<UIKeyNavigation>().gameObject;
	}

	/// <summary>
	/// Reloads the saved bot, so the shown build matches what SaveChanges just stored. Invoke with
	/// a zero delay runs DisplayOff on a later update rather than inside this call. Auto-rotation
	/// of the display is switched back on.
	/// </summary>
	private void CloseGarage()
	{
		LoadBattlebot();
		TurnTopViewDisplay(false);
		TurnPreviewDisplay(false);

		Invoke("DisplayOff", 0.0f);

		m_open = false;

		AutoRotate();

	}

	private void DisplayOff()
	{
		TurnDisplay(false);
	}

	/// <summary>
	/// Undoes a preview by replaying the cached build. The category, inventory index and slot
	/// indices are saved first because LoadBattlebot changes all of them while replaying, and they
	/// are put back afterwards so the player's place in the lists is kept.
	/// </summary>
	public void LoadFromCache()
	{
		if (!initialized_battlebot)
		{
			return;
		}
		BattlebotUtils.BotPartType cachedSelection = selection;
		int cachedInventory = current_inventory_selection;
		int cachedActiveSlot = current_active_slot;
		int cachedPassiveSlot = current_passive_slot;
		LoadBattlebot(cached_bot_information);
		SetSelectionType((int)cachedSelection);
		current_inventory_selection = cachedInventory;
		current_active_slot = cachedActiveSlot;
		current_passive_slot = cachedPassiveSlot;
		UpdatePieceDisplay();
		viewingPiece = false;
	}

	/// <summary>
	/// Puts the chosen part on the shown bot without committing it. An active preview is reverted
	/// first so previews do not stack; otherwise the committed build is cached so LoadFromCache can
	/// undo this one. A weapon that does not fit the current slot is refused with the cancel sound.
	/// </summary>
	public void ViewPart()
	{
		if (selection == BattlebotUtils.BotPartType.active_piece && !PiecePositionMatch())
		{
			WrongSlotMessage();
			return;
		}
		if (viewingPiece)
		{
			LoadFromCache();
		}
		else
		{
			CacheSelection();
		}
		switch (selection)
		{
			case BattlebotUtils.BotPartType.core:
				// selected_core is an instantiated clone and the store entry is a prefab, so this
				// comparison is true whenever a core is previewed from the store.
				if (store_cores[current_inventory_selection] != selected_core)
				{
					// The old core and all its attached pieces are destroyed before the new core
					// is made at the display position.
					if (selected_core)
					{
						selected_core.DestroyAllPieces();
						Destroy(selected_core.gameObject);
					}
					selected_core = (BotCore)Instantiate(store_cores[current_inventory_selection], displayBotPosition.position, displayBotPosition.rotation);
					selected_core.gameObject.SetActive(true);
					selected_core.name = selected_core.name.Replace("(Clone)", string.Empty);
					// Freezing Y position and X/Z rotation leaves the display bot free only to
					// spin about its vertical axis.
					selected_core.rigidbody.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
					if (selected_movement_system)
					{
						selected_core.SetMovementSystem(selected_movement_system);
					}
					// Equipped weapons carry over to the new core. A slot the new core has not
					// made available is cleared from selected_active_pieces, so the build never
					// keeps a weapon in a slot it cannot use.
					for (int i = 0; i < selected_core.activePieceSlots.Count; i++)
					{
						if (!selected_core.CheckSlotAvailable(i))
						{
							selected_active_pieces[i] = null;
							continue;
						}
						if (selected_active_pieces[i] != null)
						{
							selected_core.SetActiveSlotPiece(i, selected_active_pieces[i]);
						}
					}
					selected_core.cached_transform.parent = displayBotPosition;
					// Moves current_active_slot forward, wrapping at the slot count, to the first
					// slot the new core defines. With slots [null, A, null, B] and current slot 2,
					// it lands on 3. The core must define at least one slot for this loop to end.
					while (selected_core.activePieceSlots[current_active_slot] == null)
					{
						current_active_slot++;
						if (current_active_slot >= selected_active_pieces.Length)
						{
							current_active_slot = 0;
						}
					}
					if (selected_battery != null)
					{
						selected_core.SetBattery(selected_battery);
					}
					if (selected_generator != null)
					{
						selected_core.SetGenerator(selected_generator);
					}

					// Restores the skin saved for this core id, applies it and updates the skin
					// icon.
					selected_skin = GameKeys.GetCoreSkin(selected_core.id);
					selected_core.SetSkin(selected_skin);
					UpdateSkinIcon();
				}
				break;
			// Movement uses the store list index, unlike weapons, batteries and generators, which
			// index the owned inventory lists. Without a core on display nothing changes.
			case BattlebotUtils.BotPartType.movement:
				if (selected_core)
				{
					selected_core.DestroyMovementSystem();
					selected_movement_system = store_movement_systems[current_inventory_selection];
					selected_core.SetMovementSystem(selected_movement_system);
				}
				break;
			// Replaces the piece in the current slot both in selected_active_pieces and on the
			// core, so the saved build and the shown bot stay in step.
			case BattlebotUtils.BotPartType.active_piece:
				if (selected_core)
				{
					selected_core.DestroyActiveSlotPiece(current_active_slot);
					selected_active_pieces[current_active_slot] = inventory_active_pieces[current_inventory_selection];
					selected_core.SetActiveSlotPiece(current_active_slot, inventory_active_pieces[current_inventory_selection]);
				}
				break;
			case BattlebotUtils.BotPartType.passive_piece:
				break;
			// Besides setting the battery on the core, this updates the battery icon and level
			// slider; the generator case does the same for the engine widgets.
			case BattlebotUtils.BotPartType.battery:
				if (selected_core)
				{
					selected_battery = inventory_batteries[current_inventory_selection];
					selected_core.SetBattery(selected_battery);
					batteryIcon.spriteName = inventory_batteries[current_inventory_selection].iconID;
					batteryIcon.MakePixelPerfect();
					batteryLevelSlider.value = inventory_batteries[current_inventory_selection].level;
				}
				break;
			case BattlebotUtils.BotPartType.generator:
				if (selected_core)
				{
					selected_generator = inventory_generators[current_inventory_selection];
					selected_core.SetGenerator(selected_generator);
					engineIcon.spriteName = inventory_generators[current_inventory_selection].iconID;
					engineIcon.MakePixelPerfect();
					engineLevelSlider.value = inventory_generators[current_inventory_selection].level;
				}
				break;
			case BattlebotUtils.BotPartType.armor:
				break;
			default:
				break;
		}
		// Both panels are redrawn before the preview flag is set; setting the flag also shows the
		// cancel-view button.
		UpdateBotInformation();
		UpdatePieceDisplay();

		viewingPiece = true;
	}

	/// <summary>
	/// The current slot must exist and be available on the shown core before the piece's positions
	/// are checked against it.
	/// </summary>
	private bool PiecePositionMatch()
	{
		if (selected_core == null || !selected_core.CheckSlotAvailable(current_active_slot))
		{
			return false;
		}

		return PiecePositionMatch(inventory_active_pieces[current_inventory_selection], current_active_slot);
	}

	/// <summary>
	/// A piece fits when any of its positions allows the slot: frontal fits every slot but Top, top
	/// fits only Top, and lateral fits every slot but Left and Right. A piece with {top, lateral}
	/// fits Top but not Left.
	/// </summary>
	private bool PiecePositionMatch(BotSlotPiece piece, int slot)
	{
		bool match = false;

		for (int i = 0; i < piece.positions.Length; i++)
		{
			switch (piece.positions[i])
			{
				case BotSlotPiece.PiecePositioning.frontal:
					if (slot != (int)SlotPositions.Top)
					{
						match = true;
					}
					break;
				case BotSlotPiece.PiecePositioning.top:
					if (slot == (int)SlotPositions.Top)
					{
						match = true;
					}
					break;
				case BotSlotPiece.PiecePositioning.lateral:
					if (slot != (int)SlotPositions.Left && slot != (int)SlotPositions.Right)
					{
						match = true;
					}
					break;
				default:
					break;
			}
		}

		return match;
	}

	/// <summary>
	/// True when BattlebotUtils.CheckInBotInventory reports a positive count for currentSelection
	/// against the committed build.
	/// </summary>
	public bool CheckAvailability()
	{
		return CheckAvailability(currentSelection.name, selection);
	}

	public bool CheckAvailability(string partName, BattlebotUtils.BotPartType partType)
	{
		return BattlebotUtils.CheckInBotInventory(partName, partType, cached_bot_information) > 0;
	}

	void WrongSlotMessage()
	{
		AudioManager.instance.PlaySound(gameObject, null, soundCancel);
	}

	/// <summary>
	/// Chooses the action for the main button. It upgrades the committed core or movement system
	/// when it has an upgrade path, equips a part the player has, and offers to buy one the player
	/// does not have. The branch order matches the label logic in UpdatePieceDisplay.
	/// </summary>
	public void EquipPart()
	{
		if (selection == BattlebotUtils.BotPartType.active_piece && !PiecePositionMatch())
		{
			WrongSlotMessage();
			return;
		}
		if (selection == BattlebotUtils.BotPartType.core && currentSelection.name == cached_bot_information.Core && !string.IsNullOrEmpty(currentSelection.upgradedPieceName))
		{
			CheckUpgrade();
		}
		else if (selection == BattlebotUtils.BotPartType.movement && currentSelection.name == cached_bot_information.MovementSystem && !string.IsNullOrEmpty(selected_movement_system.upgradedPieceName))
		{
			CheckUpgrade();
		}
		else if (CheckAvailability())
		{
			SelectPart();
		}
		else
		{
			CheckPurchase();
		}
	}

	/// <summary>
	/// Shows a confirmation popup with the part id in upper case and its price; BuyPart runs only
	/// when the player confirms.
	/// </summary>
	private void CheckPurchase()
	{
		PopupManager.instance.Show(string.Format(Localization.Get("purchase_confirmation"), currentSelection.id.ToUpper(), currentSelection.price.ToString()), new PopupManager.ButtonAction(BuyPart), Localization.Get("confirm"), null, Localization.Get("cancel"));
	}

	/// <summary>
	/// Charges the price of currentSelection, the part the confirmation popup names.
	/// </summary>
	private void BuyPart()
	{
		// Credits are checked when the player confirms, not when the popup opens.
		if (GameKeys.GetPlayerCredits() >= currentSelection.price)
		{
			// The part is added to the saved inventory before the credits are taken, and
			// SelectPart then equips it at once.
			BattlebotUtils.AddToBotInventory(currentSelection.name, selection);
			GameKeys.SetPlayerCredits(-currentSelection.price, false);
			SelectPart();
			AudioManager.instance.PlaySound(gameObject, null, soundConfirm);
		}
		else
		{
			NotEnoughCredits();
		}
	}

	/// <summary>
	/// Plays the cancel sound and shows a popup whose second button opens the currency offer.
	/// </summary>
	public void NotEnoughCredits()
	{
		AudioManager.instance.PlaySound(gameObject, null, soundCancel);
		PopupManager.instance.Show(Localization.Get("not_enough_credits"), null, Localization.Get("ok"), new PopupManager.ButtonAction(CurrencyOfferUI.instance.Show), "+KPS");
	}
	
	/// <summary>
	/// Commits the chosen part. ViewPart puts it on the bot, and clearing the preview flag keeps a
	/// later LoadFromCache from undoing it. CacheSelection then makes it the new undo point, and
	/// the list rebuilds drop the newly equipped items from the owned lists.
	/// </summary>
	public void SelectPart()
	{
		Debug.Log("Select Part");
		ViewPart();
		// ViewPart may have returned early on a slot mismatch; the rest still runs and re-caches
		// the unchanged build.
		viewingPiece = false;
		CacheSelection();
		RefreshWeaponInventory();
		RefreshEngineInventory();
		UpdatePieceDisplay();
		UpdateBotInformation();
	}

	/// <summary>
	/// Only movement systems and weapons can be removed; every other category leaves the build as
	/// it is but still re-caches and redraws it.
	/// </summary>
	public void RemovePart()
	{
		switch (selection)
		{
			case BattlebotUtils.BotPartType.core:
				break;
			case BattlebotUtils.BotPartType.movement:
				if (selected_core)
				{
					selected_core.DestroyMovementSystem();
					selected_movement_system = null;
				}
				break;
			case BattlebotUtils.BotPartType.active_piece:
				if (selected_core)
				{
					selected_core.DestroyActiveSlotPiece(current_active_slot);
					selected_active_pieces[current_active_slot] = null;
					RefreshWeaponInventory();
				}
				break;
			case BattlebotUtils.BotPartType.passive_piece:
				break;
			case BattlebotUtils.BotPartType.battery:
				break;
			case BattlebotUtils.BotPartType.generator:
				break;
			case BattlebotUtils.BotPartType.armor:
				break;
			default:
				break;
		}
		CacheSelection();

		UpdateBotInformation();
		UpdatePieceDisplay();
	}

	private void UpdatePieceDisplay()
	{
		UpdatePieceDisplay(currentSelection, selection);
	}

	/// <summary>
	/// Fills the part detail panel for one category. All rows are hidden first, then rows are shown
	/// in order, with printableAttributes as the next free row. Bars divide each stat by its
	/// GameConstants maximum. Slot icons, names, the buy/equip/upgrade label and the button states
	/// are set afterwards.
	/// </summary>
	private void UpdatePieceDisplay(BotComponent piece, BattlebotUtils.BotPartType selectionType)
	{
		if (!initialized_battlebot)
		{
			return;
		}
		int printableAttributes = 0;
		// Each case binds currentSelection to the part it shows, and shows that part's weight.
		switch (selectionType)
		{
			case BattlebotUtils.BotPartType.core:
				currentSelection = store_cores[current_inventory_selection].GetComponent<BotComponent>();

				for (int j = 0; j < coreAttributeNames.Length; j++)
				{
					coreAttributeNames[j].enabled = false;
					coreAttributeValues[j].enabled = false;
					coreAttributeBars[j].gameObject.SetActive(false);
				}

				coreAttributeNames[printableAttributes].enabled = true;
				coreAttributeNames[printableAttributes].text = Localization.Get("hp");
				coreAttributeValues[printableAttributes].enabled = true;
				coreAttributeValues[printableAttributes].text = store_cores[current_inventory_selection].health.ToString();
				coreAttributeBars[printableAttributes].gameObject.SetActive(true);
				coreAttributeBars[printableAttributes].value = store_cores[current_inventory_selection].health / GameConstants.maximumBotHP;
				printableAttributes++;
				int slotsAvailable = 0;
				// Counts the non-null entries in the core's activePieceSlots; the bar is scaled
				// against 5, so a core with 3 defined slots shows "3" and a bar of 0.6.
				for (int j = 0; j < store_cores[current_inventory_selection].activePieceSlots.Count; j++)
				{
					if (store_cores[current_inventory_selection].activePieceSlots[j] != null)
					{
						slotsAvailable++;
					}
				}
				coreAttributeNames[printableAttributes].enabled = true;
				coreAttributeNames[printableAttributes].text = Localization.Get("slots");
				coreAttributeValues[printableAttributes].enabled = true;
				coreAttributeValues[printableAttributes].text = slotsAvailable.ToString();
				coreAttributeBars[printableAttributes].gameObject.SetActive(true);
				coreAttributeBars[printableAttributes].value = slotsAvailable / 5f;
				printableAttributes++;
				coreAttributeNames[printableAttributes].enabled = true;
				coreAttributeNames[printableAttributes].text = Localization.Get("weight");
				coreAttributeValues[printableAttributes].enabled = true;
				coreAttributeValues[printableAttributes].text = currentSelection.weight.ToString();
				coreAttributeBars[printableAttributes].gameObject.SetActive(true);
				coreAttributeBars[printableAttributes].value = currentSelection.weight / GameConstants.maximumPieceWeight;
				printableAttributes++;

				// The logo texture is loaded from Resources "TeamLogos/" plus the team id only
				// when the shown texture has a different name, so redrawing the same core does not
				// reload it.
				if (string.IsNullOrEmpty(currentSelection.teamID))
				{
					teamLogo.gameObject.SetActive(false);
				}
				else
				{
					teamLogo.gameObject.SetActive(true);
					if (teamLogo.mainTexture.name != currentSelection.teamID)
					{
						teamLogo.mainTexture = Resources.Load<Texture2D>("TeamLogos/" + currentSelection.teamID);
					}
				}
				break;
			case BattlebotUtils.BotPartType.movement:
				for (int j = 0; j < coreAttributeNames.Length; j++)
				{
					coreAttributeNames[j].enabled = false;
					coreAttributeValues[j].enabled = false;
					coreAttributeBars[j].gameObject.SetActive(false);
				}

				currentSelection = store_movement_systems[current_inventory_selection].GetComponent<BotComponent>();
				coreAttributeNames[printableAttributes].enabled = true;
				coreAttributeNames[printableAttributes].text = Localization.Get("speed");
				coreAttributeValues[printableAttributes].enabled = true;
				coreAttributeValues[printableAttributes].text = store_movement_systems[current_inventory_selection].topSpeed.ToString();
				coreAttributeBars[printableAttributes].gameObject.SetActive(true);
				coreAttributeBars[printableAttributes].value = store_movement_systems[current_inventory_selection].topSpeed / GameConstants.maximumBotSpeed;
				printableAttributes++;
				coreAttributeNames[printableAttributes].enabled = true;
				coreAttributeNames[printableAttributes].text = Localization.Get("load");
				coreAttributeValues[printableAttributes].enabled = true;
				coreAttributeValues[printableAttributes].text = store_movement_systems[current_inventory_selection].weightCapacity.ToString();
				coreAttributeBars[printableAttributes].gameObject.SetActive(true);
				// Load capacity is scaled against twice the maximum piece weight; with a maximum
				// of 200, a capacity of 300 fills 0.75 of the bar.
				coreAttributeBars[printableAttributes].value = store_movement_systems[current_inventory_selection].weightCapacity / (GameConstants.maximumPieceWeight * 2);
				printableAttributes++;
				break;
			case BattlebotUtils.BotPartType.active_piece:
				weaponAttributeNames[0].cachedTransform.parent.gameObject.SetActive(true);
				for (int j = 0; j < weaponAttributeNames.Length; j++)
				{
					weaponAttributeNames[j].enabled = false;
					weaponAttributeValues[j].enabled = false;
					weaponAttributeBars[j].gameObject.SetActive(false);
				}

				currentSelection = inventory_active_pieces[current_inventory_selection].GetComponent<BotComponent>();

				// Weapon damage adds impact damage, continuous damage times the hits per interval
				// (continuousDamage / interval) and explosion damage. Impact 10, continuous 3 at
				// interval 1 and explosion 5 give 18. UpdateBotInformation and UpdateShopDisplay
				// use the same formula.
				float damage = 0;
				damage += inventory_active_pieces[current_inventory_selection].impactDamage;
				if (inventory_active_pieces[current_inventory_selection].continuousDamage != 0)
				{
					damage += inventory_active_pieces[current_inventory_selection].continuousDamage * (1 / inventory_active_pieces[current_inventory_selection].continuousDamageInterval);
				}
				damage += inventory_active_pieces[current_inventory_selection].explosionDamage;

				weaponAttributeNames[printableAttributes].enabled = true;
				weaponAttributeNames[printableAttributes].text = Localization.Get("damage");
				weaponAttributeValues[printableAttributes].enabled = true;
				weaponAttributeValues[printableAttributes].text = damage.ToString();
				weaponAttributeBars[printableAttributes].gameObject.SetActive(true);
				weaponAttributeBars[printableAttributes].value = damage / GameConstants.maximumWeaponDamage;
				printableAttributes++;
				// The impulse row appears only for pieces with impulse, and its text is in
				// thousands: a force of 2500 shows as "2.5".
				if (inventory_active_pieces[current_inventory_selection].impulseForce != 0)
				{
					weaponAttributeNames[printableAttributes].enabled = true;
					weaponAttributeNames[printableAttributes].text = Localization.Get("impulse");
					weaponAttributeValues[printableAttributes].enabled = true;
					weaponAttributeValues[printableAttributes].text = (inventory_active_pieces[current_inventory_selection].impulseForce / 1000f).ToString();
					weaponAttributeBars[printableAttributes].gameObject.SetActive(true);
					weaponAttributeBars[printableAttributes].value = inventory_active_pieces[current_inventory_selection].impulseForce / GameConstants.maximumWeaponImpulse;
					printableAttributes++;
				}
				if (inventory_active_pieces[current_inventory_selection].totalProjectiles > 0)
				{
					weaponAttributeNames[printableAttributes].enabled = true;
					weaponAttributeNames[printableAttributes].text = Localization.Get("projectiles");
					weaponAttributeValues[printableAttributes].enabled = true;
					weaponAttributeValues[printableAttributes].text = inventory_active_pieces[current_inventory_selection].totalProjectiles.ToString();
					weaponAttributeBars[printableAttributes].gameObject.SetActive(true);
					// The count is cast to float, so the integer division does not truncate to
					// 0 or 1.
					weaponAttributeBars[printableAttributes].value = (float)inventory_active_pieces[current_inventory_selection].totalProjectiles / GameConstants.maximumWeaponProjectiles;
					printableAttributes++;
				}
				// Weight takes whatever row is left. If the damage, impulse and projectile rows
				// use up every row, weight is not shown.
				if (printableAttributes < weaponAttributeNames.Length)
				{
					weaponAttributeNames[printableAttributes].enabled = true;
					weaponAttributeNames[printableAttributes].text = Localization.Get("weight");
					weaponAttributeValues[printableAttributes].enabled = true;
					weaponAttributeValues[printableAttributes].text = currentSelection.weight.ToString();
					weaponAttributeBars[printableAttributes].gameObject.SetActive(true);
					weaponAttributeBars[printableAttributes].value = currentSelection.weight / GameConstants.maximumPieceWeight;
					printableAttributes++;
				}

				// MakePixelPerfect resizes the sprite to its native size, so the previous scale is
				// saved and put back to keep the icon's layout size.
				Vector3 scale = spriteWeaponIcon.cachedTransform.localScale;
				spriteWeaponIcon.spriteName = inventory_active_pieces[current_inventory_selection].iconID;
				spriteWeaponIcon.MakePixelPerfect();
				spriteWeaponIcon.cachedTransform.localScale = scale;
				break;
			case BattlebotUtils.BotPartType.passive_piece:
				currentSelection = inventory_passive_pieces[current_inventory_selection].GetComponent<BotComponent>();
				break;
			case BattlebotUtils.BotPartType.battery:
				engineAttributeNames[0].cachedTransform.parent.gameObject.SetActive(true);
				for (int j = 0; j < engineAttributeNames.Length; j++)
				{
					engineAttributeNames[j].enabled = false;
					engineAttributeValues[j].enabled = false;
					engineAttributeBars[j].gameObject.SetActive(false);
				}
				currentSelection = inventory_batteries[current_inventory_selection].GetComponent<BotComponent>();

				engineAttributeNames[printableAttributes].enabled = true;
				engineAttributeNames[printableAttributes].text = Localization.Get("energy");
				engineAttributeValues[printableAttributes].enabled = true;
				engineAttributeValues[printableAttributes].text = inventory_batteries[current_inventory_selection].capacity.ToString();
				engineAttributeBars[printableAttributes].gameObject.SetActive(true);
				engineAttributeBars[printableAttributes].value = inventory_batteries[current_inventory_selection].capacity / GameConstants.maximumBotBattery;
				printableAttributes++;

				engineAttributeNames[printableAttributes].enabled = true;
				engineAttributeNames[printableAttributes].text = Localization.Get("weight");
				engineAttributeValues[printableAttributes].enabled = true;
				engineAttributeValues[printableAttributes].text = currentSelection.weight.ToString();
				engineAttributeBars[printableAttributes].gameObject.SetActive(true);
				engineAttributeBars[printableAttributes].value = currentSelection.weight / GameConstants.maximumPieceWeight;
				printableAttributes++;

				Vector3 batteryScale = spriteEngineIcon.cachedTransform.localScale;
				spriteEngineIcon.spriteName = inventory_batteries[current_inventory_selection].iconID;
				spriteEngineIcon.MakePixelPerfect();
				spriteEngineIcon.cachedTransform.localScale = batteryScale;
				break;
			case BattlebotUtils.BotPartType.generator:
				engineAttributeNames[0].cachedTransform.parent.gameObject.SetActive(true);
				for (int j = 0; j < engineAttributeNames.Length; j++)
				{
					engineAttributeNames[j].enabled = false;
					engineAttributeValues[j].enabled = false;
					engineAttributeBars[j].gameObject.SetActive(false);
				}

				currentSelection = inventory_generators[current_inventory_selection].GetComponent<BotComponent>();

				engineAttributeNames[printableAttributes].enabled = true;
				engineAttributeNames[printableAttributes].text = Localization.Get("generation");
				engineAttributeValues[printableAttributes].enabled = true;
				engineAttributeValues[printableAttributes].text = inventory_generators[current_inventory_selection].generationFactor.ToString();
				engineAttributeBars[printableAttributes].gameObject.SetActive(true);
				engineAttributeBars[printableAttributes].value = inventory_generators[current_inventory_selection].generationFactor / GameConstants.maximumBotGenerator;
				printableAttributes++;

				engineAttributeNames[printableAttributes].enabled = true;
				engineAttributeNames[printableAttributes].text = Localization.Get("weight");
				engineAttributeValues[printableAttributes].enabled = true;
				engineAttributeValues[printableAttributes].text = currentSelection.weight.ToString();
				engineAttributeBars[printableAttributes].gameObject.SetActive(true);
				engineAttributeBars[printableAttributes].value = currentSelection.weight / GameConstants.maximumPieceWeight;
				printableAttributes++;

				Vector3 generatorScale = spriteEngineIcon.cachedTransform.localScale;
				spriteEngineIcon.spriteName = inventory_generators[current_inventory_selection].iconID;
				spriteEngineIcon.MakePixelPerfect();
				spriteEngineIcon.cachedTransform.localScale = generatorScale;
				break;
			case BattlebotUtils.BotPartType.armor:
				break;
			default:
				break;
		}

		// The slot icons mirror selected_active_pieces, indexed by slot, so there must be no more
		// icons than slots.
		for (int i = 0; i < slotIcons.Length; i++)
		{
			if (selected_active_pieces[i] != null)
			{
				slotIcons[i].enabled = true;
				slotIcons[i].spriteName = selected_active_pieces[i].iconID;
				slotIcons[i].MakePixelPerfect();
			}
			else
			{
				slotIcons[i].enabled = false;
			}
		}

		labelPieceName.text = currentSelection.id.ToUpper();
		labelWeaponName.text = labelPieceName.text;
		labelEngineName.text = labelPieceName.text;

		// && binds tighter than ||. The label reads "selected" for the committed core or movement
		// system with no upgrade path; for the movement system the check reads the equipped one's
		// upgradedPieceName.
		if (selection == BattlebotUtils.BotPartType.core && currentSelection.name == cached_bot_information.Core && string.IsNullOrEmpty(currentSelection.upgradedPieceName)
			|| selection == BattlebotUtils.BotPartType.movement && currentSelection.name == cached_bot_information.MovementSystem && string.IsNullOrEmpty(selected_movement_system.upgradedPieceName))
		{
			labelButtonBuyEquip.text = Localization.Get("selected");
		}
		else
		{
			int inInventory = BattlebotUtils.CheckInBotInventory(currentSelection.name, selection, cached_bot_information);
			if (inInventory > 0)
			{
				if (selection == BattlebotUtils.BotPartType.core && currentSelection.name == cached_bot_information.Core && !string.IsNullOrEmpty(currentSelection.upgradedPieceName))
				{
					labelButtonBuyEquip.text = Localization.Get("upgrade");
				}
				else
					if (selection == BattlebotUtils.BotPartType.movement && currentSelection.name == cached_bot_information.MovementSystem && !string.IsNullOrEmpty(selected_movement_system.upgradedPieceName))
					{
						labelButtonBuyEquip.text = Localization.Get("upgrade");
					}
					else
					{
						labelButtonBuyEquip.text = Localization.Get("equip");
					}
			}
			else
			{
				if (selection == BattlebotUtils.BotPartType.core && currentSelection.name == cached_bot_information.Core && !string.IsNullOrEmpty(currentSelection.upgradedPieceName))
				{
					labelButtonBuyEquip.text = Localization.Get("upgrade");
				}
				else
					if (selection == BattlebotUtils.BotPartType.movement && currentSelection.name == cached_bot_information.MovementSystem && !string.IsNullOrEmpty(selected_movement_system.upgradedPieceName))
					{
						labelButtonBuyEquip.text = Localization.Get("upgrade");
					}
					else
					{
						labelButtonBuyEquip.text = Localization.Get("buy");
					}
			}
		}

		// The same constraints are applied to the part's own rigidbody, and its GameObject is
		// activated, as SetSelectionType also does.
		Rigidbody rig = currentSelection.rigidbody;
		if (rig)
		{
			rig.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		}
		currentSelection.gameObject.SetActive(true);

		// The upgrade button shows only when the part names an upgraded version.
		if (string.IsNullOrEmpty(currentSelection.upgradedPieceName))
		{
			buttonUpgrade.SetActive(false);
		}
		else
		{
			buttonUpgrade.SetActive(true);
		}

		// Owned parts can be sold, so the sell buttons are shown here and UpdateShopDisplay hides
		// them again; the shop buy buttons are hidden while an owned part is shown.
		buttonSell.SetActive(true);
		buttonSellEngine.SetActive(true);

		buttonBuyShopEngine.SetActive(false);
		buttonBuyShopWeapons.SetActive(false);
	}

	/// <summary>
	/// Computes whole-bot stats from the equipped parts. Weight is the core's weightTotal and HP
	/// its health. Speed is topSpeed times the core's speedFactor, multiplied again by
	/// overweightSpeedValue when weight exceeds capacity: weight 120 on capacity 100 gives ratio
	/// 1.2, so speed 10 with factor 1 and overweight value 0.5 becomes 5.
	/// </summary>
	public void UpdateBotInformation()
	{
		if (!initialized_battlebot)
		{
			return;
		}
		float weight = 0, damage = 0, speed = 0, batteryLevel = 0, generation = 0, hp = 0, armor = 0;
		weight = selected_core.weightTotal;
		hp = selected_core.health;

		// Without a movement system the ratio and the speed stay 0, so the weight bar shows empty.
		float weightRatio = selected_movement_system != null ? weight / selected_movement_system.weightCapacity : 0;
		if (selected_movement_system != null)
		{
			speed = selected_movement_system.topSpeed * selected_core.speedFactor;
			if (weightRatio > 1)
			{
				speed *= selected_movement_system.overweightSpeedValue;
			}
		}
		if (selected_battery != null)
		{
			batteryLevel = selected_battery.capacity;
		}
		if (selected_generator != null)
		{
			generation = selected_generator.generationFactor;
		}
		// Damage sums the same impact, continuous and explosion formula over every filled slot.
		for (int i = 0; i < selected_active_pieces.Length; i++)
		{
			if (selected_active_pieces[i] != null)
			{
				damage += selected_active_pieces[i].impactDamage;
				if (selected_active_pieces[i].continuousDamage != 0)
				{
					damage += selected_active_pieces[i].continuousDamage * (1 / selected_active_pieces[i].continuousDamageInterval);
				}
				damage += selected_active_pieces[i].explosionDamage;
			}
		}
		botAttributeValues[(int)BattlebotUtils.BotInformationType.health].text = hp.ToString();
		botAttributeBars[(int)BattlebotUtils.BotInformationType.health].value = hp / GameConstants.maximumBotHP;
		// The second set copies the first and is coloured against the previous values: green when
		// higher, red when lower and white when equal.
		botAttributeBars2[(int)BattlebotUtils.BotInformationType.health].value = botAttributeBars[(int)BattlebotUtils.BotInformationType.health].value;
		botAttributeValues2[(int)BattlebotUtils.BotInformationType.health].text = botAttributeValues[(int)BattlebotUtils.BotInformationType.health].text;
		// Skipped while the previous value is 0, which covers the first draw, so the label keeps
		// its current colour.
		if (cached_hp != 0)
		{
			if (cached_hp < hp)
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.health].color = Color.green;
			}
			else if (cached_hp > hp)
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.health].color = Color.red;
			}
			else
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.health].color = Color.white;
			}
		}
		botAttributeValues[(int)BattlebotUtils.BotInformationType.damage].text = damage.ToString();
		botAttributeBars[(int)BattlebotUtils.BotInformationType.damage].value = damage / GameConstants.maximumBotDamage;
		botAttributeBars2[(int)BattlebotUtils.BotInformationType.damage].value = botAttributeBars[(int)BattlebotUtils.BotInformationType.damage].value;
		botAttributeValues2[(int)BattlebotUtils.BotInformationType.damage].text = botAttributeValues[(int)BattlebotUtils.BotInformationType.damage].text;
		if (cached_damage != 0)
		{
			if (cached_damage < damage)
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.damage].color = Color.green;
			}
			else if (cached_damage > damage)
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.damage].color = Color.red;
			}
			else
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.damage].color = Color.white;
			}
		}
		botAttributeValues[(int)BattlebotUtils.BotInformationType.speed].text = speed.ToString();
		botAttributeBars[(int)BattlebotUtils.BotInformationType.speed].value = speed / GameConstants.maximumBotSpeed;
		botAttributeBars2[(int)BattlebotUtils.BotInformationType.speed].value = botAttributeBars[(int)BattlebotUtils.BotInformationType.speed].value;
		botAttributeValues2[(int)BattlebotUtils.BotInformationType.speed].text = botAttributeValues[(int)BattlebotUtils.BotInformationType.speed].text;
		if (cached_speed != 0)
		{
			if (cached_speed < speed)
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.speed].color = Color.green;
			}
			else if (cached_speed > speed)
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.speed].color = Color.red;
			}
			else
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.speed].color = Color.white;
			}
		}
		botAttributeValues[(int)BattlebotUtils.BotInformationType.battery].text = batteryLevel.ToString();
		botAttributeBars[(int)BattlebotUtils.BotInformationType.battery].value = batteryLevel / GameConstants.maximumBotBattery;
		botAttributeBars2[(int)BattlebotUtils.BotInformationType.battery].value = botAttributeBars[(int)BattlebotUtils.BotInformationType.battery].value;
		botAttributeValues2[(int)BattlebotUtils.BotInformationType.battery].text = botAttributeValues[(int)BattlebotUtils.BotInformationType.battery].text;
		if (cached_battery != 0)
		{
			if (cached_battery < batteryLevel)
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.battery].color = Color.green;
			}
			else if (cached_battery > batteryLevel)
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.battery].color = Color.red;
			}
			else
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.battery].color = Color.white;
			}
		}
		botAttributeValues[(int)BattlebotUtils.BotInformationType.generator].text = generation.ToString();
		botAttributeBars[(int)BattlebotUtils.BotInformationType.generator].value = generation / GameConstants.maximumBotGenerator;
		botAttributeBars2[(int)BattlebotUtils.BotInformationType.generator].value = botAttributeBars[(int)BattlebotUtils.BotInformationType.generator].value;
		botAttributeValues2[(int)BattlebotUtils.BotInformationType.generator].text = botAttributeValues[(int)BattlebotUtils.BotInformationType.generator].text;
		if (cached_generator != 0)
		{
			if (cached_generator < generation)
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.generator].color = Color.green;
			}
			else if (cached_generator > generation)
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.generator].color = Color.red;
			}
			else
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.generator].color = Color.white;
			}
		}
		// Over capacity, the weight bar uses the invalid colour and is clamped to full; a ratio of
		// 1.2 shows as a full bar in that colour.
		if (weightRatio > 1)
		{
			botAttributeBars[(int)BattlebotUtils.BotInformationType.weight].foregroundWidget.color = invalidStatusColor;
		}
		else
		{
			botAttributeBars[(int)BattlebotUtils.BotInformationType.weight].foregroundWidget.color = defaultStatusColor;
		}
		botAttributeBars[(int)BattlebotUtils.BotInformationType.weight].value = Mathf.Clamp01(weightRatio);
		botAttributeBars2[(int)BattlebotUtils.BotInformationType.weight].value = botAttributeBars[(int)BattlebotUtils.BotInformationType.weight].value;
		botAttributeBars2[(int)BattlebotUtils.BotInformationType.weight].foregroundWidget.color = botAttributeBars[(int)BattlebotUtils.BotInformationType.weight].foregroundWidget.color;
		// For weight the colours are reversed: a lighter build shows green and a heavier one red.
		if (cached_weight != 0)
		{
			if (cached_weight > weight)
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.weight].color = Color.green;
			}
			else if (cached_weight < weight)
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.weight].color = Color.red;
			}
			else
			{
				botAttributeValues2[(int)BattlebotUtils.BotInformationType.weight].color = Color.white;
			}
		}
		botAttributeValues[(int)BattlebotUtils.BotInformationType.weight].text = weight.ToString();
		botAttributeValues2[(int)BattlebotUtils.BotInformationType.weight].text = botAttributeValues[(int)BattlebotUtils.BotInformationType.weight].text;

		// When a tournament manager exists, it is given the bot's total weight and damage.
		if (TournmentManager.instance)
		{
			TournmentManager.instance.currentPlayerBotWeight = selected_core.weightTotal;
			TournmentManager.instance.currentPlayerBotDamage = damage;
		}

		// These become the baseline that the next call compares against.
		cached_hp = hp;
		cached_damage = damage;
		cached_weight = weight;
		cached_battery = batteryLevel;
		cached_generator = generation;
		cached_speed = speed;
		cached_armor = armor;
		UpdateSlotSymbols();
	}

	/// <summary>
	/// Reverts any preview, then steps the index with wraparound and only redraws the stats; with a
	/// length of 4, index 3 goes to 0. No preview is put on the bot.
	/// </summary>
	public void OnStoreNext()
	{
		if (viewingPiece)
		{
			LoadFromCache();
		}
		current_inventory_selection++;
		if (current_inventory_selection >= current_inventory_selection_length)
		{
			current_inventory_selection = 0;
		}
		UpdatePieceDisplay();
	}

	public void OnStoreBack()
	{
		if (viewingPiece)
		{
			LoadFromCache();
		}
		current_inventory_selection--;
		if (current_inventory_selection < 0)
		{
			current_inventory_selection = current_inventory_selection_length - 1;
		}
		UpdatePieceDisplay();
	}

	/// <summary>
	/// Remembers whether a preview was active, reverts it, moves to the next slot and previews the
	/// same selection in the new slot, so the preview follows the slot change.
	/// </summary>
	public void OnSlotNext()
	{
		bool previewing = viewingPiece;
		if (viewingPiece)
		{
			LoadFromCache();
		}

		if (selection == BattlebotUtils.BotPartType.active_piece)
		{
			OnActiveSlotNext();
		}
		else if (selection == BattlebotUtils.BotPartType.passive_piece)
		{
			OnPassiveSlotNext();
		}

		if (previewing)
		{
			ViewPart();
		}
	}

	/// <summary>
	/// Unlike OnSlotNext, this leaves any active preview in place.
	/// </summary>
	public void OnSlotBack()
	{
		if (selection == BattlebotUtils.BotPartType.active_piece)
		{
			OnActiveSlotBack();
		}
		else if (selection == BattlebotUtils.BotPartType.passive_piece)
		{
			OnPassiveSlotBack();
		}
	}

	/// <summary>
	/// Moves to the next slot, wrapping at the slot count, and skips slots the core does not
	/// define. The core's activePieceSlots must be at least as long as selected_active_pieces and
	/// define at least one slot.
	/// </summary>
	public void OnActiveSlotNext()
	{
		current_active_slot++;
		if (current_active_slot >= selected_active_pieces.Length)
		{
			current_active_slot = 0;
		}
		while (selected_core.activePieceSlots[current_active_slot] == null)
		{
			current_active_slot++;
			if (current_active_slot >= selected_active_pieces.Length)
			{
				current_active_slot = 0;
			}
		}
		OnSelectActiveSlot(current_active_slot);
	}

	public void OnActiveSlotBack()
	{
		current_active_slot--;
		if (current_active_slot < 0)
		{
			current_active_slot = selected_active_pieces.Length - 1;
		}
		while (selected_core.activePieceSlots[current_active_slot] == null)
		{
			current_active_slot--;
			if (current_active_slot < 0)
			{
				current_active_slot = selected_active_pieces.Length - 1;
			}
		}
		OnSelectActiveSlot(current_active_slot);
	}

	/// <summary>
	/// Buys the slot in current_active_slot, which OnClickActiveSlot sets before showing the offer.
	/// The unlock is recorded in GameKeys under the core id, and credits are taken only when the
	/// player has enough.
	/// </summary>
	private void OnBuySlot()
	{
		if (GameKeys.GetPlayerCredits() >= GameConstants.slotPrice)
		{
			GameKeys.SetCoreAvailableSlot(selected_core.id, current_active_slot);
			GameKeys.SetPlayerCredits(-GameConstants.slotPrice, false);
			UpdateSlotSymbols();
		}
		else
		{
			NotEnoughCredits();
		}
	}

	/// <summary>
	/// Stops the auto-rotation and tweens the display from its current Euler angles to the slot's Y
	/// angle, so the slot turns toward the camera.
	/// </summary>
	private void RotateToSlot(int index)
	{
		displayBotPosition.GetComponent<AutoRotate>().enabled = false;
		TweenRotation tween = displayBotPosition.GetComponent<TweenRotation>();
		tween.from = displayBotPosition.eulerAngles;
		tween.to = new Vector3(0, m_slotAngles[index], 0);
		tween.ResetToBeginning();
		tween.PlayForward();
	}

	private void AutoRotate()
	{
		displayBotPosition.GetComponent<AutoRotate>().enabled = true;
	}

	/// <summary>
	/// Clicking a slot the core has not made available offers to buy it. Otherwise this switches to
	/// the weapon category and moves navigation focus. When the slot holds a weapon, focus goes to
	/// the last active widget with that prefab name; when it is empty, focus goes to the first
	/// active widget.
	/// </summary>
	public void OnClickActiveSlot(int index)
	{
		if (selected_core != null && !selected_core.CheckSlotAvailable(index))
		{
			PopupManager.instance.Show(string.Format(Localization.Get("activate_slot"), GameConstants.slotPrice), new PopupManager.ButtonAction(OnBuySlot), Localization.Get("activate"), null, Localization.Get("cancel"));
			// Set after the popup is shown, so OnBuySlot finds it when the player confirms.
			current_active_slot = index;
			return;
		}

		if (selection != BattlebotUtils.BotPartType.active_piece)
		{
			current_active_slot = index;
			SetSelectionType((int)BattlebotUtils.BotPartType.active_piece);
		}

		for (int i = 0; i < weaponWidgets.Count; i++)
		{
			if (weaponWidgets[i].gameObject.activeSelf)
			{
				if (selected_active_pieces[current_active_slot] != null)
				{
					if (weaponWidgets[i].prefabName.Equals(selected_active_pieces[current_active_slot].name))
					{
						UINavigationHelper.instance.SelectObject(weaponWidgets[i].gameObject);
					}
				}
				else
				{
					UINavigationHelper.instance.SelectObject(weaponWidgets[i].gameObject);
					break;
				}
			}
		}
		OnSelectActiveSlot(index);
	}

	/// <summary>
	/// Makes a slot current. It turns the bot to the slot and points current_inventory_selection at
	/// the equipped weapon, so its stats show. It then rebuilds the weapon list for the slot's
	/// positions and hides the weapon stats panel when the slot is empty.
	/// </summary>
	public void OnSelectActiveSlot(int index)
	{
		if (selection != BattlebotUtils.BotPartType.active_piece)
		{
			SetSelectionType((int)BattlebotUtils.BotPartType.active_piece);
		}

		current_active_slot = index;

		RotateToSlot(index);
		UpdateSlotSymbols();
		if (selected_active_pieces[current_active_slot] != null)
		{
			for (int i = 0; i < inventory_active_pieces.Count; i++)
			{
				if (selected_active_pieces[current_active_slot].name == inventory_active_pieces[i].name)
				{
					current_inventory_selection = i;
					UpdatePieceDisplay();
					break;
				}
			}
		}
		RefreshWeaponInventory();
		ShowWeaponList();
		if (selected_active_pieces[index] == null)
		{
			weaponAttributeNames[0].cachedTransform.parent.gameObject.SetActive(false);
		}
		else
		{
			weaponAttributeNames[0].cachedTransform.parent.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Passive slots only wrap; they are not checked against the core.
	/// </summary>
	public void OnPassiveSlotNext()
	{
		current_passive_slot++;
		if (current_passive_slot >= selected_passive_pieces.Length)
		{
			current_passive_slot = 0;
		}
	}

	public void OnPassiveSlotBack()
	{
		current_passive_slot--;
		if (current_passive_slot < 0)
		{
			current_passive_slot = selected_passive_pieces.Length - 1;
		}
	}

	/// <summary>
	/// Switches the category. Choosing the current category again only returns from the engines
	/// panel to the garage panel. Otherwise it reverts any preview, resets the index and the
	/// display rotation, and sets the panel, cameras, list length and currentSelection for the new
	/// category.
	/// </summary>
	public void SetSelectionType(int type)
	{
		if (((BattlebotUtils.BotPartType)type) == selection)
		{
			if (current_panel == (int)UIPanelType.engines)
			{
				BackgroundManager.instance.SelectBackground(1);
				SetPanel((int)UIPanelType.garage);
				ShowCategoryButtons(true);
			}
			return;
		}
		if (viewingPiece)
		{
			LoadFromCache();
		}
		selection = (BattlebotUtils.BotPartType)type;
		groupSlotButtons.SetActive(false);
		current_inventory_selection = 0;
		TurnTopViewDisplay(false);
		TurnPreviewDisplay(false);

		AutoRotate autoRotate = displayBotPosition.GetComponent<AutoRotate>();
		autoRotate.enabled = true;
		// Resets the display to 160 degrees about Y before each category's own rotation setup.
		displayBotPosition.eulerAngles = new Vector3(0, 160 ,0);

		switch (selection)
		{
			case BattlebotUtils.BotPartType.core:
				if (selected_core != null)
				{
					// Starts browsing at the equipped core, found by id, rather than at store
					// index 0.
					for (int i = 0; i < store_cores.Count; i++)
					{
						if (store_cores[i].id == selected_core.id)
						{
							current_inventory_selection = i;
							break;
						}
					}
				}
				// Panel, background and camera changes happen only after initialization, because
				// LoadBattlebot calls this method many times while replaying a build.
				if (initialized_battlebot)
				{
					SetPanel((int)UIPanelType.garage);
					current_inventory_selection_length = store_cores.Count;
					ShowCategoryButtons(true);
					BackgroundManager.instance.SelectBackground(1);
					TurnDisplay(true);
				}
				groupSlotButtons.SetActive(true);
				currentSelection = store_cores[current_inventory_selection].GetComponent<BotComponent>();
				ShowCategoryButtons(true);
				AutoRotate();

				break;
			case BattlebotUtils.BotPartType.movement:
				if (selected_movement_system != null)
				{
					for (int i = 0; i < store_movement_systems.Count; i++)
					{
						if (store_movement_systems[i].name == selected_movement_system.name)
						{
							current_inventory_selection = i;
							break;
						}
					}
				}
				if (initialized_battlebot)
				{
					BackgroundManager.instance.SelectBackground(1);
					SetPanel((int)UIPanelType.garage);
					ShowCategoryButtons(true);
					TurnDisplay(true);
				}
				current_inventory_selection_length = store_movement_systems.Count;
				currentSelection = store_movement_systems[current_inventory_selection].GetComponent<BotComponent>();
				AutoRotate();
				break;
			case BattlebotUtils.BotPartType.active_piece:
				if (initialized_battlebot)
				{
					BackgroundManager.instance.SelectBackground(4);
					SetPanel((int)UIPanelType.weapons);
					ShowWeaponList();
					TurnDisplay(false);
					TurnTopViewDisplay(true);
					TurnPreviewDisplay(true);
				}
				// Weapons browse the owned list, and currentSelection is replaced only when at
				// least one weapon is owned.
				current_inventory_selection_length = inventory_active_pieces.Count;
				groupSlotButtons.SetActive(true);
				UpdateSlotSymbols();
				if (inventory_active_pieces.Count > 0)
				{
					currentSelection = inventory_active_pieces[current_inventory_selection].GetComponent<BotComponent>();
				}
				RefreshWeaponInventory();
				RotateToSlot(current_active_slot);
				break;
			case BattlebotUtils.BotPartType.passive_piece:
				break;
			case BattlebotUtils.BotPartType.battery:
				if (initialized_battlebot)
				{
					BackgroundManager.instance.SelectBackground(1);
					SetPanel((int)UIPanelType.engines);
					ShowEngineList();
				}
				current_inventory_selection_length = inventory_batteries.Count;
				// Both engine categories set the rotation to zero and then re-enable auto-rotation
				// through AutoRotate, so the net effect is auto-rotation starting from zero.
				autoRotate.enabled = false;
				displayBotPosition.eulerAngles = Vector3.zero;
				groupSlotButtons.SetActive(true);
				RefreshEngineInventory();
				AutoRotate();
				break;
			case BattlebotUtils.BotPartType.generator:
				if (initialized_battlebot)
				{
					BackgroundManager.instance.SelectBackground(1);
					SetPanel((int)UIPanelType.engines);
					ShowEngineList();
				}
				current_inventory_selection_length = inventory_generators.Count;
				autoRotate.enabled = false;
				displayBotPosition.eulerAngles = Vector3.zero;
				groupSlotButtons.SetActive(true);
				RefreshEngineInventory();
				AutoRotate();
				break;
			case BattlebotUtils.BotPartType.armor:
				autoRotate.enabled = false;
				break;
			default:
				break;
		}
		// For categories that do not set currentSelection, such as passive pieces and armor, the
		// part from the previous category is used here.
		Rigidbody rig = currentSelection.rigidbody;
		if (rig)
		{
			rig.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationZ;
		}
		currentSelection.gameObject.SetActive(true);
		UpdatePieceDisplay();
	}

	private void ShowInformation()
	{
		if (PopupManager.instance)
		{
			PopupManager.instance.Show(Localization.Get(currentSelection.descriptionID), null, Localization.Get("ok"), null, string.Empty);
		}
	}

	public void ChangeName()
	{
		TextboxManager.instance.Open(Localization.Get("enter_name"), new TextboxManager.ConfirmText(ConfirmName));
	}

	/// <summary>
	/// Updates every name label and the snapshot, then saves without closing; SaveChanges reads the
	/// name from the first label.
	/// </summary>
	private void ConfirmName(string newName)
	{
		for (int i = 0; i < labelBotName.Length; i++)
		{
			labelBotName[i].text = newName;
		}
		cached_bot_information.Name = newName;
		SaveChanges(false);
	}

	/// <summary>
	/// Shows the upgrade price popup for currentSelection; UpgradePiece runs only when the player
	/// confirms.
	/// </summary>
	public void CheckUpgrade()
	{
		Debug.Log("CheckUpgrade");
		PopupManager.instance.Show(string.Format(Localization.Get("upgrade_confirmation"), currentSelection.id.ToUpper(), currentSelection.upgradePrice), new PopupManager.ButtonAction(UpgradePiece), Localization.Get("upgrade"), null, Localization.Get("cancel"));
	}

	public void UpgradePiece()
	{
		UpgradePiece(currentSelection, selection);
	}

	/// <summary>
	/// Replaces a part with the one named by its upgradedPieceName. The upgraded prefab is loaded
	/// from Resources and takes the list entry of the old part, the equipped build is updated, the
	/// inventory name is swapped and the upgrade price is charged. A part without an
	/// upgradedPieceName is ignored.
	/// </summary>
	public void UpgradePiece(BotComponent piece, BattlebotUtils.BotPartType type)
	{
		// In LiteMode, parts of level 1 or higher cannot be upgraded and a notice is shown.
		if (GameConstants.LiteMode && piece.level >= 1)
		{
			PopupManager.instance.Show(Localization.Get("trial_upgrade"), null, Localization.Get("ok"), null, string.Empty);
			return;
		}
		if (!string.IsNullOrEmpty(piece.upgradedPieceName))
		{
			// selection is temporarily set to the upgraded part's type so that SelectPart and the
			// display code act on the right list; it is restored after the upgrade.
			BattlebotUtils.BotPartType cached = selection;
			selection = type;
			if (GameKeys.GetPlayerCredits() >= piece.upgradePrice)
			{
				int replacedPieceIndex = 0;
				switch (type)
				{
					case BattlebotUtils.BotPartType.core:
						if (selected_core != null)
						{
							Destroy(selected_core.gameObject);
						}
						// The displayed core is destroyed first, so SelectPart builds the new core
						// on display.
						BotCore newCore = ((GameObject)Resources.Load(GameConstants.PATH_CORE + piece.upgradedPieceName)).GetComponent<BotCore>();
						for (int i = 0; i < store_cores.Count; i++)
						{
							// The upgraded core shares the old core's id, so it takes that store
							// slot; if the match is at index 2, index 2 is then selected and
							// equipped.
							if (store_cores[i].id == newCore.id)
							{
								store_cores[i] = newCore;
								replacedPieceIndex = i;
								break;
							}
						}
						cached_bot_information.Core = newCore.name;
						current_inventory_selection = replacedPieceIndex;
						SelectPart();
						// The skin thresholds match LoadBattlebot but use exact levels: "Mouz"
						// unlocks skin 1 at level 1 and skin 2 at level 2, other cores at levels 2
						// and 3. The check uses the old part's id.
						if (piece.id == "Mouz")
						{
							if (newCore.level == 1)
							{
								RewardManager.instance.UnlockSkin(newCore.name, 1);
							}
							else if (newCore.level == 2)
							{
								RewardManager.instance.UnlockSkin(newCore.name, 2);
							}
						}
						else
						{
							if (newCore.level == 2)
							{
								RewardManager.instance.UnlockSkin(newCore.name, 1);
							}
							else if (newCore.level == 3)
							{
								RewardManager.instance.UnlockSkin(newCore.name, 2);
							}
						}
						break;
					case BattlebotUtils.BotPartType.movement:
						BotMovementSystem newMovementSystem = ((GameObject)Resources.Load(GameConstants.PATH_MOVEMENT_SYSTEM + piece.upgradedPieceName)).GetComponent<BotMovementSystem>();
						// The displayed movement system is detached only when the part being
						// upgraded is the equipped one.
						if (selected_movement_system.id == piece.id)
						{
							selected_core.DestroyMovementSystem();
						}
						for (int i = 0; i < store_movement_systems.Count; i++)
						{
							// Matching on both the id and the old name replaces only that
							// variant's entry, even when several levels share an id.
							if (store_movement_systems[i].id == newMovementSystem.id && store_movement_systems[i].name == piece.name)
							{
								store_movement_systems[i] = newMovementSystem;
								replacedPieceIndex = i;
								break;
							}
						}
						cached_bot_information.MovementSystem = newMovementSystem.name;
						current_inventory_selection = replacedPieceIndex;
						SelectPart();
						break;
					case BattlebotUtils.BotPartType.active_piece:
						BotSlotPiece newWeapon = ((GameObject)Resources.Load(GameConstants.PATH_ACTIVE_PIECES + piece.upgradedPieceName)).GetComponent<BotSlotPiece>();
						for (int i = 0; i < inventory_active_pieces.Count; i++)
						{
							if (inventory_active_pieces[i].id == newWeapon.id && inventory_active_pieces[i].name == piece.name)
							{
								inventory_active_pieces[i] = newWeapon;
								replacedPieceIndex = i;
								break;
							}
						}
						// When the current slot holds the old weapon, its piece is destroyed and
						// SelectPart equips the entry at current_inventory_selection.
						if (selected_active_pieces[current_active_slot] != null && selected_active_pieces[current_active_slot].id == piece.id)
						{
							selected_core.DestroyActiveSlotPiece(current_active_slot);
							SelectPart();
						}
						// The upgraded name is also reported to RewardManager as a reward when
						// GameKeys lists it as unlocked for this id.
						if (GameKeys.CheckUnlockedPiece(piece.id, piece.upgradedPieceName))
						{
							RewardManager.instance.UnlockReward(piece.upgradedPieceName, type, false);
						}
						break;
					case BattlebotUtils.BotPartType.passive_piece:
						break;
					case BattlebotUtils.BotPartType.generator:
						BotEnergyGenerator newGenerator = ((GameObject)Resources.Load(GameConstants.PATH_GENERATORS + piece.upgradedPieceName)).GetComponent<BotEnergyGenerator>();
						for (int i = 0; i < inventory_generators.Count; i++)
						{
							if (inventory_generators[i].id == newGenerator.id && inventory_generators[i].name == piece.name)
							{
								inventory_generators[i] = newGenerator;
								replacedPieceIndex = i;
								break;
							}
						}
						// An equipped generator is swapped on the core directly instead of through
						// SelectPart; the battery case below does the same.
						if (selected_generator.id == piece.id)
						{
							selected_generator = newGenerator;
							selected_core.SetGenerator(newGenerator);
						}
						if (GameKeys.CheckUnlockedPiece(piece.id, piece.upgradedPieceName))
						{
							RewardManager.instance.UnlockReward(piece.upgradedPieceName, type, false);
						}
						break;
					case BattlebotUtils.BotPartType.battery:
						BotBattery newBattery = ((GameObject)Resources.Load(GameConstants.PATH_BATTERIES + piece.upgradedPieceName)).GetComponent<BotBattery>();
						for (int i = 0; i < inventory_batteries.Count; i++)
						{
							if (inventory_batteries[i].id == newBattery.id && inventory_batteries[i].name == piece.name)
							{
								inventory_batteries[i] = newBattery;
								replacedPieceIndex = i;
								break;
							}
						}
						if (selected_battery.id == piece.id)
						{
							selected_battery = newBattery;
							selected_core.SetBattery(newBattery);
						}
						if (GameKeys.CheckUnlockedPiece(piece.id, piece.upgradedPieceName))
						{
							RewardManager.instance.UnlockReward(piece.upgradedPieceName, type, false);
						}
						break;
					default:
						break;
				}
				// After the lists change, the saved inventory drops the old name, adds the
				// upgraded one and the upgrade price is charged.
				BattlebotUtils.RemoveFromBotInventory(piece.name, type);
				BattlebotUtils.AddToBotInventory(piece.upgradedPieceName, type);
				GameKeys.SetPlayerCredits(-piece.upgradePrice, false);
			}
			else
			{
				NotEnoughCredits();
			}
			// Restores the original category and redraws both panels, whether or not the upgrade
			// went through.
			selection = cached;
			UpdatePieceDisplay();
			UpdateBotInformation();
		}
	}

	/// <summary>
	/// The popup shows the id with its level and half the price rounded down; a price of 25 shows
	/// 12.
	/// </summary>
	public void SellPart()
	{
		PopupManager.instance.Show(string.Format(Localization.Get("sell_part"), currentSelection.id + "-" + currentSelection.level.ToString(), Mathf.FloorToInt(currentSelection.price / 2)), new PopupManager.ButtonAction(SellSelectedPiece), Localization.Get("confirm"), null, Localization.Get("cancel"));
	}

	private void SellSelectedPiece()
	{
		SellPiece(currentSelection);
	}

	/// <summary>
	/// Only weapons, batteries and generators can be sold, and at least one of each must remain.
	/// Each sale removes the first owned entry with the piece's name, removes it from the saved
	/// inventory and credits half the price rounded down.
	/// </summary>
	private void SellPiece(BotComponent piece)
	{
		if (selection == BattlebotUtils.BotPartType.active_piece)
		{
			// A weapon sitting in the current slot, matched by id, is removed first so the bot
			// does not keep a part that is no longer owned. The build is then saved.
			if (inventory_active_pieces.Count > 1)
			{
				if (selected_active_pieces[current_active_slot] != null && selected_active_pieces[current_active_slot].id == piece.id)
				{
					RemovePart();
				}
				BattlebotUtils.RemoveFromBotInventory(piece.name, selection);
				for (int i = 0; i < inventory_active_pieces.Count; i++)
				{
					if (inventory_active_pieces[i].name.Equals(piece.name))
					{
						inventory_active_pieces.RemoveAt(i);
						break;
					}
				}
				GameKeys.SetPlayerCredits(Mathf.FloorToInt(piece.price / 2), false);
				RefreshWeaponInventory();
				SaveChanges(false);
			}
			else
			{
				PopupManager.instance.Show(Localization.Get("unable_to_sell_all_weapons"), null, Localization.Get("ok"), null, string.Empty);
			}
		}
		else if (selection == BattlebotUtils.BotPartType.battery)
		{
			if (inventory_batteries.Count > 1)
			{
				for (int i = 0; i < inventory_batteries.Count; i++)
				{
					if (inventory_batteries[i].name.Equals(piece.name))
					{
						inventory_batteries.RemoveAt(i);
						BattlebotUtils.RemoveFromBotInventory(piece.name, selection);
						GameKeys.SetPlayerCredits(Mathf.FloorToInt(piece.price / 2), false);
						break;
					}
				}
				// When the equipped battery was sold, another copy with the same name is equipped
				// if one remains; otherwise the first owned battery is. The generator branch below
				// does the same.
				if (selected_battery.name.Equals(piece.name))
				{
					bool keep = false;
					for (int i = 0; i < inventory_batteries.Count; i++)
					{
						if (inventory_batteries[i].name.Equals(selected_battery.name))
						{
							current_inventory_selection = i;
							SelectPart();
							keep = true;
							break;
						}
					}
					if (!keep)
					{
						current_inventory_selection = 0;
						SelectPart();
					}
				}
				RefreshEngineInventory();
			}
			else
			{
				PopupManager.instance.Show(Localization.Get("unable_to_sell_all_batteries"), null, Localization.Get("ok"), null, string.Empty);
			}
		}
		else if (selection == BattlebotUtils.BotPartType.generator)
		{
			if (inventory_generators.Count > 1)
			{
				for (int i = 0; i < inventory_generators.Count; i++)
				{
					if (inventory_generators[i].name.Equals(piece.name))
					{
						inventory_generators.RemoveAt(i);
						BattlebotUtils.RemoveFromBotInventory(piece.name, selection);
						// One copy is sold, as with weapons and batteries.
						GameKeys.SetPlayerCredits(Mathf.FloorToInt(piece.price / 2), false);
						break;
					}
				}
				if (selected_generator.name.Equals(piece.name))
				{
					bool keep = false;
					for (int i = 0; i < inventory_generators.Count; i++)
					{
						if (inventory_generators[i].name.Equals(selected_generator.name))
						{
							current_inventory_selection = i;
							SelectPart();
							keep = true;
							break;
						}
					}
					if (!keep)
					{
						current_inventory_selection = 0;
						SelectPart();
					}
				}
				RefreshEngineInventory();
			}
			else
			{
				PopupManager.instance.Show(Localization.Get("unable_to_sell_all_engines"), null, Localization.Get("ok"), null, string.Empty);
			}
		}
	}

	/// <summary>
	/// Plays the current panel's tween backward and the new one forward, then records the new
	/// panel. The weapons and engines panels also reset the shop to their category.
	/// </summary>
	public void SetPanel(int panel)
	{
		panelTweens[current_panel].Play(false);
		panelTweens[panel].gameObject.SetActive(true);
		panelTweens[panel].Play(true);
		current_panel = panel;
		if (panel == (int)UIPanelType.weapons)
		{
			SetShopCategory((int)BattlebotUtils.BotPartType.active_piece);
		}
		else if (panel == (int)UIPanelType.engines)
		{
			SetShopCategory((int)BattlebotUtils.BotPartType.generator);
		}
	}

	public void HideInvisiblePanels()
	{
		for (int i = 0; i < panelTweens.Length; i++)
		{
			if (i != current_panel)
			{
				panelTweens[i].gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// For cores and movement systems, the arrows skip entries that are unlockable but not
	/// unlocked, wrapping around; at least one entry must be unlocked for the loop to end. Other
	/// categories just wrap. The new index is previewed on the bot.
	/// </summary>
	public void OnNextPiece()
	{
		if (selection == BattlebotUtils.BotPartType.core || selection == BattlebotUtils.BotPartType.movement)
		{
			current_inventory_selection++;
			if (current_inventory_selection >= current_inventory_selection_length)
			{
				current_inventory_selection = 0;
			}
			if (selection == BattlebotUtils.BotPartType.core)
			{
				while (store_cores[current_inventory_selection].unlockable && !GameKeys.CheckUnlockedPiece(store_cores[current_inventory_selection].id, store_cores[current_inventory_selection].name))
				{
					current_inventory_selection++;
					if (current_inventory_selection >= current_inventory_selection_length)
					{
						current_inventory_selection = 0;
					}
				}
			}
			else
			{
				while (store_movement_systems[current_inventory_selection].unlockable && !GameKeys.CheckUnlockedPiece(store_movement_systems[current_inventory_selection].id, store_movement_systems[current_inventory_selection].name))
				{
					current_inventory_selection++;
					if (current_inventory_selection >= current_inventory_selection_length)
					{
						current_inventory_selection = 0;
					}
				}
			}
		}
		else
		{
			if (current_inventory_selection + 1 >= current_inventory_selection_length)
			{
				current_inventory_selection = 0;
			}
			else
			{
				current_inventory_selection++;
			}
		}
		ViewPart();
	}

	public void OnPreviousPiece()
	{
		if (selection == BattlebotUtils.BotPartType.core || selection == BattlebotUtils.BotPartType.movement)
		{
			current_inventory_selection--;
			if (current_inventory_selection < 0)
			{
				current_inventory_selection = current_inventory_selection_length - 1;
			}
			if (selection == BattlebotUtils.BotPartType.core)
			{
				while (store_cores[current_inventory_selection].unlockable && !GameKeys.CheckUnlockedPiece(store_cores[current_inventory_selection].id, store_cores[current_inventory_selection].name))
				{
					current_inventory_selection--;
					if (current_inventory_selection < 0)
					{
						current_inventory_selection = current_inventory_selection_length - 1;
					}
				}
			}
			else
			{
				while (store_movement_systems[current_inventory_selection].unlockable && !GameKeys.CheckUnlockedPiece(store_movement_systems[current_inventory_selection].id, store_movement_systems[current_inventory_selection].name))
				{
					current_inventory_selection--;
					if (current_inventory_selection < 0)
					{
						current_inventory_selection = current_inventory_selection_length - 1;
					}
				}
			}
		}
		else
		{
			if (current_inventory_selection <= 0)
			{
				current_inventory_selection = current_inventory_selection_length - 1;
			}
			else
			{
				current_inventory_selection--;
			}
		}
		ViewPart();
	}

	public void SelectPiece(int index)
	{
		current_inventory_selection = index;
		ViewPart();
	}

	/// <summary>
	/// Adds an owned-weapon widget under the grid. index becomes the widget's m_index, which later
	/// calls use to find the part, and the price is passed as 0.
	/// </summary>
	public void AddWeaponToList(int index, string mName, string mTexture, int level, string prefabName)
	{
		ListWidget listWidget = NGUITools.AddChild(weaponsGrid.gameObject, listPrefab.gameObject).GetComponent<ListWidget>();
		listWidget.SetupWidget(index, mTexture, mName, 0, level, prefabName, gameObject);
		weaponWidgets.Add(listWidget);
	}

	/// <summary>
	/// Destroys the first widget whose m_index equals index. DestroyImmediate removes it at once,
	/// so the grid Reposition that follows in RefreshWeaponInventory no longer lays it out.
	/// </summary>
	public void RemoveWeaponFromList(int index)
	{
		for (int i = 0; i < weaponWidgets.Count; i++)
		{
			if (weaponWidgets[i].m_index == index)
			{
				DestroyImmediate(weaponWidgets[i].gameObject);
				weaponWidgets.RemoveAt(i);
				break;
			}
		}
	}

	public void AddBatteryToList(int index, string mName, string mTexture, int level, string prefabName)
	{
		ListWidget listWidget = NGUITools.AddChild(batteryGrid.gameObject, listPrefab.gameObject).GetComponent<ListWidget>();
		listWidget.SetupWidget(index, mTexture, mName, 0, level, prefabName, gameObject);
		batteryWidgets.Add(listWidget);
	}

	public void AddEngineToList(int index, string mName, string mTexture, int level, string prefabName)
	{
		ListWidget listWidget = NGUITools.AddChild(engineGrid.gameObject, listPrefab.gameObject).GetComponent<ListWidget>();
		listWidget.SetupWidget(index, mTexture, mName, 0, level, prefabName, gameObject);
		engineWidgets.Add(listWidget);
	}

	public void RemoveEngineFromList(int index)
	{
		for (int i = 0; i < engineWidgets.Count; i++)
		{
			if (engineWidgets[i].m_index == index)
			{
				DestroyImmediate(engineWidgets[i].gameObject);
				engineWidgets.RemoveAt(i);
				break;
			}
		}
	}

	public void RemoveBatteryFromList(int index)
	{
		for (int i = 0; i < batteryWidgets.Count; i++)
		{
			if (batteryWidgets[i].m_index == index)
			{
				DestroyImmediate(batteryWidgets[i].gameObject);
				batteryWidgets.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Highlights every widget whose m_index equals index in the chosen list and clears the others.
	/// Shop batteries and generators share one widget list, while owned batteries and generators
	/// use separate lists.
	/// </summary>
	private void UpdateSelectedWidget(int index, BattlebotUtils.BotPartType category, bool shop)
	{
		switch (category)
		{
			case BattlebotUtils.BotPartType.active_piece:
				if (shop)
				{
					for (int i = 0; i < shopWeaponWidgets.Count; i++)
					{
						if (shopWeaponWidgets[i].m_index != index)
						{
							shopWeaponWidgets[i].SetSelected(false);
						}
						else
						{
							shopWeaponWidgets[i].SetSelected(true);
						}
					}
				}
				else
				{
					for (int i = 0; i < weaponWidgets.Count; i++)
					{
						if (weaponWidgets[i].m_index != index)
						{
							weaponWidgets[i].SetSelected(false);
						}
						else
						{
							weaponWidgets[i].SetSelected(true);
						}
					}
				}
				break;
			case BattlebotUtils.BotPartType.battery:
				if (shop)
				{
					for (int i = 0; i < shopEngineWidgets.Count; i++)
					{
						if (shopEngineWidgets[i].m_index != index)
						{
							shopEngineWidgets[i].SetSelected(false);
						}
						else
						{
							shopEngineWidgets[i].SetSelected(true);
						}
					}
				}
				else
				{
					for (int i = 0; i < batteryWidgets.Count; i++)
					{
						if (batteryWidgets[i].m_index != index)
						{
							batteryWidgets[i].SetSelected(false);
						}
						else
						{
							batteryWidgets[i].SetSelected(true);
						}
					}
				}
				break;
			case BattlebotUtils.BotPartType.generator:
				if (shop)
				{
					for (int i = 0; i < shopEngineWidgets.Count; i++)
					{
						if (shopEngineWidgets[i].m_index != index)
						{
							shopEngineWidgets[i].SetSelected(false);
						}
						else
						{
							shopEngineWidgets[i].SetSelected(true);
						}
					}
				}
				else
				{
					for (int i = 0; i < engineWidgets.Count; i++)
					{
						if (engineWidgets[i].m_index != index)
						{
							engineWidgets[i].SetSelected(false);
						}
						else
						{
							engineWidgets[i].SetSelected(true);
						}
					}
				}
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Selects a shop item by widget index. Weapon indices map straight to store_active_pieces.
	/// Engine indices at or above store_batteries.Count are generators: with 3 store batteries,
	/// index 4 is generator 1.
	/// </summary>
	public void SetPressedShop(int index)
	{
		if (shopCategory == BattlebotUtils.BotPartType.active_piece)
		{
			current_shop_selection = index;
			currentShopSelection = store_active_pieces[current_shop_selection].GetComponent<BotComponent>();
		}
		else if (shopCategory == BattlebotUtils.BotPartType.battery || shopCategory == BattlebotUtils.BotPartType.generator)
		{
			if (index >= store_batteries.Count)
			{
				shopCategory = BattlebotUtils.BotPartType.generator;
				current_shop_selection = index - store_batteries.Count;
				currentShopSelection = store_generators[current_shop_selection].GetComponent<BotComponent>();
			}
			else
			{
				current_shop_selection = index;
				shopCategory = BattlebotUtils.BotPartType.battery;
				currentShopSelection = store_batteries[current_shop_selection].GetComponent<BotComponent>();
			}
		}
		UpdateSelectedWidget(index, shopCategory, true);

		UpdateShopDisplay();
	}

	/// <summary>
	/// Pressing an owned widget equips the part at once. For weapons, focus then moves back to the
	/// slot; for engines, the index is split at inventory_batteries.Count.
	/// </summary>
	public void SetPressed(int index)
	{
		if (selection == BattlebotUtils.BotPartType.active_piece)
		{
			current_inventory_selection = index;
			SelectPart();
			UINavigationHelper.instance.SelectObject(slotSymbols[current_active_slot].GetComponentInParent<DragSlot>().gameObject);
		}
		else if (selection == BattlebotUtils.BotPartType.battery || selection == BattlebotUtils.BotPartType.generator)
		{
			if (index >= inventory_batteries.Count)
			{
				// selection is set directly rather than through SetSelectionType, so the panel and
				// lists stay as they are.
				selection = BattlebotUtils.BotPartType.generator;
				current_inventory_selection = index - inventory_batteries.Count;
				SelectPart();
			}
			else
			{
				selection = BattlebotUtils.BotPartType.battery;
				current_inventory_selection = index;
				SelectPart();
			}
		}
		UpdateSelectedWidget(index, selection, false);
		UpdatePieceDisplay();
	}

	/// <summary>
	/// On the engines panel a preview equips the part at once; elsewhere it only moves the index
	/// and redraws the stats, without putting the part on the bot.
	/// </summary>
	public void SetPreview(int index)
	{
		if (current_panel == (int)UIPanelType.engines)
		{
			SetPressed(index);
		}
		else
		{
			if (selection == BattlebotUtils.BotPartType.active_piece)
			{
				current_inventory_selection = index;
			}
			else if (selection == BattlebotUtils.BotPartType.battery || selection == BattlebotUtils.BotPartType.generator)
			{
				if (index >= inventory_batteries.Count)
				{
					selection = BattlebotUtils.BotPartType.generator;
					current_inventory_selection = index - inventory_batteries.Count;
				}
				else
				{
					selection = BattlebotUtils.BotPartType.battery;
					current_inventory_selection = index;
				}
			}
			UpdatePieceDisplay();
		}
	}

	/// <summary>
	/// Available slots have their symbol made transparent, and slots not yet bought show it in
	/// white.
	/// </summary>
	private void UpdateSlotSymbols()
	{
		if (selected_core != null)
		{
			for (int i = 0; i < slotSymbols.Length; i++)
			{
				if (selected_core.CheckSlotAvailable(i))
				{
					slotSymbols[i].alpha = 0f;
				}
				else
				{
					slotSymbols[i].color = Color.white;
				}
			}
		}
	}

	/// <summary>
	/// Starts dragging an owned part from the list; this does nothing on the garage panel. The
	/// index is used as in SetPressed, the drag icon takes the part's sprite, and the DragPosition
	/// coroutine is started by name.
	/// </summary>
	public void SetDragging(int index)
	{
		if (current_panel == (int)UIPanelType.garage)
		{
			return;
		}
		current_inventory_selection = index;
		draggingIcon.enabled = true;

		if (selection == BattlebotUtils.BotPartType.active_piece)
		{
			draggingIcon.spriteName = inventory_active_pieces[index].iconID;
			draggingIcon.MakePixelPerfect();
			draggingIcon.cachedTransform.localScale = new Vector3(2, 2, 2);
		}
		else if (selection == BattlebotUtils.BotPartType.battery || selection == BattlebotUtils.BotPartType.generator)
		{
			if (index >= inventory_batteries.Count)
			{
				selection = BattlebotUtils.BotPartType.generator;
				current_inventory_selection = index - inventory_batteries.Count;
				draggingIcon.spriteName = inventory_generators[current_inventory_selection].iconID;
				draggingIcon.MakePixelPerfect();
			}
			else
			{
				selection = BattlebotUtils.BotPartType.battery;
				draggingIcon.spriteName = inventory_batteries[current_inventory_selection].iconID;
				draggingIcon.MakePixelPerfect();
			}
		}

		UpdateSelectedWidget(index, selection, false);
		UpdatePieceDisplay();

		// The coroutine is started by its name, so it can also be stopped by that name.
		StartCoroutine("DragPosition");
	}

	/// <summary>
	/// Each frame, moves the drag icon to touch 0 in UI camera space while the icon is shown. When
	/// the touch ends, a ray from the UI camera, limited to 5000 units and the camera's event mask,
	/// looks for a DragSlot; a hit selects that slot and equips the dragged part. Hiding the icon
	/// ends the loop.
	/// </summary>
	IEnumerator DragPosition()
	{
		while (draggingIcon.enabled)
		{
			if (InputManager.TouchCount() > 0)
			{
				Vector3 desiredPosition = uiCam.cachedCamera.ScreenToWorldPoint(InputManager.TouchPosition(0));
				draggingIcon.cachedTransform.position = desiredPosition;

				if (InputManager.TouchEnd(0))
				{
					Ray ray = uiCam.cachedCamera.ScreenPointToRay(InputManager.TouchPosition(0));
					RaycastHit hit;
					if (Physics.Raycast(ray, out hit, 5000f, uiCam.eventReceiverMask))
					{
						Debug.Log(hit.collider.name);
						DragSlot slot = hit.collider.GetComponent<DragSlot>();
						if (slot != null)
						{
							// The dragged index is saved before SelectSlot, because selecting a
							// slot can move current_inventory_selection, as OnSelectActiveSlot
							// does.
							int index = current_inventory_selection;
							slot.SelectSlot();
							SetPressed(index);
						}
					}
					draggingIcon.enabled = false;
				}
			}
			yield return 0;
		}
	}

	/// <summary>
	/// Slides the weapon list in and the engine list out, and deactivates the engine list after its
	/// tween only when an engine category is current.
	/// </summary>
	private void ShowWeaponList()
	{
		weaponsListPanel.gameObject.SetActive(true);
		weaponsListPanel.GetComponent<UITweener>().Play(true);
		weaponsListPanel.ResetPosition();

		engineListPanel.GetComponent<UITweener>().Play(false);

		if (selection == BattlebotUtils.BotPartType.generator || selection == BattlebotUtils.BotPartType.battery)
		{
			Invoke("DismissEngineList", engineListPanel.GetComponent<UITweener>().duration);
		}
	}

	private void DismissWeaponList()
	{
		weaponsListPanel.gameObject.SetActive(false);
	}

	private void ShowEngineList()
	{
		engineListPanel.gameObject.SetActive(true);
		engineListPanel.GetComponent<UITweener>().Play(true);

		weaponsListPanel.GetComponent<UITweener>().Play(false);

		if (selection == BattlebotUtils.BotPartType.active_piece)
		{
			Invoke("DismissWeaponList", weaponsListPanel.GetComponent<UITweener>().duration);
		}
	}

	private void DismissEngineList()
	{
		engineListPanel.gameObject.SetActive(false);
	}

	/// <summary>
	/// Showing puts the category buttons back at their local origin and plays them in. Hiding plays
	/// them out and, after the tween's duration, parks them at disposePosition.
	/// </summary>
	private void ShowCategoryButtons(bool show)
	{
		if (show)
		{
			categoryTween.transform.localPosition = Vector3.zero;
			categoryTween.Play(true);
		}
		else
		{
			categoryTween.Play(false);
			Invoke("DismissCategoryButtons", categoryTween.duration);
		}
	}

	/// <summary>
	/// Rebuilds the owned weapon widgets so that widget index equals inventory index. It then hides
	/// weapons that cannot fit the current slot and removes one widget for each weapon equipped in
	/// another slot.
	/// </summary>
	private void RefreshWeaponInventory()
	{
		weaponsListPanel.ResetPosition();
		for (int i = 0; i < weaponWidgets.Count; i++)
		{
			DestroyImmediate(weaponWidgets[i].gameObject);
		}
		weaponWidgets = new List<ListWidget>();
		for (int i = 0; i < inventory_active_pieces.Count; i++)
		{
			AddWeaponToList(i, inventory_active_pieces[i].id, inventory_active_pieces[i].iconID, inventory_active_pieces[i].level, inventory_active_pieces[i].name);
		}
		// This runs before any removals, so weaponWidgets[i] still belongs to inventory entry i.
		for (int i = 0; i < inventory_active_pieces.Count; i++)
		{
			if (!PiecePositionMatch(inventory_active_pieces[i], current_active_slot))
			{
				weaponWidgets[i].gameObject.SetActive(false);
			}
		}

		// Marks copies already matched, so each equipped weapon hides only one copy. With two
		// copies of a weapon, one equipped in slot 1 and slot 0 being edited, one widget is
		// removed and one stays.
		bool[] equipped = new bool[inventory_active_pieces.Count];
		for (int i = 0; i < selected_active_pieces.Length; i++)
		{
			if (selected_active_pieces[i] != null)
			{
				if (current_active_slot == i)
				{
					continue;
				}
				for (int j = 0; j < inventory_active_pieces.Count; j++)
				{
					if (selected_active_pieces[i].name == inventory_active_pieces[j].name && !equipped[j])
					{
						RemoveWeaponFromList(j);
						equipped[j] = true;
						break;
					}
				}
			}
		}

		weaponsGrid.Reposition();
		weaponsListPanel.ResetPosition();
	}

	/// <summary>
	/// Rebuilds the owned battery widgets with indices 0 to Count-1 and the generator widgets with
	/// indices offset by the battery count. Every copy whose name matches the equipped part is left
	/// out.
	/// </summary>
	private void RefreshEngineInventory()
	{
		engineListPanel.ResetPosition();
		batteryListPanel.ResetPosition();
		for (int i = 0; i < engineWidgets.Count; i++)
		{
			DestroyImmediate(engineWidgets[i].gameObject);
		}
		engineWidgets = new List<ListWidget>();
		for (int i = 0; i < batteryWidgets.Count; i++)
		{
			DestroyImmediate(batteryWidgets[i].gameObject);
		}
		batteryWidgets = new List<ListWidget>();
		for (int i = 0; i < inventory_batteries.Count; i++)
		{
			if (selected_battery == null || selected_battery.name != inventory_batteries[i].name)
			{
				AddBatteryToList(i, inventory_batteries[i].id, inventory_batteries[i].iconID, inventory_batteries[i].level, inventory_batteries[i].name);
			}
		}
		for (int i = 0; i < inventory_generators.Count; i++)
		{
			if (selected_generator == null || selected_generator.name != inventory_generators[i].name)
			{
				AddEngineToList(inventory_batteries.Count + i, inventory_generators[i].id, inventory_generators[i].iconID, inventory_generators[i].level, inventory_generators[i].name);
			}
		}
		batteryGrid.Reposition();
		engineGrid.Reposition();
		engineListPanel.ResetPosition();
		batteryListPanel.ResetPosition();
	}

	private void DismissCategoryButtons()
	{
		categoryTween.transform.position = disposePosition;
	}

	/// <summary>
	/// The first press switches to the generator category and points the index at the equipped
	/// generator. A press while generators are already current commits the shown generator through
	/// SelectPart.
	/// </summary>
	public void OnSelectEngine()
	{
		if (selection != BattlebotUtils.BotPartType.generator)
		{
			SetSelectionType((int)BattlebotUtils.BotPartType.generator);

			for (int i = 0; i < inventory_generators.Count; i++)
			{
				if (selected_generator.name == inventory_generators[i].name)
				{
					current_inventory_selection = i;
					UpdatePieceDisplay();
					break;
				}
			}
			UpdatePieceDisplay();
		}
		else if (currentSelection != null)
		{
			SelectPart();
		}
	}
	
	public void OnClickEngine()
	{
		if (selection != BattlebotUtils.BotPartType.generator)
		{
			SetSelectionType((int)BattlebotUtils.BotPartType.generator);
		}
		if (engineWidgets.Count > 0)
		{
			UINavigationHelper.instance.SelectObject(engineWidgets[0].gameObject);
		}
	}

	public void OnSelectBattery()
	{
		if (selection != BattlebotUtils.BotPartType.battery)
		{
			SetSelectionType((int)BattlebotUtils.BotPartType.battery);

			for (int i = 0; i < inventory_batteries.Count; i++)
			{
				if (selected_battery.name == inventory_batteries[i].name)
				{
					current_inventory_selection = i;

					UpdatePieceDisplay();
					break;
				}
			}
			UpdatePieceDisplay();
		}
		else if (currentSelection != null)
		{
			SelectPart();
		}
	}

	public void OnClickBattery()
	{
		if (selection != BattlebotUtils.BotPartType.battery)
		{
			SetSelectionType((int)BattlebotUtils.BotPartType.battery);
		}
		if (engineWidgets.Count > 0)
		{
			UINavigationHelper.instance.SelectObject(engineWidgets[0].gameObject);
		}
	}

	/// <summary>
	/// Moves to the next skin the core has available, wrapping around, applies it and saves the
	/// choice for this core id. The core must have at least one available skin for the loop to end.
	/// </summary>
	public void OnNextSkin()
	{
		selected_skin++;
		if (selected_skin >= selected_core.skinIconNames.Length)
		{
			selected_skin = 0;
		}
		while (!selected_core.CheckSkinAvailable(selected_skin))
		{
			selected_skin++;
			if (selected_skin >= selected_core.skinIconNames.Length)
			{
				selected_skin = 0;
			}
		}
		selected_core.SetSkin(selected_skin);
		UpdateSkinIcon();
		GameKeys.SetCoreSkin(selected_core.id, selected_skin);
	}

	public void OnPreviousSkin()
	{
		selected_skin--;
		if (selected_skin < 0)
		{
			selected_skin = selected_core.skinIconNames.Length - 1;
		}
		while (!selected_core.CheckSkinAvailable(selected_skin))
		{
			selected_skin--;
			if (selected_skin < 0)
			{
				selected_skin = selected_core.skinIconNames.Length - 1;
			}
		}
		selected_core.SetSkin(selected_skin);
		UpdateSkinIcon();
		GameKeys.SetCoreSkin(selected_core.id, selected_skin);
	}

	private void UpdateSkinIcon()
	{
		iconSkin.spriteName = selected_core.skinIconNames[selected_skin];
	}

	//--------------------------------------------------------------------------
	//
	// Shop
	//--------------------------------------------------------------------------

	public void SetShopCategory(int index)
	{
		// Resets the shop to the first item of the category. A generator request opens the shared
		// engine list on the first battery, and the first shop widget is selected and given focus.
		current_shop_selection = 0;
		shopCategory = (BattlebotUtils.BotPartType)index;
		switch (shopCategory)
		{
			case BattlebotUtils.BotPartType.active_piece:
				currentShopSelection = store_active_pieces[0].GetComponent<BotComponent>();
				panelShopWeapons.gameObject.SetActive(true);
				panelShopEngines.gameObject.SetActive(false);
				shopWeaponWidgets[0].Select();
				UINavigationHelper.instance.SelectObject(shopWeaponWidgets[0].gameObject);
				break;
			case BattlebotUtils.BotPartType.generator:
				shopCategory = BattlebotUtils.BotPartType.battery;
				currentShopSelection = store_batteries[0].GetComponent<BotComponent>();
				panelShopEngines.gameObject.SetActive(true);
				panelShopWeapons.gameObject.SetActive(false);
				shopEngineWidgets[0].Select();
				UINavigationHelper.instance.SelectObject(shopEngineWidgets[0].gameObject);
				break;
			default:
				break;
		}
		UpdateShopDisplay();
	}

	/// <summary>
	/// repositionNow asks the grid to lay out its children again, so the new widget takes its place
	/// in the list.
	/// </summary>
	public void AddShopWeaponToList(int index, string mName, string mTexture, int price, int level, string prefabName)
	{
		ListWidget shopWidget = NGUITools.AddChild(gridShopWeapons.gameObject, shopWidgetPrefab.gameObject).GetComponent<ListWidget>();
		shopWidget.SetupWidget(index, mTexture, mName, price, level, prefabName, gameObject);
		shopWeaponWidgets.Add(shopWidget);
		gridShopWeapons.repositionNow = true;
	}

	public void AddShopEngineToList(int index, string mName, string mTexture, int price, int level, string prefabName)
	{
		ListWidget shopWidget = NGUITools.AddChild(gridShopEngines.gameObject, shopWidgetPrefab.gameObject).GetComponent<ListWidget>();
		shopWidget.SetupWidget(index, mTexture, mName, price, level, prefabName, gameObject);
		shopEngineWidgets.Add(shopWidget);
		gridShopEngines.repositionNow = true;
	}

	/// <summary>
	/// Fills the weapon or engine detail panel for the shop item at current_shop_selection, using
	/// the same rows and scaling as UpdatePieceDisplay. The weight comes from currentShopSelection,
	/// and the buy button for the category is shown.
	/// </summary>
	private void UpdateShopDisplay()
	{
		float weight = currentShopSelection.weight;
		int printableAttributes = 0;
		switch (shopCategory)
		{
			case BattlebotUtils.BotPartType.active_piece:
				weaponAttributeNames[0].cachedTransform.parent.gameObject.SetActive(true);
				for (int i = 0; i < weaponAttributeNames.Length; i++)
				{
					weaponAttributeNames[i].enabled = false;
					weaponAttributeValues[i].enabled = false;
					weaponAttributeBars[i].gameObject.SetActive(false);
				}

				float damage = 0;
				damage += store_active_pieces[current_shop_selection].impactDamage;
				if (store_active_pieces[current_shop_selection].continuousDamage != 0)
				{
					damage += store_active_pieces[current_shop_selection].continuousDamage * (1 / store_active_pieces[current_shop_selection].continuousDamageInterval);
				}
				damage += store_active_pieces[current_shop_selection].explosionDamage;

				weaponAttributeNames[printableAttributes].enabled = true;
				weaponAttributeNames[printableAttributes].text = Localization.Get("damage");
				weaponAttributeValues[printableAttributes].enabled = true;
				weaponAttributeValues[printableAttributes].text = damage.ToString();
				weaponAttributeBars[printableAttributes].gameObject.SetActive(true);
				weaponAttributeBars[printableAttributes].value = damage / GameConstants.maximumWeaponDamage;
				printableAttributes++;
				if (store_active_pieces[current_shop_selection].impulseForce != 0)
				{
					weaponAttributeNames[printableAttributes].enabled = true;
					weaponAttributeNames[printableAttributes].text = Localization.Get("impulse");
					weaponAttributeValues[printableAttributes].enabled = true;
					weaponAttributeValues[printableAttributes].text = (store_active_pieces[current_shop_selection].impulseForce / 1000f).ToString();
					weaponAttributeBars[printableAttributes].gameObject.SetActive(true);
					weaponAttributeBars[printableAttributes].value = store_active_pieces[current_shop_selection].impulseForce / GameConstants.maximumWeaponImpulse;
					printableAttributes++;
				}

				if (store_active_pieces[current_shop_selection].totalProjectiles > 0)
				{
					weaponAttributeNames[printableAttributes].enabled = true;
					weaponAttributeNames[printableAttributes].text = Localization.Get("projectiles");
					weaponAttributeValues[printableAttributes].enabled = true;
					weaponAttributeValues[printableAttributes].text = store_active_pieces[current_shop_selection].totalProjectiles.ToString();
					weaponAttributeBars[printableAttributes].gameObject.SetActive(true);
					weaponAttributeBars[printableAttributes].value = (float)store_active_pieces[current_shop_selection].totalProjectiles / GameConstants.maximumWeaponProjectiles;
					printableAttributes++;
				}
				if (printableAttributes < weaponAttributeNames.Length)
				{
					weaponAttributeNames[printableAttributes].enabled = true;
					weaponAttributeNames[printableAttributes].text = Localization.Get("weight");
					weaponAttributeValues[printableAttributes].enabled = true;
					weaponAttributeValues[printableAttributes].text = weight.ToString();
					weaponAttributeBars[printableAttributes].gameObject.SetActive(true);
					weaponAttributeBars[printableAttributes].value = weight / GameConstants.maximumPieceWeight;
					printableAttributes++;
				}

				spriteWeaponIcon.spriteName = store_active_pieces[current_shop_selection].iconID;
				spriteWeaponIcon.MakePixelPerfect();
				buttonBuyShopWeapons.SetActive(true);
				break;
			case BattlebotUtils.BotPartType.battery:
				engineAttributeNames[printableAttributes].enabled = true;
				engineAttributeNames[printableAttributes].text = Localization.Get("energy");
				engineAttributeValues[printableAttributes].enabled = true;
				engineAttributeValues[printableAttributes].text = store_batteries[current_shop_selection].capacity.ToString();
				engineAttributeBars[printableAttributes].gameObject.SetActive(true);
				engineAttributeBars[printableAttributes].value = store_batteries[current_shop_selection].capacity / GameConstants.maximumBotBattery;
				printableAttributes++;

				engineAttributeNames[printableAttributes].enabled = true;
				engineAttributeNames[printableAttributes].text = Localization.Get("weight");
				engineAttributeValues[printableAttributes].enabled = true;
				engineAttributeValues[printableAttributes].text = weight.ToString();
				engineAttributeBars[printableAttributes].gameObject.SetActive(true);
				engineAttributeBars[printableAttributes].value = weight / GameConstants.maximumPieceWeight;
				printableAttributes++;

				Vector3 batteryScale = spriteEngineIcon.cachedTransform.localScale;
				spriteEngineIcon.spriteName = store_batteries[current_shop_selection].iconID;
				spriteEngineIcon.MakePixelPerfect();
				spriteEngineIcon.cachedTransform.localScale = batteryScale;
				buttonBuyShopEngine.SetActive(true);
				break;
			case BattlebotUtils.BotPartType.generator:
				for (int i = 0; i < engineAttributeNames.Length; i++)
				{
					engineAttributeNames[i].enabled = false;
					engineAttributeValues[i].enabled = false;
					engineAttributeBars[i].gameObject.SetActive(false);
				}
				for (int i = 0; i < engineAttributeNames.Length; i++)
				{
					engineAttributeNames[printableAttributes].enabled = true;
				}
				engineAttributeNames[printableAttributes].text = Localization.Get("generation");
				engineAttributeValues[printableAttributes].enabled = true;
				engineAttributeValues[printableAttributes].text = store_generators[current_shop_selection].generationFactor.ToString();
				engineAttributeBars[printableAttributes].gameObject.SetActive(true);
				engineAttributeBars[printableAttributes].value = store_generators[current_shop_selection].generationFactor / GameConstants.maximumBotGenerator;
				printableAttributes++;

				engineAttributeNames[printableAttributes].enabled = true;
				engineAttributeNames[printableAttributes].text = Localization.Get("weight");
				engineAttributeValues[printableAttributes].enabled = true;
				engineAttributeValues[printableAttributes].text = weight.ToString();
				engineAttributeBars[printableAttributes].gameObject.SetActive(true);
				engineAttributeBars[printableAttributes].value = weight / GameConstants.maximumPieceWeight;
				printableAttributes++;

				Vector3 generatorScale = spriteEngineIcon.cachedTransform.localScale;
				spriteEngineIcon.spriteName = store_generators[current_shop_selection].iconID;
				spriteEngineIcon.MakePixelPerfect();
				spriteEngineIcon.cachedTransform.localScale = generatorScale;
				buttonBuyShopEngine.SetActive(true);
				break;
		}

		// The sell buttons are hidden because shop items are not owned.
		labelPieceName.text = currentShopSelection.id.ToUpper();
		labelWeaponName.text = labelPieceName.text;
		labelEngineName.text = labelPieceName.text;
		buttonSell.SetActive(false);
		buttonSellEngine.SetActive(false);
	}

	/// <summary>
	/// Credits are checked before the confirmation popup opens.
	/// </summary>
	public void BuyShop()
	{
		if (GameKeys.GetPlayerCredits() >= currentShopSelection.price)
		{
			PurchaseShopConfirmation(currentShopSelection.id, currentShopSelection.price);
		}
		else
		{
			NotEnoughCredits();
		}
	}

	private void PurchaseShopConfirmation(string pName, int price)
	{
		PopupManager.instance.Show(string.Format(Localization.Get("purchase_confirmation"), pName.ToUpper(), price.ToString()), new PopupManager.ButtonAction(ConfirmShopPurchase), Localization.Get("confirm"), null, Localization.Get("cancel"));
	}

	/// <summary>
	/// Adds the bought part to the saved inventory and the owned list, charges its price and plays
	/// the confirm sound. Each new widget's index is the part's position in the combined owned
	/// list.
	/// </summary>
	private void ConfirmShopPurchase()
	{
		BattlebotUtils.AddToBotInventory(currentShopSelection.name, shopCategory);
		switch (shopCategory)
		{
			case BattlebotUtils.BotPartType.active_piece:
				AddWeaponToList(inventory_active_pieces.Count, currentShopSelection.id, currentShopSelection.iconID, currentShopSelection.level, currentShopSelection.name);
				inventory_active_pieces.Add(currentShopSelection.GetComponent<BotSlotPiece>());
				break;
			case BattlebotUtils.BotPartType.generator:
				// A generator takes index batteries + generators: with 2 batteries and 3
				// generators the new widget gets 5, matching inventory_generators[3] at offset 2.
				AddEngineToList(inventory_batteries.Count + inventory_generators.Count, currentShopSelection.id, currentShopSelection.iconID, currentShopSelection.level, currentShopSelection.name);
				inventory_generators.Add(currentShopSelection.GetComponent<BotEnergyGenerator>());
				break;
			case BattlebotUtils.BotPartType.battery:
				// The battery index is the old battery count, so later generator indices need
				// rebuilding. RefreshEngineInventory rebuilds them, with the battery in its own list.
				AddEngineToList(inventory_batteries.Count, currentShopSelection.id, currentShopSelection.iconID, currentShopSelection.level, currentShopSelection.name);
				inventory_batteries.Add(currentShopSelection.GetComponent<BotBattery>());
				RefreshEngineInventory();
				break;
			default:
				break;
		}
		GameKeys.SetPlayerCredits(-currentShopSelection.price, false);
		AudioManager.instance.PlaySound(gameObject, null, soundConfirm);
	}

	/// <summary>
	/// SetPanel(engines) first sets the engine shop category, and the next call changes it to
	/// weapons.
	/// </summary>
	private void OpenShop()
	{
		BackgroundManager.instance.SelectBackground(2);
		SetPanel((int)UIPanelType.engines);
		SetShopCategory((int)BattlebotUtils.BotPartType.active_piece);
	}

	/// <summary>
	/// On the core and movement views, dragging a touch spins the display about Y by the opposite
	/// of its horizontal delta; a 5-pixel move to the right turns it by -5 degrees.
	/// </summary>
	void Update()
	{
		if (selection == BattlebotUtils.BotPartType.core || selection == BattlebotUtils.BotPartType.movement)
		{
			if (InputManager.TouchCount() > 0)
			{
				displayBotPosition.Rotate(new Vector3(0, -InputManager.TouchDeltaPosition(0).x, 0));
			}
		}
	}

	/// <summary>
	/// Skin 3 unlocks at 10 wins with the selected core and skin 4 at 30. The two checks are
	/// independent, so a core first checked at 30 wins unlocks both.
	/// </summary>
	public void CheckCoreVictories()
	{
		if (GameKeys.GetCoreVictories(selected_core.id) >= 10)
		{
			if (!GameKeys.CheckUnlockedSkin(selected_core.id, 3))
			{
				RewardManager.instance.UnlockSkin(selected_core.name, 3);
			}
		}
		if (GameKeys.GetCoreVictories(selected_core.id) >= 30)
		{
			if (!GameKeys.CheckUnlockedSkin(selected_core.id, 4))
			{
				RewardManager.instance.UnlockSkin(selected_core.name, 4);
			}
		}
	}

	/// <summary>
	/// Marks every level-1 store battery and generator as unlocked. Start runs this after the shop
	/// lists are built, so a piece unlocked here first appears in the shop on the next Start.
	/// </summary>
	private void UnlockInitialBatteries()
	{
		for (int i = 0; i < store_batteries.Count; i++)
		{
			if (store_batteries[i].level == 1)
			{
				GameKeys.SetUnlockedPiece(store_batteries[i].id, store_batteries[i].name);
			}
		}
		for (int i = 0; i < store_generators.Count; i++)
		{
			if (store_generators[i].level == 1)
			{
				GameKeys.SetUnlockedPiece(store_generators[i].id, store_generators[i].name);
			}
		}
	}

	/// <summary>
	/// Saves without closing on quit and on pause. The pause flag is not read, so this also saves
	/// when the game resumes, and any active preview is reverted before saving.
	/// </summary>
	void OnApplicationQuit()
	{
		SaveChanges(false);
	}

	void OnApplicationPause(bool pause)
	{
		SaveChanges(false);
	}

	public void ShopKPS()
	{
		CurrencyOfferUI.instance.Show();
	}

	/// <summary>
	/// Every slot price label shows "$" followed by GameConstants.slotPrice.
	/// </summary>
	void UpdateSlotPrices()
	{
		for (int i = 0; i < labelSlotPrices.Length; i++)
		{
			labelSlotPrices[i].text = "$" + GameConstants.slotPrice.ToString ();
		}
	}
}
