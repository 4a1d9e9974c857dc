/*
 * Signs in to Firebase with a Facebook access token, then stores and reads per-level scores under
 * a "facebookUsers" node keyed by Facebook id. All state is static: initialize sets up auth and
 * the database URL once, and facebookLogin sets the connected flag only after sign-in succeeds.
 * saveScore, getUserScores and getFriendScores throw at once if that flag is still false, so login
 * must finish first. Each caller callback is handed to ThreadManager.InvokeCallback rather than
 * called from a ContinueWith continuation, which can run on a pool thread. It then runs later from
 * ThreadManager's Update.
 */
#region USING STATEMENTS

using UnityEngine;
using System.Collections;
using Firebase;
using Firebase.Unity.Editor;
using Firebase.Auth;
using Firebase.Database;
using System.Collections.Generic;

#endregion // USING STATEMENTS

public class FirebaseManager
{
	#region "FIELDS"
	
	public delegate void facebookLoginEvent();
	public delegate void saveScoreEvent();
	/// <summary>
	/// Receives the user's scores keyed by level number.
	/// </summary>
	public delegate void getUserScoresEvent( Dictionary<int, double> scores );
	/// <summary>
	/// Receives scores keyed by Facebook friend id, then by level number.
	/// </summary>
	public delegate void getFriendScoresEvent( Dictionary<string, Dictionary<int, double>> scores );
	
	private static readonly FirebaseManager m_instance = new FirebaseManager();
	public static FirebaseManager Instance { get { return m_instance; } }
	private FirebaseManager() { }
	void Awake() { }
	
	/// <summary>
	/// Set once by initialize and never cleared in this class.
	/// </summary>
	private static bool m_initialized = false;
	/// <summary>
	/// Becomes true only inside the successful sign-in continuation of facebookLogin.
	/// </summary>
	private static bool m_connected   = false;
	
	private static FirebaseAuth auth;
	private static FirebaseUser user;
	
	#endregion // FIELDS
	
	#region "CALLBACKS"

	/// <summary>
	/// Lazy one-time setup that returns true on every call once it has run, so callers' checks
	/// always pass.
	/// </summary>
	private static bool initialize()
	{
		if( ! m_initialized ) {
			
			auth = FirebaseAuth.DefaultInstance;
			FirebaseEditorExtensions.SetEditorDatabaseUrl( FirebaseApp.DefaultInstance,
				"https://example-project.firebaseio.example/" );
			m_initialized = true;
		}
		
		return m_initialized;
	}
	
	/// <summary>
	/// The Facebook id is used only as the database key; sign-in itself uses just the access token.
	/// </summary>
	public static void facebookLogin( string facebookId, string accessToken, facebookLoginEvent callback = null )
	{
		if( initialize() ) {
			
			Credential credential = FacebookAuthProvider.GetCredential(accessToken);
			
			auth.SignInWithCredentialAsync(credential).ContinueWith( authTask => {			
				// Rethrowing leaves m_connected false and skips the callback, so a failed login is
				// seen only through the log.
				if( authTask.IsFaulted || authTask.IsCanceled ) {
					DebugManager.Error( "FirebaseManager.facebookLogin", authTask.Exception );
					throw authTask.Exception;
				}
				
				DebugManager.Log( "FIREBASE LOGIN SUCCESS", false );
				user = authTask.Result;
				
				// Records which Firebase user owns this Facebook id; the write is started but not
				// awaited before the callback is queued.
				FirebaseDatabase.DefaultInstance
					.GetReference("facebookUsers")
					.Child(facebookId) // <---------------------------- NOTE: overwrite firebase references
					.Child("firebaseId")
					.SetValueAsync( user.UserId );
				
				m_connected = true;
				if( callback != null ) ThreadManager.InvokeCallback (
					new System.Threading.ThreadStart( () => { callback(); } // <- NOTE: closure hack
				));
			});
		}
	}
	
	/// <summary>
	/// With overwrite true the score is written unconditionally; otherwise the stored value is read
	/// first and only a higher score replaces it.
	/// </summary>
	public static void saveScore( string facebookId, int level, double score, bool overwrite=false, saveScoreEvent callback=null )
	{
		if( m_connected ) {
			// The whole body is queued, so nothing is read or written until ThreadManager's next
			// Update runs it.
			ThreadManager.InvokeCallback (
				new System.Threading.ThreadStart( () => { // <- NOTE: closure hack
					
					DebugManager.Log( "SAVING FIREBASE SCORE: [" + level + "] " + score, false );
					if( overwrite ) {
						FirebaseDatabase.DefaultInstance
							.GetReference("facebookUsers")
							.Child(facebookId) // <------------------- NOTE: overwrite firebase references
							.Child("scores")
							.Child(level.ToString())
							.SetValueAsync(score);				
							
						// Queued right after the write is started, not when it completes.
						if( callback != null ) ThreadManager.InvokeCallback (
							new System.Threading.ThreadStart( () => { callback(); } // <- NOTE: closure hack
						));
					} else {
						FirebaseDatabase.DefaultInstance
							.GetReference("facebookUsers")
							.Child(facebookId)
							.Child("scores")
							.Child(level.ToString())
						.GetValueAsync().ContinueWith( dataTask => {
							DebugManager.Log( "FIREBASE SCORE DATA RETREIVED", false );
							
							if( dataTask.IsFaulted || dataTask.IsCanceled ) {
								DebugManager.Error( "FirebaseManager.saveScore", dataTask.Exception );
								return;
							}
				
							double old_score;
							// Keeps the stored value only if it exists, parses and is at least as
							// high: stored 120 and new 100 keeps 120; stored 80, missing, or
							// unparsable lets 100 be written.
							if( 
								dataTask.Result != null
								&& dataTask.Result.Value != null
								&& double.TryParse( dataTask.Result.Value.ToString(), out old_score )
								&& old_score >= score )
							{
								DebugManager.Log( "FIREBASE SCORE ALREADY SAVED", false );
								if( callback != null ) ThreadManager.InvokeCallback (
									new System.Threading.ThreadStart( () => { callback(); } // <- NOTE: closure hack
								));
								return;
							}
							
							FirebaseDatabase.DefaultInstance
								.GetReference("facebookUsers")
								.Child(facebookId) // <---------------- NOTE: overwriting firebase references
								.Child("scores")
								.Child(level.ToString())
								.SetValueAsync(score);
							
							if( callback != null ) ThreadManager.InvokeCallback (
								new System.Threading.ThreadStart( () => { callback(); } // <- NOTE: closure hack
							));
						});
					}
			}));
		} else {
			
			// Throws synchronously to the caller, before any callback is queued.
			DebugManager.Log( "FIREBASE NOT CONNECTED", false );
			throw new System.Exception("Firebase Error: not connected.");
		}
	}

	/// <summary>
	/// The callback gets null if the read failed, an empty dictionary if the user has no scores,
	/// and otherwise the parsed entries.
	/// </summary>
	public static void getUserScores( string facebookId, getUserScoresEvent callback=null )
	{
		if( m_connected ) {
			FirebaseDatabase.DefaultInstance
				.GetReference("facebookUsers")
				.Child(facebookId)
				.Child("scores")
			.GetValueAsync().ContinueWith( dataTask => {		
				Dictionary<int, double> scores = null;
				if( dataTask.IsFaulted || dataTask.IsCanceled ) {
					DebugManager.Error( "FirebaseManager.getUserScores", dataTask.Exception );
				} else {
					scores = new Dictionary<int, double>();
					if( dataTask.Result != null
						&& dataTask.Result.Value != null
						&& dataTask.Result.HasChildren )
					{
						// Children whose key is not an integer or whose value is not numeric are
						// skipped, e.g. key "3" with value 1500 gives scores[3] = 1500; two keys
						// parsing to the same number, such as "3" and "03", make Add throw inside
						// the continuation, so no callback is queued.
						foreach( DataSnapshot snapshot in dataTask.Result.Children ) {
							int level;
							double score;
							if( int.TryParse( snapshot.Key, out level )
								&& double.TryParse( snapshot.Value.ToString(), out score ) )
							{
								scores.Add(level, score);
							}
						}
					}
				}
				
				if( callback != null ) ThreadManager.InvokeCallback (
					new System.Threading.ThreadStart( () => { callback(scores); } // <- NOTE: closure hack
				));
			});
		} else {
			throw new System.Exception("Firebase Error: not connected.");
		}
	}
	
	/// <summary>
	/// Sends one read per friend id at once and hands back the combined dictionary after every read
	/// has finished.
	/// </summary>
	public static void getFriendScores( List<string> facebookFriendIds, getFriendScoresEvent callback )
	{
		if( m_connected ) {
			// Used only as a count of outstanding requests, one item per id, all queued before the
			// first request is sent and taken under its lock. The callback fires when the last one
			// finishes, or at once for no ids.
			Queue taskQueue = new Queue( facebookFriendIds );
			Dictionary<string, Dictionary<int, double>> scores =
				new Dictionary<string, Dictionary<int, double>>();
			if( facebookFriendIds.Count == 0 && callback != null ) ThreadManager.InvokeCallback (
				new System.Threading.ThreadStart( () => { callback(scores); } // <- NOTE: closure hack
			));
			
			foreach( string friend_id in facebookFriendIds ) {
				Dictionary<int, double> friend_scores = new Dictionary<int, double>(); // <- read by this friend's request alone
				// The entry is added before its request starts, so every id appears in the result
				// even when its read fails.
				scores.Add( friend_id, friend_scores );
				
				FirebaseDatabase.DefaultInstance
					.GetReference("facebookUsers")
					.Child(friend_id)
					.Child("scores")
				.GetValueAsync().ContinueWith( dataTask => {
					// A failed read is logged and still counts down below, so one failure leaves
					// that friend's scores empty without holding back the callback.
					if( dataTask.IsFaulted || dataTask.IsCanceled ) {
						DebugManager.Error( "FirebaseManager.loadLeaderboard", dataTask.Exception );
					} else if(
						dataTask.Result != null
						&& dataTask.Result.Value != null
						&& dataTask.Result.HasChildren )
					{
						foreach( DataSnapshot snapshot in dataTask.Result.Children ) {
							int level;
							double score;
							if( int.TryParse( snapshot.Key, out level )
								&& double.TryParse( snapshot.Value.ToString(), out score ) )
							{
								friend_scores.Add(level, score);
							}
						}
					}
					
					int left;
					// With three ids the queue starts at 3; each finished read removes one, and
					// only the read that leaves 0 queues the callback.
					lock( taskQueue ) { taskQueue.Dequeue(); left = taskQueue.Count; }
					if( left == 0 && callback != null ) {
						ThreadManager.InvokeCallback (
							new System.Threading.ThreadStart( () => { callback(scores); } // <- NOTE: closure hack
						));
					}
				});
			}
		} else {
			throw new System.Exception("Firebase Error: not connected.");
		}
	}
	
	#endregion // CALLBACKS
}
