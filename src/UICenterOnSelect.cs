using UnityEngine;

/// <summary>
/// On a list item: when the item is selected (keyboard or gamepad), its scroll view moves so the
/// item sits at the view's centre, the place the scroll view started from.
/// </summary>
public class UICenterOnSelect : MonoBehaviour
{
	private UIScrollView m_scrollView;
	private Vector3 m_center;

	void Start()
	{
		m_scrollView = GetComponentInParent<UIScrollView>();
		if(m_scrollView != null)
			m_center = m_scrollView.transform.localPosition;
	}

	void OnSelect(bool selected)
	{
		if(!selected || m_scrollView == null)
			return;
		Transform view = m_scrollView.transform;
		Vector3 item = view.localPosition + view.InverseTransformPoint(transform.position);
		m_scrollView.MoveRelative(m_center - item);
	}
}
