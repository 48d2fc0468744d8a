/*
 * Runs the dockable histogram pane by subscribing to the shared current image. Each new image
 * drops the previous bitmap subscription and forwards every bitmap from the image's subject as an
 * ImageLayerChangedMessage. It also loads the current bitmap into Image and picks the channel list
 * from its pixel format. Visibility changes are broadcast as HistogramVisibleChangedMessage; the
 * current-image subscription ends in Dispose and the bitmap subscription in OnClosingAsync.
 */
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Catel.Data;
using Catel.MVVM;
using Catel.Services;
using ElveDex.Common.Messages;
using ElveDex.Common.Services;
using ElveDex.Common.Services.Interfaces;
using ElveDex.Common.Services.Settings;
using ElveDex.Common.ViewModels;
using ElveDex.Imaging.Models;
using Xceed.Wpf.DataGrid;
using ElveDex.Imaging.FileFormats;
using ElveDex.Imaging.UI.Interfaces;
using System.Reactive.Subjects;
using System.Reactive.Linq;
using ElveDex.Imaging.Enums;
using System.Globalization;

namespace ElveDex.Imaging.UI.ViewModels
{
    public class HistogramViewModel : DockableViewModelBase, IDisposable
    {
        /// <summary>
        /// Lives from construction until Dispose.
        /// </summary>
        private readonly IDisposable imageEditorSubscription;

        /// <summary>
        /// Replaced for each current image, and disposed both before replacement and on closing.
        /// </summary>
        private IDisposable bitmapObservableSubscription;

        /// <summary>
        /// Every ChannelsEnum value, as a fresh array on each access; it is also the registered
        /// default for Channels.
        /// </summary>
        public static Array DefaultChannels => Enum.GetValues(typeof(ChannelsEnum));

        public static readonly PropertyData ImageProperty = RegisterProperty("Image", typeof(WriteableBitmap));
        public WriteableBitmap Image
        {
            get { return GetValue<WriteableBitmap>(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }

        public static readonly PropertyData ChannelsProperty = RegisterProperty("Channels", typeof(Array), DefaultChannels);
        public Array Channels
        {
            get { return GetValue<Array>(ChannelsProperty); }
            set { SetValue(ChannelsProperty, value); }
        }

        public static readonly PropertyData SelectedChannelProperty = RegisterProperty("SelectedChannel", typeof(ChannelsEnum));
        public ChannelsEnum SelectedChannel
        {
            get { return GetValue<ChannelsEnum>(SelectedChannelProperty); }
            set { SetValue(SelectedChannelProperty, value); }
        }

        /// <summary>
        /// Falls back to the fixed English title when no language service is present; otherwise it
        /// looks up HistogramTitle for the current UI culture.
        /// </summary>
        public override string Title => LanguageService == null ? "Histogram" : LanguageService.GetString<HistogramViewModel>("HistogramTitle", CultureInfo.CurrentUICulture);

        public HistogramViewModel(ILanguageService languageService, ISharedDataService<ICurrentImage, ICurrentImage> currentImageDataService) : base(languageService)
        {
            // A fixed ContentId, so the pane carries the same identifier every time it is created.
            ContentId = "0329D3D7-083A-4418-AF1B-80EE878BBBEF";

            this.CanHide = true;

            this.imageEditorSubscription =
                currentImageDataService.GetSharedDataSubcribtion()
                    .Subscribe(ImageEditorChanged);
        }

        public void ImageEditorChanged(ICurrentImage currentImage)
        {
            // The old subscription is disposed first, even when the new image is null; a null
            // image then leaves Image and Channels as they were.
            this.bitmapObservableSubscription?.Dispose();
            if (currentImage == null)
            {
                return;
            }
            // The subject is subscribed before the current bitmap is read, so later layer changes
            // are forwarded.
            ImageChanged(currentImage.GetBitmapObservable);

            var image = currentImage.GetImage();
            // With no bitmap yet, Image and the channel list keep their previous values.
            if (image != null)
            {
                ImageChanged(image);
            }
        }

        private void ImageChanged(Subject<WriteableBitmap> bitmapObservable)
        {
            if (bitmapObservable == null)
            {
                return;
            }

            // Only forwards bitmaps as messages; Image itself is not updated from this subject.
            this.bitmapObservableSubscription = bitmapObservable.Subscribe(x => ImageLayerChangedMessage.SendWith(x));
        }

        protected override Task OnClosingAsync()
        {
            this.bitmapObservableSubscription?.Dispose();

            return base.OnClosingAsync();
        }

        protected override void OnIsVisibleChanged(AdvancedPropertyChangedEventArgs e)
        {
            // Broadcasts the new visibility; NewValue must be a bool.
            HistogramVisibleChangedMessage.SendWith((bool)e.NewValue);
        }

        private void ImageChanged(WriteableBitmap bmp)
        {
            Image = bmp;

            // Grey images offer only the Grayscale channel; any other format offers RGB plus red, green
            // and blue, and the selection resets to the first item.
            if (Image.Format == PixelFormats.Gray8 || Image.Format == PixelFormats.Gray16)
            {
                Channels = new[] { ChannelsEnum.Grayscale };
                this.SelectedChannel = ChannelsEnum.Grayscale;
            }
            else
            {
                Channels = new[] { ChannelsEnum.RGB, ChannelsEnum.Red, ChannelsEnum.Green, ChannelsEnum.Blue };
                this.SelectedChannel = ChannelsEnum.RGB;
            }
        }

        /// <summary>
        /// Ends the current-image subscription, which OnClosingAsync leaves in place.
        /// </summary>
        public void Dispose()
        {
            this.imageEditorSubscription.Dispose();
        }
    }
}
