/*
 * Speeds up an AutoRotate while active by scaling its rotation vector and restores the captured
 * base rotation when deactivated.
 */
using UnityEngine;

public class SetAutoRotateVelocity : MonoBehaviour {

	public AutoRotate autoRotate;

	private Vector3 standardRotation;
	public float activeVelocity = 3;

	void Start()
	{
		// Captured once, so Start must run before OnActivate and later changes to
		// autoRotate.rotation are overwritten on the next call.
		standardRotation = autoRotate.rotation;
	}

	public void OnActivate()
	{
		// Example: a base rotation of (0, 10, 0) with activeVelocity 3 becomes (0, 30, 0).
		autoRotate.rotation = standardRotation * activeVelocity;
	}

	public void OnDeactivate()
	{
		autoRotate.rotation = standardRotation;
	}

}
