// Stand-in for Unity Ads (UnityEngine.Advertisements): supported everywhere; ready once initialized;
// showing an ad prints one line.
using System;

namespace UnityEngine.Advertisements
{
	/// <summary>Options of Advertisement.Show.</summary>
	public class ShowOptions
	{
		/// <summary>Whether the game is meant to pause while the ad shows (kept only).</summary>
		public bool pause { get; set; }
	}

	/// <summary>The Unity Ads service.</summary>
	public static class Advertisement
	{
		static bool s_initialized;

		public static bool isSupported { get { return true; } }
		public static bool allowPrecache { get; set; }

		public static void Initialize(string appId, bool testMode)
		{
			s_initialized = true;
		}

		/// <summary>True once initialized.</summary>
		public static bool isReady(string zoneId = null)
		{
			return s_initialized;
		}

		public static void Show(string zoneId, ShowOptions options)
		{
			Console.WriteLine("Unity Ads: showing ad, zone " + zoneId);
		}
	}
}
