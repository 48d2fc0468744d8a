/*
 * Graphic context holding a writeable bitmap, an observable collection of measurement primitives
 * and a resolution value.
 */
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;

namespace ElveDex.Imaging.Models
{
    public interface IVisualObjectsGraphicContext : IGraphicContext
    {
        WriteableBitmap Bitmap { get; set; }

        ObservableCollection<GraphicPrimitiveModelBase> Measurements { get; }

        double Resolution { get; set; }
    }
}
