/*
 * Registers the Catel property data for the image editor's state: the image and its path, edit and
 * zoom commands, ruler and grid settings, font and stroke appearance, calibration, and
 * modification IDs for change tracking. It also builds the list of layer renderers used to produce
 * bitmaps of the document. A calibration change passes from a static Catel callback to an instance
 * handler. ProcessCalibrationUpdate resets the ruler origins both on the view model and in the
 * per-document session settings, then hands the calibration to the image and to the shared
 * calibration service. InitializePrintRenderers fills the renderer list in a fixed order: base
 * image, measurements, extra info items, ruler. Each entry pairs an inclusion test with a bounds
 * function and a render function.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reactive.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Versioning;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Catel;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using ElveDex.Common;
using ElveDex.Common.Behaviors;
using ElveDex.Common.Enums;
using ElveDex.Common.Models;
using ElveDex.Common.Reflection;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Interfaces;
using ElveDex.Common.Services.Priniting;
using ElveDex.Common.Services.Ribbon;
using ElveDex.Common.ViewModels;
using ElveDex.Imaging.Filtering.Interfaces;
using ElveDex.Imaging.Filtering.UI;
using ElveDex.Imaging.FileFormats;
using ElveDex.Imaging.Filtering.Wrappers;
using ElveDex.Imaging.Models;
using File = System.IO.File;

namespace ElveDex.Imaging.UI.ViewModels
{
    /// <summary>
    /// Image editor view model.
    /// </summary>
    public partial class ImageEditorViewModel : DockableViewModelBase, IPrintableService, IContentRenderer<IImageEditorRenderOptions>, IImageEditorRenderOptions, IRenderOptions, ICustomPrintSettings, IHasChanges, IMeasurementApperanceSettings, INotifyPropertyChanged, Interfaces.ICurrentImage, Interfaces.IImageOperationsProvider, Interfaces.IImageEditorAccessoriesConfiguration
    {
        #region Constants
        /// <summary>
        /// String keys named for font size, stroke width, font family and stroke color; each one
        /// holds its own field name as its value.
        /// </summary>
        private static readonly string UndoRedoFontSize = "UndoRedoFontSize";
        private static readonly string UndoRedoStrokeWidth = "UndoRedoStrokeWidth";
        private static readonly string UndoRedoFontFamily = "UndoRedoFontFamily";
        private static readonly string UndoRedoStrokeColor = "UndoRedoStrokeColor";
        #endregion
        #region Fields
        /// <summary>
        /// Register Image property.
        /// </summary>
        public static readonly PropertyData ImageProperty = RegisterProperty("Image", typeof(ImageModel));

        /// <summary>
        /// Register ImagePath property.
        /// </summary>
        public static readonly PropertyData ImagePathProperty = RegisterProperty("ImagePath", typeof(string));

        /// <summary>
        /// Register StrokeColor property.
        /// </summary>
        public static readonly PropertyData StrokeColorProperty = RegisterProperty("StrokeColor", typeof(Color), Color.FromRgb(0x00, 0x27, 0x76));

        /// <summary>
        /// Register DeleteMeasurementsCommand property.
        /// </summary>
        public static readonly PropertyData DeleteMeasurementsCommandProperty = RegisterProperty("DeleteMeasurementsCommand", typeof(TunnelCommand));

        /// <summary>
        /// Register HideMeasurementsCommand property.
        /// </summary>
        public static readonly PropertyData HideMeasurementsCommandProperty = RegisterProperty("HideMeasurementsCommand", typeof(TunnelCommand));

        /// <summary>
        /// Register CutCommand property.
        /// </summary>
        public static readonly PropertyData CutCommandProperty = RegisterProperty("CutCommand", typeof(TunnelCommand));

        /// <summary>
        /// Register CopyCommand property.
        /// </summary>
        public static readonly PropertyData CopyCommandProperty = RegisterProperty("CopyCommand", typeof(TunnelCommand));

        /// <summary>
        /// Register Past Command property.
        /// </summary>
        public static readonly PropertyData PasteCommandProperty = RegisterProperty("PasteCommand", typeof(TunnelCommand));

        /// <summary>
        /// Register FormatPainterCommand property.
        /// </summary>
        public static readonly PropertyData FormatPainterCommandProperty = RegisterProperty("FormatPainterCommand", typeof(ICatelCommand), null, OnFormatPainterCommandPropertyChanged);

        /// <summary>
        /// Register IsFormatPainter property.
        /// </summary>
        public static readonly PropertyData IsFormatPainterProperty = RegisterProperty("IsFormatPainter", typeof(bool));

        /// <summary>
        /// Register ZoomInCommand property.
        /// </summary>
        public static readonly PropertyData ZoomInCommandProperty = RegisterProperty("ZoomInCommand", typeof(ICatelCommand), null, OnZoomInCommandChanged);

        /// <summary>
        /// Register ZoomOutCommand property.
        /// </summary>
        public static readonly PropertyData ZoomOutCommandProperty = RegisterProperty("ZoomOutCommand", typeof(ICatelCommand), null, OnZoomOutCommandChanged);

        /// <summary>
        /// Register OriginalSizeCommand property.
        /// </summary>
        public static readonly PropertyData OriginalSizeCommandProperty = RegisterProperty("OriginalSizeCommand", typeof(ICatelCommand), null, OnOriginalSizeCommandChanged);

        /// <summary>
        /// Register FitToViewCommand property.
        /// </summary>
        public static readonly PropertyData FitToViewCommandProperty = RegisterProperty("FitToViewCommand", typeof(ICatelCommand), null, OnFitToViewCommandChanged);

        /// <summary>
        /// Register IsRulerVisible property.
        /// </summary>
        public static readonly PropertyData IsRulerVisibleProperty = RegisterProperty("IsRulerVisible", typeof(bool), true);

        /// <summary>
        /// Register IsGridVisible property.
        /// </summary>
        public static readonly PropertyData IsGridVisibleProperty = RegisterProperty("IsGridVisible", typeof(bool), false);

        /// <summary>
        /// Register IsScaleBarVisible property.
        /// </summary>
        public static readonly PropertyData IsScaleBarVisibleProperty = RegisterProperty("IsScaleBarVisible", typeof(bool), false, OnIsScaleBarVisibleChangedEventHandler);

        /// <summary>
        /// Register HorizontalRulerZero property.
        /// </summary>
        public static readonly PropertyData HorizontalRulerZeroProperty = RegisterProperty("HorizontalRulerZero", typeof(double));

        /// <summary>
        /// Register VerticalRulerZero property.
        /// </summary>
        public static readonly PropertyData VerticalRulerZeroProperty = RegisterProperty("VerticalRulerZero", typeof(double));

        /// <summary>
        /// Register GridBrush property.
        /// </summary>
        public static readonly PropertyData GridBrushProperty = RegisterProperty("GridBrush", typeof(Color?), Color.FromArgb(0xFF, 0x00, 0x99, 0xFF));

        /// <summary>
        /// Register GridLineStyle property.
        /// </summary>
        public static readonly PropertyData GridLineStyleProperty = RegisterProperty("GridLineStyle", typeof(LineStyle));

        /// <summary>
        /// Register GridLineStep property.
        /// </summary>
        public static readonly PropertyData GridLineStepProperty = RegisterProperty("GridLineStep", typeof(double), 20d);

        /// <summary>
        /// Register GridSubdivisions property.
        /// </summary>
        public static readonly PropertyData GridSubdivisionsProperty = RegisterProperty("GridSubdivisions", typeof(int));

        /// <summary>
        /// Register CalibrationCoefficient property.
        /// </summary>
        public static readonly PropertyData CalibrationCoefficientProperty = RegisterProperty("CalibrationCoefficient", typeof(double));

        /// <summary>
        /// Register SelectedFontFamily property.
        /// </summary>
        public static readonly PropertyData SelectedFontFamilyProperty = RegisterProperty("SelectedFontFamily", typeof(FontFamily), DefaultAppearanceSettings.DefaultFontFamily);

        /// <summary>
        /// Register SelectedFontSize property.
        /// </summary>
        public static readonly PropertyData SelectedFontSizeProperty = RegisterProperty("SelectedFontSize", typeof(int), 12);

        /// <summary>
        /// Register SelectedStrokeWidth property.
        /// </summary>
        public static readonly PropertyData SelectedStrokeWidthProperty = RegisterProperty("SelectedStrokeWidth", typeof(double), 1d);
        
        ///<summary>
        /// Register HasChanges property.
        /// </summary>
        public static readonly PropertyData HasChangesProperty = RegisterProperty("HasChanges", typeof(bool), false, OnHasChangesChanged);

        /// <summary>
        /// The current modification ID
        /// </summary>
        public static readonly PropertyData CurrentModificationIdProperty = RegisterProperty("CurrentModificationId", typeof(Guid), Guid.Empty, OnCurrentModificationIdChanged);

        /// <summary>
        /// The modification ID at the moment of the last saving
        /// </summary>
        public static readonly PropertyData SavedModificationIdProperty = RegisterProperty("SavedModificationId", typeof(Guid), Guid.Empty, OnSavedModificationIdChanged);

        /// <summary>
        /// Register Scale property.
        /// </summary>
        public static readonly PropertyData ScaleProperty = RegisterProperty("Scale", typeof(double), 1d);

        /// <summary>
        /// Register IsScaleText property.
        /// </summary>
        public static readonly PropertyData IsScaleTextProperty = RegisterProperty("IsScaleText", typeof(bool), true);

        /// <summary>
        /// Register SelectedMeasurements property.
        /// </summary>
        public static readonly PropertyData SelectedMeasurementsProperty = RegisterProperty("SelectedMeasurements", typeof(ObservableCollection<GraphicPrimitiveModelBase>));

        /// <summary>
        /// Register DefaultOrSelectedFont property.
        /// </summary>
        public static readonly PropertyData DefaultOrSelectedFontProperty = RegisterProperty("DefaultOrSelectedFont", typeof(FontFamily));

        /// <summary>
        /// Register DefaultOrSelectedFontSize property.
        /// </summary>
        public static readonly PropertyData DefaultOrSelectedFontSizeProperty = RegisterProperty("DefaultOrSelectedFontSize", typeof(double?));

        /// <summary>
        /// Register Calibration property.
        /// </summary>
        public static readonly PropertyData CalibrationProperty = RegisterProperty("Calibration", typeof(CalibrationModel), null, OnCalibrationChanged);

        /// <summary>
        /// Register DefaultOrSelectedStrokeWidth property.
        /// </summary>
        public static readonly PropertyData DefaultOrSelectedStrokeWidthProperty = RegisterProperty("DefaultOrSelectedStrokeWidth", typeof(double?));
        #endregion
        
        #region IImageEditorAccessoriesConfiguration Members
        /// <summary>
        /// Explicit implementation, so the accessories configuration interface reads the same
        /// ContentId the view model already exposes, without adding a second public member.
        /// </summary>
        string Interfaces.IImageEditorAccessoriesConfiguration.ContentId
        {
            get { return ContentId; }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Static change callback registered with CalibrationProperty; the cast assumes the sender
        /// is the ImageEditorViewModel whose Calibration changed, and any other sender type would
        /// throw InvalidCastException.
        /// </summary>
        private static void OnCalibrationChanged(object sender, AdvancedPropertyChangedEventArgs e)
        {
            var viewModel = (ImageEditorViewModel) sender;
            viewModel.CalibrationPropertyChanged(e);
        }

        /// <summary>
        /// Applies a new calibration: it clears the ruler origins, clears any stored origins for
        /// this document, and then pushes the calibration to the image and to the shared
        /// calibration service.
        /// </summary>
        private void ProcessCalibrationUpdate(CalibrationModel calibration)
        {
            // Both ruler origins return to zero, so offsets chosen under the previous calibration
            // are not carried over to the new one.
            HorizontalRulerZero = VerticalRulerZero = 0.0;
            // Session settings are keyed by this editor's ContentId; when no ruler and grid
            // settings were saved for it, nothing is written back.
            var item = sessionSettingsService.GetSetting<RulerAndGridPreferencesSettings>(ContentId);
            if (item != null)
            {
                // The stored copy gets the same reset and is saved again, so restoring session
                // settings later cannot bring back the old origin.
                item.HorizontalRulerZero = item.VerticalRulerZero = 0.0;
                sessionSettingsService.SaveSetting(ContentId, item);
            };
            // Image must be set at this point, or this line throws NullReferenceException; the
            // image is updated before the shared service is notified.
            Image.Calibration = calibration;
            sharedCalibrationService.SetData(calibration);
        }

        /// <summary>
        /// Replaces any existing renderer list, so calling this again drops earlier entries rather
        /// than adding duplicates. Each entry is a tuple of (does this layer apply to the options,
        /// bounds of the layer, render the layer).
        /// </summary>
        private void InitializePrintRenderers()
        {
            renderers = new List<Tuple<Func<IImageEditorRenderOptions, bool>, Func<Rect>, Func<IImageEditorRenderOptions, BitmapSource>>>();

            // The base image layer's predicate always returns true; its bounds are the ImageLayer
            // width and height starting at the origin.
            AddRenderer(options => true, () => new Rect(0, 0, Image.ImageLayer.Width, Image.ImageLayer.Height), options =>
            {
                // Wraps the image layer in a DpiConvertedImage using Image.Resolution for both
                // axes; the cast requires ImageLayer to be a BitmapSource.
                var bitmap = new DpiConvertedImage(Image.Resolution, Image.Resolution) { Source = (BitmapSource)Image.ImageLayer };
                return bitmap;
            });

            // Measurements are added only when burn-in is requested and the list is non-null and
            // non-empty. The count includes hidden measurements, so a list whose items are all
            // hidden still passes this test and renders with nothing visible.
            AddRenderer(options => options.BurnInMeasurements && (Image.Measurements != null) && (Image.Measurements.Count > 0), () => new Rect(0, 0, Image.ImageLayer.Width, Image.ImageLayer.Height), RenderMeasurements);

            // This predicate ignores the options entirely; extra info items are included whenever
            // at least one exists.
            AddRenderer(options => (Image.ExtraInfoItems != null) && (Image.ExtraInfoItems.Count > 0), () => new Rect(0, 0, Image.ImageLayer.Width, Image.ImageLayer.Height), RenderExtraInfoItems);

            // Unlike the other layers, ruler bounds come from ImageRulerRenderer.GetBounds and are
            // computed from the Bitmap's pixel size, calibration and resolution, so this rectangle
            // can differ from the image rectangle.
            AddRenderer(options => options.BurnInRuler, () => ImageRulerRenderer.GetBounds(new Size(Image.Bitmap.PixelWidth, Image.Bitmap.PixelHeight), Image.Calibration, Image.Resolution),
                                options => ImageRulerRenderer.Render(new Size(Image.Bitmap.PixelWidth, Image.Bitmap.PixelHeight), Image.Calibration, Image.Resolution));
        }

        /// <summary>
        /// Packs the three delegates into one tuple and appends it, so the order of AddRenderer
        /// calls is the order of the list.
        /// </summary>
        private void AddRenderer(Func<IImageEditorRenderOptions, bool> predicate, Func<Rect> rendererGetBoundsHandler, Func<IImageEditorRenderOptions, BitmapSource> renderingHandler)
        {
            renderers.Add(new Tuple<Func<IImageEditorRenderOptions, bool>, Func<Rect>, Func<IImageEditorRenderOptions, BitmapSource>>(predicate, rendererGetBoundsHandler, renderingHandler));
        }

        /// <summary>
        /// Renders only visible measurements at the bitmap's pixel size, using the image's
        /// resolution and calibration.
        /// </summary>
        private BitmapSource RenderMeasurements(IImageEditorRenderOptions options)
        {
            // Where is lazy; the filter and any cloning below run only when
            // MeasurementsRenderer.Render enumerates the sequence.
            var measurements = Image.Measurements.Where(x => x.Visible);
            // When a stroke width coefficient is given, each measurement is deep-cloned before
            // scaling so the image's own models keep their widths. For example, a width of 2 with
            // a coefficient of 1.5 gives 3 on the clone, while the original stays at 2.
            if (options.StrokeWidthCoefficient != null)
                measurements = measurements.Select(x =>
                {
                    var result = Clone(x);
                    result.StrokeWidth *= options.StrokeWidthCoefficient.Value;
                    return result;
                });
            return MeasurementsRenderer.Render(measurements, Image.Bitmap.PixelWidth, Image.Bitmap.PixelHeight, Image.Resolution, Image.Calibration);
        }

        /// <summary>
        /// Deep copy made by a BinaryFormatter round trip; the object and everything it references
        /// must be marked serializable, or Serialize throws SerializationException.
        /// </summary>
        private T Clone<T>(T o)
            where T : class
        {
            var memStream = new MemoryStream();
            var binaryFormatter = new BinaryFormatter();
            binaryFormatter.Serialize(memStream, o);
            // The position is rewound after writing, because Deserialize reads from the current
            // position, which would otherwise be the end of the stream.
            memStream.Position = 0;
            return (T) binaryFormatter.Deserialize(memStream);
        }

        /// <summary>
        /// Passes the whole ExtraInfoItems collection and the render options to the renderer, with
        /// no visibility filter, at the bitmap's pixel size, using the image's resolution and
        /// calibration.
        /// </summary>
        private BitmapSource RenderExtraInfoItems(IImageEditorRenderOptions options)
        {
            var extraInfoItems = Image.ExtraInfoItems;
            return ExtraInfoItemsRenderer.Render(extraInfoItems, options, Image.Bitmap.PixelWidth, Image.Bitmap.PixelHeight, Image.Resolution, Image.Calibration);
        }
        #endregion
    }
}
