/*
 * A WPF control that shows a BitmapSource preview with zoom and mouse-coordinate readout, and
 * hosts one tool at a time. OnApplyTemplate stores the named template parts: the scroll viewer, an
 * adorner canvas, and two input surfaces. A Scale change is clamped by CoerceScale, then copied
 * into EffectiveScaleX/Y and DisplayedScale. ToolContext watches those effective scales so tools
 * can react. Assigning SelectedTool attaches it through ToolContext, which gives the tool
 * adorners, merged input observables and a cursor stack. The tool's Completed event clears the
 * selection again. Adorner, input and fit-to-view operations use the template parts, so the
 * template must be applied before they run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Common;
using ElveDex.Common.Services;
using ElveDex.Common.Tools;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.UI.Tools;
using System.Reactive.Linq;
using ElveDex.Common.Commands;
using Size = System.Windows.Size;


namespace ElveDex.Camera.UI.Controls
{
    /// <summary>
    /// Besides its dependency properties, the control raises INotifyPropertyChanged for
    /// DisplayedScale, IsGrayscale and IsRulerVisible. Its Dispose only unhooks the bring-into-view
    /// handler from the root content container.
    /// </summary>
    public class VideoPreviewEditor : System.Windows.Controls.Control, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Names that OnApplyTemplate looks up. The template must supply these elements with
        /// matching types: a ScrollViewer, a Canvas, and FrameworkElements for the rest. The casts
        /// there are direct, so an element of another type throws.
        /// </summary>
        public const string PartScrollViewer = "PART_ScrollViewer";
        public const string PartAdornerLayer = "PART_AdornerLayer";
        public const string PartToolInputSurface = "PART_ToolInputSurface";
        public const string PartSelectionSurface = "PART_SelectionSurface";
        public const string PartRootContentContainer = "PART_RootContentContainer";

        /// <summary>
        /// Each zoom step multiplies or divides Scale by √2, so two steps double or halve it: 1.0 →
        /// 1.414 → 2.0.
        /// </summary>
        public static readonly double ScaleFactor = Math.Sqrt(2);

        /// <summary>
        /// CoerceScale runs before OnScaleChanged, so the change callback and every reader only
        /// ever see the clamped value.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register(
            "Scale",
            typeof(Double),
            typeof(VideoPreviewEditor),
            new PropertyMetadata(1.0, OnScaleChanged, CoerceScale));

        /// <summary>
        /// Only stored here; no callback reacts to it.
        /// </summary>
        public static readonly DependencyProperty FpsProperty = DependencyProperty.Register(
            "Fps",
            typeof(float),
            typeof(VideoPreviewEditor));

        /// <summary>
        /// A non-null new value goes through OnImageChanged, which refreshes ImageResolution and
        /// IsGrayscale.
        /// </summary>
        public static readonly DependencyProperty ImageProperty = DependencyProperty.Register(
        "Image",
        typeof(BitmapSource),
        typeof(VideoPreviewEditor),
        new PropertyMetadata(null, OnImageChanged));

        /// <summary>
        /// Each assignment detaches the previous tool and attaches the new one through
        /// OnSelectedToolChanged.
        /// </summary>
        public static readonly DependencyProperty SelectedToolProperty = DependencyProperty.Register(
            "SelectedTool",
            typeof(ITool<IVideoPreviewEditorToolContext>),
            typeof(VideoPreviewEditor),
            new PropertyMetadata(null, OnSelectedToolChanged));

        /// <summary>
        /// A plain flag with no callback here; tools read and write it through
        /// ToolContext.IsToolInputSurfaceActive.
        /// </summary>
        public static readonly DependencyProperty IsToolInputSurfaceActiveProperty = DependencyProperty.Register(
            "IsToolInputSurfaceActive",
            typeof(bool),
            typeof(VideoPreviewEditor),
            new PropertyMetadata(false));

        public static readonly DependencyProperty IsSelectionSurfaceActiveProperty = DependencyProperty.Register(
            "IsSelectionSurfaceActive",
            typeof(bool),
            typeof(VideoPreviewEditor),
            new PropertyMetadata(false));

        public static readonly DependencyProperty IsGrayscaleProperty =
            DependencyProperty.Register("IsGrayscale",
                typeof(bool),
                typeof(VideoPreviewEditor),
            new PropertyMetadata(false));

        /// <summary>
        /// Public identifiers for the read-only scale properties. The static constructor fills them
        /// from the private keys.
        /// </summary>
        public static readonly DependencyProperty EffectiveScaleXProperty;
        public static readonly DependencyProperty EffectiveScaleYProperty;

        public static readonly DependencyProperty StrokeColorProperty = DependencyProperty.Register(
            "StrokeColor",
            typeof(Color),
            typeof(VideoPreviewEditor),
            new PropertyMetadata(Color.FromRgb(0, 0, 0)));

        public static readonly DependencyProperty MousePositionProperty = DependencyProperty.Register(
        "MousePosition",
        typeof(Point),
        typeof(VideoPreviewEditor),
        new PropertyMetadata(new Point(0, 0)));

        /// <summary>
        /// Holds the image size in pixels, not device-independent units; OnImageChanged sets it.
        /// </summary>
        public static readonly DependencyProperty ImageResolutionProperty = DependencyProperty.Register(
        "ImageResolution",
        typeof(Size),
        typeof(VideoPreviewEditor),
        new PropertyMetadata(new Size(0, 0)));

        public static readonly DependencyProperty PixelRGBProperty = DependencyProperty.Register(
        "PixelRGB",
        typeof(Color),
        typeof(VideoPreviewEditor),
        new PropertyMetadata(Color.FromRgb(0,0,0)));

        public static readonly DependencyProperty GrayscaleProperty = DependencyProperty.Register(
        "Grayscale",
        typeof(int),
        typeof(VideoPreviewEditor),
        new PropertyMetadata(0));

        public static readonly DependencyProperty IncreaseZoomProperty = DependencyProperty.Register(
            "IncreaseZoom", typeof(ICatelCommand), typeof(VideoPreviewEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty DecreaseZoomProperty = DependencyProperty.Register(
            "DecreaseZoom", typeof(ICatelCommand), typeof(VideoPreviewEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty OriginalZoomProperty = DependencyProperty.Register(
            "OriginalZoom", typeof(ICatelCommand), typeof(VideoPreviewEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty FitOnPageZoomProperty = DependencyProperty.Register(
            "FitOnPageZoom", typeof(ICatelCommand), typeof(VideoPreviewEditor), new PropertyMetadata(null));

        /// <summary>
        /// The key is private, so only this class can write the effective scales. OnScaleChanged
        /// copies Scale into both axes.
        /// </summary>
        private static readonly DependencyPropertyKey EffectiveScaleXPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "EffectiveScaleX",
                typeof(Double),
                typeof(VideoPreviewEditor),
                new PropertyMetadata(1.0));

        private static readonly DependencyPropertyKey EffectiveScaleYPropertyKey =
            DependencyProperty.RegisterReadOnly(
                "EffectiveScaleY",
                typeof(Double),
                typeof(VideoPreviewEditor),
                new PropertyMetadata(1.0));

       
        public static readonly DependencyProperty IsRulerVisibleProperty =
            DependencyProperty.Register("IsRulerVisible", typeof(bool), typeof(VideoPreviewEditor),
            new PropertyMetadata(true));

        public static readonly DependencyProperty ZoomInCommandProperty = DependencyProperty.Register(
            "ZoomInCommand", typeof(ICatelCommand), typeof(VideoPreviewEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty ZoomOutCommandProperty = DependencyProperty.Register(
            "ZoomOutCommand", typeof(ICatelCommand), typeof(VideoPreviewEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty OriginalSizeCommandProperty = DependencyProperty.Register(
            "OriginalSizeCommand", typeof(ICatelCommand), typeof(VideoPreviewEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty FitToViewCommandProperty = DependencyProperty.Register(
            "FitToViewCommand", typeof(ICatelCommand), typeof(VideoPreviewEditor), new PropertyMetadata(null));

        public static readonly DependencyProperty RendererProperty =
            DependencyProperty.Register("Renderer", typeof(IRenderer), typeof(VideoPreviewEditor),
            new PropertyMetadata(null));

        /// <summary>
        /// ValidateImageBorderThickness rejects any negative side. Setting such a value throws an
        /// ArgumentException instead of storing it.
        /// </summary>
        public static readonly DependencyProperty ImageBorderThicknessProperty =
            DependencyProperty.Register("ImageBorderThickness", typeof(Thickness), typeof(VideoPreviewEditor),
              new FrameworkPropertyMetadata(new Thickness()),
              ValidateImageBorderThickness);

        public static readonly DependencyProperty ImageBorderBrushProperty =
            DependencyProperty.Register("ImageBorderBrush", typeof(Brush), typeof(VideoPreviewEditor),
              new FrameworkPropertyMetadata(null));

        /// <summary>
        /// Template parts stay null until OnApplyTemplate runs. Anything that touches them needs
        /// the template applied first.
        /// </summary>
        private ScrollViewer scrollViewer;
        private Canvas adornerLayer;
        private FrameworkElement toolInputSurface;
        private FrameworkElement selectionSurface;
        /// <summary>
        /// Created once per editor, and shared by every tool that is attached over the control's
        /// lifetime.
        /// </summary>
        private readonly IVideoPreviewEditorToolContext toolContext;
        private readonly ILanguageService languageService;
        private readonly IAdornerService adornerService;
        /// <summary>
        /// The handle returned by ITool.Attach. Disposing it detaches the current tool, so at most
        /// one tool is attached at a time.
        /// </summary>
        private IDisposable toolAttachment;
        /// <summary>
        /// Scale as a whole-number percentage, for display.
        /// </summary>
        private int displayedScale = 0;
        /// <summary>
        /// Kept so its RequestBringIntoView handler can be removed when the template is re-applied
        /// or the control is disposed.
        /// </summary>
        private FrameworkElement rootContentContainer;
        private bool disposed;

        static VideoPreviewEditor()
        {
            // Makes the control look up its default style by its own type, which is where the
            // PART_ elements come from.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(VideoPreviewEditor), new FrameworkPropertyMetadata(typeof(VideoPreviewEditor)));
            // Static field initializers run before this body, so the keys already exist when their
            // public identifiers are read here.
            EffectiveScaleXProperty = EffectiveScaleXPropertyKey.DependencyProperty;
            EffectiveScaleYProperty = EffectiveScaleYPropertyKey.DependencyProperty;

            // Class-level bindings: the routed zoom commands, when they reach any instance of this
            // control, run OnZoomIn and OnZoomOut.
            CommandManager.RegisterClassCommandBinding(
                typeof(VideoPreviewEditor),
                new CommandBinding(CommonCommands.ZoomInCommand, OnZoomIn));
            CommandManager.RegisterClassCommandBinding(
                typeof(VideoPreviewEditor),
                new CommandBinding(CommonCommands.ZoomOutCommand, OnZoomOut));
        }

        #region ctor and dtor

        public VideoPreviewEditor()
        {
            adornerService = new AdornerService(this);
            // Catel's type factory takes this editor as the first constructor argument and
            // resolves the remaining ILanguageService argument itself.
            toolContext = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<ToolContext>(this);
            languageService = ServiceLocator.Default.ResolveType<ILanguageService>();
            Initialized += OnVideoPreviewEditorInitialized;
            MouseMove += OnVideoPreviewEditorMouseMove;

            // OnScaleChanged only fires when Scale changes, and the default of 1.0 never triggers
            // it. This line sets the starting display to 100.
            DisplayedScale = (int) (Scale*100);

            // Bindable commands for the template. The Initialized handler creates a second set of
            // commands that run the same methods.
            ZoomInCommand = new Command(OnZoomInExecute, OnZoomInCanExecute);
            ZoomOutCommand = new Command(OnZoomOutExecute, OnZoomOutCanExecute);
            OriginalSizeCommand = new Command(OnOriginalZoomExecute, () => true);
            FitToViewCommand = new Command(OnFitToPageZoomExecute, () => true);
        }

        ~VideoPreviewEditor()
        {
            // Runs Dispose from the finalizer thread, which only unhooks the template container's
            // event.
            Dispose();
        }

        public void Dispose()
        {
            // The disposed flag makes repeated calls do nothing after the first.
            if (!disposed)
            {
                if (rootContentContainer != null)
                {
                    rootContentContainer.RequestBringIntoView -= OnRequestBringIntoView;
                }

                disposed = true;
            }
        }

        #endregion

        public float Fps
        {
            get { return (float) GetValue(FpsProperty); }
            set { SetValue(FpsProperty, value); }
        }

        public double Scale
        {
            get { return (double) GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public double EffectiveScaleX
        {
            get { return (double) GetValue(EffectiveScaleXProperty); }
            // Writes through the private key; outside code can only read this value.
            private set { SetValue(EffectiveScaleXPropertyKey, value); }
        }

        public double EffectiveScaleY
        {
            get { return (double) GetValue(EffectiveScaleYProperty); }
            // Same as EffectiveScaleX; kept equal to Scale by OnScaleChanged.
            private set { SetValue(EffectiveScaleYPropertyKey, value); }
        }

        public BitmapSource Image
        {
            get
            { 
                return (BitmapSource) GetValue(ImageProperty); 
            }
            set
            {
                SetValue(ImageProperty, value);
            }
        }

        public ITool<IVideoPreviewEditorToolContext> SelectedTool
        {
            get { return (ITool<IVideoPreviewEditorToolContext>) GetValue(SelectedToolProperty); }
            set { SetValue(SelectedToolProperty, value); }
        }

        public bool IsToolInputSurfaceActive
        {
            get { return (bool) GetValue(IsToolInputSurfaceActiveProperty); }
            set { SetValue(IsToolInputSurfaceActiveProperty, value); }
        }

        public bool IsSelectionSurfaceActive
        {
            get { return (bool)GetValue(IsSelectionSurfaceActiveProperty); }
            set { SetValue(IsSelectionSurfaceActiveProperty, value); }
        }

        public bool IsGrayscale
        {
            get { return (bool)GetValue(IsGrayscaleProperty); }
            // Bindings write dependency properties through SetValue without calling this setter.
            // The PropertyChanged event below therefore only fires when code assigns the property
            // directly.
            set
            {
                SetValue(IsGrayscaleProperty, value);
                OnPropertyChanged("IsGrayscale");
            }
        }

        public Color StrokeColor
        {
            get { return (Color) GetValue(StrokeColorProperty); }
            set { SetValue(StrokeColorProperty, value); }
        }

        public ICatelCommand IncreaseZoom
        {
            get { return (ICatelCommand) GetValue(IncreaseZoomProperty); }
            set { SetValue(IncreaseZoomProperty, value); }
        }

        public ICatelCommand DecreaseZoom
        {
            get { return (ICatelCommand) GetValue(DecreaseZoomProperty); }
            set { SetValue(DecreaseZoomProperty, value); }
        }

        public ICatelCommand OriginalZoom
        {
            get { return (ICatelCommand) GetValue(OriginalZoomProperty); }
            set { SetValue(OriginalZoomProperty, value); }
        }

        public ICatelCommand FitOnPageZoom
        {
            get { return (ICatelCommand)GetValue(FitOnPageZoomProperty); }
            set { SetValue(FitOnPageZoomProperty, value); }
        }

        public Point MousePosition
        {
            get { return (Point)GetValue(MousePositionProperty); }
            set { SetValue(MousePositionProperty, value); }
        }

        public Size ImageResolution
        {
            get { return (Size)GetValue(ImageResolutionProperty); }
            set { SetValue(ImageResolutionProperty, value); }
        }

        public Color PixelRGB
        {
            get { return (Color)GetValue(PixelRGBProperty); }
            set { SetValue(PixelRGBProperty, value); }
        }

        public int Grayscale
        {
            get { return (int)GetValue(GrayscaleProperty); }
            set { SetValue(GrayscaleProperty, value); }
        }

        /// <summary>
        /// Returns 8, the same upper bound that CoerceScale applies to Scale.
        /// </summary>
        public double MaxZoom { get { return 8; } }

        public double MinZoom { get { return 0.125; } }

        /// <summary>
        /// A plain field rather than a dependency property, so it notifies through PropertyChanged.
        /// The constructor and OnScaleChanged write it.
        /// </summary>
        public int DisplayedScale
        {
            get { return displayedScale; }
            set
            {
                displayedScale = value;
                OnPropertyChanged("DisplayedScale");
            }
        }

        /// <summary>
        /// The same AdornerService instance that ToolContext hands to tools, so adorners added from
        /// either side share the one canvas.
        /// </summary>
        public IAdornerService AdornerServiceInstance
        {
            get { return adornerService; }
        }

        public bool IsRulerVisible
        {
            get { return (bool)GetValue(IsRulerVisibleProperty); }
            // As with IsGrayscale, the notification below only fires for direct assignments from
            // code, not for binding updates.
            set { SetValue(IsRulerVisibleProperty, value);
                OnPropertyChanged("IsRulerVisible");
            }
        }

        public ICatelCommand ZoomInCommand
        {
            get { return (ICatelCommand)GetValue(ZoomInCommandProperty); }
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

        public IRenderer Renderer
        {
            get { return (IRenderer)GetValue(RendererProperty); }
            set { SetValue(RendererProperty, value); }
        }

        public Thickness ImageBorderThickness
        {
            get { return (Thickness)GetValue(ImageBorderThicknessProperty); }
            set { SetValue(ImageBorderThicknessProperty, value); }
        }

        public Brush ImageBorderBrush
        {
            get { return (Brush)GetValue(ImageBorderBrushProperty); }
            set { SetValue(ImageBorderBrushProperty, value); }
        }

        /// <summary>
        /// Depth-first walk of the visual tree that appends elements of type T in child order. A
        /// match is added, but its own descendants are not searched. Only non-matching children are
        /// recursed into, so a T nested inside another T is not found.
        /// </summary>
        public static void FindChildren<T>(DependencyObject parent, List<T> list) where T : class
        {
            int childrenCount = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < childrenCount; i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                T res = child as T;
                if (res == null)
                {
                    FindChildren<T>(child, list);
                    continue;
                }
                list.Add(res);
            }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // GetTemplateChild returns null for a missing part. A part of the wrong type makes
            // these direct casts throw InvalidCastException.
            scrollViewer = (ScrollViewer) GetTemplateChild(PartScrollViewer);
            adornerLayer = (Canvas) GetTemplateChild(PartAdornerLayer);
            toolInputSurface = (FrameworkElement) GetTemplateChild(PartToolInputSurface);
            selectionSurface = (FrameworkElement) GetTemplateChild(PartSelectionSurface);

            // The template can be re-applied. Removing the handler from the old container first
            // keeps it from staying subscribed after it is replaced.
            if (rootContentContainer != null)
            {
                rootContentContainer.RequestBringIntoView -= OnRequestBringIntoView;
            }

            rootContentContainer = (FrameworkElement)GetTemplateChild(PartRootContentContainer);

            if (rootContentContainer != null)
            {
                rootContentContainer.RequestBringIntoView += OnRequestBringIntoView;
            }
        }

        private void OnRequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            // Marking the request handled stops it from bubbling further. An enclosing
            // ScrollViewer then does not scroll when something inside the content asks to be
            // brought into view.
            e.Handled = true;
        }

        protected virtual void OnSelectedToolChanged(DependencyPropertyChangedEventArgs e)
        {
            // Disposing the old attachment detaches the previous tool before any new one is
            // attached.
            if (toolAttachment != null)
            {
                toolAttachment.Dispose();
                toolAttachment = null;
            }

            // The as-cast makes a null value, or one of another type, simply leave no tool
            // attached.
            var newTool = e.NewValue as ITool<IVideoPreviewEditorToolContext>;
            if (newTool != null)
            {
                toolAttachment = newTool.Attach(toolContext);

                // When the tool reports completion, the handler below clears SelectedTool.
                newTool.Completed += newTool_Completed;
            }
        }

        /// <summary>
        /// Removes itself from the tool's Completed event, so the same tool can be selected again
        /// without collecting duplicate handlers.
        /// </summary>
        void newTool_Completed(object sender, EventArgs e)
        {
            ((ITool<IVideoPreviewEditorToolContext>) sender).Completed -= newTool_Completed;
            // Setting null re-enters OnSelectedToolChanged through the property callback, which
            // disposes the attachment.
            SelectedTool = null;
        }

        protected virtual void OnScaleChanged(DependencyPropertyChangedEventArgs e)
        {
            EffectiveScaleX = Scale;
            EffectiveScaleY = Scale;
		    // The cast truncates rather than rounds. After one zoom-in, Scale is 1.41421, which
		    // displays as 141.
		    DisplayedScale = (int)(Scale * 100);
	    }

        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            // Copies the event to a local, so a handler removed on another thread between the null
            // check and the call cannot cause a null call.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null) handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Clamps Scale to 0.1–8. For example, 0.05 becomes 0.1, 11.31 becomes 8.0, and 2.0 passes
        /// unchanged.
        /// </summary>
        private static object CoerceScale(DependencyObject d, object basevalue)
        {
            double value = (double) basevalue;

            if (value < 0.1)
            {
                return 0.1;
            }
            
            if (value > 8)
            {
                return 8.0;
            }

            return value;
        }

        /// <summary>
        /// The static callbacks only forward to protected virtual methods, so a subclass can
        /// override the instance reaction.
        /// </summary>
        private static void OnSelectedToolChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VideoPreviewEditor) d).OnSelectedToolChanged(e);
        }

        private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((VideoPreviewEditor) d).OnScaleChanged(e);
        }

        private static void OnImageChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // A null new value is ignored, so clearing Image leaves ImageResolution and
            // IsGrayscale at their last values.
            if (e.NewValue != null)
            {
                ((VideoPreviewEditor)d).OnImageChanged(e.NewValue as BitmapSource);
            }
        }

        private void OnImageChanged(BitmapSource image)
        {
            // Reads the current Image property; when called from the change callback this is the
            // same object as the parameter.
            if (Image == null) return;
            // Uses PixelWidth and PixelHeight, so a 1920×1080 frame gives 1920×1080 whatever its
            // DPI.
            ImageResolution = new Size(Image.PixelWidth, Image.PixelHeight);
            // Check pixel format and save to IsGrayscale
            if(image != null)
                IsGrayscale = image.Format == PixelFormats.Gray8 || image.Format == PixelFormats.Gray16;
        }

        private static bool ValidateImageBorderThickness(object value)
        {
            Thickness thickness = (Thickness)value;

            // All four sides must be zero or more. Thickness(2, 0, 2, -1) fails on Bottom.
            return new[] { thickness.Left, thickness.Top, thickness.Right, thickness.Bottom }.All(x => x >= 0);
        }

        #region Zoom

        private static void OnZoomIn(object sender, RoutedEventArgs e)
        {
            ((VideoPreviewEditor)sender).OnZoomInExecute();
        }

        private static void OnZoomOut(object sender, ExecutedRoutedEventArgs e)
        {
            ((VideoPreviewEditor)sender).OnZoomOutExecute();
        }

        /// <summary>
        /// Always true. Limits come from CoerceScale instead: at Scale 8, zoom-in computes 11.31,
        /// which is coerced back to 8, so nothing changes.
        /// </summary>
        private bool OnZoomOutCanExecute()
        {
            return true;
        }


        private bool OnZoomInCanExecute()
        {
            return true;
        }

        private void OnZoomInExecute()
        {
            // Multiplies by √2. Starting at 1.0, zooming in gives 1.414, then 2.0, then 2.83, and
            // so on up to the cap of 8.
            Scale *= ScaleFactor;
        }

        private void OnZoomOutExecute()
        {
            // Divides by √2. Starting at 1.0, zooming out gives 0.707, 0.5, 0.354 and so on, until
            // coercion holds it at 0.1.
            Scale /= ScaleFactor;
        }

        #endregion

        #region Image

        

        private void OnVideoPreviewEditorInitialized(object sender, EventArgs e)
        {
            // Fills the second set of zoom commands once the element is initialized. These
            // commands call the same methods as the ones built in the constructor.
            IncreaseZoom = new Command(OnZoomInExecute, OnZoomInCanExecute);
            DecreaseZoom = new Command(OnZoomOutExecute, OnZoomOutCanExecute);
            OriginalZoom = new Command(OnOriginalZoomExecute);
            FitOnPageZoom = new Command(OnFitToPageZoomExecute);
        }

        #endregion

        #region FitToView

        private void OnFitToPageZoomExecute()
        {
            // Without an image there is nothing to fit. Beyond that check, the method relies on
            // scrollViewer having been found by OnApplyTemplate.
            if (Image == null) { return; }
            // The image border takes space inside the viewer, so it is subtracted from each axis.
            // Max keeps the result from going negative when the viewer is smaller than the border.
            double width = Math.Max(0.0, scrollViewer.ActualWidth - ImageBorderThickness.Left - ImageBorderThickness.Right);
            double height = Math.Max(0.0, scrollViewer.ActualHeight - ImageBorderThickness.Top - ImageBorderThickness.Bottom);
            // A 780×580 area and a 1920×1080 image give a horizontal zoom of 0.406 and a vertical
            // zoom of 0.537.
            double HorizontalZoom = width / Image.PixelWidth;
            double VerticalZoom = height / Image.PixelHeight;

            // Taking the smaller ratio fits the whole image on both axes; in that example Scale
            // becomes 0.406. CoerceScale still applies, so very large images stop at 0.1.
            Scale = Math.Min(HorizontalZoom, VerticalZoom);
        }

        private void OnOriginalZoomExecute()
        {
            // Back to Scale 1.0, which OnScaleChanged shows as 100.
            Scale = 1.0;
        }

        #endregion

        // Mouse Position

        private void OnVideoPreviewEditorMouseMove(object sender, MouseEventArgs e)
        {
            // The position is taken relative to the adorner canvas, so it lines up with the scaled
            // image content rather than with the control's edges.
            Point MousePos = Mouse.GetPosition(adornerLayer);
            // Negative coordinates, left of or above the canvas, are clamped to 0. There is no
            // upper clamp, so points past the right or bottom edge can exceed ImageResolution.
            Point MousePosUnzoomed = new Point(new[] { MousePos.X, 0 }.Max(), new[] { MousePos.Y, 0 }.Max());
            // Divides by Scale, floored at 0.01, and rounds to whole image pixels. At Scale 2, a
            // canvas point of (250, 40) gives (125, 20). Math.Round rounds halves to even, so 50.5
            // becomes 50.
            MousePosition = new Point(Math.Round(MousePosUnzoomed.X / Math.Max(Scale, 0.01)), Math.Round(MousePosUnzoomed.Y / Math.Max(Scale, 0.01)));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #region Internal context classes

        /// <summary>
        /// Places tool adorners on the template's adorner canvas. It needs the template applied,
        /// because adornerLayer is null before that.
        /// </summary>
        private class AdornerService : IAdornerService
        {
            private readonly VideoPreviewEditor editor;

            public AdornerService(VideoPreviewEditor editor)
            {
                this.editor = editor;
            }

            public void AddAdorner(UIElement adorner, double left, double top)
            {
                Canvas.SetLeft(adorner, left);
                Canvas.SetTop(adorner, top);
                // The Contains check lets a tool call AddAdorner again just to move an adorner,
                // without adding it twice.
                if (!editor.adornerLayer.Children.Contains(adorner))
                {
                    editor.adornerLayer.Children.Add(adorner);
                }
            }

            public void RemoveAdorner(UIElement adorner)
            {
                editor.adornerLayer.Children.Remove(adorner);
            }
        }

        /// <summary>
        /// Wraps the two input surfaces' routed events as observables for tools. Mouse streams
        /// combine both surfaces, and key streams come from the tool input surface only.
        /// </summary>
        private class InputEvents : IInputEvents
        {
            private readonly IObservable<MouseButtonEventArgs> previewMouseDown;
            private readonly IObservable<MouseButtonEventArgs> mouseDown;
            private readonly IObservable<MouseEventArgs> mouseMove;
            private readonly IObservable<MouseButtonEventArgs> previewMouseUp;
            private readonly IObservable<MouseButtonEventArgs> previewMouseRightButtonUp;
            private readonly IObservable<MouseButtonEventArgs> mouseUp;
            private readonly IObservable<KeyEventArgs> keyDown;
            private readonly IObservable<KeyEventArgs> keyUp;

            public InputEvents(VideoPreviewEditor editor)
            {
                // Tool surface
                {
                    // The surface is captured when this object is built. Each GetInputEvents call
                    // therefore sees the parts present at that moment, and both must be non-null
                    // once subscribed.
                    FrameworkElement surface = editor.toolInputSurface;

                    // FromEventPattern adds the handler only when someone subscribes, and removes
                    // it when that subscription is disposed. Each subscriber gets its own handler.
                    previewMouseDown = Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                        handler => surface.PreviewMouseDown += handler,
                        handler => surface.PreviewMouseDown -= handler)
                        .Select(x => x.EventArgs);

                    mouseDown = Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                        handler => surface.MouseDown += handler,
                        handler => surface.MouseDown -= handler)
                        .Select(x => x.EventArgs);

                    mouseMove = Observable.FromEventPattern<MouseEventHandler, MouseEventArgs>(
                        handler => surface.MouseMove += handler,
                        handler => surface.MouseMove -= handler)
                        .Select(x => x.EventArgs);

                    previewMouseUp = Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                        handler => surface.PreviewMouseUp += handler,
                        handler => surface.PreviewMouseUp -= handler)
                        .Select(x => x.EventArgs);

                    previewMouseRightButtonUp = Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                        handler => surface.PreviewMouseRightButtonUp += handler,
                        handler => surface.PreviewMouseRightButtonUp -= handler)
                        .Select(x => x.EventArgs);

                    mouseUp = Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                        handler => surface.MouseUp += handler,
                        handler => surface.MouseUp -= handler)
                        .Select(x => x.EventArgs);

                    // Keyboard events are only taken from the tool input surface; the selection
                    // block below adds no key streams.
                    keyDown = Observable.FromEventPattern<KeyEventHandler, KeyEventArgs>(
                        handler => surface.KeyDown += handler,
                        handler => surface.KeyDown -= handler)
                        .Select(x => x.EventArgs);


                    keyUp = Observable.FromEventPattern<KeyEventHandler, KeyEventArgs>(
                        handler => surface.KeyUp += handler,
                        handler => surface.KeyUp -= handler)
                        .Select(x => x.EventArgs);
                }

                // Selection surface, merged with tool surface.
                {
                    FrameworkElement surface = editor.selectionSurface;

                    // Merge forwards events from both surfaces into one stream, so a tool receives
                    // mouse input from whichever surface is active.
                    previewMouseDown = previewMouseDown.Merge(
                        Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                            handler => surface.PreviewMouseDown += handler,
                            handler => surface.PreviewMouseDown -= handler)
                        .Select(x => x.EventArgs)
                    );

                    mouseDown = mouseDown.Merge(
                        Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                            handler => surface.MouseDown += handler,
                            handler => surface.MouseDown -= handler)
                        .Select(x => x.EventArgs)
                    );

                    mouseMove = mouseMove.Merge(
                        Observable.FromEventPattern<MouseEventHandler, MouseEventArgs>(
                            handler => surface.MouseMove += handler,
                            handler => surface.MouseMove -= handler)
                        .Select(x => x.EventArgs)
                    );

                    previewMouseUp = previewMouseUp.Merge(
                        Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                            handler => surface.PreviewMouseUp += handler,
                            handler => surface.PreviewMouseUp -= handler)
                        .Select(x => x.EventArgs)
                    );

                    previewMouseRightButtonUp = previewMouseRightButtonUp.Merge(
                        Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                            handler => surface.PreviewMouseRightButtonUp += handler,
                            handler => surface.PreviewMouseRightButtonUp -= handler)
                        .Select(x => x.EventArgs)
                    );

                    mouseUp = mouseUp.Merge(
                        Observable.FromEventPattern<MouseButtonEventHandler, MouseButtonEventArgs>(
                            handler => surface.MouseUp += handler,
                            handler => surface.MouseUp -= handler)
                        .Select(x => x.EventArgs)
                    );
                }
            }

            public IObservable<MouseButtonEventArgs> PreviewMouseDown
            {
                get { return previewMouseDown; }
            }

            public IObservable<MouseButtonEventArgs> MouseDown
            {
                get { return mouseDown; }
            }

            public IObservable<MouseEventArgs> MouseMove
            {
                get { return mouseMove; }
            }

            public IObservable<MouseButtonEventArgs> PreviewMouseUp
            {
                get { return previewMouseUp; }
            }

            public IObservable<MouseButtonEventArgs> PreviewMouseRightButtonUp
            {
                get { return previewMouseRightButtonUp; }
            }

            public IObservable<MouseButtonEventArgs> MouseUp
            {
                get { return mouseUp; }
            }

            public IObservable<KeyEventArgs> KeyDown
            {
                get { return keyDown; }
            }

            public IObservable<KeyEventArgs> KeyUp
            {
                get { return keyUp; }
            }
        }

        /// <summary>
        /// The editor's side of the tool contract. It exposes the image, scales, stroke colour,
        /// surfaces, renderer and adorner service. It also relays scale changes and keeps a cursor
        /// stack.
        /// </summary>
        private class ToolContext : IVideoPreviewEditorToolContext
        {
            private readonly VideoPreviewEditor editor;
            private readonly DependencyPropertyWatcher<double> scaleXWatcher;
            private readonly DependencyPropertyWatcher<double> scaleYWatcher;
            private readonly ILanguageService languageService;
            /// <summary>
            /// Cursors replaced by PushCursor, restored one per PopCursor in last-in, first-out
            /// order.
            /// </summary>
            private readonly Stack<Cursor> cursors = new Stack<Cursor>();

            public ToolContext(VideoPreviewEditor editor, ILanguageService languageService)
            {
                this.languageService = languageService;
                this.editor = editor;

                // Both watchers share one handler. A Scale change sets both axes, so subscribers
                // can receive ScaleChanged once per axis.
                scaleXWatcher = new DependencyPropertyWatcher<double>(editor, EffectiveScaleXProperty);
                scaleXWatcher.ValueChanged += OnScaleChanged;

                scaleYWatcher = new DependencyPropertyWatcher<double>(editor, EffectiveScaleYProperty);
                scaleYWatcher.ValueChanged += OnScaleChanged;
            }

            public BitmapSource Image
            {
                get { return editor.Image; }
            }

            public IAdornerService AdornerService
            {
                get { return editor.adornerService; }
            }

            public ILanguageService LanguageService
            {
                get { return languageService;}
            }

            public double ScaleX
            {
                get { return editor.EffectiveScaleX; }
            }

            public double ScaleY
            {
                get { return editor.EffectiveScaleY; }
            }

            public Color StrokeColor
            {
                get { return editor.StrokeColor; }
            }

            public bool IsToolInputSurfaceActive
            {
                get { return editor.IsToolInputSurfaceActive; }
                set { editor.IsToolInputSurfaceActive = value; }
            }

            public bool IsSelectionSurfaceActive
            {
                get { return editor.IsSelectionSurfaceActive; }
                set { editor.IsSelectionSurfaceActive = value; }
            }

            public event EventHandler ScaleChanged;

            public FrameworkElement ToolInputSurface
            {
                get { return editor.toolInputSurface; }
            }

            public FrameworkElement SelectionSurface
            {
                get { return editor.selectionSurface; }
            }

            public IRenderer Renderer
            {
                get { return editor.Renderer; }
            }

            public IInputEvents GetInputEvents()
            {
                // Returns a new InputEvents on each call, built from the surfaces the editor holds
                // at that moment.
                return new InputEvents(editor);
            }

            public void PushCursor(Cursor cursor)
            {
                // Saves the current cursor before replacing it. Each push must be matched by one
                // PopCursor to get back to the original.
                cursors.Push(editor.Cursor);
                editor.Cursor = cursor;
            }

            public Cursor PopCursor()
            {
                // Returns the cursor that was active and restores the one saved beneath it.
                // Calling it with nothing pushed throws, because Stack.Pop fails when the stack is
                // empty.
                Cursor current = editor.Cursor;
                editor.Cursor = cursors.Pop();
                return current;
            }

            public Point GetMousePointScaled(MouseEventArgs args)
            {
                // Converts a canvas point to image coordinates without the clamping or rounding
                // that MousePosition applies. At scale 0.5, a point of (40, 30) gives (80, 60).
                Point position = args.GetPosition(editor.adornerLayer);
                return new Point(position.X/ScaleX, position.Y/ScaleY);
            }

            private void OnScaleChanged(object sender, DependencyPropertyChangedEventArgs e)
            {
                // Re-raises the watcher's change as the context's own ScaleChanged, using the same
                // local-copy pattern as OnPropertyChanged.
                EventHandler handler = ScaleChanged;
                if (handler != null) handler(this, EventArgs.Empty);
            }

            
        }

        #endregion
    }
}
