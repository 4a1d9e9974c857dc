/*
 * Checks LevelManager's catalogue and WordDictionary directly, without a scene. It covers which
 * level ids exist, that each puzzle level's cells are distinct and its first target equals its
 * non-blank letter count, which letters count as special per goal group and level, and how the
 * dictionary matches and cleans words.
 */
using System;
using System.Collections.Generic;
using Xunit;

/// <summary>
/// The level catalogue, its puzzles and special letters, and the word dictionary.
/// </summary>
public class LevelTests
{
	[Fact]
	public void LevelsRunFromOneToFiftyPlusEndless()
	{
		Assert.True(LevelManager.HasLevel(-1) && LevelManager.HasLevel(50));
		Assert.False(LevelManager.HasLevel(0) || LevelManager.HasLevel(51));
		// Assert.Throws needs the exact type, so GetLevel must throw a plain Exception for an id
		// it does not have.
		Assert.Throws<Exception>(() => LevelManager.GetLevel(51));
	}

	[Fact]
	public void EachPuzzleFillsItsCellsOnceAndItsGoalCountsTheLetters()
	{
		foreach (int id in new[] { 10, 20, 30, 40, 50 })
		{
			Puzzle puzzle = LevelManager.GetPuzzle(id).Value;
			HashSet<(int, int)> cells = new HashSet<(int, int)>();
			int letters = 0;
			foreach (PuzzleWord word in puzzle.c_words)
			{
				foreach (PuzzleLetter letter in word.c_letters)
				{
					Assert.True(cells.Add((letter.m_row, letter.m_col)), "level " + id + " repeats a cell");
					// Blank letters take a cell but are left out of the count compared with the
					// first target.
					if (letter.m_letter.Trim() != string.Empty) letters++;
				}
			}
			Assert.Equal(LevelManager.GetLevel(id).m_targets[0], letters);
		}
		// Level 11 has no puzzle, so GetPuzzle must give null rather than throw.
		Assert.Null(LevelManager.GetPuzzle(11));
	}

	[Fact]
	public void SpecialLettersFollowTheGoalsGroup()
	{
		Assert.True(LevelManager.isSpecialLetter(6, "Q"));
		Assert.False(LevelManager.isSpecialLetter(6, "A"));
		Assert.True(LevelManager.isSpecialLetter(99, "!"));
		Assert.False(LevelManager.isSpecialLetter(99, "A"));

		Assert.True(LevelManager.GetLevel(24).isSpecialLetter("E"));   // SPECIAL goal, score letters
		Assert.False(LevelManager.GetLevel(24).isSpecialLetter("I"));
		Assert.False(LevelManager.GetLevel(2).isSpecialLetter("E"));   // no SPECIAL goal
	}

	[Fact]
	public void DictionaryReadsQAsQuCleansWordsAndKeepsTheMinimumLength()
	{
		WordDictionary dictionary = new WordDictionary(new[] { "quit", "at", "cowboy" });
		// "quit" is stored, so QIT matches it with Q read as QU. The hyphen and the "!" are
		// dropped before lookup.
		Assert.True(dictionary.IsWordInDictionary("QIT"));
		Assert.True(dictionary.IsWordInDictionary("cow-boy!"));
		Assert.Equal("COWBOY", dictionary.CleanWord("cow-boy!"));
		Assert.False(dictionary.IsWordInDictionary("AT"));
		// The minimum length is read at each lookup, so changing the field takes effect at once: 2
		// admits AT and 5 rejects QIT.
		dictionary.m_min_word_length = 2;
		Assert.True(dictionary.IsWordInDictionary("AT"));
		dictionary.m_min_word_length = 5;
		Assert.False(dictionary.IsWordInDictionary("QIT"));
	}
}
