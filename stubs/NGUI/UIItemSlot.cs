// Stand-in for NGUI's inventory example UIItemSlot: a UI slot that shows an item and swaps it when clicked.
using UnityEngine;

/// <summary>
/// A slot showing the item it observes (its name in `label`). Clicking it (the OnClick message) swaps
/// the held item in through Replace and holds what was there, as a drag-and-drop selection would.
/// </summary>
public abstract class UIItemSlot : MonoBehaviour
{
	/// <summary>Shows the observed item's name (empty when the slot is empty).</summary>
	public UILabel label;

	/// <summary>The item picked up and not yet put anywhere (shared by every slot).</summary>
	public static InvGameItem heldItem;

	/// <summary>The item in this slot.</summary>
	protected abstract InvGameItem observedItem { get; }

	/// <summary>Puts item in the slot; returns the item that leaves it (the item itself if refused).</summary>
	protected abstract InvGameItem Replace(InvGameItem item);

	protected void OnClick()
	{
		heldItem = Replace(heldItem);
		UpdateLabel();
	}

	protected void Update()
	{
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (label != null)
		{
			InvGameItem item = observedItem;
			label.text = (item != null) ? item.name : "";
		}
	}
}
