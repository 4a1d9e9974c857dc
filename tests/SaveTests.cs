/*
 * Checks that StateManager writes its state encrypted and reads it back, and that LoadState still
 * gives the last saved value when the main file cannot be decrypted, names an unexpected type, or
 * has been deleted. It also checks that a Leaderboard built from per-player level scores lists
 * players best first, and re-ranks when a profile's score changes.
 */
using System.Collections.Generic;
using System.IO;
using Xunit;

/// <summary>
/// The encrypted state file, and the score ordering of the leaderboards saved in it.
/// </summary>
public class SaveTests
{
	[Fact]
	public void StateIsSavedEncryptedAndLoadedBack()
	{
		StateManager.SetAndSave("_TestKey", 42);
		byte[] saved = File.ReadAllBytes(StateManager.GetPath() + "bin");
		// Read as ASCII text, the saved bytes must not contain the key name, so the key is not
		// stored in plain text.
		Assert.DoesNotContain("_TestKey", System.Text.Encoding.ASCII.GetString(saved));

		// Resetting the value in memory without saving means the 42 that follows can only come
		// from the file.
		StateManager.SetWithoutSaving("_TestKey", 0);
		StateManager.LoadState();
		Assert.Equal(42, StateManager.Get("_TestKey"));
	}

	[Fact]
	public void MainFileThatFailsToDecryptNamesAnotherTypeOrIsGoneFallsBackToTheWorkingFile()
	{
		StateManager.SetAndSave("_TestFallback", "kept");
		// Sixty-four zero bytes cannot decrypt, so LoadState must take the value from somewhere
		// other than this file.
		File.WriteAllBytes(StateManager.GetPath() + "bin", new byte[64]);

		StateManager.LoadState();
		Assert.Equal("kept", StateManager.Get("_TestFallback"));

		// A file that names a type the game never saves is refused.
		EncryptionManager.EncryptFile(StateManager.GetPath() + "bin", new Dictionary<string, object> { { "_TestFallback", new System.Version(1, 2) } });
		StateManager.LoadState();
		Assert.Equal("kept", StateManager.Get("_TestFallback"));

		File.Delete(StateManager.GetPath() + "bin");
		StateManager.LoadState();
		Assert.Equal("kept", StateManager.Get("_TestFallback"));
		// Writes the main file again after it was deleted above.
		StateManager.SaveState();
	}

	[Fact]
	public void LeaderboardRanksBestFirstWithOneEntryPerPlayer()
	{
		Leaderboard board = new Leaderboard(new Dictionary<string, Dictionary<int, double>> {
			{ "p1", new Dictionary<int, double> { { 3, 90 } } },
			{ "p2", new Dictionary<int, double> { { 3, 120 } } },
			{ "p3", new Dictionary<int, double> { { 3, 90 } } },
		});
		// p2's 120 ranks first, and the tie at 90 is expected as p3 before p1.
		Assert.Equal(new[] { "p2", "p3", "p1" }, board.c_levels[3].Values);

		Profile profile = new Profile("p1");
		profile.AddLevel(new Score("p1", 3, 1, 90));
		profile.SetRankings(board);
		// Raising p1 to 150 through the profile changes the board passed to SetRankings: p1 moves
		// to the top and still appears only once.
		profile.SetLevelScore(3, 150);
		Assert.Equal(new[] { "p1", "p2", "p3" }, board.c_levels[3].Values);
	}
}
