/*
 * Selection kinds; Draw shows an oriented box for Select3D multi-selections, a centre point for
 * SelectPoints, and nothing for Select2D.
 */
namespace Editor
{
    public enum SelectionMode
    {
        Select2D,
        Select3D,
        SelectPoints
    }
}
