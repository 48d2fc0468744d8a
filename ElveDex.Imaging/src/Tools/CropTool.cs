/*
 * Lets the user pick a rectangle on the edited image and either crop the image in place as an
 * undoable action or copy the cropped region into a new document that is saved and opened. Attach
 * stores the tool context and picks a default frame when needed. It then adds a CropFrameControl
 * adorner bound two-way to the four CropLocation properties and keeps the control's scale in step
 * with the context. Both crop commands truncate those properties to an integer rectangle, cut
 * pixels through CropBitmap, drop measurements lying outside the rectangle and shift the rest by
 * its origin. The commands read toolContext, so they rely on Attach having run first.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Reactive.Disposables;
using System.Reflection;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;
using AForge.Imaging.Filters;
using Catel.Data;
using Catel.IoC;
using Catel.MVVM;
using ElveDex.Common;
using ElveDex.Common.Models;
using ElveDex.Common.Services.Settings;
using ElveDex.Common.Services.Undo;
using ElveDex.Imaging.Controls.Crop;
using ElveDex.Imaging.Models;
using AForge.Imaging;
using ElveDex.Common.Serialization;
using ElveDex.Common.Services.Shell;
using Rectangle = System.Drawing.Rectangle;
using ElveDex.Common.Extensions;

namespace ElveDex.Imaging.Tools
{
    /// <summary>
    /// Editor tool that owns the crop frame adorner and raises PropertyChanged itself so WPF
    /// bindings on the frame control can observe the crop rectangle.
    /// </summary>
    public class CropTool : ImageEditorToolBase, INotifyPropertyChanged
    {
        #region Fields

        private IImageEditorToolContext toolContext;
        private CropFrameControl cropControl;

        private readonly string cropActionName;
        private readonly string cropCommandCaptionKey;
        private readonly string cropNewWindowCommandCaptionKey;
        private readonly string deactivateCommandCaptionKey;
        /// <summary>
        /// Maps WPF pixel formats to the System.Drawing formats AForge needs to read a back buffer;
        /// filled once in the constructor and read only by GetPixelFormat.
        /// </summary>
        private readonly Dictionary<System.Windows.Media.PixelFormat, System.Drawing.Imaging.PixelFormat> pixelFormats = new Dictionary<System.Windows.Media.PixelFormat, System.Drawing.Imaging.PixelFormat>();
        #endregion

        #region Properties

        private double cropLocationX;

        /// <summary>
        /// The four CropLocation properties are the shared crop rectangle; the frame control writes
        /// them through two-way bindings, and they use the same units as ImageLayer.Width and
        /// Height, against which Attach checks them. Each set raises PropertyChanged even when the
        /// value is unchanged.
        /// </summary>
        public double CropLocationX
        {
            get { return cropLocationX; }
            set
            {
                cropLocationX = value; 
                OnPropertyChanged("CropLocationX");
            }
        }

        private double cropLocationY;

        public double CropLocationY
        {
            get { return cropLocationY; }
            set
            {
                cropLocationY = value; 
                OnPropertyChanged("CropLocationY");
            }
        }

        private double cropLocationWidth;

        public double CropLocationWidth
        {
            get { return cropLocationWidth; }
            set
            {
                cropLocationWidth = value; 
                OnPropertyChanged("CropLocationWidth");
            }
        }

        private double cropLocationHeight;

        public double CropLocationHeight
        {
            get { return cropLocationHeight; }
            set
            {
                cropLocationHeight = value; 
                OnPropertyChanged("CropLocationHeight");
            }
        }
        
        public ICommand CropCommand { get; private set; }
        public ICommand CropNewWindowCommand { get; set; }
        public ICommand DeactivateCommand { get; set; }

        #endregion

        #region Constructor & destructor

        /// <summary>
        /// Builds the three commands the frame control binds to, and prefixes every resource key
        /// with the executing assembly's name so the language service can resolve the captions and
        /// the undo action name later.
        /// </summary>
        public CropTool()
        {
            this.CropCommand = new Command(CropCommandExecute);
            this.CropNewWindowCommand = new Command(CropNewWindowCommandExecute);
            this.DeactivateCommand = new Command(DeactivateCommandExecute);
            var myAssemblyName = Assembly.GetExecutingAssembly().GetName().Name;
            cropActionName = $"{myAssemblyName}:Tools:CropAction";
            cropCommandCaptionKey = $"{myAssemblyName}:Tools:CropToolCropCommandName";
            cropNewWindowCommandCaptionKey = $"{myAssemblyName}:Tools:CropToolCropNewWindowCommandName";
            deactivateCommandCaptionKey = $"{myAssemblyName}:Tools:CropToolDeactivateCommandName";
            pixelFormats.Add(System.Windows.Media.PixelFormats.Bgr24, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            pixelFormats.Add(System.Windows.Media.PixelFormats.Bgr32, System.Drawing.Imaging.PixelFormat.Format32bppRgb);
            pixelFormats.Add(System.Windows.Media.PixelFormats.Bgra32, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
            pixelFormats.Add(System.Windows.Media.PixelFormats.Rgb24, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
            pixelFormats.Add(System.Windows.Media.PixelFormats.Rgb48, System.Drawing.Imaging.PixelFormat.Format48bppRgb);
            pixelFormats.Add(System.Windows.Media.PixelFormats.Gray8, System.Drawing.Imaging.PixelFormat.Format8bppIndexed);
            pixelFormats.Add(System.Windows.Media.PixelFormats.Gray16, System.Drawing.Imaging.PixelFormat.Format16bppGrayScale);
            pixelFormats.Add(System.Windows.Media.PixelFormats.Rgba64, System.Drawing.Imaging.PixelFormat.Format64bppArgb);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Crops the current image in place through the undo manager. The rectangle is truncated,
        /// not rounded: X 10.7 becomes 10, and a width of 0.9 becomes 0, which fails the size check
        /// and leaves the method doing nothing.
        /// </summary>
        private async void CropCommandExecute()
        {
            var rect = new Rectangle((int) this.CropLocationX, (int) this.CropLocationY, (int) this.CropLocationWidth, (int) this.CropLocationHeight);
            if (rect.Width >= 1 && rect.Height >= 1)
            {
                this.RemoveCropFrameControl();
                // The pre-crop layer is kept in the context tuple so the redo delegate always
                // crops from the original and the undo delegate can put it back.
                var sourceImageLayer = new SerializableWriteableBitmap(toolContext.Model.ImageLayer);
                // Excluded primitives are computed here, before anything is removed, so undo knows
                // exactly which measurements to restore.
                var cropData = new Tuple<SerializableWriteableBitmap, Models.GraphicPrimitivesList, Rectangle>(sourceImageLayer, 
                                                                                                               this.GetCropExcludedPrimitives(rect),
                                                                                                               rect);
                // The first delegate performs or redoes the crop: it replaces the layer, removes
                // the outside measurements, then shifts the survivors by the crop origin. The
                // second undoes it in reverse order, shifting back before re-adding, so the
                // restored primitives, which were never shifted, are not moved.
                await this.toolContext.UndoManager.ExecuteAsync(this.toolContext.LanguageService.GetString(this.cropActionName),
                                                                                                           ctx =>
                                                                                                           {
                                                                                                               var tuple = (Tuple<SerializableWriteableBitmap, Models.GraphicPrimitivesList, Rectangle>)ctx;
                                                                                                               this.toolContext.Model.ImageLayer = this.CropBitmap(tuple.Item1.WritableBitmap, tuple.Item3);
                                                                                                               foreach (var primitive in tuple.Item2.GraphicPrimitives)
                                                                                                               {
                                                                                                                   this.toolContext.Model.Measurements.Remove(primitive);
                                                                                                               }
                                                                                                               this.ShiftMeasurements(this.toolContext.Model.Measurements, tuple.Item3.X, tuple.Item3.Y);
                                                                                                               return ctx;
                                                                                                           },
                                                                                                           ctx =>
                                                                                                           {
                                                                                                               var tuple = (Tuple<SerializableWriteableBitmap, Models.GraphicPrimitivesList, Rectangle>)ctx;
                                                                                                               this.toolContext.Model.ImageLayer = tuple.Item1.WritableBitmap;
                                                                                                               // ShiftMeasurements subtracts its arguments, so
                                                                                                               // passing the negated origin adds it back: a point
                                                                                                               // at (30,20) after a crop at (100,50) returns to
                                                                                                               // (130,70).
                                                                                                               this.ShiftMeasurements(this.toolContext.Model.Measurements, -tuple.Item3.X, -tuple.Item3.Y);
                                                                                                               foreach (var primitive in tuple.Item2.GraphicPrimitives)
                                                                                                               {
                                                                                                                   this.toolContext.Model.Measurements.Add(primitive);
                                                                                                               }
                                                                                                           },
                                                                                                           cropData);
                // Reached only after the undoable action has finished.
                this.OnCompleted();
            }
        }

        /// <summary>
        /// Creates a separate document from the crop instead of changing the current one, so
        /// nothing here is registered with the undo manager.
        /// </summary>
        private async void CropNewWindowCommandExecute()
        {
            var rect = new Rectangle((int) this.CropLocationX, (int) this.CropLocationY, (int) this.CropLocationWidth, (int) this.CropLocationHeight);
            if (rect.Width >= 1 && rect.Height >= 1)
            {
                this.RemoveCropFrameControl();
                string filename = this.GenerateFileName(); 
                // A binary save and reload through a memory stream yields a second ImageModel, so
                // the measurements removed and shifted below belong to the new model and the open
                // document keeps its own.
                using (var ms = new MemoryStream())
                {
                    this.toolContext.Model.Save(ms, SerializationMode.Binary);
                    // Without rewinding, Load would start reading at the end of the stream written
                    // by Save.
                    ms.Position = 0;
                    var newImageModel = ImageModel.Load(ms, SerializationMode.Binary);
                    // Pixels come from the live model's layer, not from the reloaded copy, and
                    // replace the copy's full-size layer.
                    newImageModel.ImageLayer = this.CropBitmap(this.toolContext.Model.ImageLayer, rect);
                    this.RemoveOuterMeasurements(newImageModel.Measurements, rect);
                    this.ShiftMeasurements(newImageModel.Measurements, rect.X, rect.Y);
                    // The new model gets fresh creation and modification metadata, all stamped
                    // with the same time value and the current user's display name.
                    var username = await UserHelper.GetUserDisplayNameAsync();
                    var now = DateTime.Now;
                    newImageModel.Created = now;
                    newImageModel.Creator = username;
                    newImageModel.LastModified = now;
                    newImageModel.LastModifiedBy = username;
                    // The file is written with a Revision of 1 before the shell opens it, so the
                    // document URI points at an existing file.
                    await ServiceLocator.Default.ResolveType<IImageService>().WriteImageAsync(newImageModel, filename, null, new Dictionary<string, object> { { "Revision", 1 } });
                    newImageModel.IsNew = true;
                    var shellService = ServiceLocator.Default.ResolveType<IShellServiceBase>();
                    // Builds an image-scheme URI with an empty host whose path is the generated
                    // file name and whose query marks the document as new.
                    var documentUri = new UriBuilder("image", string.Empty) { Path = filename, Query = "isnew=true" };
                    shellService.OpenDocument(documentUri.Uri, true);
                }
                OnCompleted();
            }
        }

        private void DeactivateCommandExecute()
        {
            OnCompleted();
        }

        /// <summary>
        /// Drops measurements that do not belong to the crop polygon under default intersection
        /// parameters. ToList takes a snapshot first because removing items while enumerating the
        /// ObservableCollection itself would throw.
        /// </summary>
        private void RemoveOuterMeasurements(ObservableCollection<GraphicPrimitiveModelBase> measurements, Rectangle cropRectangle)
        {
            var cropperRectPolygon = MathHelper.RectToPolygon(cropRectangle);
            foreach (var toRemove in measurements.Where(measurement => !measurement.BelongsToPolygon(cropperRectPolygon, new IntersectionParameters())).ToList())
            {
                measurements.Remove(toRemove);
            }
        }

        /// <summary>
        /// Static, so the counter is shared by every CropTool instance and only grows while the
        /// process runs.
        /// </summary>
        private static int cropNewWindowFileIndex;

        /// <summary>
        /// Builds Untitled-N names in the snapshot folder with the snapshot extension, skipping
        /// names that already exist. Example: with the counter at 0 and Untitled-0 present,
        /// Untitled-1 is returned and the counter is left at 2.
        /// </summary>
        private string GenerateFileName()
        {
            var settings = ServiceLocator.Default.ResolveType<ISettingsService>().GetSetting<SnapshotSettings>("SnapshotSettings");
            var ext = settings.GetSnapshotFileExtension();
            var filenameFormat = "Untitled-{0}." + ext;
            var filename = System.IO.Path.Combine(settings.FilePath, string.Format(filenameFormat, cropNewWindowFileIndex++));
            while (File.Exists(filename))
            {
                filename = System.IO.Path.Combine(settings.FilePath, string.Format(filenameFormat, cropNewWindowFileIndex++));
            }
            return filename;
        }

        /// <summary>
        /// Moves each measurement by subtracting the crop origin from its left-top point, keeping
        /// it over the same pixels: with a crop at (100,50), a left-top of (130,70) becomes
        /// (30,20). A selection flag that is set is written false and then true again after the
        /// move, so the flag ends unchanged but its setter runs twice.
        /// </summary>
        private void ShiftMeasurements(IEnumerable<GraphicPrimitiveModelBase> measurements, int x, int y)
        {
            foreach (var measurement in measurements)
            {
                var pt = measurement.GetLeftTop();
                measurement.MoveTo(new System.Windows.Point(pt.X - x, pt.Y - y));
                if (measurement.IsSecondarySelection)
                {
                    measurement.IsSecondarySelection = false;
                    measurement.IsSecondarySelection = true;
                }
                if (measurement.IsPrimarySelection)
                {
                    measurement.IsPrimarySelection = false;
                    measurement.IsPrimarySelection = true;
                }
            }
        }

        /// <summary>
        /// Returns the measurements lying outside the crop rectangle, or null when no context is
        /// attached. AddRange evaluates the query at once, so the list is fixed at crop time and
        /// undo re-adds these same instances.
        /// </summary>
        private Models.GraphicPrimitivesList GetCropExcludedPrimitives(Rectangle cropRectangle)
        {
            if (this.toolContext == null)
            {
                return null;
            }
            var cropperRectPolygon = MathHelper.RectToPolygon(cropRectangle);
            var excludedPrimitives = new Models.GraphicPrimitivesList 
                                     {
                                         GraphicPrimitives = new List<GraphicPrimitiveModelBase>()
                                     };
            excludedPrimitives.GraphicPrimitives.AddRange(this.toolContext.Model.Measurements
                                                              .Where(measurement => !measurement.BelongsToPolygon(cropperRectPolygon, new IntersectionParameters())));
            return excludedPrimitives;
        }

        /// <summary>
        /// Copies the crop rectangle into a new bitmap that keeps the source's DPI and pixel
        /// format. Both bitmaps are locked so their back buffers can be wrapped as AForge unmanaged
        /// images, and both are unlocked in finally even if the copy throws.
        /// </summary>
        private WriteableBitmap CropBitmap(WriteableBitmap sourceBitmap, Rectangle cropRectangle)
        {
            var destinationBitmap = new WriteableBitmap(cropRectangle.Width,
                                                        cropRectangle.Height,
                                                        sourceBitmap.DpiX,
                                                        sourceBitmap.DpiY,
                                                        sourceBitmap.Format,
                                                        null);
            try
            {
                sourceBitmap.Lock();
                destinationBitmap.Lock();
                // PixelWidth and PixelHeight are used so the sizes match the back buffers at any
                // DPI.
                var sourceImage = new UnmanagedImage(sourceBitmap.BackBuffer, sourceBitmap.PixelWidth, sourceBitmap.PixelHeight, sourceBitmap.BackBufferStride, GetPixelFormat(sourceBitmap.Format));
                var destinationImage = new UnmanagedImage(destinationBitmap.BackBuffer, destinationBitmap.PixelWidth, destinationBitmap.PixelHeight, destinationBitmap.BackBufferStride, GetPixelFormat(destinationBitmap.Format));
                // The AForge Crop filter copies the source region inside cropRectangle into the
                // destination, whose size matches the rectangle.
                new Crop(cropRectangle).Apply(sourceImage, destinationImage);
                // WPF only redraws locked-buffer changes that are marked dirty, so the whole
                // destination is marked.
                destinationBitmap.AddDirtyRect(new Int32Rect(0, 0, destinationBitmap.PixelWidth, destinationBitmap.PixelHeight));
            }
            finally
            {
                sourceBitmap.Unlock();
                destinationBitmap.Unlock();
            }
            return destinationBitmap;
        }

        /// <summary>
        /// Looks up the System.Drawing equivalent of a WPF format; any format absent from the
        /// table, such as Indexed8, yields Undefined.
        /// </summary>
        private System.Drawing.Imaging.PixelFormat GetPixelFormat(System.Windows.Media.PixelFormat pf)
        {
            if (this.pixelFormats.ContainsKey(pf))
            {
                return this.pixelFormats[pf];
            } 
            return System.Drawing.Imaging.PixelFormat.Undefined;
        }

        /// <summary>
        /// Takes the frame adorner off the surface, disposes it and clears the field; with no frame
        /// present it does nothing, so it can be called repeatedly.
        /// </summary>
        private void RemoveCropFrameControl()
        {
            if (this.cropControl != null)
            {
                this.toolContext.AdornerService.RemoveAdorner(this.cropControl);
                this.cropControl.Dispose();
                this.cropControl = null;
            }
        }
        #endregion

        #region ImageEditorToolBase Overrides
        /// <summary>
        /// Attaches this tool to the specified context.
        /// </summary>
        /// <param name="context">Adorner context</param>
        /// <returns><c>IDisposable</c> object for detaching the tool from the context.</returns>
        public override IDisposable Attach(IImageEditorToolContext context)
        {
            // The context is kept for the commands, and ScaleChanged is subscribed so zoom changes
            // reach the frame control.
            this.toolContext = context;
            this.toolContext.ScaleChanged += this.context_ScaleChanged;
            Rect imageRect = new Rect(0, 0, context.Model.ImageLayer.Width, context.Model.ImageLayer.Height);
            Rect frameRect = new Rect(this.CropLocationX, this.CropLocationY, this.CropLocationWidth, this.CropLocationHeight);
            // The previous frame is replaced by a default one when an existing control was built
            // for a different zoom, when the frame is empty, or when its bottom-left or top-right
            // corner lies outside the image; those two corners together bound the whole frame.
            if ((this.cropControl != null &&
                 (!MathHelper.ApproximateEqual(this.cropControl.ScaleX, context.ScaleX) || !MathHelper.ApproximateEqual(this.cropControl.ScaleY, context.ScaleY)))
                || (MathHelper.ApproximateEqual(this.CropLocationWidth, 0) && MathHelper.ApproximateEqual(this.CropLocationHeight, 0))
                || !imageRect.Contains(frameRect.BottomLeft) || !imageRect.Contains(frameRect.TopRight))
            {
                // Zoom is clamped to at least 1, so the default frame is 250 units divided by the
                // zoom. Example: a 1000 by 800 image at scale 2 gives a 125 by 125 frame at
                // (437.5, 337.5); at scale 0.5 it stays 250. A dimension smaller than that gets a
                // frame spanning it from 0.
                var zoomWidth = context.ScaleX < 1 ? 1 : context.ScaleX;
                var zoomHeight = context.ScaleY < 1 ? 1 : context.ScaleY;
                var width = context.Model.ImageLayer.Width;
                var height = context.Model.ImageLayer.Height;
                this.CropLocationX = width > 250/zoomWidth ? (width - 250/zoomWidth)*0.5 : 0;
                this.CropLocationWidth = width > 250/zoomWidth ? 250/zoomWidth : width;
                this.CropLocationY = height > 250/zoomHeight ? (height - 250/zoomHeight)*0.5 : 0;
                this.CropLocationHeight = height > 250/zoomHeight ? 250/zoomHeight : height;
            }
            // Any frame from an earlier Attach is removed before a new one is created, so only one
            // adorner exists at a time.
            RemoveCropFrameControl();
            cropControl = this.CreateCropFrameControl(context);
            context.AdornerService.AddAdorner(this.cropControl, 0, 0);
            this.cropControl.CropCommandCaption = context.LanguageService.GetString(this.cropCommandCaptionKey);
            this.cropControl.CropNewWindowCommandCaption = context.LanguageService.GetString(this.cropNewWindowCommandCaptionKey);
            this.cropControl.DeactivateCommandCaption = context.LanguageService.GetString(this.deactivateCommandCaptionKey);
            // Bindings are set after the control was constructed from the current values, and the
            // two-way ones keep control and tool in step from here on.
            this.SetupCropControlbindings(context);
            // Calling the handler directly pushes the current zoom to the new control, because the
            // ScaleChanged event fires only on later changes.
            this.context_ScaleChanged(context, EventArgs.Empty);
            cropControl.Focusable = true;
            cropControl.Focus();
            // Detaching undoes Attach: it unsubscribes from the captured context and removes the
            // frame. The CropLocation values stay, so a later Attach can reuse the frame if it
            // still fits.
            return Disposable.Create(() =>
            {
                context.ScaleChanged -= this.context_ScaleChanged;
                this.RemoveCropFrameControl();
            });
        }

        /// <summary>
        /// Canvas size flows one way from the image layer's Width and Height; the crop rectangle is
        /// two-way with this tool as source, relying on its PropertyChanged; commands flow one way
        /// to the control.
        /// </summary>
        private void SetupCropControlbindings(IImageEditorToolContext context)
        {
            this.cropControl.SetBinding(CropFrameControl.CanvasHeightProperty, new Binding("Height") { Source = context.Model.ImageLayer, Mode = BindingMode.OneWay });
            this.cropControl.SetBinding(CropFrameControl.CanvasWidthProperty, new Binding("Width") { Source = context.Model.ImageLayer, Mode = BindingMode.OneWay });
            this.cropControl.SetBinding(CropFrameControl.CropLocationXProperty, new Binding("CropLocationX") { Source = this, Mode = BindingMode.TwoWay });
            this.cropControl.SetBinding(CropFrameControl.CropLocationYProperty, new Binding("CropLocationY") { Source = this, Mode = BindingMode.TwoWay });
            this.cropControl.SetBinding(CropFrameControl.CropLocationWidthProperty, new Binding("CropLocationWidth") { Source = this, Mode = BindingMode.TwoWay });
            this.cropControl.SetBinding(CropFrameControl.CropLocationHeightProperty, new Binding("CropLocationHeight") { Source = this, Mode = BindingMode.TwoWay });
            this.cropControl.SetBinding(CropFrameControl.CropCommandProperty, new Binding("CropCommand") { Source = this, Mode = BindingMode.OneWay });
            this.cropControl.SetBinding(CropFrameControl.CropNewWindowCommandProperty, new Binding("CropNewWindowCommand") { Source = this, Mode = BindingMode.OneWay });
            this.cropControl.SetBinding(CropFrameControl.DeactivateCommandProperty, new Binding("DeactivateCommand") { Source = this, Mode = BindingMode.OneWay });
        }

        /// <summary>
        /// Expects the sender to be an IImageEditorToolContext; it is ignored while no frame
        /// control exists.
        /// </summary>
        private void context_ScaleChanged(object sender, EventArgs e)
        {
            if (this.cropControl != null)
            {
                cropControl.ScaleX = ((IImageEditorToolContext)sender).ScaleX;
                cropControl.ScaleY = ((IImageEditorToolContext)sender).ScaleY;
            }
        }

        /// <summary>
        /// The control starts from the tool's current CropLocation values, which Attach may just
        /// have reset.
        /// </summary>
        private CropFrameControl CreateCropFrameControl(IImageEditorToolContext context)
        {
            return new CropFrameControl(CropLocationX, CropLocationY, CropLocationWidth, CropLocationHeight);
        }
        #endregion

        #region Implementation of INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Copying the handler to a local means an unsubscribe between the null check and the call
        /// cannot leave a null delegate to invoke.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
