/*
 * File size units from Byte up to Gigabyte, in ascending order.
 */
namespace ElveDex.Common.Models
{
    public enum FileSizeUnits
    {
        Byte,
        Kilobyte,
        Megabyte,
        Gigabyte
    }
}
