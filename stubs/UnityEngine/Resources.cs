// Stand-in for Unity's Resources and LayerMask (UnityEngine): assets and layers the player registered.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Assets by path (registered with Player.RegisterResource).</summary>
	public static class Resources
	{
		internal static readonly Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

		/// <summary>The asset registered under path, or null.</summary>
		public static Object Load(string path)
		{
			Object asset;
			return s_assets.TryGetValue(path, out asset) && asset ? asset : null;
		}
	}

	/// <summary>Layer masks and names (registered with Player.RegisterLayer).</summary>
	public struct LayerMask
	{
		internal static readonly Dictionary<string, int> s_layers = new Dictionary<string, int>
		{
			{ "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 },
		};

		/// <summary>The layer index of a name, or -1.</summary>
		public static int NameToLayer(string layerName)
		{
			int layer;
			return s_layers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}
}
