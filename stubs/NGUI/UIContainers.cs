// Stand-in for NGUI 3.x containers and plain components (UIWidgetContainer, UIProgressBar, UISlider, UIGrid, UIDragScrollView, UIKeyNavigation).
using UnityEngine;

public abstract class UIWidgetContainer : MonoBehaviour { }

public class UIProgressBar : UIWidgetContainer
{
	public UIWidget foregroundWidget;
	[SerializeField] float mValue = 1f;

	public float value { get { return mValue; } set { mValue = Mathf.Clamp01(value); } }
}

public class UISlider : UIProgressBar { }

public class UIGrid : UIWidgetContainer
{
	public enum Arrangement { Horizontal, Vertical }

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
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
		int x = 0, y = 0;
		for (int i = 0; i < t.childCount; i++)
		{
			Transform child = t.GetChild(i);
			if (hideInactive && !child.gameObject.activeSelf) continue;
			child.localPosition = arrangement == Arrangement.Horizontal ?
				new Vector3(cellWidth * x, -cellHeight * y, child.localPosition.z) :
				new Vector3(cellWidth * y, -cellHeight * x, child.localPosition.z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; y++; }
		}
	}

	public int ActiveCount()
	{
		int n = 0;
		for (int i = 0; i < transform.childCount; i++)
			if (!hideInactive || transform.GetChild(i).gameObject.activeSelf) n++;
		return n;
	}
}

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;
}

public class UIKeyNavigation : MonoBehaviour
{
	public bool startsSelected;
	public GameObject onUp, onDown, onLeft, onRight;
}
