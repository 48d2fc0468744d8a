/*
 * Resizes the image of a visual-objects graphic context, changing the bitmap, the measurement
 * overlays and the resolution together. The parameters editor is seeded with the current pixel
 * width, height and resolution; the ResizeParameters it yields feed the nested Resize filter. Its
 * width and height scales drive both a ScaleTransform on the bitmap and a matching matrix on every
 * measurement, while ResolutionScale multiplies the stored resolution. The filter replaces the
 * bitmap instead of editing it in place and cannot be reverted. Context saving and loading use the
 * visual-objects helpers so measurements are kept with the bitmap.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading.Tasks;
using Catel.Collections;
using Catel.IoC;
using Catel.Services;
using ElveDex.Imaging.Filtering.Interfaces;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.Filtering.Wrappers.Parameters;
using ElveDex.Imaging.Filtering.Wrappers.ParametersEditors.ViewModels;
using ElveDex.Imaging.Models;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Media;

namespace ElveDex.Imaging.Filtering.Wrappers.Factories
{
    public class ResizeFactory : IGraphicFilterFactory, ISerializableGraphicContext
    {
        /// <summary>
        /// Keeps the parameters it was built with; ApplyFilter swaps in the scaled bitmap first,
        /// then scales measurements and resolution.
        /// </summary>
        public class Resize : IGraphicFilter
        {
            public Resize(ResizeParameters parameters)
            {
                Parameters = parameters;
            }

            public async Task ApplyFilter(IGraphicContext graphicContext, IProgress<double> progress)
            {
                var visualObjectsGraphicContext = (IVisualObjectsGraphicContext) graphicContext;
                // A clone is taken because TransformBitmap freezes its argument, and freezing the
                // context's own bitmap would make it unmodifiable.
                var sourceBitmap = visualObjectsGraphicContext.Bitmap.Clone();

                var destinationBitmap = await TransformBitmap(sourceBitmap);
                // The context receives a new bitmap object, which is why CanAppplyInPlace reports
                // false.
                visualObjectsGraphicContext.Bitmap = destinationBitmap;
                // Measurements get the same scales so they stay over the same image features: with
                // width scale 2, a point at x 10 moves to x 20.
                TransformMeasurements(visualObjectsGraphicContext.Measurements);

                // ResolutionScale is separate from the pixel scales, so resolution can change
                // independently of pixel size.
                visualObjectsGraphicContext.Resolution = Parameters.ResolutionScale * visualObjectsGraphicContext.Resolution;
            }

            public Task RevertFilter(IGraphicContext graphicContext, IProgress<double> progress)
            {
                throw new NotSupportedException();
            }

            public ResizeParameters Parameters { get; private set; }

            private async Task<WriteableBitmap> TransformBitmap(BitmapSource sourceBitmap)
            {
                // Frozen WPF objects can be read from other threads, which the background scaling
                // below relies on.
                sourceBitmap.Freeze();
                // TaskEx.Run performs the scaling on a thread-pool thread, keeping the calling
                // thread free.
                var transformedBitmap = await TaskEx.Run(() =>
                    {
                        var transform = new ScaleTransform(Parameters.WidthScale, Parameters.HeightScale);
                        var bitmap = new TransformedBitmap(sourceBitmap, transform);
                        // Frozen so the result can be used back on the calling thread.
                        bitmap.Freeze();
                        return bitmap;
                    });
                // Copying into a WriteableBitmap gives the context an editable bitmap that
                // in-place filters can lock and write.
                return new WriteableBitmap(transformedBitmap);
            }

            private void TransformMeasurements(IEnumerable<GraphicPrimitiveModelBase> measurements)
            {
                // Pure scale with no translation, anchored at the origin like the ScaleTransform
                // on the bitmap, so overlays and pixels stay aligned.
                var transformMatrix = new Matrix(Parameters.WidthScale, 0, 0, Parameters.HeightScale, 0, 0);
                measurements.ForEach(m => m.Transform(transformMatrix));
            }
        }
        
        private readonly ILanguageService languageService;
        public ResizeFactory()
        {
            this.languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
        }

        public string DisplayName 
        {
            get { return languageService != null ? languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:ImageSize") : "ImageSize"; }
        }

        public string CategoryName
        {
            get { return languageService != null ? languageService.GetString("ElveDex.Imaging.Filtering.Wrappers:Factories:Resize") : "Resize"; }
        }

        public bool CanAppplyInPlace
        {
            // Resize assigns a new bitmap to the context rather than editing the existing one.
            get { return false; }
        }

        public bool CanReportProgress
        {
            get { return false; }
        }

        public bool IsParameterized
        {
            get { return true; }
        }

        public bool IsReversible
        {
            get { return false; }
        }

        public IGraphicFilter CreateFilter(IGraphicParameters parameters)
        {
            // Direct cast: other parameter types throw InvalidCastException.
            return new Resize((ResizeParameters)parameters);
        }

        public IGraphicParametersEditorViewModel CreateParametersEditor(IGraphicContext graphicContext)
        {
            var visualObjectsGraphicContext = (IVisualObjectsGraphicContext) graphicContext;
            var bitmap = visualObjectsGraphicContext.Bitmap;
            // The editor receives the current pixel size and resolution as its starting point.
            return new ResizeParametersEditorViewModel(bitmap.PixelWidth, bitmap.PixelHeight, visualObjectsGraphicContext.Resolution);
        }
        public object GetSerializableContext(IGraphicContext graphicContext)
        {
            // Visual-objects helpers are used instead of bitmap-only ones because resizing also
            // changes measurements.
            return FilterFactoryHelper.ConvertVisualObjectsGraphicContextToSerializable(graphicContext);
        }

        public void LoadGraphicContext(IGraphicContext graphicContext, object serializableGraphicContext)
        {
            FilterFactoryHelper.LoadObjectsGraphicContext(graphicContext, serializableGraphicContext);
        }        
    }
}
