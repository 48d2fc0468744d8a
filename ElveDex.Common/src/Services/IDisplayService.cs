/*
 * Horizontal and vertical display DPI, for converting between pixels and device-independent units.
 */
namespace ElveDex.Common.Services
{
    public interface IDisplayService
    {
        double DpiX { get; }
        double DpiY { get; }
    }
}
