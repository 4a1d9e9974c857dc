// Stand-in for Unity's SceneManagement.SceneManager (UnityEngine): scene loads by name or build index,
// done by the engine at the start of the next frame through the builder the player registered.
namespace UnityEngine.SceneManagement
{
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
	}
}
