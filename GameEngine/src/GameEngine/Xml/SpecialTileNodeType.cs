/*
 * Marks a tile node as playing a special part in a generated level; None for an ordinary tile.
 */
namespace GameEngine.Xml
{
    public enum SpecialTileNodeType
    {
        None,
    }
}
