// Stand-in for the GameAnalytics SDK's GameAnalytics class (GameAnalyticsSDK): each event prints one
// line to standard output. The status and severity enums are the game's own (src/GameAnalyticsSDK),
// which this assembly can't see, so they are taken as System.Enum.
using System;
using System.Globalization;

namespace GameAnalyticsSDK
{
	/// <summary>The analytics service.</summary>
	public static class GameAnalytics
	{
		/// <summary>progressionStatus is a GAProgressionStatus.</summary>
		public static void NewProgressionEvent(Enum progressionStatus, string progression01, string progression02 = null)
		{
			Print("progression " + progressionStatus + " " + progression01 + (progression02 == null ? "" : " " + progression02));
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Print("design " + eventName + " " + eventValue.ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>severity is a GAErrorSeverity.</summary>
		public static void NewErrorEvent(Enum severity, string message)
		{
			Print("error " + severity + " " + message);
		}

		static void Print(string line)
		{
			Console.WriteLine("GameAnalytics: " + line.Replace("\r", "").Replace("\n", " | "));
		}
	}
}
