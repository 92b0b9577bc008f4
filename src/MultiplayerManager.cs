/*
 * Runs the lobby for a two-seat game over Unity's legacy networking: the host starts a server that
 * accepts one connection, a client joins by typing an IP, and both sides exchange bot designs and
 * ready flags through RPCs before loading the battle scene. Each side keeps its own bot in
 * playerBots under Network.player. It adds a frozen display copy of the other side's bot when
 * SetPlayerInfo arrives. The host owns the arena choice and the seat numbers and pushes them to
 * clients with SyncSettings and SetPlayerIndex. DisconnectFromGame and the mismatch RPCs end in
 * ExitMultiplayer, which empties the lists and disconnects.
 */
using System.Collections.Generic;

using UnityEngine;
using System.Net;

public class MultiplayerManager:MonoBehaviour
{
	/// <summary>
	/// Set in Awake with no duplicate check, so the last instance to wake is the one used.
	/// </summary>
	public static MultiplayerManager instance;
	
	public UIGrid hostGrid;
	
	public ListWidget widgetPrefab;

	public UILabel ipLabel;

	public int selectedHost;
	
	/// <summary>
	/// Used both to host and to connect, so host and client must share the same value.
	/// </summary>
	private int listenPort = 25000;

	private string serverIP = string.Empty;

	/// <summary>
	/// One entry per player in the lobby. The local entry holds the garage's own bot, and remote
	/// entries hold display copies built in SetPlayerInfo. A non-empty list is what the pause and
	/// quit handlers treat as an open session.
	/// </summary>
	public List<KeyValuePair<NetworkPlayer, BotCore>> playerBots = new List<KeyValuePair<NetworkPlayer, BotCore>>();

	/// <summary>
	/// Ready flags of remote players. Each is added as false when the player connects and flipped
	/// by SetPlayerReady, while the local flag lives in the ready field.
	/// </summary>
	public List<KeyValuePair<NetworkPlayer, bool>> playersReady = new List<KeyValuePair<NetworkPlayer, bool>>();

	public Texture2D[] arenaIcons;

	public UITexture arenaTexture;

	/// <summary>
	/// Connected clients in connection order, filled on the host only. Position i becomes seat i +
	/// 1 when the game starts.
	/// </summary>
	private List<NetworkPlayer> players = new List<NetworkPlayer>();

	public GameObject[] multiplayerPanels;

	bool ready; 

	public GameObject[] botDisplays;

	public Transform[] botPivots;

	public UILabel[] botNames;

	private void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start ()
	{
		SetPanel(0);
	}

	void ShowMultiplayer()
	{
		CheckHostedGames();
	}

	public void RefreshHosts()
	{
		print("Refreshing Hosts");
		CheckHostedGames();
	}

	void CheckHostedGames()
	{
		// Old rows are removed before the grid is rebuilt from the latest poll.
		foreach(Transform child in hostGrid.transform)
			Destroy(child.gameObject);
		// Start polling for info about hosted games (top replied will be the first one
		HostData[] hostData = MasterServer.PollHostList();

		print("Total Hosts: " + hostData.Length);
		
		for (int i = 0; i < hostData.Length; i++)
		{
			ListWidget widget = NGUITools.AddChild(hostGrid.gameObject,widgetPrefab.gameObject).GetComponent<ListWidget>();
			
			// Each row gets its list position and the host's GUID, with the other fields left
			// blank or zero.
			widget.SetupWidget(i,string.Empty,hostData[i].guid,0,0,string.Empty,gameObject);
		}
	}
	
	void StartServer()
	{
		print("Starting Server");
		
		// NAT punch-through is requested only when the machine has no public address.
		bool useNat = !Network.HavePublicAddress();
		
		// One allowed connection means a lobby holds the host plus a single client.
		Network.InitializeServer(1,listenPort,useNat);

		// The host is always seat 0, and clients receive theirs from StartGame.
		SetPlayerIndex(0);

		// Resets the arena to the first one. The sync RPC inside has no one to reach yet, because
		// nobody has connected.
		SelectArena(0);

		SetPanel(1);
	}

	string LocalIpAddress()
	{
		System.Net.IPHostEntry host;
		string localIP = string.Empty;
		host = System.Net.Dns.GetHostEntry(System.Net.Dns.GetHostName());
		foreach (System.Net.IPAddress ip in host.AddressList)
		{
			// Picks the first address whose first dotted part is 192, for example 192.168.1.20. If
			// none matches, the empty string is returned.
			string[] ipValues = ip.ToString().Split('.');
			if (ipValues[0] == "192")
			{
				localIP = ip.ToString();
				print(localIP);
				break;
			}
		}
		
		return localIP;
	}

	void ConnectToServer(string ip)
	{
		Debug.Log("Connecting To Server");
		// Connect directly using IP and port. Connection status will be reported via OnConnectedToServer and OnFailedToConnect
		Network.Connect(ip, listenPort);
	}

	bool TestConnection(string ip)
	{

		Network.connectionTesterIP = ip;

		Network.connectionTesterPort = listenPort;

		// Only Error and PublicIPNoServerStarted show a popup and return false, so every other
		// status, including an undetermined one, counts as success.
		ConnectionTesterStatus status = Network.TestConnection();

		if(status == ConnectionTesterStatus.Error)
		{
			PopupManager.instance.Show(Localization.Get("network_error"),null,Localization.Get("ok"),null,string.Empty);

			return false;
		}
		else if(status == ConnectionTesterStatus.PublicIPNoServerStarted)
		{
			PopupManager.instance.Show(Localization.Get("network_error_no_server"),null,Localization.Get("ok"),null,string.Empty);

			return false;
		}

		return true;
	}

	void ShowHelp()
	{
		PopupManager.instance.Show(Localization.Get("multiplayer_help"),null,Localization.Get("ok"),null,string.Empty);
	}

	void SetPressed(int index)
	{
		selectedHost = index;
	}

	void CreateGame()
	{
		StartServer();
	}

	void JoinGame()
	{
		print("Joining Game");

		// InputIP is passed as the callback that receives the entered text.
		TextboxManager.instance.Open(Localization.Get("enter_ip"),InputIP,"192.168...");
	}

	public void ExitMultiplayer()
	{
		// Remote bots are display copies made in SetPlayerInfo, so they are torn down. The local
		// entry is the garage's own bot and is left alone.
		for(int i = 0; i < playerBots.Count; i++)
		{
			if(playerBots[i].Key != Network.player)
			{
				if(playerBots[i].Value != null){
					playerBots[i].Value.DestroyAllPieces();
					Destroy(playerBots[i].Value.gameObject);
				}
			}
		}
		// With playerBots empty again, OnApplicationPause and OnApplicationQuit see no session
		// left.
		playerBots = new List<KeyValuePair<NetworkPlayer, BotCore>>();
		playersReady = new List<KeyValuePair<NetworkPlayer, bool>>();
		players = new List<NetworkPlayer>();
		ready = false;
		Network.Disconnect();
	}

	public void InputIP(string ip)
	{
		if(string.IsNullOrEmpty(ip)) return;

		serverIP = ip;
		
		Network.connectionTesterIP = serverIP;
		
		Network.connectionTesterPort = listenPort;

		// The popup's cancel button runs ExitMultiplayer, which drops the pending connection. On
		// success, OnConnectedToServer dismisses this popup.
		PopupManager.instance.Show(Localization.Get("connecting_to_game"),ExitMultiplayer,Localization.Get("cancel"),null,string.Empty);
		
		ConnectToServer(serverIP);
	}

	[RPC]
	public void NotifyJoinGame(string playerName,string botInformation)
	{
		print("Player " + playerName + "joined the game.");
	}
	
	[RPC]
	public void SetPlayerIndex(int index)
	{
		// The host sets 0 for itself in StartServer, and clients receive 1, 2 and so on from the
		// host in StartGame.
		GameSettings.instance.multiplayerIndex = index;
	}

	void SendPlayerBot()
	{
		BattlebotUtils.BotInformation botInfo = GameKeys.LoadSelectedBattlebot();
		// The game version travels with the bot text, so the receiver can reject a mismatch before
		// building anything.
		networkView.RPC("SetPlayerInfo",RPCMode.Others,GameConstants.CurrentVersion,BattlebotUtils.BattlebotToString(botInfo));
	}

	[RPC]
	private void PlayerDisconnected(NetworkMessageInfo info)
	{
		RemovePlayer(info.sender);
	}

	private void RemovePlayer(NetworkPlayer player)
	{
		players.Remove(player);	
		for(int i = 0; i < playersReady.Count; i++)
		{
			if(playersReady[i].Key == player)
			{
				playersReady.RemoveAt(i);
				break;
			}
		}

		// SetPlayerInfo names the remote display bot after its owner's IP, so this lookup finds
		// it. If no such object exists, nothing is destroyed.
		GameObject botObj = GameObject.Find(player.ipAddress);

		if(botObj)
		{
			BotCore core = botObj.GetComponent<BotCore>();
			core.DestroyAllPieces();
			Destroy(botObj);
		}

		for(int i = 0; i < playerBots.Count; i++)
		{
			if(playerBots[i].Key == player)
			{
				// Clears the name slot at the same position as the entry being removed.
				botNames[i].text = string.Empty;
				playerBots.RemoveAt(i);
			}
		}
	}

	public void SelectArena(int arena)
	{
		GameSettings.instance.multiplayerLevel = arena;

		// arena must be a valid index into arenaIcons, because this method does no range check,
		// unlike SyncSettings.
		arenaTexture.mainTexture = arenaIcons[arena];

		UpdateClientSettings();
	}

	public void NextArena()
	{
		// Only the host changes the arena, and clients follow it through SyncSettings.
		if(!Network.isServer) return;

		// Wraps to the first arena. With three level names, level 1 goes to 2 and level 2 goes to
		// 0.
		if((GameSettings.instance.multiplayerLevel + 1) >= GameSettings.instance.multiplayerLevelNames.Length)
		{
			SelectArena(0);
		}
		else
		{
			SelectArena(GameSettings.instance.multiplayerLevel + 1);
		}
	}

	void UpdateClientSettings()
	{
		networkView.RPC("SyncSettings",RPCMode.Others,GameSettings.instance.multiplayerLevel);
	}

	[RPC]
	void SyncSettings(int arena)
	{
		// Out-of-range values are dropped, so a client with fewer arenas keeps its current one.
		if(arena < 0 || arena >= arenaIcons.Length || arena >= GameSettings.instance.multiplayerLevelNames.Length) return;

		GameSettings.instance.multiplayerLevel = arena;
		
		arenaTexture.mainTexture = arenaIcons[arena];
	}

	[RPC]
	public void StartGame()
	{
		// A client counts the host as a connection, so this only stops a host that nobody has
		// joined.
		if(Network.connections.Length == 0)
		{
			PopupManager.instance.Show(Localization.Get("need_more_players"),null,Localization.Get("ok"),null,string.Empty);
			return;
		}

		if(Network.isServer)
		{
			// Seats follow connection order, so the first client in players gets 1.
			for(int i = 0; i < players.Count; i++)
			{
				networkView.RPC("SetPlayerIndex",players[i],i + 1);
			}
			
			// The same RPC name runs this method on the clients, where isServer is false and only
			// the local scene change below happens.
			networkView.RPC("StartGame",RPCMode.Others);
		}

		GameSettings.instance.isMultiplayer = true;
		
		TournmentManager.instance.SelectQuickMatch();
		
		UITransitionManager.instance.BringLevel(GameConstants.battleSceneName);
		
		PopupManager.instance.Dismiss();
	}

	public void SetReady()
	{
		ready = true; 
		// The host starts at once if every remote flag is already true. Otherwise SetPlayerReady
		// starts the game when the last flag arrives.
		if(Network.isServer)
		{
			bool start = true;

			for(int i = 0; i < playersReady.Count; i++)
			{
				if(playersReady[i].Value == false) 
				{
					start = false;
					break;
				}
			}

			if(start)
			{
				StartGame();
			}
		}
		else
		{
			// With a single client, Others reaches just the host.
			networkView.RPC("SetPlayerReady", RPCMode.Others);
		}
	}

	[RPC]
	private void SetPlayerReady(NetworkMessageInfo info)
	{
		for(int i = 0; i < playersReady.Count; i++)
		{
			if(playersReady[i].Key == info.sender)
			{
				// KeyValuePair is immutable, so the whole entry is replaced to flip the flag.
				playersReady[i] = new KeyValuePair<NetworkPlayer, bool>(info.sender, true);
				break;
			}
		}

		// The game starts only if the host has pressed ready too, using the same all-ready check
		// as SetReady.
		if(Network.isServer && ready)
		{
			bool start = true;
			
			for(int i = 0; i < playersReady.Count; i++)
			{
				if(playersReady[i].Value == false) 
				{
					start = false;
					break;
				}
			}

			if(start)
			{
				StartGame();
			}

		}
	}
	
	[RPC]
	void SetPlayerBot(string bot,NetworkMessageInfo info)
	{
		// Any call to this RPC is handled as a version mismatch. The host sends the sender
		// HostLeftGame, and a client leaves on its own.
		PopupManager.instance.Show(Localization.Get("multiplayer_version_dont_match"),null,Localization.Get("ok"),null,string.Empty);
		
		if(Network.isServer)
		{
			networkView.RPC("HostLeftGame", info.sender);
		}
		else
		{
			ExitMultiplayer();
			SetPanel(0);
		}
	}

	[RPC]
	void SetPlayerInfo(int version,string bot,NetworkMessageInfo info)
	{
		if(Network.isServer)
		{
			// On a mismatch the host rejects the client with VersionDontMatch and builds no bot.
			if(version != GameConstants.CurrentVersion)
			{
				PopupManager.instance.Show(Localization.Get("multiplayer_version_dont_match"),null,Localization.Get("ok"),null,string.Empty);
				networkView.RPC("VersionDontMatch",info.sender,GameConstants.CurrentVersion);
				return;
			}
		}
		else
		{
			if(version != GameConstants.CurrentVersion)
			{
				PopupManager.instance.Show(Localization.Get("multiplayer_version_dont_match"),null,Localization.Get("ok"),null,string.Empty);
				return;
			}
		}

		// With one peer connected this is 1 on both sides, because the host counts the client and
		// the client counts the host. The remote bot therefore takes pivot and name slot 1, and
		// slot 0 keeps the local bot.
		int index = Network.connections.Length;

		print("Set player bot " + index);

		BattlebotUtils.BotInformation botInfo = BattlebotUtils.LoadBattlebot(bot);

		BotCore core = BattlebotUtils.InstantiateBattlebot(botInfo,botPivots[index].position,Quaternion.identity,false);

		playerBots.Add(new KeyValuePair<NetworkPlayer, BotCore>(info.sender,core));

		// Frozen so the display bot stays on its pivot.
		core.rigidbody.constraints = RigidbodyConstraints.FreezeAll;

		core.cached_transform.parent = botPivots[index].transform;
		// Naming the object by IP lets RemovePlayer find it with GameObject.Find.
		core.name = info.sender.ipAddress;

		botNames[index].text = botInfo.Name;
	}

	[RPC]
	void VersionDontMatch(int version,NetworkMessageInfo info)
	{
		ExitMultiplayer();
		SetPanel(0);
		PopupManager.instance.Show(Localization.Get("multiplayer_version_dont_match"),null,Localization.Get("ok"),null,string.Empty);
	}

	void SetPanel(int index)
	{
		// Exactly the panel at index stays active, and every other panel is hidden.
		for(int i = 0; i < multiplayerPanels.Length; i++)
		{
			if(i == index)
			{
				multiplayerPanels[i].SetActive(true);
			}
			else
			{
				multiplayerPanels[i].SetActive(false);
			}
		}

		// Panel 0 hides the bot displays. Panel 1 shows them and writes the local bot's name into
		// slot 0; other indexes only switch panels.
		if(index == 0)
		{
			for(int i = 0; i < botDisplays.Length; i++)
			{
				botDisplays[i].SetActive(false);
			}
			BackgroundManager.instance.SelectBackground(2);
		}
		
		if(index == 1)
		{
			for(int i = 0; i < botDisplays.Length; i++)
			{
				botDisplays[i].SetActive(true);
			}
			BackgroundManager.instance.SelectBackground(3);

			botNames[0].text = GameKeys.LoadSelectedBattlebot().Name;
		}
	}

	void DisconnectFromGame()
	{
		// The host tells everyone the game is over, while a client reports only itself as gone.
		// Both then clean up locally.
		if(Network.isServer)
		{
			networkView.RPC("HostLeftGame",RPCMode.Others);
		}
		else
		{
			networkView.RPC("PlayerDisconnected",RPCMode.Others);
		}
		ExitMultiplayer();
		SetPanel(0);
	}

	[RPC]
	void HostLeftGame()
	{
		// On a client this also sends PlayerDisconnected back before leaving.
		DisconnectFromGame();
		PopupManager.instance.Show(Localization.Get("host_left"),null,Localization.Get("ok"),null,string.Empty);
	}

	void OnConnectedToServer()
	{
		playersReady = new List<KeyValuePair<NetworkPlayer, bool>>();

		BattlebotUtils.BotInformation playerBot = GameKeys.LoadSelectedBattlebot();

		// Registers the local player with the garage's current bot, which ExitMultiplayer later
		// skips.
		playerBots.Add(new KeyValuePair<NetworkPlayer, BotCore>(Network.player,MainMenu.instance.garage.selected_core));

		SetPanel(1);
		
		PopupManager.instance.Dismiss();

		Invoke("SendPlayerBot",0.5f);
	}
	
	void OnFailedToConnect(NetworkConnectionError error)
	{
		if(Network.isServer) return;

		Debug.LogWarning("Failed to connect to server: " + error);
		PopupManager.instance.Show("Failed to connect to server: " + error, 
		                           null,
		                           "continue",
		                           null,
		                           string.Empty);
	}
	
	void OnServerInitialized()
	{
		playersReady = new List<KeyValuePair<NetworkPlayer, bool>>();

		Debug.LogWarning("Server initialized!");

		playerBots.Add(new KeyValuePair<NetworkPlayer, BotCore>(Network.player,MainMenu.instance.garage.selected_core));
		
		SetPanel(1);

		// Shows the address a client has to type at JoinGame's prompt.
		ipLabel.text = "IP: " + Network.player.ipAddress;
	}
	
	void OnPlayerConnected(NetworkPlayer player)
	{
		print("Player Connected: " + player.ipAddress);

		// Clears any entries still held for this player before fresh ones are added.
		RemovePlayer(player);

		if(Network.isServer)
		{
			players.Add(player);

			UpdateClientSettings();
		}

		// OnPlayerConnected fires on the host only, so this list is filled only there.
		playersReady.Add(new KeyValuePair<NetworkPlayer, bool>(player, false));

		if(ready){
			networkView.RPC("SetPlayerReady", player);
		}

		// The host sends its own bot to the newcomer, just as a client does from
		// OnConnectedToServer.
		Invoke("SendPlayerBot",0.5f);

		print("Player Connected: " + player.ipAddress);
	}

	void OnPlayerDisconnected(NetworkPlayer player)
	{
		RemovePlayer(player);
	}

	void OnApplicationPause(bool paused)
	{
		if(paused)
		{
			// A non-empty playerBots means a session is open, so pausing the app leaves it.
			if(playerBots.Count > 0)
			{
				DisconnectFromGame();
			}
		}
	}
	
	void OnApplicationQuit()
	{
		if(playerBots.Count > 0)
		{
			DisconnectFromGame();
		}
	}
}
