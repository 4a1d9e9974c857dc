// Stand-in for the AdColony SDK's AdColony class (global namespace): video ads for configured zones; a
// video is a placeholder that "plays" for a few seconds of real time, run by the engine's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ad service. Every configured zone has a video ready. ShowVideoAd reports the start at once,
/// then, VideoLength seconds of unscaled time later, the end, on the main thread (in an Update).
/// </summary>
public static class AdColony
{
	public delegate void VideoStartedDelegate();
	public delegate void VideoFinishedDelegate(bool ad_shown);
	public delegate void V4VCResultDelegate(bool success, string name, int amount);
	public delegate void AdAvailabilityChangeDelegate(bool available, string zone_id);

	public static VideoStartedDelegate OnVideoStarted;
	public static VideoFinishedDelegate OnVideoFinished;
	/// <summary>Kept for the game; the stand-in gives no rewards, so it is never called.</summary>
	public static V4VCResultDelegate OnV4VCResult;
	/// <summary>Kept for the game; availability never changes here, so it is never called.</summary>
	public static AdAvailabilityChangeDelegate OnAdAvailabilityChange;

	/// <summary>How long a placeholder video plays, in seconds.</summary>
	public const float VideoLength = 2f;

	static readonly HashSet<string> s_zones = new HashSet<string>();
	static AdColonyVideo s_video;

	public static void Configure(string app_version, string app_id, params string[] zone_ids)
	{
		s_zones.UnionWith(zone_ids);
	}

	/// <summary>True for a configured zone.</summary>
	public static bool IsVideoAvailable(string zone_id)
	{
		return zone_id != null && s_zones.Contains(zone_id);
	}

	/// <summary>Starts the zone's video; false (and no callbacks) when the zone has none or a video is playing.</summary>
	public static bool ShowVideoAd(string zone_id)
	{
		if (!IsVideoAvailable(zone_id) || (s_video != null && s_video.m_remaining > 0f))
		{
			return false;
		}
		if (s_video == null)
		{
			GameObject host = new GameObject("AdColony");
			UnityEngine.Object.DontDestroyOnLoad(host);
			s_video = host.AddComponent<AdColonyVideo>();
		}
		Console.WriteLine("AdColony: showing video ad, zone " + zone_id + " (" + VideoLength + " s)");
		s_video.m_remaining = VideoLength;
		if (OnVideoStarted != null)
		{
			OnVideoStarted();
		}
		return true;
	}

	/// <summary>Plays the placeholder video on a hidden object kept across scenes.</summary>
	class AdColonyVideo : MonoBehaviour
	{
		/// <summary>Seconds left of the playing video; 0 when none plays.</summary>
		public float m_remaining;

		void Update()
		{
			if (m_remaining > 0f)
			{
				m_remaining -= Time.unscaledDeltaTime;
				if (m_remaining <= 0f)
				{
					m_remaining = 0f;
					Console.WriteLine("AdColony: video ad finished");
					if (OnVideoFinished != null)
					{
						OnVideoFinished(true);
					}
				}
			}
		}
	}
}
