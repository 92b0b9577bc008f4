/*
 * Flies one missile: while enabled, it moves forward each frame and turns toward targetPosition.
 * DismissMissile hides and freezes it, and SetTarget releases it.
 */
using UnityEngine;

public class BotMissileBehaviour : MonoBehaviour
{
	public Vector3 targetPosition;
	
	public float speed = 5.0f;
	public float rotationDamping = 5f;
	
	public ParticleSystem particleEffect;
	
	Transform m_transform;
	
	public Transform cachedTransform
	{
		get {
		if (m_transform == null)
			m_transform = transform;
	
		return m_transform;
		}
		set { m_transform = value; }
	 }
	
	public void SetTarget(Vector3 pos)
	{
		SetParent(null);
		collider.enabled = false;
		rigidbody.isKinematic = false;
		this.targetPosition = pos;
		
		this.enabled = true;
		
		if (particleEffect != null)
			particleEffect.Play();
		
		// The collider stays off for the first 0.2 s after launch.
		Invoke("EnableCollider", 0.2f);
	}
	
	public void SetPosition(Vector3 pos)
	{
		cachedTransform.position = pos;
	}
	
	public void SetRotation (Quaternion rotation)
	{
		cachedTransform.rotation = rotation;
	}
	
	public void SetParent(Transform parent)
	{
		cachedTransform.parent = parent;
		// Every reparent also resets the scale to 0.1.
		cachedTransform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
	}
	
	void Update () {
        cachedTransform.Translate(Vector3.forward * speed * Time.deltaTime);

		Quaternion targetRotation = Quaternion.LookRotation(targetPosition - cachedTransform.position);
        // Each frame it covers the fraction rotationDamping times deltaTime of the remaining turn,
        // for example 5 × 0.02 s = 0.1.
        cachedTransform.rotation = Quaternion.Lerp(cachedTransform.rotation, targetRotation, rotationDamping * Time.deltaTime);

        Debug.DrawLine(targetPosition, targetPosition + Vector3.up * 10);
	}
	
	void EnableCollider()
	{
		collider.enabled = true;
	}
	
	public void DismissMissile()
	{
		collider.enabled = false;
		cachedTransform.position = new Vector3(5000,-5000,5000);
		rigidbody.isKinematic = true;
		// Disabling the component stops Update, so the parked missile no longer moves.
		this.enabled = false;
	}
}
