using System;

namespace ElveDex.Common.Tools
{
    /// <summary>
    /// Interface ITool
    /// </summary>
    public interface ITool
    {
        /// <summary>
        /// Resource keys let the display name and icon be looked up from resources.
        /// </summary>
        string DisplayNameKey { get; }

        string IconUriKey { get; }

        Uri IconUri { get; }

        /// <summary>
        /// Raised when the tool finishes; whether the manager then switches back to its default
        /// tool depends on ToolCompletionBehavior.
        /// </summary>
        Uri LargeIconUri { get; }
        /// <summary>
        /// Occurs when [completed].
        /// </summary>
        event EventHandler Completed;
    }
}
