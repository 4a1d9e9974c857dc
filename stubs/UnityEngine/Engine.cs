// Stand-in for Unity's engine core (UnityEngine, internal): the object lists, the script life cycle,
// Invoke, coroutines, Destroy, SendMessage, Instantiate (hierarchy clone) and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050 // IsNotSerialized / TypeAttributes.Serializable: the marks Unity's serializer reads too

namespace UnityEngine
{
	/// <summary>The engine's state and frame loop, driven through Player.</summary>
	internal static class Engine
	{
		const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal static readonly List<GameObject> s_objects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> s_scripts = new List<MonoBehaviour>();

		// scene loading
		internal static readonly List<string> s_scene_names = new List<string>();
		internal static readonly Dictionary<string, Action> s_scene_builders = new Dictionary<string, Action>();
		static string s_pending_scene;
		static AsyncOperation s_pending_op;
		static bool s_building;
		static readonly List<MonoBehaviour> s_awake_queue = new List<MonoBehaviour>();

		/// <summary>A pending Invoke.</summary>
		sealed class Invocation
		{
			public MonoBehaviour target;
			public string method;
			public float due;
			public bool cancelled;
		}

		static readonly List<Invocation> s_invokes = new List<Invocation>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> s_destroy_queue = new List<KeyValuePair<Object, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		// ---- objects and components ----

		internal static void AddTransform(GameObject go)
		{
			Transform t = new Transform();
			t.m_gameObject = go;
			go.m_components.Add(t);
			s_objects.Add(go);
		}

		internal static Component AddComponent(GameObject go, Type type)
		{
			if (!typeof(Component).IsAssignableFrom(type) || type == typeof(Transform))
				throw new ArgumentException("AddComponent: " + type + " is not a component that can be added");
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(go, c);
			if (c is MonoBehaviour mb)
				Wake(mb);
			return c;
		}

		static void Attach(GameObject go, Component c)
		{
			c.m_gameObject = go;
			go.m_components.Add(c);
			if (c is MonoBehaviour mb)
				s_scripts.Add(mb);
		}

		internal static Transform TransformOf(Object o)
		{
			if (o is GameObject go)
				return go.transform;
			if (o is Component c)
				return c.transform;
			return null;
		}

		// ---- life cycle ----

		/// <summary>Awake (then OnEnable) now, or at the end of a scene build, or when the object becomes active.</summary>
		internal static void Wake(MonoBehaviour mb)
		{
			if (mb.m_awake || mb.m_destroyed)
				return;
			GameObject go = mb.m_gameObject;
			if (go.isAsset || !go.activeInHierarchy)
				return;
			if (s_building)
			{
				if (!mb.m_awake_queued)
				{
					mb.m_awake_queued = true;
					s_awake_queue.Add(mb);
				}
				return;
			}
			mb.m_awake = true;
			Call(mb, "Awake");
			Refresh(mb);
		}

		/// <summary>Calls OnEnable / OnDisable when the script's enabled-and-active state has changed.</summary>
		internal static void Refresh(MonoBehaviour mb)
		{
			bool on = Runnable(mb);
			if (on == mb.m_enabled_state)
				return;
			mb.m_enabled_state = on;
			Call(mb, on ? "OnEnable" : "OnDisable");
			if (!mb.m_gameObject.activeInHierarchy)
				StopCoroutines(mb);
		}

		/// <summary>The object (or a parent) was activated or deactivated.</summary>
		internal static void ActiveChanged(GameObject go)
		{
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb)
				{
					if (mb.m_awake)
						Refresh(mb);
					else
						Wake(mb);
				}
			foreach (Transform child in go.transform.m_children.ToArray())
				ActiveChanged(child.gameObject);
		}

		static bool Runnable(MonoBehaviour mb)
		{
			return !mb.m_destroyed && mb.m_awake && mb.enabled && mb.m_gameObject.activeInHierarchy;
		}

		/// <summary>A parameterless instance method by name (any visibility, base classes too), or null.</summary>
		static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if (s_methods.TryGetValue((type, name), out m))
				return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethod(name, Declared, null, Type.EmptyTypes, null);
			s_methods[(type, name)] = m;
			return m;
		}

		/// <summary>Calls a message method if the script has it; an exception is logged, as Unity does.</summary>
		static object Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			return m == null ? null : Invoke(m, mb, null);
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		// ---- frame ----

		internal static void Frame(float dt)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			// This advances by the frame's dt here, unlike Unity, where realtimeSinceStartup reads
			// the real clock.
			Time.realtimeSinceStartup += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;

			if (s_pending_scene != null)
				LoadPendingScene();

			MonoBehaviour[] scripts = s_scripts.ToArray();
			foreach (MonoBehaviour mb in scripts)
				if (!mb.m_started && Runnable(mb))
				{
					mb.m_started = true;
					if (Call(mb, "Start") is IEnumerator routine)
						StartCoroutine(mb, routine);
				}
			foreach (MonoBehaviour mb in scripts)
				if (mb.m_started && Runnable(mb))
					Call(mb, "Update");
			RunInvokes();
			RunCoroutines();
			scripts = s_scripts.ToArray();
			foreach (MonoBehaviour mb in scripts)
				if (mb.m_started && Runnable(mb))
					Call(mb, "LateUpdate");
			// OnGUI runs once a frame here, unlike Unity, which calls it once for each GUI event,
			// such as a layout and a repaint.
			foreach (MonoBehaviour mb in scripts)
				if (mb.m_started && Runnable(mb))
					Call(mb, "OnGUI");
			RunDestroyQueue();
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour mb, string method, float time)
		{
			s_invokes.Add(new Invocation { target = mb, method = method, due = Time.time + time });
		}

		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			foreach (Invocation inv in s_invokes)
				if (inv.target == mb && inv.method == method)
					inv.cancelled = true;
			s_invokes.RemoveAll(inv => inv.cancelled);
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in s_invokes.OrderBy(i => i.due).ToArray())
			{
				if (inv.cancelled || inv.due > Time.time)
					continue;
				inv.cancelled = true;
				if (inv.target.m_destroyed)
					continue;
				MethodInfo m = FindMethod(inv.target.GetType(), inv.method);
				if (m == null)
					Debug.LogError("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
				else
					Invoke(m, inv.target, null);
			}
			s_invokes.RemoveAll(inv => inv.cancelled);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour mb, IEnumerator routine)
		{
			if (routine == null)
				throw new NullReferenceException("routine is null");
			if (!mb.m_gameObject.activeInHierarchy || mb.m_destroyed)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + mb.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = mb, m_last_frame = Time.frameCount };
			c.m_stack.Push(routine);
			s_coroutines.Add(c);
			Step(c);
			return c;
		}

		/// <summary>Stops every coroutine of the script.</summary>
		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine c in s_coroutines)
				if (c.m_owner == mb)
					c.m_done = true;
		}

		/// <summary>Runs the coroutine to its next wait (a yielded IEnumerator runs nested at once).</summary>
		static void Step(Coroutine c)
		{
			while (!c.m_done)
			{
				IEnumerator top = c.m_stack.Peek();
				bool moved;
				try
				{
					moved = top.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
					c.m_done = true;
					return;
				}
				if (c.m_done)
					return;
				if (!moved)
				{
					c.m_stack.Pop();
					if (c.m_stack.Count == 0)
						c.m_done = true;
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.m_stack.Push(nested);
					continue;
				}
				c.m_wait = y;
				if (y is WaitForSeconds w)
					c.m_wait_until = Time.time + w.m_seconds;
				return;
			}
		}

		static bool Ready(Coroutine c)
		{
			object w = c.m_wait;
			if (w is WaitForSeconds)
				return Time.time >= c.m_wait_until;
			if (w is Coroutine child)
				return child.m_done;
			if (w is AsyncOperation op)
				return op.isDone;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in s_coroutines.ToArray())
			{
				if (c.m_done || c.m_last_frame == Time.frameCount)
					continue;
				if (c.m_owner.m_destroyed)
				{
					c.m_done = true;
					continue;
				}
				if (!Ready(c))
					continue;
				Resume(c);
			}
			s_coroutines.RemoveAll(c => c.m_done);
		}

		/// <summary>Steps the coroutine; when it ends, those waiting on it go on in the same frame.</summary>
		static void Resume(Coroutine c)
		{
			c.m_last_frame = Time.frameCount;
			Step(c);
			if (!c.m_done)
				return;
			foreach (Coroutine w in s_coroutines.ToArray())
				if (!w.m_done && w.m_wait == c && w.m_last_frame != Time.frameCount && !w.m_owner.m_destroyed)
					Resume(w);
		}

		// ---- Destroy ----

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null)
				return;
			if (obj is Transform)
			{
				Debug.LogError("Can't destroy Transform component of '" + obj.name + "'.");
				return;
			}
			s_destroy_queue.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}

		static void RunDestroyQueue()
		{
			while (true)
			{
				List<KeyValuePair<Object, float>> due = s_destroy_queue.FindAll(e => e.Value <= Time.time);
				if (due.Count == 0)
					break;
				s_destroy_queue.RemoveAll(e => e.Value <= Time.time);
				foreach (KeyValuePair<Object, float> e in due)
					DestroyNow(e.Key);
			}
			s_objects.RemoveAll(go => go.m_destroyed);
			s_scripts.RemoveAll(mb => mb.m_destroyed);
		}

		/// <summary>Destroys at once: a GameObject with its children, or one component, or an asset.</summary>
		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_destroyed)
				return;
			if (obj is GameObject go)
				DestroyGameObject(go);
			else if (obj is Transform t)
				DestroyGameObject(t.gameObject);
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb)
					Farewell(mb);
				c.m_gameObject.m_components.Remove(c);
				c.m_destroyed = true;
			}
			else
				obj.m_destroyed = true;
		}

		/// <summary>OnDisable and OnDestroy of a script that had woken.</summary>
		static void Farewell(MonoBehaviour mb)
		{
			if (!mb.m_awake || mb.m_destroyed)
				return;
			if (mb.m_enabled_state)
			{
				mb.m_enabled_state = false;
				Call(mb, "OnDisable");
			}
			Call(mb, "OnDestroy");
		}

		static void DestroyGameObject(GameObject go)
		{
			List<GameObject> all = new List<GameObject>();
			CollectTree(go, all);
			foreach (GameObject g in all)
				foreach (Component c in g.m_components.ToArray())
					if (c is MonoBehaviour mb)
						Farewell(mb);
			Transform t = go.transform;
			if (t.m_parent != null)
			{
				t.m_parent.m_children.Remove(t);
				t.m_parent = null;
			}
			foreach (GameObject g in all)
			{
				g.m_destroyed = true;
				foreach (Component c in g.m_components)
					c.m_destroyed = true;
			}
		}

		static void CollectTree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transform.m_children)
				CollectTree(child.gameObject, all);
		}

		// ---- SendMessage ----

		internal static void SendMessage(GameObject go, string name, object value, SendMessageOptions options)
		{
			bool received = false;
			// This sends to the object whether or not it is active, unlike Unity, which sends no
			// message to an inactive object.
			foreach (Component c in go.m_components.ToArray())
			{
				if (!(c is MonoBehaviour mb) || mb.m_destroyed)
					continue;
				MethodInfo m = FindMessageMethod(mb.GetType(), name, value);
				if (m == null)
					continue;
				received = true;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = null;
				if (ps.Length == 1)
				{
					Type pt = ps[0].ParameterType;
					args = new object[] { value == null && pt.IsValueType ? Activator.CreateInstance(pt) : value };
				}
				Invoke(m, mb, args);
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		/// <summary>A method by name taking one argument or none: with a value, one that takes it is
		/// preferred; without, one taking nothing is.</summary>
		static MethodInfo FindMessageMethod(Type type, string name, object value)
		{
			MethodInfo none = null, one = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Declared))
				{
					if (m.Name != name || m.IsGenericMethodDefinition)
						continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length == 0 && none == null)
						none = m;
					else if (ps.Length == 1 && one == null && (value == null || ps[0].ParameterType.IsInstanceOfType(value)))
						one = m;
				}
			return value != null ? one ?? none : none ?? one;
		}

		// ---- Find ----

		internal static bool InScene(GameObject go)
		{
			return !go.m_destroyed && !go.isAsset && go.activeInHierarchy;
		}

		internal static GameObject Find(string name)
		{
			bool rooted = name.StartsWith("/");
			string[] parts = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0)
				return null;
			foreach (GameObject go in s_objects)
			{
				if (go.name != parts[parts.Length - 1] || !InScene(go))
					continue;
				Transform t = go.transform;
				bool match = true;
				for (int i = parts.Length - 2; match && i >= 0; i--)
				{
					t = t.m_parent;
					match = t != null && t.name == parts[i];
				}
				if (match && (!rooted || t.m_parent == null))
					return go;
			}
			return null;
		}

		// ---- scenes ----

		internal static string SceneName(int index)
		{
			if (index >= 0 && index < s_scene_names.Count)
				return s_scene_names[index];
			Debug.LogError("Scene with build index " + index + " couldn't be loaded: it is not in the build");
			return null;
		}

		internal static AsyncOperation RequestScene(string name)
		{
			if (s_pending_op == null)
				s_pending_op = new AsyncOperation();
			s_pending_scene = name;
			return s_pending_op;
		}

		/// <summary>Destroys the scene objects not kept by DontDestroyOnLoad, builds the scene, then wakes its scripts.</summary>
		static void LoadPendingScene()
		{
			string name = s_pending_scene;
			AsyncOperation op = s_pending_op;
			s_pending_scene = null;
			s_pending_op = null;
			Action build;
			if (name == null || !s_scene_builders.TryGetValue(name, out build))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
				return;
			}
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && go.transform.m_parent == null && !go.m_asset && !go.m_dont_destroy_on_load)
					DestroyGameObject(go);
			s_objects.RemoveAll(go => go.m_destroyed);
			s_scripts.RemoveAll(mb => mb.m_destroyed);
			s_building = true;
			try
			{
				build();
			}
			finally
			{
				s_building = false;
			}
			MonoBehaviour[] queue = s_awake_queue.ToArray();
			s_awake_queue.Clear();
			foreach (MonoBehaviour mb in queue)
			{
				mb.m_awake_queued = false;
				Wake(mb);
			}
			op.isDone = true;
		}

		// ---- Instantiate ----

		internal static Object Instantiate(Object original, Transform parent)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			if (source == null)
				return original.CloneAsset();

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneNode(source, parent, map, pairs);
			root.name = source.name + "(Clone)";
			if (parent == null && source.transform.m_parent != null)
			{
				root.transform.position = source.transform.position;
				root.transform.rotation = source.transform.rotation;
			}
			foreach (KeyValuePair<Component, Component> p in pairs)
				CopyFields(p.Key, p.Value, map, 0);
			foreach (KeyValuePair<Component, Component> p in pairs)
				if (p.Value is MonoBehaviour mb)
					Wake(mb);
			return map[original];
		}

		static GameObject CloneNode(GameObject src, Transform parent, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			GameObject dst = new GameObject(src.name);
			dst.layer = src.layer;
			dst.tag = src.tag;
			dst.m_active = src.m_active;
			dst.transform.CopyLocal(src.transform);
			if (parent != null)
			{
				dst.transform.m_parent = parent;
				parent.m_children.Add(dst.transform);
			}
			map[src] = dst;
			map[src.transform] = dst.transform;
			foreach (Component c in src.m_components)
			{
				if (c is Transform)
					continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(dst, copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(c, copy));
			}
			foreach (Transform child in src.transform.m_children)
				CloneNode(child.gameObject, dst.transform, map, pairs);
			return dst;
		}

		/// <summary>Copies the serialized fields (public or [SerializeField], not static, readonly or [NonSerialized]).</summary>
		static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Declared))
				{
					if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serializable(f.FieldType))
						continue;
					f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
				}
		}

		/// <summary>Whether Unity would keep a field of this type: engine objects, values, strings, arrays/lists of those, [Serializable] classes.</summary>
		static bool Serializable(Type t)
		{
			if (typeof(Object).IsAssignableFrom(t) || t.IsPrimitive || t.IsEnum || t == typeof(string))
				return true;
			if (t.IsArray)
				return t.GetArrayRank() == 1 && !t.GetElementType().IsArray && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serializable(t.GetGenericArguments()[0]);
			if (t.IsValueType)
				return !t.IsGenericType;
			return t.IsClass && !t.IsAbstract && !t.IsGenericType && (t.Attributes & TypeAttributes.Serializable) != 0
				&& t.Assembly != typeof(object).Assembly && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null)
				return null;
			if (v is Object o)
			{
				Object copy;
				return map.TryGetValue(o, out copy) ? copy : o;
			}
			Type vt = v.GetType();
			if (vt.IsValueType || v is string)
				return v;
			if (v is Array a)
			{
				Array n = Array.CreateInstance(vt.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
					n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (v is IList list)
			{
				IList n = (IList)Activator.CreateInstance(vt);
				foreach (object item in list)
					n.Add(CopyValue(item, map, depth));
				return n;
			}
			if (depth >= 10)
				return null;
			object inst;
			try
			{
				inst = Activator.CreateInstance(vt, true);
			}
			catch (MissingMethodException)
			{
				inst = RuntimeHelpers.GetUninitializedObject(vt);
			}
			CopyFields(v, inst, map, depth + 1);
			return inst;
		}
	}
}
