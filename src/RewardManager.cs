using UnityEngine;

/// <summary>
/// Unlocks skins and bot parts. Unlocking makes a part buyable in the garage shop; it does not
/// put it in the inventory. A piece path is a Resources path: one of the GameConstants.PATH_
/// folders followed by the prefab name, e.g. PATH_ACTIVE_PIECES + "Hammer".
/// </summary>
public class RewardManager : MonoBehaviour
{
	public static RewardManager instance;

	private static readonly BattlebotUtils.BotPartType[] pathTypes = {
		BattlebotUtils.BotPartType.core,
		BattlebotUtils.BotPartType.movement,
		BattlebotUtils.BotPartType.active_piece,
		BattlebotUtils.BotPartType.passive_piece,
		BattlebotUtils.BotPartType.battery,
		BattlebotUtils.BotPartType.generator
	};

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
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
		}
	}

	/// <summary>
	/// Skins are checked by core id, so the id is read from the core's prefab.
	/// </summary>
	public void UnlockSkin(string coreName, int skin)
	{
		GameObject prefab = Resources.Load(GameConstants.PATH_CORE + coreName.Replace("(Clone)", string.Empty)) as GameObject;
		if(prefab == null)
			return;
		BotCore core = prefab.GetComponent<BotCore>();
		GameKeys.SetUnlockedSkin(core.id, skin);

		string skinName = skin.ToString();
		if(core.skinIconNames != null && skin >= 0 && skin < core.skinIconNames.Length)
			skinName = core.skinIconNames[skin];
		PopupManager.instance.Show(Localization.Get("skin_unlocked") + " " + skinName, null, Localization.Get("ok"), null, string.Empty);
	}

	public void UnlockReward(string piecePath, bool showPopup)
	{
		for(int i = 0; i < pathTypes.Length; i++)
		{
			string path = GetPath(pathTypes[i]);
			if(piecePath.StartsWith(path))
			{
				UnlockReward(piecePath.Substring(path.Length), pathTypes[i], showPopup);
				return;
			}
		}
		Debug.LogWarning("RewardManager: no part folder in " + piecePath);
	}

	public void UnlockReward(string prefabName, BattlebotUtils.BotPartType type, bool showPopup)
	{
		string path = GetPath(type);
		if(path == null)
			return;
		GameObject prefab = Resources.Load(path + prefabName) as GameObject;
		if(prefab == null)
			return;
		BotComponent piece = prefab.GetComponent<BotComponent>();
		GameKeys.SetUnlockedPiece(piece.id, piece.name);

		if(showPopup && PostMatchManager.instance != null)
		{
			PostMatchManager.instance.rewardPieceGroup.SetActive(true);
			PostMatchManager.instance.rewardPieceIcon.spriteName = piece.iconID;
			PostMatchManager.instance.labelPieceRewardName.text = piece.id.ToUpper();
		}
	}

	private static string GetPath(BattlebotUtils.BotPartType type)
	{
		switch(type)
		{
			case BattlebotUtils.BotPartType.core: return GameConstants.PATH_CORE;
			case BattlebotUtils.BotPartType.movement: return GameConstants.PATH_MOVEMENT_SYSTEM;
			case BattlebotUtils.BotPartType.active_piece: return GameConstants.PATH_ACTIVE_PIECES;
			case BattlebotUtils.BotPartType.passive_piece: return GameConstants.PATH_PASSIVE_PIECES;
			case BattlebotUtils.BotPartType.battery: return GameConstants.PATH_BATTERIES;
			case BattlebotUtils.BotPartType.generator: return GameConstants.PATH_GENERATORS;
			default: return null;
		}
	}
}
