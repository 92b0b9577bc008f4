/*
 * Draws a test screen with immediate-mode GUI buttons that show the promotion at the center-left
 * position or close it. On Escape or Home it destroys the promotion through the shared wrapper,
 * then quits the application.
 */
using UnityEngine;

public class AdunionEntry : MonoBehaviour
{
	private void OnGUI()
	{
		GUILayout.Label("Promotion", GUILayout.Height(30f));
		if (GUILayout.Button("Show 'promotion'", GUILayout.Height(80f), GUILayout.Width(Screen.width)))
		{
			Adunion4Unity.Instance.showPromotion(Adunion4Unity.PROM_POS_CENTER_LEFT);
		}
		if (GUILayout.Button("Close 'promotion'", GUILayout.Height(80f), GUILayout.Width(Screen.width)))
		{
			Adunion4Unity.Instance.closePromotion();
		}
		GUILayout.Label("ltad-promotion-sdk-v3.0.1-unity4.3(C#)", GUILayout.Height(30f));
	}

	private void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Home))
		{
			Adunion4Unity.Instance.destroyPromotion();
			Application.Quit();
		}
	}
}
