// Stand-in for NGUI 3.x UIScrollView: moves its panel and keeps the panel's UIGrid content covering a fixed view.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	// Size of the clip region, centred on the panel's start position in its parent's space.
	public Vector2 viewSize = Vector2.zero;
	bool mStarted;
	Vector3 mStartPosition;

	void Start() { Begin(); }

	void Begin()
	{
		if (mStarted) return;
		mStarted = true;
		mStartPosition = transform.localPosition;
	}

	public virtual void MoveRelative(Vector3 relative)
	{
		Begin();
		transform.localPosition = transform.localPosition + relative;
	}

	public void ResetPosition()
	{
		Begin();
		transform.localPosition = mStartPosition;
	}

	public bool RestrictWithinBounds(bool instant)
	{
		Begin();
		UIGrid grid = GetComponentInChildren<UIGrid>();
		if (grid == null) return false;
		int count = grid.ActiveCount();
		if (count == 0) return false;
		bool horizontal = grid.arrangement == UIGrid.Arrangement.Horizontal;
		int cols = horizontal ? count : 1;
		int rows = horizontal ? 1 : count;
		// Content rectangle in the parent's space: grid origin cell centred, growing right and down.
		Vector3 origin = transform.localPosition + transform.InverseTransformPoint(grid.transform.position);
		float left = origin.x - grid.cellWidth * 0.5f, right = left + cols * grid.cellWidth;
		float top = origin.y + grid.cellHeight * 0.5f, bottom = top - rows * grid.cellHeight;
		Vector3 offset = new Vector3(
			Constrain(left, right, mStartPosition.x - viewSize.x * 0.5f, mStartPosition.x + viewSize.x * 0.5f),
			Constrain(bottom, top, mStartPosition.y - viewSize.y * 0.5f, mStartPosition.y + viewSize.y * 0.5f), 0f);
		if (offset.x == 0f && offset.y == 0f) return false;
		transform.localPosition = transform.localPosition + offset;
		return true;
	}

	// Content larger than the view must cover it; smaller content must stay inside it.
	static float Constrain(float min, float max, float viewMin, float viewMax)
	{
		if (max - min > viewMax - viewMin)
		{
			if (min > viewMin) return viewMin - min;
			if (max < viewMax) return viewMax - max;
			return 0f;
		}
		if (min < viewMin) return viewMin - min;
		if (max > viewMax) return viewMax - max;
		return 0f;
	}
}
