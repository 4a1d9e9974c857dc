using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is an example script that spawns a random item into the 'InvEquipment' component,
/// pulling random items from the first InvDatabase.
/// </summary>

[AddComponentMenu("NGUI/Examples/Equip Random Item")]
public class EquipRandomItem : MonoBehaviour
{
	public InvEquipment equipment;

	void OnClick ()
	{
		if (equipment == null) return;

		// Draws only from the first database. Empty items or missing equipment do nothing.
		List<InvBaseItem> items = InvDatabase.list[0].items;
		if (items.Count == 0) return;

		int maxQuality = 12;
		// Integer Random.Range excludes its max, so the index stays within items and quality stays
		// within 0 to 11.
		int index = Random.Range(0, items.Count);
		InvBaseItem item = items[index];
		InvGameItem gameItem = new InvGameItem(index, item);

		gameItem.quality = (InvGameItem.Quality)Random.Range(0, maxQuality);
		gameItem.itemLevel = NGUITools.RandomRange(item.minItemLevel, item.maxItemLevel);
		equipment.Equip(gameItem);
	}
}
