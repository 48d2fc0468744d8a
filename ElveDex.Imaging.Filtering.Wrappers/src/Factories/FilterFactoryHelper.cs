/*
 * Converts graphic contexts to serializable snapshots and back, in two pairs: one for bitmap-only
 * contexts and one for contexts that also hold measurements. Each Convert method casts the context
 * and wraps its current state. Each Load method casts both arguments and writes the snapshot's
 * state into the existing context. A Load call must receive the snapshot type made by its matching
 * Convert call; otherwise its cast throws InvalidCastException.
 */
using System.Linq;
using AForge;
using AForge.Imaging;
using Catel.Collections;
using ElveDex.Common.Serialization;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Models;
using System.Windows;

namespace ElveDex.Imaging.Filtering.Wrappers.Factories
{
    public static class FilterFactoryHelper
    {
        #region BitmapGraphicContext helpers
        public static object ConvertBitmapGraphicContextToSerializable(IGraphicContext graphicContext)
        {
            var _graphicContext = (IBitmapGraphicContext)graphicContext;
            return new SerializableWriteableBitmap(_graphicContext.Bitmap);
        } 

        public static void LoadBitmapGraphicContext(IGraphicContext graphicContext, object serializableGraphicContext)
        {
            // The snapshot is cast before the target, so a wrong snapshot type throws before the
            // context is changed.
            var _serializableGraphicContext = (SerializableWriteableBitmap)serializableGraphicContext;

            var _targetBitmapGraphicContext = (IBitmapGraphicContext)graphicContext;
            _targetBitmapGraphicContext.Bitmap = _serializableGraphicContext.WritableBitmap;
        } 
        #endregion

        #region VisualObjectsGraphicContext Helpers
        public static object ConvertVisualObjectsGraphicContextToSerializable(IGraphicContext graphicContext)
        {
            var _graphicContext = (IVisualObjectsGraphicContext)graphicContext;
            // ToArray copies the measurement sequence as it stands now, so measurements added to
            // the context later do not appear in this snapshot.
            return new Serialization.SerializableVisualObjects(_graphicContext.Bitmap,
                    _graphicContext.Measurements.ToArray());
        } 

        public static void LoadObjectsGraphicContext(IGraphicContext graphicContext, object serializableGraphicContext)
        {
            var _targetImageModelGraphicContext = (IVisualObjectsGraphicContext)graphicContext;
            var _serializableGraphicContext = (Serialization.SerializableVisualObjects)serializableGraphicContext;

            _targetImageModelGraphicContext.Bitmap = _serializableGraphicContext.Bitmap;
            // The collection is cleared and refilled rather than replaced. The context keeps its
            // own collection instance and ends up holding exactly the snapshot's measurements, or
            // none if the snapshot holds none.
            _targetImageModelGraphicContext.Measurements.Clear();

            _serializableGraphicContext.Measurements.ForEach(x => _targetImageModelGraphicContext.Measurements.Add(x));
        } 
        #endregion
    }
}
