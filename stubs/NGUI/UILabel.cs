// Stand-in for NGUI's UILabel: a widget showing a line or more of text.
using UnityEngine;

/// <summary>A widget that shows text.</summary>
public class UILabel : UIWidget
{
	[SerializeField] string m_text = "";

	/// <summary>The text shown (never null).</summary>
	public string text
	{
		get { return m_text; }
		set { m_text = value ?? ""; }
	}

	/// <summary>Most lines shown; 0 means no limit.</summary>
	public int maxLineCount = 0;
}
