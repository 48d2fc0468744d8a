namespace ElveDex.Imaging.UI.ViewModels.FileTypeOptions
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.IO.Packaging;
    using System.Linq;
    using System.Windows.Media;
    using System.Windows.Media.Imaging;

    using Catel.MVVM;

    using ElveDex.Common.Services.Shell;
    using ElveDex.Common.Settings;
    using ElveDex.Common.ViewModels;

    /// <summary>
    /// A ViewModel for configuring certain options for a file type.
    /// </summary>
    public abstract class FileTypeOptionsViewModel : ViewModelBase, IVisibilityAware
    {
        /// <summary>
        /// Register the <see cref="ColorDepth"/> property so it is known in the class.
        /// </summary>
        public static readonly Catel.Data.PropertyData ColorDepthProperty =
            RegisterProperty<ColorDepth>(
                "ColorDepth",
                typeof(ColorDepth),
                ColorDepth.Rgb24);

        /// <summary>
        /// Register the <see cref="SaveMeasurementsAndAnnotationsProperty"/> property so it is known in the class.
        /// </summary>
        public static readonly Catel.Data.PropertyData SaveMeasurementsAndAnnotationsProperty =
            RegisterProperty<bool>(
                "SaveMeasurementsAndAnnotations",
                typeof(bool),
                true);

        /// <summary>
        /// Register the <see cref="BurnInMeasurementsProperty"/> property so it is known in the class.
        /// </summary>
        public static readonly Catel.Data.PropertyData BurnInMeasurementsProperty =
            RegisterProperty<bool>(
                BurnInMeasurementsPropertyName,
                typeof(bool),
                false,
                BurnInMeasurementsPropertyChangedEventHandler);

        /// <summary>
        /// Register the <see cref="BurnInRulerProperty"/> property so it is known in the class.
        /// </summary>
        public static readonly Catel.Data.PropertyData BurnInRulerProperty =
            RegisterProperty<bool>(
                BurnInRulerPropertyName,
                typeof(bool),
                false,
                BurnInRulerPropertyChangedEventHandler);

        /// <summary>
        /// Register the <see cref="BurnInScaleBarProperty"/> property so it is known in the class.
        /// </summary>
        public static readonly Catel.Data.PropertyData BurnInScaleBarProperty =
            RegisterProperty<bool>(
                BurnInScaleBarPropertyName,
                typeof(bool),
                false,
                BurnInScaleBarPropertyChangedEventHandler);

        /// <summary>
        /// Register the <see cref="BurnInScaleBarEnabledProperty"/> property so it is known in the class.
        /// </summary>
        public static readonly Catel.Data.PropertyData BurnInScaleBarEnabledProperty =
            RegisterProperty(
                "BurnInScaleBarEnabled",
                typeof(bool));

        /// <summary>
        /// Register the <see cref="PreviewImageProperty"/> property so it is known in the class.
        /// </summary>
        public static readonly Catel.Data.PropertyData PreviewImageProperty =
            RegisterProperty(
                "PreviewImageProperty",
                typeof(ImageSource));

        /// <summary>
        /// These names serve as both Catel property names and property bag keys and option keys, so
        /// renaming one changes all three.
        /// </summary>
        private const string BurnInMeasurementsPropertyName = "BurnInMeasurements";
        private const string BurnInRulerPropertyName = "BurnInRuler";
        private const string BurnInScaleBarPropertyName = "BurnInScaleBar";

        /// <summary>
        /// Every instance gets a new id, so the burn-in choices kept in the bag container are tied
        /// to this view model instance.
        /// </summary>
        private readonly Guid propertyBagId = Guid.NewGuid();

        private ImageEditorViewModel activeImageEditor;
        private readonly IShellService shellService;
        private readonly IPropertyBagContainer<Guid, string> bagContainer;
        private readonly IImageService imageService;


        /// <summary>
        /// Initializes a new instance of the <see cref="FileTypeOptionsViewModel"/> class.
        /// </summary>
        /// <param name="shellService">The <see cref="IShellService"/> to use.</param>
        /// <param name="bagContainer">The property bag container.</param>
        /// <param name="imageService">The <see cref="IImageService" /> to use.</param>
        /// <param name="extension">The extension.</param>
        /// <param name="otherExtensions">Other extensions for the file type.</param>
        protected FileTypeOptionsViewModel(
            IShellService shellService, IPropertyBagContainer<Guid, string> bagContainer, IImageService imageService, 
            string extension, params string[] otherExtensions)
        {
            this.shellService = shellService;
            this.bagContainer = bagContainer;
            this.imageService = imageService;

            Extension = extension;
            AllExtensions = new[] {extension}.Concat(otherExtensions).ToList().AsReadOnly();
        }

        /// <summary>
        /// Gets the type of the file.
        /// </summary>
        /// <value>
        /// The type of the file.
        /// </value>
        public abstract FileType FileType { get; }

        /// <summary>
        /// Gets the MIME-type of the file format.
        /// </summary>
        /// <value>
        /// The MIME-type.
        /// </value>
        public abstract string MimeType { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the measurements on the <see cref="ImageEditorViewModel"/> should be burned in.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the measurements on the <see cref="ImageEditorViewModel"/> should be burned in; otherwise, <c>false</c>.
        /// </value>
        public bool BurnInMeasurements
        {
            get { return GetValue<bool>(BurnInMeasurementsProperty); }
            set { SetValue(BurnInMeasurementsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the ruler on the <see cref="ImageEditorViewModel"/> should be burned in.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the ruler on the <see cref="ImageEditorViewModel"/> should be burned in; otherwise, <c>false</c>.
        /// </value>
        public bool BurnInRuler
        {
            get { return GetValue<bool>(BurnInRulerProperty); }
            set { SetValue(BurnInRulerProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the scale bar on the <see cref="ImageEditorViewModel"/> should be burned in.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the scalebar on the <see cref="ImageEditorViewModel"/> should be burned in; otherwise, <c>false</c>.
        /// </value>
        public bool BurnInScaleBar
        {
            get { return GetValue<bool>(BurnInScaleBarProperty); }
            set { SetValue(BurnInScaleBarProperty, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the <see cref="BurnInScaleBar"/> property can be set to <c>true</c>.
        /// </summary>
        /// <value>
        ///   <c>true</c> if the <see cref="BurnInScaleBar"/> property can be set to <c>true</c>; otherwise, <c>false</c>.
        /// </value>
        public bool BurnInScaleBarEnabled
        {
            get { return GetValue<bool>(BurnInScaleBarEnabledProperty); }
            set { SetValue(BurnInScaleBarEnabledProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether measurements and annotations should be saved.
        /// </summary>
        /// <value>
        ///   <c>true</c> if measurements and annotations should be saved; otherwise, <c>false</c>.
        /// </value>
        public bool SaveMeasurementsAndAnnotations
        {
            get { return GetValue<bool>(SaveMeasurementsAndAnnotationsProperty); }
            set { SetValue(SaveMeasurementsAndAnnotationsProperty, value); }
        }

        /// <summary>
        /// Gets or sets the color depth.
        /// </summary>
        /// <value>
        /// The color depth.
        /// </value>
        public ColorDepth ColorDepth
        {
            get { return GetValue<ColorDepth>(ColorDepthProperty); }
            set { SetValue(ColorDepthProperty, value); }
        }

        /// <summary>
        /// Gets the color depths.
        /// </summary>
        /// <value>
        /// The color depths.
        /// </value>
        public virtual IEnumerable<ColorDepth> ColorDepths
        {
            get { return Enum.GetValues(typeof(ColorDepth)).Cast<ColorDepth>(); }
        }

        /// <summary>
        /// Gets the extensions for the file type.
        /// </summary>
        /// <value>
        /// The extensions.
        /// </value>
        public string Extension { get; private set; }

        /// <summary>
        /// Gets all extensions.
        /// </summary>
        /// <value>
        /// All extensions.
        /// </value>
        public IEnumerable<string> AllExtensions { get; private set; }

        /// <summary>
        /// Gets or sets the preview image.
        /// </summary>
        /// <value>
        /// The preview image.
        /// </value>
        public ImageSource PreviewImage
        {
            get { return GetValue<ImageSource>(PreviewImageProperty); }
            set { SetValue(PreviewImageProperty, value); }
        }

        /// <summary>
        /// Gets the options for this instance.
        /// </summary>
        /// <returns>
        /// The options.
        /// </returns>
        public virtual IDictionary<string, object> GetOptions()
        {
            return new Dictionary<string, object>()
            {
                { "PixelFormat", ColorDepthToPixelFormat(ColorDepth) },
                { BurnInMeasurementsPropertyName, BurnInMeasurements },
                { "SaveMeasurementsAndAnnotations", SaveMeasurementsAndAnnotations },
                { BurnInRulerPropertyName, BurnInRuler },
                { BurnInScaleBarPropertyName, BurnInScaleBar }
            };
        }

        /// <summary>
        /// Converts a <see cref="ColorDepth"/> to a <see cref="PixelFormat"/>.
        /// </summary>
        /// <param name="colorDepth">The color depth.</param>
        /// <returns>The pixel format.</returns>
        private static PixelFormat ColorDepthToPixelFormat(ColorDepth colorDepth)
        {
            // Rgb24 and Rgba32 map to the BGR-ordered WPF formats, while the 48 and 64 bit depths
            // keep RGB order.
            switch (colorDepth)
            {
                case ColorDepth.Grayscale8:
                    return PixelFormats.Gray8;
                case ColorDepth.Grayscale16:
                    return PixelFormats.Gray16;
                case ColorDepth.Rgb24:
                    return PixelFormats.Bgr24;
                case ColorDepth.Rgba32:
                    return PixelFormats.Bgra32;
                case ColorDepth.Rgb48:
                    return PixelFormats.Rgb48;
                case ColorDepth.Rgba64:
                    return PixelFormats.Rgba64;
                default:
                    // Reached only if ColorDepth holds a value outside the cases above.
                    throw new ArgumentOutOfRangeException("colorDepth");
            }
        }

        /// <summary>
        /// Reloads the burn-in flags from the property bag when the options become visible; with no
        /// active image editor nothing changes.
        /// </summary>
        private void UpdateProperties()
        {
            var activeImageEditor = shellService.GetActiveDocument<ImageEditorViewModel>();

            if (activeImageEditor == null)
            {
                return;
            }

            var propertyBag = GetPropertyBag();

            // A missing bag entry reads as null and counts as false.
            var burnInMeasurement = (bool?)propertyBag[BurnInMeasurementsPropertyName];
            BurnInMeasurements = burnInMeasurement.HasValue && burnInMeasurement.Value;

            var burnInScaleBar = (bool?)propertyBag[BurnInScaleBarPropertyName];
            // Burn-in of the scale bar is only allowed while the editor shows it, so a stored true
            // is dropped when the scale bar is hidden.
            BurnInScaleBarEnabled = activeImageEditor.IsScaleBarVisible;
            BurnInScaleBar = burnInScaleBar.HasValue && burnInScaleBar.Value && BurnInScaleBarEnabled;

            var burnInRuler = (bool?)propertyBag[BurnInRulerPropertyName];
            BurnInRuler = burnInRuler.HasValue && burnInRuler.Value;

            // The setters above already refresh the preview through their change handlers, but
            // only when a value changes; this call covers the case where nothing changed.
            UpdatePreviewImage();
        }

        /// <summary>
        /// Renders the active image with the current options into the preview; a no-op when no
        /// image editor is active.
        /// </summary>
        private void UpdatePreviewImage()
        {
            var activeImageEditor = shellService.GetActiveDocument<ImageEditorViewModel>();

            if (activeImageEditor == null)
            {
                return;
            }

            var bitmap = imageService.CreateBitmap(
                activeImageEditor.Image,
                MimeType,
                GetOptions());

            // Freezing makes the bitmap read-only and usable across threads, which data binding
            // relies on if it was built off the UI thread.
            bitmap.Freeze();
            PreviewImage = bitmap;
            RaisePropertyChanged(() => PreviewImage);
        }

        private void SaveImage(string filename, BitmapSource imageSource)
        {
            if (filename != string.Empty)
            {
                using (var stream = new FileStream(filename, FileMode.Create))
                {
                    var encoder = new PngBitmapEncoder
                    {
                        Frames = { BitmapFrame.Create(imageSource) }
                    };
                    encoder.Save(stream);
                }
            }
        }

        private PropertyBag<string> GetPropertyBag()
        {
            return bagContainer[propertyBagId];
        }

        /// <summary>
        /// Each burn-in handler writes the new value back to the property bag so it survives the
        /// next UpdateProperties, then re-renders the preview.
        /// </summary>
        private static void BurnInMeasurementsPropertyChangedEventHandler(
            object sender, Catel.Data.AdvancedPropertyChangedEventArgs e)
        {
            var fileTypeOptionsViewModel = ((FileTypeOptionsViewModel)sender);

            var propertyBag = fileTypeOptionsViewModel.GetPropertyBag();
            propertyBag[BurnInMeasurementsPropertyName] = fileTypeOptionsViewModel.BurnInMeasurements;

            fileTypeOptionsViewModel.UpdatePreviewImage();
        }

        private static void BurnInScaleBarPropertyChangedEventHandler(
            object sender, Catel.Data.AdvancedPropertyChangedEventArgs e)
        {
            var fileTypeOptionsViewModel = ((FileTypeOptionsViewModel)sender);

            var propertyBag = fileTypeOptionsViewModel.GetPropertyBag();
            propertyBag[BurnInScaleBarPropertyName] = fileTypeOptionsViewModel.BurnInScaleBar;

            fileTypeOptionsViewModel.UpdatePreviewImage();
        }

        private static void BurnInRulerPropertyChangedEventHandler(
            object sender, Catel.Data.AdvancedPropertyChangedEventArgs e)
        {
            var fileTypeOptionsViewModel = ((FileTypeOptionsViewModel)sender);

            var propertyBag = fileTypeOptionsViewModel.GetPropertyBag();
            propertyBag[BurnInRulerPropertyName] = fileTypeOptionsViewModel.BurnInRuler;

            fileTypeOptionsViewModel.UpdatePreviewImage();
        }

        /// <summary>
        /// Refreshes only on becoming visible; hiding keeps the current values.
        /// </summary>
        public void SetVisibility(bool isVisible)
        {
            if (isVisible)
            {
                UpdateProperties();
            }
        }
    }

    /// <summary>
    /// JPEG options: adds a quality setting, default 80, to the shared options.
    /// </summary>
    public class JpegOptionsViewModel : FileTypeOptionsViewModel
    {
        public static readonly Catel.Data.PropertyData QualityProperty =
            RegisterProperty<int>("Quality", typeof(int), 80);

        public JpegOptionsViewModel(
            IShellService shellService, IPropertyBagContainer<Guid, string> bagContainer, IImageService imageService)
            : base(shellService, bagContainer, imageService, ".jpg", ".jpeg")
        {
        }

        public int Quality
        {
            get { return GetValue<int>(QualityProperty); }
            set { SetValue(QualityProperty, value); }
        }

        public override FileType FileType
        {
            get { return FileType.Jpeg; }
        }

        public override string MimeType
        {
            get { return "image/jpeg"; }
        }

        public override IDictionary<string, object> GetOptions()
        {
            var options = base.GetOptions();

            // Key prefixed with the format name so it cannot collide with the base option keys.
            options["Jpeg.Quality"] = Quality;

            return options;
        }
    }

    /// <summary>
    /// Options for the .mvisx package format, adding the package compression level to the shared
    /// options.
    /// </summary>
    public class MvisxOptionsViewModel : FileTypeOptionsViewModel
    {
        public static readonly Catel.Data.PropertyData CompressionProperty =
            RegisterProperty<CompressionOption>("Compression", typeof(CompressionOption), CompressionOption.Normal);

        public MvisxOptionsViewModel(
            IShellService shellService, IPropertyBagContainer<Guid, string> bagContainer, IImageService imageService)
            : base(shellService, bagContainer, imageService, ".mvisx")
        {
        }

        public CompressionOption Compression
        {
            get { return GetValue<CompressionOption>(CompressionProperty); }
            set { SetValue(CompressionProperty, value); }
        }

        /// <summary>
        /// Listed from no compression up to maximum, which is the order the choices are offered in.
        /// </summary>
        public IEnumerable<CompressionOption> CompressionOptions
        {
            get
            {
                yield return CompressionOption.NotCompressed;
                yield return CompressionOption.SuperFast;
                yield return CompressionOption.Fast;
                yield return CompressionOption.Normal;
                yield return CompressionOption.Maximum;
            }
        }

        public override FileType FileType
        {
            get { return FileType.Mvisx; }
        }

        public override string MimeType
        {
            get { return "application/x.mvisx"; }
        }

        public override IDictionary<string, object> GetOptions()
        {
            var options = base.GetOptions();

            options["Mvisx.Compression"] = Compression;

            return options;
        }
    }
}
