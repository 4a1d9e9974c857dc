/*
 * Drives the in-game HUD. Awake registers the pause, resume and quit buttons with NGUIManager.
 * Callers can then toggle the pause button, choose which of three status sprites shows, and add
 * scored words to a scrolling list. Each added word creates a row from the prefab under the grid,
 * stretches it to the grid's parent, fills its two labels and lays out the grid and scroll view
 * again.
 */
using UnityEngine;

public class NGUI_GameScreen : MonoBehaviour
{
    // EDITOR PROPERTIES

    [SerializeField]
    public GameObject m_prefab_word_row;

    // WIDGET FIELDS
    [SerializeField]
    public UIWidget m_top_bar;
    [SerializeField]
    public UIWidget m_bottom_bar;
    [SerializeField]
    public UIWidget m_top_bar_filler;
    [SerializeField]
    public UIWidget m_bottom_bar_filler;
    [SerializeField]
    public GameObject m_menu;
    [SerializeField]
    public UIGrid m_scroll_grid;
    [SerializeField]
    public UIScrollView m_scroll_view;
    [SerializeField]
    public UIScrollBar m_scroll_bar;

    // left anchored buttons
    [SerializeField]
    public UIButton m_pause_button;
    [SerializeField]
    public UIButton m_resume_button;
    [SerializeField]
    public UIButton m_quit_button;

    // other widgets
    [SerializeField]
    public UISprite m_check_sprite;
    [SerializeField]
    public UISprite m_cross_sprite;
    [SerializeField]
    public UISprite m_search_sprite;

    // LABELS
    [SerializeField]
    public UILabel m_word_label;
    [SerializeField]
    public UILabel m_menu_label;
    [SerializeField]
    public UILabel m_menu_goal_label;

    // MEMBER METHODS

    void Awake()
    {
        // Awake runs before any Start, so these event names exist before other objects' Start
        // methods look them up.
        NGUIManager.RegisterForEvents("NGUI_Game_Pause_Button", m_pause_button.gameObject);
        NGUIManager.RegisterForEvents("NGUI_Game_Resume_Button", m_resume_button.gameObject);
        NGUIManager.RegisterForEvents("NGUI_Game_Quit_Button", m_quit_button.gameObject);
    }

    // Use this for initialization
    void Start ()
    {
	    GetComponent<UIWidget>().SetAnchor(transform.parent);
    }
	
	// Update is called once per frame
	void Update () {}
    
    public void EnablePauseButton(bool _active)
    {
        m_pause_button.isEnabled = _active;
    }

    /// <summary>
    /// After any of these three methods, exactly one of the check, cross and search sprites is
    /// active.
    /// </summary>
    public void ShowCheck()
    {
        NGUITools.SetActive(m_check_sprite.gameObject, true);
        NGUITools.SetActive(m_cross_sprite.gameObject, false);
        NGUITools.SetActive(m_search_sprite.gameObject, false);
    }

    public void ShowCross()
    {
        NGUITools.SetActive(m_check_sprite.gameObject, false);
        NGUITools.SetActive(m_cross_sprite.gameObject, true);
        NGUITools.SetActive(m_search_sprite.gameObject, false);
    }

    public void ShowSearch()
    {
        NGUITools.SetActive(m_check_sprite.gameObject, false);
        NGUITools.SetActive(m_cross_sprite.gameObject, false);
        NGUITools.SetActive(m_search_sprite.gameObject, true);
    }

    public void AddWordToMenu(int _index, string _word, int _points)
    {
        GameObject word_row = NGUITools.AddChild(m_scroll_grid.gameObject, m_prefab_word_row);
        word_row.name = "word_" + _index;

        UIWidget widget = word_row.GetComponent<UIWidget>();
        // The row is inset 5 units from each side of the grid's parent (0 plus 5 on the left, 1
        // minus 5 on the right). A parent 300 wide gives a row 290 wide.
        widget.leftAnchor.Set(m_scroll_grid.transform.parent, 0f, 5f);
        widget.rightAnchor.Set(m_scroll_grid.transform.parent, 1f, -5f);

        // ResetAnchors and UpdateAnchors apply the new targets now, so the row has its final width
        // before the grid is repositioned.
        widget.ResetAnchors();
        widget.UpdateAnchors();

        UILabel[] labels = word_row.GetComponentsInChildren<UILabel>();

        // The label order is found from the prefab's placeholder text. If the first label reads
        // "WORD" it gets the word and the second gets the points; otherwise they are swapped. At
        // least two labels are required.
        if (labels[0].text.Equals("WORD"))
        {
            labels[0].text = _word;
            labels[1].text = _points.ToString();
        }
        else
        {
            labels[0].text = _points.ToString();
            labels[1].text = _word;
        }

        // Reposition places the new row in grid order, and ResetPosition then returns the scroll
        // view to its start.
        m_scroll_grid.Reposition();
        m_scroll_view.ResetPosition();
    }
}
