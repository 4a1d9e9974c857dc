/*
 * Keeps each player's level progress (attempts and best score per level) in a serializable
 * Profile, and exposes it through the static SaveData class, which holds the one active profile.
 * StateManager stores the profiles under the user id as key, and the "_Profile" key holds the id
 * that is active. LoadProfile or ChangeProfile must run first, because most SaveData methods
 * dereference m_profile without a null check. LoadOnlineProfile connects Facebook and moves a
 * "default" profile over to the Facebook id. DownloadProfile then fetches the player's and
 * friends' scores from Firebase and merges them so the higher score wins on both sides, before it
 * saves and reports through the callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

[Serializable]
public class Profile {

	// Content

	public bool isSynced = false;

	/// <summary>
	/// Keyed by level number; AddLevel(Score) inserts under the score's own m_level, so each key
	/// matches its value's level.
	/// </summary>
	public Dictionary<int, Score> c_levels = new Dictionary<int, Score>();
	public Dictionary<string, FacebookProfile> c_friends { get; private set; }
	/// <summary>
	/// Per level, a SortedList keyed by Score with the player id as value, so entries stay ordered
	/// by the Score keys.
	/// </summary>
	public Leaderboard m_leaderboard_rankings;

	public string m_user_id { get; private set; }

	// Getter / Setter

	public Dictionary<int, Score>.ValueCollection GetScores() { return c_levels.Values; }

	// API Functions

	public Profile(string _userid) {
		m_user_id = _userid;
	}

	/// <summary>
	/// Rewrites the player id on every stored score too, so the scores stay consistent when the
	/// "default" profile is adopted by a Facebook id.
	/// </summary>
	public void ChangeUserID(string _id) {
		m_user_id = _id;

		foreach (KeyValuePair<int, Score> level in c_levels) {
			level.Value.m_player_id = _id;
		}
	}

	public void SetFriends(Dictionary<string, FacebookProfile> _friends) {
		c_friends = _friends;
	}

	/// <summary>
	/// Ignores ids that LevelManager does not know; a new level starts with 0 attempts and a null
	/// score.
	/// </summary>
	public void AddLevel(int _id) {
		// Make sure level is real
		if (LevelManager.HasLevel(_id)) {
			AddLevel(SaveData.NewScore(m_user_id, _id));
		}
	}

	/// <summary>
	/// Dictionary.Add throws if the level is already present, so callers check Has first.
	/// </summary>
	public void AddLevel(Score _level) {
		c_levels.Add(_level.m_level, _level);
	}

	public bool Has(int _id) {
		return c_levels.ContainsKey(_id);
	}

	/// <summary>
	/// Returns null for a level that has not been unlocked.
	/// </summary>
	public Score Get(int _id) {
		if (c_levels != null) {
			if (Has(_id)) {
				return c_levels[_id];
			}
		}
		return null;
	}

	public int Count() {
		return c_levels.Count;
	}

	/// <summary>
	/// The indexer throws KeyNotFoundException for an absent level, so SaveData adds the level
	/// before calling this.
	/// </summary>
	public void SetLevelAttempts(int _level, int _attempts) {
		c_levels[_level].SetAttempts(_attempts);
	}

	public void SetLevelScore(int _level, double? _score) {
		c_levels[_level].SetScore(_score);
		UpdateRanking(c_levels[_level]);
	}

	void SetLevelData(int _level, int? _attempts, int? _score) {
		c_levels[_level].SetData(m_user_id, _level, _attempts, _score);
	}

	public void SetRankings(Leaderboard _rankings) {
		m_leaderboard_rankings = _rankings;
	}

	/// <summary>
	/// Does nothing until rankings are set. It finds the player's old entry for the level by value
	/// (player id), removes it and inserts the updated Score, so one entry per player remains; a
	/// level with no rankings yet gets an empty list first.
	/// </summary>
	void UpdateRanking(Score _score) {
		if (m_leaderboard_rankings != null) {
			if (m_leaderboard_rankings.c_levels.ContainsKey(_score.m_level)) {
				if (m_leaderboard_rankings.c_levels[_score.m_level].ContainsValue(_score.m_player_id)) {
					int index = m_leaderboard_rankings.c_levels[_score.m_level].IndexOfValue(_score.m_player_id);
					m_leaderboard_rankings.c_levels[_score.m_level].RemoveAt(index);
				}
			} else {
				m_leaderboard_rankings.c_levels.Add(_score.m_level, new SortedList<Score, string>());
			}
			m_leaderboard_rankings.c_levels[_score.m_level].Add(_score, _score.m_player_id);
		}
	}
}

public class SaveData {
	
	/// <summary>
	/// The flag is true only after a finished online merge; failure paths pass false, and a failed
	/// Facebook connect uses the default false.
	/// </summary>
	public delegate void ProfileEvent(bool _loaded = false);

	// Content

	static Profile m_profile;
	public static string m_user_id { get; private set; }
	public static bool isProfileLoaded { get; private set; }

	// Getter / Setter

	public static bool isDefault { get { return m_profile.m_user_id == "default"; } }

	// API Functions

	public static int LevelCount() {
		// Returns 0 before a profile is loaded instead of dereferencing null.
		return (m_profile != null) ? m_profile.Count() : 0;
	}

	/// <summary>
	/// Finds the highest level number, not the best score; it returns null when no levels are
	/// stored.
	/// </summary>
	public static Score GetHighestLevel() {
		Score max = null;
		foreach (Score level in m_profile.GetScores()) {
			if (max == null || level.m_level > max.m_level) {
				max = level;
			}
		}
		return max;
	}

	/// <summary>
	/// Counts every stored level but the last unlocked one as cleared: 5 stored levels give 4.
	/// Level 50 is capped: with 50 or more stored and level 50 scored, it returns 50. With 0 stored
	/// it returns -1.
	/// </summary>
	public static int GetLevelsCleared() {
		int count = LevelCount();
		if (count >= 50 && SaveData.GetLevel(50).m_score.HasValue) {
			return 50;
		} else {
			return count - 1;
		}
	}
	
	/// <summary>
	/// Passing false for _save lets IncrementAttempts and SetHighScore skip the save here, since
	/// they save the profile themselves afterwards.
	/// </summary>
	public static void AddLevel(int _id, bool _save = true) {
		if (!m_profile.Has(_id) && LevelManager.HasLevel(_id)) {
			m_profile.AddLevel(_id);
			
			if (_save) {
				StateManager.SaveState();
			}
		}
	}

	public static bool HasLevel(int _id) {
		return m_profile.Has(_id);
	}

	public static Score GetLevel(int _id) {
		return m_profile.Get(_id);
	}

	public static Leaderboard GetRankings() {
		return m_profile.m_leaderboard_rankings;
	}

	public static void IncrementAttempts(int _id) {
		if (!m_profile.Has(_id)) {
			AddLevel(_id, false);
		}

		Score level = m_profile.Get(_id);

		SetAttempts(_id, level.m_attempts + 1);

		Analytics.Analytics_LevelPlayed(_id, level.m_attempts, level.m_score);
	}

	static void SetAttempts(int _id, int _attempts) {
		DebugManager.Log("SAVING ATTEMPTS: " + _attempts);
		m_profile.SetLevelAttempts(_id, _attempts);
		SaveProfile();
	}

	/// <summary>
	/// Analytics records every completion, but only an improvement is stored. With an old score of
	/// 120, a new 150 is saved and uploaded when Facebook is connected, while a new 100 is ignored.
	/// </summary>
	public static void SetHighScore(int _id, double _score) {
		if (!m_profile.Has(_id)) {
			AddLevel(_id, false);
		}

		Score level = SaveData.GetLevel(_id);

		double? oldscore = level.m_score;

		// Analytics
		Analytics.Analytics_LevelCompleted(_id, level.m_attempts, _score);
		
		DebugManager.Log("OLD SCORE: " + oldscore + " NEW SCORE: " + _score);

		if (oldscore == null || (oldscore != null && _score > oldscore)) {
			DebugManager.Log("SAVING NEW HIGH SCORE: " + _score);
			m_profile.SetLevelScore(_id, _score);

			// SAVE ONLINE
			if (FacebookManager.isConnected) FirebaseManager.saveScore(FacebookManager.m_user_id, _id, _score);

			SaveProfile();
		}
	}

	public static void SetLeaderboardRankings(Leaderboard _rankings) {
		m_profile.SetRankings(_rankings);
		SaveProfile();
	}

	public static Score NewScore(string _player, int _level) {
		Score newscore = new Score();
		newscore.m_player_id = _player;
		newscore.m_level = _level;
		newscore.m_attempts = 0;
		newscore.m_score = null;
		return newscore;
	}
    
	/// <summary>
	/// Writes nothing while m_user_id is null, which is the case after ResetProfile and before a
	/// profile is loaded again.
	/// </summary>
	public static void SaveProfile() {
		DebugManager.Log("SAVING PROFILE (SYNCED: " + m_profile.isSynced + ")");
		if (m_user_id != null) {
			StateManager.SetAndSave(m_user_id, m_profile);
		}
	}
	
	public static void ResetProfile() {
		m_user_id = null;
		m_profile = null;
		isProfileLoaded = false;
	}

	/// <summary>
	/// The isProfileLoaded guard makes repeated calls no-ops. On a first run the id is "default",
	/// and a new profile is created with level 1 unlocked and saved at once.
	/// </summary>
	public static void LoadProfile() {
		if (!isProfileLoaded) {
			if (StateManager.ContainsKey("_Profile")) {
				m_user_id = (string)StateManager.Get("_Profile");
			} else {
				m_user_id = "default";
				StateManager.SetAndSave("_Profile", m_user_id);
			}
			
			if (StateManager.ContainsKey(m_user_id)) {
				m_profile = (Profile)StateManager.Get(m_user_id);
			} else {
				m_profile = new Profile(m_user_id);
				m_profile.AddLevel(1);
				StateManager.SetAndSave(m_user_id, m_profile);
			}

			isProfileLoaded = true;
		}
	}

	/// <summary>
	/// Unlike LoadProfile this always reloads. It writes the argument as given under "_Profile",
	/// while m_user_id falls back to "default" for null.
	/// </summary>
	public static void ChangeProfile(string _userid) {
		ResetProfile();

		m_user_id = (_userid == null) ? "default" : _userid;

		StateManager.SetAndSave("_Profile", _userid);
		
		if (StateManager.ContainsKey(m_user_id)) {
			m_profile = (Profile)StateManager.Get(m_user_id);
		} else {
			m_profile = new Profile(m_user_id);
			m_profile.AddLevel(1);
			StateManager.SetAndSave(m_user_id, m_profile);
		}
		
		isProfileLoaded = true;
	}

	public static void LoadOnlineProfile(ProfileEvent _callback = null) {
		try {
			FacebookManager.Connect(delegate(Facebook.Unity.IResult result) {
				// Proceeds only without an error and with a known Facebook id. Otherwise the
				// callback runs with false.
				if ((result == null || result.Error == null) && FacebookManager.m_user_id != null) {
					if (m_user_id != Facebook.Unity.AccessToken.CurrentAccessToken.UserId) {
						if (m_user_id == "default") {
							m_user_id = Facebook.Unity.AccessToken.CurrentAccessToken.UserId;
							
							m_profile.ChangeUserID(m_user_id);
							
							// The removal and the two sets are held back until the single
							// SaveState, so the "default" profile is renamed to the Facebook id in
							// one write.
							StateManager.RemoveWithoutSaving("default");

							StateManager.SetWithoutSaving("_Profile", m_user_id);
							StateManager.SetWithoutSaving(m_user_id, m_profile);
							
							StateManager.SaveState();

						} else {
							// A named profile for another account is not renamed; the Facebook
							// id's own stored or fresh profile is loaded instead.
							ChangeProfile(Facebook.Unity.AccessToken.CurrentAccessToken.UserId);
						}
					}
					
					DownloadProfile(_callback);
				} else {
					DebugManager.Log("FACEBOOK NOT CONNECTED: " + (result == null ? null : result.Error ?? result.RawResult));
					if (_callback != null) {
						_callback.Invoke();
					}
				}
			});
		} catch(Exception e) {
			DebugManager.Error("LoadOnlineProfile", e);
		}
	}

	/// <summary>
	/// Returns null on every path; the outcome is reported only through _callback.
	/// </summary>
	static Thread DownloadProfile(ProfileEvent _callback = null) {
		try {
			if (FacebookManager.isConnected) {
				m_profile.SetFriends(FacebookManager.m_friends);

				List<string> friend_ids = new List<string>();
				// The player's own id goes into the request, so the fetched leaderboard carries
				// their scores along with their friends'.
				friend_ids.Add(FacebookManager.m_user_id);

				if (FacebookManager.m_friends != null) {
					foreach (KeyValuePair<string, FacebookProfile> pair in FacebookManager.m_friends) {
						friend_ids.Add(pair.Key);
					}
				}

				FirebaseManager.facebookLogin(FacebookManager.m_user_id, FacebookManager.m_access_token, delegate() {
					DebugManager.Log("LOADING ONLINE LEVEL DATA");

					FirebaseManager.getFriendScores(friend_ids, delegate(Dictionary<string, Dictionary<int, double>> leaderboard) {
						m_profile.SetRankings(new Leaderboard(leaderboard));
					
						// Create list
						Dictionary<int, Score> online_levels = new Dictionary<int, Score>();
						if (leaderboard != null) {
							// The player's online scores become Score objects with 0 attempts,
							// keyed by level.
							foreach (KeyValuePair<int, double> data in leaderboard[FacebookManager.m_user_id]) {
								Score p_score = new Score(FacebookManager.m_user_id, data.Key, 0, data.Value);
								online_levels.Add(p_score.m_level, p_score);
							}
						}
						
						DebugManager.Log(online_levels.Count + " LEVELS FETCHED ONLINE");
						
						// Merge in which the higher score wins: local 80 against online 95 sets
						// the local score to 95, local 95 against online 80 uploads 95. Levels
						// found only online are added as they are.
						foreach (Score o_score in online_levels.Values) {
							if (m_profile.Has(o_score.m_level)) {
								Score c_score = m_profile.Get(o_score.m_level);
									
								if ((o_score.m_score != null && (c_score.m_score == null || (c_score.m_score != null && c_score.m_score.Value < o_score.m_score.Value)))) {
									m_profile.SetLevelScore(o_score.m_level, o_score.m_score);
								} else if ((c_score.m_score != null && (o_score.m_score == null || (o_score.m_score != null && c_score.m_score.Value > o_score.m_score.Value)))) {
									FirebaseManager.saveScore(FacebookManager.m_user_id, o_score.m_level, c_score.m_score.Value);
								}
							} else {
								m_profile.AddLevel(o_score);
							}
						}
						// This pass reaches the levels that are only local and uploads those that
						// have a score; levels present on both sides run through the same
						// comparison again.
						foreach (Score c_score in m_profile.GetScores()) {
							if (online_levels.ContainsKey(c_score.m_level)) {
								Score o_score = online_levels[c_score.m_level];
								
								if ((o_score.m_score != null && (c_score.m_score == null || (c_score.m_score != null && c_score.m_score.Value < o_score.m_score.Value)))) {
									m_profile.SetLevelScore(o_score.m_level, o_score.m_score);
								} else if ((c_score.m_score != null && (o_score.m_score == null || (o_score.m_score != null && c_score.m_score.Value > o_score.m_score.Value)))) {
									FirebaseManager.saveScore(FacebookManager.m_user_id, o_score.m_level, c_score.m_score.Value);
								}
							} else if (c_score != null && c_score.m_score != null) {
								FirebaseManager.saveScore(FacebookManager.m_user_id, c_score.m_level, c_score.m_score.Value);
							}
						}

						// Unlocks the level after the highest stored one if that level is scored.
						// max+1 cannot already be stored, and AddLevel skips ids that LevelManager
						// lacks.
						Score max_level = GetHighestLevel();
						if (max_level != null && max_level.m_score != null) {
							m_profile.AddLevel(max_level.m_level + 1);
						}

						DebugManager.Log("SAVING LEVELS FETCHED ONLINE");
						m_profile.isSynced = true;
						// The save and the success callback are handed to
						// ThreadManager.InvokeCallback instead of running directly inside the
						// Firebase callback.
						ThreadManager.InvokeCallback(delegate() {
							SaveProfile();
						});

						if (_callback != null) {
							ThreadManager.InvokeCallback(delegate() {
								_callback.Invoke(true);
							});
						}
					});
				});
				// the download reports to _callback when it ends
				return null;
			} else {
				DebugManager.Log("CAN NOT LOAD ONLINE DATA");
			}
		} catch(Exception e) {
			DebugManager.Error("DownloadProfile", e);
		}

		// Reached when Facebook is not connected or an exception was caught; the callback then
		// gets false.
		if (_callback != null) {
			ThreadManager.InvokeCallback(delegate() {
				_callback.Invoke(false);
			});
		}

		return null;
	}
}
