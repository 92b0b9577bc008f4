/*
 * Toggles a set of tweens again and again, each time after a random delay between delayMin and
 * delayMax seconds.
 */
using UnityEngine;

public class RandomTween : MonoBehaviour
{
	public UITweener[] tweens;

	public float delayMin = 5.0f;
	public float delayMax = 20.0f;

	void Start ()
	{
		Invoke("PlayTweens", Random.Range(delayMin, delayMax));
	}
	
	void PlayTweens()
	{
		for (int i = 0; i < tweens.Length; i++) {
			tweens[i].Toggle();
		}
		// Each run schedules the next one, so the cycle continues until the component is disabled
		// or destroyed.
		Invoke("PlayTweens", Random.Range(delayMin, delayMax));
	}

}
