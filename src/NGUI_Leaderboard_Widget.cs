using UnityEngine;

public class NGUI_Leaderboard_Widget : MonoBehaviour
{
    // EDITOR FIELDS

    [SerializeField]
    public string m_facebook_id;
    [SerializeField]
    public UISprite m_loading;
    [SerializeField]
    public UITexture m_picture;
    [SerializeField]
    public UILabel m_score;
    [SerializeField]
    public UILabel m_rank;

    // MEMBER METHODS

    // Use this for initialization
    void Start () {}

    // Update is called once per frame
    void Update () {}

    public void LoadPicture()
    {
        // Set default portrait
        Texture2D texture = FacebookManager.GetPortrait(m_facebook_id, new FacebookManager.FacebookEvent((Facebook.Unity.IResult result) =>
        {
            // IF RESULT IS RETURNED, SET PICTURE; UPDATE ALL WIDGETS 
            if (result != null && result.Error == null)
            {
                Facebook.Unity.IGraphResult graph = (Facebook.Unity.IGraphResult)result;

                m_picture.mainTexture = graph.Texture;

                // Upadate all widgets in all menu screens where this Facebook Id is found; account for "profile picture" request

                NGUI_LevelSelect_Screen[] level_screens = NGUIManager.GetForegroundCamera().GetComponentsInChildren<NGUI_LevelSelect_Screen>();

                foreach (NGUI_LevelSelect_Screen screen in level_screens)
                    screen.UpdatePortraits(m_facebook_id);

                NGUI_ModeSelect_Widget[] mode_screens = NGUIManager.GetForegroundCamera().GetComponentsInChildren<NGUI_ModeSelect_Widget>();

                foreach (NGUI_ModeSelect_Widget screen in mode_screens)
                    screen.UpdatePortraits(m_facebook_id);
            }
            else
                DebugManager.Error("LoadPicture", result == null ? "NO RESULT" : result.Error);
        }));

        // If not the default picture, set default portrait from cache
        if (texture != null)
            m_picture.mainTexture = texture;
    }

    // Attempt to load or download cached picture

    public void LoadCachedPicture()
    {
        // Set default portrait
        Texture2D texture = FacebookManager.GetCachedPortrait(m_facebook_id);

        // If picture is not default, set default portrait from cache
        if (texture != null)
            m_picture.mainTexture = texture;
    }
}
