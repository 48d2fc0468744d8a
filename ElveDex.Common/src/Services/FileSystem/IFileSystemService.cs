using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ElveDex.Common.Models;

namespace ElveDex.Common.Services.FileSystem
{
    /// <summary>
    /// Interface IFileSystemService
    /// </summary>
    public interface IFileSystemService
    {
        /// <summary>
        /// Gets a value indicating whether this instance is authentication required.
        /// </summary>
        /// <value><c>true</c> if this instance is authentication required; otherwise, <c>false</c>.</value>
        bool IsAuthenticationRequired { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is authenticated.
        /// </summary>
        /// <value><c>true</c> if this instance is authenticated; otherwise, <c>false</c>.</value>
        bool IsAuthenticated { get; }

        /// <summary>
        /// Gets a value indicating whether this instance is remote.
        /// </summary>
        /// <value><c>true</c> if this instance is remote; otherwise, <c>false</c>.</value>
        bool IsRemote { get; }

        /// <summary>
        /// Opens the asynchronous.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <param name="mode">The mode.</param>
        /// <returns>Task&lt;Stream&gt;.</returns>
        Task<Stream> OpenAsync(string path, FileMode mode, FileAccess access);

        /// <summary>
        /// Files the exists asynchronous.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        Task<bool> FileExistsAsync(string path);

        /// <summary>
        /// Directories the exists asynchronous.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>Task&lt;System.Boolean&gt;.</returns>
        Task<bool> DirectoryExistsAsync(string path);

        /// <summary>
        /// Deletes the asynchronous.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>Task.</returns>
        Task DeleteAsync(string path);

        /// <summary>
        /// Creates the directory.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>Task.</returns>
        Task CreateDirectory(string path);

        /// <summary>
        /// Enumerates the children asynchronous.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>Task&lt;IEnumerable&lt;System.String&gt;&gt;.</returns>
        Task<IEnumerable<string>> EnumerateChildrenAsync(string path);

        /// <summary>
        /// Logs the in asynchronous.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <returns>Task&lt;FileSystemAuthenticationToken&gt;.</returns>
        Task<FileSystemAuthenticationToken> LogInAsync(object credentials);

        /// <summary>
        /// Logs the out asynchronous.
        /// </summary>
        /// <param name="token">The token.</param>
        /// <returns>Task.</returns>
        Task LogOutAsync(FileSystemAuthenticationToken token);

        /// <summary>
        /// Combines the paths.
        /// </summary>
        /// <param name="paths">The paths.</param>
        /// <returns>System.String.</returns>
        string CombinePaths(params string[] paths);

        /// <summary>
        /// Gets the parent.
        /// </summary>
        /// <param name="path">The path.</param>
        /// <returns>System.String.</returns>
        string GetParent(string path);
    }
}
