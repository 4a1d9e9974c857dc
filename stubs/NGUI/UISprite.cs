// Stand-in for NGUI's UISprite: a widget drawing an image from an atlas.
using UnityEngine;

/// <summary>A widget that draws a sprite (the stand-in draws nothing; it is a plain widget).</summary>
public class UISprite : UIWidget
{
}
