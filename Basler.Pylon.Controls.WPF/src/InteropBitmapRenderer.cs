/*
 * Displays frames through an InteropBitmap backed by a memory-mapped section. The base class
 * passes each new BGRA image to OnRendering from the rendering event. The section, its view and
 * the bitmap are recreated on the first frame, after Clear or on a size change. Each frame's bytes
 * are then copied into the section, and the bitmap is told to reread them.
 */
using System;
using System.IO.MemoryMappedFiles;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;

namespace Basler.Pylon.Controls.WPF
{
	internal sealed class InteropBitmapRenderer : RendererBase
	{
		private InteropBitmap bitmap;
		private MemoryMappedFile memoryMappedFile;
		private MemoryMappedViewAccessor accessor;

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.accessor != null)
				{
					this.accessor.Dispose();
				}
				if (this.memoryMappedFile != null)
				{
					this.memoryMappedFile.Dispose();
				}
			}

			base.Dispose(disposing);
		}

		public override void Clear()
		{
			Interlocked.Exchange(ref this.bitmap, null);
			OnPropertyChanged("Image");
			base.Clear();
		}

		public override ImageSource Image
		{
			get
			{
				return this.bitmap;
			}
		}

		protected override void OnRendering(IImage image, TimeSpan renderingTime, bool sizeChanged)
		{
			if (sizeChanged || this.bitmap == null || this.memoryMappedFile == null)
			{
				if (this.memoryMappedFile != null)
				{
					// The view is disposed before the section it maps.
					this.accessor.Dispose();
					this.memoryMappedFile.Dispose();
				}
				// Four bytes per pixel, so a 640 by 480 frame needs 1,228,800 bytes. A fresh GUID
				// names each section, so a new one never collides with the one just released.
				this.memoryMappedFile = MemoryMappedFile.CreateNew(Guid.NewGuid().ToString("N"), 4*image.Width*image.Height);
				this.accessor = this.memoryMappedFile.CreateViewAccessor();
				this.bitmap = this.CreateBitmap(image);
				OnPropertyChanged("Image");
			}

			CopyImageData(image);
			// bitmap.Invalidate makes WPF reread the section; the base Invalidate then lets Render
			// accept the next frame.
			this.bitmap.Invalidate();
			Invalidate();
		}

		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
		private InteropBitmap CreateBitmap(IImage image)
		{
			var lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				// The AddRef and Release pair keeps the handle from being closed while its raw
				// value is passed to WPF.
				this.memoryMappedFile.SafeMemoryMappedFileHandle.DangerousAddRef(ref lockTaken);

				// The stride of 4 * width and offset 0 match the layout written by CopyImageData.
				return (InteropBitmap)Imaging.CreateBitmapSourceFromMemorySection(this.memoryMappedFile.SafeMemoryMappedFileHandle.DangerousGetHandle(), image.Width, image.Height, PixelFormats.Bgr32, 4 * image.Width, 0);
			}
			finally
			{
				if (lockTaken)
				{
					this.memoryMappedFile.SafeMemoryMappedFileHandle.DangerousRelease();
				}
			}
		}

		[ReliabilityContract(Consistency.WillNotCorruptState, Cer.MayFail)]
		private void CopyImageData(IImage image)
		{
			var handle = this.accessor.SafeMemoryMappedViewHandle;
			var lockTaken = false;
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
				handle.DangerousAddRef(ref lockTaken);

				var buffer = (byte[])image.PixelData;
				// Copies buffer.Length bytes, the whole converted frame, to the start of the view.
				Marshal.Copy(buffer, 0, handle.DangerousGetHandle(), buffer.Length);
			}
			finally
			{
				if (lockTaken)
				{
					handle.DangerousRelease();
				}
			}
		}
	}
}
