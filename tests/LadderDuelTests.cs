// The ladder (ranking, reach of a challenge, a won ladder match) and the duel screen, through the example's scenes.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LadderDuelTests : GameTest
{
	// A returning player with a saved name and ladder score: the kept managers, then the main menu.
	static void OpenMenu(int ladderScore)
	{
		// The tutorial is turned off and a player name is set, so neither the name box nor the
		// menu tutorial opens; the true flag sets the score outright.
		GameKeys.SetTutorialEnabled("tutorial_menu", false);
		GameKeys.SetPlayerName("Ada");
		GameKeys.SetPlayerLadderScore(ladderScore, true);
		Load("InitializationScene");
		Load(GameConstants.mainMenuSceneName);
	}

	internal static string Label(string name)
	{
		return GameObject.Find(name).GetComponent<UILabel>().text;
	}

	// Opens the ladder screen and returns its rows, top first.
	static List<LadderBotUI> Rows()
	{
		// One extra frame after the click lets the ladder build its rows.
		Click("LadderButton");
		Player.Frame();
		List<LadderBotUI> rows = new List<LadderBotUI>();
		// Finds the rows by name from LadderRow1 upward until one is missing. Matching the grid's
		// child count shows there are no gaps and no extra rows.
		for (int i = 1; GameObject.Find("LadderRow" + i) != null; i++)
			rows.Add(GameObject.Find("LadderRow" + i).GetComponent<LadderBotUI>());
		Assert.Equal(Find<LadderUIManager>().ladderGrid.transform.childCount, rows.Count);
		return rows;
	}

	static string[] Scores(List<LadderBotUI> rows)
	{
		return rows.ConvertAll(r => r.labelScore.text).ToArray();
	}

	// What the player's weapons would do: the challenger's core breaks.
	internal static void KnockOutChallenger()
	{
		// Destroys every core other than the player's through its own destroyed event, as a won
		// fight would.
		foreach (BotCore core in (BotCore[])Object.FindObjectsOfType(typeof(BotCore)))
			if (core != BattleSceneManager.instance.playerCore) core.DestroyedEvent();
	}

	[Fact]
	public void LadderListsBotsByScoreWithThePlayerAmongThem()
	{
		OpenMenu(400);
		List<LadderBotUI> rows = Rows();

		// Eight rows are sorted by falling score, with the player's 400 in fifth place.
		Assert.Equal(new[] { "1200", "900", "700", "500", "400", "300", "150", "60" }, Scores(rows));
		Assert.Equal("#5", rows[4].labelPosition.text);
		Assert.Equal("Ada", rows[4].labelNamePlayer.text);
		Assert.Equal(GameConstants.DefaultBotName, rows[4].labelNameBot.text);
		Assert.False(rows[4].buttonChallenge.activeSelf, "the player's own row is not challengeable");
		Assert.Equal("Mira", rows[0].labelNamePlayer.text);
		Assert.Equal("Titan", rows[0].labelNameBot.text);
	}

	[Fact]
	public void BotMoreThanThreePlacesAboveCannotBeChallenged()
	{
		OpenMenu(400);
		List<LadderBotUI> rows = Rows();

		// The player is #5: #2 is the highest reachable (3 above), #1 is out of reach.
		Assert.False(rows[0].buttonChallenge.activeSelf);
		// The player is #5: #2 is three places above and reachable, while #1 is four places above.
		Assert.True(rows[1].buttonChallenge.activeSelf);

		// Calling Challenge on the row out of reach starts no battle: after 1 s the main menu is
		// still the loaded scene.
		rows[0].Challenge();
		Player.Run(1f);
		Assert.Equal(GameConstants.mainMenuSceneName, Application.loadedLevelName);
	}

	[Fact]
	public void WinningAReachableChallengeRaisesScoreAndRankAndTheLadderShowsEachBotOnce()
	{
		OpenMenu(400);
		Rows();
		// ChallengeButton3 belongs to #3, two places above the player.
		Click("ChallengeButton3");
		Player.Run(1f);
		Assert.Equal(GameConstants.battleSceneName, Application.loadedLevelName);
		Assert.Equal("Boomer", Label("ChallengerName"));

		// The challenger is knocked out 5 s into the battle; 15 s more lets the result screen
		// appear, and Continue then returns to the menu.
		Player.Run(5f);
		KnockOutChallenger();
		Player.Run(15f);
		Click("ContinueButton");
		Player.Run(1f);
		Assert.Equal(GameConstants.mainMenuSceneName, Application.loadedLevelName);

		// #5 beating #3: 100 * (1 + 2 * 0.1) = 120.
		Assert.Equal(520, GameKeys.GetPlayerLadderScore());
		List<LadderBotUI> rows = Rows();
		// The player's 520 now sits fourth, above the 500 bot, and each bot's score appears only
		// once.
		Assert.Equal(new[] { "1200", "900", "700", "520", "500", "300", "150", "60" }, Scores(rows));
		Assert.Equal("Ada", rows[3].labelNamePlayer.text);
	}

	[Fact]
	public void DuelChoicesBecomeTheBotsAndArenaOfTheBattle()
	{
		Load("InitializationScene");
		Load("Duel");
		// Takes one step in each bot list and one arena change. The names shown are read here
		// rather than assumed, then compared with the battle's labels.
		Click("NextBot0Button");
		Click("NextBot1Button");
		Click("ChangeArenaButton");
		string player = Label("DuelBotName0");
		string challenger = Label("DuelBotName1");

		Click("StartDuelButton");
		Player.Run(1f);
		Assert.Equal(GameConstants.battleSceneName, Application.loadedLevelName);
		Assert.Equal(player, Label("PlayerName"));
		Assert.Equal(challenger, Label("ChallengerName"));
		Assert.Equal("ArenaPlatformNight", GameSettings.instance.selectedArena);
		Assert.NotNull(GameObject.Find("ArenaPlatformNight"));
		Assert.Null(GameObject.Find("ArenaPlatform"));
		// The duel screen's promotion is recorded as Java calls on the current activity: shown
		// with the argument 2, then closed again.
		string activity = "com.unity3d.player.UnityPlayer.currentActivity";
		Assert.Contains("com.ltad.core.Adunion4Unity.showPromotion(" + activity + ",2)", Player.javaCalls);
		Assert.Contains("com.ltad.core.Adunion4Unity.closePromotion(" + activity + ")", Player.javaCalls);
	}

	[Fact]
	public void TheDuelScreenShowsAnInterstitialWhenTheAppComesBack()
	{
		Load("InitializationScene");
		Load("Duel");
		int shown = ChartboostSDK.Chartboost.shownInterstitials.Count;
		// Pausing alone shows nothing; the interstitial comes only on resuming, under the location
		// "duels_lobby".
		Player.Pause(true);
		Assert.Equal(shown, ChartboostSDK.Chartboost.shownInterstitials.Count);
		Player.Pause(false);
		Assert.Equal("duels_lobby", ChartboostSDK.Chartboost.shownInterstitials[shown].ToString());
	}
}
