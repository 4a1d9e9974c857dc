/*
 * An empty type whose only member is a constructor that does nothing.
 */
using UnityEngine;

public class PuzzleGenerator {

    public PuzzleGenerator()
    {
        
    }

}
