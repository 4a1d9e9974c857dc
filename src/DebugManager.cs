/*
 * Persistent singleton that writes log messages to the Unity console and, in debug builds, to an
 * on-screen text overlay. The overlay shows the newest five queued messages, each dropped after
 * m_debug_message_time seconds. Log and both Error overloads hand their work to
 * ThreadManager.InvokeCallback, and Error also reports to Analytics. Enqueue counts new messages,
 * Update schedules one delayed Dequeue per counted message, and each Dequeue redraws the overlay.
 */
using UnityEngine;
using System;
using System.Collections;

public class DebugManager : MonoBehaviour
{
	// instance
	static readonly GameObject m_go = new GameObject("DebugManager"); 
    static readonly DebugManager m_instance = m_go.AddComponent<DebugManager>();
 
    private DebugManager(){}
 
    public static DebugManager Instance
    {
        get {return m_instance;}
    }

	// debug only
	public static bool isDebugBuild { get; private set; }
	public static float m_debug_message_time = 30f;
	private static GameObject m_debug_canvas;
	private static UnityEngine.UI.Text m_debug_text;
	
	// Use this for initialization
	void Awake () 
	{
		// do not destroy on load
		DontDestroyOnLoad(m_go);

		isDebugBuild = UnityEngine.Debug.isDebugBuild;
		if (isDebugBuild)
		{
			m_debug_canvas = UnityEngine.Object.Instantiate(Resources.Load("Prefabs/DebugCanvas")) as GameObject;
			DontDestroyOnLoad(m_debug_canvas);
			m_debug_text = m_debug_canvas.GetComponentInChildren<UnityEngine.UI.Text>();
		}
	}

	// debug message queue
	static Queue c_debug_log = new Queue();	
	static int c_debug_count = 0;
	static int m_max_debug_count = 5;
	
	void Update()
	{
		while (c_debug_count > 0)
		{

			// One delayed Dequeue per message: a message enqueued now leaves the queue 30 seconds
			// later by default, oldest first.
			this.Invoke("Dequeue", m_debug_message_time);
			c_debug_count--;
		}
		UpdateDebugWindow();
	}

	// show debug information
	void UpdateDebugWindow()
	{
		string _msg = string.Empty;
		
		int _line_count = 0;
		int _line_start = c_debug_log.Count - m_max_debug_count;
		foreach(string _line in c_debug_log)
		{
			_line_count++;
			if (_line_count > _line_start)
			{
				_msg += _line;
			}
		}
		
		if (m_debug_text)
		{
			m_debug_text.text = _msg;
		}
	}

	void Enqueue(string message)
	{
		c_debug_log.Enqueue(message + "\n");
		c_debug_count++;
	}
	void Dequeue()
	{
		c_debug_log.Dequeue();
		UpdateDebugWindow();
	}
	
	public static void Log(string _message, bool _parse=false)
	{
		ThreadManager.InvokeCallback(() =>
		{
			UnityEngine.Debug.Log(_message);
			if (isDebugBuild)
			{
				m_instance.Enqueue(_message);
			}
			if (_parse)
			{
				Analytics.Analytics_Log(_message);
			}
		});
	}

	public static void Error(string _source, string _error)
	{
		ThreadManager.InvokeCallback(() =>
		{
			Log(_error);
			Analytics.Analytics_Error(_source, _error);
		});
	}
	
	public static void Error(string _source, Exception _error)
	{
		ThreadManager.InvokeCallback(() =>
		{
			Log("EXCEPTION: " + _source + " - " + _error.Message + _error.StackTrace);
			Analytics.Analytics_Exception(_source, _error);
		});
	}
}
