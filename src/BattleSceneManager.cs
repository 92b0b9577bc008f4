/*
 * Runs one battle scene. It loads the arena additively and spawns the player's bot, plus either an
 * AI-driven tournament challenger or the networked opponents. It then frames each bot in turn
 * before the rumble intro and StartBattle activate them. In multiplayer, RPC counters hold back
 * spawning and the intro until peers have loaded and reported ready, with a 28-second fallback.
 * Update runs the battle clock and settles an expired match by health; OnBotDestroyed ends the
 * battle with slow motion, the winner's animation and PostMatch rewards. botsInBattle, playerCore
 * and the camera pivot are shared by every phase.
 */
using System;
using System.Collections;using System.Collections.Generic;
using UnityEngine;

public class BattleSceneManager : MonoBehaviour{
	public static BattleSceneManager instance;
	
	public TutorialManager tutorialHUD, tutorialGamePad;
	
	public UISlider [] HealthBars, EnergyBars;
	public UILabel [] botNames;
	
	public BotCore playerCore;
	public GameObject [] activationButtons;
	public GameObject activationButtonsGroup, joystickGroup;
	public UISprite [] playerWeaponIcons;
	public UILabel labelTimer, labelPause;
	
	/// <summary>
	/// Start of the countdown; set in Awake and reset by Rumble, so the clock counts battleTime
	/// seconds from the rumble.
	/// </summary>
	private float timeStarted;
	
	public Transform cameraPivot;
	
	public MusicPlayer musicPlayer;
	public AudioClip musicVictory, musicDefeat, musicOpening, musicRumble;
	public AudioClip voiceRumble, voiceReady, voiceWinner, voiceDefeat;
	
	public TweenAlpha hudAlpha;
	public GameObject rumbleTweens;
	
	bool playerVictory;
	public Transform BattleCameraTransform{
		get{
			return battleCameraTransform;
		}
	}
	[SerializeField] private Transform battleCameraTransform;
	private SmoothFollow battleCameraSmoothFollow;
	private Rigidbody battleCameraBody;
	
	private List<Transform> botsInBattle;
	
	private bool tournmentOver;
	
	/// <summary>
	/// Index of the next bot to frame during the intro; each ShowOffChallengers call advances it by
	/// one.
	/// </summary>
	private int showoff_index = 0;
	
	/// <summary>
	/// True from Rumble until BattleEnded; while set, BattleCameraBehaviour keeps all bots framed.
	/// </summary>
	private bool battle_camera;
	
	private bool m_comeraCollision;
	private bool battleEnded;
	/// <summary>
	/// Ready signals counted by SetPlayerReady, including this player's own.
	/// </summary>
	private int multiplayers_ready = 0;
	
	/// <summary>
	/// Set at the end of Start; the volume setters ignore slider callbacks until then, so assigning
	/// the sliders their saved values does not write settings back.
	/// </summary>
	private bool m_initialized;
	private bool m_initializedBots;
	/// <summary>
	/// Load reports counted by the two scene-loaded RPCs; InitiateBots runs once it reaches the
	/// connection count.
	/// </summary>
	private int playersLoaded;
	
	float timeRemaining = 99;
	float cameraDamping = 6;
	float cameraDistanceDamping = 0.35f;
	float cameraRotationDamping = 0.5f;
	/// <summary>
	/// Added to the player's distance from the bots' centre to form the battle camera's distance
	/// target.
	/// </summary>
	float cameraMinDistance = 200.0f;
	
	[SerializeField] private UIPanel hudPanel;
	
	public TweenGroupManager pauseTweenGroup;
	public UISlider sliderVolumeMaster;
	public UISlider sliderVolumeMusic;
	
	void Awake(){
		timeStarted = Time.time;
		// Only the first instance loads the arena, so a duplicate manager cannot stack a second
		// copy of the level.
		if(instance==null){
			instance = this;
			AudioManager.instance.StopMusic();
			if(!GameSettings.instance.isMultiplayer){
				Application.LoadLevelAdditive(GameSettings.instance.selectedArena);
			}else{
				Application.LoadLevelAdditive(GameSettings.instance.GetMultiplayerLevelName());
			}
		}
		// Resets speed, since PauseGame sets it to 0 and BattleEnded to 0.2, so a reloaded scene
		// starts at normal speed.
		Time.timeScale=1;
	}
	
	void OnDestroy(){
		if(instance==this){
			instance=null;
		}
	}
	
	void Start(){
		sliderVolumeMaster.value = GameSettings.instance.VolumeMaster;
		sliderVolumeMusic.value = GameSettings.instance.VolumeMusic_unchanged;
		Color ambientColor = RenderSettings.fogColor;
		// The fog takes the colour of the last directional light found, or keeps its own colour
		// when there is none.
		Light [] lights =  FindObjectsOfType(typeof(Light)) as Light [];
		for(int i=0;i<lights.Length;i++){
			if(lights[i].type == LightType.Directional){
				ambientColor = lights[i].color;
			}
		}
		RenderSettings.fogColor = ambientColor;
		// Detaches the pivot so it can be moved freely and parented to each bot in turn.
		cameraPivot.parent = null;
		battleCameraSmoothFollow = battleCameraTransform.GetComponent<SmoothFollow>();
		battleCameraBody = battleCameraTransform.rigidbody;
		// Single player spawns at once and schedules the intro; multiplayer waits for the load
		// handshake instead and hides the pause label, since PauseGame does nothing there.
		if(!GameSettings.instance.isMultiplayer){
			InitiateBots();
			Invoke("ShowOffChallengers",0.5f);
			Invoke("IntroMusic",0.2f);
		}else{
			labelPause.cachedGameObject.SetActive(false);
		}
		battleCameraSmoothFollow.target = cameraPivot;
		UIWidget [] joystickWidgets = joystickGroup.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in joystickWidgets){
			widget.alpha *= GameSettings.instance.GetJoystickOpacity;
		}
		UIWidget [] buttonWidgets = activationButtonsGroup.GetComponentsInChildren<UIWidget>();
		foreach(UIWidget widget in buttonWidgets){
			widget.alpha *= GameSettings.instance.GetHudButtonsOpacity;
		}
		AdManager.HideBanner();
		m_initialized=true;
		if(GameSettings.instance.isMultiplayer){
			// Reports this client as loaded; the server answers through DidPlayerLoadedScene.
			networkView.RPC("DidPlayerLoadedScene",RPCMode.Server);
		}
	}
	
	#region Multiplayer
	
	/// <summary>
	/// Server side of the load handshake: replies to the sender only if this scene has finished
	/// Start, and spawns once the count reaches the number of connections.
	/// </summary>
	[RPC] void DidPlayerLoadedScene(NetworkMessageInfo info){
		playersLoaded++;
		if(m_initialized){
			networkView.RPC("PlayerLoadedScene",info.sender);
		}
		if(playersLoaded>=Network.connections.Length){
			InitiateBots();
		}
	}
	
	/// <summary>
	/// Client side: with only the server in its connections, the server's single reply lets the
	/// client spawn.
	/// </summary>
	[RPC] void PlayerLoadedScene(NetworkMessageInfo info){
		playersLoaded++;
		if(playersLoaded>=Network.connections.Length){
			InitiateBots();
		}
	}
	
	#endregion
	
	private void InitiateBots(){
		// Both counters can reach their threshold more than once, so later calls return here.
		if(m_initializedBots)return;
		botsInBattle = new List<Transform>();
		BattlebotUtils.BotInformation playerInfo = GameKeys.LoadSelectedBattlebot ();
		if(!GameSettings.instance.isMultiplayer){
			// The player takes spawn point 0 and the challenger spawn point 1, each lifted one
			// unit.
			BotCore playerBot = BattlebotUtils.InstantiateBattlebot(playerInfo, EnvironmentManager.instance.spawnPoints [0].position + Vector3.up, EnvironmentManager.instance.spawnPoints [0].rotation, false);
			botsInBattle.Add (playerBot.cached_transform);
			playerCore = playerBot;
			playerBot.name = playerInfo.Name;
			
			playerBot.SetSkin(GameKeys.GetCoreSkin(playerBot.id));
			
			playerBot.SetHealthBar(HealthBars [0]);
			playerBot.SetEnergyBar(EnergyBars [0]);
			botNames[0].text = playerInfo.Name;
			
			battleCameraTransform.GetComponent<SmoothFollow>().target = playerBot.transform;
			
			InputHandler.instance.ControlledCore = playerBot;
			
			for(int i=0; i<activationButtons.Length; i++){
				// Hides the button for an empty or non-activable slot; pieces must have at least
				// as many entries as activationButtons.
				if(playerCore.pieces[i] == null || !playerCore.pieces[i].isActivable){
					activationButtons[i].SetActive(false);
				}else{
					Vector3 originalScale = playerWeaponIcons[i].cachedTransform.localScale;
					playerWeaponIcons[i].spriteName = playerCore.pieces[i].iconID;
					// MakePixelPerfect resizes the icon to its sprite, then the saved scale is put
					// back so the layout does not change.
					playerWeaponIcons[i].MakePixelPerfect();
					playerWeaponIcons[i].cachedTransform.localScale = originalScale;
					playerWeaponIcons[i].color = Color.white;
				}
			}
			
			BattlebotUtils.BotInformation challengerInfo = TournmentManager.instance.currentTournment.GetChallenger();
			BotCore challengerBot = BattlebotUtils.InstantiateBattlebot(challengerInfo, EnvironmentManager.instance.spawnPoints [1].position + Vector3.up, EnvironmentManager.instance.spawnPoints [1].rotation, false);
			botsInBattle.Add (challengerBot.cached_transform);
			challengerBot.name = challengerInfo.Name;
			challengerBot.SetSkin(challengerInfo.Skin);
			challengerBot.SetPercentualDamage(TournmentManager.instance.currentTournment.enemyPercentualDamage);
			challengerBot.SetPercentualHealth(TournmentManager.instance.currentTournment.enemyPercentualHealth);
			
			challengerBot.SetHealthBar(HealthBars [1]);
			challengerBot.SetEnergyBar(EnergyBars [1]);
			botNames[1].text = challengerInfo.Name;
			
			AIBehaviour aib = gameObject.AddComponent<AIBehaviour>();
			// With FreezeEnemy set, the AI component is still added but is given no cores to
			// drive.
			if(!GameConstants.FreezeEnemy){
				aib.SetControlledCore(challengerBot);
				aib.SetTargetCore(playerBot);
			}
			playerCore.OnHealthSet += VibrateDamage;
		}else{
			//multiplayer
			BotCore [] networkBattlebots = FindObjectsOfType(typeof(BotCore)) as BotCore [];
			playerCore = BattlebotUtils.InstantiateBattlebot(playerInfo, EnvironmentManager.instance.spawnPoints [GameSettings.instance.multiplayerIndex].position, EnvironmentManager.instance.spawnPoints [GameSettings.instance.multiplayerIndex].rotation, true);
			
			playerCore.SetBotName(playerInfo.Name);
			
			playerCore.SetHealthBar(HealthBars [0]);
			playerCore.SetEnergyBar(EnergyBars [0]);
			botNames[0].text = playerCore.name;
			
			botsInBattle = new List<Transform>();
			botsInBattle.Add(playerCore.cached_transform);
			for(int i=0;i<networkBattlebots.Length;i++){
				botsInBattle.Add(networkBattlebots[i].cached_transform);
				
				networkBattlebots[i].SetHealthBar(HealthBars [i+1]);
				networkBattlebots[i].SetEnergyBar(EnergyBars [i+1]);
				botNames[i+1].text = networkBattlebots[i].name;
			}
			
			for(int i=0; i<activationButtons.Length; i++){
				if(playerCore.pieces[i] == null || !playerCore.pieces[i].isActivable){
					activationButtons[i].SetActive(false);
				}
			}
			
			InputHandler.instance.ControlledCore = playerCore;
			networkView.RPC("OnBattlebotCreated",RPCMode.Server);
			// After 3 seconds, one call counts this player ready on the others and the other
			// counts it locally. TimeOutDisconnect fires at 28 seconds unless ShowOffChallengers
			// cancels it first.
			Invoke("SyncPlayerReady",3);
			Invoke("SetPlayerReady",3);
			
			Invoke("TimeOutDisconnect",28);
		}
		
		Time.timeScale = 1;
		// A JoystickNGUI must exist in the scene; a pointer joystick steers relative to the
		// player's facing.
		JoystickNGUI joystick = FindObjectOfType(typeof(JoystickNGUI)) as JoystickNGUI;
		if(GameSettings.instance.GetPointerJoystick){
			joystick.SetRotationTransform(playerCore.transform);
		}
		joystick.m_jumpToPressedPosition =  !GameSettings.instance.GetFixedJoystick;
		m_initializedBots = true;
	}
	
	void VibrateDamage(int damage, bool ignoreArmor, bool affectCore){
		Vibrate();
	}
	
	void Vibrate(){
	}
	
	/// <summary>
	/// Fallback when the intro has not begun within 28 seconds: drops the connection, switches back
	/// to single-player mode, offers a return to the menu and parks the camera behind the player.
	/// </summary>
	void TimeOutDisconnect(){
		Network.Disconnect ();
		GameSettings.instance.isMultiplayer = false;
		UITransitionManager.instance.Dismiss();
		PopupManager.instance.Show (Localization.Get("network_player_failed"),ReturnToMenu,Localization.Get("ok"),null,string.Empty);
		cameraPivot.parent = playerCore.cached_transform;
		cameraPivot.localPosition = Vector3.zero;
		battleCameraSmoothFollow.enabled = false;
		battleCameraTransform.parent = cameraPivot;
		battleCameraTransform.localPosition = new Vector3(0 , 15, -80);
		battleCameraTransform.localEulerAngles = new Vector3(0,0,0);
	}
	
	void ReturnToMenu(){
		UITransitionManager.instance.BringLevel(GameConstants.mainMenuSceneName);
	}
	
	void IntroMusic(){
		AudioManager.instance.PlayMusic(musicOpening,false);
		AudioManager.instance.PlaySound(gameObject,null,voiceReady,2.5f,false);
	}
	
	/// <summary>
	/// Each call frames the next bot from behind at (0,15,-80) and restarts the pivot's rotation
	/// tween; with two bots, the first two calls frame bots 0 and 1 and the third hands the camera
	/// back to SmoothFollow at distance 500 and starts Rumble.
	/// </summary>
	public void ShowOffChallengers(){
		if(GameSettings.instance.isMultiplayer){
			CancelInvoke("TimeOutDisconnect");
		}
		if(showoff_index < botsInBattle.Count){
			cameraPivot.parent = botsInBattle[showoff_index];
			cameraPivot.localPosition = Vector3.zero;
			battleCameraSmoothFollow.enabled = false;
			battleCameraTransform.parent = cameraPivot;
			battleCameraTransform.localPosition = new Vector3(0 , 15, -80);
			battleCameraTransform.localEulerAngles = new Vector3(0,0,0);
			TweenRotation tweenRotation =  cameraPivot.GetComponent<TweenRotation>();
			tweenRotation.ResetToBeginning();
			tweenRotation.Play(true);
			showoff_index++;
		}else{
			cameraPivot.parent = null;
			battleCameraTransform.parent = null;
			battleCameraSmoothFollow.enabled = true;
			battleCameraSmoothFollow.distance = 500;
			Rumble();
		}
	}
	
	/// <summary>
	/// Restarts the battle clock so intro time is not counted, and activates the battle camera;
	/// StartBattle follows one second later.
	/// </summary>
	public void Rumble(){
		timeStarted = Time.time;
		battle_camera = true;
		rumbleTweens.SetActive(true);
		
		hudAlpha.Play(true);
		AudioManager.instance.PlaySound(gameObject,null,musicRumble,0,false);
		AudioManager.instance.PlaySound(gameObject,null,voiceRumble,0,false);
		
		Invoke("StartBattle",1);
	}
	
	public void StartBattle () {
		// Restores rotation damping and turns off AutoRotate so the camera follows the player's
		// heading.
		AutoRotateCamera(false);
		for(int i=0;i<botsInBattle.Count;i++){
			botsInBattle[i].GetComponent<BotCore>().ActivateBattlebot();
		}
		if(musicPlayer){
			musicPlayer.PlayMusic();
		}
		// The gamepad tutorial is chosen when any joystick name is reported.
		if(Input.GetJoystickNames().Length>0){
			tutorialGamePad.CheckTutorial();
		}else{
			tutorialHUD.CheckTutorial();
		}
		AdManager.HideBanner();
	}
	
	/// <summary>
	/// Rebuilds the bot list from every BotCore in the scene, the player included, and reassigns
	/// HUD slots: slot 0 to the player and slot i+1 to the i-th other bot.
	/// </summary>
	[RPC] public void OnBattlebotCreated(){
		if(playerCore != null){
			botsInBattle = new List<Transform>();
			BotCore [] networkBattlebots = FindObjectsOfType(typeof(BotCore)) as BotCore [];
			List<BotCore> networkBattlebotsList = new List<BotCore>();
			for(int i=networkBattlebots.Length-1;i>=0;i--){
				if(networkBattlebots[i] != playerCore){
					networkBattlebotsList.Add(networkBattlebots[i]);
				}
				botsInBattle.Add(networkBattlebots[i].cached_transform);
			}
			
			playerCore.SetHealthBar(HealthBars [0]);
			playerCore.SetEnergyBar(EnergyBars [0]);
			botNames[0].text = playerCore.name;
			
			for(int i=networkBattlebotsList.Count-1;i>=0;i--){
				networkBattlebotsList[i].SetHealthBar(HealthBars [i+1]);
				networkBattlebotsList[i].SetEnergyBar(EnergyBars [i+1]);
				botNames[i+1].text = networkBattlebotsList[i].name;
			}
		}
	}
	
	/// <summary>
	/// Invoked locally and by every other peer through SyncPlayerReady; on reaching the threshold
	/// it starts the intro and activates all bots.
	/// </summary>
	[RPC] public void SetPlayerReady(){
		multiplayers_ready++;
		// Each side counts itself. With 2 connections, 3 ready calls start the intro; a client
		// (connections holds only the server) needs its own and the server's.
		if(multiplayers_ready>=Network.connections.Length+1){
			Invoke("ShowOffChallengers",0.1f);
			Invoke("IntroMusic",0.1f);
			UITransitionManager.instance.Dismiss();
			for(int i=0;i<botsInBattle.Count;i++){
				botsInBattle[i].GetComponent<BotCore>().ActivateBattlebot();
			}
		}
	}
	
	public void SyncPlayerReady(){
		networkView.RPC("SetPlayerReady",RPCMode.Others);
	}
	
	void Update(){
		BattleCameraBehaviour();
		timeRemaining = (timeStarted+GameSettings.instance.battleTime) - Time.time;
		if(timeRemaining>0){
			labelTimer.text = Mathf.Floor(timeRemaining).ToString();
		}else if(battleEnded==false){
			labelTimer.text = "0";
			// Time-out ruling: any opponent whose health share is at or below the player's is
			// destroyed, so a tie goes to the player; if any opponent is healthier, the player is
			// destroyed instead. Example: player 40%, opponent 55% → the player loses.
			float playerHealth = botsInBattle[0].GetComponent<BotCore>().GetPercentualHealth();
			bool someoneIsMoreHealty = false;
			for(int i=1;i<botsInBattle.Count;i++){
				float challengerHealth = botsInBattle[i].GetComponent<BotCore>().GetPercentualHealth();
				if(challengerHealth <= playerHealth){
					botsInBattle[i].GetComponent<BotCore>().DestroyedEvent();
				}else{
					someoneIsMoreHealty=true;
				}
			}
			if(someoneIsMoreHealty){
				botsInBattle[0].GetComponent<BotCore>().DestroyedEvent();
			}
		}
		if(battleEnded){
			// Eases the 0.2 slow motion set by BattleEnded back toward normal speed.
			Time.timeScale = Mathf.Lerp(Time.timeScale,1,Time.deltaTime/2);
		}
		// Escape or gamepad button 10 toggles pause.
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown("joystick 1 button 10")){
			PauseGame();
		}
	}
	
	private void BattleCameraBehaviour(){
		if(battle_camera){
			Vector3 botsCenter = Vector3.zero;
			// The player's position is added on top of the list that already holds it, so the
			// player counts twice: bots at x=0 (player) and x=90 give a centre of (0+90+0)/3 = 30.
			for(int i=0;i<botsInBattle.Count;i++){
				botsCenter += botsInBattle[i].position;
			}
			botsCenter += playerCore.transform.position;
			botsCenter /= botsInBattle.Count + 1;
			cameraPivot.position = Vector3.Lerp(cameraPivot.position, botsCenter, Time.deltaTime * cameraDamping);
			cameraPivot.rotation = playerCore.cached_transform.rotation;
			float distanceProposal = battleCameraSmoothFollow.distance;
			if(!m_comeraCollision){
				// Target distance is the player's distance from the centre plus 200, taken 35% of
				// the way from the current distance; e.g. current 500, player 100 from centre →
				// 430. The camera then eases toward it by deltaTime×0.35.
				distanceProposal = Mathf.Lerp(distanceProposal,(Vector3.Distance(botsCenter,playerCore.cached_transform.position)+cameraMinDistance),cameraDistanceDamping);
			}else{
				// While the camera collides, the target drops to a close 100.
				distanceProposal = 100;
			}
			battleCameraSmoothFollow.distance = Mathf.Lerp(battleCameraSmoothFollow.distance, distanceProposal, Time.deltaTime * cameraDistanceDamping);
		}else if(battleEnded){
			// After the battle the pivot moves to the player and swings toward a view 160° around
			// it, kept level by zeroing pitch and roll, while the camera closes in to distance 80
			// and height 30.
			cameraPivot.position = Vector3.Lerp(cameraPivot.position, playerCore.cached_transform.position, Time.deltaTime);
			cameraPivot.rotation = Quaternion.Lerp(cameraPivot.rotation, Quaternion.Euler(playerCore.cached_transform.eulerAngles + new Vector3 (0 , 160 ,0)), Time.deltaTime);
			cameraPivot.eulerAngles = new Vector3(0, cameraPivot.eulerAngles.y, 0);
			battleCameraSmoothFollow.distance = Mathf.Lerp(battleCameraSmoothFollow.distance, 80, Time.deltaTime/3);
			battleCameraSmoothFollow.height = Mathf.Lerp(battleCameraSmoothFollow.height, 30, Time.deltaTime/3);
		}
	}
	
	public void CameraCollision(bool collision){
		m_comeraCollision = collision;
	}
	
	private void AutoRotateCamera(bool rotate){
		// While auto-rotating, SmoothFollow rotation damping is zeroed so it does not fight the
		// AutoRotate component.
		battleCameraSmoothFollow.rotationDamping = rotate? 0.0f : this.cameraRotationDamping;
		battleCameraTransform.GetComponent<AutoRotate>().enabled = rotate;
	}
	
	public void OnBotDestroyed(BotCore destroyedCore){
		// Only the first destroyed bot decides the outcome: losing the player's bot is a defeat
		// and losing any other bot is a victory.
		if(battleEnded)return;
		if(destroyedCore==playerCore){
			//show the player lost post match
			PostMatchManager.instance.ShowPostMatcth(false);
			playerVictory=false;
		}else{
			//show the player won post match
			PostMatchManager.instance.ShowPostMatcth(true);
			playerVictory=true;
		}
		BattleEnded();
		AdManager.ShowBanner();
	}
	
	void VictoryAnimation(){
		// Moves this object onto the winner and parents the winner to it before playing its
		// animation; index 0 is the player and index 1 the challenger.
		if(playerVictory){
			transform.position = botsInBattle[0].position;
			transform.rotation = botsInBattle[0].rotation;
			botsInBattle[0].parent = transform;
			botsInBattle[0].GetComponentInChildren<Animation>().Play();
		}else{
			transform.position = botsInBattle[1].position;
			transform.rotation = botsInBattle[1].rotation;
			botsInBattle[1].parent = transform;
			botsInBattle[1].GetComponentInChildren<Animation>().Play();
		}
	}
	
	public void BattleEnded(){
		if(GameSettings.instance.isMultiplayer){
			Network.Disconnect();
		}
		for(int i = 0; i < botsInBattle.Count ; i ++ ){
			botsInBattle[i].GetComponent<BotCore>().IsFuntional = false;
		}
		battle_camera = false;
		// Slow motion starts here; Invoke runs on scaled time, so PostMatch and VictoryAnimation
		// arrive later in real seconds than their nominal delays.
		Time.timeScale = 0.2f;
		hudAlpha.Play(false);
		battleEnded = true;
		battle_camera = false;
		Invoke("VictoryAnimation",1.5f);
		Invoke("PostMatch",1);
	}
	
	void PostMatch(){
		if(!playerVictory){
			//bot lost
			if(AudioManager.instance){
				AudioManager.instance.PlayMusic(musicDefeat,false);
				AudioManager.instance.PlaySound(gameObject,null,voiceDefeat,1,false);
			}
			tournmentOver = true;
		}else{
			//play was victorious!
			GameKeys.SetCoreVictory(playerCore.id);
			if(AudioManager.instance){
				AudioManager.instance.PlayMusic(musicVictory,false);
				AudioManager.instance.PlaySound(gameObject,null,voiceWinner,1,false);
			}
			int matchIndex = TournmentManager.instance.currentTournment.currentMatch;
			// Example with 3 matches: a win at index 2 ends the tournament only when there is no
			// boss challenger; with a boss the tournament continues to index 3, where the first
			// test ends it.
			if(matchIndex >= TournmentManager.instance.currentTournment.totalMatches){
				//atingiu o mata-mata final
				tournmentOver = true;
			}else if(matchIndex == TournmentManager.instance.currentTournment.totalMatches -1 && TournmentManager.instance.currentTournment.challengerBoss == null){
				//atingiu a luta final sem luta de desafiantes
				tournmentOver = true;
			}
			
			// Credits are paid only when the prize array has an entry for this match and that
			// entry is positive.
			if(TournmentManager.instance.currentTournment.prizeCredits.Length > matchIndex
				&& TournmentManager.instance.currentTournment.prizeCredits[matchIndex]>0){
				GameKeys.SetPlayerCredits(TournmentManager.instance.currentTournment.prizeCredits[matchIndex],false);
				PostMatchManager.instance.ShowRewardCredits(TournmentManager.instance.currentTournment.prizeCredits[matchIndex]);
			}
			
			if(tournmentOver){
				//mostar recompensas se houver
				if(TournmentManager.instance.currentTournment.ladderScoreReward>0){
					GameKeys.SetPlayerLadderScore(TournmentManager.instance.currentTournment.ladderScoreReward,false);
				}
				if(!string.IsNullOrEmpty(TournmentManager.instance.currentTournment.GetPrizePiece())){
					PostMatchManager.instance.ShowRewardPiece(TournmentManager.instance.currentTournment.GetPrizePiece());
				}
			}
		}
	}
	
	public void AdvanceTournment(){
		if(AudioManager.instance  != null){
			AudioManager.instance.StopAllSounds();
			AudioManager.instance.StopMusic();
		}
		if(tournmentOver){
			UITransitionManager.instance.BringLevel(GameConstants.mainMenuSceneName);
		}else{
			// Moves to the next match before reloading the battle scene, so the next GetChallenger
			// call sees the new index.
			TournmentManager.instance.currentTournment.currentMatch ++;
			UITransitionManager.instance.BringLevel(GameConstants.battleSceneName);
		}
	}
	
	public void PauseGame(){
		if(GameSettings.instance.isMultiplayer)return;
		
		// Acts as a toggle: a frozen clock means the game is paused, so this call resumes it.
		if(Time.timeScale == 0){
			ResumeGame();
		}else{
			pauseTweenGroup.gameObject.SetActive(true);
			pauseTweenGroup.ResetGroup();
			pauseTweenGroup.PlayGroup(true);
			Time.timeScale = 0;
			// Selects the first navigable control so a gamepad can drive the pause menu.
			UIKeyNavigation selected = pauseTweenGroup.gameObject.GetComponentInChildren<UIKeyNavigation>();
			if(selected != null)
				UICamera.selectedObject = selected.gameObject;
		}
	}
	
	public void ResumeGame(){
		UICamera.selectedObject = null;
		pauseTweenGroup.PlayGroup(false);
		Time.timeScale = 1;
	}
	
	public void SetVolumeMaster(float volume){
		if(m_initialized){
			GameSettings.instance.SetVolumeMaster(volume);
		}
	}
	
	public void SetVolumeMusic(float volume){
		if(m_initialized){
			GameSettings.instance.SetVolumeMusic(volume);
		}
	}
	
	public void Restart(){
		TournmentManager.instance.currentTournment.SetRestart();
		
		UITransitionManager.instance.BringLevel(GameConstants.battleSceneName);
	}
	
	public void QuitGame(){
		if(AudioManager.instance){
			AudioManager.instance.StopMusic();
			AudioManager.instance.StopAllSounds();
			Time.timeScale = 1;
		}
		
		UITransitionManager.instance.BringLevel(GameConstants.mainMenuSceneName);
	}
	
	/// <summary>
	/// Unity calls this on the server when a client drops; that client's bot is destroyed if still
	/// functional, ending the battle.
	/// </summary>
	void OnPlayerDisconnected (NetworkPlayer player) {
		for(int i=0;i<botsInBattle.Count;i++){
			if(botsInBattle[i].networkView.owner == player){
				BotCore core = botsInBattle[i].GetComponent<BotCore>();
				if(core.IsFuntional == true){
					core.DestroyedEvent();
				}
				break;
			}
		}
	}
	/// <summary>
	/// Same ruling when a peer reports its own departure before disconnecting.
	/// </summary>
	[RPC] void PlayerDisconnected (NetworkMessageInfo info) {
		for(int i=0;i<botsInBattle.Count;i++){
			if(botsInBattle[i].networkView.owner == info.sender){
				BotCore core = botsInBattle[i].GetComponent<BotCore>();
				if(core.IsFuntional == true){
					core.DestroyedEvent();
				}
				break;
			}
		}
	}
	void OnApplicationPause(bool pause){
		// Leaving the app mid-match in multiplayer forfeits: the server is told, the connection
		// dropped and the player's bot destroyed.
		if(pause && GameSettings.instance.isMultiplayer){
			networkView.RPC("PlayerDisconnected",RPCMode.Server);
			Network.Disconnect();
			playerCore.DestroyedEvent();
		}
	}
	void OnApplicationQuit(){
		if(GameSettings.instance.isMultiplayer){
			networkView.RPC("PlayerDisconnected",RPCMode.Server);
			Network.Disconnect();
		}
	}
}
