// Stand-in for Unity's SceneManagement.SceneManager (UnityEngine): scene loads by name or build index,
// done by the engine at the start of the next frame through the builder the player registered.
namespace UnityEngine.SceneManagement
{
	/// <summary>A loaded scene.</summary>
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	/// <summary>How a scene loads (only Single is done).</summary>
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1,
	}

	/// <summary>Loads scenes.</summary>
	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			return Engine.RequestScene(sceneName);
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			return Engine.RequestScene(Engine.SceneName(sceneBuildIndex));
		}

		public static void LoadScene(string sceneName)
		{
			Engine.RequestScene(sceneName);
		}

		public static void LoadScene(int sceneBuildIndex)
		{
			Engine.RequestScene(Engine.SceneName(sceneBuildIndex));
		}

		public static Scene GetActiveScene()
		{
			return new Scene { name = Engine.s_scene, buildIndex = Engine.s_scene_names.IndexOf(Engine.s_scene) };
		}
	}
}
