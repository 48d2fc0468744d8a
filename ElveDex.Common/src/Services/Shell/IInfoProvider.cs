using Catel.MVVM;
using System;

namespace ElveDex.Common.Services.Shell
{
    /// <summary>
    /// Interface IInfoProvider
    /// </summary>
    public interface IInfoProvider
    {
        /// <summary>
        /// Gets the information.
        /// </summary>
        /// <param name="documentViewModel">The document view model.</param>
        /// <returns>ViewModelBase.</returns>
        ViewModelBase GetInfo(ViewModelBase documentViewModel);

        /// <summary>
        /// Gets the information.
        /// </summary>
        /// <param name="uri">The URI.</param>
        /// <returns>ViewModelBase.</returns>
        ViewModelBase GetInfo(Uri uri);

        /// <summary>
        /// Gets the can get info by URI.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance can get info by URI; otherwise, <c>false</c>.
        /// </value>
        bool CanGetInfoByUri { get; }
    }
}
