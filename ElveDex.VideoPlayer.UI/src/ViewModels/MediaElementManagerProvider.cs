using System;
using System.ComponentModel;
using Catel;
using Catel.Data;

namespace ElveDex.VideoPlayer.UI.ViewModels
{
    /// <summary>
    /// The intermediate class between the view and the viewmodel of VideoPlayerView to bind the mediaelement controls.
    /// </summary>
    public class MediaElementManagerProvider : IDisposable
    {
        /// <summary>
        /// IMediaElementManager is given the new position whenever TimelinePosition changes.
        /// </summary>
        private readonly IMediaElementManager mediaElementManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="MediaElementManagerProvider"/> class.
        /// </summary>
        /// <param name="mediaElementManager">mediaElementManager model</param>
        public MediaElementManagerProvider(IMediaElementManager mediaElementManager)
        {
            this.mediaElementManager = mediaElementManager;

            // The weak subscription lets this provider be collected without unsubscribing, so
            // Dispose has nothing to release.
            Catel.WeakEventListener.SubscribeToWeakPropertyChangedEvent(this, mediaElementManager, OnPropertyChanged, "PropertyChanged");
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "TimelinePosition")
            {
                TimelinePositionChanged(e);
            }
        }

        private void TimelinePositionChanged(PropertyChangedEventArgs e)
        {
            // Only Catel's advanced args carry NewValue; plain PropertyChanged args are ignored.
            var ae = e as AdvancedPropertyChangedEventArgs;
            if (ae == null)
            {
                return;
            }
            // NewValue is read as milliseconds, so 90500 gives 1:30.5. Convert.ToInt32 throws once
            // the value goes past int.MaxValue, about 24.8 days.
            mediaElementManager.CurrentPosition = new TimeSpan(0, 0, 0, 0, Convert.ToInt32(ae.NewValue));
        }

        /// <inheritdoc />
        public void Dispose()
        {
        }
    }
}
