/*
 * Handles the options popout and the mute toggle. Awake registers the options, volume, tutorial
 * and credits buttons and attaches handlers to the first two. Start restores the saved mute flag
 * from StateManager. ToggleVolume flips the flag, applies it to AudioListener.volume and saves it.
 * TogglePopout slides the panel between two positions.
 */
using UnityEngine;
using Facebook.Unity;
using Firebase.Auth;
using Firebase.Database;

public class NGUI_Settings : MonoBehaviour {

	public UIWidget m_popout;
	
	private bool m_popped_out = false;
	
	public UISprite m_info;
	public UISprite m_tutorial;
	
	/// <summary>
	/// Local position the popout tweens to when shown; hiding tweens it back to the origin.
	/// </summary>
	Vector3 m_popout_location = new Vector3(0, 190, 0);

	bool m_mute = false;
	public UIWidget m_volume_widget;
	public UISprite m_volume_sprite;
	public UISprite m_novolume_sprite;


	// Use this for initialization
	void Awake () {
	
		NGUIManager.RegisterForEvents("NGUI_Options_Button", gameObject);
		NGUIManager.c_events["NGUI_Options_Button"].onPress += TogglePopout;
		
		NGUIManager.RegisterForEvents("NGUI_Options_Volume_Button", m_volume_widget.gameObject);
		NGUIManager.c_events["NGUI_Options_Volume_Button"].onPress += ToggleVolume;
		
		NGUIManager.RegisterForEvents("NGUI_Options_Tutorial_Button", m_tutorial.gameObject);
		NGUIManager.RegisterForEvents("NGUI_Options_Credits_Button", m_info.gameObject);
	}
	
	/// <summary>
	/// When the saved flag is unmuted the volume is left unchanged; only muting sets it here.
	/// </summary>
	void Start(){	
	
		if(StateManager.ContainsKey("_MuteVolume")){
		
			m_mute = (bool)StateManager.Get("_MuteVolume");
		
		}		

		if(m_mute){
			
			AudioListener.volume = 0.0f;
		
		}
		
		NGUITools.SetActive(m_volume_sprite.gameObject, !m_mute);
		NGUITools.SetActive(m_novolume_sprite.gameObject, m_mute);
	}
	
	
	/// <summary>
	/// Acts on release. Muting sets the volume to 0 and unmuting sets it to 1, and the flag is
	/// saved under the key Start reads.
	/// </summary>
	public void ToggleVolume(GameObject go, bool state){
		
		if(!state){
			
			if(m_mute){
				
			m_mute = false;
				
			AudioListener.volume = 1.0f;	
			
			}else{
			
			m_mute = true;	
				
			AudioListener.volume = 0.0f;	
				
			}
			NGUITools.SetActive(m_volume_sprite.gameObject, !m_mute);
			NGUITools.SetActive(m_novolume_sprite.gameObject, m_mute);
			StateManager.SetAndSave("_MuteVolume", m_mute);
		}
		
	}
	
	/// <summary>
	/// The flag changes as the tween starts, so a second tap during the 0.25 second slide sends the
	/// panel back.
	/// </summary>
	public void TogglePopout(GameObject go, bool state)
	{
		if(!state)
		{
			if(!m_popped_out)
				PopoutShow();
			else
				PopoutHide();
		}
	}
	
	public void PopoutShow(){
	
		TweenPosition.Begin(m_popout.gameObject, 0.25f, m_popout_location);
		m_popped_out = true;
	
	}
	
	public void PopoutHide(){
	
		TweenPosition.Begin(m_popout.gameObject, 0.25f, Vector3.zero);
		m_popped_out = false;
	
	}	

}
