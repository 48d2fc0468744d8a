/*
 * A WPF MediaElement subclass that adds playback, frame stepping, zoom and snapshot logic, exposed
 * as bindable dependency properties and commands. The play, pause, stop and step commands call the
 * base Play, Pause and Stop methods. They also keep IsPlayingVideo, TimelinePosition (in
 * milliseconds) and Position in step, and a change to IsPlayingVideo starts or stops the public
 * timerVideoTime. VideoLoading records the natural video size and duration, and until it has done
 * so, scale changes and fit-to-view leave Width alone. Scale is clamped to 0.1–8.0 and sets Width
 * to the natural width times the scale, and GetFrameCommand renders the control into a Bgr32
 * bitmap that is stored in Frame.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;

using Catel.MVVM;

using ElveDex.Common.Commands;

namespace ElveDex.VideoPlayer.UI.Controls
{
    public class CustomMediaElement : MediaElement, System.ComponentModel.INotifyPropertyChanged
    {
        #region Constants

        /// <summary>
        /// Each zoom step multiplies or divides Scale by the square root of two, so two steps
        /// double or halve it: 1.0 → 1.414 → 2.0.
        /// </summary>
        public static readonly double ScaleFactor = Math.Sqrt(2);

        #endregion

        #region Fields

        Command playCommand;
        Command pauseCommand;
        Command stopCommand;
        Command stepBackCommand;
        Command stepForwardCommand;
        Command originalSizeCommand;
        Command fitToViewCommand;
        Command getFrameCommand;
        /// <summary>
        /// Started and stopped whenever IsPlayingVideo changes; the field is public and can be
        /// reassigned, which is why the change handler checks it for null.
        /// </summary>
        public DispatcherTimer timerVideoTime = new DispatcherTimer();

        /// <summary>
        /// Natural video size captured by VideoLoading; while both values stay zero, OnScaleChanged
        /// and FitToViewExecute do nothing.
        /// </summary>
        double sourceWidth = 0;
        double sourceHeight = 0;

        #endregion

        #region Dependency properties


        /// <summary>
        /// Tracks whether the playback commands consider the video playing; its change callback
        /// starts or stops timerVideoTime.
        /// </summary>
        public static readonly DependencyProperty IsPlayingVideoProperty = DependencyProperty.
          Register("IsPlayingVideo", typeof(bool), typeof(CustomMediaElement), new PropertyMetadata(false, OnIsPlayingVideoChanged));

        /// <summary>
        /// Bound position; setting it seeks the media only while not playing, as handled in
        /// OnCurrentPositionChanged.
        /// </summary>
        public static readonly DependencyProperty CurrentPositionProperty = DependencyProperty.
          Register("CurrentPosition", typeof(TimeSpan), typeof(CustomMediaElement), new PropertyMetadata(TimeSpan.Zero, OnCurrentPositionChanged));

        public static readonly DependencyProperty VideoDurationProperty = DependencyProperty.
          Register("VideoDuration", typeof(TimeSpan), typeof(CustomMediaElement));

        /// <summary>
        /// Playback position in milliseconds, refreshed after each play-state change, stop and
        /// step.
        /// </summary>
        public static readonly DependencyProperty TimelinePositionProperty = DependencyProperty.
            Register("TimelinePosition", typeof(double), typeof(CustomMediaElement), new PropertyMetadata(0.0));

        public static readonly DependencyProperty SelectionEndProperty = DependencyProperty.Register("SelectionEnd", typeof(double), typeof(CustomMediaElement));

        /// <summary>
        /// Coerced into the range 0.1 to 8.0 before OnScaleChanged resizes the element.
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.
          Register("Scale", typeof(double), typeof(CustomMediaElement),
          new FrameworkPropertyMetadata(1.0, OnScaleChanged, CoerceScale));

        /// <summary>
        /// Size of the surrounding viewport, which FitToViewExecute reads as the area to fit into.
        /// </summary>
        public static readonly DependencyProperty ActualWidthZoomBorderProperty = DependencyProperty.
          Register("ActualWidthZoomBorder", typeof(double), typeof(CustomMediaElement));

        public static readonly DependencyProperty ActualHeightZoomBorderProperty = DependencyProperty.
          Register("ActualHeightZoomBorder", typeof(double), typeof(CustomMediaElement));

        /// <summary>
        /// Speed chosen by the user; it is applied to SpeedRatio at once and applied again by
        /// RestoreSpeedRatio after each play command.
        /// </summary>
        public static readonly DependencyProperty SelectedSpeedRatioProperty = DependencyProperty.
          Register("SelectedSpeedRatio", typeof(double), typeof(CustomMediaElement),
          new PropertyMetadata(1.0, OnSelectedSpeedRatioChanged));

        /// <summary>
        /// Step size in milliseconds, used by both frame step commands.
        /// </summary>
        public static readonly DependencyProperty DeltaFrameProperty = DependencyProperty.Register("DeltaFrame", typeof(double), typeof(CustomMediaElement));

        /// <summary>
        /// Starts as true; the media failure handler sets it to false.
        /// </summary>
        public static readonly DependencyProperty IsVideoLoadingProperty = DependencyProperty.
            Register("IsVideoLoading", typeof(bool), typeof(CustomMediaElement), new PropertyMetadata(true));

        public static readonly DependencyProperty FrameProperty = DependencyProperty.Register("Frame", typeof(BitmapSource), typeof(CustomMediaElement));

        public static readonly DependencyProperty ZoomInCommandProperty = DependencyProperty.Register("ZoomInCommand", typeof(ICommand), typeof(CustomMediaElement), new PropertyMetadata(null));
        public static readonly DependencyProperty ZoomOutCommandProperty = DependencyProperty.Register("ZoomOutCommand", typeof(ICommand), typeof(CustomMediaElement), new PropertyMetadata(null));
        public static readonly DependencyProperty OriginalSizeCommandProperty = DependencyProperty.Register("OriginalSizeCommand", typeof(ICommand), typeof(CustomMediaElement), new PropertyMetadata(null));
        public static readonly DependencyProperty FitToViewCommandProperty = DependencyProperty.Register("FitToViewCommand", typeof(ICommand), typeof(CustomMediaElement), new PropertyMetadata(null));

        #endregion

        #region Events

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the event that a property of the object was changed
        /// </summary>
        /// <param name="propertyName">Name of object property</param>
        protected virtual void OnPropertyChanged(string propertyName = null)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion

        #region Speed ratios
        /// <summary>
        /// Allowed speed values from 0.1 to 32; a new array is returned on every read, and
        /// PlayExecute uses the first entry as its starting speed.
        /// </summary>
        public double[] SpeedRatioTicks
        {
            get
            {
                return new double[] { 0.1, 0.2, 0.3, 0.4, 0.5, 0.6, 0.7, 0.8, 0.9, 1.0, 1.2, 1.4, 1.6, 1.8, 2.0, 2.2, 2.4, 2.6, 2.8, 3.0, 4.0, 8.0, 16, 32 };
            }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Class-level bindings route the shared routed zoom commands to whichever instance
        /// receives them, alongside the per-instance ICommand properties that the constructor sets.
        /// </summary>
        static CustomMediaElement()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomMediaElement),
              new FrameworkPropertyMetadata(typeof(CustomMediaElement)));

            CommandManager.RegisterClassCommandBinding(typeof(CustomMediaElement),
              new CommandBinding(CommonCommands.ZoomInCommand, OnZoomIn));

            CommandManager.RegisterClassCommandBinding(typeof(CustomMediaElement),
              new CommandBinding(CommonCommands.ZoomOutCommand, OnZoomOut));
        }

        public CustomMediaElement()
        {
            MediaEnded += CustomMediaElementMediaEnded;
            Loaded += CustomMediaElementLoaded;
            MediaFailed += CustomMediaElementMediaFailed;

            // Instance commands are stored as local dependency property values so that templates
            // or view models can bind to them, and each one can always execute.
            ZoomInCommand = new Command(() => ZoomIn(), () => true);
            ZoomOutCommand = new Command(() => ZoomOut(), () => true);
            OriginalSizeCommand = new Command(() => OriginalSizeExecute(), () => true);
            FitToViewCommand = new Command(() => FitToViewExecute(), () => true);
        }
        #endregion

        #region Properties
        public bool IsPlayingVideo
        {
            get { return (bool)GetValue(IsPlayingVideoProperty); }
            set { SetValue(IsPlayingVideoProperty, value); }
        }

        public TimeSpan CurrentPosition
        {
            get { return (TimeSpan)GetValue(CurrentPositionProperty); }
            set { SetValue(CurrentPositionProperty, value); }
        }

        public TimeSpan VideoDuration
        {
            get { return (TimeSpan)GetValue(VideoDurationProperty); }
            set { SetValue(VideoDurationProperty, value); }
        }

        public double TimelinePosition
        {
            get { return (double)GetValue(TimelinePositionProperty); }
            set { SetValue(TimelinePositionProperty, value); }
        }

        public double SelectionEnd
        {
            get { return (double)GetValue(SelectionEndProperty); }
            set { SetValue(SelectionEndProperty, value); }
        }

        public double Scale
        {
            get { return (double)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        public double ActualWidthZoomBorder
        {
            get { return (double)GetValue(ActualWidthZoomBorderProperty); }
            set { SetValue(ActualWidthZoomBorderProperty, value); }
        }

        public double ActualHeightZoomBorder
        {
            get { return (double)GetValue(ActualHeightZoomBorderProperty); }
            set { SetValue(ActualHeightZoomBorderProperty, value); }
        }

        public double SelectedSpeedRatio
        {
            get { return (double)GetValue(SelectedSpeedRatioProperty); }
            set { SetValue(SelectedSpeedRatioProperty, value); }
        }

        public double DeltaFrame
        {
            get { return (double)GetValue(DeltaFrameProperty); }
            set { SetValue(DeltaFrameProperty, value); }
        }

        public bool IsVideoLoading
        {
            get { return (bool)GetValue(IsVideoLoadingProperty); }
            set { SetValue(IsVideoLoadingProperty, value); }
        }

        public BitmapSource Frame
        {
            get { return (BitmapSource)GetValue(FrameProperty); }
            set { SetValue(FrameProperty, value); }
        }

        public ICommand ZoomInCommand
        {
            get { return (ICommand)GetValue(ZoomInCommandProperty); }
            set { SetValue(ZoomInCommandProperty, value); }
        }

        public ICommand ZoomOutCommand
        {
            get { return (ICommand)GetValue(ZoomOutCommandProperty); }
            set { SetValue(ZoomOutCommandProperty, value); }
        }

        public ICommand OriginalSizeCommand
        {
            get { return (ICommand)GetValue(OriginalSizeCommandProperty); }
            set { SetValue(OriginalSizeCommandProperty, value); }
        }

        public ICommand FitToViewCommand
        {
            get { return (ICommand)GetValue(FitToViewCommandProperty); }
            set { SetValue(FitToViewCommandProperty, value); }
        }

        /// <summary>
        /// Created on first read and then reused; the other command properties below follow the
        /// same pattern.
        /// </summary>
        public Command PlayCommand
        {
            get
            {
                return playCommand
                  ?? (playCommand = new Command(() => PlayExecute(), null, null));
            }
        }

        public Command PauseCommand
        {
            get
            {
                return pauseCommand
                  ?? (pauseCommand = new Command(() => PauseExecute(), null, null));
            }
        }

        public Command StopCommand
        {
            get
            {
                return stopCommand
                  ?? (stopCommand = new Command(() => StopExecute(), null, null));
            }
        }

        public Command StepBackCommand
        {
            get
            {
                return stepBackCommand
                  ?? (stepBackCommand = new Command(() => StepBackExecute(), null, null));
            }
        }

        public Command StepForwardCommand
        {
            get
            {
                return stepForwardCommand
                  ?? (stepForwardCommand = new Command(() => StepForward(), null, null));
            }
        }

        public Command GetFrameCommand
        {
            get
            {
                return getFrameCommand
                  ?? (getFrameCommand = new Command(() => GetFrameCommandExecute(), null, null));
            }
        }


        #endregion

        #region Public methods

        /// <summary>
        /// Playing and then pausing at once leaves the element paused before the duration and
        /// natural size are read; these base calls do not touch IsPlayingVideo, and the earlier
        /// play state is restored at the end.
        /// </summary>
        public void VideoLoading()
        {
            var isPlayed = IsPlayingVideo;

            Play();
            Pause();

            // When NaturalDuration holds no time span, VideoDuration keeps its previous value.
            if (NaturalDuration.HasTimeSpan)
            {
                VideoDuration = NaturalDuration.TimeSpan;
            }

            sourceWidth = NaturalVideoWidth;
            sourceHeight = NaturalVideoHeight;
            TimelinePosition = CurrentPosition.TotalMilliseconds;
            // Sizes the element from the natural width; for example, 1280 px at Scale 1.414 gives
            // a Width of about 1810.
            this.Width = sourceWidth * Scale;
            // Seeks to the bound position so that the Play and Pause pair above leaves the element
            // at CurrentPosition.
            Position = CurrentPosition;
            if (isPlayed)
            {
                Play();
            }
        }
        #endregion

        #region Private methods
        private void CustomMediaElementMediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            if (IsPlayingVideo)
            {
                Pause();
            }
            IsVideoLoading = false;
            // BeginInvoke queues the message box, so this handler returns before the modal dialog
            // opens.
            Application.Current.Dispatcher.BeginInvoke(new Func<MessageBoxResult>(() => MessageBox.Show("Cannot playback the file")));
        }

        private void CustomMediaElementLoaded(object sender, RoutedEventArgs e)
        {
            // Stops the media as soon as the control is loaded, so it rests at the start instead
            // of playing.
            Stop();
        }

        static void OnIsPlayingVideoChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CustomMediaElement)d).OnIsPlayingVideoChanged(e);
        }

        void OnIsPlayingVideoChanged(DependencyPropertyChangedEventArgs e)
        {
            // timerVideoTime is a public field and may have been set to null.
            if (timerVideoTime == null)
            {
                return;
            }

            if ((Boolean)e.NewValue)
            {
                timerVideoTime.Start();
            }
            else
            {
                timerVideoTime.Stop();
            }
            // Syncs the timeline with the real media position whenever the play state changes.
            TimelinePosition = Position.TotalMilliseconds;
        }

        private void CustomMediaElementMediaEnded(object sender, RoutedEventArgs e)
        {
            // The end of the media is handled like the stop command: it rewinds and clears
            // IsPlayingVideo.
            StopExecute();
        }

        private void RestoreSpeedRatio()
        {
            // Polls every 10 ms at Render priority; once Position moves past the point where
            // playback started, it applies the selected speed and stops its own timer. Until then
            // the element runs at the slow start speed that PlayExecute set.
            var lastPosition = Position;
            var timer = new DispatcherTimer(DispatcherPriority.Render);
            timer.Interval = TimeSpan.FromMilliseconds(10);
            timer.Tick += (o, e) =>
            {
                if (lastPosition < Position)
                {
                    timer.Stop();
                    SpeedRatio = SelectedSpeedRatio;
                }
            };
            timer.Start();
        }

        private void PlayExecute()
        {
            // Starts at 0.1 (SpeedRatioTicks[0]); RestoreSpeedRatio switches to SelectedSpeedRatio
            // once the position has advanced.
            SpeedRatio = SpeedRatioTicks[0];
            IsPlayingVideo = true;
            Play();
            RestoreSpeedRatio();
        }

        private void PauseExecute()
        {
            IsPlayingVideo = false;
            Pause();
        }

        private void StopExecute()
        {
            Stop();
            IsPlayingVideo = false;
            // Read after Stop so that the timeline shows the rewound position.
            TimelinePosition = Position.TotalMilliseconds;
        }

        private void StepBackExecute()
        {
            // Stepping always pauses first, which clears IsPlayingVideo so that the timer stops
            // and later changes to CurrentPosition seek.
            if (IsPlayingVideo)
            {
                IsPlayingVideo = false;
                Pause();
            }

            // For example, at 2.000 s with a DeltaFrame of 40, the new position is 1.960 s.
            var newPosition = Position - TimeSpan.FromMilliseconds(DeltaFrame);
            if (newPosition.Milliseconds >= 0)
            {
                Position = newPosition;
                TimelinePosition = Position.TotalMilliseconds;
            }
        }

        private void StepForward()
        {
            if (IsPlayingVideo)
            {
                IsPlayingVideo = false;
                Pause();
            }

            // Mirrors the backward step: 2.000 s plus a DeltaFrame of 40 gives 2.040 s.
            var newPosition = Position + TimeSpan.FromMilliseconds(DeltaFrame);
            if (newPosition.Milliseconds >= 0)
            {
                Position = newPosition;
                TimelinePosition = Position.TotalMilliseconds;
            }
        }

        private void FitToViewExecute()
        {
            // Does nothing until VideoLoading has recorded a nonzero natural size, which avoids
            // dividing by zero.
            if (Math.Abs(sourceWidth) > 0.1 && Math.Abs(sourceHeight) > 0.1)
            {
                var w = ActualWidthZoomBorder / sourceWidth;
                var h = ActualHeightZoomBorder / sourceHeight;
                // The smaller ratio keeps the whole frame visible: a 1920x1080 video in an 800x600
                // viewport gives w of 0.417 and h of 0.556, so Scale becomes 0.417, and coercion
                // still clamps it to 0.1–8.0.
                Scale = Math.Min(w, h);
            }
        }

        private void OriginalSizeExecute()
        {
            // Through OnScaleChanged, a Scale of 1 sets Width back to the natural width.
            Scale = 1.0;
        }

        private static void OnCurrentPositionChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CustomMediaElement)d).OnCurrentPositionChanged(e);
        }

        private void OnCurrentPositionChanged(DependencyPropertyChangedEventArgs e)
        {
            // While the video plays, the media drives the position, so bound updates to
            // CurrentPosition are ignored; while paused or stopped, those updates seek.
            if (!IsPlayingVideo)
            {
                Position = (TimeSpan)e.NewValue;
            }
        }

        private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CustomMediaElement)d).OnScaleChanged(e);
        }

        private void OnScaleChanged(DependencyPropertyChangedEventArgs e)
        {
            if (e.NewValue != null && Math.Abs(sourceWidth) > 0.1 && Math.Abs(sourceHeight) > 0.1)
            {
                // Only Width is set from the scale; for example, a natural width of 640 at Scale 2
                // gives 1280.
                Width = sourceWidth * (double)e.NewValue;
            }
        }

        private static object CoerceScale(DependencyObject d, object basevalue)
        {
            var value = (double)basevalue;

            // For example, zooming in from 8.0 requests 11.31, which is coerced back to 8.0, and a
            // request for 0.05 becomes 0.1.
            if (value < 0.1)
                return 0.1;

            if (value > 8.0)
                return 8.0;

            return value;
        }

        private static void OnSelectedSpeedRatioChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((CustomMediaElement)d).OnSelectedSpeedRatioChanged(e);
        }

        private void OnSelectedSpeedRatioChanged(DependencyPropertyChangedEventArgs e)
        {
            // Values smaller than 0.1 in magnitude are ignored, and SpeedRatio keeps its previous
            // value.
            if (Math.Abs((double)e.NewValue) >= 0.1)
            {
                SpeedRatio = (double)e.NewValue;
            }
        }

        private void GetFrameCommandExecute()
        {
            // Nothing is rendered yet while the element has no size, so there is no frame to take.
            if (Convert.ToInt32(ActualWidth) <= 0 || Convert.ToInt32(ActualHeight) <= 0)
            {
                return;
            }
            // Stores the snapshot in the Frame dependency property so that bindings can pick it
            // up.
            Frame = GetFrame();
        }

        private BitmapSource GetFrame()
        {
            // Convert.ToInt32 rounds the size to whole pixels, with halves rounded to even; 96 DPI
            // gives one pixel per device-independent unit.
            var renderTarget = new RenderTargetBitmap(Convert.ToInt32(ActualWidth), Convert.ToInt32(ActualHeight), 96, 96, PixelFormats.Default);

            var offset = VisualOffset;
            // Render draws the visual at its offset within its parent, so the offset is cleared
            // for the capture and restored right after; otherwise the image would be shifted by
            // that offset.
            VisualOffset = new Vector(0,0);

            renderTarget.Render(this);

            VisualOffset = offset;

            // Converts to Bgr32 without a palette, which drops the alpha channel.
            return new FormatConvertedBitmap(renderTarget, PixelFormats.Bgr32, null, 0);
        }

        /// <summary>
        /// Class handler for the routed zoom commands; the sender is the instance on which the
        /// binding fired.
        /// </summary>
        private static void OnZoomIn(object sender, RoutedEventArgs e)
        {
            ((CustomMediaElement)sender).ZoomIn();
        }
        private void ZoomIn()
        {
            Scale *= ScaleFactor;
        }

        private static void OnZoomOut(object sender, ExecutedRoutedEventArgs e)
        {
            ((CustomMediaElement)sender).ZoomOut();
        }
        private void ZoomOut()
        {
            // Divides by the same factor, so one zoom in followed by one zoom out returns close to
            // the starting scale, within the coercion limits.
            Scale /= ScaleFactor;
        }
        #endregion
    }
}
