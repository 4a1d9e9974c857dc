// Stand-in for NGUI's UITexture: a widget drawing one texture.
using UnityEngine;

/// <summary>A widget that shows a texture.</summary>
public class UITexture : UIWidget
{
	[SerializeField] Texture m_texture;

	/// <summary>The texture shown.</summary>
	public Texture mainTexture
	{
		get { return m_texture; }
		set { m_texture = value; }
	}
}
