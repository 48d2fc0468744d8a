/*
 * Declares a COM-visible task contract: a caller registers an IAction through OnCompleted, then
 * calls GetResult inside that callback.
 */
using System;
using System.Runtime.InteropServices;

namespace ElveDex.Common.Com.Interfaces
{
    /// <summary>
    /// ComVisible equivalent of <see cref="System.Threading.Tasks.Task"/>.
    /// </summary>
    [ComVisible(true)]
    [Guid("E7BAD9C3-4456-4B64-89EA-CB1187C781DB")]
    public interface ITask
    {
        bool IsCompleted { get; }

        void OnCompleted(IAction action);

        void GetResult();
    }
}
