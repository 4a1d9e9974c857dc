/*
 * Runs one level of a word-finding game on a WordBoard. Start hands OnLoad to SceneManager; OnLoad
 * reads the LevelType from the parameters, builds and seeds the board, loads the dictionary, waits
 * out any ad, then shows a tutorial or goes straight to SetupGUI. SetupGUI shows the goals and
 * after three seconds fills and enables the board through SetupBoard. From then on Update runs the
 * timer, refreshes the labels and ends the level when CheckForVictory passes or a countdown hits
 * zero. NGUI press events hooked in SetupGUI drive pause, resume, retry, next level and quitting
 * to the title screen, with m_game_over deciding what the resume button does.
 */
using System;
using System.Collections;
using System.Threading;
using System.Collections.Generic;
using UnityEngine;

public class Scene_001_Standard : MonoBehaviour
{
    /// <summary>
    /// Default grid size. Used as is in every mode but CLASSIC, where OnLoad caps both from the
    /// level's first criterion, and SetupBoard reads these fields again to fill CLASSIC and WALL
    /// boards.
    /// </summary>
    private int m_board_width = 6;
    private int m_board_height = 8;
    public GameObject m_prefab_wordboard;
    public TextAsset m_dictionary;
    public GameObject m_ngui_background_shader_prefab;
    public GameObject m_ngui_game_screen_prefab;
    /// <summary>
    /// Stays null until SetupGUI creates the game screen, so callbacks that can fire earlier, such
    /// as SetLastWord, check it before use.
    /// </summary>
    private NGUI_GameScreen m_ngui_game_screen;
    public GameObject m_ngui_info_screen_prefab;
    private NGUI_InfoScreen m_ngui_info_screen;
    public GameObject m_prefab_ngui_tutorials;
    private NGUI_Tutorials tutorials_screen;

    public AudioClip m_music_drop;
    public AudioClip m_music_timed;
    public AudioClip m_music_puzzle;
    public AudioClip m_music_classic;
    public AudioClip m_music_wall;
    public AudioClip m_music_loading;
    public AudioClip m_music_victory;
    public AudioClip m_music_loss;
    /// <summary>
    /// Tracks the current music track so SwitchLevelMusic can step to the next ModeType in the
    /// endless-mode cycle.
    /// </summary>
    public ModeType m_current_music;

    public AudioClip m_sfx_word_found;
    public AudioClip m_sfx_bad_word;

    private LevelType m_level;
    /// <summary>
    /// The Hashtable this scene was loaded with, kept so a retry in OnClick_Resume can reload the
    /// scene with the same parameters.
    /// </summary>
    private Hashtable m_level_parameters;
    private WordBoard m_board;
    /// <summary>
    /// A positive m_timer_start makes Update count down from it, and a zero or negative one makes
    /// it count up from it. The 300 here is replaced by the level's m_time in OnLoad.
    /// </summary>
    private float m_timer = 300f;
    private float m_timer_start = 300f;
    /// <summary>
    /// Set by GameOver and EndlessOver. OnClick_Resume reads it to tell a real resume apart from a
    /// restart or move to the next level.
    /// </summary>
    private bool m_game_over = false;
    
    void Start ()
    {
        // All setup that needs the level parameters happens in the OnLoad coroutine passed here,
        // not in Start itself.
        SceneManager.HookOnLoad(OnLoad);
    }

    /// <summary>
    /// Loading coroutine. If the parameters are null or have no "m_level" key, m_level and
    /// m_level_parameters keep their current values. The board's blocks are created one per frame,
    /// and the scene is marked loaded only after any ad has finished and three more seconds have
    /// passed.
    /// </summary>
    IEnumerator OnLoad(Hashtable _parameters)
    {
        //Fetch the variables passed into this level        
        if (_parameters != null && _parameters.ContainsKey("m_level"))
        {
            m_level_parameters = _parameters;
            m_level = (LevelType)_parameters["m_level"];
        }

        // The listener volume is saved before a possible ad mutes it and restored once
        // AdManager.isAdShowing turns false.
        float pre_ad_volume = AudioListener.volume;

        // An ad is requested only for level ids outside 0 to 5. For example, id 3 skips it, while
        // 6 or the negative endless id can show one.
        if (m_level.m_id < 0 || m_level.m_id > 5)
        {
            if (AdManager.ShowAd(AdvertisingZone.LOAD_LEVEL))
            {
                AudioListener.volume = 0;
            }
        }
        
        //Setup the game timer
        m_timer_start = m_level.m_time;
        // Update's time label and the countdown loss check both read this copy.
        m_timer = m_timer_start;

        //Instantiate the game board
        GameObject wordboard = Instantiate(m_prefab_wordboard);
        wordboard.name = "WordBoard";
        m_board = wordboard.GetComponent<WordBoard>();
        // SetLastWord receives each word the board reports, along with whether it was valid.
        m_board.HookOnWord(SetLastWord);

        // Ids above zero end through GameOver, which checks goals and unlocks levels. Zero and
        // negative ids end through EndlessOver, which only records the score.
        if (m_level.m_id > 0)
        {
            m_board.OnGameOver += GameOver;
        }
        else
        {
            m_board.OnGameOver += EndlessOver;
        }

        m_board.m_level = m_level;

        if (m_level.m_id > 0)
        {
            // Numbered levels reseed the board's generator from the level id. Endless play gets a
            // new FastRandom instead.
            m_board.m_random.Reinitialise(m_level.m_id);
        }
        else m_board.m_random = new FastRandom();

        if (m_level.m_mode == ModeType.CLASSIC)
        {
            // CLASSIC caps both dimensions with the same criterion. A criterion of 7 gives a 6 by
            // 7 board, and 5 gives 5 by 5.
            m_board_width = Mathf.Min(m_level.m_criteria[0], 6);
            m_board_height = Mathf.Min(m_level.m_criteria[0], 8);
        }

        m_board.SetBoardDimensions(m_board_width, m_board_height);
        m_board.m_block_speed = m_level.m_start_speed;

        // Only negative ids get the 600 value for m_speed_interval.
        if(m_level.m_id < 0) m_board.m_speed_interval = 600f;

        // Read back from the board after SetBoardDimensions rather than taken from the local
        // fields.
        int board_size = m_board.GetBoardWidth() * m_board.GetBoardHeight();

        //Slowly create the blocks on the scene
        for (int i = 0; i < (board_size + 16); i++)
        {
            m_board.CreateBlock();
            yield return null;
        }

        //Load up dictionary and check if word length needs updating
        var words = m_dictionary.text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
        m_board.c_word_dictionary = new WordDictionary(words);

        //Update minimum word length (if needed)
        for (int i = 0; i < m_level.m_goals.Length; i++)
        {
            if (m_level.m_goals[i] == GoalType.LENGTH)
            {
                m_board.c_word_dictionary.m_min_word_length = m_level.m_criteria[i];
            }
        }

        //Wait if ad is playing
        while(AdManager.isAdShowing)
        {
            yield return null;
        }

        //Restore volume after ad
        AudioListener.volume = pre_ad_volume;

        //Wait extra time before new GUI appears
        yield return new WaitForSeconds(3f);

        //Notify SceneManager the scene has loaded
        SceneManager.SetLoaded();

        //Show tutorial (if applicable)
        if (m_level.m_tutorial != null)
        {
            // Board setup waits until the tutorial is dismissed, because the tutorial's callback
            // is what starts SetupGUI.
            ShowTutorial((TUTORIAL)m_level.m_tutorial);
        }
        else
        {
            //Wait before generating GUI
            StartCoroutine(SetupGUI());
        }
    }
    
    void Update ()
    {
        // Everything here, including the timer, runs only while the board exists and is active, so
        // a disabled board freezes the clock.
        if(m_board && m_board.IsActive())
        {
            //Increment/Decrement Timer
            if (m_timer_start <= 0f)
            {
                // Counting up for untimed levels. Time.deltaTime is zero while paused, which also
                // stops the count.
                m_timer += Time.deltaTime;
            }
            else
            {
                m_timer -= Time.deltaTime;
            }       

            //Refresh Top GUI
            if(NGUIManager.HasWidget("NGUI_GameScreen"))
            {
                //Classic & Timed & Wall Mode
                if (m_level.m_mode == ModeType.CLASSIC || m_level.m_mode == ModeType.TIMED || m_level.m_mode == ModeType.WALL)
                {
                    //Set GUI Bottom Boundary
                    Vector3 new_bottom_position = Camera.main.WorldToViewportPoint(m_board.GetBottomLocation());
                    // Sizes the bottom filler to reach the board's bottom edge, minus a 10 pixel
                    // gap. With the edge at viewport y 0.2 and a GUI height of 1920, the height is
                    // 0.2 * 1920 - 10 = 374.
                    m_ngui_game_screen.m_bottom_bar_filler.height = (int)((new_bottom_position.y * NGUIManager.GetHeight()) - 10);
                    m_ngui_game_screen.m_bottom_bar_filler.width = m_ngui_game_screen.m_bottom_bar.width;

                    //Set GUI Top Boundary
                    Vector3 new_top_position = Camera.main.WorldToViewportPoint(m_board.GetTopLocation());
                    // The top filler uses the distance from the board's top edge to the top of the
                    // screen. With the top at viewport y 0.9 and height 1920, that is 0.1 * 1920 -
                    // 10 = 182.
                    m_ngui_game_screen.m_top_bar_filler.height = (int)(((1 - new_top_position.y) * NGUIManager.GetHeight()) - 10);
                    m_ngui_game_screen.m_top_bar_filler.width = m_ngui_game_screen.m_top_bar.width;
                }

                //Update Time Label
                UILabel time_label = GameObject.Find("NGUI_GameScreen_Time").GetComponent<UILabel>();
                // The timer is truncated to whole seconds before the minutes and zero-padded
                // seconds are taken. 125.7 becomes 125, shown as "2:05".
                time_label.text = ((int)m_timer / 60) + ":" + ((int)m_timer % 60).ToString("D2");

                //Update Score Label
                UILabel score_label = GameObject.Find("NGUI_GameScreen_Score").GetComponent<UILabel>();
                score_label.text = m_board.GetScore().ToString();

                //Update Score Goal Label
                int goal_count = 0;
                // goal_count is incremented before the switch, so goal_count - 1 is the index of
                // the current goal in m_targets. Each goal overwrites score_label, so with several
                // goals the label shows the last one.
                foreach (GoalType goal in m_level.m_goals)
                {
                    goal_count++;
                    switch (goal)
                    {
                        case GoalType.ENDLESS:
                        default:
                            score_label.text = m_board.GetScore().ToString();
                            break;
                        case GoalType.COLLECT:
                            // COLLECT shows the board's letter count against its target, for
                            // example "12/30 CANDY".
                            score_label.text = m_board.GetLetterCount() + "/" + m_level.m_targets[goal_count-1] + " CANDY";
                            break;
                        case GoalType.SPECIAL:
                            score_label.text = m_board.GetSpecialLetterCount() + "/" + m_level.m_targets[goal_count - 1] + " CANDY";
                            break;
                        case GoalType.WORDS:
                        // WORDS and LENGTH share one display because both compare the word count.
                        // The minimum length for LENGTH is applied in the dictionary.
                        case GoalType.LENGTH:
                            score_label.text = m_board.GetWordCount() + "/" + m_level.m_targets[goal_count-1] + " WORDS";
                            break;
                        case GoalType.SCORE:
                            score_label.text = m_board.GetScore() + "/" + m_level.m_targets[goal_count-1] + " SCORE";
                            break;
                    }
                }
            }

            //End Game Conditions
            if (CheckForVictory())
            {
                // Called every frame while the board is active. GameOver disables the board, which
                // stops later frames from reaching this again.
                GameOver();
            }

            // Only a countdown (a positive start) can end the level on time. A level counting up
            // never runs out.
            if (m_timer_start > 0 && m_timer <= 0)
            {
                GameOver();
            }
        }
    }

    /// <summary>
    /// Places the starting blocks once the intro GUI has left the screen. Puzzle levels use stored
    /// letter positions, CLASSIC and WALL fill the grid row by row, and the other modes drop
    /// m_block_starting_count blocks into chosen columns. Each placement first checks that the
    /// board still has blocks available.
    /// </summary>
    public void SetupBoard()
    {
        //Set the board abilities
        m_board.SetRemoveWords(m_level.m_mode != ModeType.CLASSIC);

        //Puzzle Mode
        if (m_level.m_mode == ModeType.PUZZLE)
        {
            DebugManager.Log("PUZZLE MODE");
            
            //Get Puzzle for level
            if (LevelManager.HasPuzzle(m_level.m_id))
            {
                m_board.m_puzzle = LevelManager.GetPuzzle(m_level.m_id);

                foreach (PuzzleWord word in m_board.m_puzzle.Value.c_words)
                {
                    foreach (PuzzleLetter puzzle_letter in word.c_letters)
                    {
                        if (m_board.GetBlocksAvailable() > 0)
                        {
                            // An empty letter places a filler block. A single space also places a
                            // filler, then marks that block SPECIAL.
                            if (puzzle_letter.m_letter == string.Empty || puzzle_letter.m_letter == " ")
                            {
                                m_board.DropNewFiller(puzzle_letter.m_row, puzzle_letter.m_col);

                                if (puzzle_letter.m_letter == " ")
                                {
                                    m_board.GetBlock(new Vector2(puzzle_letter.m_row, puzzle_letter.m_col)).SetType(LetterType.SPECIAL);
                                }
                            }
                            else
                            {
                                m_board.DropNewBlock(puzzle_letter.m_row, puzzle_letter.m_col, puzzle_letter.m_letter);

                                // Only level 50 also marks its lettered blocks SPECIAL.
                                if(m_level.m_id == 50) m_board.GetBlock(new Vector2(puzzle_letter.m_row, puzzle_letter.m_col)).SetType(LetterType.SPECIAL);
                            }
                        }
                    }
                }
            }   
        }

        //Classic & Wall Mode
        else if (m_level.m_mode == ModeType.CLASSIC || m_level.m_mode == ModeType.WALL)
        {
            if (m_level.m_mode == ModeType.CLASSIC)
            {
                DebugManager.Log("CLASSIC MODE");
            }
            else
            {
                DebugManager.Log("WALL MODE");
            }
            // Drops one block into each column for each row, using the m_board_width and
            // m_board_height fields set in OnLoad. A 6 by 8 board gets 48 drops, stopping early if
            // blocks run out.
            for (int i = 0; i < m_board_height; i++)
            {
                for (int j = 0; j < m_board_width; j++)
                {
                    if (m_board.GetBlocksAvailable() > 0)
                    {
                        m_board.DropNewBlock(j);
                    }
                }
            }
        }

        //Standard Modes
        else
        {
            for (int i = 0; i < m_board.m_block_starting_count; i++)
            {
                if (m_board.GetBlocksAvailable() > 0)
                {
                    // A random column from 0 up to, but not including, the board width.
                    int column = m_board.m_random.Next(0, m_board.GetBoardWidth());

                    //If current column is deep, search for best column
                    for (int index = 0; index < m_board.GetBoardWidth(); index++)
                    {
                        // Moves to any column whose depth is more than two below the current pick,
                        // comparing later columns against the updated pick. With depths [5, 1, 3]
                        // and pick 0, index 1 wins because 5 > 1 + 2, and index 2 does not because
                        // 1 > 5 is false.
                        if (m_board.GetBoardDepth(column) > (m_board.GetBoardDepth(index) + 2))
                        {
                            column = index;
                        }
                    }

                    m_board.DropNewBlock(column);
                }
            }
        }
    }
    
    /// <summary>
    /// Shows the word the board just reported, with a check mark and sound if valid or a cross and
    /// sound if not. The label returns to its idle state three seconds after the last word, and an
    /// empty word resets it at once.
    /// </summary>
    private void SetLastWord(string _word, bool _valid)
    {
        // Cancels any pending reset first, so a new word always stays up for a full three seconds
        // instead of being cleared by an earlier timer.
        CancelInvoke("ResetLastWord");

        if (_word.Length > 0)
        {
            if (m_ngui_game_screen != null)
            {
                // Every Q is shown as "QU", so a board word "QIET" appears as "QUIET".
                m_ngui_game_screen.m_word_label.text = _word.Replace("Q", "QU");

                if (_valid)
                {
                    m_ngui_game_screen.ShowCheck();
                    AudioManager.PlayEffect(m_sfx_word_found, false, 0.75f, 1f);
                }
                else
                {
                    m_ngui_game_screen.ShowCross();
                    AudioManager.PlayEffect(m_sfx_bad_word);
                }
            }

            // The reset is scheduled even when the game screen is null. ResetLastWord checks for
            // null itself.
            Invoke("ResetLastWord", 3f);
        }
        else
        {
            ResetLastWord();
        }  
    }

    /// <summary>
    /// Puts the word label back to "..." with the search icon. Called at GUI setup, on an empty
    /// word, and three seconds after a word.
    /// </summary>
    void ResetLastWord()
    {
        if (m_ngui_game_screen != null)
        {
            m_ngui_game_screen.m_word_label.text = "...";
            m_ngui_game_screen.ShowSearch();
        }
    }

    /// <summary>
    /// Every goal must reach its target at the same index in m_targets. An ENDLESS or unlisted goal
    /// always makes this false, so endless levels never win through here. An empty goal list counts
    /// as won.
    /// </summary>
    private bool CheckForVictory()
    {
        bool has_won = true;

        //Check if all goals are complete
        for(int i=0; i<m_level.m_goals.Length; i++)
        {
            switch(m_level.m_goals[i])
            {
                case GoalType.COLLECT:
                    
                    if (m_board.GetLetterCount() < m_level.m_targets[i])
                    {
                        has_won = false;
                    }
                    
                    break;

                case GoalType.SPECIAL:

                    if (m_board.GetSpecialLetterCount() < m_level.m_targets[i])
                    {
                        has_won = false;
                    }

                    break;

                case GoalType.WORDS:
                   
                    if (m_board.GetWordCount() < m_level.m_targets[i])
                    {
                        has_won = false;
                    }

                    break;

                case GoalType.SCORE:

                    if (m_board.GetScore() < m_level.m_targets[i])
                    {
                        has_won = false;
                    }
                    
                    break;

                case GoalType.LENGTH:

                    // Same count as WORDS. Words shorter than the LENGTH criterion are handled by
                    // the minimum length OnLoad set on the dictionary.
                    if (m_board.GetWordCount() < m_level.m_targets[i])
                    {
                        has_won = false;
                    }

                    break;

                case GoalType.ENDLESS:
                default:

                    has_won = false;

                    break;
            }
        }

        return has_won;
    }
    
    /// <summary>
    /// Ends a numbered level. It stops the board and clears it, stops the background tween, lets
    /// the screen sleep again, plays victory or loss music, records the result and unlocks the next
    /// level on a win, then starts the game-over menu sequence.
    /// </summary>
    private void GameOver()
    {
        m_game_over = true;
        m_board.Disable();
        m_board.ClearBoard();
        LeanTween.cancel(GameObject.Find("NGUI_Background_Sprite"));
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        //Check if game over because of goal completion
        bool completed = CheckForVictory();

        if (!completed)
        {
            AudioManager.PlayMusic(m_music_loss);
        }
        else
        {
            AudioManager.PlayMusic(m_music_victory);
            
            //Set highscore for level
            if (m_timer_start == 0f)
            {
                // Both branches store the negated elapsed seconds. Counting up to 95 s stores -95,
                // and a 300 s countdown stopped at 120 s stores 120 - 300 = -180, so a higher
                // value means a faster finish.
                SaveData.SetHighScore(m_level.m_id, (int)(0 - m_timer));
            }
            else
            {
                SaveData.SetHighScore(m_level.m_id, (int)(m_timer - m_timer_start));
            }

            //Unlock next level
            SaveData.AddLevel(m_level.m_id + 1, true);
        }

        //Show the gameover message and GUI
        StartCoroutine(ShowGameOverMenu(completed));
    }

    /// <summary>
    /// End handler for ids of zero or below. The board score is the high score, and the menu is
    /// always shown as not won, so its button reads "TRY AGAIN".
    /// </summary>
    private void EndlessOver()
    {
        m_game_over = true;
        m_board.Disable();
        m_board.ClearBoard();
        LeanTween.cancel(GameObject.Find("NGUI_Background_Sprite"));
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        AudioManager.PlayMusic(m_music_victory);

        SaveData.SetHighScore(m_level.m_id, m_board.GetScore());

        //Show the gameover message and GUI
        StartCoroutine(ShowGameOverMenu(false));
    }

    /// <summary>
    /// Disabling the board stops Update's timer and checks. A time scale of zero also freezes
    /// scaled-time waits and Invoke calls until Unpause or a menu button sets it back to 1.
    /// </summary>
    void Pause()
    {
        m_board.Disable();
        Time.timeScale = 0f;
        LeanTween.cancel(GameObject.Find("NGUI_Background_Sprite"));
        Screen.sleepTimeout = SleepTimeout.SystemSetting;

        ShowPauseMenu();
    }

    /// <summary>
    /// Reverses Pause and clears the word entries ShowPauseMenu added to the scroll grid, so
    /// pausing again does not list the words twice.
    /// </summary>
    void Unpause()
    {
        //Destroy the old elements
        foreach(UIWidget widget in m_ngui_game_screen.m_scroll_grid.GetComponentsInChildren<UIWidget>())
        {
            NGUITools.Destroy(widget.gameObject);
        }

        NGUIManager.ActivateWidget(m_ngui_game_screen.m_menu, false);
        m_board.Enable();
        Time.timeScale = 1f;
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
        m_ngui_game_screen.EnablePauseButton(true);
    }

    /// <summary>
    /// Called through Invoke from OnClick_MainMenu after the quit button's cleanup.
    /// </summary>
    public void MainMenu()
    {
        AudioManager.PlayMusic(m_music_loading);
        SceneManager.LoadScene("Scene_000_TitleScreen");
    }

    /// <summary>
    /// NGUI onPress passes true on press and false on release. This and the other button handlers
    /// act only on release.
    /// </summary>
    public void OnClick_MainMenu(GameObject go, bool state)
    {
        if (!state)
        {
            //Save report for Endless
            if (m_level.m_id == -1)
            {
                // Only id -1 saves its score when quitting to the menu.
                SaveData.SetHighScore(m_level.m_id, m_board.GetScore());
            }

            m_board.ClearBoard();
            // The time scale is restored before the delayed Invoke, which runs on scaled time and
            // would not fire while still paused.
            Time.timeScale = 1f;
            NGUIManager.DestroyWidget("NGUI_GameScreen");
            NGUIManager.DestroyWidget("NGUI_InfoScreen");
            NGUIManager.DestroyWidget("NGUI_BackgroundShader");

            Invoke("MainMenu", 0.6f);
        }
    }

    /// <summary>
    /// The resume button resumes play while the level is running. Once m_game_over is set, it
    /// reloads this scene for the next level after a win or the same level after a loss.
    /// </summary>
    public void OnClick_Resume(GameObject go, bool state)
    {
        if (!state)
        {
            //Unpause
            if (!m_game_over)
            {
                Unpause();
            }
            //Restart/Continue Level
            else
            {
                int next_level_id = m_level.m_id;
                Hashtable next_level_parameters = new Hashtable();
                
                //Unlock next level
                if (CheckForVictory())
                {
                    // After a win, a new parameter table is built holding the next LevelType.
                    // After a loss, the original table is reused unchanged.
                    next_level_id = m_level.m_id + 1;
                    next_level_parameters["m_level"] = LevelManager.GetLevel(next_level_id);
                }
                else next_level_parameters = m_level_parameters;

                // The attempt is counted against whichever level is about to load.
                SaveData.IncrementAttempts(next_level_id);

                //Reset the time freeze
                Time.timeScale = 1f;

                //Destroy the old elements
                NGUIManager.DestroyWidget("NGUI_GameScreen");
                NGUIManager.DestroyWidget("NGUI_InfoScreen");
                NGUIManager.DestroyWidget("NGUI_BackgroundShader");

                //Load the level
                AudioManager.PlayMusic(m_music_loading, 3f);
                // Reloads this same scene, so OnLoad runs again with the chosen parameters.
                SceneManager.LoadScene("Scene_001_Standard", next_level_parameters);
            }
        }
    }

    public void OnClick_Pause(GameObject go, bool state)
    {
        if (!state)
        {
            Pause();
        }
    }

    /// <summary>
    /// Fills the shared menu panel for pausing: title, goal text, a "RESUME" label on the resume
    /// button, and the list of words found with their points.
    /// </summary>
    public void ShowPauseMenu()
    {
        m_ngui_game_screen.EnablePauseButton(false);
        NGUIManager.ActivateWidget(m_ngui_game_screen.m_menu);

        m_ngui_game_screen.m_menu_label.text = "PAUSED";
        m_ngui_game_screen.m_menu_goal_label.text = string.Empty;

        if (m_level.m_mode == ModeType.PUZZLE)
        {
            Puzzle? current_puzzle = LevelManager.GetPuzzle(m_level.m_id);
            // Puzzle levels show one fixed goal, with the puzzle's hint added on a new line when
            // LevelManager returns a puzzle.
            m_ngui_game_screen.m_menu_goal_label.text += "COLLECT ALL CANDY" + (current_puzzle != null ? ":\n" + current_puzzle.Value.m_hint : string.Empty);
        }
        else
        {
            for (int i = 0; i < m_level.m_goals.Length; i++)
            {
                // Puts each goal on its own line, without a leading newline before the first goal.
                if (i > 0) m_ngui_game_screen.m_menu_goal_label.text += "\n";

                switch (m_level.m_goals[i])
                {
                    case GoalType.ENDLESS:
                        m_ngui_game_screen.m_menu_goal_label.text += "ENDLESS!";
                        break;
                    case GoalType.COLLECT:
                        m_ngui_game_screen.m_menu_goal_label.text += "COLLECT " + m_level.m_targets[i] + " CANDY";
                        break;
                    case GoalType.SPECIAL:
                        m_ngui_game_screen.m_menu_goal_label.text += "COLLECT " + m_level.m_targets[i] + " SPECIAL CANDY";
                        break;
                    case GoalType.WORDS:
                        m_ngui_game_screen.m_menu_goal_label.text += "FIND " + m_level.m_targets[i] + " WORDS";
                        break;
                    case GoalType.SCORE:
                        m_ngui_game_screen.m_menu_goal_label.text += "SCORE " + m_level.m_targets[i] + " POINTS";
                        break;
                    case GoalType.LENGTH:
                        // LENGTH lines show both the word target and the minimum length, for
                        // example "FIND 5 WORDS OF LENGTH 6+".
                        m_ngui_game_screen.m_menu_goal_label.text += "FIND " + m_level.m_targets[i] + " WORDS OF LENGTH " + m_level.m_criteria[i] + "+";
                        break;
                }
            }
        }
        
        m_ngui_game_screen.m_resume_button.GetComponentInChildren<UILabel>().text = "RESUME";

        //Add List of words found to menu
        List<string> words = m_board.GetWordsFound();
        // The scroll bar is enabled only when there are more than eight words to list.
        m_ngui_game_screen.m_scroll_bar.enabled = (words.Count > 8);

        for (int i = 0; i < words.Count; i++)
        {
            m_ngui_game_screen.AddWordToMenu(i, words[i], WordBoard.GetWordPoints(words[i]));
        }

    }

    /// <summary>
    /// Timed end sequence: after 0.25 s the info screen flies in with the result, stays three
    /// seconds, flies up, and after another 0.25 s the menu opens with the goals and the words
    /// found. These are scaled-time waits, so they rely on the time scale not being zero.
    /// </summary>
    public IEnumerator ShowGameOverMenu(bool _victory = false)
    {
        yield return new WaitForSeconds(0.25f);
        m_ngui_info_screen.Reset();
        if (_victory)
        {
            m_ngui_info_screen.m_center_large_label.text = "VICTORY!";
        }
        else
        {
            m_ngui_info_screen.m_center_large_label.text = "GAME OVER!";
        }

        NGUIManager.MoveWidgetOnscreen("NGUI_InfoScreen");

        yield return new WaitForSeconds(3f);
        NGUIManager.MoveWidgetOffscreen("NGUI_InfoScreen", NGUIDirection.Up);

        yield return new WaitForSeconds(0.25f);
        NGUIManager.ActivateWidget(m_ngui_game_screen.m_menu);

        if (_victory)
        {
            m_ngui_game_screen.m_menu_label.text = "VICTORY!";
        }
        else m_ngui_game_screen.m_menu_label.text = "GAME OVER";

        m_ngui_game_screen.m_menu_goal_label.text = string.Empty;

        if (m_level.m_mode == ModeType.PUZZLE)
        {
            Puzzle? current_puzzle = LevelManager.GetPuzzle(m_level.m_id);
            m_ngui_game_screen.m_menu_goal_label.text += "COLLECT ALL CANDY" + (current_puzzle != null ? ":\n" + current_puzzle.Value.m_hint : string.Empty);
        }
        else
        {
            for (int i = 0; i < m_level.m_goals.Length; i++)
            {
                if (i > 0) m_ngui_game_screen.m_menu_goal_label.text += "\n";

                switch (m_level.m_goals[i])
                {
                    case GoalType.ENDLESS:
                        m_ngui_game_screen.m_menu_goal_label.text += "ENDLESS!";
                        break;
                    case GoalType.COLLECT:
                        m_ngui_game_screen.m_menu_goal_label.text += "COLLECT " + m_level.m_targets[i] + " CANDY";
                        break;
                    case GoalType.SPECIAL:
                        m_ngui_game_screen.m_menu_goal_label.text += "COLLECT " + m_level.m_targets[i] + " SPECIAL CANDY";
                        break;
                    case GoalType.WORDS:
                        m_ngui_game_screen.m_menu_goal_label.text += "FIND " + m_level.m_targets[i] + " WORDS";
                        break;
                    case GoalType.SCORE:
                        m_ngui_game_screen.m_menu_goal_label.text += "SCORE " + m_level.m_targets[i] + " POINTS";
                        break;
                    case GoalType.LENGTH:
                        m_ngui_game_screen.m_menu_goal_label.text += "FIND " + m_level.m_targets[i] + " WORDS OF LENGTH " + m_level.m_criteria[i] + "+";
                        break;
                }
            }
        }
        
        if (_victory)
        {
            // After a win the button offers the next level only if LevelManager has one. Otherwise
            // the button is disabled, because OnClick_Resume would try to load a missing id.
            if (LevelManager.HasLevel(m_level.m_id + 1))
            {
                m_ngui_game_screen.m_resume_button.GetComponentInChildren<UILabel>().text = "NEXT LEVEL";
            }
            else
            {
                m_ngui_game_screen.m_resume_button.isEnabled = false;
            }
        }
        else
        {
            m_ngui_game_screen.m_resume_button.GetComponentInChildren<UILabel>().text = "TRY AGAIN";
        }

        //Add List of words found to menu
        List<string> words = m_board.GetWordsFound();
        m_ngui_game_screen.m_scroll_bar.enabled = (words.Count > 8);

        for (int i = 0; i < words.Count; i++)
        {
            m_ngui_game_screen.AddWordToMenu(i, words[i], WordBoard.GetWordPoints(words[i]));
        }
    }

    public void ShowTutorial(TUTORIAL _tutorial)
    {
        // The tutorial widget is created in the foreground, and its completion callback destroys
        // it before starting SetupGUI. That makes dismissing the tutorial the step that begins
        // play.
        tutorials_screen = NGUIManager.AddWidgetToForeground("NGUI_Tutorials_Screen", m_prefab_ngui_tutorials).GetComponent<NGUI_Tutorials>();
        tutorials_screen.ShowTutorial(_tutorial, delegate (GameObject _go2, bool _state2)
        {
            NGUIManager.DestroyWidget("NGUI_Tutorials_Screen");
            StartCoroutine(SetupGUI());
        });
    }

    /// <summary>
    /// Numbered levels play their mode's track with true and no callback. Endless levels start a
    /// random track and pass false plus SwitchLevelMusic, so AudioManager is given a way to move on
    /// through the tracks.
    /// </summary>
    public void StartLevelMusic()
    {
        //Endless Mode
        if (m_level.m_id < 0)
        {
            // Random.Range with int arguments excludes the upper bound, so one of ModeType values
            // 0 to 3 is picked. Any value without its own case falls back to DROP.
            m_current_music = (ModeType)UnityEngine.Random.Range(0, 4);

            switch (m_current_music)
            {
                case ModeType.DROP:
                default:
                    AudioManager.PlayMusic(m_music_drop, 2, false, 1, 1, SwitchLevelMusic);
                    break;
                case ModeType.TIMED:
                    AudioManager.PlayMusic(m_music_timed, 2, false, 1, 1, SwitchLevelMusic);
                    break;
                case ModeType.PUZZLE:
                    AudioManager.PlayMusic(m_music_puzzle, 2, false, 1, 1, SwitchLevelMusic);
                    break;
                case ModeType.CLASSIC:
                    AudioManager.PlayMusic(m_music_classic, 2, false, 1, 1, SwitchLevelMusic);
                    break;
                case ModeType.WALL:
                    AudioManager.PlayMusic(m_music_wall, 2, false, 1, 1, SwitchLevelMusic);
                    break;
            }
        }
        else
        {
            m_current_music = m_level.m_mode;

            switch (m_current_music)
            {
                case ModeType.DROP:
                default:
                    AudioManager.PlayMusic(m_music_drop, 2, true);
                    break;
                case ModeType.TIMED:
                    AudioManager.PlayMusic(m_music_timed, 2, true);
                    break;
                case ModeType.PUZZLE:
                    AudioManager.PlayMusic(m_music_puzzle, 2, true);
                    break;
                case ModeType.CLASSIC:
                    AudioManager.PlayMusic(m_music_classic, 2, true);
                    break;
                case ModeType.WALL:
                    AudioManager.PlayMusic(m_music_wall, 2, true);
                    break;
            }
        }
    }
    /// <summary>
    /// Steps the endless music to the next ModeType, passing itself again as the callback. It does
    /// nothing once the board is null or inactive, which ends the chain after the level ends.
    /// </summary>
    public void SwitchLevelMusic()
    {
        if(m_board != null && m_board.IsActive())
        {
            // The increment changes the field before the switch. Any value with no case, such as
            // one past the last mode, wraps back to DROP and resets the field.
            switch (++m_current_music)
            {
                case ModeType.DROP:
                    AudioManager.PlayMusic(m_music_drop, 2, false, 1, 1, SwitchLevelMusic);
                    break;
                default:
                    m_current_music = ModeType.DROP;
                    AudioManager.PlayMusic(m_music_drop, 2, false, 1, 1, SwitchLevelMusic);
                    break;
                case ModeType.TIMED:
                    AudioManager.PlayMusic(m_music_timed, 2, false, 1, 1, SwitchLevelMusic);
                    break;
                case ModeType.PUZZLE:
                    AudioManager.PlayMusic(m_music_puzzle, 2, false, 1, 1, SwitchLevelMusic);
                    break;
                case ModeType.CLASSIC:
                    AudioManager.PlayMusic(m_music_classic, 2, false, 1, 1, SwitchLevelMusic);
                    break;
                case ModeType.WALL:
                    AudioManager.PlayMusic(m_music_wall, 2, false, 1, 1, SwitchLevelMusic);
                    break;
            }
        }
    }

    /// <summary>
    /// A yield return cannot appear inside a try block that has a catch clause, so the work is
    /// split into two guarded blocks around the three-second wait. An exception in the first block
    /// is logged, and the second block still runs.
    /// </summary>
    public IEnumerator SetupGUI()
    {
        try
        {
            StartLevelMusic();
            ResetLastWord();

            //Instantiate the background shader
            NGUIManager.AddWidgetToBackground("NGUI_BackgroundShader", m_ngui_background_shader_prefab);

            //Instantiate the game screen
            m_ngui_game_screen = NGUIManager.AddWidgetToForeground("NGUI_GameScreen", m_ngui_game_screen_prefab).GetComponent<NGUI_GameScreen>();
            // These handlers are added with += on each SetupGUI run, using NGUIManager's event
            // table for the named buttons.
            NGUIManager.c_events["NGUI_Game_Pause_Button"].onPress += OnClick_Pause;
            NGUIManager.c_events["NGUI_Game_Quit_Button"].onPress += OnClick_MainMenu;
            NGUIManager.c_events["NGUI_Game_Resume_Button"].onPress += OnClick_Resume;

            //Instantiate the info screen
            m_ngui_info_screen = NGUIManager.AddWidgetToForeground("NGUI_InfoScreen", m_ngui_info_screen_prefab).GetComponent<NGUI_InfoScreen>();

            //Place NGUI off screen
            NGUIManager.SetWidgetOffscreen("NGUI_InfoScreen", NGUIDirection.Up);
            // The bars start off screen so they can slide in after the intro, when the board is
            // filled.
            NGUIManager.SetObjectOffscreen(m_ngui_game_screen.m_top_bar.gameObject, NGUIDirection.Up);
            NGUIManager.SetObjectOffscreen(m_ngui_game_screen.m_bottom_bar.gameObject, NGUIDirection.Down);

            //Write goal
            m_ngui_info_screen.m_center_small_label.text = string.Empty;

            if (m_level.m_mode == ModeType.PUZZLE)
            {
                Puzzle? current_puzzle = LevelManager.GetPuzzle(m_level.m_id);
                // Same goal text as the menus, written to the small center label of the intro info
                // screen.
                m_ngui_info_screen.m_center_small_label.text += "COLLECT ALL CANDY" + ((current_puzzle != null) ? ":\n" + current_puzzle.Value.m_hint : string.Empty);
            }
            else
            {
                for (int i = 0; i < m_level.m_goals.Length; i++)
                {
                    if (i > 0) m_ngui_info_screen.m_center_small_label.text += "\n";

                    switch (m_level.m_goals[i])
                    {
                        case GoalType.ENDLESS:
                            m_ngui_info_screen.m_center_small_label.text += "ENDLESS!";
                            break;
                        case GoalType.COLLECT:
                            m_ngui_info_screen.m_center_small_label.text += "COLLECT " + m_level.m_targets[i] + " CANDY";
                            break;
                        case GoalType.SPECIAL:
                            m_ngui_info_screen.m_center_small_label.text += "COLLECT " + m_level.m_targets[i] + " SPECIAL CANDY";
                            break;
                        case GoalType.WORDS:
                            m_ngui_info_screen.m_center_small_label.text += "FIND " + m_level.m_targets[i] + " WORDS";
                            break;
                        case GoalType.SCORE:
                            m_ngui_info_screen.m_center_small_label.text += "SCORE " + m_level.m_targets[i] + " POINTS";
                            break;
                        case GoalType.LENGTH:
                            m_ngui_info_screen.m_center_small_label.text += "FIND " + m_level.m_targets[i] + " WORDS OF LENGTH " + m_level.m_criteria[i] + "+";
                            break;
                    }

                }
            }
            
            //Fly GUI on screen
            NGUIManager.MoveWidgetOnscreen("NGUI_InfoScreen");

            //Waiting before hiding new GUI
        }
        catch (Exception e)
        {
            DebugManager.Error("SetupGUI", e);
        }

        yield return new WaitForSeconds(3f);

        try
        {
            //Fly GUI off screen
            NGUIManager.MoveWidgetOffscreen("NGUI_InfoScreen", NGUIDirection.Up);

            NGUIManager.MoveObjectOnscreen(m_ngui_game_screen.m_top_bar.gameObject);
            NGUIManager.MoveObjectOnscreen(m_ngui_game_screen.m_bottom_bar.gameObject);
            
            // The board is filled only after the intro panel leaves, and then enabled. Update's
            // timer and end checks start from this point.
            SetupBoard();
            
            m_board.Enable();
            // Stops the device from sleeping while playing. Pause, GameOver and EndlessOver set it
            // back to the system setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        catch (Exception e)
        {
            DebugManager.Error("SetupGUI", e);
        }
    }
}
