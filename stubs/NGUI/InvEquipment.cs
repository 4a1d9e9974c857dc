// Stand-in for NGUI's inventory example InvEquipment: the items a character has equipped, one per slot.
using System;
using UnityEngine;

/// <summary>Equipped items, one per InvBaseItem.Slot.</summary>
public class InvEquipment : MonoBehaviour
{
	[SerializeField] InvGameItem[] m_items = new InvGameItem[Enum.GetValues(typeof(InvBaseItem.Slot)).Length];

	/// <summary>Equips the item in its own slot; returns the item it replaced (or the item itself if it has no slot).</summary>
	public InvGameItem Equip(InvGameItem item)
	{
		if (item == null || item.baseItem == null)
			return item;
		return Replace(item.baseItem.slot, item);
	}

	/// <summary>
	/// Puts the item (or nothing, for null) in the slot and returns the item that was there. An item that
	/// does not belong in the slot is refused and returned.
	/// </summary>
	public InvGameItem Replace(InvBaseItem.Slot slot, InvGameItem item)
	{
		if (slot == InvBaseItem.Slot.None)
			return item;
		if (item != null && (item.baseItem == null || item.baseItem.slot != slot))
			return item;
		InvGameItem previous = m_items[(int)slot];
		m_items[(int)slot] = item;
		return previous;
	}

	/// <summary>The item in the slot, or null.</summary>
	public InvGameItem GetItem(InvBaseItem.Slot slot)
	{
		if (slot == InvBaseItem.Slot.None)
			return null;
		return m_items[(int)slot];
	}
}
