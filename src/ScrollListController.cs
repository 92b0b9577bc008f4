/*
 * Steps an NGUI scroll view one grid cell at a time, tracks the selected index and raises
 * OnItemChanged after each move. With cicle set, stepping past either end wraps around.
 */
using UnityEngine;

public class ScrollListController : MonoBehaviour
{

    public delegate void ItemChanged(int itemIndex);
    public event ItemChanged OnItemChanged;

    public int index;
    public UIGrid grid;
    public UIScrollView draggablePanel;
    public bool horizontalList;
    public bool cicle = true;

    public void OnNextItem()
    {
        if (index >= grid.transform.childCount - 1)
        {
            if (cicle)
                GoToPosition(0); 
            return;
        }
        GoToPosition(index + 1);
    
    }

    public void OnPreviousItem()
    {
        if (index == 0)
        {
            if (cicle)
                GoToPosition(grid.transform.childCount - 1);
            return;
        }
        GoToPosition(index - 1);

    }

    public void GoToPosition(int indexPosition)
    {
        // Out-of-range targets are clamped to the first or last child.
        indexPosition = Mathf.Clamp(indexPosition,0,grid.transform.childCount - 1);
        if (horizontalList)
        {
            // The panel moves by the cell difference. Going from index 1 to 3 with cellWidth 200
            // shifts it -400 on x, and a vertical list instead shifts +2 cell heights on y.
            draggablePanel.MoveRelative(new Vector3(grid.cellWidth * (index - indexPosition), 0, 0));
        }
        else
        {
            draggablePanel.MoveRelative(new Vector3(0, -grid.cellHeight * (index - indexPosition), 0));
        }
        draggablePanel.RestrictWithinBounds(false);
        // index is updated before the event fires, so listeners receive the new position.
        index = indexPosition;
        if (OnItemChanged != null)
            OnItemChanged(index);
    }
}
