/*
 * Wraps the AdColony SDK behind static members. Initialize hooks each SDK callback so that it is
 * raised again through this class's own events, then configures the SDK with the app ID and three
 * zone IDs. After that, ShowAd and isAdAvailable turn an AdvertisingZone into a zone ID through
 * GetZoneID. isAdShowing is set when a video is requested and is cleared only inside the
 * video-finished callback that Initialize installs.
 */
using UnityEngine;

public class AdColonyManager
{
	//----------------------- Variables
	public static UILabel debug 					= null;
    
	// AdColony
	private static string APP_ID = "YOUR_ADCOLONY_APP_ID";
	private static string LOAD_LEVEL = "YOUR_LOAD_LEVEL_ZONE_ID";
	private static string LEVEL_COMPLETE = "YOUR_LEVEL_COMPLETE_ZONE_ID";
	private static string LEVEL_QUIT = "YOUR_LEVEL_QUIT_ZONE_ID";
    public static bool isInitialized {get;private set;}
	public static bool isAdShowing {get;private set;}
    public static bool isAdAvailable(AdvertisingZone? _zone = null){
		return AdColony.IsVideoAvailable(AdColonyManager.GetZoneID(_zone));
	}
    /// <summary>
    /// Returns null when _zone is null or holds a value not matched below, and isAdAvailable and
    /// ShowAd pass that null on to the SDK unchanged.
    /// </summary>
    public static string GetZoneID(AdvertisingZone? _zone = null){
        string zone_id = null;
            if (_zone.HasValue)
				switch (_zone.Value) {
				case AdvertisingZone.LOAD_LEVEL:
					zone_id = AdColonyManager.LOAD_LEVEL;
					break;
				case AdvertisingZone.LEVEL_COMPLETE:
					zone_id = AdColonyManager.LEVEL_COMPLETE;
					break;
				case AdvertisingZone.LEVEL_QUIT:
					zone_id = AdColonyManager.LEVEL_QUIT;
					break;
				}
		return zone_id;
	}
	//----------------------- Events
	public static event AdColony.VideoStartedDelegate		OnVideoStarted;
	public static event AdColony.VideoFinishedDelegate		OnVideoFinished;
	public static event AdColony.V4VCResultDelegate 			OnV4VCResult;
	public static event AdColony.AdAvailabilityChangeDelegate 	OnAdAvailabilityChange;

    //----------------------- Functions
    public static void Initialize(){
        // Each SDK callback is assigned rather than added, so calling Initialize again replaces
        // the same forwarding handlers; the ?. invoke skips events that have no subscribers.
        AdColony.OnVideoStarted = delegate()
        {
            AdColonyManager.OnVideoStarted?.Invoke();
		};
		AdColony.OnVideoFinished = delegate(bool _shown)
		{
			// Cleared before subscribers run, so a handler that reads isAdShowing already sees the
			// video as over.
			AdColonyManager.isAdShowing = false;
			AdColonyManager.OnVideoFinished?.Invoke (_shown);
		};
		AdColony.OnV4VCResult = delegate (bool _success, string _name, int _amount)
		{
            AdColonyManager.OnV4VCResult?.Invoke(_success, _name, _amount);
        };
		AdColony.OnAdAvailabilityChange = delegate (bool _available, string _zone)
		{
            AdColonyManager.OnAdAvailabilityChange?.Invoke (_available, _zone);
		};
		// Registers the version string "1.0", the app ID and the three zone IDs that GetZoneID can
		// return.
		AdColony.Configure("1.0", AdColonyManager.APP_ID, new string[]{
			AdColonyManager.LOAD_LEVEL,
            AdColonyManager.LEVEL_COMPLETE,
            AdColonyManager.LEVEL_QUIT
        });
        AdColonyManager.isInitialized = true;
    }
    public static void ShowAd(AdvertisingZone? _zone = null){
            // Set to true before the request, even if no video ends up playing; only the
            // OnVideoFinished handler from Initialize resets it.
            AdColonyManager.isAdShowing = true;
            AdColony.ShowVideoAd(AdColonyManager.GetZoneID(_zone));
    }

}
