using UnityEngine;

/// <summary>
/// A weapon slot of the garage's bot: a click opens the slot, and a part dragged onto it is put
/// there (Garage selects the slot through SelectSlot).
/// </summary>
public class DragSlot : MonoBehaviour
{
	public int slotIndex;
	public Garage garage;

	public void SelectSlot()
	{
		garage.OnSelectActiveSlot(slotIndex);
	}

	void OnClick()
	{
		garage.OnClickActiveSlot(slotIndex);
	}
}
