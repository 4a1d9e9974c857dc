/*
 * Wraps the Facebook Unity SDK for the game: initializing and logging in, loading the player's
 * profile and friend list, fetching portraits, sending app requests and logging analytics events.
 * Portraits go through a memory cache backed by StateManager's texture storage. Connect chains
 * Initialize, Login and GetProfile, skipping each step already satisfied, and hands the last
 * step's result to its callback. The static flags isInitiating and isConnecting stop duplicate SDK
 * calls. The single OnError slot holds whichever callback is waiting on the SDK, so
 * FacebookSDKError can deliver an error to it. The user id, token and expiry are read fresh from
 * the SDK's AccessToken on every access.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Linq;
using Facebook.Unity;
using Facebook.MiniJSON;

/// <summary>
/// Id and name for the player or a friend, as parsed from Graph responses.
/// </summary>
[System.Serializable]
public class FacebookProfile
{
    public string m_user_id;
    public string m_name;
    /// <summary>
    /// Texture2D is not serializable, so the picture is left out when a profile is serialized and
    /// is null after deserialization.
    /// </summary>
    [System.NonSerialized] public Texture2D m_pic;

    public FacebookProfile(string _id, string _name)
    {
        m_user_id = _id;
        m_name = _name;
    }
}

public class FacebookManager
{
    /// <summary>
    /// Lets code report a plain error string through the same IResult path as SDK results. Error
    /// falls back to the stored string only when no inner result is wrapped. Cancelled, RawResult
    /// and ResultDictionary read the inner result directly, so callers given an error-only instance
    /// should read Error first.
    /// </summary>
    public class FacebookResult : IResult
    {
        public string error;
        public IResult result;

        public FacebookResult(IResult result, string error)
        {
            this.error = error;
            this.result = result;
        }

        public bool Cancelled
        {
            get
            {
                return result.Cancelled;
            }
        }

        public string Error
        {
            get
            {
                return result == null ? error : result.Error;
            }
        }

        public string RawResult
        {
            get
            {
                return result.RawResult;
            }
        }

        public IDictionary<string, object> ResultDictionary
        {
            get
            {
                return result.ResultDictionary;
            }
        }
    }

    /// <summary>
    /// The parameter defaults to null, which Initialize's success path and Login's
    /// already-logged-in path rely on.
    /// </summary>
    public delegate void FacebookEvent(IResult _result = null);
    
    public const int PROFILE_PIC_DIMENSIONS = 128;
	/// <summary>
	/// Portraits by user id; created lazily by GetPortrait or GetCachedPortrait.
	/// </summary>
	private static Dictionary<string, Texture2D> m_picture_cache;
    /// <summary>
    /// The one callback waiting on an SDK call. Each request overwrites it and clears it when its
    /// response arrives, so only the latest pending request hears from FacebookSDKError.
    /// </summary>
    private static FacebookEvent OnError;
        
    /// <summary>
    /// True while FB.Init is in flight; reset by the init callback or by FacebookSDKError.
    /// </summary>
    public static bool isInitiating { get; private set; }
    /// <summary>
    /// True while a login is in flight; reset by the login callback or by FacebookSDKError.
    /// </summary>
    public static bool isConnecting { get; private set; }
    /// <summary>
    /// Every Graph request here is gated on this, so a stored token before initialization does not
    /// count.
    /// </summary>
    public static bool isConnected { get { return FB.IsInitialized && FB.IsLoggedIn; } }

    /// <summary>
    /// Null when there is no access token; GetPortrait and GetPictureURL treat this id as the
    /// current user.
    /// </summary>
    public static string m_user_id { get { return AccessToken.CurrentAccessToken == null ? null : AccessToken.CurrentAccessToken.UserId; } }
    public static string m_access_token { get { return AccessToken.CurrentAccessToken == null ? null : AccessToken.CurrentAccessToken.TokenString; } }
    /// <summary>
    /// DateTime.MinValue when there is no token.
    /// </summary>
    public static System.DateTime m_expires { get { return AccessToken.CurrentAccessToken == null ? System.DateTime.MinValue : AccessToken.CurrentAccessToken.ExpirationTime; } }
    public static FacebookProfile m_profile { get; private set; }
    public static Texture2D m_profile_portrait { get; private set; }
    /// <summary>
    /// Keyed by friend id; replaced as a whole by each successful GetProfile.
    /// </summary>
    public static Dictionary<string, FacebookProfile> m_friends { get; private set; }

    //--------------------------------------------------
    // MANAGEMENT:
    //--------------------------------------------------
    public static void Connect(FacebookEvent _callback = null)
    {
        // Runs only the steps still needed: initialize if required, log in if not logged in, then
        // always load the profile. The callback gets the profile response on success, the login
        // result if login did not end logged in, or the init result if init reported an error.
        try
        {
            if (!FB.IsInitialized)
            {
                // Initialize calls back with null on success, or with a FacebookResult from
                // FacebookSDKError on failure, which is why null counts as success here. If an
                // initialization is already under way, Initialize returns without keeping this
                // delegate, so this chain does not run for this call.
                Initialize(delegate(IResult initialize)
                           {
                               if (initialize == null || initialize.Error == null)
                               {
                                   if (!isConnected)
                                   {
                                       Login(delegate(IResult login)
                                             {
                                                 // Success is judged by FB.IsLoggedIn rather than by
                                                 // the result, so an error or cancel passes the login
                                                 // result on and skips the profile request.
                                                 if (FB.IsLoggedIn)
                                                 {
                                                     GetProfile(delegate(IResult profile)
                                                                {
                                                                    if (_callback != null)
                                                                    {
                                                                        _callback(profile);
                                                                    }
                                                                });
                                                 }
                                                 else if (_callback != null) 
                                                 {
                                                     _callback(login);
                                                 }
                                             });
                                   }
                                   else
                                   {
                                       // Already initialized and logged in, for example with a
                                       // restored session, so it goes straight to the profile.
                                       GetProfile(delegate(IResult profile)
                                                  {
                                                      if (_callback != null)
                                                      {
                                                          _callback(profile);
                                                      }
                                                  });
                                   }
                               }
                               else
                               {
                                   DebugManager.Log("FACEBOOK NOT INITIALIZED");

                                   if (_callback != null) 
                                   {
                                       _callback(initialize);
                                   }
                               }    
                           });
            }
            else if (!isConnected)
            {
                Login(delegate(IResult login)
                      {
                          if (FB.IsLoggedIn)
                          {
                              GetProfile(delegate(IResult profile)
                                         {
                                             if (_callback != null)
                                             {
                                                 _callback(profile);
                                             }
                                         });
                          }
                          else if (_callback != null) 
                          {
                              _callback(login);
                          }
                      });
            }
            else
            {
                GetProfile(delegate(IResult profile)
                           {
                               if (_callback != null)
                               {
                                   _callback(profile);
                               }
                           });
            }
        }
        catch (System.Exception _error)
        {
            
            // Only exceptions thrown while Connect is still running land here. The message and
            // stack trace are joined into one error string.
            if (_callback != null) 
            {
                _callback(new FacebookResult(null, _error.Message + _error.StackTrace));
            }
        }

    }

    /// <summary>
    /// Entry point for SDK errors reported outside the normal callbacks. The waiting callback gets
    /// the error once, and the slot is cleared so a later error does not reach it again.
    /// </summary>
    public static void FacebookSDKError(string _error)
	{
        // The failed init or login is over, so the next Initialize or Login starts again.
        isInitiating = false;
        isConnecting = false;
        if (OnError != null)
        {
            OnError(new FacebookResult(null, _error));
            OnError = null;
        }
    }
    
	public static void Initialize(FacebookEvent _callback = null)
	{
        // When already initialized or initializing, nothing happens and _callback is never
        // invoked.
        if (!FB.IsInitialized && !isInitiating)
		{
			DebugManager.Log("INITIALIZING FACEBOOK SDK");
			isInitiating = true;
            // Parked before FB.Init so a failure routed through FacebookSDKError reaches the same
            // callback; the init callback clears it before reporting success with null.
            OnError = _callback;

            FB.Init(delegate() 
			        {
                        OnError = null;
                        isInitiating = false;

                        DebugManager.Log("FACEBOOK INITIALIZED");

			            if (_callback != null) 
			            {
			                _callback(null);
			            }
			        });
		}
	}

    private static void Login(FacebookEvent _callback = null)
    {
        // When already logged in, it reports at once with a null result. While another login is in
        // flight, the call is dropped without invoking _callback.
        if (!FB.IsLoggedIn)
        {
            if (!isConnecting)
            {
                DebugManager.Log("LOGGING IN TO FACEBOOK");
                isConnecting = true;
                OnError = _callback;

                List<string> permissions     = new List<string>();
                permissions.Add("email");
                // user_friends backs the friends field that GetProfile requests.
                permissions.Add("user_friends");

                FB.LogInWithReadPermissions(permissions,
                    delegate(ILoginResult result)
                    {
                        OnError = null;
                        isConnecting = false;

                        // The result goes to the callback in every branch; the branches only
                        // choose the log line.
                        if (result != null && result.Error != null)
                        {
                            DebugManager.Error("Login", "FACEBOOK ERROR: " + result.Error);
                        }
                        else if (!FB.IsLoggedIn)
                        {
                            DebugManager.Error("Login", "FACEBOOK LOGIN CANCELLED: " + result.RawResult);
                        }
                        else //SUCCESSFUL LOGIN
                        {
                            DebugManager.Log("FACEBOOK LOGIN SUCCESS: ");
                        }

                        if (_callback != null)
                        {
                            _callback(result);
                        }
                    });
            }
        }
        else
        {
            DebugManager.Log("FACEBOOK SESSION CONTINUED");

            if (_callback != null) 
            {
                _callback();
            }
        }
    }

    public static void Logout()
    {
        // Only ends the SDK session; m_profile, m_friends and cached portraits stay as they are.
        if (FB.IsInitialized && FB.IsLoggedIn)
        {
            FB.LogOut();
        }
    }

    //--------------------------------------------------
    // REQUESTS:
    //--------------------------------------------------
    public static Texture2D GetPortrait(string _id = null, FacebookEvent _callback = null)
    {        
        // Returns at once whatever is cached (memory, else StateManager's saved copy), or null. If
        // the id was not yet in memory and the user is connected, it also starts a Graph request
        // whose texture later replaces the cached one, is saved and arrives in the callback. The
        // callback is called only in that case. A null id means the current user; with no access
        // token either, the dictionary lookup throws ArgumentNullException.
        if (_id == null)
        {
            _id = m_user_id;
        }

		if (m_picture_cache == null)
		{
			m_picture_cache = new Dictionary<string, Texture2D>();
		}

		if (!m_picture_cache.ContainsKey(_id))
		{ 
            Texture2D pic = StateManager.LoadTexture(_id);
            if (pic != null)
            {
                m_picture_cache[_id] = pic;
            }

			// The request still goes out when a disk copy was found, so a saved picture gets
			// refreshed. Once the id is in memory, later calls make no request.
			if (isConnected)
			{
                OnError = _callback;
                // Both dimensions are 128, so the path is e.g.
                // "/me/picture?g&width=128&height=128" for the current user.
                FB.API(GetPictureURL(_id, PROFILE_PIC_DIMENSIONS, PROFILE_PIC_DIMENSIONS),
                       HttpMethod.GET,
                       delegate(IGraphResult response)
                       {
                           OnError = null;
                           if (response.Error == null)
                           {
                               m_picture_cache[_id] = response.Texture;
                               StateManager.SaveTexture(_id, response.Texture);

                               // Keeps m_profile_portrait in step with the cache for the current
                               // user.
                               if (_id == m_user_id)
                               {
                                   m_profile_portrait = response.Texture;
                               }
                           }

                           if (_callback != null)
                           {
                               _callback(response);
                           }
                       });
			}
		}

		if (m_picture_cache.ContainsKey(_id))
		{
		    if (_id == m_user_id)
		    {
		        m_profile_portrait = m_picture_cache[_id];
		    }

			return m_picture_cache[_id];
		}

        return null;
	}

	public static Texture2D GetCachedPortrait(string _id = null)
	{        
		// Same lookup as GetPortrait without any network request: memory first, then
		// StateManager.LoadTexture, else null.
		if (_id == null)
		{
			_id = m_user_id;
		}

		if (m_picture_cache == null)
		{
			m_picture_cache = new Dictionary<string, Texture2D>();
		}

		if (!m_picture_cache.ContainsKey(_id))
		{ 
			Texture2D pic = StateManager.LoadTexture(_id);
			if (pic != null)
			{
				m_picture_cache[_id] = pic;
			}
		}

		if (m_picture_cache.ContainsKey(_id))
		{
		    if (_id == m_user_id)
		    {
		        m_profile_portrait = m_picture_cache[_id];
		    }

			return m_picture_cache[_id];
		}

		return null;
	}

    private static void GetProfile(FacebookEvent _callback = null)
    {
        DebugManager.Log("LOADING FACEBOOK PROFILE");

        // When not connected, nothing is requested and the callback is never called.
        if (isConnected)
        {
            OnError = _callback;
            // One Graph call returns the user's id and name plus each friend's id and name, so the
            // same raw JSON is parsed twice below. On error, the previous m_profile and m_friends
            // are kept.
            FB.API("/me?fields=id,name,friends.fields(id,name)", 
                   HttpMethod.GET, 
                   delegate(IGraphResult response)
                    {
                        OnError = null;
                        if (response.Error == null)
                        {
                            m_profile    = DeserializeJSONProfile(response.RawResult);
                            m_friends    = DeserializeJSONFriends(response.RawResult);
                        }

                        if (_callback != null) 
                        {
                            _callback(response);
                        }
                    });
        }
    }
    
	public static void InviteFriends(FacebookEvent _callback = null)
	{
	    // Sends an app request with a fixed message and no preset recipients, filters or data, and
	    // only when connected; otherwise the callback is not called. It does not use OnError.
	    DebugManager.Log("SENDING FACEBOOK INVITES");
			
		if (isConnected)
		{
			FB.AppRequest(
			    "Come play Word Candy!",
			    null,
			    null,
			    null,
			    null,
			    string.Empty,
			    string.Empty,
				delegate(IAppRequestResult response) 
			    {
					if (_callback != null) 
			        {
						_callback(response);
					}
			    }
			);
		}
	}

    public static void Share(FacebookEvent _callback = null)
    {
    }
    
    //--------------------------------------------------
    // ANALYTICS:
    //--------------------------------------------------
    private static void Analytics_LevelPlayed(int _level, int _attempts, double? _score)
    {
        // Logs the level as the event's value along with the attempt count, adding SCORE only when
        // a score is given. Any exception from the SDK is discarded so analytics cannot interrupt
        // the caller, as in the other analytics methods.
        try
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("ATTEMPTS", _attempts);
            if (_score.HasValue)
            {
                parameters.Add("SCORE", _score.Value);
            }
            FB.LogAppEvent("fb_mobile_level_achieved", _level, parameters);
        }
        catch (System.Exception _error)
        {
            
        }
    }

    private static void Analytics_AdvertisementPlayed(string _source, int _lifetime)
    {
        // Records an ad view with its source and running total and no value to sum.
        try
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("SOURCE", _source);
            parameters.Add("LIFETIME_TOTAL", _lifetime);
            FB.LogAppEvent("fb_mobile_content_view", null, parameters);
        }
        catch (System.Exception _error)
        {
            
        }
    }
    private static void Analytics_Log(string _log)
    {
        try
        {
            // Free-text message logged under the event name "LOG".
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("MESSAGE", _log);
            FB.LogAppEvent("LOG", null, parameters);    
        }
        catch (System.Exception _error)
        {
            
        }
    }

    private static void Analytics_Error(string _source, string _error)
    {
        // The event name carries the source: source "Login" logs "ERROR-Login".
        try
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("MESSAGE", _error);
            FB.LogAppEvent("ERROR-" + _source, null, parameters);    
        }
        catch (System.Exception _exception)
        {
            
        }
    }
    
    private static void Analytics_Error(string _source, System.Exception _error)
    {
        // Same event as the string overload, plus the exception's stack trace as a second
        // parameter.
        try
        {    
            Dictionary<string, object> parameters = new Dictionary<string, object>();
            parameters.Add("MESSAGE", _error.Message);
            parameters.Add("STACKTRACE", _error.StackTrace);
            FB.LogAppEvent("ERROR-" + _source, null, parameters);
        }
        catch (System.Exception _exception)
        {
            
        }
    }

    //--------------------------------------------------
    // HELPERS:
    //--------------------------------------------------
    private static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null)
    {
        // Builds a Graph path, with the current user's id or null mapped to "me". Each given
        // option appends to the query, which goes after "?g" only when non-empty:
        // GetPictureURL("42", 128, 128) gives "/42/picture?g&width=128&height=128", and no options
        // give "/42/picture".
        string url = string.Format("/{0}/picture", facebookID == null || facebookID == m_user_id ? "me" : facebookID);
        string query = width != null ? ("&width=" + width) : "";
        query += height != null ? ("&height=" + height) : "";
        query += type != null ? ("&type=" + type) : "";
        if (query != "")
        {
            url += ("?g" + query);
        }
        return url;
    }

    /// <summary>
    /// Reads the top-level id and name and returns null when either is missing. Both values are
    /// cast to string, so a non-string value throws InvalidCastException.
    /// </summary>
    public static FacebookProfile DeserializeJSONProfile(string response)
    {
        FacebookProfile profile = null;
        var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        
        object name, id;
        if(responseObject.TryGetValue ("name", out name) && responseObject.TryGetValue ("id", out id))
        {
            profile = new FacebookProfile((string)id, (string)name);
        }
        
        return profile;
    }

    /// <summary>
    /// Expects friends as {"data":[{"id":...,"name":...},...]} and keys each profile by id. Returns
    /// null when there is no friends field, and an empty dictionary when data is empty. A repeated
    /// id makes Dictionary.Add throw.
    /// </summary>
    public static Dictionary<string, FacebookProfile> DeserializeJSONFriends(string _json)
    {
        Dictionary<string, FacebookProfile> ret_friends = null;
        var responseObject = Json.Deserialize(_json) as Dictionary<string, object>;
        
        object friends;
        if (responseObject.TryGetValue ("friends", out friends))
        {
            ret_friends = new Dictionary<string, FacebookProfile>();
            var list        = (List<object>) ((Dictionary<string, object>)friends)["data"];
            
            foreach (Dictionary<string, object> facebook in list)
            {
                ret_friends.Add((string)facebook["id"], new FacebookProfile((string)facebook["id"], (string)facebook["name"]));
            }
           
            DebugManager.Log("FACEBOOK FRIENDS LOADED: " + ret_friends.Count);
        }
        else
        {
            DebugManager.Log("NO FACEBOOK FRIEND DATA");
        }

        return ret_friends;
    }

    public static List<object> DeserializeScores(string response)
    {
        // Returns the top-level data array as a list, or an empty list when the field is missing.
        var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
        
        object scores;
        List<object> result = new List<object>();
        if(responseObject.TryGetValue("data", out scores))
        {
            result = (List<object>)scores;            
        }
        
        return result;
    }
}
