// Stand-in for NGUI's inventory example InvDatabase: a list of item definitions, findable by id.
using System.Collections.Generic;
using UnityEngine;

/// <summary>A database of base items. Every database in the scene is in `list` while it exists.</summary>
public class InvDatabase : MonoBehaviour
{
	/// <summary>The databases that exist, in the order they woke up.</summary>
	public static List<InvDatabase> list = new List<InvDatabase>();

	public List<InvBaseItem> items = new List<InvBaseItem>();

	void Awake()
	{
		if (!list.Contains(this))
			list.Add(this);
	}

	void OnDestroy()
	{
		list.Remove(this);
	}

	/// <summary>The base item with this id from any database, or null.</summary>
	public static InvBaseItem FindByID(int id)
	{
		foreach (InvDatabase db in list)
			foreach (InvBaseItem item in db.items)
				if (item != null && item.id == id)
					return item;
		return null;
	}
}
