// Stand-in for Unity's GameObject (UnityEngine): a named node holding a Transform and components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Options of SendMessage.</summary>
	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1,
	}

	/// <summary>An object of the scene (or of a prefab asset): a Transform plus components.</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal bool m_active = true;
		internal bool m_dont_destroy_on_load;

		/// <summary>Set on the root of a prefab asset (Player.NewPrefab).</summary>
		internal bool m_asset;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			tag = "Untagged";
			Engine.AddTransform(this);
		}

		/// <summary>The object's Transform (its first component).</summary>
		public Transform transform
		{
			get { return (Transform)m_components[0]; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public int layer { get; set; }

		public string tag { get; set; }

		/// <summary>The object's own active flag.</summary>
		public bool activeSelf
		{
			get { return m_active; }
		}

		/// <summary>Active itself and all its parents are active.</summary>
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t != null; t = t.m_parent)
					if (!t.gameObject.m_active)
						return false;
				return true;
			}
		}

		/// <summary>True for objects of a prefab asset (they live in no scene).</summary>
		internal bool isAsset
		{
			get { return transform.root.gameObject.m_asset; }
		}

		public void SetActive(bool value)
		{
			if (m_active == value)
				return;
			bool was = activeInHierarchy;
			m_active = value;
			if (was != activeInHierarchy)
				Engine.ActiveChanged(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)Engine.AddComponent(this, typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			return Engine.AddComponent(this, componentType);
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components)
				if (c is T t)
					return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components)
				if (type.IsInstanceOfType(c))
					return c;
			return null;
		}

		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			T[] all = GetComponentsInChildren<T>(includeInactive);
			return all.Length > 0 ? all[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> found = new List<T>();
			Collect(transform, includeInactive, found);
			return found.ToArray();
		}

		static void Collect<T>(Transform t, bool includeInactive, List<T> found)
		{
			if (!includeInactive && !t.gameObject.activeInHierarchy)
				return;
			foreach (Component c in t.gameObject.m_components)
				if (c is T x)
					found.Add(x);
			foreach (Transform child in t.m_children)
				Collect(child, includeInactive, found);
		}

		public T GetComponentInParent<T>(bool includeInactive = false)
		{
			for (Transform t = transform; t != null; t = t.m_parent)
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy)
					continue;
				T found = t.gameObject.GetComponent<T>();
				if (found != null)
					return found;
			}
			return default(T);
		}

		/// <summary>Calls the named method (any visibility, no or one argument) on every MonoBehaviour of this object.</summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Engine.SendMessage(this, methodName, value, options);
		}

		/// <summary>An active scene object by name, or by a path like "a/b" ("/a/b" from a root).</summary>
		public static GameObject Find(string name)
		{
			return Engine.Find(name);
		}
	}
}
