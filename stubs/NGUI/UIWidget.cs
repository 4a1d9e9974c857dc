// Stand-in for NGUI's UIWidget: a UI rectangle with a size in UI units (screen pixels).
using UnityEngine;

/// <summary>
/// A UI rectangle centred on its transform, with a width and height that anchors may set.
/// </summary>
public class UIWidget : UIRect
{
	[SerializeField] int m_width = 100;
	[SerializeField] int m_height = 100;

	/// <summary>Width in UI units (at least 2).</summary>
	public int width
	{
		get { return m_width; }
		set { m_width = Mathf.Max(2, value); }
	}

	/// <summary>Height in UI units (at least 2).</summary>
	public int height
	{
		get { return m_height; }
		set { m_height = Mathf.Max(2, value); }
	}

	/// <summary>Sets width and height together.</summary>
	public void SetDimensions(int w, int h)
	{
		width = w;
		height = h;
	}

	protected override void OnAnchor(bool horizontal, float low, float high, bool target_is_parent)
	{
		int size = Mathf.RoundToInt(high - low);
		if (horizontal)
			width = size;
		else
			height = size;
		if (target_is_parent)
		{
			Vector3 p = transform.localPosition;
			if (horizontal)
				p.x = 0.5f * (low + high);
			else
				p.y = 0.5f * (low + high);
			transform.localPosition = p;
		}
	}
}
