using UnityEngine;
using System.Collections.Generic;

public class NGUI_LevelSelect_Screen : MonoBehaviour
{
    // EDITOR FIELDS

    [SerializeField]
    public NGUI_LevelSelect_Widget m_level_select_widget_prefab;

    [SerializeField]
    public UIButton m_back_button;

    // WIDGETS

    private UIGrid m_grid;

    private GameObject m_centered;

    // MEMBER FIELDS

    // STATUS

    // Level Select
    private List<NGUI_LevelSelect_Widget> c_levels = new List<NGUI_LevelSelect_Widget>();

    private int m_last_index = 0;
    private int m_center_index = 0;
    // Number of widgets to activate on either side of center
    private int m_active_count = 10;

    // MEMBER METHODS

    // GETTERS

    public int GetLevelCount()
    {
        return c_levels.Count;
    }

    public NGUI_LevelSelect_Widget GetLevel(int _index)
    {
        return c_levels[_index];
    }

    // Constructs level select widget for level and links buttons; activates up/down buttons for previous and new level if appropriate
    public NGUI_LevelSelect_Widget AddLevel(Score _data)
    {
        GameObject level = NGUITools.AddChild(m_grid.gameObject, m_level_select_widget_prefab.gameObject);
        NGUI_LevelSelect_Widget widget = level.GetComponent<NGUI_LevelSelect_Widget>();

        widget.SetLevelData(_data);

        // LINK NAVIGATION BUTTONS

        NGUIManager.c_events["NGUI_LevelSelect_Up_Button_" + _data.m_level].onPress += OnClick_Up;
        NGUIManager.c_events["NGUI_LevelSelect_Down_Button_" + _data.m_level].onPress += OnClick_Down;

        // LINK PREVIOUS WIDGET NAVIGATION BUTTONS AND ACTIVATE

        if (c_levels.Count > 0)
        {
            c_levels[c_levels.Count - 1].m_down.isEnabled = true;
            widget.m_up.isEnabled = true;
        }

        if (m_center_index + m_active_count <= c_levels.Count) {
            level.SetActive(false);
        }

        c_levels.Add(widget);

        return widget;
    }

    public void Reset()
    {
        List<NGUI_LevelSelect_Widget> tmp = c_levels;

        c_levels = new List<NGUI_LevelSelect_Widget>();

        foreach (NGUI_LevelSelect_Widget level in tmp)
        {
            // UNLINK BUTTON EVENTS

            NGUIManager.c_events.Remove("NGUI_LevelSelect_Play_Button_" + level.m_level_id);
            NGUIManager.c_events.Remove("NGUI_LevelSelect_Up_Button_" + level.m_level_id);
            NGUIManager.c_events.Remove("NGUI_LevelSelect_Down_Button_" + level.m_level_id);
            NGUIManager.c_events.Remove("NGUI_Leaderboard_Left_Button_" + level.m_level_id);
            NGUIManager.c_events.Remove("NGUI_Leaderboard_Right_Button_" + level.m_level_id);
            NGUIManager.c_events.Remove("NGUI_LevelSelect_Facebook_Button_" + level.m_level_id);
            NGUIManager.c_events.Remove("NGUI_LevelSelect_Facebook_Plus_Button_" + level.m_level_id);

            NGUITools.Destroy(level.gameObject);
        }

        Reposition();
    }

    // Reposition level grid
    public void Reposition()
    {
        m_grid.Reposition();
    }

    // Use awake to set up on click delegates before repositioning grid
    void Awake ()
    {
        NGUIManager.RegisterForEvents("NGUI_LevelSelect_Back_Button", m_back_button.gameObject);

        m_grid = gameObject.GetComponentInChildren<UIGrid>();

        // On center callback
        m_grid.GetComponent<UICenterOnChild>().onCenter += OnCenter;
    }

    void Update()
    {
        UIWidget widget = GetComponent<UIWidget>();
        widget.SetDimensions((int)(NGUIManager.GetWidth() + 0.5f), (int)(NGUIManager.GetHeight() + 0.5f));
    }

    // Request updates for all leaderboards
    public void UpdateLeaderboards()
    {
        foreach (NGUI_LevelSelect_Widget level in c_levels)
            level.UpdateLeaderboard();
    }
    
    // Button navigation

    public void OnClick_Up(GameObject _go, bool _state)
    {
        // Release
        if (!_state)
        {
            // Get current index
            int current_index = c_levels.IndexOf(_go.GetComponentInParent<NGUI_LevelSelect_Widget>());

            // If there is a previous item, center on it
            if (current_index > 0)
                m_grid.GetComponent<UICenterOnChild>().CenterOn(c_levels[current_index - 1].transform);
        }
    }

    public void OnClick_Down(GameObject _go, bool _state)
    {
        // Release
        if (!_state)
        {
            // Get current index
            int current_index = c_levels.IndexOf(_go.GetComponentInParent<NGUI_LevelSelect_Widget>());

            // If there is a next item, center on it
            if (current_index + 1 < c_levels.Count)
                m_grid.GetComponent<UICenterOnChild>().CenterOn(c_levels[current_index + 1].transform);
        }
    }

    // On center callback
    void OnCenter(GameObject _centered)
    {
        // Activate/show appropriate levels, deactivate/hide others
        // Performance improvement: only reset balance if new object is centered
        if (m_centered != _centered)
        {
            m_centered = _centered;
            m_last_index = m_center_index;
            m_center_index = c_levels.IndexOf(m_centered.GetComponent<NGUI_LevelSelect_Widget>());

            int start = Mathf.Min(m_last_index - m_active_count, m_center_index - m_active_count);
            int end = Mathf.Max(m_last_index + m_active_count, m_center_index + m_active_count);

            for (int i = start; i < end; ++i)
            {
                bool activate = i < m_center_index + m_active_count && i > m_center_index - m_active_count;
                ActivateLevelWidget(i, activate);
            }

            Reposition();
        }
    }

    // Activate/Show level widget if within active range of center index, deactivate/hide otherwise
    // activation is done to improve UI efficiency
    private void ActivateLevelWidget(int _index, bool _activate = true)
    {
        // Ignore if empty index
        if (_index < 0 || _index >= c_levels.Count)
            return;

        // Skip if already activated
        if (c_levels[_index].gameObject.activeSelf == _activate)
            return;

        NGUITools.SetActive(c_levels[_index].gameObject, _activate);
    }

    public void Destroy()
    {
        foreach (NGUI_LevelSelect_Widget widget in c_levels)
        {
            NGUITools.Destroy(widget.gameObject);
        }
    }

    // Called when picture for facebook id is updated
    public void UpdatePortraits(string _id)
    {
        foreach (NGUI_LevelSelect_Widget widget in c_levels)
        {
            widget.UpdatePortraits(_id);
        }
    }
}
