// The main menu's garage as the editor would hold it: panels, labels, bars, part lists, slots, shop and the bot display stage.
using System.Collections.Generic;
using UnityEngine;

static partial class MenuScenes
{
	static GameObject renameButton;

	static List<T> Load<T>(string folder, string[] names) where T : Component
	{
		List<T> list = new List<T>();
		foreach (string name in names)
		{
			GameObject prefab = Resources.Load(folder + name) as GameObject;
			if (prefab != null && prefab.GetComponent<T>() != null) list.Add(prefab.GetComponent<T>());
		}
		return list;
	}

	// Rows of name, value and bar under a group (the group is what Garage shows and hides).
	static void Stats(Transform group, string prefix, int count, out UILabel[] names, out UILabel[] values, out UISlider[] bars)
	{
		names = new UILabel[count];
		values = new UILabel[count];
		bars = new UISlider[count];
		for (int i = 0; i < count; i++)
		{
			names[i] = Make.Label(prefix + "Name" + i, group);
			values[i] = Make.Label(prefix + "Value" + i, group);
			bars[i] = Make.Bar<UISlider>(prefix + "Bar" + i, group, 0f);
		}
	}

	// The whole-bot stats, by BattlebotUtils.BotInformationType.
	static void BotStats(Transform group, out UILabel[] values, out UISlider[] bars)
	{
		string[] names = System.Enum.GetNames(typeof(BattlebotUtils.BotInformationType));
		values = new UILabel[names.Length];
		bars = new UISlider[names.Length];
		for (int i = 0; i < names.Length; i++)
		{
			string name = char.ToUpper(names[i][0]) + names[i].Substring(1);
			values[i] = Make.Label(name + "Value", group);
			bars[i] = Make.Bar<UISlider>(name + "Bar", group, 0f);
		}
	}

	static UIScrollView List(string name, Transform parent, string gridName, out UIGrid grid)
	{
		UIScrollView view = Make.Add<UIScrollView>(name, parent);
		view.viewSize = new Vector2(800f, 200f);
		grid = Make.Add<UIGrid>(gridName, view.transform);
		grid.cellWidth = 160f;
		return view;
	}

	static Garage BuildGarage(Transform ui, UICamera cam)
	{
		Garage g = Make.Add<Garage>("Garage", ui);
		GameObject go = g.gameObject;
		Transform t = go.transform;
		g.uiCam = cam;

		// Parts: the store lists every registered part; the inventory lists are filled by Garage.Start.
		g.store_cores = Load<BotCore>(GameConstants.PATH_CORE, Parts.Cores);
		g.store_movement_systems = Load<BotMovementSystem>(GameConstants.PATH_MOVEMENT_SYSTEM, Parts.MovementSystems);
		g.store_active_pieces = Load<BotSlotPiece>(GameConstants.PATH_ACTIVE_PIECES, Parts.ActivePieces);
		g.store_passive_pieces = new List<BotSlotPiece>();
		g.store_batteries = Load<BotBattery>(GameConstants.PATH_BATTERIES, Parts.Batteries);
		g.store_generators = Load<BotEnergyGenerator>(GameConstants.PATH_GENERATORS, Parts.Generators);
		g.inventory_cores = new List<BotCore>();
		g.inventory_movement_systems = new List<BotMovementSystem>();
		g.inventory_active_pieces = new List<BotSlotPiece>();
		g.inventory_passive_pieces = new List<BotSlotPiece>();
		g.inventory_batteries = new List<BotBattery>();
		g.inventory_generators = new List<BotEnergyGenerator>();
		g.weaponWidgets = new List<ListWidget>();
		g.engineWidgets = new List<ListWidget>();
		g.batteryWidgets = new List<ListWidget>();
		g.shopWeaponWidgets = new List<ListWidget>();
		g.shopEngineWidgets = new List<ListWidget>();
		g.listPrefab = Widget("PartWidget", false, "SetPressed", "SetDragging");
		g.shopWidgetPrefab = Widget("ShopWidget", true, "SetPressedShop", "ShopWidgetPressed");
		g.soundConfirm = Make.Clip("confirm", 0.3f);
		g.soundCancel = Make.Clip("cancel", 0.3f);

		// The stage: the turning bot and the cameras that show it.
		Transform stage = Make.Go("GarageStage").transform;
		stage.position = new Vector3(0f, -1000f, 0f);
		g.displayBackground = Make.Go("DisplayBackground", stage);
		g.displayBotPosition = Make.Go("BotDisplay", stage).transform;
		g.displayBotPosition.gameObject.AddComponent<AutoRotate>().rotation = new Vector3(0f, 20f, 0f);
		TweenOn<TweenRotation>(g.displayBotPosition.gameObject, 0.5f);
		g.store_display_camera = Make.Add<Camera>("StoreDisplayCamera", stage);
		g.bot_display_camera = Make.Add<Camera>("BotDisplayCamera", stage);
		g.bot_topView_camera = Make.Add<Camera>("BotTopViewCamera", stage);
		g.bot_preiew_camera = Make.Add<Camera>("BotPreviewCamera", stage);

		// Category buttons (slid away by categoryTween).
		GameObject categories = Make.Go("CategoryButtons", t);
		g.categoryTween = TweenOn<TweenPosition>(categories, 0.3f);
		Button("CoreButton", categories.transform, "Core", go, "SetSelectionType", (int)BattlebotUtils.BotPartType.core);
		Button("MovementButton", categories.transform, "Wheels", go, "SetSelectionType", (int)BattlebotUtils.BotPartType.movement);
		Button("WeaponsButton", categories.transform, "Weapons", go, "SetSelectionType", (int)BattlebotUtils.BotPartType.active_piece);
		Button("BatteryButton", categories.transform, "Battery", go, "OnClickBattery");
		Button("EngineButton", categories.transform, "Engine", go, "OnClickEngine");
		Button("ShopButton", categories.transform, "Shop", go, "OpenShop");
		for (int i = 0; i < categories.transform.childCount; i++) Nav(categories.transform.GetChild(i).gameObject, -250f + 100f * i, 200f);

		// Panels by UIPanelType; a finished tween hides the others.
		GameObject[] panels = new GameObject[3];
		string[] panelNames = { "GaragePanel", "WeaponsPanel", "EnginesPanel" };
		g.panelTweens = new UITweener[3];
		for (int i = 0; i < 3; i++)
		{
			panels[i] = Make.Go(panelNames[i], t);
			panels[i].AddComponent<UIPanel>();
			TweenAlpha fade = TweenOn<TweenAlpha>(panels[i], 0.3f);
			fade.from = 0f;
			fade.to = 1f;
			fade.eventReceiver = go;
			fade.callWhenFinished = "HideInvisiblePanels";
			g.panelTweens[i] = fade;
		}
		Transform garagePanel = panels[0].transform, weaponsPanel = panels[1].transform, enginesPanel = panels[2].transform;

		// The chosen part's buttons, shown with every panel (Garage shows and hides Upgrade for each kind of part).
		Transform parts = Make.Go("PartButtons", t).transform;
		Button("PreviousPieceButton", parts, "<", go, "OnPreviousPiece");
		Nav(Button("NextPieceButton", parts, ">", go, "OnNextPiece"), 0f, -150f);
		g.labelButtonBuyEquip = Button("EquipButton", parts, "Equip", go, "EquipPart").GetComponentInChildren<UILabel>();
		g.buttonUpgrade = Button("UpgradeButton", parts, "Upgrade", go, "CheckUpgrade");
		g.buttonRemove = Button("RemoveButton", parts, "Remove", go, "RemovePart");
		g.buttonCancelView = Button("CancelViewButton", parts, "Cancel", go, "LoadFromCache");
		Button("InfoButton", parts, "?", go, "ShowInformation");
		g.buttonBack = Nav(Button("SaveButton", parts, "Save", go, "SaveChanges"), 250f, -150f);

		// Garage panel: the bot, the chosen core or wheels, its stats and the skins.
		g.labelBotName = new UILabel[] { Make.Label("GarageBotName", garagePanel) };
		g.labelPieceName = Make.Label("PieceName", garagePanel);
		g.teamLogo = Make.Add<UITexture>("TeamLogo", garagePanel);
		g.teamLogo.mainTexture = Make.Texture("none");
		Transform coreStats = Make.Go("CoreStats", garagePanel).transform;
		Stats(coreStats, "CoreStat", 3, out g.coreAttributeNames, out g.coreAttributeValues, out g.coreAttributeBars);
		Transform botStats = Make.Go("BotStats", garagePanel).transform;
		BotStats(botStats, out g.botAttributeValues, out g.botAttributeBars);
		renameButton = Button("RenameButton", garagePanel, "Rename", go, "ChangeName");
		g.skinsGroup = Make.Go("Skins", garagePanel);
		g.iconSkin = Make.Sprite("SkinIcon", g.skinsGroup.transform);
		Live("SkinName", g.skinsGroup.transform, () => g.iconSkin.spriteName ?? "");
		Button("PreviousSkinButton", g.skinsGroup.transform, "<", go, "OnPreviousSkin");
		Button("NextSkinButton", g.skinsGroup.transform, ">", go, "OnNextSkin");

		// The weapon slots: a DragSlot each, with its lock symbol, its piece icon and its price.
		g.groupSlotButtons = Make.Go("SlotButtons", t);
		g.slotSymbols = new UIWidget[GameConstants.BotSlotCount];
		g.slotIcons = new UISprite[GameConstants.BotSlotCount];
		g.labelSlotPrices = new UILabel[GameConstants.BotSlotCount];
		for (int i = 0; i < GameConstants.BotSlotCount; i++)
		{
			// In a row below the middle of the menu camera's view, so a dragged part can be dropped on them.
			GameObject slot = Make.Button("WeaponSlot" + i, g.groupSlotButtons.transform);
			slot.transform.localPosition = new Vector3(-4f + 2f * i, -3f, 10f);
			slot.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1f);
			DragSlot drag = slot.AddComponent<DragSlot>();
			drag.slotIndex = i;
			drag.garage = g;
			g.slotSymbols[i] = Make.Sprite("SlotLock" + i, slot.transform, "lock");
			g.slotIcons[i] = Make.Sprite("SlotIcon" + i, slot.transform);
			g.labelSlotPrices[i] = Make.Label("SlotPrice" + i, slot.transform);
		}

		// Weapons panel: the owned weapons that fit the chosen slot.
		g.labelWeaponName = Make.Label("WeaponName", weaponsPanel);
		g.spriteWeaponIcon = Make.Sprite("WeaponIcon", weaponsPanel);
		g.buttonSell = Button("SellWeaponButton", weaponsPanel, "Sell", go, "SellPart");
		g.weaponsListPanel = List("WeaponList", weaponsPanel, "WeaponGrid", out g.weaponsGrid);
		TweenOn<TweenAlpha>(g.weaponsListPanel.gameObject, 0.3f);
		Transform botStats2 = Make.Go("BotStats2", weaponsPanel).transform;
		BotStats(botStats2, out g.botAttributeValues2, out g.botAttributeBars2);

		// Engines panel: owned batteries and generators, the fitted ones' icons and levels.
		g.labelEngineName = Make.Label("EngineName", enginesPanel);
		g.spriteEngineIcon = Make.Sprite("EngineIcon", enginesPanel);
		g.buttonSellEngine = Button("SellEngineButton", enginesPanel, "Sell", go, "SellPart");
		g.engineListPanel = List("EngineList", enginesPanel, "EngineGrid", out g.engineGrid);
		TweenOn<TweenAlpha>(g.engineListPanel.gameObject, 0.3f);
		g.batteryListPanel = List("BatteryList", enginesPanel, "BatteryGrid", out g.batteryGrid);
		g.engineIcon = Make.Sprite("FittedEngineIcon", enginesPanel);
		g.engineLevelSlider = Make.Bar<UISlider>("FittedEngineLevel", enginesPanel, 0f);
		g.batteryIcon = Make.Sprite("FittedBatteryIcon", enginesPanel);
		g.batteryLevelSlider = Make.Bar<UISlider>("FittedBatteryLevel", enginesPanel, 0f);
		panels[1].SetActive(false);
		panels[2].SetActive(false);

		// The chosen or shop weapon's details, in the weapons panel and the shop alike (Garage hides them for an empty slot);
		// the chosen or shop engine's, in the engines panel.
		Stats(Make.Go("WeaponStats", t).transform, "WeaponStat", 4, out g.weaponAttributeNames, out g.weaponAttributeValues, out g.weaponAttributeBars);
		Stats(Make.Go("EngineStats", enginesPanel).transform, "EngineStat", 2, out g.engineAttributeNames, out g.engineAttributeValues, out g.engineAttributeBars);

		// The shop, in the engines panel that OpenShop shows: weapons and engines for sale (SetShopCategory shows one list).
		Transform shop = Make.Go("Shop", enginesPanel).transform;
		Button("ShopWeaponsTab", shop, "Weapons", go, "SetShopCategory", (int)BattlebotUtils.BotPartType.active_piece);
		Button("ShopEnginesTab", shop, "Engines", go, "SetShopCategory", (int)BattlebotUtils.BotPartType.generator);
		g.panelShopWeapons = List("ShopWeapons", shop, "ShopWeaponGrid", out g.gridShopWeapons);
		g.panelShopEngines = List("ShopEngines", shop, "ShopEngineGrid", out g.gridShopEngines);
		g.panelShopWeapons.gameObject.SetActive(false);
		g.panelShopEngines.gameObject.SetActive(false);
		g.buttonBuyShopWeapons = Button("BuyShopWeaponButton", shop, "Buy", go, "BuyShop");
		g.buttonBuyShopEngine = Button("BuyShopEngineButton", shop, "Buy", go, "BuyShop");
		g.buttonBuyShopWeapons.SetActive(false);
		g.buttonBuyShopEngine.SetActive(false);
		Button("GarageKPSButton", shop, "+KPS", go, "ShopKPS");

		g.draggingIcon = Make.Sprite("DraggingIcon", t);
		g.draggingIcon.enabled = false;
		return g;
	}
}
