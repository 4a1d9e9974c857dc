/*
 * Ranks per-level leaderboard scores. Score orders itself by higher score first, then later
 * timestamp, then player id in reverse string order, and entries without a score sort after every
 * scored one. Leaderboard turns a map of player id to (level to score) into one SortedList per
 * level, keyed by those Score objects, so each list enumerates best first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using System;


[System.Serializable]
public class Score : IComparable<Score>
{
    public string m_player_id;
    public int m_level;
    public int m_attempts;
    public double? m_score;
    public DateTime m_timestamp;

    public Score()
    {
    }

    public Score(string _player, int _level, int _attempts, double? _score)
    {
        m_player_id = _player;
        m_level = _level;
        m_attempts = _attempts;
        m_score = _score;
    }

    /// <summary>
    /// A null other sorts after this one. Two missing scores compare equal; one missing score goes
    /// last.
    /// </summary>
    public int CompareTo(Score other)
    {
        if (other == null)
        {
            return -1;
        }

        if (!other.m_score.HasValue && !m_score.HasValue)
            return 0;
        if (!other.m_score.HasValue)
            return -1;
        // If we are missing a score we are more
        if (!m_score.HasValue)
            return 1;

        // On equal scores the later timestamp comes first; if timestamps also match, player ids
        // are compared in reverse string order.
        if (m_score == other.m_score)
        {
            if (m_timestamp == other.m_timestamp)
                return other.m_player_id.CompareTo(m_player_id);
            return other.m_timestamp.CompareTo(m_timestamp);
        }

        // The operands are reversed to give descending order: 120 against 95 returns -1, so 120
        // lists first.
        return other.m_score.Value.CompareTo(m_score.Value);
    }

    public void SetAttempts(int _attempts)
    {
        this.m_attempts = _attempts;
    }

    public void SetScore(double? _score)
    {
        this.m_score = _score;
    }

    /// <summary>
    /// Unlike the constructor, a null attempts or score leaves the current value untouched.
    /// </summary>
    public void SetData(string _player, int _level, int? _attempts, double? _score)
    {
        m_player_id = _player;
        m_level = _level;
        if (_attempts.HasValue)
            m_attempts = _attempts.Value;
        if (_score.HasValue)
            m_score = _score;
    }

}

[System.Serializable]
public class Leaderboard {

    /// <summary>
    /// Maps a level number to that level's ranking. Each value repeats the player id so
    /// IndexOfValue can find that player's row.
    /// </summary>
    public Dictionary<int, SortedList<Score, string>> c_levels;

    public Leaderboard(Dictionary<string, Dictionary<int, double>> leaderboard)
    {
        c_levels = new Dictionary<int, SortedList<Score, string>>();
        foreach (KeyValuePair<string, Dictionary<int, double>> kv in leaderboard)
        {
            string player_id = kv.Key;
            Dictionary<int, double> levels = kv.Value;
            foreach (KeyValuePair<int, double> entry in levels)
            {
                int level = entry.Key;
                double score = entry.Value;
                if (!c_levels.ContainsKey(level))
                    c_levels[level] = new SortedList<Score, string>();

                if (c_levels[level].ContainsValue(player_id))
                {
                    int index = c_levels[level].IndexOfValue(player_id);
                    c_levels[level].RemoveAt(index);
                }

                // Timestamps stay at their default here, so equal scores are ordered by player id.
                // SortedList.Add throws on a key that compares equal to an existing one, which
                // would need the same score and the same player id.
                c_levels[level].Add(new Score(player_id, level, 0, score), player_id);
            }
        }
    }
}
