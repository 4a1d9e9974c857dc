using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game as the player does, through its scene builders. The game keeps static singletons
/// for the life of the process, as in Unity, so every test runs in one process, in sequence, on a
/// data folder and a word list of its own: every three-letter string, plus a few longer words.
/// </summary>
static class Game
{
	public static Options Settings;

	[ModuleInitializer]
	internal static void Init()
	{
		string data = Path.Combine(Path.GetTempPath(), "wordgame-tests-" + System.Environment.ProcessId);
		if (Directory.Exists(data))
			Directory.Delete(data, true);
		Directory.CreateDirectory(data);

		StringBuilder words = new StringBuilder("candy\ngum\ndrop\nmint\n");
		for (char a = 'a'; a <= 'z'; a++)
			for (char b = 'a'; b <= 'z'; b++)
				for (char c = 'a'; c <= 'z'; c++)
					words.Append(a).Append(b).Append(c).Append('\n');
		File.WriteAllText(Path.Combine(data, "words.txt"), words.ToString());

		Settings = new Options { Data = data, Dev = true, WordsFile = Path.Combine(data, "words.txt") };
		Scenes.Register(Settings);
		Program.RealTime = false;
	}

	/// <summary>
	/// Quits whatever runs (the game's screens are destroyed as when leaving the title) and starts the
	/// title scene again; with _fresh, as a first start, with no saved state; then runs _wait seconds.
	/// </summary>
	public static void Start(bool _fresh = true, string _scene = "0", float _wait = 6)
	{
		foreach (string widget in new[] { "NGUI_Title_Screen", "NGUI_ModeSelect_Screen", "NGUI_LevelSelect_Screen", "NGUI_Tutorials_Screen", "NGUI_Credits_Screen", "NGUI_GameScreen", "NGUI_InfoScreen", "NGUI_BackgroundShader" })
			NGUIManager.DestroyWidget(widget);
		UICamera.activeTouches.Clear();
		Time.timeScale = 1f;
		Scenes.Register(Settings);
		if (_fresh)
		{
			File.Delete(StateManager.GetPath() + "bin");
			File.Delete(StateManager.GetPath() + "dat");
		}
		StateManager.LoadState();
		SaveData.ResetProfile();
		Program.Start(_scene);
		Wait(_wait);
	}

	public static void Wait(float _seconds)
	{
		Program.Wait(_seconds);
	}

	/// <summary>Presses a button or object; fails the test when nothing can be pressed.</summary>
	public static void Press(string _name)
	{
		Assert.Equal("", Program.Press(_name));
		Wait(1);
	}

	public static void Swipe(params string[] _cells)
	{
		Assert.Equal("", Program.Swipe(_cells));
		Wait(0.5f);
	}

	/// <summary>The screen as the player's show prints it.</summary>
	public static string Screen { get { return Program.Show(); } }

	public static T Find<T>(string _name) where T : Component
	{
		GameObject go = GameObject.Find(_name);
		return go != null ? go.GetComponent<T>() : null;
	}

	public static WordBoard Board { get { return Find<WordBoard>("WordBoard"); } }

	/// <summary>
	/// From the title, plays a level through the menus (level select, its play button), closes its
	/// tutorial if it has one, and waits until the board is set up.
	/// </summary>
	public static void PlayLevel(int _level)
	{
		Press("NGUI_Title_Play_Button");
		if (_level < 0)
			Press("NGUI_EndlessChallenge_Play_Button");
		else
		{
			Press("NGUI_CandyCane_SelectLevel_Button");
			Press("NGUI_LevelSelect_Play_Button_" + _level);
		}
		Wait(8);
		foreach (string next in new[] { "NGUI_DROP_NEXT_BUTTON", "NGUI_CLASSIC_NEXT_BUTTON", "NGUI_PUZZLE_NEXT_BUTTON", "NGUI_WALL_NEXT_BUTTON" })
			if (NGUIManager.HasWidget("NGUI_Tutorials_Screen") && NGUIManager.c_events.ContainsKey(next))
				Press(next);
		Wait(4);
		Assert.True(Board.IsActive());
	}

	/// <summary>Unlocks the levels up to _last in the saved profile, as clearing them would.</summary>
	public static void Unlock(int _last)
	{
		for (int i = 1; i <= _last; i++)
			SaveData.AddLevel(i, true);
	}
}
