using UnityEngine;

public class InputManager : UICamera
{
	
	void Awake()
	{
		// Ensure player touch events do not pass through the UI onto the Game.
		UICamera.fallThrough = gameObject;
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// With fallThrough set to this object, presses that hit no widget arrive here.
	/// </summary>
	void OnPress(bool isPressed) {
	}
	
}
