/*
 * In debug builds, copies scores from a bundled JSON export into Firebase; other builds just load
 * scene 0. Awake parses the TextAsset, then chains Facebook login, Firebase login with the
 * Facebook credentials, and the save loop. Each step starts from the previous step's callback.
 * Each score is saved with its own callback, which counts completions for a progress log.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Scene_SaveParseScoresToFirebase : MonoBehaviour
{
    [SerializeField]
    public TextAsset m_parse_database;

    [SerializeField]
    public GameObject m_ngui_background_prefab;

    private delegate void FacebookLoginCallback();

    #region PARSE DATABASE

    /// <summary>
    /// The serializable layout matches a JSON object with a top-level "results" array. Its items
    /// have player, level and score fields, which JsonUtility maps by field name.
    /// </summary>
    [System.Serializable]
    public class ParseDatabase
    {
        // PLAYER SCORE
        [System.Serializable]
        public struct PlayerScore
        {
            public string player;
            public int level;
            public double score;
        }

        // MEMBER FIELDS

        public PlayerScore[] results;

        // MEMBER METHODS

        public static ParseDatabase CreateFromJSON(string jsonString)
        {
            return JsonUtility.FromJson<ParseDatabase>(jsonString);
        }
    }

    #endregion

    // Use this for initialization
    void Awake()
    {
        // If not debug build, load first scene
        if (!Debug.isDebugBuild)
            UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(0);
        else
        {
            // Add NGUI Background
            NGUIManager.AddWidgetToBackground("NGUI_Background", m_ngui_background_prefab);

            // Load parse scores from JSON
            ParseDatabase database = loadParseScores();

            // Firebase login, then save scores from parse
            facebookLogin(new FacebookLoginCallback(() => {
                // saveParseScoresToFirebase is called only from this Firebase callback, so no
                // score is written before both logins report back.
                firebaseLogin(new FirebaseManager.facebookLoginEvent(() => {
                    saveParseScoresToFirebase(database);
                }));
            }));
        }
    }
	
	// Update is called once per frame
	void Update ()
    {}

    // LOGIN

    void facebookLogin(FacebookLoginCallback callback = null)
    {
        try
        {
            // Success needs no error and a set user id. A null result also counts as success if a
            // user id is already set.
            FacebookManager.Connect(new FacebookManager.FacebookEvent((Facebook.Unity.IResult result) => {

                // IF RESULT IS SUCCESSFUL, INVOKE CALLBACK

                if ((result == null || result.Error == null) && FacebookManager.m_user_id != null)
                {
                    // The callback is wrapped in a ThreadStart and handed to
                    // ThreadManager.InvokeCallback instead of being run inside the Facebook result
                    // handler.
                    if (callback != null)
                        ThreadManager.InvokeCallback(new System.Threading.ThreadStart(() => { callback(); }));
                }

                // OTHERWISE, DISPLAY ERROR

                else
                    DebugManager.Log("FACEBOOK LOGIN FAILED: " + (result == null ? null : result.Error ?? result.RawResult));

            }));
        }
        catch (System.Exception e)
        {
            // An exception while starting the connect is logged, and the chain stops here.
            DebugManager.Error("Scene_SaveParseScoresToFirebase.facebookLogin", e);
        }
    }

    /// <summary>
    /// If Facebook is not connected, nothing happens: the callback is never invoked and no scores
    /// are saved.
    /// </summary>
    void firebaseLogin(FirebaseManager.facebookLoginEvent callback = null)
    {
        try
        {
            // If already logged in                
            if (FacebookManager.isConnected)
                FirebaseManager.facebookLogin(FacebookManager.m_user_id, FacebookManager.m_access_token, callback);
        }
        catch (System.Exception e)
        {
            DebugManager.Error("Scene_SaveParseScoresToFirebase.firebaseLogin", e);
        }
    }

    // SCORES

    ParseDatabase loadParseScores()
    {
        // Load Parse data from JSON
        return ParseDatabase.CreateFromJSON(m_parse_database.text);
    }

    void saveParseScoresToFirebase(ParseDatabase database)
    {
        int scoreCountSaved = 0;
        // The total is read once, and every save callback increments the shared counter. The log
        // therefore reads, for example, "PARSE SCORES SAVED: 3 / 120" as saves complete in any
        // order.
        int scoreCountTotal = database.results.Length;

        DebugManager.Log("PARSE SCORES LOADED: " + scoreCountTotal);

        // Save data to Firebase
        foreach(ParseDatabase.PlayerScore playerScore in database.results)
        {
            try
            {
                FirebaseManager.saveScore(playerScore.player, playerScore.level, playerScore.score, false, new FirebaseManager.saveScoreEvent(() => {

                    scoreCountSaved++;
                    DebugManager.Log("PARSE SCORES SAVED: " + scoreCountSaved + " / " + scoreCountTotal);

                }));
            }
            catch (System.Exception e)
            {
                // A call to saveScore that throws is logged, and the loop goes on to the next
                // score.
                DebugManager.Error("Scene_SaveParseScoresToFirebase.saveParseScoresToFirebase", e);
            }
        }
    }
}
