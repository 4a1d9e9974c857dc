using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Facebook.Unity;
using Firebase.Database;
using UnityEngine;
using Xunit;

/// <summary>
/// Online play: Facebook connect and the merge with the Firebase scores, the leaderboards and
/// invites, and the Parse import. Each test signs in a test account of its own (ids unique to the
/// test, as pictures stay cached for the process's life) and signs out afterwards.
/// </summary>
public class OnlineTests
{
	[Fact]
	public void ConnectTurnsTheLocalProfileIntoTheAccountsAndMergesScoresBothWays()
	{
		Online(folder =>
		{
			Account(folder, "1201", "1202");
			Database(folder, "{'facebookUsers':{'1202':{'scores':{'1':50}},'1201':{'scores':{'1':10,'2':300}}}}");
			Game.Start();
			Game.Unlock(3);
			SaveData.GetLevel(1).SetScore(30);
			SaveData.GetLevel(2).SetScore(100);
			SaveData.GetLevel(3).SetScore(70);
			SaveData.SaveProfile();

			Game.Press("NGUI_Title_Facebook_Button");
			Assert.True(Until(() => Db("1201/scores/1") == 30 && Db("1201/scores/3") == 70 && Level(1) != null));
			Assert.Equal("1201", StateManager.Get("_Profile"));
			Assert.False(StateManager.ContainsKey("default"));
			Assert.Equal(300, Db("1201/scores/2"));                   // the better online score stays
			Assert.Equal(new double?[] { 30, 300, 70 }, new[] { 1, 2, 3 }.Select(i => SaveData.GetLevel(i).m_score));
			Assert.Equal("HIGH SCORE: 300", Level(2).m_score_label.text);
			Assert.StartsWith("#1 50 1202, #2 ", Ranks(Level(1)));
			Assert.Equal("#1 2/50 1201, #2 1/50 1202", Ranks(Find<NGUI_ModeSelect_Widget>("NGUI_ModeSelect_Screen").m_candycane_grid));
			Assert.Contains("m_facebook_button [enabled] press NGUI_Title_Facebook_Button", Game.Screen);

			// Friends' scores are reported once, when every read is done; with no friends, at once.
			List<int> reports = new List<int>();
			FirebaseManager.getFriendScores(Enumerable.Range(0, 100).Select(i => "x" + i).Append("1202").ToList(), _scores => reports.Add(_scores.Count));
			FirebaseManager.getFriendScores(new List<string>(), _scores => reports.Add(_scores.Count));
			Assert.True(Until(() => reports.Count == 2));
			Game.Wait(1);
			Assert.Equal(new[] { 0, 101 }, reports.OrderBy(r => r));

			// The next start loads the account's profile and syncs it by itself.
			FB.LogOut();
			Database(folder, "{'facebookUsers':{'1202':{'scores':{'1':77}},'1201':{'scores':{'1':30,'2':300,'3':999}}}}");
			Game.Start(false);
			Assert.True(Until(() => SaveData.GetLevel(3).m_score == 999 && Level(1) != null && Ranks(Level(1)).StartsWith("#1 77 ")));
			Assert.Equal("1201", SaveData.m_user_id);
			Assert.True(FB.IsLoggedIn);
			Assert.Equal("HIGH SCORE: 999", Level(3).m_score_label.text);

			// A download reports once, when it is done.
			List<bool> loaded = new List<bool>();
			SaveData.LoadOnlineProfile(_loaded => loaded.Add(_loaded));
			Assert.True(Until(() => loaded.Count > 0));
			Game.Wait(1);
			Assert.Equal(new[] { true }, loaded);
		});
	}

	[Fact]
	public void ConnectWithNoAccountOrAnSdkErrorLogsTheFailureAndEnablesTheButtonAgain()
	{
		string log = Output(() =>
		{
			Game.Start();
			Game.Press("NGUI_Title_Play_Button");
			Game.Press("NGUI_CandyCane_SelectLevel_Button");
			Game.Press("NGUI_LevelSelect_Facebook_Button_1");
			Game.Wait(1);
		});
		Assert.Contains("FACEBOOK ERROR: no Facebook test account", log);
		Assert.True(SaveData.isDefault);
		Assert.Contains("m_facebook_button [enabled] press NGUI_Title_Facebook_Button", Game.Screen);

		// An error from the SDK while logging in ends the login.
		log = Output(() =>
		{
			Assert.Equal("", Program.Press("NGUI_Title_Facebook_Button"));
			Assert.True(FacebookManager.isConnecting);
			FacebookManager.FacebookSDKError("SDK ERROR");
			Assert.False(FacebookManager.isConnecting);
			Game.Wait(1);
		});
		Assert.Contains("FACEBOOK NOT CONNECTED: SDK ERROR", log);
		Assert.Contains("m_facebook_button [enabled] press NGUI_Title_Facebook_Button", Game.Screen);
	}

	[Fact]
	public void LeaderboardsRankBestFirstScrollCachePortraitsAndInviteFriends()
	{
		Online(folder =>
		{
			Account(folder, "1301", "1302", "1303");
			Database(folder, "{'facebookUsers':{'1301':{'scores':{'1':30,'-1':1000}},'1302':{'scores':{'1':50,'-1':900}},'1303':{'scores':{'1':20,'5':40,'-1':1200}}}}");
			Game.Start();
			Game.Press("NGUI_Title_Facebook_Button");
			Assert.True(Until(() => Level(1) != null && SaveData.HasLevel(-1)));

			NGUI_ModeSelect_Widget modes = Find<NGUI_ModeSelect_Widget>("NGUI_ModeSelect_Screen");
			Assert.Equal("#1 50 1302, #2 30 1301, #3 20 1303", Ranks(Level(1)));
			Assert.Equal("#1 5/50 1303, #2 1/50 1302, #3 1/50 1301", Ranks(modes.m_candycane_grid));
			Assert.Equal("#1 1200 1303, #2 1000 1301, #3 900 1302", Ranks(modes.m_endless_grid));
			Assert.Equal("HIGH SCORE: 1000", modes.m_endless_info_label.text);

			// Three players and the invite widget: the view scrolls right once, then back.
			Game.Press("NGUI_Title_Play_Button");
			Assert.Contains("m_candy_cane_leaderboard_left_button [disabled]", Game.Screen);
			Game.Press("NGUI_CandyCane_Leaderboard_Right_Button");
			Assert.Contains("m_candy_cane_leaderboard_left_button [enabled]", Game.Screen);
			Assert.Contains("m_candy_cane_leaderboard_right_button [disabled]", Game.Screen);
			Game.Press("NGUI_Endless_Leaderboard_Right_Button");
			Game.Press("NGUI_Endless_Leaderboard_Left_Button");
			Assert.Contains("m_endless_leaderboard_right_button [enabled]", Game.Screen);
			Game.Press("NGUI_CandyCane_SelectLevel_Button");
			Assert.DoesNotContain("CONNECT TO FACEBOOK", Game.Screen);    // each label hides with its button
			Game.Press("NGUI_Leaderboard_Right_Button_1");
			Assert.True(Level(1).m_left.isEnabled && !Level(1).m_right.isEnabled);

			// Invites go to every friend.
			string log = Output(() =>
			{
				Game.Press("NGUI_LevelSelect_Facebook_Plus_Button_1");
				Game.Press("NGUI_LevelSelect_Back_Button");
				Game.Press("NGUI_CandyCane_Facebook_Plus_Button");
			});
			Assert.Equal(2, log.Split('\n').Count(line => line.StartsWith("FACEBOOK INVITES SENT")));
			Assert.Contains("sent to 2 (1302, 1303)", log);

			// Rebuilt with fewer players, the list starts over at the left.
			Leaderboard rankings = SaveData.GetRankings();
			SaveData.SetLeaderboardRankings(new Leaderboard(new Dictionary<string, Dictionary<int, double>> { { "1302", new Dictionary<int, double> { { 1, 50 } } } }));
			Level(1).UpdateLeaderboard();
			Game.Wait(0.1f);
			Assert.Equal("#1 50 1302", Ranks(Level(1)));
			Assert.False(Level(1).m_left.isEnabled);
			SaveData.SetLeaderboardRankings(rankings);

			// Portraits are fetched at 128 pixels and saved as PNG files named by the id ...
			foreach (string id in new[] { "1301", "1302", "1303" })
				Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(File.ReadAllBytes(StateManager.GetPath() + id), 1, 3));
			Assert.All(modes.m_endless_grid.GetComponentsInChildren<NGUI_Leaderboard_Widget>(), w => Assert.Equal(128, w.m_picture.mainTexture.width));

			// ... and shown from those files on the next run, offline.
			FB.LogOut();
			Game.Settings.FacebookFile = null;
			typeof(FacebookManager).GetField("m_picture_cache", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
			Game.Start(false);
			modes = Find<NGUI_ModeSelect_Widget>("NGUI_ModeSelect_Screen");
			Assert.Equal("#1 1200 1303, #2 1000 1301, #3 900 1302", Ranks(modes.m_endless_grid));
			Assert.All(modes.m_endless_grid.GetComponentsInChildren<NGUI_Leaderboard_Widget>(), w => Assert.Equal(128, w.m_picture.mainTexture.width));
		});
	}

	[Fact]
	public void ParseImportSavesEveryScoreKeepingTheHigherInADevelopmentBuildOnly()
	{
		Online(folder =>
		{
			Game.Settings.ParseFile = Path.Combine(folder, "parse.json");
			File.WriteAllText(Game.Settings.ParseFile, "{\"results\":[{\"player\":\"1401\",\"level\":1,\"score\":100},{\"player\":\"1402\",\"level\":2,\"score\":50},{\"player\":\"1401\",\"level\":2,\"score\":80}]}");

			// An error from the SDK while logging in is logged, and nothing is imported.
			string log = Output(() =>
			{
				Game.Start(_scene: "2", _wait: 0);
				for (int i = 0; i < 100 && !FacebookManager.isConnecting; i++)
					Program.Frame();
				FacebookManager.FacebookSDKError("SDK ERROR");
				Game.Wait(1);
			});
			Assert.Contains("FACEBOOK LOGIN FAILED: SDK ERROR", log);
			Assert.DoesNotContain("PARSE SCORES SAVED", log);

			Account(folder, "1400", "1401");
			Database(folder, "{'facebookUsers':{'1402':{'scores':{'2':90}}}}");
			log = Output(() =>
			{
				Game.Start(_scene: "2");
				Until(() => Db("1401/scores/2") == 80);
				Game.Wait(1);
			});
			Assert.Contains("PARSE SCORES SAVED: 3 / 3", log);
			Assert.Equal(new double?[] { 100, 80, 90 }, new[] { "1401/scores/1", "1401/scores/2", "1402/scores/2" }.Select(Db));
			Assert.DoesNotContain("NGUI_Title_Screen", Game.Screen);

			// A friend's imported score shows on the account's leaderboard.
			FB.LogOut();
			Game.Start();
			Game.Press("NGUI_Title_Facebook_Button");
			Assert.True(Until(() => Level(1) != null && Ranks(Level(1)).StartsWith("#1 100 1401")));

			// A non-development build loads the title instead, and imports nothing.
			FB.LogOut();
			Game.Settings.Dev = false;
			Database(folder, "{}");
			Game.Start(_scene: "2");
			Assert.Contains("m_play_button [enabled] press NGUI_Title_Play_Button", Game.Screen);
			Assert.Null(Db("1401/scores/1"));
		});
	}

	// ---- helpers ----

	/// <summary>Runs _test with a temp folder, then signs out and clears the online settings.</summary>
	static void Online(Action<string> _test)
	{
		string folder = Path.Combine(Path.GetTempPath(), "wordgame-online-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		bool dev = Game.Settings.Dev;
		try
		{
			_test(folder);
		}
		finally
		{
			FB.LogOut();
			Game.Settings.FacebookFile = Game.Settings.FirebaseFile = Game.Settings.ParseFile = null;
			Game.Settings.Dev = dev;
			Scenes.Register(Game.Settings);
			Directory.Delete(folder, true);
		}
	}

	static void Account(string _folder, string _id, params string[] _friends)
	{
		Game.Settings.FacebookFile = Path.Combine(_folder, "fb.json");
		string friends = string.Join(",", _friends.Select(f => "{\"id\":\"" + f + "\",\"name\":\"F" + f + "\"}"));
		File.WriteAllText(Game.Settings.FacebookFile, "{\"id\":\"" + _id + "\",\"name\":\"P" + _id + "\",\"token\":\"t" + _id + "\",\"friends\":[" + friends + "]}");
	}

	static void Database(string _folder, string _json)
	{
		Game.Settings.FirebaseFile = Path.Combine(_folder, "db.json");
		File.WriteAllText(Game.Settings.FirebaseFile, _json.Replace('\'', '"'));
		Scenes.Register(Game.Settings);
	}

	/// <summary>The stored score at facebookUsers/_path, or null.</summary>
	static double? Db(string _path)
	{
		object value = FirebaseDatabase.DefaultInstance.GetReference("facebookUsers/" + _path).GetValueAsync().Result.Value;
		return value == null ? (double?)null : Convert.ToDouble(value);
	}

	/// <summary>Runs frames until _done holds (the Firebase continuations run on other threads).</summary>
	static bool Until(Func<bool> _done)
	{
		for (int i = 0; i < 200; i++)
		{
			Game.Wait(0.1f);
			if (_done())
				return true;
			Thread.Sleep(10);
		}
		return false;
	}

	static string Output(Action _action)
	{
		TextWriter console = Console.Out;
		StringWriter output = new StringWriter();
		Console.SetOut(TextWriter.Synchronized(output));
		try
		{
			_action();
		}
		finally
		{
			Console.SetOut(console);
		}
		return output.ToString();
	}

	static T Find<T>(string _name) where T : Component
	{
		return Game.Find<T>(_name);
	}

	/// <summary>The level's widget on the level-select screen, or null.</summary>
	static NGUI_LevelSelect_Widget Level(int _id)
	{
		NGUI_LevelSelect_Screen screen = Find<NGUI_LevelSelect_Screen>("NGUI_LevelSelect_Screen");
		return screen == null ? null : screen.GetComponentsInChildren<NGUI_LevelSelect_Widget>().FirstOrDefault(w => w.m_level_id == _id);
	}

	/// <summary>The leaderboard entries under _parent: "#rank score id, ...".</summary>
	static string Ranks(Component _parent)
	{
		return string.Join(", ", _parent.GetComponentsInChildren<NGUI_Leaderboard_Widget>().Select(w => w.m_rank.text + " " + w.m_score.text + " " + w.m_facebook_id));
	}
}
