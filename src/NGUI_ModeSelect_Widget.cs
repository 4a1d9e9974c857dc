/*
 * Builds and drives the mode select screen: one horizontal leaderboard per mode, plus labels and
 * buttons that depend on saved progress. UpdateModeSelectData is the entry point. It rebuilds both
 * leaderboard grids from SaveData.GetRankings, then sets the labels and which buttons show. Each
 * grid keeps a list of child widgets, a player count, a centered index and a center transform. The
 * arrow handlers move the index, and Update re-centers on that transform every frame and enables
 * the arrows to match. UpdatePortraits reloads player pictures by id.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NGUI_ModeSelect_Widget : MonoBehaviour {
	
	// PREFABS

	public NGUI_Leaderboard_Widget m_prefab_leaderboard_widget;
	public GameObject m_prefab_facebook_widget;
	public GameObject m_prefab_blank_widget;
	
	//CANDY CANE
	
	public UIGrid m_candycane_grid;
	public UIScrollView m_candycane_scrollview;
	/// <summary>
	/// Number of ranked player widgets in the grid, not counting the facebook and blank widgets;
	/// UpdateModeSelectData reads it after a rebuild to decide whether to show the invite prompt.
	/// </summary>
	int candycane_player_count = 0;
	/// <summary>
	/// Children of m_candycane_grid in display order: ranked players, then one facebook widget if
	/// there is at least one player, then blank widgets until there are three. Stays null until the
	/// first reset creates it.
	/// </summary>
	List<GameObject> c_candycane_widgets;
	/// <summary>
	/// Child the grid is re-centered on every frame; the builders and arrow handlers keep it equal
	/// to c_candycane_widgets[m_candycane_index].
	/// </summary>
	Transform m_candycane_center;
	
	// ENDLESS

	public UIGrid m_endless_grid;
	public UIScrollView m_endless_scrollview;
	int endless_player_count = 0;
	List<GameObject> c_endless_widgets;
	Transform m_endless_center;
	
	public UIWidget m_endless_lock_widget;
	
	/// <summary>
	/// Index of the centered widget in each grid. It starts at 1 and the arrow handlers keep it
	/// between 1 and Count - 2, so the first and last widgets are never centered.
	/// </summary>
	int m_candycane_index = 1;
	int m_endless_index = 1;
	
	
	// LABELS
	
	public UILabel m_candy_cane_info_label;
	public UILabel m_endless_info_label;
	public UILabel m_endless_play_label;
	public UILabel m_candy_cane_facebook_label;
	public UILabel m_endless_facebook_label;
	
	// BUTTONS
	
	public UIButton m_back_button;
	
	public UIButton m_candy_cane_select_level_button;
	public UIButton m_candy_cane_leaderboard_left_button;
	public UIButton m_candy_cane_leaderboard_right_button;
	
	public UIButton m_endless_leaderboard_left_button;
	public UIButton m_endless_leaderboard_right_button;
	public UIButton m_endless_play_button;
	
	public UIButton m_candycane_facebook_button;
	public UIButton m_endless_facebook_button;
	
	/// <summary>
	/// Registers each button under its event name; only the four arrow buttons get press handlers
	/// here. The arrows start disabled until Update sets them from the index.
	/// </summary>
	void Awake()
	{
		// Buttons
		NGUIManager.RegisterForEvents("NGUI_ModeSelect_Back_Button", m_back_button.gameObject);
		NGUIManager.RegisterForEvents("NGUI_CandyCane_SelectLevel_Button", m_candy_cane_select_level_button.gameObject);
		NGUIManager.RegisterForEvents("NGUI_EndlessChallenge_Play_Button", m_endless_play_button.gameObject);		
	
		NGUIManager.RegisterForEvents("NGUI_CandyCane_Leaderboard_Left_Button", m_candy_cane_leaderboard_left_button.gameObject);
		NGUIManager.c_events["NGUI_CandyCane_Leaderboard_Left_Button"].onPress += OnClick_CandyCaneLeft;
		
		NGUIManager.RegisterForEvents("NGUI_CandyCane_Leaderboard_Right_Button", m_candy_cane_leaderboard_right_button.gameObject);
		NGUIManager.c_events["NGUI_CandyCane_Leaderboard_Right_Button"].onPress += OnClick_CandyCaneRight;
		
		NGUIManager.RegisterForEvents("NGUI_Endless_Leaderboard_Left_Button", m_endless_leaderboard_left_button.gameObject);
		NGUIManager.c_events["NGUI_Endless_Leaderboard_Left_Button"].onPress += OnClick_EndlessLeft;
		
		NGUIManager.RegisterForEvents("NGUI_Endless_Leaderboard_Right_Button", m_endless_leaderboard_right_button.gameObject);
		NGUIManager.c_events["NGUI_Endless_Leaderboard_Right_Button"].onPress += OnClick_EndlessRight;	
		
		NGUIManager.RegisterForEvents("NGUI_CandyCane_Facebook_Button", m_candycane_facebook_button.gameObject);
		NGUIManager.RegisterForEvents("NGUI_Endless_Facebook_Button", m_endless_facebook_button.gameObject);	
		
		
		// Initially set the leaderboard buttons to be disabled
		m_candy_cane_leaderboard_left_button.isEnabled = false;
		m_candy_cane_leaderboard_right_button.isEnabled = false;
		
		m_endless_leaderboard_left_button.isEnabled = false;
		m_endless_leaderboard_right_button.isEnabled = false;
	}

	void Start () {
		
			
	}
	
	void Update()
	{
		// Resize the maximum size of the panel
		UIWidget panel = GetComponent<UIWidget>();		
		// Adding 0.5 before the int cast rounds the screen size to the nearest pixel, e.g. 767.6
		// becomes 768.
		panel.SetDimensions((int)(NGUIManager.GetWidth() + 0.5f), (int)(NGUIManager.GetHeight() + 0.5f));
		
		// Slowly align children
		RecenterCandyCaneLeaderboard();
		RecenterEndlessLeaderboard();
	}
	
	/// <summary>
	/// Rebuilds both leaderboards first because the facebook checks below read the player counts
	/// and widget lists they leave behind. Any exception is logged and the rest of the update is
	/// skipped.
	/// </summary>
	public void UpdateModeSelectData()
	{
		try
		{		
			// Update the Candy Cane Leaderboard
			UpdateCandyCaneLeaderboard();
					
			// Update the Endless Leaderboard
			UpdateEndlessLeaderboard();

			// Update the Info label for Candy Cane
			m_candy_cane_info_label.text = SaveData.GetLevelsCleared().ToString() + "/50 LEVELS CLEARED!";
		
			// Update the Info label for Endless Mode
			if(SaveData.HasLevel(-1))
			{
				// A missing score shows as 0.
				double? high_score = SaveData.GetLevel(-1).m_score;
				m_endless_info_label.text = "HIGH SCORE: " + (high_score ?? 0);
			}
			else if(SaveData.GetLevelsCleared() >= 50)
			{
				m_endless_info_label.text = "HOW HIGH CAN YOU GO!";
				NGUITools.SetActive(m_endless_play_label.gameObject, true);
				NGUITools.SetActive(m_endless_lock_widget.gameObject, false);
				m_endless_play_button.isEnabled = true;
			}
			else
			{
				m_endless_info_label.text = "BEAT CANDY CANE LANE TO UNLOCK!";
				NGUITools.SetActive(m_endless_play_label.gameObject, false);
				NGUITools.SetActive(m_endless_lock_widget.gameObject, true);
				m_endless_play_button.isEnabled = false;
			}
			
			// Check for facebook data corrections
			if(SaveData.isDefault)
			{				
				m_candy_cane_facebook_label.text = "CONNECT TO FACEBOOK FOR LEADERBOARDS";
				m_endless_facebook_label.text = "CONNECT TO FACEBOOK FOR LEADERBOARDS";
				
				NGUITools.SetActive(m_candycane_facebook_button.gameObject, true);
				NGUITools.SetActive(m_endless_facebook_button.gameObject, true);
				
			}
			else
			{
				// A leaderboard with no players, or whose only player is the current user, has all
				// its widgets destroyed, blanks included, and shows the invite prompt instead;
				// otherwise the facebook button is hidden.
				if(candycane_player_count == 0 || (candycane_player_count == 1 && c_candycane_widgets[0].GetComponent<NGUI_Leaderboard_Widget>().m_facebook_id == SaveData.m_user_id))
				{
					ResetCandyCaneLeaderboard();
					m_candy_cane_facebook_label.text = "INVITE MORE FRIENDS FOR LEADERBOARDS";
					NGUITools.SetActive(m_candycane_facebook_button.gameObject, true);
				}
				else
					NGUITools.SetActive(m_candycane_facebook_button.gameObject, false);
				
				if(endless_player_count == 0 || (endless_player_count == 1 && c_endless_widgets[0].GetComponent<NGUI_Leaderboard_Widget>().m_facebook_id == SaveData.m_user_id))
				{
					ResetEndlessLeaderboard();
					m_endless_facebook_label.text = "INVITE MORE FRIENDS FOR LEADERBOARDS";
					NGUITools.SetActive(m_endless_facebook_button.gameObject, true);
				}
				else
					NGUITools.SetActive(m_endless_facebook_button.gameObject, false);
			}
		}
		catch(Exception _e)
		{
			DebugManager.Error("UpdateModeSelectData", _e);
		}
	}
	
	// CANDY CANE LEADERBOARD

	public void ResetCandyCaneLeaderboard()
	{
		// Swaps in a fresh list before destroying the old children, so the list never holds
		// destroyed objects. The index goes back to 1 and the grid is repositioned.
		candycane_player_count = 0;
		m_candycane_index = 1;
		List<GameObject> children = c_candycane_widgets;
		c_candycane_widgets = new List<GameObject>();
		
		if(children != null)
		{
			foreach(GameObject child in children)
			{
				if(child != null)
					NGUITools.Destroy(child.gameObject);
			}
		}
		
		RepositionCandyCaneLeaderboard();
	}
	
	/// <summary>
	/// The handler is called with _state true on press and false on release; acting only on false
	/// makes one tap move once. Left moves only while the index is at least 2, e.g. from 2 to 1.
	/// </summary>
	public void OnClick_CandyCaneLeft(GameObject _go, bool _state)
	{
		//Subtract one from your m_index
		if(!_state && m_candycane_index - 1 > 0)
		{
			m_candycane_center = c_candycane_widgets[--m_candycane_index].transform;
			m_candycane_grid.GetComponent<UICenterOnChild>().CenterOn(m_candycane_center);
		}
	}
	
	/// <summary>
	/// Right moves only while index + 1 &lt; Count - 1; with 5 widgets the index can reach 3 but
	/// never 4, the last widget.
	/// </summary>
	public void OnClick_CandyCaneRight(GameObject _go, bool _state)
	{
		//Add one to your index
		if(!_state && m_candycane_index + 1 < c_candycane_widgets.Count - 1)
		{
			m_candycane_center = c_candycane_widgets[++m_candycane_index].transform;
			m_candycane_grid.GetComponent<UICenterOnChild>().CenterOn(m_candycane_center);
		}
	}
	
	/// <summary>
	/// Called from Update each frame. The enable rules mirror the click guards: left when index
	/// &gt; 1, right when index &lt; Count - 2, so an enabled arrow always has a move to make.
	/// </summary>
	public void RecenterCandyCaneLeaderboard()
	{
		if(m_candycane_center != null)
			m_candycane_grid.GetComponent<UICenterOnChild>().CenterOn(m_candycane_center);
		
		// Set the buttons to be disabled if the size of the page is not big enough
		if(m_candycane_index > 1)
			m_candy_cane_leaderboard_left_button.isEnabled = true;
		else
			m_candy_cane_leaderboard_left_button.isEnabled = false;
		
		// The null check covers frames before the first reset creates the list.
		if(c_candycane_widgets != null && m_candycane_index < c_candycane_widgets.Count - 2)
			m_candy_cane_leaderboard_right_button.isEnabled = true;
		else
			m_candy_cane_leaderboard_right_button.isEnabled = false;
	}
	
	public void RepositionCandyCaneLeaderboard()
	{
		m_candycane_grid.Reposition();
	}
		
	/// <summary>
	/// Walks levels from 50 down to 0 and adds each player id once, at the first level where it
	/// appears, so a player is ranked by the highest level listed for them. Players within one
	/// level follow the SortedList order of their Score keys.
	/// </summary>
	public void UpdateCandyCaneLeaderboard()
	{
		// Remove current unneccessary items
		ResetCandyCaneLeaderboard();

		
		try
		{
			// Fill out the current items
			Leaderboard rankings = SaveData.GetRankings();
			if(rankings != null)
			{
				HashSet<string> sorted_ids = new HashSet<string>();
				for(int _i = 50; _i >= 0; _i--)
				{
					if(rankings.c_levels.ContainsKey(_i))
					{				
						SortedList<Score, string> level_info = rankings.c_levels[_i];
						foreach(KeyValuePair<Score, string> entry in level_info)
						{
							if(!sorted_ids.Contains(entry.Value))
							{								
								// Increase the player count
								candycane_player_count++;
								
								// Save off that we have already used that ID
								sorted_ids.Add(entry.Value);
								
								// Create a child off of the grid
								GameObject child = NGUITools.AddChild(m_candycane_grid.gameObject, m_prefab_leaderboard_widget.gameObject);
								NGUI_Leaderboard_Widget leaderboard = child.GetComponent<NGUI_Leaderboard_Widget>();
									
								// Add the child to our list
								c_candycane_widgets.Add(child);
								
								// Set whatever we need for our child
								leaderboard.m_facebook_id = entry.Value;
								
								// Rank is the 1-based position in the list just after adding, so
								// ranks run #1, #2 and so on in display order.
								leaderboard.m_rank.text = "#" + c_candycane_widgets.Count;
								leaderboard.m_score.text = _i.ToString() + "/50";
									
								leaderboard.LoadPicture();
									
								// The second widget (index 1) becomes the center, matching the
								// index reset to 1.
								if(c_candycane_widgets.Count == 2)
									m_candycane_center = child.transform;
							}
						}
					}
				}
				
				
				if(candycane_player_count > 0)
				{
					GameObject child = NGUITools.AddChild(m_candycane_grid.gameObject, m_prefab_facebook_widget);
					// Removing the event name first lets the new facebook widget take over the
					// name registered by the previous rebuild.
					NGUIManager.c_events.Remove("NGUI_CandyCane_Facebook_Plus_Button");
					NGUIManager.RegisterForEvents("NGUI_CandyCane_Facebook_Plus_Button", child);
									
					c_candycane_widgets.Add(child);
									
					if(c_candycane_widgets.Count == 2)
						m_candycane_center = child.transform;
				}
				
				// Pads the grid to three widgets. With no players, three blanks are added and the
				// one at index 1 is centered. With one player the grid holds the player, the
				// facebook widget (centered as Count reaches 2) and one blank.
				for(int _i = c_candycane_widgets.Count; _i < 3; _i++)
				{
					GameObject child = NGUITools.AddChild(m_candycane_grid.gameObject, m_prefab_blank_widget);
	
					c_candycane_widgets.Add(child);
					
					if(_i == 1)
						m_candycane_center = child.transform;
				}
			}
		}
		catch(Exception _e)
		{
			// After an error, the grid is still repositioned with whatever was added before it.
			DebugManager.Error("UpdateCandyCaneLeaderboard", _e);
		}
				
		RepositionCandyCaneLeaderboard();
	}
	
	// Endless LEADERBOARD

	public void ResetEndlessLeaderboard()
	{
		endless_player_count = 0;
		m_endless_index = 1;
		List<GameObject> children = c_endless_widgets;
		c_endless_widgets = new List<GameObject>();
		
		if(children != null)
		{
			foreach(GameObject child in children)
			{
				if(child != null)
					NGUITools.Destroy(child.gameObject);
			}
		}
			
		RepositionEndlessLeaderboard();
	}
	
	public void OnClick_EndlessLeft(GameObject _go, bool _state)
	{
		//Subtract one from your m_index
		if(!_state && m_endless_index - 1 > 0)
		{
			m_endless_center = c_endless_widgets[--m_endless_index].transform;
			m_endless_grid.GetComponent<UICenterOnChild>().CenterOn(m_endless_center);
		}
	}
	
	public void OnClick_EndlessRight(GameObject _go, bool _state)
	{
		//Add one to your index
		if(!_state && m_endless_index + 1 < c_endless_widgets.Count - 1)
		{
			m_endless_center = c_endless_widgets[++m_endless_index].transform;
			m_endless_grid.GetComponent<UICenterOnChild>().CenterOn(m_endless_center);
		}
	}
	
	public void RecenterEndlessLeaderboard()
	{
		if(m_endless_center != null)
			m_endless_grid.GetComponent<UICenterOnChild>().CenterOn(m_endless_center);
		
		// Set the buttons to be disabled if the size of the page is not big enough
		if(m_endless_index > 1)
			m_endless_leaderboard_left_button.isEnabled = true;
		else
			m_endless_leaderboard_left_button.isEnabled = false;
		
		if(c_endless_widgets != null && m_endless_index < c_endless_widgets.Count - 2)
			m_endless_leaderboard_right_button.isEnabled = true;
		else
			m_endless_leaderboard_right_button.isEnabled = false;
	}

	public void RepositionEndlessLeaderboard()
	{
		m_endless_grid.Reposition();
	}
		
	/// <summary>
	/// Same layout as the candy cane builder, but it reads only level key -1, does no
	/// de-duplication of ids, and each widget shows the entry's score instead of levels cleared.
	/// </summary>
	public void UpdateEndlessLeaderboard()
	{
		// Remove current unneccessary items
		ResetEndlessLeaderboard();

		try
		{
			// Fill out the current items
			Leaderboard rankings = SaveData.GetRankings();
			if(rankings != null)
			{
				if(rankings.c_levels.ContainsKey(-1))
				{
					SortedList<Score, string> level_info = rankings.c_levels[-1];
					foreach(KeyValuePair<Score, string> entry in level_info)
					{				
						// Increase the player count
						endless_player_count++;
						
						// Create a child off of the grid
						GameObject child = NGUITools.AddChild(m_endless_grid.gameObject, m_prefab_leaderboard_widget.gameObject);
						NGUI_Leaderboard_Widget leaderboard = child.GetComponent<NGUI_Leaderboard_Widget>();
									
						// Add the child to our list
						c_endless_widgets.Add(child);
						
						// Set whatever we need for our child
						leaderboard.m_facebook_id = entry.Value;
						
						leaderboard.m_rank.text = "#" + c_endless_widgets.Count;
						leaderboard.m_score.text = entry.Key.m_score.ToString();
						
						leaderboard.LoadPicture();
						
						if(c_endless_widgets.Count == 2)
							m_endless_center = child.transform;
					}
				}
				
				if(endless_player_count > 0)
				{
					GameObject child = NGUITools.AddChild(m_endless_grid.gameObject, m_prefab_facebook_widget);
					NGUIManager.c_events.Remove("NGUI_Endless_Facebook_Plus_Button");
					NGUIManager.RegisterForEvents("NGUI_Endless_Facebook_Plus_Button", child);
						
					c_endless_widgets.Add(child);
						
					if(c_endless_widgets.Count == 2)
						m_endless_center = child.transform;
				}
				
				for(int _i = c_endless_widgets.Count; _i < 3; _i++)
				{
					GameObject child = NGUITools.AddChild(m_endless_grid.gameObject, m_prefab_blank_widget);
	
					c_endless_widgets.Add(child);
					
					if(_i == 1)
						m_endless_center = child.transform;
				}
			}
		}
		catch(Exception _e)
		{
			DebugManager.Error("UpdateEndlessLeaderboard", _e);
		}
				
		RepositionEndlessLeaderboard();
	}
	
	/// <summary>
	/// Reloads the picture of every widget in either grid whose facebook id matches _id; children
	/// without an NGUI_Leaderboard_Widget component are skipped.
	/// </summary>
	public void UpdatePortraits(string _id)
	{
		if(c_candycane_widgets != null)
		{
			foreach(GameObject child in c_candycane_widgets)
			{
				if(child != null)
				{
					NGUI_Leaderboard_Widget leaderboard = child.GetComponent<NGUI_Leaderboard_Widget>();
					if(leaderboard != null && leaderboard.m_facebook_id == _id)
					{
						leaderboard.LoadPicture();
					}
				}
			}
		}
		
		if(c_endless_widgets != null)
		{
			foreach(GameObject child in c_endless_widgets)
			{
				if(child != null)
				{
					NGUI_Leaderboard_Widget leaderboard = child.GetComponent<NGUI_Leaderboard_Widget>();
					if(leaderboard != null && leaderboard.m_facebook_id == _id)
					{
						leaderboard.LoadPicture();
					}
				}
			}
		}
	}
}
