using System.Windows.Input;

namespace ElveDex.Common.Commands
{
    /// <summary>
    /// Routed commands shared by the zoomable views; each view binds them through a class
    /// command binding.
    /// </summary>
    public static class CommonCommands
    {
        public static readonly RoutedCommand ZoomInCommand = new RoutedCommand("ZoomIn", typeof(CommonCommands));

        public static readonly RoutedCommand ZoomOutCommand = new RoutedCommand("ZoomOut", typeof(CommonCommands));
    }
}
