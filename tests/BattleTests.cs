// A tournament match in the example's battle scene, from its start to the post-match rewards.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// Starts a match of one of the example's tournaments (the kept manager's or the menu's) as the menu would,
// and runs the show-off until both bots fight. Without the AI the challenger stands still at its spawn.
static class Fight
{
	public static BattleSceneManager Start(string tournment, int match = 0, bool ai = true)
	{
		Application.LoadLevel("InitializationScene");
		Player.Frame();
		if (GameObject.Find(tournment) == null)
		{
			GameKeys.SetTutorialEnabled("tutorial_menu", false);
			Application.LoadLevel(GameConstants.mainMenuSceneName);
			Player.Frame();
		}
		TournmentStructure t = GameObject.Find(tournment).GetComponent<TournmentStructure>();
		TournmentManager.instance.PlayTournament(t);
		t.currentMatch = match;
		Player.Frame();
		if (!ai) ((AIBehaviour)Object.FindObjectOfType(typeof(AIBehaviour))).enabled = false;
		Player.Run(6f);
		Assert.True(Me.IsFuntional && Foe.IsFuntional);
		return BattleSceneManager.instance;
	}

	public static BotCore Me { get { return BattleSceneManager.instance.playerCore; } }

	public static BotCore Foe
	{
		get
		{
			foreach (BotCore c in (BotCore[])Object.FindObjectsOfType(typeof(BotCore)))
				if (c != Me) return c;
			return null;
		}
	}

	public static int Health(BotComponent c) { return Mathf.RoundToInt(c.GetPercentualHealth() * c.health); }

	// Damage enough to wreck the core: its health event destroys it.
	public static void Wreck(BotCore core) { core.SetHealth(-10000, true, false); }
}

public class BattleTests : MenuTest
{
	// A menu button starts its tournament at the first match, in one of its own arenas; each run, the one
	// started again after the final too, meets each of its challengers once.
	[Fact]
	public void MenuButtonStartsItsTournamentAndEachRunMeetsEveryChallengerOnce()
	{
		OpenMenu();
		// A seed under which a structure kept from the last run would meet a challenger twice.
		Random.seed = 3;
		for (int round = 0; round < 2; round++)
		{
			Click("ScrapCupButton");
			TournmentStructure scrap = TournmentManager.instance.currentTournment;
			Assert.Equal("ScrapCup", scrap.name);
			List<string> foes = new List<string>();
			for (int match = 0; match < scrap.totalMatches; match++)
			{
				Player.Run(6f);
				Assert.Equal(match, scrap.currentMatch);
				Assert.Contains(EnvironmentManager.instance.name, scrap.arenaName);
				foes.Add(Fight.Foe.name);
				Fight.Wreck(Fight.Foe);
				Player.Run(12f);
				Click("ContinueButton");
			}
			Player.Run(1f);
			Assert.Equal(GameConstants.mainMenuSceneName, Application.loadedLevelName);
			foes.Sort();
			Assert.Equal(new[] { "Buzz", "Crusher", "Rusty" }, foes);
		}
	}

	// The night platform, picked on the duel screen, is open behind the player's spawn: driven backwards off
	// it, the bot falls into the arena's trigger, loses a quarter of its health and is back at its spawn (the
	// garage shown on the menu before leaves its core free to fall).
	[Fact]
	public void BotDrivenOffTheNightPlatformTakesFallDamageAndRespawns()
	{
		OpenMenu();
		Click("DuelButton");
		Click("ChangeArenaButton");
		Click("StartDuelButton");
		((AIBehaviour)Object.FindObjectOfType(typeof(AIBehaviour))).enabled = false;
		Player.Run(6f);
		Assert.Equal("ArenaPlatformNight", EnvironmentManager.instance.name);
		BotCore me = Fight.Me;
		Vector3 spawn = me.transform.position;
		int health = Fight.Health(me);
		// The stick: touched, then pulled fully back.
		Player.SetTouch(true, new Vector2(160f, 120f));
		Player.Frame();
		Player.SetTouch(true, new Vector2(160f, 40f));
		Player.Run(5f);
		Assert.True(me.transform.position.y < 0f, "off the edge: " + me.transform.position);
		Player.SetTouch(false, new Vector2(160f, 40f));
		Player.Run(4f);
		Assert.Equal(health - health / 4, Fight.Health(me));
		Assert.True(Vector3.Distance(spawn, me.transform.position) < 10f, "back at " + me.transform.position);
	}

	[Fact]
	public void WonMatchPaysThatMatchsPrizeAndAdvancesToTheNextChallenger()
	{
		BattleSceneManager bsm = Fight.Start("ScrapCup", 1);
		int credits = GameKeys.GetPlayerCredits();
		Fight.Wreck(Fight.Foe);
		Player.Run(8f);
		Assert.True(GameObject.Find("WinnerLabel") != null);
		Assert.Equal(credits + 500, GameKeys.GetPlayerCredits());
		Assert.Equal(1, GameKeys.GetCoreVictories("CoreBasic"));
		Assert.Equal(0, GameKeys.GetPlayerLadderScore());

		bsm.AdvanceTournment();
		Player.Run(6f);
		Assert.Equal(GameConstants.battleSceneName, Application.loadedLevelName);
		Assert.Equal(2, TournmentManager.instance.currentTournment.currentMatch);
		Assert.True(Fight.Foe.IsFuntional);
	}

	// The last win gives the ladder score and the prize piece and leads back to the menu; with a boss,
	// the last regular match leads to the boss instead.
	[Theory]
	[InlineData("ScrapCup", 2, 50, GameConstants.mainMenuSceneName, "")]
	[InlineData("IronLeague", 2, 0, GameConstants.battleSceneName, "Overlord")]
	[InlineData("IronLeague", 3, 100, GameConstants.mainMenuSceneName, "")]
	public void LastWinEndsTheTournamentWithItsRewards(string tournment, int match, int ladder, string next, string nextFoe)
	{
		BattleSceneManager bsm = Fight.Start(tournment, match);
		Fight.Wreck(Fight.Foe);
		Player.Run(8f);
		Assert.Equal(ladder, GameKeys.GetPlayerLadderScore());
		Assert.Equal(ladder > 0, GameObject.Find("PieceName") != null);
		if (tournment == "ScrapCup") Assert.True(GameKeys.CheckUnlockedPiece("Launcher", "Launcher"));

		bsm.AdvanceTournment();
		Player.Run(6f);
		Assert.Equal(next, Application.loadedLevelName);
		if (nextFoe != "") Assert.Equal(nextFoe, Fight.Foe.name);
	}

	[Fact]
	public void LostMatchEndsTheTournamentAndRetryReplaysTheSameChallenger()
	{
		BattleSceneManager bsm = Fight.Start("ScrapCup");
		string challenger = Fight.Foe.name;
		int credits = GameKeys.GetPlayerCredits();
		Fight.Wreck(Fight.Me);
		Player.Run(12f);
		Assert.True(GameObject.Find("LoserLabel") != null);
		Assert.Equal(credits, GameKeys.GetPlayerCredits());
		Assert.Equal(0, GameKeys.GetCoreVictories("CoreBasic"));

		bsm.Restart();
		Player.Run(6f);
		Assert.Equal(challenger, Fight.Foe.name);
		Assert.Equal(0, TournmentManager.instance.currentTournment.currentMatch);

		Fight.Wreck(Fight.Me);
		Player.Run(8f);
		BattleSceneManager.instance.AdvanceTournment();
		Player.Run(1f);
		Assert.Equal(GameConstants.mainMenuSceneName, Application.loadedLevelName);
	}

	// When the clock runs out the healthier bot wins; a tie goes to the player.
	[Theory]
	[InlineData(60, 0, false)]
	[InlineData(0, 60, true)]
	[InlineData(30, 30, true)]
	public void TimerDecidesForTheHealthierBot(int playerDamage, int challengerDamage, bool playerWins)
	{
		Fight.Start("QuickMatch", 0, false);
		Fight.Me.SetHealth(-playerDamage, true, false);
		Fight.Foe.SetHealth(-challengerDamage, true, false);
		Player.Run(10f);
		Assert.True(Fight.Foe.IsFuntional);
		Player.Run(20f);
		Assert.Equal("0", BattleSceneManager.instance.labelTimer.text);
		Assert.False(Fight.Foe.IsFuntional);
		Assert.Equal(playerWins, GameObject.Find("WinnerLabel") != null);
		Assert.Equal(!playerWins, GameObject.Find("LoserLabel") != null);
	}

	static void HoldStart()
	{
		Player.SetButton("joystick 1 button 10", true);
		Player.Frame();
		Player.Frame();
		Player.SetButton("joystick 1 button 10", false);
		Player.Frame();
	}

	[Fact]
	public void PauseStopsTheFightAndResumeOrRestartGoOn()
	{
		BattleSceneManager bsm = Fight.Start("QuickMatch");
		// The pad's start button, held for some frames, pauses once; its next press resumes.
		HoldStart();
		Assert.Equal(0f, Time.timeScale);
		Assert.True(GameObject.Find("PausePanel") != null);
		string timer = bsm.labelTimer.text;
		Vector3 foe = Fight.Foe.transform.position;
		Player.Run(3f);
		Assert.Equal(timer, bsm.labelTimer.text);
		Assert.Equal(foe, Fight.Foe.transform.position);

		HoldStart();
		Player.Run(2f);
		Assert.Equal(1f, Time.timeScale);
		Assert.NotEqual(timer, bsm.labelTimer.text);

		// The pause button toggles, and a restart from the pause panel plays at full speed.
		bsm.PauseGame();
		bsm.PauseGame();
		Assert.Equal(1f, Time.timeScale);
		bsm.PauseGame();
		bsm.Restart();
		Player.Run(1f);
		Assert.Equal(1f, Time.timeScale);
		Assert.NotSame(bsm, BattleSceneManager.instance);
	}

	// The challenger faces the world's -z with a wall 2 behind it: a maneuver to a point behind it checks
	// that side, finds the wall and goes to the mirrored point in front instead.
	[Fact]
	public void AManeuverBehindTheBotTurnsAwayFromAWallBehindIt()
	{
		Fight.Start("QuickMatch");
		BotCore foe = Fight.Foe;
		AIBehaviour ai = Find<AIBehaviour>();
		ai.enabled = false;
		ai.state = AIBehaviour.BotState.chasing;
		foe.transform.position = new Vector3(0f, foe.transform.position.y, 20f);
		foe.transform.rotation = Quaternion.Euler(0f, 180f, 0f);
		Player.Build(() =>
		{
			GameObject wall = new GameObject("Wall");
			wall.layer = LayerMask.NameToLayer("Environment");
			wall.transform.position = foe.transform.position + new Vector3(0f, 0f, 2f);
			wall.AddComponent<BoxCollider>().size = new Vector3(20f, 10f, 0.5f);
		});

		ai.Maneuver(foe.transform.position - foe.transform.forward * 5f);
		Assert.Equal(15f, ai.destinyPosition.z, 3);
	}
}
