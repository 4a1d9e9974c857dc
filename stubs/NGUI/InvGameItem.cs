// Stand-in for NGUI's inventory example InvGameItem: one item in play, made from a base item.
using System;
using UnityEngine;

/// <summary>An item in play: a base item with a quality and an item level.</summary>
[Serializable]
public class InvGameItem
{
	/// <summary>The item's quality, worst to best.</summary>
	public enum Quality
	{
		Broken,
		Cursed,
		Damaged,
		Worn,
		Sturdy,
		Polished,
		Improved,
		Crafted,
		Superior,
		Enchanted,
		Epic,
		Legendary,
	}

	[SerializeField] InvBaseItem m_base_item;

	public Quality quality = Quality.Sturdy;
	public int itemLevel = 1;

	public InvGameItem(int id, InvBaseItem baseItem)
	{
		m_base_item = baseItem;
	}

	/// <summary>The item's definition.</summary>
	public InvBaseItem baseItem { get { return m_base_item; } }

	/// <summary>Quality and base name, e.g. "Epic Sword"; null without a base item.</summary>
	public string name { get { return (m_base_item != null) ? quality + " " + m_base_item.name : null; } }
}
