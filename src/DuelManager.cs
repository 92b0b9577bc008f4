/*
 * Runs the duel lobby. Start picks a random bot for each of two slots and shows a physics-frozen
 * copy of each on its display pivot, and the buttons then cycle bots and arenas. Slot 0 is saved
 * as the player's battlebot and skin, and slot 1 becomes the single challenger of the shared
 * tournament asset. StartBattle copies the chosen arena name into that tournament, hands it to the
 * tournament manager and loads the battle scene, so both slots must already be filled, as Start
 * does.
 */
using UnityEngine;
using Battlebrains;
using UnityEngine.SocialPlatforms;

public class DuelManager : MonoBehaviour {

	/// <summary>
	/// Both slots pick from this catalogue; its length is the wrap point for NextBot and
	/// PreviousBot.
	/// </summary>
	public BotInformationPrefab[] m_selectableBots;
	public Transform[] m_displayPivots;	

	public Texture2D[] m_arenaPictures;
	public UITexture m_arenaTexture;

	public UILabel[] m_botNames;
	public TournmentStructure m_tournament;

	/// <summary>
	/// Index 0 is the player slot and 1 the challenger. Start sizes it to two, so every method
	/// taking player expects 0 or 1.
	/// </summary>
	int[] m_selectedBotIndex;
	BotCore[] m_selectedBot;
	/// <summary>
	/// The same index picks the level name from GameSettings multiplayerLevelNames in StartBattle.
	/// </summary>
	int m_selectedArena = 0;
	
	void Start () {
		int playerBotIndex =  UnityEngine.Random.Range(0,m_selectableBots.Length);
		UnityEngine.Random.seed*=3*UnityEngine.Random.seed+34;
		int challengerBotIndex = UnityEngine.Random.Range(0,m_selectableBots.Length);
		m_selectedBotIndex = new int[]{playerBotIndex,challengerBotIndex};
		m_selectedBot = new BotCore[2];
		
		// SelectRumbleBot reads m_selectedBot before writing it, which is why the array is created
		// first.
		SelectRumbleBot(0);
		SelectRumbleBot(1);
		ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.locationFromName("duels_lobby"));
		AdManager.ShowBanner();
		Adunion4Unity.Instance.showPromotion(Adunion4Unity.PROM_POS_TOP_RIGHT);
	}

	public void SelectRumbleBot(int player)
	{
		// Destroys the bot already shown for this slot, so cycling never leaves two models on one
		// pivot.
		if(m_selectedBot[player] != null)
		{
			GameObject.Destroy(m_selectedBot[player].gameObject);
		}
		BattlebotUtils.BotInformation info = m_selectableBots[m_selectedBotIndex[player]].GetBotInformation();
		m_selectedBot[player] = BattlebotUtils.InstantiateBattlebot(info);
		m_selectedBot[player].cached_transform.parent = m_displayPivots[player];
		m_selectedBot[player].cached_transform.localPosition = Vector3.zero;
		m_selectedBot[player].cached_transform.rotation = m_displayPivots[player].rotation;
		// Kinematic, so the display model stays on its pivot instead of moving under physics.
		m_selectedBot[player].rigidbody.isKinematic = true;
		
		m_botNames[player].text = info.Name;
		if(player == 0)
		{
			// Only the player slot is persisted, as a serialized bot string plus its skin.
			GameKeys.SaveBattlebot(BattlebotUtils.BattlebotToString(info),0);
			GameKeys.SetCoreSkin(m_selectedBot[player].id,info.Skin);
		}
		else
		{
			// Replaces the challenger list with a one-element array holding the chosen prefab.
			m_tournament.challengerBattlebots = new BotInformationPrefab[]{m_selectableBots[m_selectedBotIndex[player]]};
		}
	}

	public void NextBot(int player)
	{
		m_selectedBotIndex[player]++;
		// Wraps forward: with 4 bots, index 3 becomes 4 and then 0.
		if(m_selectedBotIndex[player] >= m_selectableBots.Length)
		{
			m_selectedBotIndex[player] = 0;
		}
		SelectRumbleBot(player);
	}

	public void PreviousBot(int player)
	{
		m_selectedBotIndex[player]--;
		if(m_selectedBotIndex[player] < 0)
		{
			m_selectedBotIndex[player] = m_selectableBots.Length -1;
		}
		SelectRumbleBot(player);
	}

	public void ChangeArena()
	{
		m_selectedArena ++;
		if(m_selectedArena >= m_arenaPictures.Length)
		{
			m_selectedArena = 0;
		}
		m_arenaTexture.mainTexture = m_arenaPictures[m_selectedArena];
	}

	public void StartBattle()
	{
		// Cuts the tournament's arena list down to the chosen level before the tournament is
		// registered and its arena name is copied into GameSettings.
		m_tournament.arenaName = new string[]{GameSettings.instance.multiplayerLevelNames[m_selectedArena]};
		TournmentManager.instance.SelectTournment(m_tournament);
		GameSettings.instance.selectedArena = m_tournament.GetArenaName();
		UITransitionManager.instance.BringLevel(GameConstants.battleSceneName);
		Adunion4Unity.Instance.closePromotion();
	}
	public void OnApplicationPause(bool paused){
		// Shows the lobby interstitial again each time the app resumes. Pausing shows nothing.
		if(!paused)
		ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.locationFromName("duels_lobby"));
	}
}
