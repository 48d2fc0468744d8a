using System.Collections.Generic;

namespace ElveDex.Common.Models
{
	/// <summary>
	/// Represents a list of media files with last recents and pinned items.
	/// </summary>
	public class RecentFilesList : List<FileModel>
	{
	}
}
