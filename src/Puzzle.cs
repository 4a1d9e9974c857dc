/*
 * Plain data structs describe one puzzle. A Puzzle holds an id, a hint and its words. Each
 * PuzzleWord holds its text and its letters, and each PuzzleLetter holds one letter with its row
 * and column, which default to -1.
 */
using UnityEngine;



// holds the structure of a puzzle with the words and row/col location
public struct Puzzle
{
	public int m_id;
	public string m_hint;
	public PuzzleWord[] c_words;

	public Puzzle(int _id, string _hint, PuzzleWord[] _words)
	{
		this.m_id = _id;
		this.m_hint = _hint;
		this.c_words = _words;
	}
}

public struct PuzzleWord
{
	public string m_word;
	public PuzzleLetter[] c_letters;

	public PuzzleWord(string _word, PuzzleLetter[] _letters)
	{
		this.m_word = _word;
		this.c_letters = _letters;
	}
}

public struct PuzzleLetter
{
	public string m_letter;
	public int m_row, m_col;
	
	public PuzzleLetter(int _r = -1, int _c = -1, string _letter = "")
	{
		this.m_row = _r;
		this.m_col = _c;
		this.m_letter = _letter;
	}
}
