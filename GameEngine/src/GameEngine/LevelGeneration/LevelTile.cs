/*
 * One tile placed in a generated level; the level graph keys its nodes by tile.
 */
namespace GameEngine.LevelGeneration
{
    public class LevelTile
    {
    }
}
