/*
 * Part of the image editor view model that exposes its bindable state, commands, selection queries
 * and printing output. Most properties are kept in the base class's property bag through GetValue
 * and SetValue with registered property keys, while the commands are created on first access and
 * cached in backing fields. The selection queries scan Image.Measurements for primary or secondary
 * selections and report one shared value, or null when there is no image, nothing is selected or
 * the selected items differ. ApplyStrokeWidth sends its change through UndoManager so it can be
 * undone, and GetXpsDocument renders the image with this object as its own render options.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElveDex.Common.Behaviors;
using ElveDex.Common.Commands;
using ElveDex.Common.Models;
using ElveDex.Common.Reflection;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Interfaces;
using ElveDex.Common.Services.Priniting;
using ElveDex.Common.Services.Ribbon;
using ElveDex.Common.Services.Undo;
using ElveDex.Common.ViewModels;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.UI.Services;
using Catel.MVVM;
using Catel.IoC;
using Catel.Messaging;
using ElveDex.Imaging.UI.Interfaces;
using Catel.Services;
using ElveDex.Imaging.FileFormats;
using Size = System.Windows.Size;

namespace ElveDex.Imaging.UI.ViewModels
{
  /// <summary>
  /// Image editor view model.
  /// </summary>
  public partial class ImageEditorViewModel : DockableViewModelBase, IPrintableService, IContentRenderer<IImageEditorRenderOptions>, IImageEditorRenderOptions, IRenderOptions, ICustomPrintSettings, IHasChanges, IMeasurementApperanceSettings, INotifyPropertyChanged, ICurrentImage, IImageOperationsProvider, IImageEditorAccessoriesConfiguration {

    #region Methods

    /// <summary>
    /// Sets the stroke width of every measurement that is primary-selected, secondary-selected or
    /// in edit mode, as one undoable step registered with UndoManager.
    /// </summary>
    public void ApplyStrokeWidth(double width) {
      if (Image == null || !Image.Measurements.Any()) {
        return;
      }
      // Records each target's Id and current width before anything changes, so the undo action can
      // restore each item's own width. Example: widths 1 and 3 changed to 2 become 2 and 2, and
      // undo sets them back to 1 and 3.
      var selectedModelIdsWithStrokeWidth = Image.Measurements
        .Where(x => x.IsPrimarySelection || x.IsSecondarySelection || x.IsInEditMode)
        .Select(x => new Tuple<Guid, double>(x.Id, x.StrokeWidth)).ToArray();
      // Nothing is registered when every recorded width already matches the new one by
      // AreEqualStrokeWidths. An empty selection also returns here, because Any over an empty
      // array is false.
      if (!selectedModelIdsWithStrokeWidth.Any(x => !DefaultAppearanceSettings.AreEqualStrokeWidths(x.Item2, width))) {
        return;
      }
      // Arguments are the localized undo label, the action that applies the change and returns the
      // context, the action that reverts it, and null as the last argument.
      UndoManager.ExecuteAsync(LanguageService.GetAssemblyResourcesString(UndoRedoStrokeWidth), ctx => {
        foreach (var item in selectedModelIdsWithStrokeWidth) {
          // Items are found again by Id in Image.Measurements; First throws if no measurement with
          // that Id is left in the collection.
          Image.Measurements.First(x=> x.Id == item.Item1).StrokeWidth = width;
        }
        return ctx;
      }, ctx => {
        // Restores the width recorded for each Id in the snapshot, not the width the item has at
        // undo time.
        foreach (var item in selectedModelIdsWithStrokeWidth) {
          Image.Measurements.First(x => x.Id == item.Item1).StrokeWidth = item.Item2;
        }
      }, null);
    }

    #endregion

    #region IImageEditorRenderOptions Members

    public double CalibrationCoeff
    {
      get { return GetValue<double>(CalibrationCoefficientProperty); }
      set { SetValue(CalibrationCoefficientProperty, value); }
    }

    /// <summary>
    /// Width, Height, DpiX and DpiY read straight from Image.ImageLayer with no null check, so
    /// Image must be set before these render options are read.
    /// </summary>
    public double Width
    {
      get { 
        return Image.ImageLayer.Width;
      }
    }

    public double Height
    {
      get
      {
        return Image.ImageLayer.Height;
      }
    }

    public double DpiX { get { return Image.ImageLayer.DpiX; } }

    public double DpiY { get { return Image.ImageLayer.DpiY; } }

    public bool IsRulerVisible
    {
      get { return GetValue<bool>(IsRulerVisibleProperty); }
      set { SetValue(IsRulerVisibleProperty, value); }
    }

    public bool IsGridVisible
    {
      get { return GetValue<bool>(IsGridVisibleProperty); }
      set { SetValue(IsGridVisibleProperty, value); }
    }

    public bool IsScaleBarVisible
    {
      get { return GetValue<bool>(IsScaleBarVisibleProperty); }
      set { SetValue(IsScaleBarVisibleProperty, value); }
    }

    public double Scale
    {
      get { return GetValue<double>(ScaleProperty); }
      set { SetValue(ScaleProperty, value); }
    }

    public bool IsScaleText
    {
      get { return GetValue<bool>(IsScaleTextProperty); }
      set { SetValue(IsScaleTextProperty, value); }
    }

    #endregion

    #region Commands

    /// <summary>
    /// Each command is built on first access and kept in its backing field, so later reads return
    /// the same instance.
    /// </summary>
    public IAsyncCommand RotateRight90Command => rotateRight90Command ?? (rotateRight90Command = new AsyncCommand(RotateRight90CommandExcecute, true));

    public IAsyncCommand RotateLeft90Command => rotateLeft90Command ?? (rotateLeft90Command = new AsyncCommand(RotateLeft90CommandExcecute, true));

    public IAsyncCommand Rotate180Command => rotate180Command ?? (rotate180Command = new AsyncCommand(Rotate180CommandExcecute, true));

    public IAsyncCommand FlipHorizontalCommand => flipHorizontalCommand ?? (flipHorizontalCommand = new AsyncCommand(FlipHorizontalCommandExcecute, true));

    public IAsyncCommand FlipVerticalCommand => flipVerticalCommand ?? (flipVerticalCommand = new AsyncCommand(FlipVerticalCommandExcecute, true));

    /// <summary>
    /// Gets or sets the full screen command.
    /// </summary>
    /// <value>The full screen command.</value>
    public ToggleCommand FullScreenCommand {
      get { return fullScreenCommand; }
      set {
        if (Equals(value, fullScreenCommand)) {
          return;
        }

        fullScreenCommand = value;
        this.RaisePropertyChanged(() => FullScreenCommand);
      }
    }

    public IAsyncCommand ResizeCommand => resizeCommand ?? (resizeCommand = new AsyncCommand(Resize, true));

    #endregion

    #region Properties

    public string ImagePath
    {
      get { return GetValue<string>(ImagePathProperty); }
      set { SetValue(ImagePathProperty, value); }
    }

    public ImageModel Image
    {
      get { return GetValue<ImageModel>(ImageProperty); }
      set { SetValue(ImageProperty, value); }
    }

    public Color StrokeColor
    {
      get { return GetValue<Color>(StrokeColorProperty); }
      set { SetValue(StrokeColorProperty, value); }
    }

    #endregion

    #region UndoRedo

    /// <summary>
    /// Gets the undo manager.
    /// </summary>
    /// <value>The undo manager.</value>
    public IUndoManager UndoManager { get { return undoManager; } }

    /// <summary>
    /// CanUndo and CanRedo decide when these commands are available.
    /// </summary>
    public IAsyncCommand UndoCommand => undoCommand ?? (undoCommand = new AsyncCommand(Undo, CanUndo, true));

    public IAsyncCommand RedoCommand => redoCommand ?? (redoCommand = new AsyncCommand(Redo, CanRedo, true));

    #endregion UndoRedo

    #region FileFunctionality

    /// <summary>
    /// CanSaveImageModel decides when saving is possible; SaveAsCommand below is a synchronous
    /// Command with no such check.
    /// </summary>
    public IAsyncCommand SaveImageModelCommand => saveImageModelCommand ?? (saveImageModelCommand = new AsyncCommand(SaveImageModel, CanSaveImageModel, true));

    public ICommand SaveAsCommand => saveAsCommand ?? (saveAsCommand = new Command(SaveAs));

    #endregion

    #region Tools

    public IAsyncCommand BlurCommand => blurCommand ?? (blurCommand = new AsyncCommand(Blur, true));

    public IAsyncCommand SharpenCommand => sharpenCommand ?? (sharpenCommand = new AsyncCommand(Sharpen, true));

    public IAsyncCommand GaussianBlurCommand => gaussianBlurCommand ?? (gaussianBlurCommand = new AsyncCommand(GaussianBlur, true));

    public IAsyncCommand GaussianSharpenCommand => gaussianSharpenCommand ?? (gaussianSharpenCommand = new AsyncCommand(GaussianSharpen, true));

    public IAsyncCommand InvertCommand => invertCommand ?? (invertCommand = new AsyncCommand(Invert, true));

    public IAsyncCommand EdgesCommand => edgesCommand ?? (edgesCommand = new AsyncCommand(Edges, true));

    public IAsyncCommand BrightnessContrastCommand => brightnessContrastCommand ?? (brightnessContrastCommand = new AsyncCommand(BrightnessContrast, true));

    public IAsyncCommand GammaCommand => gammaCommand ?? (gammaCommand = new AsyncCommand(Gamma, true));

    public IAsyncCommand AdjustRGBCommand => adjustRGBCommand ?? (adjustRGBCommand = new AsyncCommand(AdjustRGB, true));

    public IAsyncCommand AdjustHSLCommand => adjustHSLCommand ?? (adjustHSLCommand = new AsyncCommand(AdjustHSL, true));

    public IAsyncCommand ErosionCommand => erosionCommand ?? (erosionCommand = new AsyncCommand(Erosion, true));

    public IAsyncCommand DilatationCommand => dilatationCommand ?? (dilatationCommand = new AsyncCommand(Dilatation, true));

    public IAsyncCommand OpeningCommand => openingCommand ?? (openingCommand = new AsyncCommand(Opening, true));

    public IAsyncCommand ClosingCommand => closingCommand ?? (closingCommand = new AsyncCommand(ClosingFilter, true));

    /// <summary>
    /// ToggleCropCommand is also synchronous, unlike the asynchronous image tool commands around
    /// it.
    /// </summary>
    public Command ToggleCropCommand => toggleCropCommand ?? (toggleCropCommand = new Command(ToggleCropCommandExcecute));

    public IAsyncCommand CloseCommand => closeCommand ?? (closeCommand = new AsyncCommand(CloseCommandExcecute, true));
    
    public IAsyncCommand DeleteImageFileCommand => deleteImageFileCommand ?? (deleteImageFileCommand = new AsyncCommand(DeleteImageFileCommandExcecute, true));

    #endregion

    #region Measurement functionality

    /// <summary>
    /// These TunnelCommand properties live in the property bag, so a new instance can be assigned
    /// and bindings see it through SetValue.
    /// </summary>
    public TunnelCommand CutCommand
    {
      get { return GetValue<TunnelCommand>(CutCommandProperty); }
      set { SetValue(CutCommandProperty, value); }
    }
    public TunnelCommand DeleteMeasurementsCommand
    {
      get { return GetValue<TunnelCommand>(DeleteMeasurementsCommandProperty); }
      set { SetValue(DeleteMeasurementsCommandProperty, value); }
    }
    public TunnelCommand HideMeasurementsCommand
    {
      get { return GetValue<TunnelCommand>(HideMeasurementsCommandProperty); }
      set { SetValue(HideMeasurementsCommandProperty, value); }
    }
    public TunnelCommand CopyCommand
    {
      get { return GetValue<TunnelCommand>(CopyCommandProperty); }
      set { SetValue(CopyCommandProperty, value); }
    }
    public TunnelCommand PasteCommand
    {
      get { return GetValue<TunnelCommand>(PasteCommandProperty); }
      set { SetValue(PasteCommandProperty, value); }
    }

    public FontFamily SelectedFontFamily
    {
      get { return GetValue<FontFamily>(SelectedFontFamilyProperty); }
      set { SetValue(SelectedFontFamilyProperty, value); }
    }

    public int SelectedFontSize
    {
      get { return GetValue<int>(SelectedFontSizeProperty); }
      set { SetValue(SelectedFontSizeProperty, value); }
    }

    public double SelectedStrokeWidth
    {
      get { return GetValue<double>(SelectedStrokeWidthProperty); }
      set { SetValue(SelectedStrokeWidthProperty, value); }
    }

    /// <summary>
    /// Kept apart from the selection flags on the measurements themselves; the query methods below
    /// read those flags rather than this collection.
    /// </summary>
    public ObservableCollection<GraphicPrimitiveModelBase> SelectedMeasurements
    {
      get { return GetValue<ObservableCollection<GraphicPrimitiveModelBase>>(SelectedMeasurementsProperty); }
      set { SetValue(SelectedMeasurementsProperty, value); }
    }

    public FontFamily DefaultOrSelectedFont {
      get { return GetValue<FontFamily>(DefaultOrSelectedFontProperty); }
      set { SetValue(DefaultOrSelectedFontProperty, value); }
    }

    public double? DefaultOrSelectedFontSize {
      get { return GetValue<double?>(DefaultOrSelectedFontSizeProperty); }
      set { SetValue(DefaultOrSelectedFontSizeProperty, value); }
    }

    /// <summary>
    /// Returns the color shared by all primary or secondary selected measurements. Two red items
    /// give red, red and blue give null. Unlike ApplyStrokeWidth, items that are only in edit mode
    /// are not counted.
    /// </summary>
    public Color? GetColorSelectedMeasurements() {
      if (Image == null)
      {
        return null;
      }
      var measurements = Image.Measurements.Where(x => x.IsPrimarySelection || x.IsSecondarySelection).ToArray();
      var model = measurements.FirstOrDefault();
      if (model == null)
      {
        return null;
      }
      var defaultColor = model.Color;
      // Every item is compared with the first selected item's color, so any mismatch makes the
      // result null.
      if (measurements.Any(item => item.Color != defaultColor))
      {
        return null;
      }
      return defaultColor;
    }

    /// <summary>
    /// Same pattern for font family, with differences found by Equals against the first selected
    /// item's font.
    /// </summary>
    public FontFamily GetFontSelectedMeasurements()
    {
      if (Image == null)
      {
        return null;
      }
      var measurements = Image.Measurements.Where(x => x.IsPrimarySelection || x.IsSecondarySelection).ToArray();
      var model = measurements.FirstOrDefault();
      if (model == null)
      {
        return null;
      }
      var defaultFont = model.FontFamily;
      if (measurements.Any(item => !Equals(item.FontFamily, defaultFont)))
      {
        return null;
      }
      return defaultFont;
    }
    /// <summary>
    /// Font sizes count as equal when within 0.01 of the first selected item's size. Example: 12
    /// and 12.005 return 12, while 12 and 12.5 return null.
    /// </summary>
    public double? GetFontSizeSelectedMeasurements()
    {
      if (Image == null)
      {
        return null;
      }
      var measurements = Image.Measurements.Where(x => x.IsPrimarySelection || x.IsSecondarySelection).ToArray();
      var model = measurements.FirstOrDefault();
      if (model == null)
      {
        return null;
      }
      var defaultFontSize = model.FontSize;
      if (measurements.Any(item => Math.Abs(item.FontSize - defaultFontSize) > 0.01))
      {
        return null;
      }
      return defaultFontSize;
    }

    /// <summary>
    /// Stroke widths use the same 0.01 tolerance against the first selected item. This is a
    /// separate check from AreEqualStrokeWidths, which ApplyStrokeWidth uses.
    /// </summary>
    public double? GetStrokeWidthSelectedMeasurements()
    {
      if (Image == null)
      {
        return null;
      }
      var measurements = Image.Measurements.Where(x => x.IsPrimarySelection || x.IsSecondarySelection).ToArray();
      var model = measurements.FirstOrDefault();
      if (model == null)
      {
        return null;
      }
      var strokeWidth = model.StrokeWidth;
      if (measurements.Any(item => Math.Abs(item.StrokeWidth - strokeWidth) > 0.01))
      {
        return null;
      }
      return strokeWidth;
    }

    /// <summary>
    /// False when there is no image; otherwise true as soon as one measurement has a primary or
    /// secondary selection.
    /// </summary>
    public bool IsAnySelectedMeasurement()
    {
      return Image != null && Image.Measurements.Any(x => x.IsPrimarySelection || x.IsSecondarySelection);
    }

    public bool HasChanges {
      get { return GetValue<bool>(HasChangesProperty); }
      set { SetValue(HasChangesProperty, value); }
    }

    public Guid SavedModificationId {
      get { return GetValue<Guid>(SavedModificationIdProperty); }
      set { SetValue(SavedModificationIdProperty, value); }
    }

    public Guid CurrentModificationId {
      get { return GetValue<Guid>(CurrentModificationIdProperty); }
      set { SetValue(CurrentModificationIdProperty, value); }
    }

    /// <summary>
    /// Returns the Subject itself, so holders of it can both subscribe to bitmaps and push new
    /// ones.
    /// </summary>
    public Subject<WriteableBitmap> GetBitmapObservable { get { return bitmapObservable; } }

    /// <summary>
    /// Measurements and the scale bar are always burned into rendered output, while burning in the
    /// ruler depends on BurnInRuler.
    /// </summary>
    public bool BurnInMeasurements => true;
    public bool BurnInScaleBar => true;
    public bool BurnInRuler { get; set; }

    /// <summary>
    /// A plain auto-property with no change notification, unlike the bag-backed
    /// DefaultOrSelectedStrokeWidth that follows.
    /// </summary>
    public double? StrokeWidthCoefficient { get; set; } 
    public double? DefaultOrSelectedStrokeWidth {
      get { return GetValue<double?>(DefaultOrSelectedStrokeWidthProperty); }
      set { SetValue(DefaultOrSelectedStrokeWidthProperty, value); }
    }

    /// <summary>
    /// Returns null when no image is loaded. Otherwise it renders the content with this view model
    /// as the options, since it implements IImageEditorRenderOptions, and wraps the result with the
    /// page size, margins and scaling.
    /// </summary>
    public WrapXpsDocument GetXpsDocument(Size pageSettings, Size pageMargin, Scaling scaling) {
      if (Image == null) {
        return null;
      }
      return new WrapXpsDocument(RenderContent(this), pageSettings, pageMargin, scaling);
    }
    #endregion

  }
}
