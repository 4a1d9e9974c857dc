// Stand-in for NGUI's UIScrollBar: the scroll view's bar, switched on or off with enabled.
using UnityEngine;

/// <summary>A scroll bar; the game only turns it on or off (Behaviour.enabled).</summary>
public class UIScrollBar : MonoBehaviour
{
}
