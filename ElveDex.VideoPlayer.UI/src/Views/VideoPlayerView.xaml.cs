/*
 * Keeps the timeline slider and the video position in step: a timer tick copies the position to
 * the slider, while clicking or dragging the slider seeks the video. The userIsDraggingSlider
 * field and the video's IsVideoLoading flag both suppress tick updates. The tick and mouse
 * handlers are attached when media opens and detached on unload.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Catel.IoC;
using Catel.Windows.Controls;

namespace ElveDex.VideoPlayer.UI.Views
{
    public partial class VideoPlayerView : UserControl
    {
        private bool userIsDraggingSlider;

        public VideoPlayerView()
        {
            InitializeComponent();
        }

        private void MediaElement_OnMediaOpened(object sender, RoutedEventArgs e)
        {
            // TimerTick skips updates while this flag is set, covering the loading work that
            // follows.
            this.video.IsVideoLoading = true;

            this.video.VideoLoading();
            this.video.timerVideoTime.Tick += TimerTick;
            this.video.timerVideoTime.Start();
            this.video.IsVideoLoading = false;
            // Passing true makes the handler run even when the slider has already marked the
            // mouse-down as handled.
            this.timelineSlider?.AddHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(TimelineSliderOnPreviewMouseLeftButtonDown), true);
        }

        private void TimelineSliderOnPreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            if (this.video.IsPlayingVideo)
            {
                this.video.timerVideoTime.Stop();

                //Prevent change time of seek-bar from video time update.
                if (this.video.timerVideoTime != null) { this.video.timerVideoTime.Tick -= TimerTick; }

                // Slider values are in milliseconds, so a value of 90000 seeks to 1:30.
                this.video.Position = TimeSpan.FromMilliseconds(this.timelineSlider.Value);

                this.video.timerVideoTime.Start();

                //Allow change time of seek-bar from video time update.
                if (this.video.timerVideoTime != null) { this.video.timerVideoTime.Tick += TimerTick; }

            }

        }

        private void MediaElement_OnUnloaded(object sender, RoutedEventArgs e)
        {
            if (this.video.timerVideoTime != null) { this.video.timerVideoTime.Tick -= TimerTick; }

            this.video.timerVideoTime?.Stop();
            // A new delegate for the same method and target compares equal, so this removes the
            // handler added when media opened.
            this.timelineSlider?.RemoveHandler(PreviewMouseLeftButtonDownEvent, new MouseButtonEventHandler(TimelineSliderOnPreviewMouseLeftButtonDown));
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Skips when the duration is zero, while the thumb is being dragged, or while loading,
            // so the tick does not move the slider under the user's thumb.
            if (this.video.VideoDuration.TotalSeconds > 0 && !userIsDraggingSlider && !this.video.IsVideoLoading)
            {
                timelineSlider.Value = this.video.Position.TotalMilliseconds;
            }
        }

        void Thumb_OnDragStarted(object sender, DragStartedEventArgs e)
        {
            userIsDraggingSlider = true;
        }

        void Thumb_OnDragCompleted(object sender, DragCompletedEventArgs e)
        {
            userIsDraggingSlider = false;
            // Seeks once on release, to where the thumb was dropped, rather than on every move.
            this.video.Position = TimeSpan.FromMilliseconds(this.timelineSlider.Value);
        }

        /// <summary>
        /// Hide the control panel when mouse down on media element.
        /// </summary>
        private void OnPreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (this.collapsedRadioButton != null) { this.collapsedRadioButton.IsChecked = true; }
        }
    }
}
