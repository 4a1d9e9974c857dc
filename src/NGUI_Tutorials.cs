  /*
   * Runs the in-game tutorial as a row of panels that slide on and off the screen. ShowTutorial
   * first parks all five panels offscreen to the right. It then activates the panels that the
   * requested TUTORIAL value needs, slides the first one in, and hooks press handlers onto the
   * next and back buttons through NGUIManager's string-keyed c_events table. The last panel's next
   * handler resets and hides its panels, then passes the press on to the optional callback. Start
   * anchors this widget to its parent.
   */
  using UnityEngine;

  public class NGUI_Tutorials : MonoBehaviour
  {
  //****** GLOBAL VARIABLES ******//

  //****** NGUI TUTORIALS ******//
  public UIWidget m_swipe;
  public UIWidget m_drop;
  public UIWidget m_classic;
  public UIWidget m_puzzle;
  public UIWidget m_wall;

  /// <summary>
  /// Next and back buttons, one pair per panel. The back buttons of the classic, puzzle and wall
  /// panels are only switched on in the COMPLETE case.
  /// </summary>
  public UIButton m_swipe_next;
  public UIButton m_swipe_back;
  public UIButton m_drop_next;
  public UIButton m_drop_back;
  public UIButton m_classic_next;
  public UIButton m_classic_back;
  public UIButton m_puzzle_next;
  public UIButton m_puzzle_back;
  public UIButton m_wall_next;
  public UIButton m_wall_back;

  /// <summary>
  /// ShowTutorial writes "CONTINUE" into the next label of whichever panel ends the sequence it
  /// builds.
  /// </summary>
  public UILabel m_swipe_next_label;
  public UILabel m_swipe_back_label;
  public UILabel m_drop_next_label;
  public UILabel m_drop_back_label;
  public UILabel m_classic_next_label;
  public UILabel m_classic_back_label;
  public UILabel m_puzzle_next_label;
  public UILabel m_puzzle_back_label;
  public UILabel m_wall_next_label;
  public UILabel m_wall_back_label;

  //****** MONOBEHAVIOUR FUNCTIONS ******//
  void Awake ()
  {
  }

  void Start()
  {    
    // This needs a UIWidget on the same GameObject. Without one, GetComponent returns null and
    // this call throws.
    GetComponent<UIWidget>().SetAnchor( transform.parent );
  }

  void Update()
  {
  }

  //****** FUNCTIONS ******//
  public void ShowTutorial( TUTORIAL _tutorial, UIEventListener.BoolDelegate _callback = null )
  {
    // Every case relies on the panels starting from this shared offscreen-right position,
    // including panels left somewhere else by an earlier call.
    NGUIManager.SetObjectOffscreen( m_swipe.gameObject , NGUIDirection.Right );
    NGUIManager.SetObjectOffscreen( m_drop.gameObject , NGUIDirection.Right );
    NGUIManager.SetObjectOffscreen( m_classic.gameObject , NGUIDirection.Right );
    NGUIManager.SetObjectOffscreen( m_puzzle.gameObject , NGUIDirection.Right );
    NGUIManager.SetObjectOffscreen( m_wall.gameObject , NGUIDirection.Right );

    // A value that matches none of these cases does nothing beyond the reset above, so no panel
    // comes onscreen.
    switch( _tutorial )
    {
    case TUTORIAL.STARTING:
      {
        // Both panels are activated now so that the swipe next handler only has to move the drop
        // panel in.
        NGUITools.SetActive( m_swipe.gameObject , true );
        NGUITools.SetActive( m_drop.gameObject , true );

        NGUIManager.MoveObjectOnscreen( m_swipe.gameObject );

        // Each button is registered under a key before c_events is read with that same key, so the
        // two strings must match exactly.
        NGUIManager.RegisterForEvents("NGUI_SWIPE_NEXT_BUTTON", m_swipe_next.gameObject);
        // Assigning with = replaces any handler stored earlier under this key, for example one
        // left by a previous ShowTutorial call.
        NGUIManager.c_events ["NGUI_SWIPE_NEXT_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            // Going forward, the current panel leaves to the left while the next one comes in. The
            // back handlers reverse this by sending the panel out to the right.
            NGUIManager.MoveObjectOffscreen( m_swipe.gameObject , NGUIDirection.Left );
            NGUIManager.MoveObjectOnscreen( m_drop.gameObject );
          };

        NGUIManager.RegisterForEvents("NGUI_DROP_BACK_BUTTON", m_drop_back.gameObject);
        NGUIManager.c_events["NGUI_DROP_BACK_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            NGUIManager.MoveObjectOffscreen( m_drop.gameObject , NGUIDirection.Right );
            NGUIManager.MoveObjectOnscreen( m_swipe.gameObject );
          };

        NGUIManager.RegisterForEvents("NGUI_DROP_NEXT_BUTTON", m_drop_next.gameObject);
        // The drop panel ends this sequence, so its next button undoes the setup instead of moving
        // to another panel.
        NGUIManager.c_events["NGUI_DROP_NEXT_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            // Clean up this tutorial.
            NGUIManager.SetObjectOffscreen(m_swipe.gameObject, NGUIDirection.Right);
            NGUIManager.SetObjectOffscreen(m_drop.gameObject, NGUIDirection.Right);
            NGUITools.SetActive(m_swipe.gameObject, false);
            NGUITools.SetActive(m_drop.gameObject, false);

            // Callback to move to the next tutorial.
            if (_callback != null)
            {
              // _callback is captured by the anonymous method, so the value passed to ShowTutorial
              // is the one used when the button is pressed. It receives the pressed GameObject and
              // the press state unchanged.
              _callback(go, state);
            }
          };

        // The button that ends the sequence is labelled "CONTINUE".
        m_drop_next_label.text = "CONTINUE";

        break;
      }

    // The classic, puzzle and wall cases repeat one single-panel pattern: activate the panel,
    // slide it in, and let its next button hide it and call the callback.
    case TUTORIAL.CLASSIC:
      {
        NGUITools.SetActive( m_classic.gameObject , true );

        NGUIManager.MoveObjectOnscreen( m_classic.gameObject );

        NGUIManager.RegisterForEvents("NGUI_CLASSIC_NEXT_BUTTON", m_classic_next.gameObject);
        NGUIManager.c_events["NGUI_CLASSIC_NEXT_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            // Clean up this tutorial.
            NGUIManager.SetObjectOffscreen(m_classic.gameObject, NGUIDirection.Right);
            NGUITools.SetActive(m_classic.gameObject, false);

            // Callback to move to the next tutorial.
            if (_callback != null)
            {
              _callback(go, state);
            }
          };

        m_classic_next_label.text = "CONTINUE";

        break;
      }

    case TUTORIAL.PUZZLE:
      {
        NGUITools.SetActive( m_puzzle.gameObject , true );

        NGUIManager.MoveObjectOnscreen( m_puzzle.gameObject );

        NGUIManager.RegisterForEvents("NGUI_PUZZLE_NEXT_BUTTON", m_puzzle_next.gameObject);
        NGUIManager.c_events["NGUI_PUZZLE_NEXT_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            // Clean up this tutorial.
            NGUIManager.SetObjectOffscreen(m_puzzle.gameObject, NGUIDirection.Right);
            NGUITools.SetActive(m_puzzle.gameObject, false);

            // Callback to move to the next tutorial.
            if (_callback != null)
            {
              _callback(go, state);
            }
          };

        m_puzzle_next_label.text = "CONTINUE";

        break;
      }

    case TUTORIAL.WALL:
      {
        NGUITools.SetActive( m_wall.gameObject , true );

        NGUIManager.MoveObjectOnscreen( m_wall.gameObject );

        NGUIManager.RegisterForEvents("NGUI_WALL_NEXT_BUTTON", m_wall_next.gameObject);
        NGUIManager.c_events["NGUI_WALL_NEXT_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            // Clean up this tutorial.
            NGUIManager.SetObjectOffscreen(m_wall.gameObject, NGUIDirection.Right);
            NGUITools.SetActive(m_wall.gameObject, false);

            // Callback to move to the next tutorial.
            if (_callback != null)
            {
              _callback(go, state);
            }
          };

        m_wall_next_label.text = "CONTINUE";

        break;
      }

    // This case chains all five panels into one sequence. Starting at swipe, three next presses
    // bring in drop, classic and then puzzle, and a fourth brings in wall.
    case TUTORIAL.COMPLETE:
      {
        NGUITools.SetActive( m_swipe.gameObject , true );
        NGUITools.SetActive( m_drop.gameObject , true );
        NGUITools.SetActive( m_classic.gameObject , true );
        NGUITools.SetActive( m_puzzle.gameObject , true );
        NGUITools.SetActive( m_wall.gameObject , true );

        // These back buttons are switched on only here, because the single-panel cases have no
        // earlier panel to return to.
        NGUITools.SetActive( m_classic_back.gameObject , true );
        NGUITools.SetActive( m_puzzle_back.gameObject , true );
        NGUITools.SetActive( m_wall_back.gameObject , true );

        NGUIManager.MoveObjectOnscreen( m_swipe.gameObject );
        
        // The swipe and drop keys are the same as in the STARTING case. Their handlers are
        // reassigned so that the drop panel now continues to classic instead of ending the
        // sequence.
        NGUIManager.RegisterForEvents("NGUI_SWIPE_NEXT_BUTTON", m_swipe_next.gameObject);
        NGUIManager.c_events["NGUI_SWIPE_NEXT_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            NGUIManager.MoveObjectOffscreen( m_swipe.gameObject , NGUIDirection.Left );
            NGUIManager.MoveObjectOnscreen( m_drop.gameObject );
          };

        NGUIManager.RegisterForEvents("NGUI_DROP_BACK_BUTTON", m_drop_back.gameObject);
        NGUIManager.c_events["NGUI_DROP_BACK_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            NGUIManager.MoveObjectOffscreen( m_drop.gameObject , NGUIDirection.Right );
            NGUIManager.MoveObjectOnscreen( m_swipe.gameObject );
          };

        NGUIManager.RegisterForEvents("NGUI_DROP_NEXT_BUTTON", m_drop_next.gameObject);
        NGUIManager.c_events["NGUI_DROP_NEXT_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            // Here drop next hands over to the classic panel, unlike the STARTING case, where this
            // button closes the tutorial.
            NGUIManager.MoveObjectOffscreen( m_drop.gameObject , NGUIDirection.Left );
            NGUIManager.MoveObjectOnscreen( m_classic.gameObject );
          };

        NGUIManager.RegisterForEvents("NGUI_CLASSIC_BACK_BUTTON", m_classic_back.gameObject);
        NGUIManager.c_events["NGUI_CLASSIC_BACK_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            NGUIManager.MoveObjectOffscreen( m_classic.gameObject , NGUIDirection.Right );
            NGUIManager.MoveObjectOnscreen( m_drop.gameObject );
          };

        NGUIManager.RegisterForEvents("NGUI_CLASSIC_NEXT_BUTTON", m_classic_next.gameObject);
        NGUIManager.c_events["NGUI_CLASSIC_NEXT_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            NGUIManager.MoveObjectOffscreen( m_classic.gameObject , NGUIDirection.Left );
            NGUIManager.MoveObjectOnscreen( m_puzzle.gameObject );
          };

        NGUIManager.RegisterForEvents("NGUI_PUZZLE_BACK_BUTTON", m_puzzle_back.gameObject);
        NGUIManager.c_events["NGUI_PUZZLE_BACK_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            NGUIManager.MoveObjectOffscreen( m_puzzle.gameObject , NGUIDirection.Right );
            NGUIManager.MoveObjectOnscreen( m_classic.gameObject );
          };

        NGUIManager.RegisterForEvents("NGUI_PUZZLE_NEXT_BUTTON", m_puzzle_next.gameObject);
        NGUIManager.c_events["NGUI_PUZZLE_NEXT_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            NGUIManager.MoveObjectOffscreen( m_puzzle.gameObject , NGUIDirection.Left );
            NGUIManager.MoveObjectOnscreen( m_wall.gameObject );
          };

        NGUIManager.RegisterForEvents("NGUI_WALL_BACK_BUTTON", m_wall_back.gameObject);
        NGUIManager.c_events["NGUI_WALL_BACK_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            NGUIManager.MoveObjectOffscreen( m_wall.gameObject , NGUIDirection.Right );
            NGUIManager.MoveObjectOnscreen( m_puzzle.gameObject );
          };

        NGUIManager.RegisterForEvents("NGUI_WALL_NEXT_BUTTON", m_wall_next.gameObject);
        // Only the wall panel's next button ends the COMPLETE sequence. It resets all five panels
        // offscreen to the right and deactivates them, so a later ShowTutorial call finds them in
        // their starting state.
        NGUIManager.c_events["NGUI_WALL_NEXT_BUTTON"].onPress = delegate( GameObject go , bool state )
          {
            // Clean up this tutorial.
            NGUIManager.SetObjectOffscreen(m_swipe.gameObject, NGUIDirection.Right);
            NGUIManager.SetObjectOffscreen(m_drop.gameObject, NGUIDirection.Right);
            NGUIManager.SetObjectOffscreen(m_classic.gameObject, NGUIDirection.Right);
            NGUIManager.SetObjectOffscreen(m_puzzle.gameObject, NGUIDirection.Right);
            NGUIManager.SetObjectOffscreen(m_wall.gameObject, NGUIDirection.Right);
            NGUITools.SetActive(m_swipe.gameObject, false);
            NGUITools.SetActive(m_drop.gameObject, false);
            NGUITools.SetActive(m_classic.gameObject, false);
            NGUITools.SetActive(m_puzzle.gameObject, false);
            NGUITools.SetActive(m_wall.gameObject, false);

            // Callback to move to the next tutorial.
            if (_callback != null)
            {
              _callback(go, state);
            }
          };

        // Only the wall panel's next label changes here. The other next labels keep whatever text
        // they already had.
        m_wall_next_label.text = "CONTINUE";

        break;
      }
    }
  }
  }
