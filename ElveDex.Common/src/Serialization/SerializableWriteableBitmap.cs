/*
 * Lets a WriteableBitmap survive binary serialization by copying its size, DPI, pixel format as
 * text and raw pixel bytes into readonly fields, while the live bitmap field is NonSerialized.
 * After deserialization the OnDeserialized callback only raises a flag. The WritableBitmap getter
 * then rebuilds the bitmap from the stored bytes on its first access and clears that flag.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace ElveDex.Common.Serialization
{
	/// <summary>
	/// <see cref="System.Windows.Media.Imaging.BitmapSource"/> that can be serialized. Since <see cref="WriteableBitmap"/>
	/// isn't serializable we in fact save all needed information to reproduce the object and notify it after deserialization has taken place.
	/// </summary>
	/// <see cref="http://stackoverflow.com/questions/9601604/how-to-serialize-writeablebitmap"/>
	[Serializable]
	public class SerializableWriteableBitmap
	{
		private readonly int pixelWidth;

		private readonly int pixelHeight;

		private readonly double pixelDpiX;

		private readonly double pixelDpiY;

		private readonly string format;

		private readonly byte[] serializableImageData;

		[NonSerialized]
		private WriteableBitmap writableBitmap;

		/// <summary>
		/// Only OnDeserialized sets this flag, and while it is true the getter must rebuild because
		/// writableBitmap came back null.
		/// </summary>
		[NonSerialized]
		private bool hasNewDeserializedImageData;

		public WriteableBitmap WritableBitmap
		{
			get
			{
				if (!hasNewDeserializedImageData)
				{
					return writableBitmap;
				}

                PixelFormatConverter converter = new PixelFormatConverter();
				var pixelFormat = (PixelFormat)converter.ConvertFromString(format);
				writableBitmap = new WriteableBitmap(pixelWidth, pixelHeight, pixelDpiX, pixelDpiY, pixelFormat, null);

				// Rows are packed with no padding, matching the constructor, e.g. 640 px at 32 bpp
				// gives 640 × 4 = 2560 bytes per row.
				int stride = writableBitmap.PixelWidth * (writableBitmap.Format.BitsPerPixel / 8);
				writableBitmap.WritePixels(new Int32Rect(0, 0, pixelWidth, pixelHeight), serializableImageData, stride, 0);

				// Cleared so that later reads return the same rebuilt instance.
				hasNewDeserializedImageData = false;
				return writableBitmap;
			}
		}

		public SerializableWriteableBitmap(WriteableBitmap writableBitmap)
		{
			this.writableBitmap = writableBitmap;
			pixelWidth = writableBitmap.PixelWidth;
			pixelHeight = writableBitmap.PixelHeight;
			pixelDpiX = writableBitmap.DpiX;
			pixelDpiY = writableBitmap.DpiY;

			var converter = new PixelFormatConverter();
			format = converter.ConvertToString(writableBitmap.Format);

			// The buffer is stride × height, e.g. 2560 × 480 = 1,228,800 bytes for a 640×480 image
			// at 32 bpp.
			var stride = writableBitmap.PixelWidth * (writableBitmap.Format.BitsPerPixel / 8);
			serializableImageData = new byte[stride * writableBitmap.PixelHeight];
			writableBitmap.CopyPixels(serializableImageData, stride, 0);
		}

		[OnDeserialized]
		private void OnDeserialized(StreamingContext streamingContext)
		{
			hasNewDeserializedImageData = true;
		}
	}
}
