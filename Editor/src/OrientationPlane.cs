/*
 * Lists the three axis-aligned coordinate planes: XY, XZ and YZ.
 */
namespace Editor
{
    public enum OrientationPlane
    {
        XY,
        XZ,
        YZ
    }
    
}
