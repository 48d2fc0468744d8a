using System;
using System.Diagnostics;

namespace Basler.Pylon.Controls.Common.ErrorHandling
{
    /// <summary>
    /// Provides a exception error handler, implementation used only for debugging.
    /// </summary>
    public class DebugErrorHandler : IErrorHandler
    {
        /// <summary>
        /// Breaking only takes effect when this is true and a debugger is attached, so leaving it
        /// on without a debugger is harmless.
        /// </summary>
        private readonly bool breakInDebugMode;

        /// <summary>
        /// Initializes a new instance of the <see cref="DebugErrorHandler"/> class.
        /// </summary>
        /// <param name="breakInDebugMode">if set to <c>true</c> the debugger is broken when a exception for a control is triggered.</param>
        public DebugErrorHandler(bool breakInDebugMode)
        {
            this.breakInDebugMode = breakInDebugMode;
        }

        public void HandleError(object source, Exception exception)
        {
            // A null source is logged as "<unknown>" so the trace line is still written.
            Trace.TraceError("Unhandled exceptions occurred in {0}.\r\nException info:\r\n{1}", source ?? "<unknown>", exception);

            if (this.breakInDebugMode && Debugger.IsAttached)
                Debugger.Break();
        }
    }
}
