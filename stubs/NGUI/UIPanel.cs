// Stand-in for NGUI's UIPanel: a panel the size of the screen.
using UnityEngine;

/// <summary>
/// A panel that draws its widgets. Its size is the screen's (UI units are screen pixels).
/// </summary>
public class UIPanel : MonoBehaviour
{
	/// <summary>Width of the panel: Screen.width.</summary>
	public float width { get { return Screen.width; } }

	/// <summary>Height of the panel: Screen.height.</summary>
	public float height { get { return Screen.height; } }
}
