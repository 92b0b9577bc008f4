/*
 * Fills one ladder row with a bot's rank, names and score, and starts a ladder match against that
 * bot when challenged. The challenge works only while the button is shown, and Setup hides it for
 * bots ranked too far above the player.
 */
using UnityEngine;

public class LadderBotUI : MonoBehaviour {
    public UILabel labelNamePlayer;
    public UILabel labelNameBot;
    public UILabel labelPosition;
    public UILabel labelScore;
    public GameObject buttonChallenge;
    public UISprite background;

    int challengerPosition;
    BotInformationPrefab botInformation;
	public void Setup(int position, string playerName, string botName, int score, BotInformationPrefab botInformation)
    {
        challengerPosition = position;
        // position is zero-based, so the label shows position 0 as "#1".
        labelPosition.text = "#" + (position + 1);
        
        labelNamePlayer.text = playerName ;
        labelNameBot.text = botName;
        labelScore.text = score.ToString();
        this.botInformation = botInformation;
        // With the player at position 10 and a maximum of 3, rows above position 7 are hidden.
        // Setup only hides the button; showing it is left to EnableChallenge.
        if (position < LadderManager.PlayerLadderPosition - GameConstants.ladderMaxChallengePositionAbove)
            EnableChallenge(false);
    }
    public void EnableChallenge(bool enable)
    {
        buttonChallenge.SetActive(enable);
    }
    public void Challenge()
    {
        if (!buttonChallenge.activeSelf)
            return;
        // The fields below are written on currentTournment after the ladder tournament is
        // selected. The arena is read from it before the battle scene loads.
        TournmentManager.instance.SelectTournment(TournmentManager.instance.ladderMatch);
        TournmentManager.instance.currentTournment.currentMatch = 0;
        TournmentManager.instance.currentTournment.challengerBattlebots = new BotInformationPrefab[] { botInformation};
        TournmentManager.instance.currentTournment.ladderScoreReward = LadderManager.CalculateScoreReward(challengerPosition);
        GameSettings.instance.selectedArena = TournmentManager.instance.currentTournment.GetArenaName();
        UITransitionManager.instance.BringLevel(GameConstants.battleSceneName);
    }
}
