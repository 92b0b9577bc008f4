/*
 * Plays a looping contact sound while outside rigidbodies touch this trigger and stops it when
 * they leave or the trigger is deactivated. Bodies in the inherited m_rigidbodies list are
 * ignored. bodiesOnTrigger counts the others, and playing blocks a second start from trigger
 * entries.
 */
using UnityEngine;

public class TriggerContactSound : BotTrigger {
	
	public AudioClip contactSound;
	
	public int bodiesOnTrigger;
	
	bool playing=false;

	public bool loop = true;
	
	
	
	public override void OnActivate()
	{
		base.OnActivate();
		// Resumes the sound on activation if bodies are already inside; this path does not set
		// playing.
		if(loop && bodiesOnTrigger > 0)
		{
			if(AudioManager.instance)
			{
				AudioManager.instance.PlaySound(gameObject, transform, contactSound, 0f, true,false);
			}
			
		}
	}
	
	public override void OnDeactivate()
	{
		base.OnDeactivate();
		if(AudioManager.instance)
		{
			AudioManager.instance.StopSound(gameObject, contactSound);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (m_rigidbodies == null) {
			CheckMyRigidbodies();
		}
		Rigidbody otherrigidbody = other.attachedRigidbody;
		
		if (otherrigidbody != null) {     
			
			for (int i = 0;i<m_rigidbodies.Length; i++)
			{
				if(otherrigidbody == m_rigidbodies[i])
					return;
			}

			// Sound starts only on the first outside body, and only if the trigger is active and
			// not already playing; the counter rises for every outside body either way.
			if(bodiesOnTrigger ==0)
			{
				if(isActive)
				{
					if(!playing)
					{
					playing =true;

					if(AudioManager.instance)
					{
						AudioManager.instance.PlaySound(gameObject, transform, contactSound, 0f, true,false);
					}
					}
				}

			}
				bodiesOnTrigger++;
		}
	}
	
	
	
	void OnTriggerExit(Collider other) {

		// With loop off, exits are not handled at all, so the counter is never decremented and the
		// sound is not stopped here.
		if(!loop)
			return;

		if (m_rigidbodies == null) {
			CheckMyRigidbodies();
		}
		Rigidbody otherrigidbody = other.attachedRigidbody;
		if (otherrigidbody != null) {
			
			for (int i = 0;i<m_rigidbodies.Length; i++)
			{
				if(otherrigidbody == m_rigidbodies[i])
					return;
			}
			
			bodiesOnTrigger--;
		}

		// This check also runs when the exiting collider has no rigidbody; when the count is at or
		// below zero it stops the sound, clears playing and resets the count to 0.
		if(bodiesOnTrigger <= 0)
		{
			playing = false;
			if(AudioManager.instance)
			{
				AudioManager.instance.StopSound(gameObject, contactSound);
			}

			bodiesOnTrigger =0;
		}
	}
}
