using System;

namespace Basler.Pylon.Controls.Common.ErrorHandling
{
    /// <summary>
    /// Provides a holder for an error handler.
    /// </summary>
    public static class ErrorHandlerHolder
    {
        /// <summary>
        /// The ignoring handler is installed by default, so errors are silently dropped until a
        /// caller assigns another handler.
        /// </summary>
        static ErrorHandlerHolder()
        {
            Handler = new IgnoreErrorHandler();
        }

        /// <summary>
        /// Gets and sets the error handler.
        /// </summary>
        public static IErrorHandler Handler { get; set; }

        /// <summary>
        /// Handles a nonrecognizable error.
        /// </summary>
        /// <param name="source">The source of the error.</param>
        /// <param name="ex">The exception.</param>
        public static void HandleError(object source, Exception ex)
        {
            // Handler can be set to null, in which case errors are dropped without an exception.
            if (Handler != null)
                Handler.HandleError(source, ex);
        }
    }
}
