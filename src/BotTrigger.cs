/*
 * Base for activatable triggers: it keeps an active flag and caches every rigidbody under the
 * root, filling the cache on first activation.
 */
using UnityEngine;

public class BotTrigger : MonoBehaviour
{
	protected Rigidbody[] m_rigidbodies;
	
	protected bool isActive;
	
	public virtual void OnActivate()
	{
		if (m_rigidbodies == null)
			CheckMyRigidbodies();

		isActive = true;
	}
	
	public virtual void OnDeactivate()
	{
		isActive = false;
	}
	
	public void CheckMyRigidbodies()
	{
		m_rigidbodies = transform.root.GetComponentsInChildren<Rigidbody>();
	}

}
