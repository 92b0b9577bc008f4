using UnityEngine;

/// <summary>
/// Kept across scene loads. Scene buttons (ButtonLoadScene) load through it, so the transition
/// cover is used when there is one.
/// </summary>
public class SceneManager : MonoBehaviour
{
	public static SceneManager instance;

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

	public void LoadScene(string sceneName)
	{
		if(UITransitionManager.instance != null)
			UITransitionManager.instance.BringLevel(sceneName);
		else
			Application.LoadLevel(sceneName);
	}
}
