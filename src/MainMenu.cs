using UnityEngine;

/// <summary>
/// Main menu scene. Opening the garage is left to the menu's buttons (Garage.ShowGarage).
/// </summary>
public class MainMenu : MonoBehaviour
{
	public static MainMenu instance;

	public Garage garage;
	public LadderUIManager ladderUI;
	public TutorialManager tutorial;

	void Awake()
	{
		if(instance == null)
			instance = this;
		else
			Destroy(gameObject);
	}

	void OnDestroy()
	{
		if(instance == this)
			instance = null;
	}

	void Start()
	{
		// Back from an online match, the menu is single player again.
		GameSettings.instance.isMultiplayer = false;
		// Keys and pad start on the menu's first button; a tutorial or popup opened below selects its own.
		UIKeyNavigation first = transform.root.GetComponentInChildren<UIKeyNavigation>();
		if(first != null)
			UICamera.selectedObject = first.gameObject;
		if(ladderUI != null)
			ladderUI.Initialize();
		AdManager.ShowMenuInterstitial();
		if(tutorial != null)
			tutorial.CheckTutorial();
	}

	public void SetPlayerName(string playerName)
	{
		// An empty entry keeps the name there is.
		if(!string.IsNullOrEmpty(playerName))
			GameKeys.SetPlayerName(playerName);
		// The ladder's rows were built at Start: the player's row shows the name now held.
		if(ladderUI != null)
			ladderUI.ladderGrid.transform.GetChild(LadderManager.PlayerLadderPosition).GetComponent<LadderBotUI>().labelNamePlayer.text = GameKeys.GetPlayerName();
		if(tutorial != null)
			tutorial.NextStep();
	}
}
