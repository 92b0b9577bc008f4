/*
 * Holds a tournament's settings and hands out its opponents, prize pieces and arena names at
 * random. GetChallenger returns a random challenger not yet faced while currentMatch is below the
 * number of challengers, and the boss after that. SetRestart makes the next call repeat the last
 * challenger instead of drawing a new one.
 */
using UnityEngine;
using System.Collections.Generic;



public class TournmentStructure : MonoBehaviour {

	public string tournmentID ="tournment01";
	public string tournamentIconID;
	public int tournmentLevel;

	public BotInformationPrefab[] challengerBattlebots;

	public BotInformationPrefab challengerBoss;

	public float enemyPercentualDamage = 1;
	public float enemyPercentualHealth = 1;

	public int[] prizeCredits;

	public string[] prizePiece;
	public float[] prizePieceChances;

	public int ladderScoreReward;

	public int currentMatch;

	public string[] arenaName = new string [] {"ArenaPlatform"};
	public int totalMatches = 1;

	public float maxWeight;
	public float minWeight;

	public float maxDamage;
	public float minDamage;


	/// <summary>
	/// Challengers already handed out in this tournament, in order; the restart path reads the last
	/// entry.
	/// </summary>
	List<BotInformationPrefab> challengedBots = new List<BotInformationPrefab>();



	bool restart;

	/// <summary>
	/// Bounds the redraw loop; after 20 failed redraws a challenger who has already been faced can
	/// be returned again.
	/// </summary>
	int maxIterations = 20;

	public BattlebotUtils.BotInformation GetChallenger()
	{
		
		// currentMatch is only read here, so the caller has to advance it for the boss to be
		// reached.
		if(currentMatch < challengerBattlebots.Length)
		{

			if(!restart)
			{
				int iterations = 0;
				int index = Random.Range(0,challengerBattlebots.Length);
				// Redraws while the pick is already in challengedBots, for example 3 challengers
				// with 2 used usually lands on the third within a few tries.
				while(challengedBots.Contains(challengerBattlebots[index]) && iterations < maxIterations)
				{
					index = Random.Range(0,challengerBattlebots.Length);
					iterations++;
				}

				challengedBots.Add(challengerBattlebots[index]);

				return challengerBattlebots[index].GetBotInformation();
			}
			else
			{
				// The restart flag is consumed by one call, and the list must already hold at
				// least one challenger.
				restart = false;
				return challengedBots[challengedBots.Count-1].GetBotInformation();
			}

		}

		return challengerBoss.GetBotInformation();
	}

	/// <summary>
	/// Weighted random pick: prizePieceChances[i] is the weight of prizePiece[i], and an empty
	/// prizePiece gives an empty string.
	/// </summary>
	public string GetPrizePiece()
	{
		if(prizePiece.Length>0)
		{
			float totalChances = 0;
			
			for(int i=0; i< prizePieceChances.Length; i++)
			{
				totalChances+=prizePieceChances[i];
			}
			
			// Example: weights {1, 3} give a total of 4; a draw of 2.5 passes the running sum 1
			// and stops at 4, returning prizePiece[1].
			float randomChoice = Random.Range (0,totalChances);
			
			float choiceAux=0;
			
			
			for(int i=0; i< prizePieceChances.Length; i++)
			{
				choiceAux+=prizePieceChances[i];
				if(randomChoice <= choiceAux)
				{

					return prizePiece[i];
				}
				
			}

		}
		return string.Empty;
	}

	public string GetArenaName()
	{
		// Single player picks uniformly among arenaName; multiplayer defers to the level name held
		// by GameSettings.
		if(!GameSettings.instance.isMultiplayer)
			return arenaName[Random.Range(0,arenaName.Length)];
		else
			return GameSettings.instance.GetMultiplayerLevelName();
	}

	public void SetRestart()
	{
		restart = true;
	}


}
