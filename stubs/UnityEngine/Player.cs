// Stand-in for the Unity player itself (UnityEngine): the host API the console player program drives -
// scenes, resources, layers, prefab assets and the frame loop (see the README).
using System;

namespace UnityEngine
{
	/// <summary>Unity's part that the player program drives.</summary>
	public static class Player
	{
		/// <summary>Adds a scene; its build index is the order of registration.</summary>
		public static void RegisterScene(string name, Action build)
		{
			Engine.s_scene_names.Add(name);
			Engine.s_scene_builders[name] = build;
		}

		/// <summary>Makes Resources.Load(path) return asset.</summary>
		public static void RegisterResource(string path, Object asset)
		{
			Resources.s_assets[path] = asset;
		}

		/// <summary>Makes LayerMask.NameToLayer(name) return layer.</summary>
		public static void RegisterLayer(string name, int layer)
		{
			LayerMask.s_layers[name] = layer;
		}

		/// <summary>A prefab asset root: lives in no scene (no Awake, Start, Update; not found by Find).
		/// Objects parented under it are assets too (parent them before adding components).</summary>
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.m_asset = true;
			return go;
		}

		/// <summary>Same as SceneManager.LoadSceneAsync(name).</summary>
		public static void LoadScene(string name)
		{
			Engine.RequestScene(name);
		}

		/// <summary>Runs one whole frame of deltaTime seconds.</summary>
		public static void Frame(float deltaTime)
		{
			Engine.Frame(deltaTime);
		}
	}
}
