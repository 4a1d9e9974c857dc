using System.Collections.Generic;
using System;
using UnityEngine;

public class WordDictionary
{

	public int m_min_word_length;
	string[] c_word_array;
	HashSet<string> c_words;
	HashSet<char> c_letters;

	public class SortByLength : IComparer<string>
	{
		public SortByLength()
		{
		}

		#region IComparer[string] implementation

		int IComparer<string>.Compare (string _first, string _second)
		{
			if (_first.Length.CompareTo (_second.Length) != 0) {
				return _first.Length.CompareTo (_second.Length);
			} else if (_first.CompareTo (_second) != 0) {
				return _first.CompareTo (_second);
			} else {
				return 0;
			}
		}
		#endregion
	}

	public WordDictionary(string[] _words)
	{
		m_min_word_length = 3;

		c_letters = new HashSet<char>();
		c_letters.Add ('A');
		c_letters.Add ('B');
		c_letters.Add ('C');
		c_letters.Add ('D');
		c_letters.Add ('E');
		c_letters.Add ('F');
		c_letters.Add ('G');
		c_letters.Add ('H');
		c_letters.Add ('I');
		c_letters.Add ('J');
		c_letters.Add ('K');
		c_letters.Add ('L');
		c_letters.Add ('M');
		c_letters.Add ('N');
		c_letters.Add ('O');
		c_letters.Add ('P');
		c_letters.Add ('Q');
		c_letters.Add ('R');
		c_letters.Add ('S');
		c_letters.Add ('T');
		c_letters.Add ('U');
		c_letters.Add ('V');
		c_letters.Add ('W');
		c_letters.Add ('X');
		c_letters.Add ('Y');
		c_letters.Add ('Z');

		c_word_array = _words;
		c_words = new HashSet<string> (_words, StringComparer.OrdinalIgnoreCase);
	}

	// We need to "clean" the word by removing all characters that aren't 
	// in our letters hashset.  So a word like "COWBOY%£^*!%" would become
	// "COWBOY"
	public string CleanWord(string _word)
	{
		string local_clean_word = string.Empty;
		foreach (char character in _word) {
			if (c_letters.Contains (Char.ToUpper (character))) {
				local_clean_word += Char.ToUpper (character);
			}
		}

		return local_clean_word;
	}

	// Here we verify that the word we have been passed is indeed a word
	// We just check to see if it's in the HashSet. We also have a special
	// case for the letter 'Q' since a 'Q' may stand for 'QU'.
	public bool IsWordInDictionary(string _word)
	{
		bool to_return = false;
		string local_clean_word = CleanWord (_word);
		
		if (c_words != null)
		{
			if (c_words.Contains (local_clean_word) && local_clean_word.Length >= this.m_min_word_length) {
				to_return = true;
			}
			else if (local_clean_word.Contains ("Q")) {
				string replacement_word = local_clean_word.Replace ("Q", "QU");
				if(c_words.Contains(replacement_word) && replacement_word.Length >= this.m_min_word_length) {
					to_return = true;
				}
			}
		}

		return to_return;
	}

	// Here we simply return a word from our array. Depending on who calls
	// this method, the _random parameter may be passed in or it may not.
	public string GetRandomWord(FastRandom _random = null)
	{
		if (_random != null) {
			return (c_word_array != null ? c_word_array [_random.Next (0, c_word_array.Length)] : null);
		} else {
			return (c_word_array != null ? c_word_array [UnityEngine.Random.Range (0, c_word_array.Length)] : null);
		}
	}

	// Here we try to return a random word with a certain number of letters.
	public string GetRandomWord(int _length, FastRandom _random = null)
	{
		HashSet<string> local_temp_words = new HashSet<string> (c_words, StringComparer.OrdinalIgnoreCase);
		m_length = _length;
		local_temp_words.RemoveWhere(IsNotWordLength);

		string return_word = null;
		if (local_temp_words.Count > 0) {
			int local_random_index = (_random == null ?
				UnityEngine.Random.Range(1, local_temp_words.Count + 1) :
				_random.Next(1, local_temp_words.Count + 1));
			int counter = 0;
			foreach (string word in local_temp_words) {
				return_word = word;
				counter++;
				if(counter == local_random_index)
					break;
			}
		}

		return return_word;
	}

	int m_length;
	bool IsNotWordLength(string _word)
	{
		if (_word.Length != m_length) {
			return true;
		} else {
			return false;
		}
	}
}
