// Stand-in for NGUI's UICamera: the UI's input state (touches down) and its event sending.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI's input side. The player adds a touch to activeTouches while a finger is down and sends the
/// input messages (OnPress, OnClick, OnDragOver) through Notify.
/// </summary>
public class UICamera : MonoBehaviour
{
	/// <summary>One finger (or the mouse) that is down.</summary>
	public class MouseOrTouch
	{
	}

	/// <summary>Object that gets the events that hit no widget.</summary>
	public static GameObject fallThrough;

	/// <summary>The touches currently down.</summary>
	public static List<MouseOrTouch> activeTouches = new List<MouseOrTouch>();

	/// <summary>Sends the message funcName (with obj as its argument) to go when it is active.</summary>
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go != null && go.activeInHierarchy)
			go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}
}
