/*
 * Builds the ladder. Awake fills a static list with one entry per configured ladder bot.
 * GetLadderBotsByScore adds the player's current entry, sorts the list and records the player's
 * position. CalculateScoreReward uses that position, so it needs a sorted ladder first. The list
 * and the position are static and outlive this component.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LadderManager : MonoBehaviour {

	public List<BotInformationPrefab> ladderBotPrefabs;

	public static int CurrentScoreReward = 0;

	/// <summary>
	/// GetLadderBotsByScore sorts and returns this same list, not a copy.
	/// </summary>
	public static List<LadderInfo> ladderBots = new List<LadderInfo>();

	public static int PlayerLadderPosition = 0;



	public class LadderInfo
	{
		public string playerName;
		public string botName;
		public BotInformationPrefab botInformation;
		public int score;
		public bool isPlayer;

		public LadderInfo(string playerName, BotInformationPrefab botInformation, int score)
		{
			this.playerName = playerName;
			this.botName = botInformation.Name;
			this.botInformation = botInformation;
			this.score = score;
			this.isPlayer = false;
		}

		public LadderInfo(string playerName, BotInformationPrefab botInformation, int score, bool isPlayer)
		{
			this.playerName = playerName;
			this.botName = botInformation.Name;
			this.botInformation = botInformation;
			this.score = score;
			this.isPlayer = isPlayer;
		}

		public class LadderComparer : IComparer<LadderInfo>
		{
			/// <summary>
			/// Higher score comes first. Ties go by player name, then by bot name, in string order.
			/// </summary>
			public int Compare(LadderInfo x, LadderInfo y)
			{
				if(x.score.CompareTo(y.score) != 0)
				{
					return - x.score.CompareTo(y.score);
				}
				else
				{
					if(x.playerName.CompareTo(y.playerName) != 0)
					{
						return x.playerName.CompareTo(y.playerName);
					}
					else
					{
						return x.botInformation.Name.CompareTo(y.botInformation.Name);
					}
				}
			}
		}
	}


	void Awake()
	{
		// The list is static, so the entries of an earlier load are dropped before adding.
		ladderBots.Clear();
		for (int i = 0; i < ladderBotPrefabs.Count; i++) 
		{
			ladderBots.Add(new LadderInfo(ladderBotPrefabs[i].BuilderName, ladderBotPrefabs[i], ladderBotPrefabs[i].LadderScore));
		}
	}

	public static List<LadderInfo> GetLadderBotsByScore()
	{
		LadderInfo.LadderComparer ladderComaparer = new LadderInfo.LadderComparer();

		// Removes the player entry added by an earlier call, so repeated calls do not stack player
		// entries.
		for (int i = 0; i < ladderBots.Count; i++) 
		{
			if(ladderBots[i].isPlayer)
			{
				ladderBots.RemoveAt(i);
				break;
			}
		}

		List<LadderInfo> list = ladderBots;
		list.Add(LoadPlayerScore());
		list.Sort(ladderComaparer);
		for (int i = 0; i < list.Count; i++) 
		{
			if(list[i].isPlayer)
			{
				PlayerLadderPosition = i;
				break;
			}
		}
		return list;
	}

	public static LadderInfo LoadPlayerScore()
	{
		// Built from saved values on each call, so it reflects the current name, bot and score.
		return new LadderInfo(GameKeys.GetPlayerName(), new BotInformationPrefab(BattlebotUtils.BattlebotToString(GameKeys.LoadSelectedBattlebot())), GameKeys.GetPlayerLadderScore(), true);
	}

	public static int CalculateScoreReward(int challengerPosition)
	{
		print(Mathf.RoundToInt(GameConstants.ladderBaseScore * Mathf.Clamp((1 - (challengerPosition - PlayerLadderPosition) * GameConstants.ladderScoreMultiplier),0,2)));
		// Base × clamp(1 − (challengerPosition − playerPosition) × multiplier, 0, 2), rounded.
		// Position 0 is the top, so a challenger above the player raises the reward up to double,
		// and one far below can bring it to 0. A challenger at the player's own position gives
		// exactly the base.
		return Mathf.RoundToInt(GameConstants.ladderBaseScore * Mathf.Clamp((1 - (challengerPosition - PlayerLadderPosition) * GameConstants.ladderScoreMultiplier),0,2));
	}
}
