/*
 * A width and height pair describing a camera resolution.
 */
namespace ElveDex.Camera.Interfaces
{
    public interface IResolution
    {
        int Width { get; }
        int Height { get; }
    }
}
