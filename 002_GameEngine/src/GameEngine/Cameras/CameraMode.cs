/*
 * How an OrthoOrbitCamera projects: Tactical (the editor's starting view from above at an angle)
 * and Perspective both use a perspective projection; Ortho2D looks straight down with an
 * orthographic projection.
 */
namespace GameEngine.Cameras
{
    public enum CameraMode
    {
        Tactical,
        Perspective,
        Ortho2D,
    }
}
