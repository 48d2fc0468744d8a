using System;

namespace ElveDex.Common.Services.Shell
{
    /// <summary>
    /// Interface IShellServiceBase
    /// </summary>
    public interface IShellServiceBase
    {
        #region Public Methods

        /// <summary>
        /// Opens the document.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <param name="activate">if set to <c>true</c> [activate].</param>
        void OpenDocument(Uri uri, bool activate = true);
        
        #endregion
    }
}
