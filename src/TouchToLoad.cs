/*
 * Waits for any touch, key or listed joystick button on a start screen, then moves on once, after
 * a short delay, to either the main menu or the tutorial tournament.
 */
using UnityEngine;

public class TouchToLoad : MonoBehaviour {

	// Use this for initialization
	bool enableLoad;
	void Start () {
		// Input is ignored for the first 1.1 seconds, until EnableLoad sets the flag.
		Invoke("EnableLoad",1.1f);

		AdManager.CacheInterstitial();
	}
	
	void EnableLoad()
	{
		enableLoad = true;
	}
	void OnGUI () {
		// OnGUI can run several times per frame, so the flag cleared in Continue keeps the
		// transition from firing twice.
		if(InputManager.TouchBegan() || Input.anyKeyDown || Input.GetKey("joystick 1 button 7") || Input.GetKey("joystick 1 button 0"))
			Continue();
	}

	void Continue()
	{
		if(enableLoad)
		{
			enableLoad = false;
			// The tutorial tournament plays only when both tutorial flags are enabled; if either
			// is disabled, the main menu loads.
			if(!GameKeys.GetTutorialEnabled("tutorial_hud") || !GameKeys.GetTutorialEnabled("tutorial_gamepad"))
				UITransitionManager.instance.BringLevel(GameConstants.mainMenuSceneName);
			else
				TournmentManager.instance.PlayTutorialTournament();
		}
	}
}
