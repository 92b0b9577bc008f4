// The LAN lobby's joining, version check and ready-to-start rules, and the battle's ready
// handshake. The host runs here; the joiner is a plain socket, and its RPCs are the handlers called
// with its NetworkMessageInfo, as the network would call them.
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using UnityEngine;
using Xunit;

public class MultiplayerTests : GameTest, IDisposable
{
	// The joined socket, as the host numbers it.
	static NetworkMessageInfo FromJoiner { get { return new NetworkMessageInfo(Network.connections[0]); } }
	TcpClient joiner;
	StringBuilder received = new StringBuilder();

	public MultiplayerTests() { Player.networkPace = false; }

	public new void Dispose()
	{
		if (joiner != null) joiner.Close();
		Player.networkPace = true;
		base.Dispose();
	}

	MultiplayerManager mp { get { return MultiplayerManager.instance; } }
	static bool PopupShown { get { return PopupManager.instance.popupCamera.enabled; } }
	static string Popup { get { return PopupManager.instance.labelMessage.text; } }

	// Frames until the condition holds (the network answers on the wall clock), at most 5 s.
	static bool Until(Func<bool> condition)
	{
		Stopwatch wall = Stopwatch.StartNew();
		while (!condition() && wall.Elapsed.TotalSeconds < 5) Player.Frame();
		return condition();
	}

	void Call(string method, params object[] args)
	{
		typeof(MultiplayerManager).GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Invoke(mp, args);
		Player.Run(0.2f);
	}

	int Port { get { return (int)typeof(MultiplayerManager).GetField("listenPort", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(mp); } }

	// The main menu with its multiplayer panel open.
	void Lobby()
	{
		GameKeys.SetTutorialEnabled("tutorial_menu", false);
		Load("InitializationScene");
		Load(GameConstants.mainMenuSceneName);
		Click("MultiplayerButton");
	}

	// A hosted game that the joiner's socket has joined.
	void Host()
	{
		Lobby();
		Click("CreateGameButton");
		joiner = new TcpClient();
		joiner.Connect(IPAddress.Loopback, Port);
		Assert.True(Until(() => Network.connections.Length == 1));
		Player.Run(0.6f);
	}

	// What the host has sent the joiner since the last call (method names travel as text).
	string Sent()
	{
		Player.Frame();
		byte[] buf = new byte[joiner.Available];
		joiner.GetStream().ReadExactly(buf);
		received.Append(Encoding.Latin1.GetString(buf));
		string all = received.ToString();
		received.Clear();
		return all;
	}

	// The lobby's Join: the address typed into the text box that opens.
	static void Join(string address)
	{
		Click("JoinGameButton");
		Assert.True(TextboxManager.instance.textboxCamera.enabled);
		TextboxManager.instance.SetText(address);
		Click("TextboxOkButton");
	}

	static string BotText(string name)
	{
		BattlebotUtils.BotInformation bot = GameKeys.LoadSelectedBattlebot();
		bot.Name = name;
		return BattlebotUtils.BattlebotToString(bot);
	}

	[Fact]
	public void JoinIgnoresAnEmptyAddressGoesToTheTypedOneAndShowsAFailedJoin()
	{
		Lobby();
		Join("");
		Player.Run(0.3f);
		Assert.False(PopupShown);

		TcpListener host = new TcpListener(IPAddress.Loopback, Port);
		host.Start();
		try
		{
			Join("127.0.0.1");
			Assert.True(Until(() => host.Pending()), "the join did not reach 127.0.0.1 at the game's port");
			Player.Run(0.2f);
			Assert.Equal(Localization.Get("connecting_to_game"), Popup);
		}
		finally { host.Stop(); }
		Assert.True(Until(() => Popup.StartsWith("Failed to connect to server")), Popup);
		Assert.True(PopupShown);
	}

	// Joined before the "connecting" popup draws (three frames): it must not draw over the room.
	[Fact]
	public void AJoinMadeBeforeTheConnectingPopupDrawsLeavesNoPopup()
	{
		Lobby();
		TcpListener host = new TcpListener(IPAddress.Loopback, Port);
		host.Start();
		try
		{
			Join("127.0.0.1");
			mp.SendMessage("OnConnectedToServer");
			Player.Run(0.2f);
			Assert.True(mp.multiplayerPanels[1].activeSelf);
			Assert.False(PopupShown);
		}
		finally { host.Stop(); }
	}

	[Fact]
	public void HostShowsTheJoinersBotOnlyWhenTheVersionsMatch()
	{
		Host();
		Assert.Contains("SetPlayerInfo", Sent());

		Call("SetPlayerInfo", GameConstants.CurrentVersion + 1, BotText("Visitor"), FromJoiner);
		Assert.Equal(Localization.Get("multiplayer_version_dont_match"), Popup);
		Assert.Contains("VersionDontMatch", Sent());
		Assert.Single(mp.playerBots);
		Assert.True(string.IsNullOrEmpty(mp.botNames[1].text));

		Call("SetPlayerInfo", GameConstants.CurrentVersion, BotText("Visitor"), FromJoiner);
		Assert.Equal(2, mp.playerBots.Count);
		Assert.Equal("Visitor", mp.botNames[1].text);
		BotCore shown = mp.playerBots[1].Value;
		Assert.Same(mp.botPivots[1], shown.transform.parent);
	}

	[Fact]
	public void JoinerLeavesTheRoomWhenTheVersionsDiffer()
	{
		Lobby();
		mp.SendMessage("OnConnectedToServer");
		GameObject lobby = mp.multiplayerPanels[0], room = mp.multiplayerPanels[1];
		Assert.True(room.activeSelf);

		Call("SetPlayerInfo", GameConstants.CurrentVersion + 1, BotText("Stranger"), new NetworkMessageInfo(default(NetworkPlayer)));
		Assert.Equal(Localization.Get("multiplayer_version_dont_match"), Popup);
		Assert.Single(mp.playerBots);

		Call("VersionDontMatch", GameConstants.CurrentVersion + 1, new NetworkMessageInfo(default(NetworkPlayer)));
		Assert.True(lobby.activeSelf);
		Assert.False(room.activeSelf);
		Assert.Empty(mp.playerBots);
	}

	[Fact]
	public void AHostAloneCannotStart()
	{
		Lobby();
		Click("CreateGameButton");
		Click("ReadyButton");
		Player.Run(0.2f);
		Assert.Equal(Localization.Get("need_more_players"), Popup);
		Assert.Equal(GameConstants.mainMenuSceneName, Application.loadedLevelName);
		Assert.False(GameSettings.instance.isMultiplayer);
	}

	[Fact]
	public void GameStartsWhenTheJoinerGetsReadyAfterTheHost()
	{
		Host();
		Click("ReadyButton");
		Assert.Equal(GameConstants.mainMenuSceneName, Application.loadedLevelName);
		Assert.DoesNotContain("StartGame", Sent());

		mp.SendMessage("SetPlayerReady", FromJoiner);
		string sent = Sent();
		Assert.Contains("SetPlayerIndex", sent);
		Assert.Contains("StartGame", sent);
		Assert.True(GameSettings.instance.isMultiplayer);
		Assert.Equal(GameConstants.battleSceneName, Application.loadedLevelName);
	}

	[Fact]
	public void GameStartsWhenTheHostGetsReadyAfterTheJoiner()
	{
		Host();
		mp.SendMessage("SetPlayerReady", FromJoiner);
		Player.Frame();
		Assert.Equal(GameConstants.mainMenuSceneName, Application.loadedLevelName);
		Assert.DoesNotContain("StartGame", Sent());

		Click("ReadyButton");
		Assert.Contains("StartGame", Sent());
		Assert.Equal(GameConstants.battleSceneName, Application.loadedLevelName);
	}

	void Rejoin()
	{
		joiner.Close();
		Assert.True(Until(() => Network.connections.Length == 0));
		joiner = new TcpClient();
		joiner.Connect(IPAddress.Loopback, Port);
		Assert.True(Until(() => Network.connections.Length == 1));
		Player.Run(0.6f);
	}

	// A second joiner (player 2) in the room when the host, ready, leaves; hosting again, the new room
	// waits for the host's ready again, and its joiner is player 1.
	[Fact]
	public void AHostThatLeavesAndHostsAgainStartsANewRoom()
	{
		Host();
		Rejoin();
		Click("ReadyButton");
		Click("LeaveGameButton");
		Player.Run(0.2f);
		Click("CreateGameButton");
		Rejoin();
		mp.SendMessage("SetPlayerReady", FromJoiner);
		Assert.DoesNotContain("StartGame", Sent());

		Click("ReadyButton");
		string sent = Sent();
		// The RPC's name, its argument count (4 bytes), the int's tag, then the index's low byte.
		int at = sent.IndexOf("SetPlayerIndex");
		Assert.True(at >= 0);
		Assert.Equal(1, sent[at + "SetPlayerIndex".Length + 5]);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void AHostThatQuitsOrGoesToTheBackgroundLeavesTheRoomAndTellsTheJoiner(bool quit)
	{
		Host();
		Sent();
		if (quit) Player.Quit(); else Player.Pause(true);
		Assert.Contains("HostLeftGame", Sent());
		Assert.Empty(Network.connections);
		Assert.True(mp.multiplayerPanels[0].activeSelf);
	}

	// Each side counts its own ready and the others'; the host's must reach the joiner, whose
	// Network.connections holds only the host, or the joiner's intro never starts.
	[Fact]
	public void BattleIntroWaitsForTheJoinerAndTheHostsReadyReachesIt()
	{
		Host();
		mp.SendMessage("SetPlayerReady", FromJoiner);
		Click("ReadyButton");
		Player.Frame();
		BattleSceneManager battle = BattleSceneManager.instance;
		Assert.NotNull(battle);
		Sent();

		Player.Run(3.5f);
		Assert.Contains("SetPlayerReady", Sent());
		Assert.Null(battle.cameraPivot.parent);

		battle.SendMessage("SetPlayerReady");
		Player.Run(0.3f);
		Assert.NotNull(battle.cameraPivot.parent);
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void QuittingOrGoingToTheBackgroundInAnOnlineMatchForfeitsIt(bool quit)
	{
		Host();
		mp.SendMessage("SetPlayerReady", FromJoiner);
		Click("ReadyButton");
		Player.Run(3.5f);
		BattleSceneManager battle = BattleSceneManager.instance;
		battle.SendMessage("SetPlayerReady");
		Assert.True(Until(() => battle.playerCore.IsFuntional));
		Sent();
		if (quit) Player.Quit(); else Player.Pause(true);
		Assert.Contains("DestroyedEvent", Sent());
		Assert.False(battle.playerCore.IsFuntional);
		Assert.Empty(Network.connections);
	}
}
