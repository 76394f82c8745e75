/*
 * Which sides of a level tile have exits. Every tile has the exit an End tile has; the flags add
 * the exits on the other three sides, and combine ("SouthWest, NorthEast").
 */
using System;

namespace GameEngine.LevelGeneration
{
    [Flags]
    public enum TileType
    {
        End = 0,
        SouthWest = 1,
        NorthWest = 2,
        NorthEast = 4,
    }
}
