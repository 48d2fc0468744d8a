/*
 * Declares the COM-visible callbacks passed to IVariantObservable.Subscribe, which receive untyped
 * object values, an error, or a completion signal.
 */
using System;
using System.Runtime.InteropServices;

namespace ElveDex.Common.Com.Interfaces
{
    /// <summary>
    /// Interface for observing VARIANT observables.
    /// </summary>
    [ComVisible(true)]
    [Guid("78571864-C9D4-49EB-BE62-3951D4F3E53A")]
    public interface IVariantObserver
    {
        void OnNext(object value);

        void OnError(Exception error);

        void OnCompleted();
    }
}
