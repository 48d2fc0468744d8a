/*
 * Displays camera frames in a zoomable WPF control whose template supplies a scroll viewer.
 * Loading creates a renderer, and setting, opening or closing the camera reattaches the control to
 * that camera's stream grabber, so grabbed frames go to the renderer and rendering follows
 * grabbing start and stop. Scale is clamped between a minimum that depends on image size and a
 * fixed maximum. It is then multiplied by the window's device-to-DIP factors to give the read-only
 * effective scales, which a window-message hook recomputes when the DPI changes. Routed commands
 * with class-wide key gestures drive zooming and snapshot saving, and renderer image changes are
 * raised as the bubbling ImageChanged event.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using Basler.Pylon.Controls.Common.ImageProcessing;
using Basler.Pylon.Controls.WPF.Common;
using Microsoft.Win32;

namespace Basler.Pylon.Controls.WPF
{
    /// <summary>
    /// The template is expected to contain a ScrollViewer named PART_ScrollViewer; without it the
    /// zoom-to-fit scale is NaN and the fit command stays disabled.
    /// </summary>
    [TemplatePart(Name = PartScrollViewer, Type = typeof(ScrollViewer))]
    [StyleTypedProperty(Property = "StaticOverlayStyle", StyleTargetType = typeof(ContentControl))]
    public class ImageViewer : Control
    {
        #region Static fields

        /// <summary>
        /// The smallest length the shorter image side may be zoomed down to; MinScale divides it by
        /// that side.
        /// </summary>
        private const double MinimumImageSideLength = 50.0;
        /// <summary>
        /// Zoom in multiplies Scale by the step and zoom out divides by it; from 1.0, two zoom-ins
        /// give 1.25 * 1.25 = 1.5625.
        /// </summary>
        private const double DefaultScaleStep = 1.25;
        private const double DefaultScale = 1.0;
        /// <summary>
        /// Win32 message sent to a window when its DPI changes; ProcessWindowsMessage reacts to it
        /// by recomputing the effective scales.
        /// </summary>
        private const int WM_DPICHANGED = 0x02E0;
        private const string PartScrollViewer = "PART_ScrollViewer";

        /// <summary>
        /// Keys for the read-only properties; only the private setters below can write through
        /// them.
        /// </summary>
        private static readonly DependencyPropertyKey RendererPropertyKey;
        private static readonly DependencyPropertyKey EffectiveScaleXPropertyKey;
        private static readonly DependencyPropertyKey EffectiveScaleYPropertyKey;

        public static readonly DependencyProperty StaticOverlayStyleProperty;
        public static readonly DependencyProperty StaticOverlayTemplateProperty;
        public static readonly DependencyProperty IsStaticOverlayVisibleProperty;
        public static readonly DependencyProperty CameraProperty;
        public static readonly DependencyProperty ClearOnCameraChangedProperty;
        public static readonly DependencyProperty ScaleStepProperty;
        public static readonly DependencyProperty ScaleProperty;
        public static readonly DependencyProperty RendererProperty;
        public static readonly DependencyProperty EffectiveScaleXProperty;
        public static readonly DependencyProperty EffectiveScaleYProperty;
        public static readonly DependencyProperty BitmapScalingModeProperty;

        public static readonly ICommand SaveSnapshotCommand;
        public static readonly ICommand ZoomInCommand;
        public static readonly ICommand ZoomOutCommand;
        public static readonly ICommand ZoomFitCommand;
        public static readonly ICommand ZoomActualCommand;

        public static readonly RoutedEvent ImageChangedEvent;

        #endregion

        #region Static constructor

        static ImageViewer()
        {
            StaticOverlayStyleProperty = DependencyProperty.Register("StaticOverlayStyle", typeof (Style), typeof (ImageViewer), new PropertyMetadata(null));
            StaticOverlayTemplateProperty = DependencyProperty.Register("StaticOverlayTemplate", typeof(DataTemplate), typeof(ImageViewer), new PropertyMetadata(null));
            IsStaticOverlayVisibleProperty = DependencyProperty.Register("IsStaticOverlayVisible", typeof(bool), typeof(ImageViewer), new PropertyMetadata(false));
            // Camera changes run OnCameraChanged, which moves the grabber subscriptions from the
            // old camera to the new one.
            CameraProperty = DependencyProperty.Register("Camera", typeof(ICamera), typeof(ImageViewer), new PropertyMetadata(null, OnCameraChanged));
            ClearOnCameraChangedProperty = DependencyProperty.Register("ClearOnCameraChanged", typeof(bool), typeof(ImageViewer), new PropertyMetadata(true));
            // ValidateScaleStep rejects any step that is not greater than zero, so such a value
            // makes the set throw instead of being stored.
            ScaleStepProperty = DependencyProperty.Register("ScaleStep", typeof(double), typeof(ImageViewer), new PropertyMetadata(DefaultScaleStep), ValidateScaleStep);
            // CoerceScale clamps every value to [MinScale, MaxScale] before OnScaleChanged sees
            // it.
            ScaleProperty = DependencyProperty.Register("Scale", typeof(double), typeof(ImageViewer), new PropertyMetadata(DefaultScale, OnScaleChanged, CoerceScale));
            // Bubbles, so an ancestor element can handle image changes from any viewer inside it.
            ImageChangedEvent = EventManager.RegisterRoutedEvent("ImageChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(ImageViewer));

            // Setting Renderer runs OnRendererChanged, which refreshes the thread-shared copy in
            // currentRenderer and raises ImageChanged.
            RendererPropertyKey = DependencyProperty.RegisterReadOnly("Renderer", typeof (IRenderer), typeof (ImageViewer),
                                                                      new PropertyMetadata(null, OnRendererChanged));
            EffectiveScaleXPropertyKey = DependencyProperty.RegisterReadOnly("EffectiveScaleX", typeof(double), typeof(ImageViewer),
                                                                          new PropertyMetadata(DefaultScale));
            EffectiveScaleYPropertyKey = DependencyProperty.RegisterReadOnly("EffectiveScaleY", typeof(double), typeof(ImageViewer),
                                                                          new PropertyMetadata(DefaultScale));

            DefaultStyleKeyProperty.OverrideMetadata(typeof(ImageViewer), new FrameworkPropertyMetadata(typeof(ImageViewer)));
            BaseColorProperties.AddOwner(typeof (ImageViewer));

            // Nearest-neighbour scaling shows magnified image pixels as sharp blocks instead of
            // blending them; it can be changed per instance.
            BitmapScalingModeProperty = RenderOptions.BitmapScalingModeProperty.AddOwner(typeof (ImageViewer), new UIPropertyMetadata(BitmapScalingMode.NearestNeighbor));

            RendererProperty = RendererPropertyKey.DependencyProperty;
            EffectiveScaleXProperty = EffectiveScaleXPropertyKey.DependencyProperty;
            EffectiveScaleYProperty = EffectiveScaleYPropertyKey.DependencyProperty;

            // Class-level bindings give every ImageViewer these commands without per-instance
            // bindings; the static handlers forward to the protected virtual instance methods.
            SaveSnapshotCommand = new RoutedUICommand();
            CommandManager.RegisterClassCommandBinding(typeof (ImageViewer), new CommandBinding(SaveSnapshotCommand,
                                                                                                OnSaveSnapshotCommandExecuted,
                                                                                                OnSaveSnapshotCommandCanExecute));

            ZoomInCommand = new RoutedUICommand();
            CommandManager.RegisterClassCommandBinding(typeof (ImageViewer), new CommandBinding(ZoomInCommand,
                                                                                                OnZoomInCommandExecuted,
                                                                                                OnZoomInCommandCanExecute));
            ZoomOutCommand = new RoutedUICommand();
            CommandManager.RegisterClassCommandBinding(typeof (ImageViewer), new CommandBinding(ZoomOutCommand,
                                                                                                OnZoomOutCommandExecuted,
                                                                                                OnZoomOutCommandCanExecute));
            ZoomFitCommand = new RoutedUICommand();
            CommandManager.RegisterClassCommandBinding(typeof (ImageViewer), new CommandBinding(ZoomFitCommand,
                                                                                                OnZoomFitCommandExecuted,
                                                                                                OnZoomFitCommandCanExecute));
            ZoomActualCommand = new RoutedUICommand();
            CommandManager.RegisterClassCommandBinding(typeof (ImageViewer), new CommandBinding(ZoomActualCommand,
                                                                                                OnZoomActualCommandExecuted,
                                                                                                OnZoomActualCommandCanExecute));

            // Key gestures: Ctrl+S saves; Ctrl+Add or Ctrl+Shift+OemPlus zooms in; Ctrl+Subtract
            // or Ctrl+OemMinus zooms out; Ctrl+Multiply fits; Ctrl+1 or Ctrl+NumPad1 resets to
            // actual size.
            CommandManager.RegisterClassInputBinding(typeof (ImageViewer),
                                                     new InputBinding(SaveSnapshotCommand, new KeyGesture(Key.S, ModifierKeys.Control)));
            CommandManager.RegisterClassInputBinding(typeof (ImageViewer),
                                                     new InputBinding(ZoomInCommand, new KeyGesture(Key.Add, ModifierKeys.Control)));
            CommandManager.RegisterClassInputBinding(typeof (ImageViewer),
                                                     new InputBinding(ZoomInCommand, new KeyGesture(Key.OemPlus, ModifierKeys.Control | ModifierKeys.Shift)));
            CommandManager.RegisterClassInputBinding(typeof (ImageViewer), new InputBinding(ZoomOutCommand, new KeyGesture(Key.Subtract, ModifierKeys.Control)));
            CommandManager.RegisterClassInputBinding(typeof (ImageViewer),
                                                     new InputBinding(ZoomOutCommand, new KeyGesture(Key.OemMinus, ModifierKeys.Control)));
            CommandManager.RegisterClassInputBinding(typeof (ImageViewer),
                                                     new InputBinding(ZoomFitCommand, new KeyGesture(Key.Multiply, ModifierKeys.Control)));
            CommandManager.RegisterClassInputBinding(typeof (ImageViewer),
                                                     new InputBinding(ZoomActualCommand, new KeyGesture(Key.D1, ModifierKeys.Control)));
            CommandManager.RegisterClassInputBinding(typeof (ImageViewer), new InputBinding(ZoomActualCommand, new KeyGesture(Key.NumPad1, ModifierKeys.Control)));
        }
        #endregion

        #region Constructor

        public ImageViewer()
        {
            // In the designer no handlers or watcher are attached, so no renderer is ever created
            // and the viewer stays empty.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            Loaded += OnLoaded;
            Unloaded += OnUnloaded;
            // Whether fit is allowed depends on the viewport size, so a resize asks WPF to
            // re-query command states.
            SizeChanged += (s, e) => CommandManager.InvalidateRequerySuggested();

            // Forwards visibility changes to the renderer through OnIsVisibleChanged.
            isVisibleWatcher = new DependencyPropertyWatcher<bool>(this, UIElement.IsVisibleProperty);
            isVisibleWatcher.ValueChanged += OnIsVisibleChanged;
        }
        #endregion

        #region Properties

        [Category("Basler")]
        public Style StaticOverlayStyle
        {
            get { return (Style)GetValue(StaticOverlayStyleProperty); }
            set { SetValue(StaticOverlayStyleProperty, value); }
        }

        [Category("Basler")]
        public DataTemplate StaticOverlayTemplate
        {
            get { return (DataTemplate)GetValue(StaticOverlayTemplateProperty); }
            set { SetValue(StaticOverlayTemplateProperty, value); }
        }

        [Category("Basler")]
        public bool IsStaticOverlayVisible
        {
            get { return (bool)GetValue(IsStaticOverlayVisibleProperty); }
            set { SetValue(IsStaticOverlayVisibleProperty, value); }
        }

        [Category("Basler")]
        public ICamera Camera
        {
            get { return (ICamera)GetValue(CameraProperty); }
            set { SetValue(CameraProperty, value); }
        }

        [Category("Basler")]
        public double ScaleStep
        {
            get { return (double)GetValue(ScaleStepProperty); }
            set { SetValue(ScaleStepProperty, value); }
        }

        [Category("Basler")]
        public bool ClearOnCameraChanged
        {
            get { return (bool)GetValue(ClearOnCameraChangedProperty); }
            set { SetValue(ClearOnCameraChangedProperty, value); }
        }

        [Category("Basler")]
        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        [Category("Basler")]
        public IRenderer Renderer
        {
            get { return (IRenderer)GetValue(RendererProperty); }
            private set { SetValue(RendererPropertyKey, value); }
        }

        [Category("Basler")]
        public BitmapScalingMode BitmapScalingMode
        {
            get { return (BitmapScalingMode)GetValue(BitmapScalingModeProperty); }
            set { SetValue(BitmapScalingModeProperty, value); }
        }

        /// <summary>
        /// Keeps the shorter image side at least 50 long: for a 1920x1080 image it returns 50 /
        /// 1080 ≈ 0.046; without a renderer or native image it returns 0.25.
        /// </summary>
        [Category("Basler")]
        public double MinScale
        {
            get
            {
                if (Renderer != null && Renderer.NativeImage != null)
                {
                    if (Renderer.NativeImage.Height > Renderer.NativeImage.Width)
                    {
                        return MinimumImageSideLength / Renderer.NativeImage.Width;
                    }
                    return MinimumImageSideLength / Renderer.NativeImage.Height;
                }
                return 0.25;
            }
        }

        [Category("Basler")]
        public double MaxScale
        {
            // Fixed upper bound used by coercion, CanZoomIn and the fit check.
            get { return 5.0; }
        }

        [Category("Basler")]
        public double EffectiveScaleX
        {
            get { return (double)GetValue(EffectiveScaleXProperty); }
            private set { SetValue(EffectiveScaleXPropertyKey, value); }
        }

        [Category("Basler")]
        public double EffectiveScaleY
        {
            get { return (double)GetValue(EffectiveScaleYProperty); }
            private set { SetValue(EffectiveScaleYPropertyKey, value); }
        }

        /// <summary>
        /// True before loading and after unloading, when there is no renderer, and while the
        /// renderer has no image.
        /// </summary>
        [Category("Basler")]
        public bool IsViewerEmpty
        {
            get
            {
                if (Renderer == null)
                {
                    return true;
                }

                return (Renderer.Image == null);
            }
        }

        [Category("Basler")]
        public bool CanZoomIn
        {
            // The product is checked before zooming; with step 1.25, scale 4.0 gives 5.0 and is
            // allowed, but 5.0 gives 6.25 and is refused.
            get { return (!IsViewerEmpty) && Scale * ScaleStep <= MaxScale; }
        }

        [Category("Basler")]
        public bool CanZoomOut
        {
            // The quotient is checked against MinScale; with step 1.25 and MinScale 0.25, scale
            // 0.3 gives 0.24 and is refused.
            get { return (!IsViewerEmpty) && Scale / ScaleStep >= MinScale; }
         }

        private HwndSource HwndSource
        {
            get { return hwndSource; }
            // Moves the message hook from the old window source to the new one, then recomputes
            // the effective scales because the DPI factors come from the source.
            set
            {
                if (hwndSource != null)
                {
                    hwndSource.RemoveHook(ProcessWindowsMessage);
                }

                hwndSource = value;

                if (hwndSource != null)
                {
                    hwndSource.AddHook(ProcessWindowsMessage);
                }

                UpdateEffectiveScale();
            }
        }
        #endregion

        #region Public methods

        public override void OnApplyTemplate()
        {
            // A direct cast, so a template part of another type throws, while a missing part
            // leaves the field null.
            scrollViewer = (ScrollViewer)GetTemplateChild(PartScrollViewer);
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Does nothing when no renderer exists, that is, outside the loaded state.
        /// </summary>
        public void Clear()
        {
            if (Renderer != null)
            {
                Renderer.Clear();
            }
        }

        public void ZoomToFit()
        {
            // NaN means no image, no scroll viewer or a zero size; Scale is then left unchanged,
            // and any value that is set is still clamped by CoerceScale.
            double scale = GetZoomToFitScale();
            if (!double.IsNaN(scale))
            {
                Scale = scale;
            }
        }

        public IImage CaptureImage()
        {
            // Throws when called off the dispatcher thread, because it reads the Renderer
            // dependency property.
            VerifyAccess();

            if (Renderer == null)
            {
                return null;
            }

            var image = Renderer.NativeImage;
            if (image == null)
            {
                return null;
            }

            // Returns whatever PylonImage.Copy produces from the renderer's native image; the
            // method returns null when either the renderer or its native image is missing.
            return PylonImage.Copy(image);
        }
        #endregion

        #region IRenderer command delegates

        protected virtual void OnSaveSnapshotCommandCanExecute(CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            canExecuteRoutedEventArgs.CanExecute = !IsViewerEmpty;
        }

        protected virtual void OnSaveSnapshotCommandExecuted(ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            SaveSnapshot();
        }

        protected virtual void OnZoomInCommandExecuted(ExecutedRoutedEventArgs e)
        {
            // Rechecked here because Execute can be invoked without a preceding CanExecute query.
            if (CanZoomIn)
            {
                Scale *= ScaleStep;
            }
        }

        protected virtual void OnZoomInCommandCanExecute(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanZoomIn;
        }

        protected virtual void OnZoomOutCommandExecuted(ExecutedRoutedEventArgs e)
        {
            if (CanZoomOut)
            {
                Scale /= ScaleStep;
            }
        }

        protected virtual void OnZoomOutCommandCanExecute(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanZoomOut;
        }

        protected virtual void OnZoomFitCommandExecuted(ExecutedRoutedEventArgs e)
        {
            if (!IsViewerEmpty)
            {
                ZoomToFit();
            }
        }

        protected virtual void OnZoomFitCommandCanExecute(CanExecuteRoutedEventArgs e)
        {
            if (IsViewerEmpty)
            {
                e.CanExecute = false;
                return;
            }

            // A NaN scale fails both comparisons, so fit is disabled until a size and an image
            // exist.
            double scale = GetZoomToFitScale();
            e.CanExecute = scale >= MinScale && scale <= MaxScale;
        }

        protected virtual void OnZoomActualCommandExecuted(ExecutedRoutedEventArgs e)
        {
            if (!IsViewerEmpty)
            {
                // Still coerced, so an image whose shorter side is under 50 gets MinScale instead
                // of 1.0.
                Scale = 1.0;
            }
        }

        protected virtual void OnZoomActualCommandCanExecute(CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = !IsViewerEmpty;
        }
        #endregion

        #region Other overriding methods

        /// <summary>
        /// WPF has already stored the new Camera when this runs, so ReinitStreamGrabber attaches to
        /// the new camera's grabber; the old camera's open/close events are detached first so they
        /// no longer trigger reattachment.
        /// </summary>
        protected virtual void OnCameraChanged(DependencyPropertyChangedEventArgs e)
        {
            var oldCamera = e.OldValue as ICamera;
            if (oldCamera != null)
            {
                oldCamera.CameraOpened -= OnCameraOpened;
                oldCamera.CameraClosed -= OnCameraClosed;
            }

            ReinitStreamGrabber();

            // Clearing happens after the old grabber is detached, so no frame from the old camera
            // can arrive after the clear.
            if (ClearOnCameraChanged)
            {
                Clear();
            }

            var newCamera = e.NewValue as ICamera;
            if (newCamera != null)
            {
                newCamera.CameraOpened += OnCameraOpened;
                newCamera.CameraClosed += OnCameraClosed;
            }
        }

        /// <summary>
        /// Effective scales follow Scale, and zoom command states depend on it, so both are
        /// refreshed.
        /// </summary>
        protected virtual void OnScaleChanged(DependencyPropertyChangedEventArgs e)
        {
            UpdateEffectiveScale();
            CommandManager.InvalidateRequerySuggested();
        }
        #endregion

        #region Static methods

        private static void OnSaveSnapshotCommandCanExecute(object sender, CanExecuteRoutedEventArgs canExecuteRoutedEventArgs)
        {
            // Uses "as", so a sender that is not a viewer just reports the command as unavailable;
            // the zoom handlers below cast directly instead.
            var viewer = sender as ImageViewer;

            if (viewer == null)
            {
                canExecuteRoutedEventArgs.CanExecute = false;
                return;
            }

            viewer.OnSaveSnapshotCommandCanExecute(canExecuteRoutedEventArgs);
        }

        private static void OnSaveSnapshotCommandExecuted(object sender, ExecutedRoutedEventArgs executedRoutedEventArgs)
        {
            var viewer = sender as ImageViewer;
            if (viewer == null)
            {
                return;
            }

            viewer.OnSaveSnapshotCommandExecuted(executedRoutedEventArgs);
        }

        private static void OnRendererChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ImageViewer)d).OnRendererChanged(e);
        }

        private static void OnZoomInCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var viewer = (ImageViewer) sender;
            viewer.OnZoomInCommandExecuted(e);
        }

        private static void OnZoomInCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var viewer = (ImageViewer) sender;
            viewer.OnZoomInCommandCanExecute(e);
        }

        private static void OnZoomOutCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var viewer = (ImageViewer)sender;
            viewer.OnZoomOutCommandExecuted(e);
        }

        private static void OnZoomOutCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var viewer = (ImageViewer)sender;
            viewer.OnZoomOutCommandCanExecute(e);
        }

        private static void OnZoomFitCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var viewer = (ImageViewer)sender;
            viewer.OnZoomFitCommandExecuted(e);
        }

        private static void OnZoomFitCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var viewer = (ImageViewer)sender;
            viewer.OnZoomFitCommandCanExecute(e);
        }

        private static void OnZoomActualCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            var viewer = (ImageViewer)sender;
            viewer.OnZoomActualCommandExecuted(e);
        }

        private static void OnZoomActualCommandCanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            var viewer = (ImageViewer)sender;
            viewer.OnZoomActualCommandCanExecute(e);
        }

        private static bool ValidateScaleStep(object value)
        {
            // NaN also fails this comparison and is rejected.
            return (double) value > 0.0;
        }

        private static object CoerceScale(DependencyObject d, object basevalue)
        {
            // MinScale depends on the current image, so the lower bound can differ between calls
            // for the same requested value.
            var viewer = (ImageViewer)d;
            double scale = (double)basevalue;

            if (scale < viewer.MinScale)
            {
                return viewer.MinScale;
            }

            if (scale > viewer.MaxScale)
            {
                return viewer.MaxScale;
            }

            return scale;
        }

        private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ImageViewer)d).OnScaleChanged(e);
        }

        private static void OnCameraChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ImageViewer)d).OnCameraChanged(e);
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Returns the Scale that makes the whole image fit the visible area, or NaN when it cannot
        /// be computed.
        /// </summary>
        private double GetZoomToFitScale()
        {
            if (Renderer == null || Renderer.Image == null || scrollViewer == null)
            {
                return double.NaN;
            }

            // Image sizes are converted from device pixels to DIPs so the ratio matches the scroll
            // viewer's DIP sizes.
            var factors = GetEffectiveScaleFactors();

            double imageWidth = Renderer.Image.Width * factors.FactorX;
            double imageHeight = Renderer.Image.Height * factors.FactorY;
            // A scrollbar set to Visible takes space, so only the viewport is usable; otherwise
            // the full actual size is used.
            double scrollWidth = scrollViewer.VerticalScrollBarVisibility == ScrollBarVisibility.Visible
                                     ? scrollViewer.ViewportWidth
                                     : scrollViewer.ActualWidth;
            double scrollHeight = scrollViewer.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible
                                      ? scrollViewer.ViewportHeight
                                      : scrollViewer.ActualHeight;

            // Guards the divisions below against zero.
            if (imageHeight == 0 || imageWidth == 0 || scrollHeight == 0 || scrollWidth == 0)
            {
                return double.NaN;
            }

            double aspectImage = imageWidth/imageHeight;
            double aspectScroll = scrollWidth/scrollHeight;

            // The tighter side wins: image 1000x500 (aspect 2) in an 800x600 area (aspect 1.33) is
            // limited by width, giving 800 / 1000 = 0.8.
            return !(aspectScroll < aspectImage) ? scrollHeight / imageHeight : scrollWidth / imageWidth;
        }

        private void OnIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Renderer != null)
            {
                Renderer.IsVisible = IsVisible;
            }
        }

        /// <summary>
        /// Leaves handled false and returns zero, so the message still reaches WPF's own
        /// processing.
        /// </summary>
        private IntPtr ProcessWindowsMessage(IntPtr hwnd, int msg, IntPtr wparam, IntPtr lparam, ref bool handled)
        {
            if (msg == WM_DPICHANGED)
            {
                UpdateEffectiveScale();
            }

            return IntPtr.Zero;
        }

        /// <summary>
        /// CompareExchange with null for both values never changes the field and returns its
        /// current value, giving an atomic read that grabber handlers can use on any thread.
        /// </summary>
        private IRenderer GetCurrentRenderer()
        {
            return System.Threading.Interlocked.CompareExchange(ref currentRenderer, null, null);
        }

        /// <summary>
        /// Mirrors the new renderer into the field read by the grabber handlers, which cannot touch
        /// the dependency property off the dispatcher thread.
        /// </summary>
        private void OnRendererChanged(DependencyPropertyChangedEventArgs e)
        {
            System.Threading.Interlocked.Exchange(ref currentRenderer, e.NewValue as IRenderer);
            RaiseImageChanged();
        }

        private void OnCameraOpened(object sender, EventArgs e)
        {
            ReinitStreamGrabber();
        }

        private void OnCameraClosed(object sender, EventArgs e)
        {
            ReinitStreamGrabber();
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // A new renderer is created on every load and disposed on unload, so a viewer that is
            // reloaded works with a fresh renderer.
            Renderer = new InteropBitmapRenderer
                           {
                               IsVisible = IsVisible
                           };
            Renderer.PropertyChanged += OnRendererPropertyChanged;

            // Related MSDN post: http://connect.microsoft.com/VisualStudio/feedback/details/362137/visualstudiohost-causes-exceptions-all-over-the-place-vs-crashes
            HwndSource = PresentationSource.FromVisual(this) as HwndSource; // Deliberately use "as" instead of "cast" to avoid exception

            // Tracks later moves to another window so the hook and DPI factors follow the control.
            PresentationSource.AddSourceChangedHandler(this, OnPresentationSourceChanged);

        }

        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            // The source handler is removed and the hook released before the renderer is disposed.
            PresentationSource.RemoveSourceChangedHandler(this, OnPresentationSourceChanged);

            HwndSource = null;

            Renderer.PropertyChanged -= OnRendererPropertyChanged;
            Renderer.Dispose();
            Renderer = null;
        }

        private void OnRendererPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // An empty or null property name means all properties changed, so it is treated like
            // an image change.
            if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == "Image")
            {
                CommandManager.InvalidateRequerySuggested();
                RaiseImageChanged();
            }
        }

        private void RaiseImageChanged()
        {
            // Routed events must be raised on the dispatcher thread; from any other thread the
            // call is queued there and repeats this check.
            if (CheckAccess())
            {
                RaiseEvent(new RoutedEventArgs(ImageChangedEvent));
            }
            else
            {
                Dispatcher.BeginInvoke(new Action(RaiseImageChanged));
            }
        }

        private void OnPresentationSourceChanged(object sender, SourceChangedEventArgs e)
        {
            HwndSource = e.NewSource as HwndSource;
        }

        /// <summary>
        /// Rebinds to the current camera's grabber: detaches from any previous grabber, stops
        /// rendering, and attaches only when the camera is open.
        /// </summary>
        private void ReinitStreamGrabber()
        {
            if (streamGrabber != null)
            {
                streamGrabber.ImageGrabbed -= OnImageGrabbed;
                streamGrabber.GrabStarting -= OnStartedGrabbing;
                streamGrabber.GrabStopped -= OnStoppedGrabbing;
                streamGrabber = null;
            }

            IRenderer renderer = GetCurrentRenderer();
            if (renderer != null)
            {
                renderer.StopRendering();
            }

            if (Camera != null && Camera.IsOpen)
            {
                streamGrabber = Camera.StreamGrabber;

                // Returns with streamGrabber still null, so nothing stays subscribed.
                if (streamGrabber == null)
                {
                    return;
                }

                // GrabStarting has already passed for a grabber that is running, so rendering is
                // started here instead.
                if (streamGrabber.IsGrabbing && renderer != null)
                {
                    renderer.StartRendering();
                }

                streamGrabber.ImageGrabbed += OnImageGrabbed;
                streamGrabber.GrabStarting += OnStartedGrabbing;
                streamGrabber.GrabStopped += OnStoppedGrabbing;
            }
        }

        /// <summary>
        /// Grabber events can come from threads other than the UI thread, so this handler and the
        /// two below read the renderer only through GetCurrentRenderer.
        /// </summary>
        private void OnStoppedGrabbing(object sender, EventArgs e)
        {
            IRenderer renderer = GetCurrentRenderer();
            if (renderer != null)
            {
                renderer.StopRendering();
            }
        }

        private void OnStartedGrabbing(object sender, EventArgs e)
        {
            IRenderer renderer = GetCurrentRenderer();
            if (renderer != null)
            {
                renderer.StartRendering();
            }

            // Zoom and save availability can change once frames start, so command states are
            // re-queried.
            CommandManager.InvalidateRequerySuggested();
        }

        private void OnImageGrabbed(object sender, ImageGrabbedEventArgs e)
        {
            IRenderer renderer = GetCurrentRenderer();
            if (renderer != null)
            {
                renderer.Render(e.GrabResult);
            }
        }

        private void UpdateEffectiveScale()
        {
            // At 150% DPI the factors are 1/1.5, so Scale 1.0 gives effective scales of about
            // 0.667, which shows one image pixel per device pixel.
            DpiFactors factors = GetEffectiveScaleFactors();
            EffectiveScaleX = Scale*factors.FactorX;
            EffectiveScaleY = Scale*factors.FactorY;
        }

        /// <summary>
        /// The M11 and M22 entries of TransformFromDevice are the device-to-DIP factors; without a
        /// source or composition target the identity factors keep sizes unchanged.
        /// </summary>
        private DpiFactors GetEffectiveScaleFactors()
        {
            if (HwndSource == null || HwndSource.CompositionTarget == null)
            {
                return DpiFactors.Identity;
            }

            var inverseTransform = HwndSource.CompositionTarget.TransformFromDevice;
            return new DpiFactors(inverseTransform.M11, inverseTransform.M22);
        }

        private void SaveSnapshot()
        {
            if (IsViewerEmpty)
            {
                return;
            }

            // The image is captured before the dialog opens, so the saved file holds the frame
            // shown when the command ran.
            var image = CaptureImage();
            if (image == null)
            {
                return;
            }

            var dlg = new SaveFileDialog();
            DateTime now = DateTime.Now;
            // The suggested name is the camera serial number in parentheses, then the current date
            // and time as yyyy-MM-dd_HH-mm-ss.
            dlg.FileName = string.Format("({0}) {1}_{2}", Camera.CameraInfo[CameraInfoKey.SerialNumber],
                                         now.ToString("yyyy-MM-dd"), now.ToString("HH-mm-ss"));
            dlg.Filter =
                "BMP file (*.bmp)|*.bmp|JPEG file (*.jpeg)|*.jpeg|PNG file (*.png)|*.png|TIFF file (*.tiff)|*.tiff";
            dlg.FilterIndex = 0;

            bool? result = dlg.ShowDialog();
            if (result ?? false)
            {
                ImageFileFormat fileFormat;

                // The dialog's filter index is 1-based, so 1 to 4 match the four filter entries in
                // order; any other value saves as BMP.
                switch (dlg.FilterIndex)
                {
                    case 1: // BMP
                        fileFormat = ImageFileFormat.Bmp;
                        break;
                    case 2: // JPEG
                        fileFormat = ImageFileFormat.Jpeg;
                        break;
                    case 3: // PNG
                        fileFormat = ImageFileFormat.Png;
                        break;
                    case 4: // TIFF
                        fileFormat = ImageFileFormat.Tiff;
                        break;
                    default:
                        fileFormat = ImageFileFormat.Bmp;
                        break;
                }

                // The format comes from the chosen filter, not from the extension typed in the
                // file name.
                ImagePersistence.Save(fileFormat, dlg.FileName, image);
            }
        }
        #endregion

        #region Public events

        /// <summary>
        /// Wraps the routed event so ordinary += and -= subscriptions go through AddHandler and
        /// RemoveHandler.
        /// </summary>
        public event RoutedEventHandler ImageChanged
        {
            add { AddHandler(ImageChangedEvent, value); }
            remove { RemoveHandler(ImageChangedEvent, value); }
        }
        #endregion

        #region Nested types

        /// <summary>
        /// Horizontal and vertical device-to-DIP factors used for the effective scale and for the
        /// fit calculation.
        /// </summary>
        private struct DpiFactors
        {
            public readonly double FactorX, FactorY;

            public DpiFactors(double factorX, double factorY)
                : this()
            {
                FactorX = factorX;
                FactorY = factorY;
            }

            public static readonly DpiFactors Identity = new DpiFactors(1.0, 1.0);
        }
        #endregion

        #region Private fields

        private readonly DependencyPropertyWatcher<bool> isVisibleWatcher;
        /// <summary>
        /// Set from the template; null until the template is applied or when the part is missing.
        /// </summary>
        private ScrollViewer scrollViewer;
        /// <summary>
        /// The grabber whose events are currently subscribed, so ReinitStreamGrabber can detach
        /// from it later.
        /// </summary>
        private IStreamGrabber streamGrabber;
        /// <summary>
        /// Thread-shared copy of Renderer, written in OnRendererChanged and read atomically by
        /// GetCurrentRenderer.
        /// </summary>
        private IRenderer currentRenderer;
        /// <summary>
        /// Backing field for HwndSource; always assign through the property so the message hook
        /// moves with it.
        /// </summary>
        private HwndSource hwndSource;
        #endregion
    }
}
