/*
 * Runs the game's title scene. Awake registers a load hook with SceneManager, and OnLoad restores
 * the mute flag and the saved profile, then builds three menu widgets and wires their buttons to
 * the handlers here. The title, mode-select and level-select widgets are made once by StartMenu
 * and slid on and off screen. Playing a level or endless mode destroys them and loads the play
 * scene with a settings table. For a non-default user id, or after the connect button, the online
 * profile loads asynchronously, and its callback refreshes portraits, mode data and the level list
 * through the widget references StartMenu stored.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Scene_000_TitleScreen : MonoBehaviour
{
	/// <summary>
	/// Prefabs that StartMenu adds as the named foreground widgets for the title, mode-select and
	/// level-select screens.
	/// </summary>
	public GameObject m_ngui_title_screen_prefab;
	public GameObject m_ngui_modeselect_screen_prefab;
	public GameObject m_ngui_levelselect_screen_prefab;
	public GameObject m_ngui_background_prefab;
	public GameObject m_ngui_debug_prefab;
	/// <summary>
	/// Handed to SceneManager in Awake as its loading screen.
	/// </summary>
	public GameObject m_prefab_ngui_loading_screen;
	public GameObject m_prefab_logo;
	public GameObject m_prefab_ngui_tutorials;
	public GameObject m_prefab_ngui_credits;
	/// <summary>
	/// Theme music is started by ShowTitleScreen. Loading music plays during OnLoad and again just
	/// before the play scene loads.
	/// </summary>
	public AudioClip m_music_theme;
	public AudioClip m_music_loading;
	/// <summary>
	/// Set by StartMenu. The asynchronous profile and portrait callbacks dereference these, so
	/// StartMenu must have run first.
	/// </summary>
	private NGUI_Title_Screen title_screen;
	private NGUI_ModeSelect_Widget mode_select_screen;
	private NGUI_LevelSelect_Screen level_select_screen;
	private NGUI_Tutorials tutorials_screen;
	private NGUI_Credits credits_screen;
	/// <summary>
	/// Block a second press while the overlay is open. The overlay's close callback clears them.
	/// </summary>
	private bool m_tutorial_showing;
	private bool m_credits_showing;
	private static FacebookManager.FacebookEvent di = null;

	/// <summary>
	/// Values are stored as objects, so m_timer_start holds a float and m_board_size or m_puzzle an
	/// int, and readers must cast to those types.
	/// </summary>
	private Hashtable m_traditional1_settings = new Hashtable ();
	private Hashtable m_puzzle1_settings = new Hashtable ();

	/* ---------------------------------------------------------------- *
	 * Func: MonoBehaviour Callback Methods
	 * ---------------------------------------------------------------- */
	void Awake()
	{
		// Done in Awake, which runs before any Start method in the scene, so the load hook and
		// loading screen are in place early.
		SceneManager.HookOnLoad(OnLoad);
		SceneManager.SetLoadingScreen(m_prefab_ngui_loading_screen);

		AdManager.Initialize();

		NGUIManager.AddWidgetToBackground("NGUI_Background", m_ngui_background_prefab);
	}

	IEnumerator OnLoad(Hashtable _parameters)
	{
		// The mute flag takes effect only when the key exists and is true. Otherwise the listener
		// volume is left unchanged.
		if (StateManager.ContainsKey("_MuteVolume") && (bool)StateManager.Get("_MuteVolume"))
		{
			AudioListener.volume = 0f;
		}

		AudioManager.PlayMusic(m_music_loading, 3.0f, loop:true);

		// The profile is loaded only the first time this scene loads. On later returns the profile
		// already in memory is reused and only the menus are rebuilt.
		if (!SaveData.isProfileLoaded)
		{
			SaveData.LoadProfile();
			DebugManager.Log("PROFILE LOADED: " + SaveData.m_user_id);

			// The "default" user id skips the online profile load: FacebookManager is initialized
			// and the menu is shown straight away.
			if (SaveData.m_user_id == "default")
			{
				FacebookManager.Initialize();
				ShowTitleScreen();
			}
			else
			{
				// The menu is built before the online load starts, so the widget fields exist when
				// the callback uses them.
				ShowTitleScreen();
				
				// The callback gets whether the online profile loaded. On failure it only
				// re-enables the connect button.
				SaveData.LoadOnlineProfile(delegate(bool loaded)
				{
					if (loaded)
					{
						try
						{
							// Get profile picture for title screen
							UITexture portrait = title_screen.m_facebook_button.GetComponentInChildren<UITexture>();
							if (portrait != null)
							{
								// GetPortrait returns a texture at once and reports again through
								// the callback, which swaps in the fetched texture on success.
								// Either way the portraits in both menu screens are refreshed.
								portrait.mainTexture = FacebookManager.GetPortrait(SaveData.m_user_id, delegate (Facebook.Unity.IResult result)
								{
									if (result.Error == null) { portrait.mainTexture = ((Facebook.Unity.IGraphResult)result).Texture; }
									else { DebugManager.Error("OnClick_FacebookConnect", result.Error); }

									level_select_screen.UpdatePortraits(SaveData.m_user_id);
									mode_select_screen.UpdatePortraits(SaveData.m_user_id);
								});
							}

							mode_select_screen.UpdateModeSelectData();

							// Hook events for Facebook scrollables
							if (NGUIManager.c_events.ContainsKey("NGUI_CandyCane_Facebook_Plus_Button")) { NGUIManager.c_events["NGUI_CandyCane_Facebook_Plus_Button"].onPress += OnClick_FacebookInvite; }
							if (NGUIManager.c_events.ContainsKey("NGUI_Endless_Facebook_Plus_Button")) { NGUIManager.c_events["NGUI_Endless_Facebook_Plus_Button"].onPress += OnClick_FacebookInvite; }

							// The level list is reset, refilled from the newly loaded profile data
							// and laid out again.
							level_select_screen.Reset();
							AddCandyCaneLaneLevels();
							level_select_screen.Reposition();
						}
						catch (System.Exception e)
						{
							// Any exception is logged and swallowed, so the connect button below
							// is still re-enabled.
							DebugManager.Error("OnLoad-LoadOnlineProfile", e);
						}
					}

					title_screen.m_facebook_button.isEnabled = true;
				});
			}
		}
		else
		{
			ShowTitleScreen();
		}

		// The single yield makes this an iterator, and all the work above runs on its first step.
		yield return null;
	}

	void Update()
	{

	}

	/// <summary>
	/// Builds the only key the play scene gets here, m_level. Endless mode passes -1 as the level.
	/// </summary>
	Hashtable GetLevelSettings(int _level)
	{
		Hashtable the_settings = new Hashtable();

		the_settings["m_level"] = LevelManager.GetLevel(_level);

		return the_settings;
	}

	void Initialize_Traditional1_Settings()
	{
		// Defaults match index 0 of the time and difficulty pickers below.
		m_traditional1_settings["m_timer_start"] = 180.0f;
		m_traditional1_settings["m_board_size"] = 4;
	}

	/// <summary>
	/// Index 0 gives 180, 1 gives 300 and 2 gives 0. Any other index leaves the current value.
	/// </summary>
	void OnClick_Traditional1_TimeSetting(int _index)
	{
		switch (_index)
		{
		case 0:
			m_traditional1_settings["m_timer_start"] = 180.0f;
			break;
		case 1:
			m_traditional1_settings["m_timer_start"] = 300.0f;
			break;
		case 2:
			m_traditional1_settings["m_timer_start"] = 0.0f;
			break;
		}
	}

	/// <summary>
	/// Index 0, 1 and 2 give board sizes 4, 5 and 6. Other indices are ignored.
	/// </summary>
	void OnClick_Traditional1_DifficultySetting(int _index)
	{
		switch (_index)
		{
		case 0:
			m_traditional1_settings["m_board_size"] = 4;
			break;
		case 1:
			m_traditional1_settings["m_board_size"] = 5;
			break;
		case 2:
			m_traditional1_settings["m_board_size"] = 6;
			break;
		}
	}

	void Initialize_Puzzle1_Settings()
	{
		// Default is 1, but the picker stores its index directly, so picking index 0 sets 0, not
		// this default.
		m_puzzle1_settings["m_puzzle"] = 1;
	}

	void OnClick_Puzzle1_DifficultySetting(int _index)
	{
		m_puzzle1_settings["m_puzzle"] = _index;
	}

	void ShowTitleScreen()
	{
		// Replaces the loading music. SetLoaded follows StartMenu so the menus exist before
		// loading is reported done.
		AudioManager.PlayMusic(m_music_theme, 3.0f, loop:true);

		StartMenu();
		SceneManager.SetLoaded();
	}

	/* ---------------------------------------------------------------- *
	 * Func: Main Menu Events
	 * ---------------------------------------------------------------- */
	public void OnClick_Mode_Select(GameObject go, bool state)
	{
		// NGUI reports onPress with true at press start and false at release, so these handlers
		// act on release only.
		if (state == false)
		{
			// The outgoing screen leaves to the left. The back handlers below reverse this with
			// Right.
			NGUIManager.MoveWidgetOffscreen("NGUI_Title_Screen", NGUIDirection.Left);
			NGUIManager.MoveWidgetOnscreen("NGUI_ModeSelect_Screen");
		}
	}

	public void OnClick_Level_Select(GameObject go, bool state)
	{
		if (state == false)
		{
			NGUIManager.MoveWidgetOffscreen("NGUI_ModeSelect_Screen", NGUIDirection.Left);
			NGUIManager.MoveWidgetOnscreen("NGUI_LevelSelect_Screen");
		}
	}

	public void OnClick_Mode_Select_Back(GameObject go, bool state)
	{
		if (state == false)
		{
			NGUIManager.MoveWidgetOffscreen("NGUI_ModeSelect_Screen", NGUIDirection.Right);
			NGUIManager.MoveWidgetOnscreen("NGUI_Title_Screen");
		}
	}

	public void OnClick_Level_Select_Back(GameObject go, bool state)
	{
		if (state == false)
		{
			NGUIManager.MoveWidgetOffscreen("NGUI_LevelSelect_Screen", NGUIDirection.Right);
			NGUIManager.MoveWidgetOnscreen("NGUI_ModeSelect_Screen");
		}
	}

	public void OnClick_Play_Level(GameObject _go, bool _state)
	{
		if (_state == false)
		{
			// Only the foreground menus are destroyed. The background widget added in Awake is
			// left alone.
			NGUIManager.DestroyWidget("NGUI_Title_Screen");
			NGUIManager.DestroyWidget("NGUI_ModeSelect_Screen");
			NGUIManager.DestroyWidget("NGUI_LevelSelect_Screen");

			// The button's GameObject name must be its level number, e.g. "12" gives level 12. A
			// non-numeric name makes int.Parse throw.
			int level = int.Parse(_go.name);
			SaveData.IncrementAttempts(level);

			AudioManager.PlayMusic(m_music_loading, 1.0f, loop: true);
			SceneManager.LoadScene("Scene_001_Standard", GetLevelSettings(level));
		}
	}

	public void OnClick_Play_Endless(GameObject _go, bool _state)
	{
		if (_state == false)
		{
			NGUIManager.DestroyWidget("NGUI_Title_Screen");
			NGUIManager.DestroyWidget("NGUI_ModeSelect_Screen");
			NGUIManager.DestroyWidget("NGUI_LevelSelect_Screen");

			// -1 marks endless mode, which uses the same attempts counter and settings path as a
			// numbered level.
			int level = -1;
			SaveData.IncrementAttempts(level);

			AudioManager.PlayMusic(m_music_loading, 1.0f, loop: true);
			SceneManager.LoadScene("Scene_001_Standard", GetLevelSettings(level));
		}
	}

	public void OnClick_FacebookConnect(GameObject _go, bool _state)
	{
		if (_state == false)
		{
			// Connects only when not connected or when the connected id differs from the profile
			// id. Otherwise the press does nothing.
			if (FacebookManager.isConnected == false || SaveData.m_user_id != FacebookManager.m_user_id)
			{
				// Disabled to stop repeat presses until the load callback re-enables it.
				title_screen.m_facebook_button.isEnabled = false;
				SaveData.LoadOnlineProfile(delegate(bool _loaded)
				{
					if (_loaded)
					{
						try
						{
							// Get profile picture for title screen
							UITexture portrait = title_screen.m_facebook_button.GetComponentInChildren<UITexture>();
							if (portrait != null)
							{
								portrait.mainTexture = FacebookManager.GetPortrait(SaveData.m_user_id, delegate (Facebook.Unity.IResult result)
								{
									if (result.Error == null) { portrait.mainTexture = ((Facebook.Unity.IGraphResult)result).Texture; }
									else { DebugManager.Error("OnClick_FacebookConnect", result.Error); }

									level_select_screen.UpdatePortraits(SaveData.m_user_id);
									mode_select_screen.UpdatePortraits(SaveData.m_user_id);
								});
							}

							mode_select_screen.UpdateModeSelectData();

							// Hook events for Facebook scrollables
							if (NGUIManager.c_events.ContainsKey("NGUI_CandyCane_Facebook_Plus_Button")) { NGUIManager.c_events["NGUI_CandyCane_Facebook_Plus_Button"].onPress += OnClick_FacebookInvite; }
							if (NGUIManager.c_events.ContainsKey("NGUI_Endless_Facebook_Plus_Button")) { NGUIManager.c_events["NGUI_Endless_Facebook_Plus_Button"].onPress += OnClick_FacebookInvite; }

							level_select_screen.Reset();
							AddCandyCaneLaneLevels();
							level_select_screen.Reposition();
						}
						catch (System.Exception e)
						{
							DebugManager.Error("OnClick_FacebookConnect", e);
						}
					}
					
					title_screen.m_facebook_button.isEnabled = true;
				});
			}
		}
	}

	public void OnClick_FacebookInvite(GameObject _go, bool _state)
	{
		if (_state == false)
		{
			// Falls back to connecting when no matching account is linked, so invites are sent
			// only for the linked profile.
			if (FacebookManager.isConnected == false || SaveData.m_user_id != FacebookManager.m_user_id)
			{
				OnClick_FacebookConnect(_go, _state);
			}
			else
			{
				FacebookManager.InviteFriends(delegate (Facebook.Unity.IResult result)
				{
					DebugManager.Log("FACEBOOK INVITES SENT");
				});
			}
		}
	}

	public void OnClick_Tutorial(GameObject _go, bool _state)
	{
		if ((_state == false) && (m_tutorial_showing == false))
		{
			m_tutorial_showing = true;

			NGUIManager.MoveWidgetOffscreen("NGUI_Title_Screen", NGUIDirection.Left);

			// Unity's overloaded null check treats a destroyed component as null, so after the
			// close callback destroys the widget, the next press creates a new one.
			if (tutorials_screen == null) { tutorials_screen = NGUIManager.AddWidgetToForeground("NGUI_Tutorials_Screen", m_prefab_ngui_tutorials).GetComponent<NGUI_Tutorials>(); }

			tutorials_screen.ShowTutorial(TUTORIAL.COMPLETE, delegate (GameObject _go2, bool _state2)
			{
				NGUIManager.MoveWidgetOnscreen("NGUI_Title_Screen");
				NGUIManager.DestroyWidget("NGUI_Tutorials_Screen");

				m_tutorial_showing = false;
			});
		}
	}

	public void OnClick_Credits(GameObject _go, bool _state)
	{
		if ((_state == false) && (m_credits_showing == false))
		{
			m_credits_showing = true;

			NGUIManager.MoveWidgetOffscreen("NGUI_Title_Screen", NGUIDirection.Left);

			// Same create-once pattern as the tutorials screen: after it is destroyed, the cached
			// reference compares equal to null.
			if (credits_screen == null) { credits_screen = NGUIManager.AddWidgetToForeground("NGUI_Credits_Screen", m_prefab_ngui_credits).GetComponent<NGUI_Credits>(); }
			credits_screen.ShowCredits(delegate (GameObject _go2, bool _state2)
			{
				NGUIManager.MoveWidgetOnscreen("NGUI_Title_Screen");
				NGUIManager.DestroyWidget("NGUI_Credits_Screen");

				m_credits_showing = false;
			});
		}
	}

	void StartMenu()
	{
		// Add Title Screen UI
		title_screen = NGUIManager.AddWidgetToForeground("NGUI_Title_Screen", m_ngui_title_screen_prefab).GetComponent<NGUI_Title_Screen>();
		// Indexed without a ContainsKey check, so adding the title widget must register these
		// button keys.
		NGUIManager.c_events["NGUI_Title_Play_Button"].onPress += OnClick_Mode_Select;
		NGUIManager.c_events["NGUI_Title_Facebook_Button"].onPress += OnClick_FacebookConnect;
		NGUIManager.c_events["NGUI_Options_Tutorial_Button"].onPress += OnClick_Tutorial;
		NGUIManager.c_events["NGUI_Options_Credits_Button"].onPress += OnClick_Credits;

		// Get profile picture for title screen
		UITexture portrait = title_screen.m_facebook_button.GetComponentInChildren<UITexture>();
		if (portrait != null)
		{
			// This callback also touches the mode and level screens, which are assigned further
			// down in this method.
			portrait.mainTexture = FacebookManager.GetPortrait(SaveData.m_user_id, delegate (Facebook.Unity.IResult result)
			{
				if (result.Error == null) { portrait.mainTexture = ((Facebook.Unity.IGraphResult)result).Texture; }
				else { DebugManager.Error("StartMenu", result.Error); }

				level_select_screen.UpdatePortraits(SaveData.m_user_id);
				mode_select_screen.UpdatePortraits(SaveData.m_user_id);
			});
		}

			// Add ModeSelect UI and hook events
			UIWidget mode_select = NGUIManager.AddWidgetToForeground("NGUI_ModeSelect_Screen", m_ngui_modeselect_screen_prefab);
			mode_select_screen = mode_select.GetComponent<NGUI_ModeSelect_Widget>();
			// Created, then parked offscreen to the right, so OnClick_Mode_Select can slide it in.
			NGUIManager.SetWidgetOffscreen("NGUI_ModeSelect_Screen", NGUIDirection.Right);

			mode_select_screen.UpdateModeSelectData();
			NGUIManager.c_events["NGUI_ModeSelect_Back_Button"].onPress += OnClick_Mode_Select_Back;
			NGUIManager.c_events["NGUI_CandyCane_SelectLevel_Button"].onPress += OnClick_Level_Select;
			NGUIManager.c_events["NGUI_EndlessChallenge_Play_Button"].onPress += OnClick_Play_Endless;
			NGUIManager.c_events["NGUI_CandyCane_Facebook_Button"].onPress += OnClick_FacebookInvite;
			if (NGUIManager.c_events.ContainsKey("NGUI_CandyCane_Facebook_Plus_Button")) { NGUIManager.c_events["NGUI_CandyCane_Facebook_Plus_Button"].onPress += OnClick_FacebookInvite; }
			NGUIManager.c_events["NGUI_Endless_Facebook_Button"].onPress += OnClick_FacebookInvite;
			if (NGUIManager.c_events.ContainsKey("NGUI_Endless_Facebook_Plus_Button")) { NGUIManager.c_events["NGUI_Endless_Facebook_Plus_Button"].onPress += OnClick_FacebookInvite; }

			// Add LevelSelect UI and hook events
			UIWidget level_select = NGUIManager.AddWidgetToForeground("NGUI_LevelSelect_Screen", m_ngui_levelselect_screen_prefab);
			level_select_screen = level_select.GetComponent<NGUI_LevelSelect_Screen>();
			// Parked offscreen right like mode select. Its field is set before
			// AddCandyCaneLaneLevels, which uses it.
			NGUIManager.SetWidgetOffscreen("NGUI_LevelSelect_Screen", NGUIDirection.Right);
			
			NGUIManager.c_events["NGUI_LevelSelect_Back_Button"].onPress += OnClick_Level_Select_Back;
			AddCandyCaneLaneLevels();
	}

	/// <summary>
	/// Walks levels 50 down to 1, so AddLevel gets the highest level first. It adds only levels
	/// SaveData has, with a zero placeholder score for the current user when none is stored.
	/// </summary>
	void AddCandyCaneLaneLevels()
	{
		// Add LevelSelect buttons and hook events
		for (int i = 50; i > 0; i--)
		{
			if (SaveData.HasLevel(i))
			{
				Score score = SaveData.GetLevel(i);

				if (score == null) { score = new Score(SaveData.m_user_id, i, 0, null); }
				
				level_select_screen.AddLevel(score);
				// The key carries the level number, e.g. level 7 gives
				// "NGUI_LevelSelect_Play_Button_7". OnClick_Play_Level reads the number back from
				// the button's name.
				NGUIManager.c_events["NGUI_LevelSelect_Play_Button_" + i].onPress += OnClick_Play_Level;
			}
		}

		// Called once, after every level has been added.
		level_select_screen.UpdateLeaderboards();

		// Hooks any per-level Facebook buttons for levels 1 to 50; levels without them are skipped
		// by the key checks.
		for (int i = 1; i <= 50; i++)
		{
			if (NGUIManager.c_events.ContainsKey("NGUI_LevelSelect_Facebook_Button_" + i)) { NGUIManager.c_events["NGUI_LevelSelect_Facebook_Button_" + i].onPress += OnClick_FacebookInvite; }
			if (NGUIManager.c_events.ContainsKey("NGUI_LevelSelect_Facebook_Plus_Button_" + i)) { NGUIManager.c_events["NGUI_LevelSelect_Facebook_Plus_Button_" + i].onPress += OnClick_FacebookInvite; }
		}
	}
}
