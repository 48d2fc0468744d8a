/*
 * Declares a COM-visible parameterless callback that COM tasks invoke on completion.
 */
using System;
using System.Runtime.InteropServices;

namespace ElveDex.Common.Com.Interfaces
{
    [ComVisible(true)]
    [Guid("F3CF7D90-1DF3-4897-A050-8C5AA1E9D80D")]
    public interface IAction
    {
        void Execute();
    }
}
