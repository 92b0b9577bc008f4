using UnityEngine;

/// <summary>
/// Kept across scene loads. BringLevel covers the screen and loads the scene; the cover is taken
/// away in the first Update after the load. An online battle keeps it until BattleSceneManager
/// calls Dismiss, when every player is ready.
/// </summary>
public class UITransitionManager : MonoBehaviour
{
	public static UITransitionManager instance;

	// Covers the screen during a load. Keep it under this object so it survives the load.
	public GameObject cover;

	// An object of the scene being left. Loading destroys it, also when the same scene is
	// reloaded, so its loss marks the end of the load.
	private GameObject m_sceneMarker;
	private bool m_loading;
	private string m_level;

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
			DontDestroyOnLoad(gameObject);
			if(cover != null)
				cover.SetActive(false);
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

	public void BringLevel(string scene)
	{
		if(cover != null)
			cover.SetActive(true);
		m_level = scene;
		m_sceneMarker = new GameObject("UITransitionSceneMarker");
		m_loading = true;
		Application.LoadLevel(scene);
	}

	void Update()
	{
		if(!m_loading || m_sceneMarker != null)
			return;
		m_loading = false;
		// Online, the battle scene waits for the other players before it is shown.
		if(GameSettings.instance != null && GameSettings.instance.isMultiplayer && m_level == GameConstants.battleSceneName)
			return;
		Dismiss();
	}

	public void Dismiss()
	{
		m_loading = false;
		if(cover != null)
			cover.SetActive(false);
	}
}
