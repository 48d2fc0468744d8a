using System;
using System.Runtime.InteropServices;

namespace ElveDex.Common.Com.Interfaces
{
    /// <summary>
    /// Interface for a VARIANT observable.
    /// </summary>
    [ComVisible(true)]
    [Guid("473BB7B1-5396-4E66-920F-0A1122AE6170")]
    public interface IVariantObservable
    {
        /// <summary>
        /// Disposing the returned object ends the subscription.
        /// </summary>
        IDisposable Subscribe(IVariantObserver observer);
    }
}
