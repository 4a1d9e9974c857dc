using UnityEngine;

/// <summary>
/// Equipment paper doll slot.
/// </summary>

[AddComponentMenu("NGUI/Examples/UI Equipment Slot")]
public class UIEquipmentSlot : UIItemSlot
{
	/// <summary>
	/// Reference to the equipment that's being observed.
	/// </summary>

	public InvEquipment equipment;

	/// <summary>
	/// Slot from the paper doll that will be modified when the item gets equipped.
	/// </summary>

	public InvBaseItem.Slot slot;

	/// <summary>
	/// Item that's currently in the 'slot' of the 'equipment'.
	/// </summary>

	protected override InvGameItem observedItem { get { return (equipment != null) ? equipment.GetItem(slot) : null; } }

	/// <summary>
	/// Replace item in the slot with a new instance of the item.
	/// </summary>

	protected override InvGameItem Replace (InvGameItem item) { return (equipment != null) ? equipment.Replace(slot, item) : item; }
}
