/*
 * What an editor polygon stands for; a drawn polygon starts as a physics outline.
 */
namespace Editor.Data
{
    public enum PolygonType
    {
        Physics,
    }
}
