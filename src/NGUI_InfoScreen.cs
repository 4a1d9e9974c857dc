/*
 * Holds an info overlay with three text labels that Reset clears to empty. On Start it ties its
 * widget's horizontal edges to the parent.
 */
using UnityEngine;

public class NGUI_InfoScreen : MonoBehaviour
{
    // EDITOR PROPERTIES

    [SerializeField]
    public UISprite m_overlay_sprite;

    [SerializeField]
    public UILabel m_center_small_label;

    [SerializeField]
    public UILabel m_center_large_label;

    [SerializeField]
    public UILabel m_top_label;

    // MEMBER METHODS

    // Use this for initialization
    void Start()
    {
        // Only the left and right anchor targets change here; top and bottom keep their existing
        // settings.
        GetComponent<UIWidget>().leftAnchor.target = transform.parent;
        GetComponent<UIWidget>().rightAnchor.target = transform.parent;
    }

    // Update is called once per frame
    void Update()
    {}
   
    public void Reset()
    {
        m_center_small_label.text = string.Empty;
        m_center_large_label.text = string.Empty;
        m_top_label.text = string.Empty;
    }
}
