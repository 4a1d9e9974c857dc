// The player's scenes: registers the build's scenes, Resources prefabs and layers with the engine
// stand-in, and builds each scene's objects as the editor's scene and prefab assets would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Scene builders. Each builder makes the fewest objects the scene's scripts need: the scene script
/// with its serialized fields filled, the main camera, and a prefab for each prefab field. Art is
/// blank and sound silent.
/// </summary>
public static class Scenes
{
	/// <summary>The build's scenes, in build order.</summary>
	public static readonly string[] Names = { "Scene_000_TitleScreen", "Scene_001_Standard", "Scene_SaveParseScoresToFirebase" };

	/// <summary>Layers of the NGUI cameras.</summary>
	public const int BackgroundLayer = 8, ForegroundLayer = 9;

	/// <summary>The settings the builders read (word list, Parse export).</summary>
	public static Options Settings;

	static bool s_registered;
	static readonly Dictionary<string, GameObject> c_prefabs = new Dictionary<string, GameObject>();
	static readonly Dictionary<string, AudioClip> c_clips = new Dictionary<string, AudioClip>();

	/// <summary>
	/// Applies the settings to Unity's and the SDKs' settings and, the first time, registers the
	/// scenes, Resources prefabs and layers. Call before anything touches the game.
	/// </summary>
	public static void Register(Options _options)
	{
		Settings = _options;
		Directory.CreateDirectory(_options.Data);
		Application.persistentDataPath = _options.Data;
		SystemInfo.deviceUniqueIdentifier = DeviceId(_options.Data);
		Debug.isDebugBuild = _options.Dev;
		Facebook.Unity.FB.TestAccountFile = _options.FacebookFile;
		Firebase.Database.FirebaseDatabase.DatabaseFile = _options.FirebaseFile;

		if (s_registered)
			return;
		s_registered = true;

		Player.RegisterLayer("NGUI_Background", BackgroundLayer);
		Player.RegisterLayer("NGUI_Foreground", ForegroundLayer);
		Player.RegisterScene(Names[0], BuildTitleScreen);
		Player.RegisterScene(Names[1], BuildStandard);
		Player.RegisterScene(Names[2], BuildSaveParseScores);
		Player.RegisterResource("Prefabs/NGUI_Background_Camera", CameraPrefab("NGUI_Background_Camera", BackgroundLayer));
		Player.RegisterResource("Prefabs/NGUI_Foreground_Camera", CameraPrefab("NGUI_Foreground_Camera", ForegroundLayer));
		Player.RegisterResource("Prefabs/DebugCanvas", Prefab("DebugCanvas", _root => Child(_root, "Text").AddComponent<UnityEngine.UI.Text>()));
	}

	/// <summary>Scene name for a name or a build index ("0", "1", "2").</summary>
	public static string SceneName(string _scene)
	{
		int index;
		if (int.TryParse(_scene, out index))
		{
			if (index < 0 || index >= Names.Length)
				throw new ArgumentException("no scene " + _scene);
			return Names[index];
		}
		if (Array.IndexOf(Names, _scene) < 0)
			throw new ArgumentException("no scene " + _scene);
		return _scene;
	}

	/// <summary>This machine's id, kept in the data folder so saves decrypt between runs.</summary>
	static string DeviceId(string _folder)
	{
		string path = Path.Combine(_folder, "device_id");
		if (!File.Exists(path))
			File.WriteAllText(path, Guid.NewGuid().ToString("N"));
		return File.ReadAllText(path).Trim();
	}

	// SCENES

	/// <summary>Scene_000_TitleScreen: title, mode select, level select, settings, tutorials, credits.</summary>
	public static void BuildTitleScreen()
	{
		MainCamera();
		Scene_000_TitleScreen scene = Script<Scene_000_TitleScreen>("Scene_000_TitleScreen");
		scene.m_ngui_title_screen_prefab = Prefab("NGUI_Title_Screen", TitleScreen);
		scene.m_ngui_modeselect_screen_prefab = Prefab("NGUI_ModeSelect_Screen", ModeSelectScreen);
		scene.m_ngui_levelselect_screen_prefab = Prefab("NGUI_LevelSelect_Screen", LevelSelectScreen);
		scene.m_ngui_background_prefab = Prefab("NGUI_Background", Background);
		scene.m_prefab_ngui_loading_screen = Prefab("NGUI_Loading_Screen", LoadingScreen);
		scene.m_prefab_ngui_tutorials = Prefab("NGUI_Tutorials", Tutorials);
		scene.m_prefab_ngui_credits = Prefab("NGUI_Credits", Credits);
		Fill(scene);
	}

	/// <summary>Scene_001_Standard: the level, its board, dictionary and game screens.</summary>
	public static void BuildStandard()
	{
		MainCamera();
		Scene_001_Standard scene = Script<Scene_001_Standard>("Scene_001_Standard");
		scene.m_prefab_wordboard = Prefab("WordBoard", WordBoardPrefab);
		scene.m_dictionary = new TextAsset(File.ReadAllText(Settings.WordsFile));
		scene.m_ngui_game_screen_prefab = Prefab("NGUI_GameScreen", GameScreen);
		scene.m_ngui_info_screen_prefab = Prefab("NGUI_InfoScreen", _root => Screen<NGUI_InfoScreen>(_root));
		scene.m_prefab_ngui_tutorials = Prefab("NGUI_Tutorials", Tutorials);
		Fill(scene);
	}

	/// <summary>Scene_SaveParseScoresToFirebase: the Parse export and a background.</summary>
	public static void BuildSaveParseScores()
	{
		MainCamera();
		Scene_SaveParseScoresToFirebase scene = Script<Scene_SaveParseScoresToFirebase>("Scene_SaveParseScoresToFirebase");
		scene.m_parse_database = new TextAsset(Settings.ParseFile != null ? File.ReadAllText(Settings.ParseFile) : "{\"results\":[]}");
		scene.m_ngui_background_prefab = Prefab("NGUI_Background", Background);
	}

	/// <summary>The camera tagged MainCamera, with InputManager and OrthoCameraManager.</summary>
	static void MainCamera()
	{
		GameObject go = new GameObject("Main Camera");
		go.tag = "MainCamera";
		Camera camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 5f;
		go.AddComponent<InputManager>();
		go.AddComponent<OrthoCameraManager>();
	}

	static T Script<T>(string _name) where T : Component
	{
		return new GameObject(_name).AddComponent<T>();
	}

	// PREFABS

	/// <summary>An asset made once by _make on a new prefab root, then reused.</summary>
	static GameObject Prefab(string _name, Action<GameObject> _make)
	{
		return Prefab(_name, _name, _make);
	}

	static GameObject Prefab(string _key, string _name, Action<GameObject> _make)
	{
		GameObject prefab;
		if (!c_prefabs.TryGetValue(_key, out prefab))
		{
			prefab = Player.NewPrefab(_name);
			c_prefabs[_key] = prefab;
			_make(prefab);
		}
		return prefab;
	}

	/// <summary>A silent clip named _name: 60 s for music, 1 s for effects.</summary>
	static AudioClip Clip(string _name)
	{
		AudioClip clip;
		if (!c_clips.TryGetValue(_name, out clip))
		{
			int seconds = _name.Contains("music") ? 60 : 1;
			clip = AudioClip.Create(_name, seconds * 1000, 1, 1000, false);
			c_clips[_name] = clip;
		}
		return clip;
	}

	static GameObject CameraPrefab(string _name, int _layer)
	{
		return Prefab(_name, _root =>
		{
			_root.layer = _layer;
			Camera camera = _root.AddComponent<Camera>();
			camera.cullingMask = 1 << _layer;
			camera.orthographic = true;
		});
	}

	/// <summary>A child object of _parent, parented before it gets components.</summary>
	public static GameObject Child(GameObject _parent, string _name)
	{
		GameObject go = new GameObject(_name);
		go.transform.parent = _parent.transform;
		return go;
	}

	/// <summary>A screen: UIWidget and script T on the root, its fields filled.</summary>
	static T Screen<T>(GameObject _root) where T : Component
	{
		_root.AddComponent<UIWidget>();
		T script = _root.AddComponent<T>();
		Fill(script);
		return script;
	}

	static void Under(Component _parent, params Component[] _children)
	{
		foreach (Component child in _children)
			child.transform.parent = _parent.transform;
	}

	/// <summary>Title screen, with the settings panel (options button) inside it.</summary>
	static void TitleScreen(GameObject _root)
	{
		NGUI_Title_Screen title = Screen<NGUI_Title_Screen>(_root);
		Child(title.m_facebook_button.gameObject, "Portrait").AddComponent<UITexture>();

		GameObject options = Child(_root, "NGUI_Settings");
		options.AddComponent<UIButton>();
		options.AddComponent<BoxCollider>();
		Child(options, "Label").AddComponent<UILabel>();
		NGUI_Settings settings = options.AddComponent<NGUI_Settings>();
		Fill(settings);
		Under(settings.m_volume_widget, settings.m_volume_sprite, settings.m_novolume_sprite);
	}

	/// <summary>Mode select, endless unlocked as the high score branch leaves it; each Facebook label
	/// under its button.</summary>
	static void ModeSelectScreen(GameObject _root)
	{
		NGUI_ModeSelect_Widget modes = Screen<NGUI_ModeSelect_Widget>(_root);
		modes.m_endless_lock_widget.gameObject.SetActive(false);
		Under(modes.m_candycane_facebook_button, modes.m_candy_cane_facebook_label);
		Under(modes.m_endless_facebook_button, modes.m_endless_facebook_label);
	}

	/// <summary>Level select: the level list (a UIGrid with UICenterOnChild) under the screen; each
	/// level's Facebook label under its button.</summary>
	static void LevelSelectScreen(GameObject _root)
	{
		NGUI_LevelSelect_Widget level = Screen<NGUI_LevelSelect_Screen>(_root).m_level_select_widget_prefab;
		Under(level.m_facebook_button, level.m_facebook_label);
		GameObject grid = Child(_root, "NGUI_LevelSelect_Grid");
		grid.AddComponent<UIGrid>().arrangement = UIGrid.Arrangement.Vertical;
		grid.AddComponent<UICenterOnChild>();
	}

	/// <summary>Tutorial pages, hidden until ShowTutorial shows them; the back buttons of the later
	/// pages show only in the complete tutorial.</summary>
	static void Tutorials(GameObject _root)
	{
		NGUI_Tutorials tutorials = Screen<NGUI_Tutorials>(_root);
		foreach (Component hidden in new Component[] { tutorials.m_swipe, tutorials.m_drop, tutorials.m_classic, tutorials.m_puzzle, tutorials.m_wall,
			tutorials.m_classic_back, tutorials.m_puzzle_back, tutorials.m_wall_back })
			hidden.gameObject.SetActive(false);
	}

	/// <summary>Credits: two windows, hidden until ShowCredits shows them.</summary>
	static void Credits(GameObject _root)
	{
		NGUI_Credits credits = Screen<NGUI_Credits>(_root);
		credits.m_window_1.gameObject.SetActive(false);
		credits.m_window_2.gameObject.SetActive(false);
	}

	static void Background(GameObject _root)
	{
		_root.AddComponent<UIWidget>();
		_root.AddComponent<NGUI_Background>();
		Child(_root, "NGUI_Background_Sprite").AddComponent<UISprite>();
	}

	/// <summary>The loading screen: the letters L O A D I N G, each a text mesh.</summary>
	static void LoadingScreen(GameObject _root)
	{
		_root.AddComponent<LoadingScreen>();
		string letters = "LOADING";
		for (int i = 0; i < letters.Length; i++)
		{
			GameObject letter = Child(_root, letters[i].ToString());
			letter.transform.localPosition = new Vector3(i - 3f, 0f, 0f);
			letter.AddComponent<TextMesh>().text = letters[i].ToString();
		}
	}

	/// <summary>The game screen: bars with the time and score labels, the (inactive) menu holding
	/// the resume and quit buttons and the word list.</summary>
	static void GameScreen(GameObject _root)
	{
		_root.AddComponent<UIWidget>();
		NGUI_GameScreen screen = _root.AddComponent<NGUI_GameScreen>();
		screen.m_prefab_word_row = Prefab("NGUI_WordRow", WordRow);
		Fill(screen);
		Child(screen.m_top_bar.gameObject, "NGUI_GameScreen_Time").AddComponent<UILabel>();
		Child(screen.m_top_bar.gameObject, "NGUI_GameScreen_Score").AddComponent<UILabel>();
		UIWidget menu = screen.m_menu.AddComponent<UIWidget>();
		Under(menu, screen.m_resume_button, screen.m_quit_button, screen.m_scroll_view, screen.m_scroll_bar);
		Under(screen.m_scroll_view, screen.m_scroll_grid);
		screen.m_scroll_grid.arrangement = UIGrid.Arrangement.Vertical;
		screen.m_menu.SetActive(false);
		screen.m_check_sprite.gameObject.SetActive(false);
		screen.m_cross_sprite.gameObject.SetActive(false);
	}

	/// <summary>A row of the found-words list: a word label reading "WORD" and a points label.</summary>
	static void WordRow(GameObject _root)
	{
		_root.AddComponent<UIWidget>();
		Child(_root, "Word").AddComponent<UILabel>().text = "WORD";
		Child(_root, "Points").AddComponent<UILabel>().text = "0";
	}

	static void WordBoardPrefab(GameObject _root)
	{
		WordBoard board = _root.AddComponent<WordBoard>();
		board.m_prefab_letter = Prefab("Letter", LetterPrefab).GetComponent<Letter>();
		Fill(board);
	}

	/// <summary>A letter block: collider, a "cube" body whose material has "_Hue", and the letter
	/// text meshes and sub letters.</summary>
	static void LetterPrefab(GameObject _root)
	{
		_root.AddComponent<BoxCollider>();
		GameObject cube = Child(_root, "cube");
		Material material = new Material();
		material.SetFloat("_Hue", 0f);
		cube.AddComponent<MeshRenderer>().material = material;
		Fill(_root.AddComponent<Letter>());
	}

	/// <summary>
	/// Fills every unset serialized field of _script as the editor's data would: an AudioClip field gets
	/// a silent clip; a prefab field (m_prefab_* or *_prefab) a blank widget prefab carrying the field's
	/// script type, itself filled; a GameObject field or an engine/NGUI component field (UILabel,
	/// UIButton, UIGrid, TextMesh...) a child object named after the field. A child whose name extends
	/// another's (m_swipe_next under m_swipe) goes under it. Buttons get a collider and a child
	/// UILabel, grids a UICenterOnChild. Fields typed with the game's own scripts are left alone.
	/// </summary>
	public static void Fill(Component _script)
	{
		GameObject root = _script.gameObject;
		List<GameObject> made = new List<GameObject>();
		foreach (FieldInfo field in _script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
		{
			if (!(field.IsPublic || field.IsDefined(typeof(SerializeField), false)) || field.IsDefined(typeof(NonSerializedAttribute), false))
				continue;
			object value = field.GetValue(_script);
			UnityEngine.Object asset = value as UnityEngine.Object;
			if (asset != null || (value != null && !(value is UnityEngine.Object)))
				continue;

			Type type = field.FieldType;
			string name = field.Name;
			bool component = typeof(Component).IsAssignableFrom(type);
			if (type == typeof(AudioClip))
			{
				field.SetValue(_script, Clip(name));
			}
			else if ((name.StartsWith("m_prefab_") || name.EndsWith("_prefab")) && (component || type == typeof(GameObject)))
			{
				string prefab_name = component ? type.Name : name.Replace("m_prefab_", "").Replace("_prefab", "");
				GameObject prefab = Prefab(name + ":" + type.Name, prefab_name, _root =>
				{
					_root.AddComponent<UIWidget>();
					if (component && type != typeof(UIWidget))
						Fill(_root.AddComponent(type));
				});
				field.SetValue(_script, component ? (object)prefab.GetComponent(type) : prefab);
			}
			else if (type == typeof(GameObject) || (component && type.Assembly == typeof(UIWidget).Assembly))
			{
				GameObject child = Child(root, name);
				made.Add(child);
				if (type == typeof(UIButton))
					child.AddComponent<BoxCollider>();
				field.SetValue(_script, component ? (object)child.AddComponent(type) : child);
				if (type == typeof(UIGrid))
					child.AddComponent<UICenterOnChild>();
			}
		}

		foreach (GameObject child in made)
		{
			GameObject parent = null;
			foreach (GameObject other in made)
				if (child.name.StartsWith(other.name + "_") && (parent == null || other.name.Length > parent.name.Length))
					parent = other;
			if (parent != null)
				child.transform.parent = parent.transform;
		}
		foreach (GameObject child in made)
			if (child.GetComponent<UIButton>() != null && child.GetComponentInChildren<UILabel>() == null)
				Child(child, "Label").AddComponent<UILabel>();
	}
}
