/*
 * Holds a settable WriteableBitmap to satisfy IBitmapGraphicContext, and no other state.
 */
using System.Windows.Media.Imaging;
using ElveDex.Imaging.Models;

namespace ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels
{
    public class BitmapGraphicContext : IBitmapGraphicContext
    {
        public WriteableBitmap Bitmap { get; set; }
    }
}
