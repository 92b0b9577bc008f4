// Stand-in for SmoothFollow, the camera-follow script of Unity 4's Standard Assets (C# port).
using UnityEngine;

public class SmoothFollow : MonoBehaviour
{
	/// <summary>
	/// Fixed here, where the Standard Assets script makes heightDamping a public setting.
	/// </summary>
	const float heightDamping = 2f;

	public Transform target;
	public float distance = 10f;
	public float height = 5f;
	public float rotationDamping = 3f;

	void LateUpdate()
	{
		if (!target) return;
		float wantedRotationAngle = target.eulerAngles.y;
		float wantedHeight = target.position.y + height;
		float currentRotationAngle = Mathf.LerpAngle(transform.eulerAngles.y, wantedRotationAngle, rotationDamping * Time.deltaTime);
		float currentHeight = Mathf.Lerp(transform.position.y, wantedHeight, heightDamping * Time.deltaTime);
		Quaternion currentRotation = Quaternion.Euler(0f, currentRotationAngle, 0f);
		Vector3 position = target.position - currentRotation * Vector3.forward * distance;
		position.y = currentHeight;
		transform.position = position;
		transform.rotation = Quaternion.LookRotation(target.position - position);
	}
}
