// Stand-in for NGUI's inventory example InvBaseItem: an item's definition in an item database.
using System;
using UnityEngine;

/// <summary>An item as its database defines it: its id, name, level range and equipment slot.</summary>
[Serializable]
public class InvBaseItem
{
	/// <summary>Where on the paper doll an item goes.</summary>
	public enum Slot
	{
		None,
		Weapon,
		Shield,
	}

	/// <summary>Id, unique within the databases.</summary>
	public int id;
	public string name;
	public Slot slot = Slot.None;
	public int minItemLevel = 1;
	public int maxItemLevel = 50;
}
