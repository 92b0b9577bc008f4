/*
 * Applies a set scale only when the assigned slot is listed in scaledSlots; other slots keep their
 * current scale.
 */
using UnityEngine;

public class ScaleSlotPiece : MonoBehaviour
{
    public int[] scaledSlots;
    //Adding Extra margin to fit on position
    public Vector3 scale = Vector3.one;
	public void SetSlot(int slot)
    {
        bool isScaledSlot = false;
        for (int i = 0; i < scaledSlots.Length; i++)
        {
            if (slot == scaledSlots[i])
            {
                isScaledSlot = true;
                break;
            }
        }
        if (isScaledSlot)
            transform.localScale = scale;
    }
}
