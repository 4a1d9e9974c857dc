/*
 * Starts the title scene and checks what the player sees: the loading screen and music, how the
 * screens slide, the level list and its labels, the settings pop-out, the mute surviving a
 * restart, the tutorial pages and the credits. Most checks read Game.Screen, a text dump with one
 * line per shown object. At turns such a line into an offset: a screen at the origin gives "", a
 * screen 720 units off to one side gives "@720,0" or "@-720,0", and an object not shown gives
 * null. StartWatcher samples each frame during start, catching states that are gone by the time
 * Game.Start returns.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The title scene: start, menus, settings, tutorials and credits, as the player sees them.
/// </summary>
public class TitleTests
{
	/// <summary>Watches the start frame by frame: the loading screen and the loading music.</summary>
	class StartWatcher : MonoBehaviour
	{
		/// <summary>
		/// Set from LateUpdate on each frame, and read after Game.Start returns.
		/// </summary>
		public bool m_loading_seen, m_letters_dropping;
		public float m_loading_volume;

		void LateUpdate()
		{
			GameObject loading = GameObject.Find("NGUI_Loading_Screen(Clone)");
			if (loading != null)
			{
				m_loading_seen = true;
				// Once the loading screen's L letter is seen above y=1, the flag stays true, since
				// |= never clears it.
				m_letters_dropping |= loading.transform.Find("L").position.y > 1f;
			}
			AudioSource music = Music("m_music_loading");
			if (music != null && music.isPlaying)
				m_loading_volume = Mathf.Max(m_loading_volume, music.volume);
		}
	}

	static AudioSource Music(string _clip)
	{
		// Returns null when the clip's child is absent, but expects Audio_Manager itself to exist.
		Transform source = GameObject.Find("Audio_Manager").transform.Find(_clip);
		return source != null ? source.GetComponent<AudioSource>() : null;
	}

	/// <summary>Where the screen shows _name: "" at the origin, "@x,y" offscreen, null when not shown.</summary>
	static string At(string _name)
	{
		// Multiline lets ^ and $ match a single dump line. For example, "  NGUI_ModeSelect_Screen
		// @720,0" gives "@720,0", and a matching line without @ gives "".
		Match line = Regex.Match(Game.Screen, "^ *" + _name + "( .*)?$", RegexOptions.Multiline);
		if (!line.Success)
			return null;
		Match at = Regex.Match(line.Value, " (@-?\\d+,-?\\d+)");
		return at.Success ? at.Groups[1].Value : "";
	}

	/// <summary>Whether the level list is centred on _level's widget (the grid springs it to the origin).</summary>
	static bool Centred(int _level)
	{
		Transform widget = NGUIManager.c_events["NGUI_LevelSelect_Play_Button_" + _level].transform.parent;
		// The widget counts as centred when its local y plus its parent's local y lies within 1
		// unit of zero.
		return Mathf.Abs(widget.localPosition.y + widget.parent.localPosition.y) < 1f;
	}

	/// <summary>A level widget's labels as the screen shows them.</summary>
	static string Labels(string _level, string _mode, string _goal, string _score)
	{
		// The six-space indents match how the screen dump nests the labels under a level widget.
		return "m_level_label \"" + _level + "\"\n      m_mode_label \"" + _mode + "\"\n      m_goal_label \"" + _goal + "\"\n      m_score_label \"" + _score + "\"\n";
	}

	[Fact]
	public void StartShowsLoadingPlaysMusicAndBuildsTheScreensFromTheProfile()
	{
		StartWatcher watcher = new GameObject("StartWatcher").AddComponent<StartWatcher>();
		// Keeps the watcher alive through the scene loads that Game.Start performs.
		Object.DontDestroyOnLoad(watcher.gameObject);
		try
		{
			Game.Start();
			Assert.True(watcher.m_loading_seen && watcher.m_letters_dropping);
			Assert.Null(GameObject.Find("NGUI_Loading_Screen(Clone)"));
			Assert.True(watcher.m_loading_volume > 0f);
			// Once start ends, the loading music is silent and the theme plays at full volume.
			Assert.Equal(0f, Music("m_music_loading").volume);
			Assert.True(Music("m_music_theme").isPlaying);
			Assert.Equal(1f, Music("m_music_theme").volume);
		}
		finally
		{
			Object.Destroy(watcher.gameObject);
		}

		Assert.Equal("", At("NGUI_Title_Screen"));
		Assert.Equal("@720,0", At("NGUI_ModeSelect_Screen"));
		Assert.Equal("@720,0", At("NGUI_LevelSelect_Screen"));
		// A fresh profile shows only level 1, with no attempts.
		Assert.Single(Regex.Matches(Game.Screen, "m_level_label"));
		Assert.Contains("m_score_label \"#ATTEMPTS: 0\"", Game.Screen);

		// The profile was saved: change it in the file, as play would, and start again.
		StateManager.LoadState();
		Assert.Equal("default", StateManager.Get("_Profile"));
		Profile profile = (Profile)StateManager.Get("default");
		Assert.True(profile.Has(1));
		profile.AddLevel(2);
		profile.AddLevel(3);
		profile.SetLevelAttempts(1, 1);
		profile.SetLevelScore(2, 1234);
		// A negative score on a timed level is shown as a time: −65 gives 65 s, shown as "BEST
		// TIME: 1:05".
		profile.SetLevelScore(3, -65);
		StateManager.SaveState();
		Game.Start(false);
		string screen = Game.Screen;
		Assert.Equal(3, Regex.Matches(screen, "m_level_label").Count);
		Assert.Contains(Labels("LEVEL 3", "Timed Drop", "COLLECT 50 CANDY", "BEST TIME: 1:05"), screen);
		Assert.Contains(Labels("LEVEL 2", "Drop", "FIND 10 WORDS", "HIGH SCORE: 1234"), screen);
		Assert.Contains(Labels("LEVEL 1", "Drop", "COLLECT 25 CANDY", "#ATTEMPTS: 1"), screen);
	}

	[Fact]
	public void MenusSlideBetweenScreensAndTheLevelListRecentres()
	{
		Game.Start();
		Game.Press("NGUI_Title_Play_Button");
		Assert.Equal("@-720,0", At("NGUI_Title_Screen"));
		Assert.Equal("", At("NGUI_ModeSelect_Screen"));
		Game.Press("NGUI_CandyCane_SelectLevel_Button");
		Assert.Equal("@-720,0", At("NGUI_ModeSelect_Screen"));
		Assert.Equal("", At("NGUI_LevelSelect_Screen"));
		Game.Press("NGUI_LevelSelect_Back_Button");
		Assert.Equal("@720,0", At("NGUI_LevelSelect_Screen"));
		Assert.Equal("", At("NGUI_ModeSelect_Screen"));
		Game.Press("NGUI_ModeSelect_Back_Button");
		Assert.Equal("@720,0", At("NGUI_ModeSelect_Screen"));
		Assert.Equal("", At("NGUI_Title_Screen"));

		// The list runs from level 30 down; only the ten nearest the centre are active.
		Game.Unlock(30);
		Game.Start(false);
		Assert.Contains("\"LEVEL 21\"", Game.Screen);
		Assert.DoesNotContain("\"LEVEL 20\"", Game.Screen);
		for (int level = 30; level > 20; level--)
			Game.Press("NGUI_LevelSelect_Down_Button_" + level);
		// Ten presses of Down centre level 20, so 11 is shown and 30 is not. One press of Up
		// centres 21, bringing 30 back and dropping 11.
		Assert.True(Centred(20));
		Assert.DoesNotContain("\"LEVEL 30\"", Game.Screen);
		Assert.Contains("\"LEVEL 11\"", Game.Screen);
		Game.Press("NGUI_LevelSelect_Up_Button_20");
		Assert.True(Centred(21));
		Assert.Contains("\"LEVEL 30\"", Game.Screen);
		Assert.DoesNotContain("\"LEVEL 11\"", Game.Screen);
	}

	[Fact]
	public void SettingsPopOutAndTheMuteHoldsAfterARestart()
	{
		try
		{
			Game.Start();
			Game.Press("NGUI_Options_Button");
			// The first press is expected to show the pop-out at 0,190, and the second at the
			// origin.
			Assert.Equal("@0,190", At("m_popout"));
			Game.Press("NGUI_Options_Button");
			Assert.Equal("", At("m_popout"));

			Game.Press("NGUI_Options_Volume_Button");
			Assert.Equal(0f, AudioListener.volume);
			Assert.Null(At("m_volume_sprite"));
			Assert.Equal("", At("m_novolume_sprite"));

			// The volume is set back to 1 before the restart, so the mute seen afterwards must
			// come from the saved setting.
			AudioListener.volume = 1f;
			Game.Start(false);
			Assert.Equal(0f, AudioListener.volume);
			Assert.Null(At("m_volume_sprite"));
			Assert.Equal("", At("m_novolume_sprite"));

			Game.Press("NGUI_Options_Volume_Button");
			Assert.Equal(1f, AudioListener.volume);
			Assert.Equal("", At("m_volume_sprite"));
			Assert.Null(At("m_novolume_sprite"));
		}
		finally
		{
			// Restores full volume for later tests even if an assertion fails.
			AudioListener.volume = 1f;
		}
	}

	[Fact]
	public void TutorialShowsFivePagesWithNextAndBackThenReturnsToTheTitle()
	{
		Game.Start();
		Game.Press("NGUI_Options_Tutorial_Button");
		Assert.Equal("@-720,0", At("NGUI_Title_Screen"));
		Assert.Equal("", At("m_swipe"));
		Game.Press("NGUI_SWIPE_NEXT_BUTTON");
		Assert.Equal("@-720,0", At("m_swipe"));
		Assert.Equal("", At("m_drop"));
		Game.Press("NGUI_DROP_BACK_BUTTON");
		Assert.Equal("", At("m_swipe"));
		Assert.Equal("@720,0", At("m_drop"));

		string[] pages = { "m_swipe", "m_drop", "m_classic", "m_puzzle", "m_wall" };
		for (int i = 0; i < 4; i++)
		{
			// Each button name comes from the page name: "m_swipe" gives "SWIPE", so the button is
			// "NGUI_SWIPE_NEXT_BUTTON".
			Game.Press("NGUI_" + pages[i].Substring(2).ToUpper() + "_NEXT_BUTTON");
			Assert.Equal("", At(pages[i + 1]));
		}
		// On the last page, the Next button reads CONTINUE, and pressing it returns to the title
		// and removes the tutorial screen.
		Assert.Contains("m_wall_next_label \"CONTINUE\"", Game.Screen);
		Game.Press("NGUI_WALL_BACK_BUTTON");
		Assert.Equal("", At("m_puzzle"));
		Game.Press("NGUI_PUZZLE_NEXT_BUTTON");
		Game.Press("NGUI_WALL_NEXT_BUTTON");
		Assert.Equal("", At("NGUI_Title_Screen"));
		Assert.Null(At("NGUI_Tutorials_Screen"));
	}

	[Fact]
	public void CreditsNextBackAndCloseReturnToTheTitle()
	{
		Game.Start();
		Game.Press("NGUI_Options_Credits_Button");
		Assert.Equal("@-720,0", At("NGUI_Title_Screen"));
		Assert.Equal("", At("m_window_1"));
		// The two credit windows slide past each other by 720 units, and Close returns to the
		// title.
		Assert.Equal("@720,0", At("m_window_2"));
		Game.Press("NGUI_Credits_Next_Button");
		Assert.Equal("@-720,0", At("m_window_1"));
		Assert.Equal("", At("m_window_2"));
		Game.Press("NGUI_Credits_Back_Button");
		Assert.Equal("", At("m_window_1"));
		Assert.Equal("@720,0", At("m_window_2"));
		Game.Press("NGUI_Credits_Close_Button");
		Assert.Equal("", At("NGUI_Title_Screen"));
		Assert.Null(At("NGUI_Credits_Screen"));
	}
}
