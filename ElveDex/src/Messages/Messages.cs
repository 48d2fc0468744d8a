using System;
using ElveDex.Common.ViewModels;
using Catel.Messaging;

namespace ElveDex.Messages
{
    /// <summary>
    /// Carries the Uri of the tab to activate as its message data.
    /// </summary>
    internal class ActivateRibbonTabMessage : MessageBase<ActivateRibbonTabMessage, Uri>
    {
    }

    /// <summary>
    /// Returns found RibbonTab which should be first mached to Uri being part of its contextual tab uris.
    /// Otherwise returns null 
    /// </summary>
    internal class GetRibbonTabMessage : MessageBase<GetRibbonTabMessage, Uri>
    {
        /// <summary>
        /// Starts null; still null after sending means no tab matched.
        /// </summary>
        internal IRibbonTabViewModel RibbonTab { get; set; }
    }
}
