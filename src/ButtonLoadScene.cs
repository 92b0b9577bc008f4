/*
 * Loads the scene named in sceneToLoad through the SceneManager singleton, either on click or
 * after a call replaces that name.
 */
using UnityEngine;

public class ButtonLoadScene : MonoBehaviour {

	public string sceneToLoad;
	
	private void OnClick ()
	{
		LoadScene();
	}
	
	public void LoadScene()
	{
		SceneManager.instance.LoadScene(sceneToLoad);
	}
	
	public void LoadScene(string sceneName)
	{
		sceneToLoad = sceneName;
		LoadScene();
	}
}
