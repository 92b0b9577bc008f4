using UnityEngine;

public class ScaleSlotPiece : MonoBehaviour
{
    public int[] scaledSlots;
    //Adding Extra margin to fit on position
    public Vector3 scale = Vector3.one;
	/// <summary>
	/// The scale is applied only to listed slots. For other slots the current scale is left as it
	/// is.
	/// </summary>
	public void SetSlot(int slot)
    {
        bool scale = false;
        for (int i = 0; i < scaledSlots.Length; i++)
        {
            if (slot == scaledSlots[i])
            {
                scale = true;
                break;
            }
        }
        if (scale)
            transform.localScale = this.scale;
    }
}
