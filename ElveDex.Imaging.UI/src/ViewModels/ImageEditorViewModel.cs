/*
 * Holds the state and commands of an editor for one image file, shown as a dockable document. The
 * constructor stores its services, creates a private undo manager, derives the document's
 * ContentId from the image path, and sets up renderers, tools and command objects before computing
 * the initial change flag and title. Most public properties are Catel properties read and written
 * through GetValue and SetValue, so assigning them raises property-change notifications. The three
 * Apply methods change the appearance of the selected measurements of the current image through
 * the undo manager. Each records the old values so that undo can restore them.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Reactive.Subjects;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Catel;
using Catel.Data;
using Catel.Messaging;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Common;
using ElveDex.Common.Behaviors;
using ElveDex.Common.Commands;
using ElveDex.Common.Enums;
using ElveDex.Common.Models;
using ElveDex.Common.Reflection;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Interfaces;
using ElveDex.Common.Services.Priniting;
using ElveDex.Common.Services.Ribbon;
using ElveDex.Common.Services.Settings;
using ElveDex.Common.Services.Shell;
using ElveDex.Common.Services.Undo;
using ElveDex.Common.Services.UriResolution;
using ElveDex.Common.ViewModels;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.Tools;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.Toolkit;
using System.Windows.Ink;
using Rect = System.Windows.Rect;
using Point = System.Windows.Point;
using Size = System.Windows.Size;
using ElveDex.Imaging.UI.Services;
using ElveDex.Common.Tools;
using ElveDex.Common.Services.FileSystem;
using ElveDex.Imaging.UI.Interfaces;
using Nito.AsyncEx;
using System.Reactive.Linq;

namespace ElveDex.Imaging.UI.ViewModels
{
    public partial class ImageEditorViewModel : DockableViewModelBase, IPrintableService,
        IImageEditorRenderOptions, IContentRenderer<IImageEditorRenderOptions>, ICustomPrintSettings, IHasChanges, IMeasurementApperanceSettings,
        ICurrentImage, IImageOperationsProvider, IImageEditorAccessoriesConfiguration
    {
        /// <summary>
        /// Rx Subject created once per editor in the constructor; as a Subject it can both receive
        /// bitmaps and pass them on to any subscribers.
        /// </summary>
        public readonly Subject<WriteableBitmap> bitmapObservable;
        private AsyncCommand rotateRight90Command;
        private AsyncCommand rotateLeft90Command;
        private AsyncCommand rotate180Command;
        private AsyncCommand flipHorizontalCommand;
        private AsyncCommand flipVerticalCommand;
        private AsyncCommand closeCommand;
        private IAsyncCommand deleteImageFileCommand;
        private Command toggleCropCommand;
        private Command saveAsCommand;
        private readonly IMessageService messageService;
        private readonly IShellService shellService;
        private readonly IImageService imageService;
        private readonly IUndoManager undoManager;
        private readonly IUIVisualizerService uiVisualizerService;
        private readonly ISessionSettingsService sessionSettingsService;
        private readonly ISettingsService settingsService;
        private readonly IMessageMediator messageMediator;
        private readonly IUserInteractionService userInteractionService;
        private readonly ISharedDataService<IImageEditorToolContext, IToolManager<IImageEditorToolContext>> imageEditorToolBoxService;
        private readonly ISharedDataService<CalibrationModel, CalibrationModel> sharedCalibrationService;
        private readonly ISharedDataService<ScaleBarModel, ScaleBarModel> sharedScaleBarService;
        private readonly ISharedDataService<IMeasurementApperanceSettings, IMeasurementApperanceSettings> measurementApparanceSettings;
        private readonly ISharedDataService<ICurrentImage, ICurrentImage> currentImageDataService;
        private readonly ISharedDataService<IImageOperationsProvider, IImageOperationsProvider> imageOperationsProviderService;
        private readonly ISharedDataService<IImageEditorAccessoriesConfiguration, IImageEditorAccessoriesConfiguration> imageEditorAccessoriesConfigurationService;
        private readonly ISharedDataService<ImageModel, ImageModel> imageModelDataService;
        private readonly IFileSystemService fileSystemService;
        private readonly bool isNew;
        private string path;
        private readonly IUriProvider imageUriProvider;
        private IAsyncCommand undoCommand;
        private IAsyncCommand redoCommand;
        private IAsyncCommand saveImageModelCommand;
        private IAsyncCommand blurCommand;
        private IAsyncCommand sharpenCommand;
        private IAsyncCommand gaussianBlurCommand;
        private IAsyncCommand gaussianSharpenCommand;
        private IAsyncCommand invertCommand;
        private IAsyncCommand edgesCommand;
        private IAsyncCommand brightnessContrastCommand;
        private IAsyncCommand gammaCommand;
        private IAsyncCommand adjustRGBCommand;
        private IAsyncCommand adjustHSLCommand;
        private IAsyncCommand erosionCommand;
        private IAsyncCommand dilatationCommand;
        private IAsyncCommand openingCommand;
        private IAsyncCommand closingCommand;
        private IAsyncCommand resizeCommand;
        /// <summary>
        /// Each editor instance gets its own CropTool, so crop state is not shared between open
        /// images.
        /// </summary>
        private readonly ITool<IImageEditorToolContext> cropTool = new CropTool();
        private readonly ISharedCommandService sharedCommandService;
        private ToggleCommand fullScreenCommand;
        private readonly IDisposable sharedCalibrationSubscribtion;
        private bool calibrationIgnoreUndo = true;
        /// <summary>
        /// Each entry holds three delegates: a condition on the render options, a function that
        /// returns a Rect, and a function that produces a BitmapSource for those options.
        /// </summary>
        private List<Tuple<Func<IImageEditorRenderOptions, bool>, Func<Rect>, Func<IImageEditorRenderOptions, BitmapSource>>> renderers;

        public ImageEditorViewModel(string path, bool isNew, double scale, IMessageService messageService,
            IShellService shellService, ILanguageService languageService,
            IImageService imageService, IFileSystemService fileSystemService, IUndoService undoService, IUIVisualizerService uiVisualizerService,
            ISharedCommandService sharedCommandService, ISessionSettingsService sessionSettingsService,
            ISettingsService settingsService,
            IMessageMediator messageMediator, IUserInteractionService userInteractionService,
            ISharedDataService<IImageEditorToolContext, IToolManager<IImageEditorToolContext>>
                imageEditorToolBoxService,
            ISharedDataService<CalibrationModel, CalibrationModel> sharedCalibrationService,
            ISharedDataService<ScaleBarModel, ScaleBarModel> sharedScaleBarService,
            ISharedDataService<IMeasurementApperanceSettings, IMeasurementApperanceSettings> measurementApparanceSettings,
            ISharedDataService<ICurrentImage, ICurrentImage> currentImageDataService,
            ISharedDataService<IImageOperationsProvider, IImageOperationsProvider> imageOperationsProviderService,
            ISharedDataService<IImageEditorAccessoriesConfiguration, IImageEditorAccessoriesConfiguration> imageEditorAccessoriesConfigurationService,
            ISharedDataService<ImageModel, ImageModel> imageModelDataService,
            IUriResolver uriResolver)
            : base(languageService)
        {
            // A scale within 0.01 of zero in either direction is replaced by 1, so a near-zero
            // scale cannot be used. For example, 0.005 becomes 1 while 0.5 and -0.5 are kept,
            // because the test uses the absolute value.
            Scale = Math.Abs(scale) > 0.01 ? scale : 1;

            this.messageService = messageService;
            this.shellService = shellService;
            this.imageService = imageService;
            this.fileSystemService = fileSystemService;
            this.sharedCommandService = sharedCommandService;
            this.sessionSettingsService = sessionSettingsService;
            this.settingsService = settingsService;
            this.messageMediator = messageMediator;
            this.userInteractionService = userInteractionService;
            this.imageEditorToolBoxService = imageEditorToolBoxService;
            this.sharedCalibrationService = sharedCalibrationService;
            this.sharedScaleBarService = sharedScaleBarService;
            this.measurementApparanceSettings = measurementApparanceSettings;
            this.currentImageDataService = currentImageDataService;
            this.imageOperationsProviderService = imageOperationsProviderService;
            this.imageEditorAccessoriesConfigurationService = imageEditorAccessoriesConfigurationService;
            this.imageModelDataService = imageModelDataService;

            // The URI provider chosen for the image perceived type is used below to build
            // ContentId from the file path.
            imageUriProvider = uriResolver.GetUriProviderByPerceivedType(PerceivedType.Image);

            // Every editor creates its own undo manager, so undo and redo history is kept per
            // image. The three handlers are attached before any action can be recorded.
            undoManager = undoService.CreateUndoManager();
            undoManager.BeforeUndo += undoManager_BeforeUndo;
            undoManager.BeforeRedo += undoManager_BeforeRedo;
            undoManager.ActionPerformed += UndoManager_ActionPerformed;

            // A null path has to be rejected here, before it is stored and passed to GenerateUri
            // when ContentId is built.
            if (path == null)
            {
                throw new ArgumentNullException("path");
            }
            this.uiVisualizerService = uiVisualizerService;
            this.path = path;
            this.isNew = isNew;
            // The path is kept both in the private field and in the ImagePath property, and both
            // start with the same value.
            ImagePath = path;
            // ContentId is the string form of the generated image URI. It must be set before
            // RegisterToDocumentReload, which receives it as the key for reload messages.
            ContentId = imageUriProvider.GenerateUri(path).ToString();

            bitmapObservable = new Subject<WriteableBitmap>();
            InitializePrintRenderers();
            RegisterToDocumentReload(messageMediator, ContentId);
            ToolManager = RegisterTools();

            // Fresh TunnelCommand instances are created for hiding, cutting, copying, pasting and
            // deleting measurements, so every property holds a non-null command once construction
            // ends.
            HideMeasurementsCommand = new TunnelCommand();
            CutCommand = new TunnelCommand();
            CopyCommand = new TunnelCommand();
            PasteCommand = new TunnelCommand();
            DeleteMeasurementsCommand = new TunnelCommand();
            // The full-screen toggle wraps FullScreen and is built after the tunnel commands.
            FullScreenCommand = new ToggleCommand(FullScreen);

            // These two calls run last so that they see the path, the isNew flag and the undo
            // manager already assigned.
            UpdateHasChanges();
            UpdateTitle();
        }

        public bool IsFormatPainter
        {
            get { return GetValue<bool>(IsFormatPainterProperty); }
            set { SetValue(IsFormatPainterProperty, value); }
        }
        /// <summary>
        /// The setter is private; in this code the value is assigned only once, in the constructor,
        /// from RegisterTools.
        /// </summary>
        public IToolManager<IImageEditorToolContext> ToolManager { get; private set; }
        /// <summary>
        /// Stored as a Catel property like the vertical value below, so the two can be bound and
        /// changed independently.
        /// </summary>
        public double HorizontalRulerZero
        {
            get { return GetValue<double>(HorizontalRulerZeroProperty); }
            set { SetValue(HorizontalRulerZeroProperty, value); }
        }
        public double VerticalRulerZero
        {
            get { return GetValue<double>(VerticalRulerZeroProperty); }
            set { SetValue(VerticalRulerZeroProperty, value); }
        }
        /// <summary>
        /// Nullable, so the stored grid colour may be absent as well as set to a colour.
        /// </summary>
        public Color? GridBrush
        {
            get { return GetValue<Color?>(GridBrushProperty); }
            set { SetValue(GridBrushProperty, value); }
        }
        public LineStyle GridLineStyle
        {
            get { return GetValue<LineStyle>(GridLineStyleProperty); }
            set { SetValue(GridLineStyleProperty, value); }
        }
        public double GridLineStep
        {
            get { return GetValue<double>(GridLineStepProperty); }
            set { SetValue(GridLineStepProperty, value); }
        }
        public int GridSubdivisions
        {
            get { return GetValue<int>(GridSubdivisionsProperty); }
            set { SetValue(GridSubdivisionsProperty, value); }
        }
        /// <summary>
        /// Read with a cast rather than the generic GetValue, so an unset value comes back as null.
        /// </summary>
        public CalibrationModel Calibration
        {
            get { return (CalibrationModel) GetValue(CalibrationProperty); }
            set { SetValue(CalibrationProperty, value); }
        }
        public ICatelCommand ZoomInCommand
        {
            get { return (ICatelCommand) GetValue(ZoomInCommandProperty); }
            set { SetValue(ZoomInCommandProperty, value); }
        }
        public ICatelCommand ZoomOutCommand
        {
            get { return (ICatelCommand)GetValue(ZoomOutCommandProperty); }
            set { SetValue(ZoomOutCommandProperty, value); }
        }
        public ICatelCommand OriginalSizeCommand
        {
            get { return (ICatelCommand)GetValue(OriginalSizeCommandProperty); }
            set { SetValue(OriginalSizeCommandProperty, value); }
        }
        public ICatelCommand FitToViewCommand
        {
            get { return (ICatelCommand)GetValue(FitToViewCommandProperty); }
            set { SetValue(FitToViewCommandProperty, value); }
        }
        /// <summary>
        /// The property is typed as ICommand but the getter casts to ICatelCommand, so whatever is
        /// assigned must implement ICatelCommand, or reading it throws InvalidCastException.
        /// </summary>
        public ICommand FormatPainterCommand
        {
            get { return (ICatelCommand)GetValue(FormatPainterCommandProperty); }
            set { SetValue(FormatPainterCommandProperty, value); }
        }
        /// <summary>
        /// Sets one stroke colour on every selected measurement as a single undoable action. A
        /// measurement counts as selected when it is the primary or a secondary selection, or is in
        /// edit mode.
        /// </summary>
        public void ApplyStrokeColor(Color color)
        {
            // With no image loaded, or an image that has no measurements, nothing is recorded in
            // the undo history.
            if (Image == null || !Image.Measurements.Any())
            {
                return;
            }

            // The id and current colour of each selected measurement are copied into an array
            // before the action runs. Undo then restores each measurement's own earlier colour,
            // even when the selection changes in the meantime.
            var selectedModelIdsWithColors = Image.Measurements.Where(x => x.IsPrimarySelection || x.IsSecondarySelection || x.IsInEditMode)
                                                               .Select(x => new Tuple<Guid, Color>(x.Id, x.Color))
                                                               .ToArray();
            // Skips the action when no selected measurement differs from the new colour, and also
            // when nothing is selected, because Any on an empty array is false. Example: two
            // selected measurements, one red and one blue, with blue applied. One differs, so both
            // are set to blue, and undo restores red and blue.
            if (!selectedModelIdsWithColors.Any(x => x.Item2 != color))
                return;


            // The first delegate applies the change and returns the context unchanged; the second
            // reverses it.
            UndoManager.ExecuteAsync(
                LanguageService.GetAssemblyResourcesString(UndoRedoStrokeColor),
                ctx =>
                {
                    // Apply color 
                    foreach (var tuple in selectedModelIdsWithColors)
                    {
                        // Measurements are looked up again by id each time the delegate runs, so
                        // redo works on the live model objects. First throws if no measurement
                        // with that id remains in the collection.
                        Image.Measurements.First(x => x.Id == tuple.Item1).Color = color;
                    }
                    return ctx;
                }, ctx =>
                {
                    // Undo
                    foreach (var tuple in selectedModelIdsWithColors)
                    {
                        // Writes back the colour captured for this id before the change.
                        Image.Measurements.First(x => x.Id == tuple.Item1).Color = tuple.Item2;
                    }
                });
        }
        /// <summary>
        /// Same flow as ApplyStrokeColor, with font families compared through Equals instead of !=.
        /// </summary>
        public void ApplyFontFamily(FontFamily fontFamily)
        {
            if (Image == null || !Image.Measurements.Any())
                return;

            // The font family of each selected measurement is captured up front so undo can
            // restore per-measurement values.
            var selectedModelIdsWithFontFamilyNames = Image.Measurements.Where(x => x.IsPrimarySelection || x.IsSecondarySelection || x.IsInEditMode)
                                                               .Select(x => new Tuple<Guid, FontFamily>(x.Id, x.FontFamily))
                                                               .ToArray();
            // Returns without recording an undo step when every selected font family already
            // equals the requested one, or when nothing is selected.
            if (!selectedModelIdsWithFontFamilyNames.Any(x => !x.Item2.Equals(fontFamily)))
                return;
            
            // Recorded under the font-family undo description. The apply and undo delegates follow
            // the same shape as the colour change above.
            UndoManager.ExecuteAsync(
                LanguageService.GetAssemblyResourcesString(UndoRedoFontFamily),
                ctx =>
                {
                    // Apply font 
                    foreach (var tuple in selectedModelIdsWithFontFamilyNames)
                    {
                        Image.Measurements.First(x => x.Id == tuple.Item1).FontFamily = fontFamily;
                    }
                    return ctx;
                }, ctx =>
                {
                    // Undo
                    foreach (var tuple in selectedModelIdsWithFontFamilyNames)
                    {
                        Image.Measurements.First(x => x.Id == tuple.Item1).FontFamily = tuple.Item2;
                    }
                });
        }
        /// <summary>
        /// Same flow as the other Apply methods, for font size; whether sizes match is decided by
        /// DefaultAppearanceSettings.AreEqualFontSizes rather than by ==.
        /// </summary>
        public void ApplyFontSize(double size)
        {
            if (Image == null || !Image.Measurements.Any())
                return;

            // Captures the current font size of each selected measurement, to be restored on undo.
            var selectedModelIdsWithFonts = Image.Measurements.Where(x => x.IsPrimarySelection || x.IsSecondarySelection || x.IsInEditMode)
                                                              .Select(x => new Tuple<Guid, double>(x.Id, x.FontSize))
                                                              .ToArray();
            // The action is skipped unless AreEqualFontSizes reports at least one selected size as
            // different from the requested size.
            if (!selectedModelIdsWithFonts.Any(x => !DefaultAppearanceSettings.AreEqualFontSizes(x.Item2, size)))
                return;

            // Every selected measurement gets the same new size. Undo puts back each one's
            // captured size by id.
            UndoManager.ExecuteAsync(
                LanguageService.GetAssemblyResourcesString(UndoRedoFontSize),
                ctx =>
                {
                    // Apply font 
                    foreach (var tuple in selectedModelIdsWithFonts)
                    {
                        Image.Measurements.First(x => x.Id == tuple.Item1).FontSize = size;
                    }
                    return ctx;
                }, ctx =>
                {
                    // Undo
                    foreach (var tuple in selectedModelIdsWithFonts)
                    {
                        Image.Measurements.First(x => x.Id == tuple.Item1).FontSize = tuple.Item2;
                    }
                });
        }
    }
}
