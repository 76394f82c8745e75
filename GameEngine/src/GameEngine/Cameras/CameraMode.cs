/*
 * How an OrthoOrbitCamera projects: Tactical (the editor's starting view from above at an angle)
 * is the perspective view, so Perspective is another name for it (the editor's callers use both:
 * the view toggle tests for Perspective, Home for Tactical); Ortho2D looks straight down with an
 * orthographic projection.
 */
namespace GameEngine.Cameras
{
    public enum CameraMode
    {
        Tactical,
        Perspective = Tactical,
        Ortho2D,
    }
}
