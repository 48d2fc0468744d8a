/*
 * Export target kinds: Word, Excel, or Other, which is the default.
 */
namespace ElveDex.Common.Models
{
    public enum ExportType
    {
        Other,
        Word,
        Excel
    }
}
