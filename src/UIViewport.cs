/*
 * Each LateUpdate, fits this camera's viewport to the screen box between two world anchors as the
 * source camera sees them. It scales the orthographic size by the box's height fraction, so
 * content keeps the same on-screen scale.
 */
using UnityEngine;

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;

	public Transform topLeft;

	public Transform bottomRight;

	public float fullSize = 1f;

	private Camera mCam;

	private void Start()
	{
		mCam = GetComponent<Camera>();
		if (sourceCamera == null)
		{
			sourceCamera = Camera.main;
		}
	}

	private void LateUpdate()
	{
		if (topLeft == null || bottomRight == null)
		{
			return;
		}
		Vector3 topLeftScreen = sourceCamera.WorldToScreenPoint(topLeft.position);
		Vector3 bottomRightScreen = sourceCamera.WorldToScreenPoint(bottomRight.position);
		// Viewport y grows upward, so y comes from the bottom anchor and height is top minus
		// bottom. On a 1000 px screen, top 800 and bottom 300 give y 0.3 and height 0.5.
		Rect rect = new Rect(topLeftScreen.x / Screen.width, bottomRightScreen.y / Screen.height, (bottomRightScreen.x - topLeftScreen.x) / Screen.width, (topLeftScreen.y - bottomRightScreen.y) / Screen.height);
		float orthographicSize = fullSize * rect.height;
		if (rect != mCam.rect)
		{
			mCam.rect = rect;
		}
		if (mCam.orthographicSize != orthographicSize)
		{
			mCam.orthographicSize = orthographicSize;
		}
	}
}
