// Stand-in for NGUI's UIGrid: lays its active children out in a row or a column.
using UnityEngine;

/// <summary>
/// Lays the active children out one cell apart, in child order: left to right (Horizontal) or top to
/// bottom (Vertical), starting at the grid's origin.
/// </summary>
public class UIGrid : MonoBehaviour
{
	/// <summary>Direction the children follow each other in.</summary>
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>Places the active children now (inactive ones are skipped and take no cell).</summary>
	public void Reposition()
	{
		int index = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!child.gameObject.activeSelf)
				continue;
			float z = child.localPosition.z;
			child.localPosition = (arrangement == Arrangement.Horizontal)
				? new Vector3(index * cellWidth, 0f, z)
				: new Vector3(0f, -index * cellHeight, z);
			++index;
		}
	}
}
