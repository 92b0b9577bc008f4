using UnityEngine;

/// <summary>
/// On the post-match screen's panel: each time the screen shows, AdManager is asked for the
/// post-match interstitial (its session and cooldown rules decide whether one is shown).
/// </summary>
public class PostMatchInterstitial : MonoBehaviour
{
	void OnEnable()
	{
		AdManager.ShowPostMatchInterstitial();
	}
}
