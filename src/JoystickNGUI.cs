using UnityEngine;

/// <summary>
/// On-screen stick read from touches (the mouse stands in for touch 0). A touch that begins inside
/// touchArea holds the stick until it ends; the input is its offset from the stick's centre,
/// radius giving full deflection. The centre is the fixed one, or where the touch began when
/// m_jumpToPressedPosition is set. touchArea, center and radius are fractions of the screen
/// (radius of its height).
/// </summary>
public class JoystickNGUI : MonoBehaviour
{
	public Vector2 scale = Vector2.one;
	public bool m_jumpToPressedPosition;

	private Rect touchArea = new Rect(0f, 0f, 0.5f, 1f);
	private Vector2 center = new Vector2(0.2f, 0.25f);
	private float radius = 0.15f;
	private int m_touch = -1;
	private Vector2 m_origin;
	private Vector2 m_input;
	private Transform m_rotationTransform;

	/// <summary>
	/// Pointer mode: the stick points in a world direction (screen up is world forward) and the
	/// input is that direction seen from the transform's heading.
	/// </summary>
	public void SetRotationTransform(Transform rotationTransform)
	{
		m_rotationTransform = rotationTransform;
	}

	public Vector2 JoystickInput()
	{
		Vector2 input = m_input;
		if(m_rotationTransform != null)
		{
			Vector3 local = Quaternion.Euler(0f, -m_rotationTransform.eulerAngles.y, 0f) * new Vector3(input.x, 0f, input.y);
			input = new Vector2(local.x, local.z);
		}
		return new Vector2(input.x * scale.x, input.y * scale.y);
	}

	void Update()
	{
		int count = InputManager.TouchCount();
		if(m_touch >= 0 && (m_touch >= count || InputManager.TouchEnd(m_touch)))
			m_touch = -1;

		if(m_touch < 0 && InputManager.TouchBegan())
		{
			for(int i = 0; i < count; i++)
			{
				Vector2 position = InputManager.TouchPosition(i);
				if(InArea(position) && !InputManager.TouchEnd(i))
				{
					m_touch = i;
					m_origin = m_jumpToPressedPosition ? position : new Vector2(center.x * Screen.width, center.y * Screen.height);
					break;
				}
			}
		}

		m_input = Vector2.zero;
		if(m_touch >= 0)
		{
			Vector2 offset = (InputManager.TouchPosition(m_touch) - m_origin) / (radius * Screen.height);
			m_input = offset.magnitude > 1f ? offset.normalized : offset;
		}
	}

	private bool InArea(Vector2 position)
	{
		float x = position.x / Screen.width;
		float y = position.y / Screen.height;
		return x >= touchArea.x && x <= touchArea.x + touchArea.width && y >= touchArea.y && y <= touchArea.y + touchArea.height;
	}
}
