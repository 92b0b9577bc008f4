using UnityEngine;

/// <summary>
/// A weapon slot of the garage's bot: a click opens the slot, and a part dragged onto it is put
/// there (Garage selects the slot through SelectSlot).
/// </summary>
public class DragSlot : MonoBehaviour
{
	public int slotIndex;
	public Garage garage;

	/// <summary>
	/// The slot's list is the one a click on the slot shows: a part fitted in another slot is off
	/// it. A dragged part that is not on it stays where the drag began, so it is not fitted twice.
	/// </summary>
	public void SelectSlot()
	{
		int from = garage.current_active_slot;
		ListWidget dragged = garage.weaponWidgets.Find(w => w.m_index == garage.current_inventory_selection);
		string part = dragged != null ? dragged.prefabName : null;
		garage.OnSelectActiveSlot(slotIndex);
		if (part != null && !garage.weaponWidgets.Exists(w => w.prefabName == part))
		{
			garage.OnSelectActiveSlot(from);
		}
	}

	void OnClick()
	{
		garage.OnClickActiveSlot(slotIndex);
	}
}
