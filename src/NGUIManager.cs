/*
 * Builds a persistent NGUI root with a UIPanel and two camera children, background and foreground,
 * loaded from prefabs, and keeps both cameras' culling masks pinned to their startup values.
 * Widgets are created from prefabs under one camera and stored by name in c_widgets. They are then
 * looked up by name to activate, place or spring on or off screen, or destroy. c_events holds
 * named event listeners, and destroying a widget drops the listeners found on it. Sizes and
 * offscreen positions come from the root panel's size scaled by pixelSizeAdjustment.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Manager for common nGUI/mechanic
/// </summary>
public class NGUIManager : MonoBehaviour
{
	// instance
	static readonly GameObject m_go = new GameObject("NGUI_Manager");
    static readonly NGUIManager m_instance = m_go.AddComponent<NGUIManager>();
 
    private NGUIManager(){}
 
    public static NGUIManager Instance
    {
        get {return m_instance;}
    }

    // OBJECTS
    static UIRoot m_root;
	/// <summary>
	/// Root panel whose width and height drive all size and offscreen calculations.
	/// </summary>
	static UIPanel m_root_panel;
    static GameObject m_background;
    static GameObject m_foreground;

    // CULLING MASK (INITIALIZE)
    static int m_background_culling_mask;
    static int m_foreground_culling_mask;
    
    // WIDGETS
	static Dictionary<string, UIWidget> c_widgets = new Dictionary<string, UIWidget>();
	public static Dictionary<string, UIEventListener> c_events = new Dictionary<string, UIEventListener>();

    // CHECKERS
    public static bool HasWidget(string _name)
	{
		return c_widgets.ContainsKey(_name);
	}

	// Use this for initialization
	void Awake () 
	{
		// do not destroy on load
		DontDestroyOnLoad(m_go);

		// initialize NGUI
        m_root = m_go.AddComponent<UIRoot>();
        m_go.AddComponent<UIPanel>();
        // The root sits on the background layer; each camera object gets its own layer below.
        m_root.gameObject.layer = LayerMask.NameToLayer("NGUI_Background");
        m_root_panel = m_root.GetComponent<UIPanel>();
        
        // initialize scaling (responsive)
        m_root.scalingStyle = UIRoot.Scaling.Constrained;
        m_root.fitHeight = false;
        m_root.fitWidth = false;

        // initialize background
        m_background = NGUITools.AddChild(m_go, Resources.Load("Prefabs/NGUI_Background_Camera") as GameObject);
        m_background.layer = LayerMask.NameToLayer("NGUI_Background");
        m_background.name = "NGUI_Background_Camera";
        m_background_culling_mask = m_background.GetComponent<Camera>().cullingMask;
        
        // initialize foreground
        m_foreground = NGUITools.AddChild(m_go, Resources.Load("Prefabs/NGUI_Foreground_Camera") as GameObject);
        m_foreground.layer = LayerMask.NameToLayer("NGUI_Foreground");
        m_foreground.name = "NGUI_Foreground_Camera";
        m_foreground_culling_mask = m_foreground.GetComponent<Camera>().cullingMask;

        Debug.Log("FOREGROUND CULLING MASK: " + m_foreground_culling_mask);
	}

    void Update()
    {
        // Any change to a camera's culling mask made elsewhere is logged with the new value and
        // reverted to the mask read in Awake.
        if (m_background.GetComponent<Camera>().cullingMask != m_background_culling_mask)
        {
            DebugManager.Log("BACKGROUND CULLING MASK CHANGE: " + m_background.GetComponent<Camera>().cullingMask);
            m_background.GetComponent<Camera>().cullingMask = m_background_culling_mask;
        }

        if (m_foreground.GetComponent<Camera>().cullingMask != m_foreground_culling_mask)
        {
            DebugManager.Log("FOREGROUND CULLING MASK CHANGE: " + m_foreground.GetComponent<Camera>().cullingMask);
            m_foreground.GetComponent<Camera>().cullingMask = m_foreground_culling_mask;
        }
    }

	// CAMERA FUNCTIONS
	public static Camera GetForegroundCamera()
	{
		// Each camera accessor fetches the Camera component afresh; the positional helpers below
		// all use the foreground camera.
		return m_foreground.GetComponent<Camera>();
	}
	public static Camera GetBackgroundCamera()
	{
		return m_background.GetComponent<Camera>();
	}

	// ENVIRONMENT INFORMATION
	public static float AdjustByPixelSize(float _value)
	{
		return _value * m_root.pixelSizeAdjustment;
	}
	public static float GetWidth()
	{
		// Panel size times pixelSizeAdjustment: an 800-wide panel with adjustment 2 gives 1600.
		// The Actual variants return the raw panel size.
		return m_root_panel.width * m_root.pixelSizeAdjustment;
	}
	public static float GetHeight()
	{
		return m_root_panel.height * m_root.pixelSizeAdjustment;
	}
	public static float GetActualWidth()
	{
		return m_root_panel.width;
	}
	public static float GetActualHeight()
	{
		return m_root_panel.height;
	}


	// POSITIONAL
	public static Vector3 ScreenToWorld(Vector3 _position)
	{
		return GetForegroundCamera().ScreenToWorldPoint(_position);
	}
	public static Vector3 WorldToScreen(Vector3 _position)
	{
		return GetForegroundCamera().WorldToScreenPoint(_position);
	}
	public static Vector3 WorldToViewport(Vector3 _position)
	{
		return GetForegroundCamera().WorldToViewportPoint(_position);
	}
	public static Vector3 ViewportToWorld(Vector3 _position)
	{
		return GetForegroundCamera().ViewportToWorldPoint(_position);
	}
	public static Vector3 ScreenToViewport(Vector3 _position)
	{
		return GetForegroundCamera().ScreenToViewportPoint(_position);
	}
	public static Vector3 ViewportToScreen(Vector3 _position)
	{
		return GetForegroundCamera().ViewportToScreenPoint(_position);
	}
	public static Vector3 GetBottomLeftWorldCoordinates()
	{
		return NGUITools.GetWorldCorners(GetForegroundCamera())[0];
	}
	public static Vector3 GetTopLeftWorldCoordinates()
	{
		return NGUITools.GetWorldCorners(GetForegroundCamera())[1];
	}	


	// WIDGET MANIPULATION
	public static void RegisterForEvents(string _name, GameObject _object)
	{
		// First registration for a name wins; later calls with the same name are ignored, even for
		// a different object.
		if (!c_events.ContainsKey(_name))
		{
			c_events.Add(_name, UIEventListener.Get(_object));
		}
	}
	public static UIWidget AddWidgetToBackground(string _name, GameObject _prefab)
	{
		UIWidget newWidget = null;
		// Idempotent by name: a repeated name returns the registered widget and ignores the
		// prefab, even if that widget sits under the foreground camera.
		if (!c_widgets.ContainsKey(_name))
		{
			GameObject wObject = NGUITools.AddChild(m_background, _prefab.gameObject);
			wObject.name = _name;
			newWidget = wObject.GetComponent<UIWidget>();
			// A UIWidget is added when the prefab root lacks one, so every registered entry has a
			// widget.
			if (newWidget == null)
			{
				newWidget = wObject.AddComponent<UIWidget>();
			}

			c_widgets.Add(_name, newWidget);
		}
		else
		{
			newWidget = c_widgets[_name];
		}
		
		return newWidget;
	}
	/// <summary>
	/// Same as the background version but parented to the foreground camera; both share c_widgets,
	/// so names must be unique across the two layers.
	/// </summary>
	public static UIWidget AddWidgetToForeground(string _name, GameObject _prefab)
	{
		UIWidget newWidget = null;
		if (!c_widgets.ContainsKey(_name))
		{
			GameObject wObject = NGUITools.AddChild(m_foreground, _prefab.gameObject);
			wObject.name = _name;
			newWidget = wObject.GetComponent<UIWidget>();
			if (newWidget == null)
			{
				newWidget = wObject.AddComponent<UIWidget>();
			}

			c_widgets.Add(_name, newWidget);
		}
		else
		{
			newWidget = c_widgets[_name];
		}
		
		return newWidget;
	}

	public static void DestroyWidget(string _name)
	{
		if (c_widgets.ContainsKey(_name))
		{
			UIWidget widget = c_widgets[_name];
			c_widgets.Remove(_name);

			// remove events from global list
			UIEventListener[] events = widget.GetComponentsInChildren<UIEventListener>(true);
			// Listeners on the widget and its children, inactive ones included, are matched
			// against every c_events entry.
			foreach (UIEventListener e in events)
			{
				// Keys are copied because removing from a Dictionary while enumerating it throws.
				List<string> _keys = new List<string>(c_events.Keys);
				foreach(string key in _keys)
				{
					if (c_events[key].Equals(e))
					{
						c_events.Remove(key);
					}
				}
			}

			// clear widget
			NGUITools.Destroy(widget.gameObject);
		}
	}

	public static void ActivateWidget(GameObject _go, bool _active = true)
	{
		NGUITools.SetActive(_go, _active);
	}
	
	public static void ActivateWidget(string _name, bool _active)
	{
		// An unknown name is silently ignored here, whereas the offscreen and onscreen helpers
		// below throw.
		if (c_widgets.ContainsKey(_name))
		{
			NGUITools.SetActive(c_widgets[_name].gameObject, _active);
		}
	}

	public static Vector3 SetObjectOffscreen(GameObject _object, NGUIDirection _direction)
	{
		// Placed instantly via localPosition; the Move variants animate to the same point with
		// SpringPosition at strength 10.
		Vector3 position = GetOffScreenPosition(Vector3.zero, _direction);
		_object.transform.localPosition = position;

		return position;
	}
	public static Vector3 SetWidgetOffscreen(string _name, NGUIDirection _direction)
	{
		Vector3 position = new Vector3();
		if (c_widgets.ContainsKey(_name))
		{
			position = GetOffScreenPosition(Vector3.zero, _direction);
			c_widgets[_name].transform.localPosition = position;
		}
		else
		{
			throw new Exception("SetWidgetOffscreen: Widget '" + _name + "' Not Found");
		}
		return position;
	}

	public static Vector3 MoveObjectOffscreen(GameObject _object, NGUIDirection _direction)
	{
		Vector3 position = GetOffScreenPosition(Vector3.zero, _direction);
		SpringPosition.Begin(_object, position, 10f);

		return position;
	}
	public static Vector3 MoveWidgetOffscreen(string _name, NGUIDirection _direction)
	{
		Vector3 position = new Vector3();
		if (c_widgets.ContainsKey(_name))
		{
			position = GetOffScreenPosition(Vector3.zero, _direction);
			SpringPosition.Begin(c_widgets[_name].gameObject, position, 10f);
		}
		else
		{
			throw new Exception("MoveWidgetOffscreen: Widget '" + _name + "' Not Found");
		}
		return position;
	}

	public static Vector3 MoveObjectOnscreen(GameObject _object)
	{
		return MoveObjectOnscreen(_object, new Vector3());
	}
	public static Vector3 MoveObjectOnscreen(GameObject _object, Vector3 _position)
	{
		SpringPosition.Begin(_object, _position, 10f);

		return _position;
	}
	public static Vector3 MoveWidgetOnscreen(string _name)
	{
		Vector3 position = new Vector3();
		if (c_widgets.ContainsKey(_name))
		{
			// Springs back to the local origin, the point the offscreen positions are measured
			// from.
			SpringPosition.Begin(c_widgets[_name].gameObject, position, 10f);
		}
		else
		{
			throw new Exception("MoveWidgetOnscreen: Widget '" + _name + "' Not Found");
		}
		return position;
	}


	/// <summary>
	/// Offsets the given point by one scaled screen width and/or height per axis. With a 1600 by
	/// 900 scaled size, UpRight from zero gives (1600, 900, 0) and Left gives (-1600, 0, 0). Any
	/// direction not listed returns the point unchanged.
	/// </summary>
	public static Vector3 GetOffScreenPosition(Vector3 _position, NGUIDirection _direction)
	{
		switch (_direction)
		{
		case NGUIDirection.UpLeft:
			_position.x -= GetWidth();
			_position.y += GetHeight();
			break;
		case NGUIDirection.Up:
			_position.y += GetHeight();
			break;
		case NGUIDirection.UpRight:
			_position.x += GetWidth();
			_position.y += GetHeight();
			break;
		case NGUIDirection.DownLeft:
			_position.x -= GetWidth();
			_position.y -= GetHeight();
			break;
		case NGUIDirection.Down:
			_position.y -= GetHeight();
			break;
		case NGUIDirection.DownRight:
			_position.x += GetWidth();
			_position.y -= GetHeight();
			break;
		case NGUIDirection.Left:
			_position.x -= GetWidth();
			break;
		case NGUIDirection.Right:
			_position.x += GetWidth();
			break;
		default:
			break;
		}
		return _position;
	}
}
