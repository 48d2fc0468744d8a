namespace ElveDex.Common.Models
{
    /// <summary>
    /// Other is the zero default, alongside File, Folder and Image entries.
    /// </summary>
    public enum RecentType
    {
        Other,
        File,
        Folder,
        Image
    }
}
