// Stand-in for Unity's Time (UnityEngine): the frame clock the player advances in Player.Frame.
namespace UnityEngine
{
	/// <summary>Game time: scaled (time, deltaTime) and real (unscaled...).</summary>
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }

		/// <summary>Speed of scaled time (0 pauses it).</summary>
		public static float timeScale { get; set; } = 1.0f;
	}
}
