using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The word board's rules that the game rests on, on boards of real levels.
/// </summary>
public class WordBoardTests
{
	[Fact]
	public void OnlyAdjacentLettersJoinAndWhereWordsStayAWordFoundTwiceIsRefusedAndNoBlockFalls()
	{
		Game.Start();
		Game.Unlock(5);
		Game.Start(false);
		Game.PlayLevel(5);   // CLASSIC: a full 4 by 4 board; words stay, no block falls
		string board = GameTests.BoardText();

		Game.Swipe("3,0", "3,3", "3,1", "3,2");   // 3,3 is not next to 3,0: left out
		Assert.Equal(GameTests.Word(new[] { "3,0", "3,1", "3,2" }), GameTests.Label("m_word_label"));
		Assert.Contains("m_check_sprite", Game.Screen);
		Game.Swipe("3,0", "3,1", "3,2");
		Assert.Contains("m_cross_sprite", Game.Screen);
		Assert.Equal("15/200 SCORE", GameTests.Label("NGUI_GameScreen_Score"));
		Game.Wait(10);
		Assert.Equal(board, GameTests.BoardText());
	}

	[Fact]
	public void AFullColumnRaisesGameOverOnceAndABlockDroppedAgainAtOnceStays()
	{
		Game.Start();
		Game.PlayLevel(1);
		WordBoard board = new GameObject("OneCellBoard").AddComponent<WordBoard>();   // no scene hooked to it
		board.m_prefab_letter = Game.Board.m_prefab_letter;
		board.m_level = Game.Board.m_level;
		board.SetBoardDimensions(1, 1);
		board.CreateBlock();
		int overs = 0;
		board.OnGameOver += () => overs++;
		for (int i = 0; i < 3; i++)
			board.DropNewBlock(0);
		Letter block = board.GetBlock(new Vector2(0, 0));
		Assert.NotNull(block);
		Assert.Equal(1, overs);

		bool past = false;
		block.RemoveFromBoard();
		ThreadManager.DelayCallback(1100, () => past = true);   // runs after the removal's delayed reset
		block.DropOnBoard(0, 0);
		for (int i = 0; i < 100 && !past; i++)
		{
			System.Threading.Thread.Sleep(50);
			Game.Wait(0.1f);
		}
		Assert.True(past);
		Assert.Equal(new Vector2(0, 0), block.GetPosition());
	}

	[Fact]
	public void LettersAboveAWordFallInOrderAndWallRefillsTheColumn()
	{
		Game.Start();
		Game.Unlock(11);
		Game.Start(false);
		Game.PlayLevel(11);   // WALL: a full 6 by 8 board
		int col = Enumerable.Range(0, 6).First(_col => !GameTests.Word(new[] { "2," + _col, "3," + _col, "4," + _col }).Contains("Q"));
		List<Letter> before = GameTests.Columns()[col];   // from the bottom up
		Game.Swipe("2," + col, "3," + col, "4," + col);

		List<Letter> after = GameTests.Columns()[col];
		Assert.Equal(8, after.Count);
		Assert.Equal(before.Take(3).Concat(before.Skip(6)), after.Take(5));
		Assert.Empty(after.Skip(5).Intersect(before));
	}
}
