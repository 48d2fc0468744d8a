using System.Collections.Generic;

namespace ElveDex.Common.Services
{
    /// <summary>
    /// Interface IProgramOptionsService
    /// </summary>
    public interface IProgramOptionsService
    {
        /// <summary>
        /// Gets the open files.
        /// </summary>
        /// <value>The open files.</value>
        IList<string> OpenFiles { get; }

        /// <summary>
        /// Gets the culture.
        /// </summary>
        /// <value>The culture.</value>
        string Culture { get; }

        /// <summary>
        /// Gets the UI culture.
        /// </summary>
        /// <value>The UI culture.</value>
        string UICulture { get; }

        /// <summary>
        /// Gets a value indicating whether [reset layout].
        /// </summary>
        /// <value><c>true</c> if [reset layout]; otherwise, <c>false</c>.</value>
        bool ResetLayout { get; }

        /// <summary>
        /// Gets a value indicating whether [reset settings].
        /// </summary>
        /// <value><c>true</c> if [reset settings]; otherwise, <c>false</c>.</value>
        bool ResetSettings { get; }
    }
}
