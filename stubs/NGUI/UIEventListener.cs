// Stand-in for NGUI's UIEventListener: turns an object's OnPress/OnClick messages into delegate calls.
using UnityEngine;

/// <summary>
/// Added to an object (Get) so that code elsewhere can listen to its input: the OnPress message calls
/// onPress(object, pressed) and the OnClick message calls onClick(object).
/// </summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	/// <summary>The object's listener, added when it has none.</summary>
	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		if (listener == null)
			listener = go.AddComponent<UIEventListener>();
		return listener;
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null)
			onPress(gameObject, isPressed);
	}

	void OnClick()
	{
		if (onClick != null)
			onClick(gameObject);
	}
}
