/*
 * Declares access to an IRenderer, either the service's own or one looked up per camera.
 */
using ElveDex.Camera.Interfaces;

namespace ElveDex.Camera.UI.Services
{
    public interface ICameraRenderingService
    {
        IRenderer Renderer { get; }

        IRenderer GetRenderer(ICamera camera);
    }
}
