// Stands in for Orc.Controls' log viewer model (assembly Orc.Controls): a plain holder of its
// options; it collects no log entries.
namespace Orc.Controls.ViewModels
{
    public class LogViewerViewModel
    {
        public bool IgnoreCatelLogging { get; set; }
    }
}
