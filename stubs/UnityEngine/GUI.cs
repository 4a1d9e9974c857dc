// Stand-in for Unity's immediate-mode GUI (UnityEngine): nothing is drawn; controls return their value.
namespace UnityEngine
{
	/// <summary>Immediate-mode GUI controls (drawn nowhere here).</summary>
	public static class GUI
	{
		/// <summary>A horizontal scrollbar; returns its value (no user drags it here).</summary>
		public static float HorizontalScrollbar(Rect position, float value, float size, float leftValue, float rightValue)
		{
			return value;
		}
	}
}
