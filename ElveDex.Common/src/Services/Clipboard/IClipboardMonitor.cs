using System;

namespace ElveDex.Common.Services.Clipboard
{
    /// <summary>
    /// Interface IClipboardMonitor
    /// </summary>
    public interface IClipboardMonitor
    {
        /// <summary>
        /// Occurs when [changed].
        /// </summary>
        event EventHandler<EventArgs> Changed;

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        void Init();

        /// <summary>
        /// Closes this instance.
        /// </summary>
        void Close();
    }
}
