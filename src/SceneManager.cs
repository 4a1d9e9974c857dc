/*
 * A persistent singleton drives scene loading. LoadScene records the target and shows a loading
 * screen, and Update starts the async load a second later. The loaded scene reports progress
 * through SetLoadingProgress or SetLoaded, which makes Update destroy the loading screen. A
 * coroutine hooked through HookOnLoad is started from Update with the parameters passed to
 * LoadScene.
 */
using UnityEngine;
using System.Collections;

public class SceneManager : MonoBehaviour
{
	public delegate IEnumerator OnLoad(Hashtable _parameters); // scene receives this message if it is defined
	
	/// <summary>
	/// The GameObject and component are created when the class's static fields are first
	/// initialized.
	/// </summary>
	private static readonly GameObject m_go = new GameObject("Scene Manager");
	private static readonly SceneManager m_instance = m_go.AddComponent<SceneManager>();
	public static SceneManager Instance { get { return m_instance; } }
	private SceneManager() { }
	void Awake() { DontDestroyOnLoad( m_go ); }

	private static event OnLoad OnLoadEvent;

	
	private static bool m_loaded = false;
	private static float m_progress = 0;
	
	private static GameObject m_loading_screen;
	private static GameObject m_loading_screen_instance;
	private static string m_scene = null;
	private static float m_load_time;
	private static Hashtable m_scene_parameters;
	
	void Update()
	{
		// m_scene is cleared once the load starts, so each LoadScene triggers one load.
		if( m_scene != null && m_load_time <= Time.time )
		{
			UnityEngine.SceneManagement.SceneManager.LoadSceneAsync( m_scene );
			m_scene = null;
		}
		
		// The hooked coroutine starts only on an Update where m_loaded is false, and the event is
		// cleared so it runs once per hook.
		if( m_loaded )
		{
			m_loaded = false;
			if( m_loading_screen_instance != null )
				Destroy( m_loading_screen_instance );
		}
		else if( OnLoadEvent != null )
		{
			StartCoroutine( OnLoadEvent(m_scene_parameters) );
			OnLoadEvent = null;
		}
	}
	
	void OnGUI()
	{
		// The bar is drawn only while progress lies strictly between 0 and 1.
		if( m_progress > 0.0f && m_progress < 1.0f )
			GUI.HorizontalScrollbar(new Rect(Screen.width/2 - 200, Screen.height/1.25f, 400, 50), 0.0f, m_progress, 0.0f, 1.0f );
	}

	
	public static void SetLoadingScreen(GameObject _screen)
	{
		m_loading_screen = _screen;	
		// Keeps an existing loading screen instance and creates one only if none exists.
		if( m_loading_screen_instance == null ) {
			m_loading_screen_instance = Instantiate( m_loading_screen );
			DontDestroyOnLoad( m_loading_screen_instance.gameObject );
		}
	}
	
	public static void LoadScene( string _scene, Hashtable _parameters = null )
	{
		m_scene = _scene;
		m_load_time = Time.time + 1.0f; // just enough to draw the loading screen before blocking load call
		m_progress  = 0.0f;
		m_scene_parameters = _parameters;
		
		// Uses the prefab stored by SetLoadingScreen, so that must be called first.
		m_loading_screen_instance = Instantiate( m_loading_screen );
		DontDestroyOnLoad( m_loading_screen_instance.gameObject );
	}
	
	public static void HookOnLoad(OnLoad _onload)
	{
		// Only the first hook is kept; later hooks are ignored until Update clears the event.
		if( OnLoadEvent == null )
			OnLoadEvent += _onload.Invoke;
	}
	
	public static void SetLoaded()
	{
		m_loaded   = true;
		m_progress = 1.0f;
	}
	
	public static void SetLoadingProgress( float _percent )
	{
		m_progress = _percent;
		// A value of 1 or more also marks the load finished, like SetLoaded.
		if( m_progress >= 1.0f )
		{
			m_loaded = true;
		}
	}
}
