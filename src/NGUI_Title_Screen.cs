using UnityEngine;
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Database;

public class NGUI_Title_Screen : MonoBehaviour {
	
	// Window
	public UIWidget m_menu;

	// Main buttons
	public UIButton m_play_button;
	
	// Facebook button
	public UIButton m_facebook_button;
	
	// Logo
	public UISprite m_logo;
	
	void Awake()
	{
		NGUIManager.RegisterForEvents("NGUI_Title_Play_Button", m_play_button.gameObject);
		NGUIManager.RegisterForEvents("NGUI_Title_Facebook_Button", m_facebook_button.gameObject);
				
		// Drop the new logo down
		Vector3 original_position = m_logo.transform.localPosition;
		m_logo.transform.localPosition = new Vector3(original_position.x, 500, original_position.z);
		LeanTween.moveLocal(m_logo.gameObject, original_position, 1.5f).setEase(LeanTweenType.easeInOutElastic); 
		
		// Push the menu off-screen
		NGUIManager.SetObjectOffscreen(m_menu.gameObject, NGUIDirection.Right);
		
		// Bring the menu in after a short delay
		Invoke("ShowMenu", 0.7f);
	}
	
	void ShowMenu()
	{
		// Slide the menu on-screen
		NGUIManager.MoveObjectOnscreen(m_menu.gameObject);
	}
	
	void Update(){
		
		// Resize the maximum size of the panel
		UIWidget panel = GetComponent<UIWidget>();		
		panel.SetDimensions((int)(NGUIManager.GetWidth() + 0.5f), (int)(NGUIManager.GetHeight() + 0.5f));
		
		m_menu.SetDimensions((int)(NGUIManager.GetWidth() + 0.5f), (int)(NGUIManager.GetHeight() + 0.5f));
	}
}
