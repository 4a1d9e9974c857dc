/*
 * Shows interstitial video ads from AdColony or, as a fallback, Unity Ads, after a one-time
 * Initialize that sets up both networks in separate try blocks so one failing does not stop the
 * other. ShowAd tries AdColony first, then Unity Ads on an every-fifth-call throttle. For
 * whichever network plays, it bumps a lifetime play counter persisted through StateManager and
 * reports it to Analytics. isAdShowing is raised when an ad starts and cleared by the AdColony
 * finish handler.
 */
using System;

// ADs
using UnityEngine.Advertisements;

public class ADCVideoZone
{
	public ADCVideoZoneType zoneType;
	public string zoneId = String.Empty;
	
	public ADCVideoZone(string newZoneId, ADCVideoZoneType newVideoZoneType)
	{
		zoneId = newZoneId;
		zoneType = newVideoZoneType;
	}
}

public class AdManager
{
	// initialize
	public static bool isInitialized { get; private set; }
		
    // check if ad is showing
    public static bool isAdShowing { get; private set; } // AdColony only

	// ad counters
	private static bool unityAdsShow = false;
	private static int unityAdsCount = 5;
	private static int unityAdsInterval = 5;

	public static void Initialize()
	{
		if (!isInitialized)
		{
			// Set before the setup work, so a network that throws here is logged and not retried
			// on later calls.
			isInitialized = true;
            try
            {
                AdColonyManager.Initialize();
                AdColonyManager.OnVideoFinished += (bool _shown) =>{
                    isAdShowing = false;
                };
            }
            catch (Exception e)
            {
                DebugManager.Error("Initialize-AdColony", e);
            }

            try
            {
					
                if (Advertisement.isSupported)
                {
                    Advertisement.allowPrecache = true;
                    Advertisement.Initialize("YOUR_UNITY_ADS_GAME_ID", false);
                }
                else
                {
                    UnityEngine.Debug.Log("Unity Ads Platform not supported");
                }	
            }
            catch (Exception e)
            {
                DebugManager.Error("Initialize-UnityAds", e);
            }
		}
	}

	public static bool ShowAd(AdvertisingZone? _zone)
	{
		// Debug builds never show ads and report that none is showing.
		if (UnityEngine.Debug.isDebugBuild)
		{
			return false;
		}

        try
        {
			if (AdColonyManager.isAdAvailable(_zone))
			{
                isAdShowing = true;

				// Lifetime count is 1 when the key is new, otherwise the stored value plus 1,
				// saved before the ad starts.
				int count = 1;
				if (!StateManager.ContainsKey("_adcolonycount"))
				{
					StateManager.SetAndSave("_adcolonycount", count);
				}
				else
				{
					count = (int)StateManager.Get("_adcolonycount") + 1;
					StateManager.SetAndSave("_adcolonycount", count);
				}
				Analytics.Analytics_AdvertisementPlayed("AdColony", count);

				AdColonyManager.ShowAd(_zone);
				
                return AdManager.isAdShowing;
			}
			else if (unityAdsShow)
			{
				// Post-increment compares the old value. Starting at 5, the first call passes (5
				// >= 5). After a shown ad resets it to 1, calls see 1 to 4 and skip, and the fifth
				// call passes again. If no ad is ready, the counter keeps climbing, so the next
				// call retries.
				if (unityAdsCount++ >= unityAdsInterval)
				{
					if (Advertisement.isReady("pictureZone"))
					{
						unityAdsCount = 1;// reset count
						
						isAdShowing = true;
                        
						int count = 1;
						if (!StateManager.ContainsKey("_unityadcount"))
						{
							StateManager.SetAndSave("_unityadcount", count);
						}
						else
						{
							count = (int)StateManager.Get("_unityadcount")+1;
							StateManager.SetAndSave("_unityadcount", count);
						}
						Analytics.Analytics_AdvertisementPlayed("UnityAds", count);

						Advertisement.Show ("pictureZone", new ShowOptions {
							pause = true
						});
                        
                        return AdManager.isAdShowing;
					}
					else
					{
						DebugManager.Log("Unity Ad not available");
					}
				}
			}
        }
        catch (Exception e)
        {
            DebugManager.Error("ShowAd", e);
        }

		return false;
	}
}
