/*
 * Fills the ladder grid once with a row for each sorted entry. The player's row is shown in yellow
 * with its challenge button disabled, and later calls do nothing.
 */
using UnityEngine;

public class LadderUIManager : MonoBehaviour {

	public GameObject ladderPlayerInfoPrefab;
	public GameObject ladderGrid;
	public UIScrollView draggablePanel;
	private bool initialized = false;


	public void Initialize()
	{
		if(!initialized)
		{
			LadderManager.LadderInfo[] bots = LadderManager.GetLadderBotsByScore().ToArray();
			for (int i = 0; i < bots.Length; i++)
			{
				GameObject botInfo = NGUITools.AddChild(ladderGrid, ladderPlayerInfoPrefab);
				LadderBotUI ladderBotUI = botInfo.GetComponent<LadderBotUI>();

				ladderBotUI.Setup(i, bots[i].playerName, bots[i].botName, bots[i].score, bots[i].botInformation);
				
				// PlayerLadderPosition was set by the GetLadderBotsByScore call above.
				if(i == LadderManager.PlayerLadderPosition)
				{
					ladderBotUI.EnableChallenge(false);
					ladderBotUI.labelNameBot.color = Color.yellow;
					ladderBotUI.labelNamePlayer.color = Color.yellow;
					ladderBotUI.labelPosition.color = Color.yellow;
				}
			}
			// Lays out the grid once all rows exist.
			ladderGrid.GetComponent<UIGrid>().Reposition();
			initialized = true;
		}
	}
}
