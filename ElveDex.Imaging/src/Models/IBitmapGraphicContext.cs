/*
 * Graphic context extended with a settable writeable bitmap.
 */
using System.Windows.Media.Imaging;

namespace ElveDex.Imaging.Models
{
    public interface IBitmapGraphicContext : IGraphicContext
    {
        WriteableBitmap Bitmap { get; set; }
    }
}
