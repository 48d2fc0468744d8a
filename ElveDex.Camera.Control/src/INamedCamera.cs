/*
 * Declares a settable camera name and a settable flag marking it as renamed.
 */
namespace ElveDex.Camera.Control
{
    public interface INamedCamera
    {
        string CameraName { get; set; }
        bool IsRenamed { get; set; }
    }
}
