using UnityEngine;

public class AutoRotate : MonoBehaviour
{
	// Degrees per second around each axis.
	public Vector3 rotation;

	void Update()
	{
		transform.Rotate(rotation * Time.deltaTime);
	}
}
