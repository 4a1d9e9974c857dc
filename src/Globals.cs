/*
 * Shared enumerations for game modes, goals, dice, camera, letters, tutorial steps and advertising
 * zones; none of them carries any logic.
 */
using UnityEngine;

public enum ModeType
{
	DROP = 0,
	TIMED = 1,
	PUZZLE = 2,
	CLASSIC = 3,
	WALL = 4
};

public enum GoalType
{
	WORDS = 0,
	SCORE = 1,
	LENGTH = 2,
	COLLECT = 3,
	SPECIAL = 4,
	ENDLESS = 5
};

public enum GUIDirection
{
	Up,
	Down,
	Left,
	Right,
	UpLeft,
	UpRight,
	DownLeft,
	DownRight
};
/// <summary>
/// The members follow the order of GUIDirection, so casting one to int and back to the other keeps
/// the same name.
/// </summary>
public enum NGUIDirection
{
	Up,
	Down,
	Left,
	Right,
	UpLeft,
	UpRight,
	DownLeft,
	DownRight
};

public enum DiceType
{
	EASY = 0,
	NORMAL = 1
};

public enum OrthoCameraType
{
	SCALE = 0,
	SKEW = 1
};

public enum LetterType
{
	NORMAL = 0,
	FILLER = 1,
	SPECIAL = 2,
	HARDENED = 3
};

public enum TUTORIAL
{
	STARTING,
	CLASSIC,
	PUZZLE,
	WALL,
	COMPLETE
};

public enum AdvertisingZone
{
	NONE,
	LOAD_GAME,
	MAIN_MENU,
	LOAD_LEVEL,
	PAUSE_MENU,
	LEVEL_COMPLETE,
	LEVEL_QUIT,
	EXIT_GAME
};	
