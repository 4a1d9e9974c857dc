/*
 * Forwards game events to GameAnalytics as progression, design and error events. Each call is
 * wrapped so an SDK exception is only logged through DebugManager.Log and never reaches the
 * caller. That logging uses the default non-parsing mode, so a failure here does not feed back
 * into Analytics_Log.
 */
using System;

public class Analytics
{
	public static void Analytics_LevelPlayed(int _level, int _attempts, double? _score)
	{
		try
		{
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Start, _level.ToString());
			// A score marks a replay and its absence a first attempt; either way the value sent is
			// the attempt count.
			if (_score != null)
			{
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LEVEL REPLAYED:" + _level, _attempts);
			}
			else
			{
				GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LEVEL ATTEMPTED:" + _level, _attempts);
			}
		}
		catch (Exception e)
		{
			DebugManager.Log("Analytics.LevelPlayed: " + e.Message);
		}
	}

	public static void Analytics_LevelCompleted(int _level, int _attempts, double? _score)
	{
		try
		{
			// A null score makes the float cast throw, so the catch logs it and neither completion
			// event is sent.
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("LEVEL COMPLETED:" + _level, (float) _score);
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus.Complete, _level.ToString(), _score.ToString());
		}
		catch (Exception e)
		{
			DebugManager.Log("Analytics.LevelCompleted: " + e.Message);
		}
	}

	public static void Analytics_AdvertisementPlayed(string _source, int _lifetime)
	{
		try
		{
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent("ADVERTISEMENT:" + _source, _lifetime);
		}
		catch (Exception e)
		{
			DebugManager.Log("Analytics.AdvertisementPlayed: " + e.Message);
		}
	}

	public static void Analytics_Log(string _log)
	{
		try
		{
			GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Debug, _log);
		}
		catch (Exception e)
		{
			DebugManager.Log("Analytics.Log: " + e.Message);
		}
	}

	public static void Analytics_Error(string _source, string _error)
	{
		try
		{
			GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Error, _source + "-" + _error);
		}
		catch (Exception e)
		{
			DebugManager.Log("Analytics.Error: " + e.Message);
		}
	}

	public static void Analytics_Exception(string _source, Exception _error)
	{
		try
		{
			// Only the stack trace is sent with the source, not the exception message.
			GameAnalyticsSDK.GameAnalytics.NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity.Critical, _source + "-" + _error.StackTrace);
		}
		catch (Exception e)
		{
			DebugManager.Log("Analytics.Exception: " + e.Message);
		}
	}
}
