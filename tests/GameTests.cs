/*
 * Plays the game scene end to end through the Game driver. Each test wipes the saved state with a
 * fresh Game.Start, unlocks levels in the profile, then restarts without wiping so that the
 * unlocks load, and enters a level. It then checks labels, the printed screen and the board's
 * blocks. The helpers read the board through WordBoard.GetBlock with cells written "row,col",
 * where row GetBoardHeight()-1 is the bottom. Path builds cell lists to swipe, Word and Block read
 * their letters, and Columns snapshots the board so that a test can compare it before and after a
 * swipe or a wait.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The game scene, played from the title through the menus: level start, words, falling
/// blocks, pause, victory and defeat, the endless challenge.
/// </summary>
public class GameTests
{
	[Fact]
	public void LevelStartCountsTheAttemptShowsTutorialAndGoalThenSetsTheBoardUpByMode()
	{
		Game.Start();
		// There is one level per tutorial close button (drop, classic, puzzle, wall), each with
		// the goal text it must show and the block count the board reports before it starts.
		var levels = new (int id, string next, string goal, int blocks)[] {
			(1, "NGUI_DROP_NEXT_BUTTON", "COLLECT 25 CANDY", 64), (5, "NGUI_CLASSIC_NEXT_BUTTON", "SCORE 200 POINTS", 32),
			(10, "NGUI_PUZZLE_NEXT_BUTTON", "COLLECT ALL CANDY:\\nALL THINGS SWEET", 64), (11, "NGUI_WALL_NEXT_BUTTON", "FIND 20 WORDS", 64) };
		foreach (var level in levels)
		{
			Game.Unlock(level.id);   // the newest level is the one centred in the list
			Game.Start(false);
			// Open is used rather than Game.PlayLevel so that the tutorial stays up and the board
			// can be checked while it is still inactive.
			Open(level.id);
			Assert.True(NGUIManager.HasWidget("NGUI_Tutorials_Screen"));
			Assert.False(Game.Board.IsActive());
			Assert.Equal(level.blocks, Game.Board.GetBlocksAvailable());
			Game.Press(level.next);
			Game.Wait(4);
			Assert.True(Game.Board.IsActive());
			// The level 10 goal holds the two characters backslash and n, not a line break.
			Assert.Contains("m_center_small_label \"" + level.goal + "\"", Game.Screen);
			string board = BoardText();
			// BoardText begins with the header "WordBoard", whose 9 letters are subtracted, so
			// level 1 must show exactly 12 letters. Level 5 must be a full 4 by 4 grid, level 10's
			// puzzle a fixed 4 by 4 block inside 6 columns with dots for empty cells, and level 11
			// a full grid of 8 rows by 6.
			if (level.id == 1)
				Assert.Equal(12, board.Count(char.IsLetter) - "WordBoard".Length);
			else if (level.id == 5)
				Assert.Matches(@"^WordBoard\n(  \w \w \w \w\n){4}$", board);
			else if (level.id == 10)
				Assert.EndsWith("  . C R D T .\n  . M A N M .\n  . O I N Y .\n  . P G U D .\n", board);
			else
				Assert.Matches(@"^WordBoard\n(  \w \w \w \w \w \w\n){8}$", board);
		}
		// Reloads the saved profile. Each level was opened once after the fresh start, and the
		// later restarts keep the state, so each must show one attempt.
		Game.Start(false);
		Assert.All(levels, _level => Assert.Equal(1, SaveData.GetLevel(_level.id).m_attempts));
	}

	[Fact]
	public void AWordScoresShowsTheCheckAndDropsTheLettersAboveOtherSwipesShowTheCross()
	{
		Game.Start();
		Game.Unlock(6);
		Game.Start(false);
		Game.PlayLevel(6);
		// The clock label must change within 2 seconds, which shows that the level runs on a
		// timer.
		string time = Label("NGUI_GameScreen_Time");
		Game.Wait(2);
		Assert.NotEqual(time, Label("NGUI_GameScreen_Time"));

		// Every three-letter string is in the test word list, so any three adjacent letters
		// without a Q score.
		string[] cells = Path(3);
		string word = Word(cells);
		List<Letter>[] before = Columns();
		// The blocks are read before the swipe, because afterwards those cells hold the letters
		// that fell in.
		Letter[] taken = cells.Select(Block).ToArray();
		Game.Swipe(cells);
		Assert.Equal(WordBoard.GetWordPoints(word) + "/200 SCORE", Label("NGUI_GameScreen_Score"));
		Assert.Equal(word, Label("m_word_label"));
		Assert.Contains("m_check_sprite", Game.Screen);
		// In each column the letters not taken must sit at the bottom in their old order. fell
		// counts those whose index changed, that is, letters that dropped into a freed cell, and
		// at least one must have.
		int fell = 0;
		for (int col = 0; col < 6; col++)
		{
			List<Letter> left = before[col].Except(taken).ToList();
			Assert.Equal(left, Columns()[col].Take(left.Count));
			fell += left.Where((_letter, _i) => before[col][_i] != _letter).Count();
		}
		Assert.True(fell > 0);

		// The only four-letter entries in the test list are DROP and MINT, so this swipe is
		// expected to fail. The score stays, and each column keeps its blocks, compared only up to
		// its old height because new blocks may land on top during the swipe's half second.
		cells = Path(4);
		before = Columns();
		Game.Swipe(cells);
		Assert.Contains("m_cross_sprite", Game.Screen);
		Assert.Equal(Word(cells), Label("m_word_label"));
		Assert.Equal(WordBoard.GetWordPoints(word) + "/200 SCORE", Label("NGUI_GameScreen_Score"));
		for (int col = 0; col < 6; col++)
			Assert.Equal(before[col], Columns()[col].Take(before[col].Count));
	}

	[Fact]
	public void BlocksFallEverySpeedSecondsFasterTowardTheEndSpeedAndAFullColumnLoses()
	{
		Game.Start();
		Game.Unlock(21);
		Game.Start(false);
		Game.PlayLevel(21);
		// Over 30 seconds, a fall every 2.8 to 3 seconds gives about 10 new blocks, hence the
		// range of 9 to 11.
		int blocks = Columns().Sum(_column => _column.Count);
		Game.Wait(30);
		Assert.InRange(Columns().Sum(_column => _column.Count) - blocks, 9, 11);
		Assert.InRange(Game.Board.m_block_speed, 2.78f, 2.85f);   // 3 -> 2 over 180 s, about 34 s in

		// Another 150 seconds lets a column fill, which must end the game with GAME OVER and TRY
		// AGAIN.
		Game.Wait(150);
		Assert.False(Game.Board.IsActive());
		Assert.Contains("m_menu_label \"GAME OVER\"", Game.Screen);
		Assert.Contains("\"TRY AGAIN\"", Game.Screen);
	}

	[Fact]
	public void PauseListsTheWordsResumeGoesOnQuitReturnsToTheTitleAndEndlessSavesItsScore()
	{
		Game.Start();
		UnlockEndless();
		Game.Start(false);
		Game.PlayLevel(-1);
		string[] cells = Path(3);
		string word = Word(cells);
		Game.Swipe(cells);

		Game.Press("NGUI_Game_Pause_Button");
		Assert.Contains("m_menu_label \"PAUSED\"", Game.Screen);
		// The pause menu must list the swiped word with 15 points, the same value the endless
		// score is checked against after quitting.
		Assert.Matches("Word \"" + word + "\"\\s+Points \"15\"", Game.Screen);
		// The time and the board text are captured together, and both must be unchanged after 5
		// paused seconds.
		string time = Label("NGUI_GameScreen_Time"), board = BoardText();
		Game.Wait(5);
		Assert.Equal(time + board, Label("NGUI_GameScreen_Time") + BoardText());

		Game.Press("NGUI_Game_Resume_Button");
		Assert.DoesNotContain("PAUSED", Game.Screen);
		Assert.True(Game.Board.IsActive());
		Game.Wait(2);
		Assert.NotEqual(time, Label("NGUI_GameScreen_Time"));

		Game.Press("NGUI_Game_Pause_Button");
		Game.Press("NGUI_Game_Quit_Button");
		Game.Wait(3);
		Assert.True(NGUIManager.HasWidget("NGUI_Title_Screen"));
		// Restarting without wiping reloads the profile, which must hold the endless score of 15
		// saved on quit.
		Game.Start(false);
		Assert.Equal(15, SaveData.GetLevel(-1).m_score);
	}

	[Fact]
	public void SolvingAPuzzleWinsSavesTheBestTimeUnlocksTheNextLevelAndNextLevelLoadsIt()
	{
		Game.Start();
		Game.Unlock(10);
		Game.Start(false);
		Game.PlayLevel(10);
		// SolveLevelTen swipes fixed cells, so it depends on the level 10 layout asserted in the
		// first test.
		SolveLevelTen();
		Game.Wait(4);
		Assert.Contains("m_menu_label \"VICTORY!\"", Game.Screen);
		Assert.Contains("\"NEXT LEVEL\"", Game.Screen);
		Assert.True(SaveData.HasLevel(11));

		// On the victory menu the resume button acts as NEXT LEVEL, so level 11 loads and shows
		// its tutorial.
		Game.Press("NGUI_Game_Resume_Button");
		Game.Wait(8);
		Assert.True(NGUIManager.HasWidget("NGUI_Tutorials_Screen"));   // level 11's
		Game.Start(false);
		Assert.Equal(1, SaveData.GetLevel(11).m_attempts);
		// A puzzle's score is stored as minus the seconds taken, so -1 to -10 means solved within
		// 10 seconds. The level list prints it after "0:0": for example, a score of -7 is shown as
		// "BEST TIME: 0:07".
		Assert.InRange(SaveData.GetLevel(10).m_score.Value, -10, -1);   // a best time: minus the seconds

		Game.Press("NGUI_Title_Play_Button");
		Game.Press("NGUI_CandyCane_SelectLevel_Button");
		Assert.Contains("\"LEVEL 11\"", Game.Screen);
		Assert.Contains("\"BEST TIME: 0:0" + (-SaveData.GetLevel(10).m_score.Value) + "\"", Game.Screen);
	}

	[Fact]
	public void RunningOutOfTimeLosesAndTryAgainReloadsTheLevel()
	{
		Game.Start();
		Game.Unlock(3);
		Game.Start(false);
		Game.PlayLevel(3);
		// Runs up to 40 rounds of 5 seconds and stops once the defeat menu shows. Any column
		// holding 5 or more blocks has its cells in rows 7, 6 and 5 swiped as a vertical
		// three-letter word.
		for (int i = 0; i < 40 && !Game.Screen.Contains("TRY AGAIN"); i++)
		{
			for (int col = 0; col < 6; col++)   // keep room, so that the time runs out first
				if (Columns()[col].Count >= 5)
					Game.Swipe("7," + col, "6," + col, "5," + col);
			Game.Wait(5);
		}
		Assert.Equal("0:00", Label("NGUI_GameScreen_Time"));
		Assert.Contains("m_menu_label \"GAME OVER\"", Game.Screen);

		// TRY AGAIN is the resume button. Twelve seconds after the reload, the clock must read
		// 1:5x, and the retry must count as a second attempt.
		Game.Press("NGUI_Game_Resume_Button");
		Game.Wait(12);
		Assert.True(Game.Board.IsActive());
		Assert.StartsWith("1:5", Label("NGUI_GameScreen_Time"));
		Assert.Equal(2, SaveData.GetLevel(3).m_attempts);
	}

	[Fact]
	public void EndlessUnlocksAfterFiftyLevelsPlaysUntilTheBoardFillsAndShowsItsHighScore()
	{
		Game.Start();
		Game.Press("NGUI_Title_Play_Button");
		// Program.Press returns a message instead of an empty string when the button cannot be
		// pressed, here saying that it is disabled.
		Assert.Contains("is disabled", Program.Press("NGUI_EndlessChallenge_Play_Button"));
		Assert.Contains("\"BEAT CANDY CANE LANE TO UNLOCK!\"", Game.Screen);

		UnlockEndless();
		Game.Start(false);
		Game.PlayLevel(-1);
		Game.Swipe(Path(3));
		// With no further swipes, 300 seconds must be enough for the endless board to fill.
		Game.Wait(300);
		Assert.Contains("m_menu_label \"GAME OVER\"", Game.Screen);

		Game.Start(false);
		Assert.Equal(15, SaveData.GetLevel(-1).m_score);
		Game.Press("NGUI_Title_Play_Button");
		Assert.Contains("\"HIGH SCORE: 15\"", Game.Screen);
		Assert.DoesNotContain("m_endless_lock_widget", Game.Screen);
		Assert.Contains("m_endless_play_button [enabled]", Game.Screen);
	}

	/// <summary>From the title, presses a level's play button and waits for the level to load.</summary>
	internal static void Open(int _level)
	{
		Game.Press("NGUI_Title_Play_Button");
		Game.Press("NGUI_CandyCane_SelectLevel_Button");
		Game.Press("NGUI_LevelSelect_Play_Button_" + _level);
		Game.Wait(8);
	}

	/// <summary>Swipes level 10's puzzle words, each where the letters fell after the one before.</summary>
	internal static void SolveLevelTen()
	{
		Game.Swipe("4,1", "5,2", "6,3", "7,4", "6,4");   // CANDY, then the letters above fall
		Game.Swipe("7,2", "7,3", "7,4");                 // GUM
		Game.Swipe("6,3", "6,2", "6,1", "7,1");          // DROP
		Game.Swipe("7,1", "7,2", "7,3", "7,4");          // MINT
	}

	/// <summary>Clears the 50 levels, as playing them would.</summary>
	static void UnlockEndless()
	{
		// Level 50 has a puzzle, so its score is a best time stored as minus the seconds, here 60.
		Game.Unlock(50);
		SaveData.SetHighScore(50, -60);
	}

	/// <summary>The board's rows as the screen shows them.</summary>
	internal static string BoardText()
	{
		string screen = Game.Screen;
		// Returns everything from the first "WordBoard" line to the end of the screen. IndexOf
		// gives -1 when no board is shown, and Substring then throws.
		return screen.Substring(screen.IndexOf("WordBoard\n"));
	}

	internal static string Label(string _name)
	{
		// Game.Find gives null when no object has that name, so a missing label throws here rather
		// than returning null.
		return Game.Find<UILabel>(_name).text;
	}

	internal static Letter Block(string _cell)
	{
		string[] rc = _cell.Split(',');
		// The cell's row goes in x and its column in y.
		return Game.Board.GetBlock(new Vector2(int.Parse(rc[0]), int.Parse(rc[1])));
	}

	internal static string Word(string[] _cells)
	{
		return string.Concat(_cells.Select(_cell => Block(_cell).m_text));
	}

	/// <summary>Each column's blocks, from the bottom up.</summary>
	internal static List<Letter>[] Columns()
	{
		WordBoard board = Game.Board;
		List<Letter>[] columns = new List<Letter>[board.GetBoardWidth()];
		for (int col = 0; col < columns.Length; col++)
		{
			columns[col] = new List<Letter>();
			// Walks up from the bottom row and stops at the first empty cell, so blocks above a
			// gap are left out.
			for (int row = board.GetBoardHeight() - 1; row >= 0 && board.GetBlock(new Vector2(row, col)) != null; row--)
				columns[col].Add(board.GetBlock(new Vector2(row, col)));
		}
		return columns;
	}

	/// <summary>Cells of _n adjacent letters on the board (no Q, which reads as QU), to swipe.</summary>
	internal static string[] Path(int _n)
	{
		List<string> path = new List<string>();
		// Tries start cells from the bottom row upward, left to right, and returns the first path
		// that reaches _n cells. It returns null when no start cell works.
		for (int row = Game.Board.GetBoardHeight() - 1; row >= 0; row--)
			for (int col = 0; col < Game.Board.GetBoardWidth(); col++)
				if (Extend(path, row, col, _n))
					return path.ToArray();
		return null;
	}

	static bool Extend(List<string> _path, int _row, int _col, int _n)
	{
		Letter letter = Game.Board.GetBlock(new Vector2(_row, _col));
		string cell = _row + "," + _col;
		// A missing block, blank text, Q, or a cell already on the path ends this branch.
		if (letter == null || letter.m_text.Trim() == "" || letter.m_text == "Q" || _path.Contains(cell))
			return false;
		_path.Add(cell);
		// For i = 0 to 8, the row offset (i/3+1)%3-1 is 0 for i 0–2, +1 for 3–5 and -1 for 6–8,
		// and the column offset i%3-1 cycles -1, 0, +1. For example, i = 5 gives (row+1, col+1). i
		// = 1 is the cell itself, which the path check rejects.
		for (int i = 0; i < 9 && _path.Count < _n; i++)
			if (Extend(_path, _row + (i / 3 + 1) % 3 - 1, _col + i % 3 - 1, _n))   // along the row first
				return true;
		// This is reached when this cell was the _n-th, since the loop runs only while the path is
		// shorter. Otherwise the cell comes off again so that the caller can try its next
		// neighbour.
		if (_path.Count == _n)
			return true;
		_path.RemoveAt(_path.Count - 1);
		return false;
	}
}
