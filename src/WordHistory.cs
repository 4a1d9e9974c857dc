/*
 * Keeps formed words on a stack. Each Word is built from an ArrayList of Letter objects: it joins
 * their text in pick order and sorts their positions by row. AddWord pushes a word and raises the
 * count, GetLastWord pops one and lowers it, and enumeration yields the most recent word first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

class WordHistory:IEnumerable
{

	public class LetterPosition
	{
		public string m_letter;
		public Vector2 m_position;

		public LetterPosition(string _letter, Vector2 _position)
		{
			m_letter = _letter;
			m_position = _position;
		}
	}

	public class Word:IEnumerable
	{
		public class ReverseLetterRows:IComparer<Vector2>
		{
			public ReverseLetterRows(){}

			int IComparer<Vector2>.Compare (Vector2 x, Vector2 y)
			{
				// Positions sort by y ascending, then by x descending within a row; for example,
				// (1,0) comes before (0,0).
				if (x.y.CompareTo (y.y) != 0) {
					return x.y.CompareTo (y.y);
				} else if (x.x.CompareTo (y.x) != 0) {
					return -1 * x.x.CompareTo (y.x);
				} else {
					return 0;
				}
			}
		}

		private string m_word = string.Empty;
		private SortedList<Vector2, LetterPosition> c_letters = new SortedList<Vector2, LetterPosition> (new ReverseLetterRows ());


		public Word(ArrayList _word)
		{
			foreach (Letter letter in _word) {
				m_word = m_word + letter.m_text;
				// A second letter at the same position makes SortedList.Add throw.
				c_letters.Add (letter.GetPosition (), new LetterPosition (letter.m_text, letter.GetPosition ()));
			}
		}

		#region IEnumerable implementation
		IEnumerator IEnumerable.GetEnumerator ()
		{
			// Letters come out in position order, not in the order that GetWord returns.
			return c_letters.Values.GetEnumerator ();
		}
		#endregion

		public string GetWord()
		{
			return m_word;
		}
	}

	private int m_word_count = 0;
	private Stack<Word> c_word_history = new Stack<Word> ();
	
	public WordHistory(){}

	#region IEnumerable implementation

	IEnumerator IEnumerable.GetEnumerator ()
	{
		return c_word_history.GetEnumerator ();
	}

	#endregion

	public void AddWord(ArrayList _wordlist)
	{
		AddWord (new Word (_wordlist));
	}

	public void AddWord(Word _word)
	{
		m_word_count++;
		c_word_history.Push (_word);
	}

	public Word GetLastWord()
	{
		m_word_count--;
		return c_word_history.Pop ();
	}

	public int GetWordCount()
	{
		return m_word_count;
	}
}
