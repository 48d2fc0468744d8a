// Stands in for Orc.Controls' log viewer model (assembly Orc.Controls): it lists the lines logged
// through Catel's LogManager while it lives. The stand-in's Catel logs nothing of its own, so
// IgnoreCatelLogging leaves nothing out.
namespace Orc.Controls.ViewModels
{
    using System.Collections.ObjectModel;
    using System.Threading;
    using Catel.Logging;

    public class LogViewerViewModel
    {
        private readonly SynchronizationContext context = SynchronizationContext.Current;

        public LogViewerViewModel()
        {
            LogManager.LogMessage += this.OnLogMessage;
        }

        public bool IgnoreCatelLogging { get; set; }

        public ObservableCollection<string> LogEntries { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Lines logged on other threads are posted to the thread that made the view model.
        /// </summary>
        private void OnLogMessage(ILog log, string line)
        {
            if (this.context == null || this.context == SynchronizationContext.Current)
            {
                this.LogEntries.Add(line);
            }
            else
            {
                this.context.Post(x => this.LogEntries.Add(line), null);
            }
        }
    }
}
