// Stand-in for Unity's Application, SystemInfo, Screen and SleepTimeout (UnityEngine): settings of the player.
using System.IO;

namespace UnityEngine
{
	/// <summary>The running application.</summary>
	public static class Application
	{
		/// <summary>Folder for saved data (a setting of the player).</summary>
		public static string persistentDataPath { get; set; } = Directory.GetCurrentDirectory();
	}

	/// <summary>Facts about the device.</summary>
	public static class SystemInfo
	{
		/// <summary>The device id (a setting of the player; stays the same between runs).</summary>
		public static string deviceUniqueIdentifier { get; set; } = "player-device-0001";
	}

	/// <summary>The screen.</summary>
	public static class Screen
	{
		/// <summary>Width in pixels (a setting of the player).</summary>
		public static int width { get; set; } = 720;

		/// <summary>Height in pixels (a setting of the player).</summary>
		public static int height { get; set; } = 1280;

		/// <summary>See SleepTimeout.</summary>
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}

	/// <summary>Values for Screen.sleepTimeout.</summary>
	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
