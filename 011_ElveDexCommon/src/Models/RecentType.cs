namespace ElveDex.Common.Models
{
    /// <summary>
    /// Other is the zero default, alongside File and Folder entries.
    /// </summary>
    public enum RecentType
    {
        Other,
        File,
        Folder
    }
}
