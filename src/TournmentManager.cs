using UnityEngine;

/// <summary>
/// Kept across scene loads: holds the tournament being played from the menu (or title, or duel
/// screen) into the battle scene. The structures it owns sit under its object.
/// </summary>
public class TournmentManager : MonoBehaviour
{
	public static TournmentManager instance;

	public TournmentStructure currentTournment;
	public TournmentStructure ladderMatch;
	public TournmentStructure tutorialTournment;
	public TournmentStructure quickMatchTournment;

	// Written by the garage; for entry checks against a structure's min/max weight and damage.
	public float currentPlayerBotWeight;
	public float currentPlayerBotDamage;

	// A structure from another scene (the duel screen's), moved under this object to outlive the
	// load. Only the latest one is kept.
	private TournmentStructure m_adopted;

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(gameObject);
		}
	}

	void OnDestroy()
	{
		if(instance == this)
		{
			instance = null;
		}
	}

	public void SelectTournment(TournmentStructure tournment)
	{
		KeepAlive(tournment);
		currentTournment = tournment;
		currentTournment.currentMatch = 0;
		GameSettings.instance.isMultiplayer = false;
	}

	/// <summary>
	/// Online match: isMultiplayer is already set by the caller.
	/// </summary>
	public void SelectQuickMatch()
	{
		currentTournment = quickMatchTournment;
		currentTournment.currentMatch = 0;
	}

	/// <summary>
	/// Starts a tournament from its first match, in one of its arenas.
	/// </summary>
	public void PlayTournament(TournmentStructure tournment)
	{
		SelectTournment(tournment);
		GameSettings.instance.selectedArena = currentTournment.GetArenaName();
		UITransitionManager.instance.BringLevel(GameConstants.battleSceneName);
	}

	public void PlayTutorialTournament()
	{
		PlayTournament(tutorialTournment);
	}

	private void KeepAlive(TournmentStructure tournment)
	{
		if(tournment == null || tournment.transform.root == transform.root)
			return;
		if(m_adopted != null && m_adopted != tournment)
			Destroy(m_adopted.gameObject);
		m_adopted = tournment;
		tournment.transform.parent = transform;
	}
}
