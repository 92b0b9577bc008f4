/*
 * Highlights one widget of a group by colouring it selectionColor and every other widget
 * defaultColor, with index holding the highlighted position.
 */
using UnityEngine;

public class SelectionColor : MonoBehaviour {

	public UIWidget[] widgets;
	public int index;
	public Color defaultColor = Color.white;
	public Color selectionColor = Color.white;
	// Use this for initialization
	void Start () {
		// Null slots are skipped here, so an array may contain gaps at startup.
		for(int i=0; i<widgets.Length; i++)
		{
			if(widgets[i]==null)
				continue;

			if(i!=index)
				widgets[i].color = defaultColor;
			else
				widgets[i].color = selectionColor;
		}
	}

	/// <summary>
	/// Restores the old index to defaultColor before painting the new one; neither slot is
	/// null-checked, and selecting the current index leaves it highlighted.
	/// </summary>
	public void SetSelection(int selection)
	{
		widgets[index].color = defaultColor;
		widgets[selection].color = selectionColor;
		index = selection;
	}


}
