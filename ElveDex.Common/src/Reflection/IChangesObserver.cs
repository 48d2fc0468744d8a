using System;

namespace ElveDex.Common.Reflection
{
    /// <summary>
    /// Allows to observe changes in an object using the <see cref="IObservable{T}"/> pattern.
    /// </summary>
    public interface IChangesObserver : IHasChanges
    {
        /// <summary>
        /// Gets the observable for the HasChanges property.
        /// </summary>
        IObservable<bool> HasChangesObservable { get; }
    }
}
