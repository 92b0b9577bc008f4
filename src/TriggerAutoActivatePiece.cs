/*
 * Activates a bot piece while outside rigidbodies are inside this trigger and deactivates it once
 * they have all left, but only while auto activation is on. Rigidbodies in the inherited
 * m_rigidbodies list are ignored, and bodiesOnTrigger counts the rest.
 */
using UnityEngine;

public class TriggerAutoActivatePiece : BotTrigger {


	public BotSlotPiece botPieceToActivate;

	public int bodiesOnTrigger;

	bool auto_activate;


	public void SetAutoActivate(bool auto)
	{

		auto_activate = auto;
		// Turning auto activation on re-enables the collider; turning it off leaves the collider
		// enabled until the next trigger event disables it.
		if(auto_activate)
		collider.enabled = true;
	}

	void OnTriggerEnter(Collider other)
	{
		
		if(!auto_activate)
		{
			collider.enabled = false;
			return;
		}

		// The ignore list is filled lazily on the first trigger event.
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


			// Called on every outside entry, not only the first, while the counter records how
			// many are inside.
			botPieceToActivate.OnActivatePiece();
			bodiesOnTrigger++;
		}
	}
	
	
	void OnTriggerExit(Collider other) {

		if(!auto_activate)
		{
			collider.enabled = false;
			return;
		}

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
			// Deactivates only when the last outside body leaves; the reset to 0 keeps extra exits
			// from driving the count negative.
			if(bodiesOnTrigger<=0)
			{
				botPieceToActivate.OnDeactivatePiece();
				bodiesOnTrigger =0;
			}
		}
	}
}
