/*
 * Starts every listed particle system on OnActivate and stops them all on OnDeactivate.
 */
using UnityEngine;

public class PlayParticles : MonoBehaviour 
{
	public ParticleSystem[] particleSystem;

	void OnActivate()
	{
		for(int i = 0, length = particleSystem.Length; i != length; i++)
		{
			particleSystem[i].Play();
		}
	}

	void OnDeactivate()
	{
		for(int i = 0, length = particleSystem.Length; i != length; i++)
		{
			particleSystem[i].Stop();
		}
	}
}
