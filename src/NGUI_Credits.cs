/*
 * Runs a two-page credits panel. Awake registers the three buttons with NGUIManager under fixed
 * names. ShowCredits parks both pages off to the right, slides the first one in and installs press
 * handlers under those names. It needs Awake to have run first, because it looks the handlers up
 * in NGUIManager.c_events by those names.
 */
using UnityEngine;

public class NGUI_Credits : MonoBehaviour
{
    [SerializeField]
    public UIWidget m_window_1;
    [SerializeField]
    public UIWidget m_window_2;
    [SerializeField]
    public UIButton m_next_button;
    [SerializeField]
    public UIButton m_back_button;
    [SerializeField]
    public UIButton m_close_button;

    void Awake()
    {
        // These keys must match the ones ShowCredits reads from NGUIManager.c_events.
        NGUIManager.RegisterForEvents("NGUI_Credits_Next_Button", m_next_button.gameObject);
        NGUIManager.RegisterForEvents("NGUI_Credits_Back_Button", m_back_button.gameObject);
        NGUIManager.RegisterForEvents("NGUI_Credits_Close_Button", m_close_button.gameObject);
    }

	// Use this for initialization
	void Start ()
	{
	    GetComponent<UIWidget>().SetAnchor(transform.parent);
	}
	
	// Update is called once per frame
	void Update ()
    {}

    public void ShowCredits(UIEventListener.BoolDelegate _callback = null)
    {
        NGUIManager.SetObjectOffscreen(m_window_1.gameObject, NGUIDirection.Right);
        NGUIManager.SetObjectOffscreen(m_window_2.gameObject, NGUIDirection.Right);
        // Both pages start active but offscreen, so only the page moved on next becomes visible.
        NGUITools.SetActive(m_window_1.gameObject, true);
        NGUITools.SetActive(m_window_2.gameObject, true);

        // Move window 1 onscreen immediately

        NGUIManager.MoveObjectOnscreen(m_window_1.gameObject);

        // On button click, toggle movement of both windows

        NGUIManager.c_events["NGUI_Credits_Next_Button"].onPress = new UIEventListener.BoolDelegate((GameObject go, bool state) => {
            NGUIManager.MoveObjectOffscreen(m_window_1.gameObject, NGUIDirection.Left);
            NGUIManager.MoveObjectOnscreen(m_window_2.gameObject);
        });

        // Back mirrors Next: page 2 leaves to the right, the side it came in from, and page 1
        // returns.
        NGUIManager.c_events["NGUI_Credits_Back_Button"].onPress = new UIEventListener.BoolDelegate((GameObject go, bool state) => {
            NGUIManager.MoveObjectOffscreen(m_window_2.gameObject, NGUIDirection.Right);
            NGUIManager.MoveObjectOnscreen(m_window_1.gameObject);
        });

        // Continue button callback; hide objects after moving offscreen

        NGUIManager.c_events["NGUI_Credits_Close_Button"].onPress = new UIEventListener.BoolDelegate((GameObject go, bool state) => {

            // Move all elements offscreen
            NGUIManager.SetObjectOffscreen(m_window_1.gameObject, NGUIDirection.Right);
            NGUIManager.SetObjectOffscreen(m_window_2.gameObject, NGUIDirection.Right);

            // Pages are snapped offscreen before being hidden, so a later ShowCredits finds them
            // already parked at the right.
            NGUITools.SetActive(m_window_1.gameObject, false);
            NGUITools.SetActive(m_window_2.gameObject, false);

            // The caller's callback gets the Close button's own press arguments. onPress is
            // assigned with =, so each ShowCredits call replaces the earlier handlers instead of
            // adding more.
            if (_callback != null)
                _callback(go, state);
        });
    }

}
