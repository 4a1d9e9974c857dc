/*
 * Holds the game's fixed level and puzzle tables and the letter sets that mark special letters,
 * all reached through static methods. The single instance is created during static field
 * initialization. Its constructor copies the LEVELS and PUZZLES arrays into static dictionaries
 * keyed by id, so every static lookup depends on that one construction having run. Levels are
 * checked with HasLevel and fetched with GetLevel, which throws when the id is absent. GetPuzzle
 * returns null instead. The letter helpers test membership in case-sensitive string sets, and
 * Round snaps a number to a multiple of another.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public class LevelManager
{
    /// <summary>
    /// Static initializers run in textual order, so this runs first and its constructor fills
    /// c_levels and c_puzzles. Those two fields must stay without initializers: an initializer
    /// would run afterward and replace the filled dictionaries.
    /// </summary>
    private static readonly LevelManager m_instance = new LevelManager();
    /// <summary>
    /// Maps a level id to its entry. Only the instance constructor writes it.
    /// </summary>
    private static Dictionary<int, LevelType> c_levels;
    /// <summary>
    /// Maps a puzzle id to its puzzle. It is filled in the same constructor as c_levels.
    /// </summary>
    private static Dictionary<int, Puzzle> c_puzzles;

    /// <summary>
    /// Public and mutable, and the same set object as SPECIAL_CHARACTERS[0], so changing it also
    /// changes what isSpecialLetter reports for index 0. Membership is case-sensitive: "a" is not a
    /// vowel.
    /// </summary>
    public static HashSet<string> VOWELS = new HashSet<string> { "A", "E", "I", "O", "U", "Y" };
    /// <summary>
    /// isSpecialLetter treats these as special for any index, even one outside SPECIAL_CHARACTERS.
    /// </summary>
    public static HashSet<string> SPECIALS = new HashSet<string> { "!", "?" };

    /// <summary>
    /// Indexes 0 to 6 are used by isSpecialLetter and GetSpecialLetters. A letter may sit in
    /// several sets: "A" is in indexes 0, 1 and 3, "Y" in 0 and 5, and "U" in 0 and 5.
    /// </summary>
    private static HashSet<string>[] SPECIAL_CHARACTERS = new HashSet<string>[]
    {
        VOWELS, // base letters
        new HashSet<string> { "E", "T", "A", "R" }, // score letters
        new HashSet<string> { "I", "N", "O" }, // gold letters
        new HashSet<string> { "A", "S", "D" }, // time letters
        new HashSet<string> { "C", "H", "L" }, // explode letters
        new HashSet<string> { "F", "M", "P", "U", "G", "Y", "W" }, // scramble letters
        new HashSet<string> { "B", "J", "K", "Q", "V", "X", "Z" } // freeze letters
    };

    /// <summary>
    /// Each entry's m_id must be unique, because the constructor uses Dictionary.Add, which throws
    /// on a repeat and so fails static initialization of the whole type. The table holds an id -1
    /// entry plus ids 1 to 50. The PUZZLE-mode entries are 10, 20, 30, 40 and 50, the same ids used
    /// in PUZZLES. Their goal numbers 16, 36, 28, 32 and 34 equal the count of letter-bearing
    /// entries in the matching puzzle.
    /// </summary>
    private LevelType[] LEVELS = new LevelType[]{
         new LevelType(-1, ModeType.DROP, 0, 3, 1, GoalType.ENDLESS, 0, 0, DiceType.NORMAL, null),

        new LevelType( 1, ModeType.DROP, 0, 3, 3, GoalType.COLLECT, 25, 0, DiceType.EASY, TUTORIAL.STARTING),

        new LevelType( 2, ModeType.DROP, 0, 3, 3, GoalType.WORDS, 10, 0, DiceType.EASY, null),
        new LevelType( 3, ModeType.TIMED, 120, 3, 3, GoalType.COLLECT, 50, 0, DiceType.EASY, null),
        new LevelType( 4, ModeType.TIMED, 120, 3, 3, GoalType.WORDS, 10, 0, DiceType.EASY, null),
        new LevelType( 5, ModeType.CLASSIC, 120, 3, 3, GoalType.SCORE, 200, 4, DiceType.EASY, TUTORIAL.CLASSIC),
        
        new LevelType( 6, ModeType.DROP, 0, 3, 3, GoalType.SCORE, 200, 0, DiceType.EASY, null),
        new LevelType( 7, ModeType.TIMED, 120, 3, 3, GoalType.SCORE, 200, 0, DiceType.EASY, null),
        new LevelType( 8, ModeType.DROP, 0, 3, 3, GoalType.LENGTH, 8, 4, DiceType.EASY, null),
        new LevelType( 9, ModeType.TIMED, 120, 3, 3, GoalType.LENGTH, 8, 4, DiceType.EASY, null),
        new LevelType(10, ModeType.PUZZLE, 0, 3, 3, GoalType.COLLECT, 16, 0, DiceType.EASY, TUTORIAL.PUZZLE),

        new LevelType(11, ModeType.WALL, 180, 3, 3, GoalType.WORDS, 20, 0, DiceType.NORMAL, TUTORIAL.WALL),
        new LevelType(12, ModeType.DROP, 0, 3, 3, GoalType.SCORE, 350, 0, DiceType.NORMAL, null),
        new LevelType(13, ModeType.TIMED, 180, 3, 3, GoalType.COLLECT, 75, 0, DiceType.NORMAL, null),
        new LevelType(14, ModeType.DROP, 0, 3, 3, GoalType.LENGTH, 12, 4, DiceType.EASY, null),
        new LevelType(15, ModeType.CLASSIC, 180, 3, 3, GoalType.SCORE, 350, 5, DiceType.NORMAL, null),
        new LevelType(16, ModeType.TIMED, 180, 3, 3, GoalType.WORDS, 20, 0, DiceType.NORMAL, null),
        new LevelType(17, ModeType.WALL, 180, 3, 3, GoalType.LENGTH, 12, 4, DiceType.EASY, null),
        new LevelType(18, ModeType.DROP, 0, 3, 3, GoalType.COLLECT, 75, 0, DiceType.NORMAL, null),
        new LevelType(19, ModeType.TIMED, 180, 3, 3, GoalType.LENGTH, 12, 4, DiceType.EASY, null),
        new LevelType(20, ModeType.PUZZLE, 0, 3, 3, GoalType.COLLECT, 36, 0, DiceType.NORMAL, null),

        new LevelType(21, ModeType.DROP, 0, 3, 2, GoalType.SPECIAL, 15, 0, DiceType.NORMAL, null),
        new LevelType(22, ModeType.WALL, 180, 3, 2, GoalType.WORDS, 30, 0, DiceType.NORMAL, null),
        new LevelType(23, ModeType.DROP, 0, 3, 2, GoalType.LENGTH, 15, 4, DiceType.EASY, null),
        new LevelType(24, ModeType.TIMED, 180, 3, 2, GoalType.SPECIAL, 15, 1, DiceType.NORMAL, null),
        new LevelType(25, ModeType.CLASSIC, 180, 3, 2, GoalType.SCORE, 500, 6, DiceType.NORMAL, null),
        new LevelType(26, ModeType.WALL, 180, 3, 2, GoalType.LENGTH, 15, 4, DiceType.EASY, null),
        new LevelType(27, ModeType.DROP, 0, 3, 2, GoalType.COLLECT, 100, 0, DiceType.NORMAL, null),
        new LevelType(28, ModeType.TIMED, 180, 3, 2, GoalType.SCORE, 500, 0, DiceType.NORMAL, null),
        new LevelType(29, ModeType.WALL, 180, 3, 2, GoalType.SPECIAL, 15, 2, DiceType.NORMAL, null),
        new LevelType(30, ModeType.PUZZLE, 0, 3, 2, GoalType.COLLECT, 28, 0, DiceType.NORMAL, null),

        new LevelType(31, ModeType.DROP, 0, 3, 2, GoalType.COLLECT, 150, 0, DiceType.NORMAL, null),
        new LevelType(32, ModeType.TIMED, 240, 3, 2, GoalType.SPECIAL, 20, 3, DiceType.NORMAL, null),
        new LevelType(33, ModeType.WALL, 240, 3, 2, GoalType.SCORE, 750, 0, DiceType.NORMAL, null),
        new LevelType(34, ModeType.TIMED, 240, 3, 2, GoalType.WORDS, 40, 0, DiceType.NORMAL, null),
        new LevelType(35, ModeType.CLASSIC, 240, 3, 2, GoalType.SCORE, 750, 8, DiceType.NORMAL, null),
        new LevelType(36, ModeType.DROP, 0, 3, 2, GoalType.SPECIAL, 20, 4, DiceType.NORMAL, null),
        new LevelType(37, ModeType.WALL, 240, 3, 2, GoalType.LENGTH, 18, 4, DiceType.NORMAL, null),
        new LevelType(38, ModeType.DROP, 0, 3, 2, GoalType.LENGTH, 18, 4, DiceType.EASY, null),
        new LevelType(39, ModeType.TIMED, 240, 3, 2, GoalType.SCORE, 750, 0, DiceType.NORMAL, null),
        new LevelType(40, ModeType.PUZZLE, 0, 3, 2, GoalType.COLLECT, 32, 0, DiceType.NORMAL, null),

        new LevelType(41, ModeType.WALL, 300, 3, 2, GoalType.COLLECT, 200, 0, DiceType.NORMAL, null),
        new LevelType(42, ModeType.DROP, 0, 3, 2, GoalType.LENGTH, 20, 4, DiceType.EASY, null),
        new LevelType(43, ModeType.TIMED, 300, 3, 2, GoalType.SCORE, 1000, 0, DiceType.NORMAL, null),
        new LevelType(44, ModeType.DROP, 0, 3, 2, GoalType.SPECIAL, 25, 5, DiceType.NORMAL, null),
        new LevelType(45, ModeType.CLASSIC, 300, 3, 2, GoalType.SCORE, 1000, 8, DiceType.NORMAL, null),
        new LevelType(46, ModeType.TIMED, 300, 3, 2, GoalType.WORDS, 50, 0, DiceType.NORMAL, null),
        new LevelType(47, ModeType.DROP, 0, 3, 2, GoalType.SPECIAL, 25, 6, DiceType.NORMAL, null),
        new LevelType(48, ModeType.WALL, 300, 3, 2, GoalType.WORDS, 50, 0, DiceType.NORMAL, null),
        new LevelType(49, ModeType.TIMED, 300, 3, 2, GoalType.LENGTH, 20, 4, DiceType.EASY, null),
        new LevelType(50, ModeType.PUZZLE, 0, 3, 2, GoalType.COLLECT, 34, 0, DiceType.NORMAL, null)
    };

    /// <summary>
    /// Puzzle ids must be unique for the same reason as level ids. Each PuzzleLetter takes two grid
    /// coordinates and a string; the trailing comments repeat those pairs. Trace for puzzle 10:
    /// CANDY, GUM, DROP and MINT place 5 + 3 + 4 + 4 = 16 letters, covering x 4 to 7 by y 1 to 4
    /// once each, matching the 16 in level 10. Puzzle 20 gives 5 + 5 + 10 + 6 + 5 + 5 = 36, and
    /// DELICIOUS! includes "!", one of SPECIALS.
    /// </summary>
    private Puzzle[] PUZZLES = new Puzzle[]{
         new Puzzle( 10, "ALL THINGS SWEET", new PuzzleWord[]{
            new PuzzleWord("CANDY", new PuzzleLetter[]{
                new PuzzleLetter(4, 1, "C"), // 4 1
                new PuzzleLetter(5, 2, "A"), // 5 2
                new PuzzleLetter(6, 3, "N"), // 6 3
                new PuzzleLetter(7, 4, "D"), // 7 4
                new PuzzleLetter(6, 4, "Y") // 6 4
            }),
            new PuzzleWord("GUM", new PuzzleLetter[]{
                new PuzzleLetter(7, 2, "G"), // 7 2
                new PuzzleLetter(7, 3, "U"), // 7 3
                new PuzzleLetter(5, 4, "M") // 5 4
            }),
            new PuzzleWord("DROP", new PuzzleLetter[]{
                new PuzzleLetter(4, 3, "D"), // 4 3
                new PuzzleLetter(4, 2, "R"), // 4 2
                new PuzzleLetter(6, 1, "O"), // 6 1
                new PuzzleLetter(7, 1, "P") // 7 1
            }),
            new PuzzleWord("MINT", new PuzzleLetter[]{
                new PuzzleLetter(5, 1, "M"), // 5 1
                new PuzzleLetter(6, 2, "I"), // 6 2
                new PuzzleLetter(5, 3, "N"), // 5 3
                new PuzzleLetter(4, 4, "T") // 4 4
            })
        }), // ALL THINGS SWEET

         new Puzzle( 20, "CANDY CRUSH ANNOUNCER SAYINGS", new PuzzleWord[]{
            new PuzzleWord("SWEET", new PuzzleLetter[]{
                new PuzzleLetter(2, 0, "S"), // 2 0
                new PuzzleLetter(2, 1, "W"), // 2 1
                new PuzzleLetter(2, 2, "E"), // 2 2
                new PuzzleLetter(2, 3, "E"), // 2 3
                new PuzzleLetter(2, 4, "T") // 2 4
            }),
            new PuzzleWord("TASTY", new PuzzleLetter[]{
                new PuzzleLetter(3, 0, "T"), // 3 0
                new PuzzleLetter(3, 1, "A"), // 3 1
                new PuzzleLetter(3, 2, "S"), // 3 2
                new PuzzleLetter(3, 3, "T"), // 3 3
                new PuzzleLetter(3, 4, "Y") // 3 4
            }),
            new PuzzleWord("DELICIOUS!", new PuzzleLetter[]{
                new PuzzleLetter(4, 0, "D"), // 4 0
                new PuzzleLetter(4, 1, "E"), // 4 1
                new PuzzleLetter(4, 2, "L"), // 4 2
                new PuzzleLetter(4, 3, "I"), // 4 3
                new PuzzleLetter(4, 4, "C"), // 4 4
                new PuzzleLetter(5, 4, "I"), // 5 4
                new PuzzleLetter(5, 3, "O"), // 5 3
                new PuzzleLetter(5, 2, "U"), // 5 2
                new PuzzleLetter(5, 1, "S"), // 5 1
                new PuzzleLetter(5, 0, "!") // 5 0
            }),
            new PuzzleWord("DIVINE", new PuzzleLetter[]{
                new PuzzleLetter(2, 5, "D"), // 2 5
                new PuzzleLetter(3, 5, "I"), // 3 5
                new PuzzleLetter(4, 5, "V"), // 4 5
                new PuzzleLetter(5, 5, "I"), // 5 5
                new PuzzleLetter(6, 5, "N"), // 6 5
                new PuzzleLetter(7, 5, "E") // 7 5
            }),
            new PuzzleWord("SUGAR", new PuzzleLetter[]{
                new PuzzleLetter(6, 0, "S"), // 6 0
                new PuzzleLetter(6, 1, "U"), // 6 1
                new PuzzleLetter(6, 2, "G"), // 6 2
                new PuzzleLetter(6, 3, "A"), // 6 3
                new PuzzleLetter(6, 4, "R") // 6 4
            }),
            new PuzzleWord("CRUSH", new PuzzleLetter[]{
                new PuzzleLetter(7, 0, "C"), // 7 0
                new PuzzleLetter(7, 1, "R"), // 7 1
                new PuzzleLetter(7, 2, "U"), // 7 2
                new PuzzleLetter(7, 3, "S"), // 7 3
                new PuzzleLetter(7, 4, "H") // 7 4
            })
        }), // CANDY CRUSH ANNOUNCER

        new Puzzle( 30, "RUN, RUN AS FAST AS YOU CAN!", new PuzzleWord[]{
            new PuzzleWord("CAN", new PuzzleLetter[]{
                new PuzzleLetter(2, 0, "C"), // 2 0
                new PuzzleLetter(3, 1, "A"), // 3 1
                new PuzzleLetter(3, 0, "N") // 3 0
            }),
            new PuzzleWord("NOT", new PuzzleLetter[]{
                new PuzzleLetter(3, 5, "N"), // 3 5
                new PuzzleLetter(3, 4, "O"), // 3 4
                new PuzzleLetter(2, 5, "T") // 2 5
            }),
            new PuzzleWord("CATCH", new PuzzleLetter[]{
                new PuzzleLetter(5, 2, "C"), // 5 2
                new PuzzleLetter(5, 3, "A"), // 5 3
                new PuzzleLetter(4, 3, "T"), // 4 3
                new PuzzleLetter(3, 2, "C"), // 3 2
                new PuzzleLetter(2, 1, "H") // 2 1
            }),
            new PuzzleWord("THE", new PuzzleLetter[]{
                new PuzzleLetter(2, 2, "T"), // 2 2
                new PuzzleLetter(4, 2, "H"),
                new PuzzleLetter(3, 3, "E")
            }),
            new PuzzleWord("GINGERBREAD", new PuzzleLetter[]{
                new PuzzleLetter(6, 0, "G"), // 6 0
                new PuzzleLetter(7, 0, "I"), // 7 0
                new PuzzleLetter(7, 1, "N"), // 7 1
                new PuzzleLetter(6, 1, "G"), // 6 1
                new PuzzleLetter(1, 2, "E"), // 1 2
                new PuzzleLetter(0, 2, "R"), // 0 2
                new PuzzleLetter(2, 3, "B"), // 2 3
                new PuzzleLetter(6, 4, "R"), // 6 4
                new PuzzleLetter(7, 4, "E"), // 7 4
                new PuzzleLetter(7, 5, "A"), // 7 5
                new PuzzleLetter(6, 5, "D") // 6 5
            }),
            new PuzzleWord("MAN", new PuzzleLetter[]{
                new PuzzleLetter(0, 3, "M"), // 0 3
                new PuzzleLetter(2, 4, "A"), // 2 4
                new PuzzleLetter(1, 3, "N"), // 1 3
                new PuzzleLetter(0, 0, string.Empty), // 0 0
                new PuzzleLetter(0, 1, string.Empty), // 0 1
                new PuzzleLetter(0, 4, string.Empty), // 0 4
                new PuzzleLetter(0, 5, string.Empty), // 0 5
                new PuzzleLetter(1, 0, string.Empty), // 1 0
                new PuzzleLetter(1, 1, string.Empty), // 1 1
                new PuzzleLetter(1, 4, string.Empty), // 1 4
                new PuzzleLetter(1, 5, string.Empty), // 1 5
                new PuzzleLetter(4, 0, string.Empty), // 4 0
                new PuzzleLetter(4, 1, string.Empty), // 4 1
                new PuzzleLetter(4, 4, string.Empty), // 4 4
                new PuzzleLetter(4, 5, string.Empty), // 4 5
                new PuzzleLetter(5, 0, string.Empty), // 5 0
                new PuzzleLetter(5, 1, string.Empty), // 5 1
                new PuzzleLetter(5, 4, string.Empty), // 5 4
                new PuzzleLetter(5, 5, string.Empty), // 5 5
                new PuzzleLetter(6, 2, string.Empty), // 6 2
                new PuzzleLetter(6, 3, string.Empty), // 6 3
                new PuzzleLetter(7, 2, string.Empty), // 7 2
                new PuzzleLetter(7, 3, string.Empty), // 7 3
            })
        }), // RUN, RUN AS FAST AS YOU CAN!

        new Puzzle( 40, "THE CANDY MAN CAN", new PuzzleWord[]{
            new PuzzleWord("GOLDEN", new PuzzleLetter[]{
                new PuzzleLetter(0, 0, "G"), // 0 0
                new PuzzleLetter(1, 0, "O"), // 1 0
                new PuzzleLetter(1, 1, "L"), // 1 1
                new PuzzleLetter(2, 2, "D"), // 2 2
                new PuzzleLetter(2, 3, "E"), // 2 3
                new PuzzleLetter(3, 3, "N") // 3 3
            }),
            new PuzzleWord("TICKET", new PuzzleLetter[]{
                new PuzzleLetter(0, 3, "T"), // 0 3
                new PuzzleLetter(3, 4, "I"), // 3 4
                new PuzzleLetter(2, 4, "C"), // 2 4
                new PuzzleLetter(1, 5, "K"), // 1 5
                new PuzzleLetter(0, 5, "E"), // 0 5
                new PuzzleLetter(1, 4, "T") // 1 4
            }),
            new PuzzleWord("CHOCOLATE", new PuzzleLetter[]{
                new PuzzleLetter(2, 1, "C"), // 2 1
                new PuzzleLetter(1, 2, "H"), // 1 2
                new PuzzleLetter(3, 2, "O"), // 3 2
                new PuzzleLetter(1, 3, "C"), // 1 3
                new PuzzleLetter(0, 4, "O"), // 0 4
                new PuzzleLetter(4, 4, "L"), // 4 4
                new PuzzleLetter(5, 4, "A"), // 5 4
                new PuzzleLetter(6, 5, "T"), // 6 5
                new PuzzleLetter(7, 5, "E") // 7 5
            }),
            new PuzzleWord("BARS", new PuzzleLetter[]{
                new PuzzleLetter(0, 2, "B"), // 0 2
                new PuzzleLetter(3, 1, "A"), // 3 1
                new PuzzleLetter(4, 1, "R"), // 4 1
                new PuzzleLetter(5, 1, "S") // 5 1
            }),
            new PuzzleWord("FACTORY", new PuzzleLetter[]{
                new PuzzleLetter(7, 0, "F"), // 7 0
                new PuzzleLetter(6, 0, "A"), // 6 0
                new PuzzleLetter(0, 1, "C"), // 0 1
                new PuzzleLetter(6, 2, "T"),
                new PuzzleLetter(6, 3, "O"), // 6 3
                new PuzzleLetter(7, 2, "R"), // 7 2
                new PuzzleLetter(7, 3, "Y"), // 7 3
                new PuzzleLetter(2, 0, " "),
                new PuzzleLetter(2, 5, " "), // 2 5
                new PuzzleLetter(3, 0, " "),
                new PuzzleLetter(3, 5, " "), // 3 5
                new PuzzleLetter(4, 0, " "),
                new PuzzleLetter(4, 2, " "),
                new PuzzleLetter(4, 3, " "), // 4 3
                new PuzzleLetter(4, 5, " "), // 4 5
                new PuzzleLetter(5, 0, " "), // 5 0
                new PuzzleLetter(5, 2, " "), // 5 2
                new PuzzleLetter(5, 3, " "), // 5 3
                new PuzzleLetter(5, 5, " "), // 5 5
                new PuzzleLetter(6, 1, " "), // 6 1
                new PuzzleLetter(6, 4, " "), // 6 4
                new PuzzleLetter(7, 1, " "), // 7 1
                new PuzzleLetter(7, 4, " ")
            })
        }), // THE CANDY MAN CAN

        new Puzzle( 50, "SOMETHING QUITE ATROCIOUS...", new PuzzleWord[]{
            new PuzzleWord("SUPERCALIFRAGILISTICEXPIALIDOCIOUS", new PuzzleLetter[]{
                new PuzzleLetter(2, 5, "S"), // 2 5
                new PuzzleLetter(3, 4, "U"), // 3 4 
                new PuzzleLetter(4, 3, "P"), // 4 3
                new PuzzleLetter(5, 2, "E"), // 5 2
                new PuzzleLetter(6, 1, "R"), // 6 1
                new PuzzleLetter(7, 0, "C"), // 7 0
                new PuzzleLetter(6, 0, "A"), // 6 0
                new PuzzleLetter(5, 0, "L"), // 5 0
                new PuzzleLetter(5, 1, "I"), // 5 1
                new PuzzleLetter(4, 1, "F"), // 4 1
                new PuzzleLetter(4, 0, "R"), // 4 0
                new PuzzleLetter(3, 0, "A"), // 3 0
                new PuzzleLetter(2, 0, "G"), // 2 0
                new PuzzleLetter(2, 1, "I"), // 2 1
                new PuzzleLetter(3, 1, "L"), // 3 1
                new PuzzleLetter(3, 2, "I"), // 3 2
                new PuzzleLetter(2, 2, "S"), // 2 2
                new PuzzleLetter(2, 3, "T"), // 2 3
                new PuzzleLetter(2, 4, "I"), // 2 4
                new PuzzleLetter(3, 3, "C"), // 3 3
                new PuzzleLetter(4, 4, "E"), // 4 4
                new PuzzleLetter(3, 5, "X"), // 3 5
                new PuzzleLetter(4, 5, "P"), // 4 5
                new PuzzleLetter(5, 5, "I"), // 5 5
                new PuzzleLetter(6, 5, "A"), // 6 5
                new PuzzleLetter(7, 5, "L"), // 7 5
                new PuzzleLetter(7, 4, "I"), // 7 4
                new PuzzleLetter(6, 4, "D"), // 6 4
                new PuzzleLetter(5, 4, "O"), // 5 4
                new PuzzleLetter(6, 3, "C"), // 6 3
                new PuzzleLetter(6, 2, "I"), // 6 2
                new PuzzleLetter(7, 1, "O"), // 7 1
                new PuzzleLetter(7, 2, "U"), // 7 2
                new PuzzleLetter(7, 3, "S"), // 7 3
                new PuzzleLetter(4, 2, string.Empty),
                new PuzzleLetter(5, 3, string.Empty),
            })
        }), // SOMETHING QUITE ATROCIOUS
    };

    /// <summary>
    /// Private by default, so m_instance is the only instance. The instance field initializers for
    /// LEVELS and PUZZLES run before this body, so both arrays are complete when they are copied.
    /// </summary>
    LevelManager()
    {
        c_levels = new Dictionary<int, LevelType>();
        // Entries are keyed by their own m_id, and the -1 entry is stored like any other.
        foreach (LevelType l in LEVELS)
            c_levels.Add(l.m_id, l);

        c_puzzles = new Dictionary<int, Puzzle>();
        // Puzzles are keyed by m_id, and a repeated id throws just as it does for levels.
        foreach (Puzzle p in PUZZLES)
            c_puzzles.Add(p.m_id, p);
    }

    /// <summary>
    /// Returns the same object on every read. The static lookups themselves work on the static
    /// dictionaries, not on this instance.
    /// </summary>
    public static LevelManager Instance
    {
        get
        {
            return m_instance;
        }
    }

    /// <summary>
    /// Lets callers test an id before calling GetLevel, which throws. HasLevel(-1) is true and
    /// HasLevel(0) is false.
    /// </summary>
    public static bool HasLevel(int _id)
    {
        return c_levels.ContainsKey(_id);
    }

    /// <summary>
    /// A missing id raises a plain Exception whose message names the id, such as "ERROR: LEVEL 51
    /// NOT FOUND.".
    /// </summary>
    public static LevelType GetLevel(int _id)
    {
        if(!c_levels.ContainsKey(_id))
            throw new Exception("ERROR: LEVEL " + _id + " NOT FOUND.");
        return c_levels[_id];
    }

    /// <summary>
    /// SPECIALS is checked first. Otherwise the letter must be in the set at that index. Trace: (1,
    /// "E") is true, (2, "E") false, (9, "E") false, (0, "Y") true, (9, "!") true.
    /// </summary>
    public static bool isSpecialLetter(int _index, string _letter)
    {
        if (SPECIALS.Contains(_letter)) return true;
        // The bounds check returns false for an index outside 0 to 6 instead of throwing
        // IndexOutOfRangeException.
        if (_index >= 0 && _index < SPECIAL_CHARACTERS.Length)
            return SPECIAL_CHARACTERS[_index].Contains(_letter);
        return false;
    }

    public static HashSet<string> GetSpecialLetters(int _index)
    {
        // Because the test is > 0 rather than >= 0, index 0 returns null here even though
        // isSpecialLetter accepts it. The set returned is the stored one, so changing it changes
        // later isSpecialLetter results.
        if (_index > 0 && _index < SPECIAL_CHARACTERS.Length)
            return SPECIAL_CHARACTERS[_index];
        return null;
    }

    /// <summary>
    /// The puzzle ids present are 10, 20, 30, 40 and 50.
    /// </summary>
    public static bool HasPuzzle(int _id)
    {
        return c_puzzles.ContainsKey(_id);
    }

    /// <summary>
    /// Unlike GetLevel, a missing id yields null rather than an exception, so callers must check
    /// the result.
    /// </summary>
    public static Puzzle? GetPuzzle(int _id)
    {
        Puzzle? puzzle = null;
        if(c_puzzles.ContainsKey(_id))
            puzzle = c_puzzles[_id];
        return puzzle;
    }

    /// <summary>
    /// Snaps _number to the nearest multiple of _to.
    /// </summary>
    public static int Round(float _number, float _to)
    {
        // Casts bind tighter than multiplication, so _to is truncated to an int for the product
        // while the division still uses the full float. Round(127, 5): 127 / 5 = 25.4, rounds to
        // 25, times 5 gives 125. Mathf.Round sends halves to the even integer, so Round(25, 10)
        // gives 2.5, then 2, then 20.
        return (int)_to * (int)UnityEngine.Mathf.Round(_number / _to);
    }

    /// <summary>
    /// Uses the same case-sensitive set as SPECIAL_CHARACTERS[0], so "Y" counts and lowercase
    /// letters do not.
    /// </summary>
    public static bool isVowel(string _letter)
    {
        return VOWELS.Contains(_letter);
    }
}
