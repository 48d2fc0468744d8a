/*
 * Error handler whose HandleError discards both the source and the exception without taking any
 * action.
 */
using System;

namespace Basler.Pylon.Controls.Common.ErrorHandling
{
    /// <summary>
    /// Ignores exceptions.
    /// </summary>
    public sealed class IgnoreErrorHandler : IErrorHandler
    {
        public void HandleError(object source, Exception exception)
        {
        }
    }
}
