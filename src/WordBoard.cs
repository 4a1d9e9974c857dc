using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

// WordBoard.cs: the board of letter blocks, the words swiped on it and the blocks that drop onto it

public class WordBoard : MonoBehaviour
{
    /// <summary>
    /// One die of six letter faces; a dropped block rolls one and keeps it in Letter.m_dice.
    /// </summary>
    public class Dice
    {
        public string[] c_faces;

        /// <summary>
        /// Initializes a new instance of the <see cref="WordBoard.Dice"/> class.
        /// </summary>
        /// <param name="_faces">The six faces, one letter each.</param>
        public Dice(string _faces)
        {
            this.c_faces = new string[_faces.Length];
            for (int i = 0; i < _faces.Length; i++)
            {
                this.c_faces[i] = _faces[i].ToString();
            }
        }

        /// <summary>
        /// Roll the die.
        /// </summary>
        /// <returns>The face on top.</returns>
        /// <param name="_random">Random generator.</param>
        public string Roll(FastRandom _random)
        {
            return this.c_faces[_random.Next(0, this.c_faces.Length)];
        }
    }

    // dice sets: easy dice carry more vowels and common consonants
    private static readonly Dice[] EASY_DICE = new Dice[] {
        new Dice("AAEIOU"), new Dice("AEEIOY"), new Dice("EEIOUA"), new Dice("RSTLNE"),
        new Dice("TNSRLA"), new Dice("SRTNDE"), new Dice("LCDMNO"), new Dice("HPGBTS")
    };
    private static readonly Dice[] NORMAL_DICE = new Dice[] {
        new Dice("AEIOUY"), new Dice("AEEIOU"), new Dice("RSTLNE"), new Dice("DGLMNP"),
        new Dice("BCFHKW"), new Dice("TRSHCM"), new Dice("JQXZVY"), new Dice("NSTDLG")
    };

    public delegate void WordEvent(string _word, bool _valid);
    public delegate void GameOverEvent();

    /// <summary>
    /// Raised once, when a block drops onto a full column.
    /// </summary>
    public event GameOverEvent OnGameOver;

    // letter block prefab
    public Letter m_prefab_letter;

    // level settings
    public LevelType m_level;
    public Puzzle? m_puzzle = null;
    public FastRandom m_random = new FastRandom();
    public WordDictionary c_word_dictionary;

    // drop timing: seconds between drops, moving from the level's start to end speed over m_speed_interval seconds
    public float m_block_speed = 3.0f;
    public float m_speed_interval = 180.0f;
    public int m_block_starting_count = 12;

    private int m_width = 6;
    private int m_height = 8;
    private Letter[,] c_board = new Letter[8, 6];
    private List<Letter> c_blocks = new List<Letter>();
    private ArrayList c_word = new ArrayList();
    private WordHistory c_history = new WordHistory();
    private WordEvent m_on_word;

    private bool m_active = false;
    private bool m_remove_words = true;
    private bool m_game_over = false;
    private float m_elapsed = 0;
    private float m_drop_timer = 0;

    private int m_score = 0;
    private int m_letter_count = 0;
    private int m_special_count = 0;

    /// <summary>
    /// Points for a word of n letters (three or more): 5 x n x (n - 2), so 15, 40, 75, 120...
    /// </summary>
    /// <returns>The word's points.</returns>
    /// <param name="_word">Word.</param>
    public static int GetWordPoints(string _word)
    {
        int n = _word.Length;
        return 5 * n * (n - 2);
    }

    /// <summary>
    /// Sets the board dimensions.
    /// </summary>
    /// <param name="_width">Columns.</param>
    /// <param name="_height">Rows.</param>
    public void SetBoardDimensions(int _width, int _height)
    {
        this.m_width = _width;
        this.m_height = _height;
        this.c_board = new Letter[_height, _width];
    }

    /// <summary>
    /// Sets whether found words leave the board (and whether a word may be found again).
    /// </summary>
    /// <param name="_remove">If set to <c>true</c> remove words.</param>
    public void SetRemoveWords(bool _remove)
    {
        this.m_remove_words = _remove;
    }

    /// <summary>
    /// Hooks a callback for every submitted word.
    /// </summary>
    /// <param name="_callback">Callback.</param>
    public void HookOnWord(WordEvent _callback)
    {
        this.m_on_word += _callback;
    }

    public void Enable()
    {
        this.m_active = true;
    }

    public void Disable()
    {
        this.m_active = false;
    }

    public bool IsActive()
    {
        return this.m_active;
    }

    public bool IsInputActive()
    {
        return this.c_word.Count > 0;
    }

    public int GetBoardWidth()
    {
        return this.m_width;
    }

    public int GetBoardHeight()
    {
        return this.m_height;
    }

    public int GetScore()
    {
        return this.m_score;
    }

    public int GetLetterCount()
    {
        return this.m_letter_count;
    }

    public int GetSpecialLetterCount()
    {
        return this.m_special_count;
    }

    public int GetWordCount()
    {
        return this.c_history.GetWordCount();
    }

    /// <summary>
    /// Gets the words found, in the order found.
    /// </summary>
    /// <returns>The words found.</returns>
    public List<string> GetWordsFound()
    {
        List<string> words = new List<string>();
        foreach (WordHistory.Word word in this.c_history)
        {
            words.Insert(0, word.GetWord());
        }
        return words;
    }

    /// <summary>
    /// Gets the world x of a column; the board is centred on its transform, one unit a cell.
    /// </summary>
    public float GetColLocation(int _col)
    {
        return this.transform.position.x - (this.m_width - 1) / 2.0f + _col;
    }

    /// <summary>
    /// Gets the world y of a row; row 0 is the top.
    /// </summary>
    public float GetRowLocation(int _row)
    {
        return this.transform.position.y + (this.m_height - 1) / 2.0f - _row;
    }

    public Vector3 GetTopLocation()
    {
        return new Vector3(this.transform.position.x, this.transform.position.y + this.m_height / 2.0f, this.transform.position.z);
    }

    public Vector3 GetBottomLocation()
    {
        return new Vector3(this.transform.position.x, this.transform.position.y - this.m_height / 2.0f, this.transform.position.z);
    }

    /// <summary>
    /// Gets the block at a board position.
    /// </summary>
    /// <returns>The block, or null.</returns>
    /// <param name="_position">Row (x) and column (y).</param>
    public Letter GetBlock(Vector2 _position)
    {
        int row = (int)_position.x;
        int col = (int)_position.y;
        if (row < 0 || row >= this.m_height || col < 0 || col >= this.m_width)
        {
            return null;
        }
        return this.c_board[row, col];
    }

    /// <summary>
    /// Gets the number of blocks in a column.
    /// </summary>
    public int GetBoardDepth(int _col)
    {
        int depth = 0;
        for (int row = 0; row < this.m_height; row++)
        {
            if (this.c_board[row, _col] != null)
            {
                depth++;
            }
        }
        return depth;
    }

    /// <summary>
    /// Creates a pooled block.
    /// </summary>
    public void CreateBlock()
    {
        Letter block = Instantiate(this.m_prefab_letter);
        block.transform.parent = this.transform;
        block.transform.position = new Vector3(-1000, -1000, -1000);
        block.m_board = this;
        this.c_blocks.Add(block);
    }

    /// <summary>
    /// Gets the number of pooled blocks that are off the board and reset.
    /// </summary>
    public int GetBlocksAvailable()
    {
        return this.c_blocks.FindAll(IsFree).Count;
    }

    Letter GetFreeBlock()
    {
        return this.c_blocks.Find(IsFree);
    }

    static bool IsFree(Letter _block)
    {
        return _block.m_reset && !_block.ValidPosition();
    }

    /// <summary>
    /// Drops a rolled block onto a column's stack; a full column ends the game.
    /// </summary>
    /// <param name="_col">Column.</param>
    public void DropNewBlock(int _col)
    {
        int depth = this.GetBoardDepth(_col);
        if (depth >= this.m_height)
        {
            if (!this.m_game_over)
            {
                this.m_game_over = true;
                if (this.OnGameOver != null)
                {
                    this.OnGameOver();
                }
            }
            return;
        }

        Dice[] dice = (this.m_level.m_dice == DiceType.EASY) ? EASY_DICE : NORMAL_DICE;
        Dice die = dice[this.m_random.Next(0, dice.Length)];
        Letter block = this.PlaceBlock(this.m_height - 1 - depth, _col, die.Roll(this.m_random));
        if (block != null)
        {
            block.m_dice = die;
        }
    }

    /// <summary>
    /// Drops a given letter onto a board position (puzzles).
    /// </summary>
    public void DropNewBlock(int _row, int _col, string _letter)
    {
        this.PlaceBlock(_row, _col, _letter);
    }

    /// <summary>
    /// Drops a filler block onto a board position (puzzles).
    /// </summary>
    public void DropNewFiller(int _row, int _col)
    {
        Letter block = this.PlaceBlock(_row, _col, string.Empty);
        if (block != null)
        {
            block.SetType(LetterType.FILLER);
        }
    }

    Letter PlaceBlock(int _row, int _col, string _letter)
    {
        Letter block = this.GetFreeBlock();
        if (block == null)
        {
            return null;
        }

        block.m_text = _letter;
        block.m_dice = null;
        this.c_board[_row, _col] = block;
        block.DropOnBoard(_row, _col);
        block.SetType(this.m_level.isSpecialLetter(_letter) ? LetterType.SPECIAL : LetterType.NORMAL);
        return block;
    }

    /// <summary>
    /// Starts a word, or adds a letter adjacent to the last one.
    /// </summary>
    /// <param name="_letter">Letter.</param>
    public void AddBlockToWord(Letter _letter)
    {
        if (!this.m_active || !_letter.ValidPosition() || this.GetBlock(_letter.GetPosition()) != _letter || this.c_word.Contains(_letter))
        {
            return;
        }

        if (this.c_word.Count == 0 || ((Letter)this.c_word[this.c_word.Count - 1]).Adjacent(_letter))
        {
            this.c_word.Add(_letter);
            _letter.Activate();
        }
    }

    /// <summary>
    /// Removes every block from the board and drops the word being built.
    /// </summary>
    public void ClearBoard()
    {
        foreach (Letter letter in this.c_word)
        {
            letter.Deactivate();
        }
        this.c_word.Clear();

        for (int row = 0; row < this.m_height; row++)
        {
            for (int col = 0; col < this.m_width; col++)
            {
                if (this.c_board[row, col] != null)
                {
                    this.c_board[row, col].RemoveFromBoard();
                    this.c_board[row, col] = null;
                }
            }
        }
    }

    /// <summary>
    /// Submits the word built: a dictionary word scores, and leaves the board when words are removed.
    /// </summary>
    void SubmitWord()
    {
        ArrayList letters = this.c_word;
        this.c_word = new ArrayList();

        string word = string.Empty;
        foreach (Letter letter in letters)
        {
            word += letter.m_text;
            letter.Deactivate();
        }

        bool valid = this.c_word_dictionary != null && this.c_word_dictionary.IsWordInDictionary(word);
        if (valid && !this.m_remove_words)
        {
            valid = !this.GetWordsFound().Contains(word);
        }

        if (valid)
        {
            this.c_history.AddWord(letters);
            this.m_score += GetWordPoints(word);
            this.m_letter_count += letters.Count;
            foreach (Letter letter in letters)
            {
                if (letter.m_type == LetterType.SPECIAL)
                {
                    this.m_special_count++;
                }
            }

            if (this.m_remove_words)
            {
                this.RemoveLetters(letters);
            }
        }

        if (this.m_on_word != null)
        {
            this.m_on_word(word, valid);
        }
    }

    /// <summary>
    /// Removes letters from the board, collapses the letters above them, and refills the columns in WALL mode.
    /// </summary>
    void RemoveLetters(ArrayList _letters)
    {
        int[] removed = new int[this.m_width];
        foreach (Letter letter in _letters)
        {
            Vector2 position = letter.GetPosition();
            this.c_board[(int)position.x, (int)position.y] = null;
            removed[(int)position.y]++;
            letter.RemoveFromBoard();
        }

        for (int col = 0; col < this.m_width; col++)
        {
            int target = this.m_height - 1;
            for (int row = this.m_height - 1; row >= 0; row--)
            {
                Letter block = this.c_board[row, col];
                if (block != null)
                {
                    if (row != target)
                    {
                        this.c_board[row, col] = null;
                        this.c_board[target, col] = block;
                        block.Collapse(target, col);
                    }
                    target--;
                }
            }
        }

        if (this.m_level.m_mode == ModeType.WALL)
        {
            for (int col = 0; col < this.m_width; col++)
            {
                for (int i = 0; i < removed[col]; i++)
                {
                    this.DropNewBlock(col);
                }
            }
        }
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // a word is submitted once no touch is left
        if (this.c_word.Count > 0 && UICamera.activeTouches.Count == 0)
        {
            this.SubmitWord();
        }

        if (!this.m_active)
        {
            return;
        }

        if (this.m_level.m_mode == ModeType.DROP || this.m_level.m_mode == ModeType.TIMED)
        {
            this.m_elapsed += Time.deltaTime;
            this.m_block_speed = Mathf.Lerp(this.m_level.m_start_speed, this.m_level.m_end_speed, this.m_elapsed / this.m_speed_interval);

            this.m_drop_timer += Time.deltaTime;
            if (this.m_drop_timer >= this.m_block_speed)
            {
                this.m_drop_timer -= this.m_block_speed;
                this.DropNewBlock(this.m_random.Next(0, this.m_width));
            }
        }
    }
}
