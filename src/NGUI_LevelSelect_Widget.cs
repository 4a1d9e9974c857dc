/*
 * Fills one level card on the level-select screen. SetLevelData writes the level, score and goal
 * text. Through SetLevelID it also registers the card's buttons with NGUIManager under names
 * ending in the level id. UpdateLeaderboard rebuilds a horizontal row from the saved rankings:
 * ranked entries, then an invite entry, then blank fillers up to three, and it picks an entry to
 * center on. Left and right presses move m_leaderboard_index through that list. Every Update
 * re-centers the grid and enables only the arrows that can still move.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class NGUI_LevelSelect_Widget : MonoBehaviour
{
    // EDITOR PROPERTIES

    [SerializeField]
    public NGUI_Leaderboard_Widget m_prefab_leaderboard_widget;

    [SerializeField]
    public GameObject m_prefab_facebook_widget;

    [SerializeField]
    public GameObject m_prefab_blank_widget;

    [SerializeField]
    public UIGrid m_leaderboard_grid;

    [SerializeField]
    public UIScrollView m_leaderboard_scrollview;

    // Actual number of leaderboard items
    private int m_leaderboard_count = 0;

    // LEADERBOARDS
    private List<GameObject> c_leaderboard_widgets;

    // VARIABLES

    // The leaderboard center
    private Transform m_leaderboard_center;

    [SerializeField]
    public UILabel m_level_label;

    [SerializeField]
    public UILabel m_mode_label;

    [SerializeField]
    public UILabel m_goal_label;

    [SerializeField]
    public UILabel m_score_label;

    [SerializeField]
    public UILabel m_leaderboard_label;

    [SerializeField]
    public UILabel m_facebook_label;

    [SerializeField]
    public UIButton m_play;
    [SerializeField]
    public UIButton m_left;
    [SerializeField]
    public UIButton m_right;
    [SerializeField]
    public UIButton m_up;
    [SerializeField]
    public UIButton m_down;
    [SerializeField]
    public UIButton m_facebook_button;

    /// <summary>
    /// Stays 0 until SetLevelID runs; while it is 0, UpdateLeaderboard builds no entries.
    /// </summary>
    public int m_level_id = 0;
    /// <summary>
    /// Null means the level has no score, and the attempt count is shown instead. A negative value
    /// is a time in seconds, stored negated.
    /// </summary>
    public double? m_score = 0d;
    public int m_attempts = 0;

    /// <summary>
    /// Index in c_leaderboard_widgets of the centered entry. It starts at 1, matching the second
    /// entry that UpdateLeaderboard picks as center.
    /// </summary>
    private int m_leaderboard_index = 1;

    // MEMBER METHODS

    void Awake()
    {
        // Start with both left and right disabled
        m_left.isEnabled = false;
        m_right.isEnabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Allow appropriate movement every update
        RecenterLeaderboard();
    }

    // Sets Level data and leaderboards
    public void SetLevelData(Score _data)
    {
        // Get level from data
        if (_data != null)
        {
            LevelType level = LevelManager.GetLevel(_data.m_level);
            SetLevelID(level);

            m_score = _data.m_score;
            m_attempts = _data.m_attempts;
            if(m_score != null) {
                // Zero and positive values are scores; 1500 shows "HIGH SCORE: 1500". For -125,
                // minutes are (int)(125/60) = 2 and seconds are 125 % 60 = 5, padded by "D2", so
                // it shows "BEST TIME: 2:05".
                if (m_score >= 0)
                    m_score_label.text = "HIGH SCORE: " + m_score;
                else
                    m_score_label.text = "BEST TIME: " + (int) (-m_score/60) + ":" + ((int) -m_score % 60).ToString("D2");
            }
            else {
                // Only levels with a null score show the attempt count.
                m_score_label.text = "#ATTEMPTS: " + m_attempts;
            }
          
            // SET MODE LABEL
            switch (level.m_mode)
            {
                // A mode not listed here leaves the label's existing text.
                case ModeType.DROP: m_mode_label.text = "Drop"; break;
                case ModeType.TIMED: m_mode_label.text = "Timed Drop"; break;
                case ModeType.PUZZLE: m_mode_label.text = "Puzzle"; break;
                case ModeType.CLASSIC: m_mode_label.text = "Classic"; break;
                case ModeType.WALL: m_mode_label.text = "Wall"; break;
            }

            // SET GOAL LABEL
            if (level.m_mode == ModeType.PUZZLE)
                m_goal_label.text = "COLLECT ALL CANDY";

            // OTHERWISE, SET FROM GOALS
            else if (level.m_goals != null)
            {
                m_goal_label.text = string.Empty;
                // One line per goal, so the label can fit every goal text built below.
                m_goal_label.maxLineCount = level.m_goals.Length;

                // m_targets is indexed in step with m_goals and must be at least as long. Goals
                // [COLLECT, WORDS] with targets [30, 5] give "COLLECT 30 CANDY\nFIND 5 WORDS".
                for (int goal = 0; goal < level.m_goals.Length; ++ goal)
                {
                    // ADD NEW LINE AFTER FIRST LINE
                    if (goal > 0)
                        m_goal_label.text += "\n";

                    switch (level.m_goals[goal])
                    {
                        case GoalType.COLLECT:
                            m_goal_label.text += "COLLECT " + level.m_targets[goal] + " CANDY";
                            break;

                        case GoalType.SPECIAL:
                            m_goal_label.text += "COLLECT " + level.m_targets[goal] + " SPECIAL CANDY";
                            break;

                        case GoalType.WORDS:
                            m_goal_label.text += "FIND " + level.m_targets[goal] + " WORDS";
                            break;

                        case GoalType.SCORE:
                            m_goal_label.text += "SCORE " + level.m_targets[goal] + " POINTS";
                            break;

                        case GoalType.LENGTH:
                            // LENGTH also reads m_criteria at the same index. Target 3 with
                            // criteria 6 gives "FIND 3 WORDS OF LENGTH 6+".
                            m_goal_label.text += "FIND " + level.m_targets[goal] + " WORDS OF LENGTH " + level.m_criteria[goal] + "+";
                            break;
                    }
                }
            }
            
        }
    }

    // Called to set up a level based only on ID. Useful for testing.
    public void SetLevelID(LevelType _level)
    {
        // LEVEL LABEL
        m_level_id = _level.m_id;
        m_level_label.text = "LEVEL " + m_level_id;

        // LINK PLAY BUTTON

        NGUIManager.RegisterForEvents("NGUI_LevelSelect_Play_Button_" + m_level_id, m_play.gameObject);
        // The play button's GameObject is renamed to the bare id, for example "7".
        m_play.name = m_level_id.ToString();

        // LINK NAVIGATION BUTTONS
        m_up.isEnabled = false;
        // Both stay disabled until LevelSelect_Screen.AddLevel enables them as neighbouring cards
        // are added.
        m_down.isEnabled = false;

        // The id suffix gives each card its own keys in NGUIManager.c_events. These must exist
        // before AddLevel attaches its up and down handlers under the same names.
        NGUIManager.RegisterForEvents("NGUI_LevelSelect_Up_Button_" + m_level_id, m_up.gameObject);
        NGUIManager.RegisterForEvents("NGUI_LevelSelect_Down_Button_" + m_level_id, m_down.gameObject);
        NGUIManager.RegisterForEvents("NGUI_Leaderboard_Left_Button_" + m_level_id, m_left.gameObject);
        NGUIManager.RegisterForEvents("NGUI_Leaderboard_Right_Button_" + m_level_id, m_right.gameObject);

        // Left and right presses are handled on this card; up and down are handled by the parent
        // screen.
        NGUIManager.c_events["NGUI_Leaderboard_Left_Button_" + m_level_id].onPress += OnClick_Left;
        NGUIManager.c_events["NGUI_Leaderboard_Right_Button_" + m_level_id].onPress += OnClick_Right;

        // FACEBOOK CONNECT
        NGUIManager.RegisterForEvents("NGUI_LevelSelect_Facebook_Button_" + m_level_id, m_facebook_button.gameObject);
    }

    // Reset Leaderboards

    public void ResetLeaderboard()
    {
        m_leaderboard_count = 0;
        m_leaderboard_index = 1;

        // A new list is swapped in before the old entries are destroyed, so the field never holds
        // destroyed objects.
        List<GameObject> tmp = c_leaderboard_widgets;
        c_leaderboard_widgets = new List<GameObject>();

        if (tmp != null)
        {
            foreach (GameObject leaderboard in tmp)
            {
                // A destroyed Unity object compares equal to null, so entries already destroyed
                // elsewhere are skipped.
                if (leaderboard != null)
                    NGUITools.Destroy(leaderboard.gameObject);
            }
        }

        RepositionLeaderboard();
    }

    public void OnClick_Left(GameObject _go, bool _state)
    {
        // Both handlers act only on release, when _state is false.
        if (_state == false)
        {
            // The index can drop to 1 but never to 0, so the first entry is never centered by this
            // button. From 2 a press moves to 1; at 1 nothing happens.
            if (m_leaderboard_index - 1 > 0)
            {
                m_leaderboard_center = c_leaderboard_widgets[--m_leaderboard_index].transform;

                m_leaderboard_grid.GetComponent<UICenterOnChild>().CenterOn(m_leaderboard_center);
            }
        }
    }

    public void OnClick_Right(GameObject _go, bool _state)
    {
        if (_state == false)
        {
            // The index stops at Count - 2. With 5 entries, index 2 moves to 3, but at 3 the test
            // 4 < 4 fails, so the last entry is never centered by this button.
            if (m_leaderboard_index + 1 < c_leaderboard_widgets.Count - 1)
            {
                m_leaderboard_center = c_leaderboard_widgets[++m_leaderboard_index].transform;

                m_leaderboard_grid.GetComponent<UICenterOnChild>().CenterOn(m_leaderboard_center);
            }
        }
    }

    /// <summary>
    /// Runs every Update, so the grid is pulled back to m_leaderboard_center each frame and the
    /// arrows follow m_leaderboard_index.
    /// </summary>
    public void RecenterLeaderboard()
    {
        // Re-center to proper index
        if (m_leaderboard_center != null)
            m_leaderboard_grid.GetComponent<UICenterOnChild>().CenterOn(m_leaderboard_center);

        // Set button scroll capability based on index
        if (m_leaderboard_index > 1)
            m_left.isEnabled = true;
        else
            m_left.isEnabled = false;

        // This uses the same Count - 2 limit as OnClick_Right. The null check covers the time
        // before the first ResetLeaderboard creates the list.
        if (c_leaderboard_widgets != null && m_leaderboard_index < c_leaderboard_widgets.Count - 2)
            m_right.isEnabled = true;
        else
            m_right.isEnabled = false;
    }

    // Reposition leaderboard grid
    public void RepositionLeaderboard()
    {
        m_leaderboard_grid.Reposition();
    }

    // Delegate called when leaderboard data is updated. Populates leaderboard and detects if player's facebook id is included.
    public void UpdateLeaderboard()
    {
        // Update leaderboards
        if (m_level_id > 0)
        {
            // Old entries are cleared first, so repeated calls never stack rows.
            ResetLeaderboard();
            // Any exception while reading rankings or building entries is logged, and the grid is
            // still repositioned afterwards.
            try
            {
                Leaderboard leaderboard = SaveData.GetRankings();

                // LOAD LEADERBOARD FOR LEVEL

                if (leaderboard != null && leaderboard.c_levels.ContainsKey(m_level_id))
                {
                    // The SortedList returns entries in Score order. Each rank comes from its
                    // position, so the first ranked entry shows "#1".
                    SortedList<Score, string> level_leaderboard = leaderboard.c_levels[m_level_id];

                    foreach (KeyValuePair<Score, string> score in level_leaderboard)
                    {
                        // Add actual widget; cache player's score and id

                        m_leaderboard_count++;

                        GameObject leaderboard_widget = NGUITools.AddChild(m_leaderboard_grid.gameObject, m_prefab_leaderboard_widget.gameObject);
                        NGUI_Leaderboard_Widget widget = leaderboard_widget.GetComponent<NGUI_Leaderboard_Widget>();

                        c_leaderboard_widgets.Add(leaderboard_widget);

                        // The value is a Facebook id, which UpdatePortraits later matches when a
                        // portrait arrives.
                        widget.m_facebook_id = score.Value;
                        widget.m_rank.text = "#" + c_leaderboard_widgets.Count;

                        // Negative scores are times formatted as minutes and seconds; -75 shows
                        // "1:15". A null score prints as empty text.
                        if (score.Key.m_score != null && score.Key.m_score < 0)
                            widget.m_score.text = ((int) (-score.Key.m_score / 60)) + ":" + ((int) (-score.Key.m_score % 60)).ToString("D2");
                        else
                            widget.m_score.text = "" + score.Key.m_score;

                        // Only a cached portrait is used here. A fresh download happens through
                        // LoadPicture when UpdatePortraits matches this id.
                        widget.LoadCachedPicture();

                        // Set first widget as center
                        if (c_leaderboard_widgets.Count == 2)
                            m_leaderboard_center = leaderboard_widget.transform;
                    }

                    // If at least one player, add Facebook widget
                    if (m_leaderboard_count > 0)
                    {
                        // The invite entry follows the ranked ones. With one ranked player it is
                        // the second entry, so it becomes the center.
                        GameObject leaderboard_widget = NGUITools.AddChild(m_leaderboard_grid.gameObject, m_prefab_facebook_widget);

                        // Register for click events
                        NGUIManager.RegisterForEvents("NGUI_LevelSelect_Facebook_Plus_Button_" + m_level_id, leaderboard_widget);
                        
                        c_leaderboard_widgets.Add(leaderboard_widget);

                        // Set second widget as center
                        if (c_leaderboard_widgets.Count == 2)
                            m_leaderboard_center = leaderboard_widget.transform;
                    }

                    // Add blank widgets to fill row
                    for (int index = c_leaderboard_widgets.Count; index < 3; index++)
                    {
                        // Fillers bring the row to at least three entries. One player plus the
                        // invite entry makes two, so one blank is added at index 2. With no
                        // players, three blanks are added and the one at index 1 becomes the
                        // center.
                        GameObject leaderboard_widget = NGUITools.AddChild(m_leaderboard_grid.gameObject, m_prefab_blank_widget);

                        c_leaderboard_widgets.Add(leaderboard_widget);

                        // Set first widget as center
                        if (index == 1)
                            m_leaderboard_center = leaderboard_widget.transform;
                    }
                }
            }
            catch (System.Exception e)
            {
                DebugManager.Error("UpdateLeaderboard", e);
            }

            RepositionLeaderboard();
        }

        // CHOOSE TEXT

        if (SaveData.isDefault)
        {
            // While SaveData.isDefault is true, the connect prompt and button show whatever
            // entries were built.
            m_facebook_label.text = "CONNECT TO FACEBOOK FOR LEADERBOARDS";
            NGUITools.SetActive(m_facebook_button.gameObject, true);
        }
        else if (m_leaderboard_count == 0 || (m_leaderboard_count == 1 && c_leaderboard_widgets[0].GetComponent<NGUI_Leaderboard_Widget>().m_facebook_id == SaveData.m_user_id))
        {
            // The row is cleared when no one is ranked, or when the only ranked entry is the
            // user's own id. In that case c_leaderboard_widgets[0] is that single ranked entry.
            ResetLeaderboard();
            m_facebook_label.text = "INVITE MORE FRIENDS FOR LEADERBOARDS";
            NGUITools.SetActive(m_facebook_button.gameObject, true);
        }
        else
        {
            // The button is hidden, and m_facebook_label keeps whatever text it had before.
            NGUITools.SetActive(m_facebook_button.gameObject, false);
        }
    }

    // Called when picture for specific facebook id is updated
    public void UpdatePortraits(string _id)
    {
        foreach (GameObject leaderboard_widget in c_leaderboard_widgets)
        {
            NGUI_Leaderboard_Widget widget = leaderboard_widget.GetComponent<NGUI_Leaderboard_Widget>();

            // Entries without an NGUI_Leaderboard_Widget component are skipped; only matching ids
            // fetch a new picture.
            if (widget != null && widget.m_facebook_id == _id)
                widget.LoadPicture();
        }
    }

}
