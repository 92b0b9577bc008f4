// Stand-in for NGUI 3.x containers and plain components (UIProgressBar, UISlider, UIGrid, UIDragScrollView, UIKeyNavigation).
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public UIWidget foregroundWidget;
	[SerializeField] float mValue = 1f;

	/// <summary>
	/// Only clamped and stored; NGUI also redraws the foreground and raises onChange.
	/// </summary>
	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

// Lays its active children out in one line.
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	bool mReposition;

	public bool repositionNow { get { return mReposition; } set { mReposition = value; } }

	void Start() { Reposition(); }

	void Update()
	{
		if (mReposition) Reposition();
	}

	public void Reposition()
	{
		mReposition = false;
		Transform t = transform;
		int x = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = arrangement == Arrangement.Horizontal ?
				new Vector3(cellWidth * x, 0f, child.localPosition.z) :
				new Vector3(0f, -cellHeight * x, child.localPosition.z);
			x++;
		}
	}

	internal int ActiveCount()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; i++)
			if (transform.GetChild(i).gameObject.activeSelf) n++;
		return n;
	}
}

/// <summary>
/// Empty here; NGUI's UIDragScrollView passes drags on to its scroll view.
/// </summary>
public class UIDragScrollView : MonoBehaviour { }

public class UIKeyNavigation : MonoBehaviour { }
