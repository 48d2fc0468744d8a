using System;
using System.Runtime.InteropServices;

namespace ElveDex.Common.Com.Interfaces
{
    /// <summary>
    /// ComVisible equivalent of <see cref="System.Threading.Tasks.Task"/> with a result.
    /// </summary>
    [ComVisible(true)]
    [Guid("E7BA9310-FD3F-4443-8A85-CE42EC93E049")]
    public interface ITaskWithResult
    {
        bool IsCompleted { get; }

        void OnCompleted(IAction action);

        /// <summary>
        /// Returns the result as a VARIANT-compatible object; throws on failure or cancellation.
        /// </summary>
        object GetResult();
    }
}
