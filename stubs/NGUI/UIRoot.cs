// Stand-in for NGUI's UIRoot: the top of the UI, with the scaling settings the game sets.
using UnityEngine;

/// <summary>
/// The root of the UI. It keeps the scaling settings; the stand-in lays the UI out in screen pixels.
/// </summary>
public class UIRoot : MonoBehaviour
{
	/// <summary>How the UI is scaled to the screen.</summary>
	public enum Scaling
	{
		Flexible,
		Constrained,
	}

	public Scaling scalingStyle = Scaling.Flexible;
	public bool fitWidth = false;
	public bool fitHeight = true;

	/// <summary>UI units per screen pixel: always 1 here, as UI units are screen pixels.</summary>
	public float pixelSizeAdjustment { get { return 1f; } }
}
