using UnityEngine;

using System;


/// <summary>
/// Level type structure.
/// </summary>
public struct LevelType
{
	public int m_id;
	public ModeType m_mode;
	public float m_time;
	public float m_start_speed, m_end_speed;
	public GoalType[] m_goals;
	public int[] m_targets;
	public int[] m_criteria;
	public DiceType m_dice;
	public TUTORIAL? m_tutorial;

	/// <summary>
	/// Initializes a new instance of the <see cref="LevelType"/> struct.
	/// </summary>
	/// <param name="_id">Identifier.</param>
	/// <param name="_mode">Mode.</param>
	/// <param name="_time">Time.</param>
	/// <param name="_startspeed">Start speed.</param>
	/// <param name="_endspeed">End speed.</param>
	/// <param name="_types">Goal types.</param>
	/// <param name="_targets">Target amounts.</param>
	/// <param name="_criteria">Criteria.</param>
	/// <param name="_dice">Dice.</param>
	/// <param name="_tutorial">Tutorial.</param>
	public LevelType(int _id, ModeType _mode, float _time, float _startspeed, float _endspeed, GoalType[] _types, int[] _targets, int[] _criteria, DiceType _dice, TUTORIAL? _tutorial = null)
	{
		this.m_id = _id;
		this.m_mode = _mode;
		this.m_time = _time;
		this.m_start_speed = _startspeed;
		this.m_end_speed = _endspeed;
		this.m_goals = _types;
		this.m_targets = _targets;
		this.m_criteria = _criteria;
		this.m_dice = _dice;
		this.m_tutorial = _tutorial;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="LevelType"/> struct.
	/// </summary>
	/// <param name="_id">Identifier.</param>
	/// <param name="_mode">Mode.</param>
	/// <param name="_time">Time.</param>
	/// <param name="_startspeed">Start speed.</param>
	/// <param name="_endspeed">End speed.</param>
	/// <param name="_type">Goal type.</param>
	/// <param name="_target">Target.</param>
	/// <param name="_criteria">Criteria.</param>
	/// <param name="_dice">Dice.</param>
	/// <param name="_tutorial">Tutorial.</param>
	public LevelType(int _id, ModeType _mode, float _time, float _startspeed, float _endspeed, GoalType _type, int _target, int _criteria, DiceType _dice, TUTORIAL? _tutorial = null)
	{
		this.m_id = _id;
		this.m_mode = _mode;
		this.m_time = _time;
		this.m_start_speed = _startspeed;
		this.m_end_speed = _endspeed;
		this.m_dice = _dice;

		this.m_goals = new GoalType[1];
		this.m_goals[0] = _type;
		this.m_targets = new int[1];
		this.m_targets[0] = _target;
		this.m_criteria = new int[1];
		this.m_criteria[0] = _criteria;

		this.m_tutorial = _tutorial;
	}

	/// <summary>
	/// Determines whether the specified _letter is special letter.
	/// </summary>
	/// <returns><c>true</c> if the specified _letter is special letter; otherwise, <c>false</c>.</returns>
	/// <param name="_letter">Letter.</param>
	public bool isSpecialLetter(string _letter)
	{
		if (LevelManager.SPECIALS.Contains(_letter))
		{
			return true;
		}

		bool ret = false;
		for (int i = 0; i < this.m_goals.Length; ++i)
		{
			if (this.m_goals[i] == GoalType.SPECIAL)
			{
				if (LevelManager.isSpecialLetter(this.m_criteria[i], _letter))
				{
					ret = true;
				}
			}
		}
		return ret;
	}
}
