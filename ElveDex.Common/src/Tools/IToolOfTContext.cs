using System;

namespace ElveDex.Common.Tools
{
    /// <summary>
    /// Interface ITool
    /// </summary>
    /// <typeparam name="TContext">The type of the t context.</typeparam>
    public interface ITool<in TContext> : ITool
    {
        /// <summary>
        /// Attaches this tool to the specified context and returns and <see cref="T:System.IDisposable"/> used to detach this tool from the context.
        /// </summary>
        /// <param name="context">The context.</param>
        /// <returns>System.IDisposable.</returns>
        IDisposable Attach(TContext context);
    }
}
