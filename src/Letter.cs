/*
 * Drives one letter tile on the word board. It tracks the tile's board cell and turns taps and
 * drags into requests to the WordBoard. It swaps the texture and colour of the child "cube" body
 * by state, and animates drops, collapses, spins and removal with LeanTween. Removal marks the
 * tile as not reset and schedules Reset one second later, while DropOnBoard and SetPosition reset
 * it at once if it is reused sooner. Every frame, Update brings the shown text, the Q sub-letter,
 * the special hue and the filler look in line with m_text and m_type.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// Letter.cs: block object class

public class Letter : MonoBehaviour
{
    /// <summary>
    /// Letter comparer.
    /// </summary>
    public class LetterComparer : IComparer<Vector2>
    {
        /// <summary>
        /// Orders vectors by y ascending, then by x descending; for example (5,1) sorts before
        /// (2,1) because their y values tie and the negated x comparison puts the larger x first.
        /// </summary>
        int IComparer<Vector2>.Compare(Vector2 _first, Vector2 _second)
        {
            if (_first.y.CompareTo(_second.y) != 0)
            {
                return _first.y.CompareTo(_second.y);
            }
            if (_first.x.CompareTo(_second.x) != 0)
            {
                return -_first.x.CompareTo(_second.x);
            }
            return 0;
        }
    }

    /// <summary>
    /// Scale and rotation are captured in Start so that Reset can undo SpinOut's shrink-to-zero and
    /// the spin tweens.
    /// </summary>
    private Vector3 m_scale;
    private Quaternion m_rotation;
    /// <summary>
    /// The child named "cube" whose renderer material is recoloured; when it is missing, every
    /// texture and colour change is skipped.
    /// </summary>
    private Transform m_body;

    /// <summary>
    /// The type of letter.
    /// </summary>
    public LetterType m_type { get; private set; }

    // shader settings
    public Color? m_default_color = Color.white;
    /// <summary>
    /// The nullable colours mean "leave the material colour alone" when null; the vowel colour,
    /// when set, replaces the default colour for vowels.
    /// </summary>
    public Color? m_active_color = Color.gray;

    // letter display
    public TextMesh m_letter_front;  // visible letter tile
    public TextMesh m_letter_back;  // invisible letter tile to fill-in 

    // sub letter
    public GameObject m_sub_letter_front;
    public GameObject m_sub_letter_back;

    // sfx
    public AudioClip m_sfx_letter_select;

    // custom colors
    public Color? m_removal_color = null;
    public Color? m_filler_color = null;
    public Color? m_vowel_color = null;

    // custom textures (overrides default parameters)
    public Texture m_default_texture;
    public Texture m_active_texture;
    public Texture m_removal_texture;
    public Texture m_filler_texture;
    public Texture m_vowel_texture;

    // letter
    public string m_text = string.Empty;

    // dice reference for associations
    public WordBoard.Dice m_dice;

    // activation setting
    public bool m_activated = false;

    // board/tile positioning
    public bool m_reset = true;
    /// <summary>
    /// (-1,-1) is the off-board sentinel; SetPosition stores the row in x and the column in y.
    /// </summary>
    private Vector2 m_starting_position = new Vector2(-1, -1);
    private Vector2 m_board_position = new Vector2(-1, -1);

    // word board object reference
    public WordBoard m_board;

    // movement variables
    private int m_collapsing = 0;
    /// <summary>
    /// Holds whichever half of the current spin is still running, so that a new spin or Reset can
    /// cancel it; it is null when no spin is running.
    /// </summary>
    private LTDescr m_spin;
    /// <summary>
    /// Once this is set, no further spin starts and SpinOut cannot run twice; only Reset clears it.
    /// </summary>
    private bool m_spinning_out = false;
    
    /// <summary>
    /// Set the type.
    /// </summary>
    /// <param name="_type">Block type.</param>
    public void SetType(LetterType _type)
    {
        this.m_type = _type;
    }

    /// <summary>
    /// Gets the new block starting position.
    /// </summary>
    /// <returns>The new block starting position.</returns>
    public Vector2 GetStartingPosition()
    {
        // Returns a copy, so callers cannot change the stored cell.
        return new Vector2(this.m_starting_position.x, this.m_starting_position.y);
    }

    /// <summary>
    /// Gets the psoition including the board coordinates.
    /// </summary>
    /// <returns>The psoition including the board.</returns>
    public Vector2 GetPosition()
    {
        return new Vector2(this.m_board_position.x, this.m_board_position.y);
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        this.m_type = LetterType.NORMAL;
        this.m_scale = this.gameObject.transform.localScale;
        this.m_rotation = this.gameObject.transform.localRotation;
        // Looked up once, so a body added after Start is never used.
        this.m_body = this.gameObject.transform.FindChild("cube");

        if (this.m_body)
        {
            // Vowel texture and vowel colour take priority over the defaults; a null or missing
            // default leaves the material unchanged.
            if (this.m_vowel_texture != null && LevelManager.isVowel(this.m_text))
            {
                this.m_body.GetComponent<Renderer>().material.mainTexture = this.m_vowel_texture;
            }
            else if (this.m_default_texture != null)
            {
                this.m_body.GetComponent<Renderer>().material.mainTexture = this.m_default_texture;
            }

            if (this.m_vowel_color != null && LevelManager.isVowel(this.m_text))
            {
                this.m_body.GetComponent<Renderer>().material.color = this.m_vowel_color.Value;
            }
            else if (this.m_default_color != null)
            {
                this.m_body.GetComponent<Renderer>().material.color = this.m_default_color.Value;
            }
        }
    }

    /// <summary>
    /// Raises the input down event.
    /// </summary>
    void OnInputDown()
    {
        if (this.m_board)
        {
            // On a board, a press only adds the letter when no selection is already in progress;
            // letters joined after that come through OnInputEnter.
            if (!this.m_board.IsInputActive())
            {
                this.AddToWord();
            }
        }
        else
        {
            // A letter without a board just highlights itself; Update deactivates it again once no
            // touches remain.
            this.Activate();
        }
    }

    /// <summary>
    /// Raises the press event.
    /// </summary>
    /// <param name="isPressed">If set to <c>true</c> is pressed.</param>
    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            OnInputDown();
        }
    }

    /// <summary>
    /// Raises the input enter event.
    /// </summary>
    void OnInputEnter()
    {
        if (this.m_board)
        {
            // Extends a selection only while the board reports active input or a finger is still
            // down, so hovering alone adds nothing.
            if (this.m_board.IsInputActive() || UICamera.activeTouches.Count > 0)
            {
                this.AddToWord();
            }
        }
        else if (UICamera.activeTouches.Count > 0)
        {
            this.Activate();
        }
    }

    /// <summary>
    /// Raises the drag over event.
    /// </summary>
    /// <param name="draggedObject">Dragged object.</param>
    void OnDragOver(GameObject draggedObject)
    {
        this.OnInputEnter();
    }

    /// <summary>
    /// Activate this instance.
    /// </summary>
    public void Activate()
    {
        // The guard keeps repeated enters from replaying the spin, the sound and the highlight.
        if (!this.m_activated)
        {
            this.m_activated = true;

            this.Spin();

            if (this.m_sfx_letter_select)
            {
                AudioManager.PlayEffect(this.m_sfx_letter_select, false, 0.5f, 1.0f);
            }

            if (this.m_active_texture != null && this.m_body)
            {
                this.m_body.GetComponent<Renderer>().material.mainTexture = this.m_active_texture;
            }

            if (this.m_active_color != null && this.m_body)
            {
                this.m_body.GetComponent<Renderer>().material.color = this.m_active_color.Value;
            }
        }
    }

    /// <summary>
    /// Deactivate this instance.
    /// </summary>
    public void Deactivate()
    {
        // Only restores the idle look; a spin that is running is left to finish.
        this.m_activated = false;

        // reset color
        if (this.m_body)
        {
            if (this.m_vowel_texture != null && LevelManager.isVowel(this.m_text))
            {
                this.m_body.GetComponent<Renderer>().material.mainTexture = this.m_vowel_texture;
            }
            else if (this.m_default_texture != null)
            {
                this.m_body.GetComponent<Renderer>().material.mainTexture = this.m_default_texture;
            }

            if (this.m_vowel_color != null && LevelManager.isVowel(this.m_text))
            {
                this.m_body.GetComponent<Renderer>().material.color = this.m_vowel_color.Value;
            }
            else if (this.m_default_color != null)
            {
                this.m_body.GetComponent<Renderer>().material.color = this.m_default_color.Value;
            }
        }
    }

    /// <summary>
    /// Adds to the current string word.
    /// </summary>
    public void AddToWord()
    {
        // Activated letters are skipped so that one tile cannot enter the word twice; fillers and
        // blank or single-space text are never selectable.
        if (this.m_board && !this.m_activated && this.m_type != LetterType.FILLER && this.m_text != string.Empty && this.m_text != " ")
        {
            this.m_board.AddBlockToWord(this);
        }
    }

    /// <summary>
    /// Sets the position.
    /// </summary>
    /// <param name="_row">The row.</param>
    /// <param name="_col">The column.</param>
    public void SetPosition(int _row, int _col)
    {
        if (!this.m_reset)
        {
            // A tile still waiting on RemoveFromBoard's delayed reset is reset now, which clears
            // its cell so the new cell becomes its starting position.
            this.Reset();
        }

        this.m_board_position.Set(_row, _col);

        if (this.m_starting_position.x == -1 && this.m_starting_position.y == -1)
        {
            // The starting cell is recorded only on the first placement after a reset, while the
            // sentinel is still in place.
            this.m_starting_position.Set(_row, _col);
        }

        if (this.m_body)
        {
            // Reapplying the idle look also clears any removal texture or colour left from an
            // earlier removal.
            if (this.m_vowel_texture != null && LevelManager.isVowel(this.m_text))
            {
                this.m_body.GetComponent<Renderer>().material.mainTexture = this.m_vowel_texture;
            }
            else if (this.m_default_texture != null)
            {
                this.m_body.GetComponent<Renderer>().material.mainTexture = this.m_default_texture;
            }

            if (this.m_vowel_color != null && LevelManager.isVowel(this.m_text))
            {
                this.m_body.GetComponent<Renderer>().material.color = this.m_vowel_color.Value;
            }
            else if (this.m_default_color != null)
            {
                this.m_body.GetComponent<Renderer>().material.color = this.m_default_color.Value;
            }
        }
    }

    /// <summary>
    /// Drops on the specified board.
    /// </summary>
    /// <param name="_row">The row.</param>
    /// <param name="_col">The col.</param>
    public void DropOnBoard(int _row, int _col)
    {
        if (!this.m_reset)
        {
            this.Reset();
        }

        this.SetPosition(_row, _col);
        // Starts the tile at world height 6 above its column, then lets it fall to its row.
        this.transform.position = new Vector3(this.m_board.GetColLocation(_col), 6.0f, 0.0f);

        LeanTween.moveY(this.gameObject, this.m_board.GetRowLocation(_row), (1.0f * 0.9f)).setEase(LeanTweenType.easeInExpo);

        // The 900 ms delay matches the 0.9 second fall, so the background shake happens on
        // landing, unless an animated collapse on this tile is still pending.
        ThreadManager.DelayCallback(900, () =>
        {
            if (this.m_collapsing == 0)
            {
                LeanTween.moveLocalY(GameObject.Find("NGUI_Background_Sprite"), 2, 0.25f).setEase(LeanTweenType.easeShake).setRepeat(2);
            }
        });
    }

    /// <summary>
    /// Collapse the specified _row, _col and _animate.
    /// </summary>
    /// <param name="_row">Row.</param>
    /// <param name="_col">Col.</param>
    /// <param name="_animate">If set to <c>true</c> animate.</param>
    public void Collapse(int _row, int _col, bool _animate = true)
    {
        this.SetPosition(_row, _col);

        if (!_animate)
        {
            // Without animation the tile snaps straight to its cell and does not touch the
            // collapse counter.
            this.transform.position = new Vector3(this.m_board.GetColLocation(_col), this.m_board.GetRowLocation(_row), 0);
        }
        else
        {
            LeanTween.moveY(this.gameObject, this.m_board.GetRowLocation(_row), (1.0f * 0.9f)).setEase(LeanTweenType.easeInExpo);
            // Counts falls in flight so that only the last one shakes the background; two quick
            // collapses give 2, then the first callback brings it to 1 with no shake, and the
            // second brings it to 0 and shakes.
            this.m_collapsing++;

            ThreadManager.DelayCallback(900, () =>
            {
                // Reset sets the counter to 0, so callbacks from cancelled falls find 0 here and
                // neither shake nor drive it negative.
                if (this.m_collapsing > 0)
                {
                    if (--this.m_collapsing == 0)
                    {
                        LeanTween.moveLocalY(GameObject.Find("NGUI_Background_Sprite"), 2, 0.25f).setEase(LeanTweenType.easeShake).setRepeat(2);
                    }
                }
            });
        }
    }

    /// <summary>
    /// Removes from board.
    /// </summary>
    /// <param name="_target">Target destination.</param>
    public void RemoveFromBoard(Vector3? _target = null)
    {
        try
        {
            // Marks the tile as leaving; SetPosition and DropOnBoard check this flag to reset a
            // tile that is reused within the one-second window.
            this.m_reset = false;
            // The one-second delay matches SpinOut's one-second shrink and move.
            ThreadManager.DelayCallback(1000, () =>
            {
                // a letter dropped again since then was reset by DropOnBoard and stays
                if (!this.m_reset)
                {
                    this.Reset();
                }
            });

            if (this.m_body)
            {
                if (this.m_removal_texture != null && this.m_body)
                {
                    this.m_body.GetComponent<Renderer>().material.mainTexture = this.m_removal_texture;
                }
                if (this.m_removal_color != null && this.m_body)
                {
                    this.m_body.GetComponent<Renderer>().material.color = this.m_removal_color.Value;
                }
            }

            this.SpinOut(_target);
        }
        catch (Exception e)
        {
            DebugManager.Error("RemoveFromBoard", e);
            // If anything fails, the tile is reset at once instead of waiting for the delayed
            // callback.
            this.Reset();
        }
    }

    /// <summary>
    /// Reset this instance.
    /// </summary>
    public void Reset()
    {
        // Set first so that a pending removal callback sees the tile as already reset, even if a
        // later step throws.
        this.m_reset = true;

        // reset material properties and defaults
        try
        {
            // The three try blocks are separate, so a failure in one part still lets the tween and
            // position resets run.
            this.m_type = LetterType.NORMAL;

            if (this.m_body)
            {
                if (this.m_vowel_texture != null && LevelManager.isVowel(this.m_text))
                {
                    this.m_body.GetComponent<Renderer>().material.mainTexture = this.m_vowel_texture;
                }
                else if (this.m_default_texture != null)
                {
                    this.m_body.GetComponent<Renderer>().material.mainTexture = this.m_default_texture;
                }

                if (this.m_default_color != null)
                {
                    this.m_body.GetComponent<Renderer>().material.color = this.m_default_color.Value;
                }

                // Zeroing _Hue stops the colour cycling that Update applies to SPECIAL letters,
                // since the type is now NORMAL.
                if (this.m_body.GetComponent<Renderer>().material.HasProperty("_Hue"))
                {
                    this.m_body.GetComponent<Renderer>().material.SetFloat("_Hue", 0);
                }
            }
        }
        catch (Exception e)
        {
            DebugManager.Error("Reset", e);
        }

        try
        {
            if (this.m_spin != null)
            {
                this.m_spin.cancel();
            }
            
            LeanTween.cancel(this.gameObject);

            // Clearing the counter and flags lets the next Spin and SpinOut run and makes pending
            // collapse callbacks do nothing.
            this.m_collapsing = 0;
            this.m_spin = null;
            this.m_spinning_out = false;
        }
        catch (Exception e)
        {
            DebugManager.Error("Reset", e);
        }

        // reset board positions
        try
        {
            // Parks the tile far off screen until it is placed again.
            this.gameObject.transform.position = new Vector3(-1000, -1000, -1000);
            this.gameObject.transform.localScale = this.m_scale;
            this.gameObject.transform.localRotation = this.m_rotation;
            // Turns the collider back on after SpinOut disabled it.
            this.GetComponent<Collider>().enabled = true;

            // With both cells at the sentinel, ValidPosition is false and the next SetPosition
            // records a fresh starting cell.
            this.m_board_position = new Vector2(-1, -1);
            this.m_starting_position = new Vector2(-1, -1);
        }
        catch (Exception e)
        {
            DebugManager.Error("Reset", e);
        }
    }

    /// <summary>
    /// Spins the out.
    /// </summary>
    /// <param name="_target">position target.</param>
    void SpinOut(Vector3? _target = null)
    {
        if (!this.m_spinning_out)
        {
            this.Spin(true);

            // The collider is disabled so a departing tile can no longer be tapped or dragged
            // onto.
            this.GetComponent<Collider>().enabled = false;

            // Shrinks to zero over one second; when a target is given, the move runs over the same
            // second.
            LeanTween.scale(this.gameObject, Vector3.zero, 1).setEase(LeanTweenType.easeInOutExpo);

            if (_target != null)
            {
                LeanTween.move(this.gameObject, _target.Value, 1.0f);
            }
        }
    }

    /// <summary>
    /// Spin this instance.
    /// </summary>
    void Spin(bool _spinout = false)
    {
        if (!this.m_spinning_out)
        {
            if (_spinout)
            {
                this.m_spinning_out = true;
            }

            // Cancelling and snapping to identity makes the new spin start from zero rotation
            // instead of from partway through.
            if (this.m_spin != null)
            {
                this.m_spin.cancel();
                this.transform.localRotation = Quaternion.identity;
            }

            // A full turn in two 0.5 second halves, 0 to 180 easing in and then 180 to 360 easing
            // out; m_spin is updated to the second half so that a cancel reaches whichever half is
            // running.
            this.m_spin = LeanTween.rotateLocal(this.gameObject, new Vector3(0, 180, 0), 0.5f).setEase(LeanTweenType.easeInBack).setOnComplete(() =>
            {
                this.m_spin = LeanTween.rotateLocal(this.gameObject, new Vector3(0, 360, 0), 0.5f).setEase(LeanTweenType.easeOutBack).setOnComplete(() =>
                {
                    this.m_spin = null;
                });
            });
        }
    }

    /// <summary>
    /// Valids the position.
    /// </summary>
    /// <returns><c>true</c>, if position was valided, <c>false</c> otherwise.</returns>
    public bool ValidPosition()
    {
        // Any cell with row and column at 0 or above counts as valid; the (-1,-1) sentinel means
        // off board.
        return (this.m_board_position.x >= 0 && this.m_board_position.y >= 0);
    }

    /// <summary>
    /// Letter is adjacent to another.
    /// </summary>
    /// <returns><c>true</c>, if adjacent, <c>false</c> otherwise.</returns>
    /// <param name="_to">Block.</param>
    public bool Adjacent(Letter _to)
    {
        if (!this.ValidPosition() || !_to.ValidPosition())
        {
            return false;
        }

        float row = Mathf.Abs(this.m_board_position.x - _to.m_board_position.x);
        float col = Mathf.Abs(this.m_board_position.y - _to.m_board_position.y);
        // Counts all eight neighbours, diagonals included, and the same cell too: (2,3) and (3,4)
        // give 1 and 1, so true; (2,3) and (4,3) give a row distance of 2, so false.
        return ((row <= 1 && col <= 1));
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // check for q usage
        if (this.m_text.ToUpper() == "Q")
        {
            // The sub-letter objects are shown only while the text is Q, and SetActive is called
            // only when their state differs.
            if (this.m_sub_letter_front && !this.m_sub_letter_front.activeInHierarchy)
            {
                this.m_sub_letter_front.SetActive(true);
            }
            if (this.m_sub_letter_back && !this.m_sub_letter_back.activeInHierarchy)
            {
                this.m_sub_letter_back.SetActive(true);
            }
        }
        else
        {
            if (this.m_sub_letter_front && this.m_sub_letter_front.activeInHierarchy)
            {
                this.m_sub_letter_front.SetActive(false);
            }
            if (this.m_sub_letter_back && this.m_sub_letter_back.activeInHierarchy)
            {
                this.m_sub_letter_back.SetActive(false);
            }
        }

        // set random colors on specials
        if (this.m_type == LetterType.SPECIAL && this.m_body != null && this.m_body.GetComponent<Renderer>().material.HasProperty("_Hue"))
        {
            // The hue advances 0.5 per second, so a full cycle takes two seconds and wraps past 1;
            // for example 0.98 plus 0.05 becomes 0.03.
            float ftime = this.m_body.GetComponent<Renderer>().material.GetFloat("_Hue") + (0.5f * Time.deltaTime);
            if (ftime >= 1.0f)
            {
                --ftime;
            }
            this.m_body.GetComponent<Renderer>().material.SetFloat("_Hue", ftime);
        }

        // prevent capture from stopping
        if (!this.m_board && UICamera.activeTouches.Count == 0)
        {
            // A letter without a board drops its highlight every frame once no touches remain.
            this.Deactivate();
        }

        // set filler texures
        if (this.m_type == LetterType.FILLER)
        {
            // Clearing the text each frame keeps fillers out of AddToWord and blanks their tiles.
            this.m_text = string.Empty;

            if (this.m_body)
            {
                if (this.m_filler_texture != null && this.m_body)
                {
                    this.m_body.GetComponent<Renderer>().material.mainTexture = this.m_filler_texture;
                }
                if (this.m_filler_color != null && this.m_body)
                {
                    this.m_body.GetComponent<Renderer>().material.color = this.m_filler_color.Value;
                }
            }
        }

        // update letter visual text
        this.m_letter_front.text = this.m_text;
        // Both text meshes must be assigned, because they are written every frame.
        this.m_letter_back.text = this.m_text;
    }
}
