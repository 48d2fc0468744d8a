using System.Collections.ObjectModel;
using ElveDex.Common.Models;

namespace ElveDex.Common.Services.FileSystem
{
    /// <summary>
    /// Interface IFileService
    /// </summary>
    public interface IFileService
    {
        /// <summary>
        /// Gets or sets the recent images.
        /// </summary>
        /// <value>The recent images.</value>
        ObservableCollection<FileModel> RecentImages { get; set; }

        /// <summary>
        /// Gets or sets the recent folders.
        /// </summary>
        /// <value>The recent folders.</value>
        ObservableCollection<FileModel> RecentFolders { get; set; }

        /// <summary>
        /// Updates the recent images list.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="isNew">if set to <c>true</c> [is new].</param>
        void UpdateRecentImagesList(FileModel item, bool isNew = false);

        /// <summary>
        /// Updates the recent folders list.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <param name="isNew">if set to <c>true</c> [is new].</param>
        void UpdateRecentFoldersList(FileModel item, bool isNew = false);
    }
}
