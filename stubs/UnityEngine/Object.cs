// Stand-in for Unity's Object (UnityEngine): the base of every engine object; a destroyed object
// compares equal to null, as in Unity.
namespace UnityEngine
{
	/// <summary>Base class of everything the engine keeps (game objects, components, assets).</summary>
	public class Object
	{
		static int s_next_id;

		string m_name;

		/// <summary>The object's name (a component's is its game object's).</summary>
		public virtual string name
		{
			get { return m_name; }
			set { m_name = value; }
		}

		/// <summary>True once the engine has really destroyed the object (end of the frame).</summary>
		internal bool m_destroyed;

		int m_id = ++s_next_id;

		/// <summary>A shallow copy of an asset (material, texture...) as Instantiate makes it.</summary>
		internal virtual Object CloneAsset()
		{
			Object copy = (Object)MemberwiseClone();
			copy.m_id = ++s_next_id;
			copy.m_destroyed = false;
			copy.name = name + "(Clone)";
			return copy;
		}

		public override string ToString()
		{
			return name + " (" + GetType().FullName + ")";
		}

		public override bool Equals(object other)
		{
			return other == null ? m_destroyed : ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return m_id;
		}

		static bool IsNull(Object o)
		{
			return ReferenceEquals(o, null) || o.m_destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool a_null = IsNull(a), b_null = IsNull(b);
			if (a_null || b_null)
				return a_null && b_null;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static implicit operator bool(Object o)
		{
			return !IsNull(o);
		}

		/// <summary>Clones an object: a GameObject or Component clones its whole hierarchy (see Engine.Clone).</summary>
		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original, null);
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Engine.Instantiate(original, null);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Engine.Instantiate(original, parent);
		}

		/// <summary>Destroys the object (a GameObject with its children, or one component) at the end of the frame, or after t seconds.</summary>
		public static void Destroy(Object obj, float t = 0.0f)
		{
			Engine.Destroy(obj, t);
		}

		/// <summary>Keeps the object's root through scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			Transform t = Engine.TransformOf(target);
			if (t != null)
				t.root.gameObject.m_dont_destroy_on_load = true;
		}
	}
}
