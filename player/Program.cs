// The player: Unity's part for the game's scripts. Reads the settings from the command line, starts the
// first scene, runs frames and passes the input lines of standard input on to the game.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using UnityEngine;

/// <summary>Settings of a run (the command line).</summary>
public class Options
{
	/// <summary>The first scene, by name or build index.</summary>
	public string FirstScene = "0";
	/// <summary>Development build (Debug.isDebugBuild).</summary>
	public bool Dev;
	/// <summary>Data folder (Application.persistentDataPath).</summary>
	public string Data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".wordgame");
	/// <summary>Facebook test account JSON file (none: logins fail).</summary>
	public string FacebookFile;
	/// <summary>Firebase database file (none: kept in memory).</summary>
	public string FirebaseFile;
	/// <summary>Parse export JSON for the import scene.</summary>
	public string ParseFile;
	/// <summary>Word list for the game scene's dictionary.</summary>
	public string WordsFile = "/usr/share/dict/words";

	public const string Usage = "usage: player [SCENE] [--dev] [--data DIR] [--facebook FILE] [--firebase FILE] [--parse FILE] [--words FILE]";

	/// <summary>Reads the command line; throws ArgumentException on a bad one.</summary>
	public static Options FromArgs(string[] _args)
	{
		Options options = new Options();
		for (int i = 0; i < _args.Length; i++)
		{
			string arg = _args[i];
			if (arg == "--dev")
			{
				options.Dev = true;
				continue;
			}
			if (!arg.StartsWith("--"))
			{
				options.FirstScene = arg;
				continue;
			}
			if (Array.IndexOf(new string[] { "--data", "--facebook", "--firebase", "--parse", "--words" }, arg) < 0)
				throw new ArgumentException("unknown option " + arg);
			if (i + 1 >= _args.Length)
				throw new ArgumentException(arg + " needs a value");
			string value = _args[++i];
			switch (arg)
			{
				case "--data": options.Data = value; break;
				case "--facebook": options.FacebookFile = value; break;
				case "--firebase": options.FirebaseFile = value; break;
				case "--parse": options.ParseFile = value; break;
				default: options.WordsFile = value; break;
			}
		}
		Scenes.SceneName(options.FirstScene);
		return options;
	}
}

/// <summary>
/// Runs the game: frames at 30 a second and the input lines press, swipe, wait, show and quit. The
/// methods are public so tests can drive the game without the console.
/// </summary>
public static class Program
{
	/// <summary>Seconds per frame.</summary>
	public const float FrameTime = 1f / 30f;

	/// <summary>Keep frames to real time (the game's timer callbacks run on real time).</summary>
	public static bool RealTime = true;

	static readonly Stopwatch s_clock = Stopwatch.StartNew();
	static double s_next_frame;

	public static int Main(string[] _args)
	{
		Options options;
		try
		{
			options = Options.FromArgs(_args);
		}
		catch (ArgumentException e)
		{
			Console.Error.WriteLine(e.Message);
			Console.Error.WriteLine(Options.Usage);
			return 2;
		}
		Scenes.Register(options);
		Start(options.FirstScene);

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string reply = Run(line);
			if (reply == null)
				break;
			if (reply.Length > 0)
				Console.WriteLine(reply.TrimEnd('\n'));
		}
		return 0;
	}

	/// <summary>Loads a scene (name or build index) and runs the frame that builds it.</summary>
	public static void Start(string _scene)
	{
		Player.LoadScene(Scenes.SceneName(_scene));
		Frame();
	}

	/// <summary>
	/// Runs one input line and returns what it prints ("" for nothing), or null for quit. A command
	/// that acts on the game is followed by a frame.
	/// </summary>
	public static string Run(string _line)
	{
		string[] words = _line.Split(new char[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0)
			return "";
		string reply;
		switch (words[0])
		{
			case "quit":
				return null;
			case "show":
				return Show();
			case "wait":
				float seconds;
				if (words.Length != 2 || !float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
					return "usage: wait SECONDS";
				Wait(seconds);
				return "";
			case "press":
				if (words.Length != 2)
					return "usage: press NAME";
				reply = Press(words[1]);
				break;
			case "swipe":
				if (words.Length < 2)
					return "usage: swipe R,C R,C ...";
				reply = Swipe(words[1..]);
				break;
			default:
				return "unknown command: " + words[0] + " (press NAME, swipe R,C R,C ..., wait SECONDS, show, quit)";
		}
		Frame();
		return reply;
	}

	/// <summary>Runs one frame, then (with RealTime) sleeps until the next frame is due.</summary>
	public static void Frame()
	{
		Player.Frame(FrameTime);
		if (!RealTime)
			return;
		double now = s_clock.Elapsed.TotalSeconds;
		s_next_frame = Math.Max(s_next_frame + FrameTime, now - 0.5);
		if (s_next_frame > now)
			Thread.Sleep(TimeSpan.FromSeconds(s_next_frame - now));
	}

	/// <summary>Runs the frames of _seconds of game time.</summary>
	public static void Wait(float _seconds)
	{
		int frames = (int)Math.Round(_seconds / FrameTime);
		for (int i = 0; i < frames; i++)
			Frame();
	}

	/// <summary>
	/// Presses and releases a button (NGUIManager.c_events key) or an object (by name): press, one
	/// frame, release and click if it is still there. A disabled button takes no press. Returns ""
	/// or why nothing happened.
	/// </summary>
	public static string Press(string _name)
	{
		UIEventListener listener;
		NGUIManager.c_events.TryGetValue(_name, out listener);
		GameObject go = listener != null ? listener.gameObject : GameObject.Find(_name);
		if (go == null)
			return "no such button or object: " + _name;
		if (!go.activeInHierarchy)
			return _name + " is not active";
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled)
			return _name + " is disabled";

		UICamera.MouseOrTouch touch = new UICamera.MouseOrTouch();
		UICamera.activeTouches.Add(touch);
		UICamera.Notify(go, "OnPress", true);
		Frame();
		if (go != null)
		{
			UICamera.Notify(go, "OnPress", false);
			UICamera.Notify(go, "OnClick", null);
		}
		UICamera.activeTouches.Remove(touch);
		return "";
	}

	/// <summary>
	/// Swipes over the board's letters at the cells "R,C" (row 0 at the top): presses the first,
	/// drags over the others a frame apart, releases. Returns "" or why nothing happened.
	/// </summary>
	public static string Swipe(params string[] _cells)
	{
		WordBoard board = FindBoard();
		if (board == null)
			return "no board";
		List<GameObject> letters = new List<GameObject>();
		foreach (string cell in _cells)
		{
			string[] parts = cell.Split(',');
			int row, col;
			if (parts.Length != 2 || !int.TryParse(parts[0], out row) || !int.TryParse(parts[1], out col))
				return "bad cell " + cell + " (R,C)";
			Letter letter = board.GetBlock(new Vector2(row, col));
			if (letter == null)
				return "no letter at " + cell;
			letters.Add(letter.gameObject);
		}

		GameObject first = letters[0];
		UICamera.MouseOrTouch touch = new UICamera.MouseOrTouch();
		UICamera.activeTouches.Add(touch);
		UICamera.Notify(first, "OnPress", true);
		Frame();
		for (int i = 1; i < letters.Count; i++)
		{
			UICamera.Notify(letters[i], "OnDragOver", first);
			Frame();
		}
		UICamera.activeTouches.Remove(touch);
		UICamera.Notify(first, "OnPress", false);
		return "";
	}

	static WordBoard FindBoard()
	{
		GameObject go = GameObject.Find("WordBoard");
		return go != null ? go.GetComponent<WordBoard>() : null;
	}

	/// <summary>
	/// The screen: every active widget and button under the NGUI cameras in hierarchy order, indented,
	/// with its label text, position when off the origin, enabled/disabled for buttons and the name to
	/// press it by; then the debug overlay's lines while it shows (development build) and the board's
	/// rows ('.' empty, '#' a block without a letter).
	/// </summary>
	public static string Show()
	{
		Dictionary<GameObject, string> keys = new Dictionary<GameObject, string>();
		foreach (KeyValuePair<string, UIEventListener> entry in NGUIManager.c_events)
			if (entry.Value != null)
				keys[entry.Value.gameObject] = keys.ContainsKey(entry.Value.gameObject) ? keys[entry.Value.gameObject] + "," + entry.Key : entry.Key;

		StringBuilder text = new StringBuilder();
		foreach (Camera camera in new Camera[] { NGUIManager.GetBackgroundCamera(), NGUIManager.GetForegroundCamera() })
		{
			text.Append(camera.name).Append('\n');
			ShowChildren(camera.transform, 1, keys, text);
		}

		GameObject overlay = GameObject.Find("DebugCanvas(Clone)");
		if (overlay != null)
		{
			text.Append("DebugCanvas\n");
			foreach (string line in overlay.GetComponentInChildren<UnityEngine.UI.Text>().text.Split('\n', StringSplitOptions.RemoveEmptyEntries))
				text.Append("  ").Append(line).Append('\n');
		}

		WordBoard board = FindBoard();
		if (board != null)
		{
			text.Append("WordBoard\n");
			for (int row = 0; row < board.GetBoardHeight(); row++)
			{
				text.Append("  ");
				for (int col = 0; col < board.GetBoardWidth(); col++)
				{
					Letter letter = board.GetBlock(new Vector2(row, col));
					string cell = letter == null ? "." : letter.m_text.Trim().Length == 0 ? "#" : letter.m_text;
					text.Append(col > 0 ? " " : "").Append(cell);
				}
				text.Append('\n');
			}
		}
		return text.ToString();
	}

	static void ShowChildren(Transform _parent, int _depth, Dictionary<GameObject, string> _keys, StringBuilder _text)
	{
		for (int i = 0; i < _parent.childCount; i++)
		{
			Transform child = _parent.GetChild(i);
			GameObject go = child.gameObject;
			if (!go.activeSelf || (go.name == "Label" && _parent.GetComponent<UIButton>() != null))
				continue;
			UIWidget widget = go.GetComponent<UIWidget>();
			UIButton button = go.GetComponent<UIButton>();
			if (widget == null && button == null)
			{
				ShowChildren(child, _depth, _keys, _text);
				continue;
			}
			_text.Append(new string(' ', 2 * _depth)).Append(go.name);
			UILabel label = go.GetComponent<UILabel>();
			if (label != null)
				_text.Append(" \"").Append(label.text.Replace("\n", "\\n")).Append('"');
			Vector3 position = child.localPosition;
			if (Mathf.Abs(position.x) >= 0.5f || Mathf.Abs(position.y) >= 0.5f)
				_text.Append(string.Format(CultureInfo.InvariantCulture, " @{0:0},{1:0}", position.x, position.y));
			Transform button_label = button != null ? child.Find("Label") : null;
			if (button_label != null && button_label.GetComponent<UILabel>() != null && button_label.GetComponent<UILabel>().text.Length > 0)
				_text.Append(" \"").Append(button_label.GetComponent<UILabel>().text).Append('"');
			if (button != null)
				_text.Append(button.isEnabled ? " [enabled]" : " [disabled]");
			if (_keys.ContainsKey(go))
				_text.Append(" press ").Append(_keys[go]);
			_text.Append('\n');
			ShowChildren(child, _depth + 1, _keys, _text);
		}
	}
}
