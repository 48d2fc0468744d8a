/*
 * Displays frames through a WriteableBitmap. A new Bgr32 bitmap at 96 DPI is created for the first
 * frame, after Clear, or on a size change. Each frame's bytes are then written over the whole
 * bitmap.
 */
using System;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace Basler.Pylon.Controls.WPF
{
	internal class WriteableBitmapRenderer : RendererBase
	{
		private WriteableBitmap bitmap;

		public override ImageSource Image
		{
			get
			{
				return this.bitmap;
			}
		}

		public override void Clear()
		{
			Interlocked.Exchange(ref this.bitmap, null);
			OnPropertyChanged("Image");
			base.Clear();
		}

		protected override void OnRendering(IImage image, TimeSpan renderingTime, bool sizeChanged)
		{
			if (sizeChanged || bitmap == null)
			{
				this.bitmap = new WriteableBitmap(image.Width, image.Height, 96, 96, PixelFormats.Bgr32, null);
				OnPropertyChanged("Image");
			}

			var channels = (byte[])image.PixelData;
			// The stride is width times 4, so 2560 bytes for a 640-wide frame. Invalidate then
			// lets Render accept the next frame.
			this.bitmap.WritePixels(new Int32Rect(0, 0, this.bitmap.PixelWidth, this.bitmap.PixelHeight), channels, this.bitmap.PixelWidth * 4, 0, 0);
			Invalidate();
		}
	}
}
