using UnityEngine;

/// <summary>
/// Touch input for the game. Where there are no touches (desktop, editor) the left mouse button
/// stands in for touch 0.
/// </summary>
public static class InputManager
{
	private static int mouseFrame = -1;
	private static Vector2 mousePosition;
	private static Vector2 lastMousePosition;

	public static int TouchCount()
	{
		if (Input.touchCount > 0)
			return Input.touchCount;

		if (Input.GetMouseButton(0) || Input.GetMouseButtonDown(0) || Input.GetMouseButtonUp(0))
			return 1;

		return 0;
	}

	public static Vector2 TouchPosition(int index)
	{
		if (index < Input.touchCount)
			return Input.GetTouch(index).position;

		if (UsesMouse(index))
			return MousePosition();

		return Vector2.zero;
	}

	/// <summary>
	/// How far the touch moved since the last frame.
	/// </summary>
	public static Vector2 TouchDeltaPosition(int index)
	{
		if (index < Input.touchCount)
			return Input.GetTouch(index).deltaPosition;

		if (UsesMouse(index))
		{
			SampleMouse();
			return mousePosition - lastMousePosition;
		}

		return Vector2.zero;
	}

	/// <summary>
	/// True in the frame the touch ended or was canceled.
	/// </summary>
	public static bool TouchEnd(int index)
	{
		if (index < Input.touchCount)
		{
			TouchPhase phase = Input.GetTouch(index).phase;
			return phase == TouchPhase.Ended || phase == TouchPhase.Canceled;
		}

		if (UsesMouse(index))
			return Input.GetMouseButtonUp(0);

		return false;
	}

	/// <summary>
	/// True in the frame any touch or click began.
	/// </summary>
	public static bool TouchBegan()
	{
		for (int i = 0; i < Input.touchCount; i++)
		{
			if (Input.GetTouch(i).phase == TouchPhase.Began)
				return true;
		}

		return Input.GetMouseButtonDown(0);
	}

	private static bool UsesMouse(int index)
	{
		return index == 0 && Input.touchCount == 0;
	}

	private static Vector2 MousePosition()
	{
		Vector3 position = Input.mousePosition;
		return new Vector2(position.x, position.y);
	}

	// Keeps the mouse position of this frame and of the frame before; the delta is zero when the
	// last sample is older than one frame (as for a touch that just began).
	private static void SampleMouse()
	{
		int frame = Time.frameCount;
		if (frame == mouseFrame)
			return;

		Vector2 current = MousePosition();
		if (frame == mouseFrame + 1 && !Input.GetMouseButtonDown(0))
			lastMousePosition = mousePosition;
		else
			lastMousePosition = current;

		mousePosition = current;
		mouseFrame = frame;
	}
}
