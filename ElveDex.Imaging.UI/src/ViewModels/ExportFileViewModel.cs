/*
 * Drives the export panel that writes the active image editor's image and measurements into a Word
 * or Excel report. The constructor subscribes to three sources: the shell's active document, the
 * shared image model and the shared calibration. A change to the active document or to the image
 * model reruns UpdateProperties, which sets IsEnabled and the burn-in availability flags. An
 * export command asks for a target file, opens it, and hands the report service a callback,
 * PrepareBitmapForExport. That callback renders the editor content with this view model as render
 * options and converts the result to a System.Drawing bitmap, and the backstage closes after the
 * report is written.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Printing.IndexedProperties;
using System.Windows.Threading;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Common;
using ElveDex.Common.Extensions;
using ElveDex.Common.Messages;
using ElveDex.Common.Models;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Interfaces;
using ElveDex.Common.Services.Settings;
using ElveDex.Common.Services.Shell;
using ElveDex.Common.ViewModels;
using ElveDex.Imaging.Models;
using ElveDex.Imaging.UI.Interfaces;
using ElveDex.Imaging.UI.Services;
using ElveDex.Reports;
using ElveDex.Reports.Parameters;
using ElveDex.Reports.Units;

namespace ElveDex.Imaging.UI.ViewModels
{
    /// <summary>
    /// ExportFile view model.
    /// </summary>
    public class ExportFileViewModel : ViewModelBase, IImageEditorRenderOptions
    {
        private readonly IReportService reportService;
        private readonly ISharedDataService<ImageModel, ImageModel> imageModelDataService;
        private readonly ISharedDataService<CalibrationModel, CalibrationModel> sharedCalibrationService;
        private readonly IDisplayService displayService;

        private readonly ISaveFileService saveFileService;

        private readonly ISettingsService settingsService;
        private readonly IShellService shellService;
        /// <summary>
        /// Set on each active-document change; it is null whenever the active document is not an
        /// image editor, which disables export through UpdateProperties.
        /// </summary>
        private ImageEditorViewModel vmImageEditor;
        /// <summary>
        /// Last image model published by the shared image service; it only decides enablement and
        /// burn-in availability, while exports read the editor's own Image.
        /// </summary>
        private ImageModel _currentImageModel;
        /// <summary>
        /// Holds the most recent non-null calibration; a null publication keeps the previous value,
        /// and it stays null until a non-null one arrives.
        /// </summary>
        private CalibrationModel calibration;

        public ExportFileViewModel(ISettingsService settingsService, ISaveFileService saveFileService,
            IShellService shellService,
            IReportService reportService, ISharedDataService<ImageModel, ImageModel> imageModelDataService,
            ISharedDataService<CalibrationModel, CalibrationModel> sharedCalibrationService,
            IDisplayService displayService)
        {
            this.settingsService = settingsService;
            this.saveFileService = saveFileService;
            this.shellService = shellService;
            this.reportService = reportService;
            this.imageModelDataService = imageModelDataService;
            this.sharedCalibrationService = sharedCalibrationService;
            this.displayService = displayService;

            // Starts the dialog with the Word filter and the documents folder from settings,
            // resolved to an absolute path; each export command sets its own filter again before
            // asking.
            saveFileService.Filter = settingsService.GetSetting<string>("MSWordFilter");
            saveFileService.InitialDirectory = settingsService.GetSetting<string>("DocumentsDirectoryPath").GetAbsolutePath();
            ExportToWordCommand = new Command(OnExportToWordCommand);
            ExportToExcelCommand = new Command(OnExportToExcelCommand);
            // Each of these two subscriptions reruns UpdateProperties, so enablement follows both
            // the active document and the shared image model.
            shellService.GetActiveDocumentObservable()
                .Subscribe(OnActiveDocumentChanged);
            imageModelDataService.GetSharedDataSubcribtion().Subscribe(OnImageModelChanged);
            sharedCalibrationService.GetSharedDataSubcribtion().Subscribe(x =>
            {
                if (x != null)
                {
                    this.calibration = x;
                }
            });
        }


        /// <summary>
        /// The burn-in flags are Catel registered properties defaulting to false; the Enabled pairs
        /// are set only by UpdateProperties and gate the matching choice, while the ruler has no
        /// such pair.
        /// </summary>
        public static readonly PropertyData BurnInMeasurementsProperty =
            RegisterProperty("BurnInMeasurements", typeof (bool), false);


        public static readonly PropertyData BurnInMeasurementsEnabledProperty =
            RegisterProperty("BurnInMeasurementsEnabled", typeof (bool), false);


        public static readonly PropertyData BurnInScaleBarProperty =
            RegisterProperty("BurnInScaleBar", typeof (bool), false);


        public static readonly PropertyData BurnInRulerProperty =
            RegisterProperty("BurnInRuler", typeof (bool), false);


        public static readonly PropertyData BurnInScaleBarEnabledProperty =
            RegisterProperty("BurnInScaleBarEnabled", typeof (bool), false);

        public Command ExportToWordCommand { get; private set; }


        public Command ExportToExcelCommand { get; private set; }


        public static readonly PropertyData IsEnabledProperty = RegisterProperty("IsEnabled", typeof(bool), false);


        /// <summary>
        /// Changing IsSelected reruns UpdateProperties, so the flags are refreshed whenever the
        /// panel is selected or deselected.
        /// </summary>
        public static readonly PropertyData IsSelectedProperty = RegisterProperty("IsSelected", typeof(bool), false,
            (sender, e) => ((ExportFileViewModel) sender).IsSelectedChanged(e));


        private void IsSelectedChanged(AdvancedPropertyChangedEventArgs e) => UpdateProperties();

        public bool IsEnabled
        {
            get { return GetValue<bool>(IsEnabledProperty); }
            set { SetValue(IsEnabledProperty, value); }
        }

        public bool IsSelected
        {
            get { return GetValue<bool>(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// Defaults to Word, the first item yielded by ExportTypes.
        /// </summary>
        public static readonly PropertyData SelectedExportTypeProperty = RegisterProperty("SelectedExportType",
            typeof(ExportType), ExportType.Word);

        public ExportType SelectedExportType
        {
            get { return GetValue<ExportType>(SelectedExportTypeProperty); }
            set { SetValue(SelectedExportTypeProperty, value); }
        }

        /// <summary>
        /// Yields a new sequence on each enumeration, Word first and then Excel.
        /// </summary>
        public IEnumerable<ExportType> ExportTypes
        {
            get
            {
                yield return ExportType.Word;
                yield return ExportType.Excel;
            }
        }

        public bool BurnInMeasurements
        {
            get { return GetValue<bool>(BurnInMeasurementsProperty); }
            set { SetValue(BurnInMeasurementsProperty, value); }
        }

        public bool BurnInMeasurementsEnabled
        {
            get { return GetValue<bool>(BurnInMeasurementsEnabledProperty); }
            set { SetValue(BurnInMeasurementsEnabledProperty, value); }
        }

        public bool BurnInScaleBar
        {
            get { return GetValue<bool>(BurnInScaleBarProperty); }
            set { SetValue(BurnInScaleBarProperty, value); }
        }

        public bool BurnInScaleBarEnabled
        {
            get { return GetValue<bool>(BurnInScaleBarEnabledProperty); }
            set { SetValue(BurnInScaleBarEnabledProperty, value); }
        }

        public bool BurnInRuler
        {
            get { return GetValue<bool>(BurnInRulerProperty); }
            set { SetValue(BurnInRulerProperty, value); }
        }

        /// <summary>
        /// Set by UpdateStrokeWidthCoefficient just before each render; it is null when the image
        /// is not more than one report width wide.
        /// </summary>
        public double? StrokeWidthCoefficient { get; set; }

        /// <summary>
        /// Callback given to BuildImageReport; state must be a ParameterImageValueProviderOptions
        /// or the cast throws. The coefficient is updated first because RenderContent receives this
        /// view model as its options.
        /// </summary>
        private Bitmap PrepareBitmapForExport(object state)
        {
            var parameters = (ParameterImageValueProviderOptions)state;
            UpdateStrokeWidthCoefficient(vmImageEditor.Image, parameters.MaxImageWidth);
            return GetBitmap(vmImageEditor.RenderContent(this));
        }

        private void UpdateStrokeWidthCoefficient(ImageModel imageModel, Twip reportImageWidth)
        {
            // Image width in twips, converted from pixels at the display's horizontal DPI, is
            // divided by the report width in twips using integer division. For example, 6000 over
            // 2000 gives 3, while 2500 over 2000 gives 1 and so null. A zero report width makes
            // the division throw.
            var coeff = (long)(Twip)Inch.FromPixels(imageModel.Bitmap.PixelWidth, displayService.DpiX) / (long)reportImageWidth;
            StrokeWidthCoefficient = coeff > 1 ? coeff : (double?)null;
        }

        private void OnExportToWordCommand()
        {
            // The filter is set again here because the Excel command may have changed it.
            saveFileService.Filter = settingsService.GetSetting<string>("MSWordFilter");
            saveFileService.AddExtension = true;
            // Suggests the image file's name, without its extension, as the report name.
            saveFileService.FileName = Path.GetFileNameWithoutExtension(vmImageEditor.ImagePath);
            // When DetermineFile returns false, nothing is written and the backstage stays open.
            if (saveFileService.DetermineFile())
            {
                // FileMode.Create overwrites an existing file; the stream is closed before the
                // backstage closes.
                using (FileStream fs = new FileStream(saveFileService.FileName, FileMode.Create))
                {
                    // Passes the editor image's measurements, filtered to MeasurementModelBase
                    // instances, together with the last non-null calibration.
                    reportService.BuildImageReport(fs, "word", PrepareBitmapForExport, vmImageEditor.Image.Measurements.OfType<MeasurementModelBase>(), calibration);
                }

                // Closing is queued on the calling thread's dispatcher at Background priority;
                // Invoke blocks until it has run.
                Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => shellService.CloseBackstage(this)));
            }
        }

        private void OnExportToExcelCommand()
        {
            // Same flow as the Word export, differing only in the Excel filter and the "excel"
            // format key.
            saveFileService.AddExtension = true;
            saveFileService.Filter = settingsService.GetSetting<string>("MSExcelFilter");
            saveFileService.FileName = Path.GetFileNameWithoutExtension(vmImageEditor.ImagePath);
            if (saveFileService.DetermineFile())
            {
                using (var fs = new FileStream(saveFileService.FileName, FileMode.Create))
                {
                    reportService.BuildImageReport(fs, "excel", PrepareBitmapForExport, vmImageEditor.Image.Measurements.OfType<MeasurementModelBase>(), calibration);
                }

                Dispatcher.CurrentDispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new Action(() => shellService.CloseBackstage(this)));
            }
        }

        /// <summary>
        /// Converts a WPF bitmap to System.Drawing by encoding it as a JPEG at quality 100 into
        /// memory and decoding that stream, so any transparency is lost. The stream stays open
        /// because a System.Drawing bitmap built from a stream needs it for its lifetime.
        /// </summary>
        private static Bitmap GetBitmap(System.Windows.Media.Imaging.BitmapSource wBitmap)
        {
            var stream = new MemoryStream();

            var encoder = new System.Windows.Media.Imaging.JpegBitmapEncoder();
            encoder.QualityLevel = 100;
            encoder.Frames.Add(System.Windows.Media.Imaging.BitmapFrame.Create(wBitmap));
            encoder.Save(stream);
            return new Bitmap(stream);
        }

        private void OnActiveDocumentChanged(DockableViewModelBase viewModel)
        {
            // The cast yields null for any other document type.
            this.vmImageEditor = viewModel as ImageEditorViewModel;
            UpdateProperties();
        }

        private void OnImageModelChanged(ImageModel imageModel)
        {
            this._currentImageModel= imageModel;
            UpdateProperties();
        }

        private void UpdateProperties()
        {
            // Export is enabled only when an image editor is active and an image model has been
            // published.
            var isEnabled = vmImageEditor != null && _currentImageModel != null;

            IsEnabled = isEnabled;
            // Measurement burn-in is offered only when the image model has at least one
            // measurement.
            BurnInMeasurementsEnabled = isEnabled && _currentImageModel.Measurements.Any();
            // An earlier choice survives while the option is still enabled but is cleared once it
            // is not, so a disabled option cannot stay on.
            BurnInMeasurements = BurnInMeasurements && BurnInMeasurementsEnabled;

            // Scale bar burn-in needs a visible ScaleBarModel among the extra info items; the
            // ruler flag is never adjusted here.
            BurnInScaleBarEnabled = isEnabled &&
                                    _currentImageModel.ExtraInfoItems.Any(x => x is ScaleBarModel && ((ScaleBarModel)x).IsVisible);

            BurnInScaleBar = BurnInScaleBar && BurnInScaleBarEnabled;
        }
    }
}
