/*
 * Renders frames into a WriteableBitmap exposed as Image, optionally cropped to a viewport
 * rectangle and stretched to a bitmap with the viewport's aspect ratio. OnRendering rejects frames
 * whose buffer length is not stride times height and requests the next frame in both cases.
 * ProcessFrame does the copying and also serves the public Render overload, which fills a fresh
 * bitmap instead of Image. When the frame size changes, the viewport is rescaled proportionally
 * and clamped inside the new size.
 */
using System;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using ElveDex.Camera.Interfaces;
using ElveDex.Common;
using SizeChangedEventArgs = ElveDex.Camera.Interfaces.SizeChangedEventArgs;

namespace ElveDex.Camera.Rendering
{
	public class WriteableBitmapRenderer : RendererBase
	{
		private readonly object soViewPort = new object();

		private WriteableBitmap bitmap;

		/// <summary>
		/// Image size the current viewport was defined against; UpdateViewPort scales from it.
		/// </summary>
		private Size? prevImageSize = null;

		private ViewPort viewPort;

		private WriteableBitmap viewPortBitmap;

		public override ImageSource Image => this.bitmap;

		public override ViewPort ViewPort
		{
			get
			{
				lock(this.soViewPort)
				{
					return this.viewPort;
				}
			}
			set
			{
				lock(this.soViewPort)
				{
					if(!ReferenceEquals(this.viewPort, value))
					{
						this.viewPort = value;
						// Dropping the cached crop bitmap makes OnRendering build one at the new
						// viewport size.
						this.viewPortBitmap = null;

						if(value != null)
						{
							ImageSource image = this.Image;

							if(image == null)
							{
								this.prevImageSize = null;
							}
							else
							{
								this.prevImageSize = new Size(image.Width, image.Height);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Drops Image before the base clears the stored frame and requests a refresh.
		/// </summary>
		public override void Clear()
		{
			Interlocked.Exchange(ref this.bitmap, null);
			this.OnPropertyChanged(nameof(this.Image));
			base.Clear();
		}

		public override void Render(IRenderingFrame frame, out BitmapSource b)
		{
			WriteableBitmap wb = null;
			this.ProcessFrame(frame, ref wb, null, false, false);
			b = wb;
		}

		protected override void OnRendering(IRenderingFrame frame, TimeSpan renderingTime, bool sizeChanged)
		{
			if(frame.Stride * frame.Height != frame.ImageBuffer.Length)
			{
				this.Invalidate();
				return;
			}

			lock(this.soViewPort)
			{
				if(this.viewPort != null)
				{
					if(sizeChanged || this.viewPortBitmap == null)
					{
						this.viewPortBitmap = new WriteableBitmap(this.viewPort.Width, this.viewPort.Height, 96.0, 96.0, frame.PixelFormat, null);
					}
				}
			}

			this.ProcessFrame(frame, ref this.bitmap, this.viewPortBitmap, sizeChanged, true);

			this.Invalidate();
		}

		protected override void OnFrameResolutionChanged(SizeChangedEventArgs e)
		{
			if(!e.NewValue.HasValue)
			{
				return;
			}

			Size oldSize = this.prevImageSize ?? new Size();
			Size newSize = e.NewValue.Value;

			this.UpdateViewPort(oldSize, newSize);

			base.OnFrameResolutionChanged(e);
		}

		private void ProcessFrame(IRenderingFrame frame, ref WriteableBitmap b, WriteableBitmap vpBitmap, bool forceCreateBitmap, bool raiseOnPropertyChanged)
		{
			ViewPort vp = this.viewPort;

			int imageWidth = frame.Width;
			int imageHeight = frame.Height;

			if(vp != null)
			{
				double frameAspect = (double)frame.Width / frame.Height;
				double viewPortAspect = (double)vp.Width / vp.Height;
				// Keeps the frame width when the viewport is relatively wider, else the height;
				// e.g. frame 640x480 (1.33) with viewport 100x50 (2.0) keeps width 640 and gives
				// height 640*50/100 = 320.
				bool correctAspect = frameAspect > 1 ? viewPortAspect >= frameAspect : viewPortAspect < frameAspect;
				imageWidth = correctAspect ? frame.Width : (frame.Height * vp.Width) / vp.Height;
				imageHeight = correctAspect ? (frame.Width * vp.Height) / vp.Width : frame.Height;
			}

			// A size or format mismatch reallocates the bitmap and, for Image, notifies bindings.
			if(forceCreateBitmap || b == null || !MathHelper.ApproximateEqual(b.Width, imageWidth) || !MathHelper.ApproximateEqual(b.Height, imageHeight) || b.Format != frame.PixelFormat)
			{
				b = new WriteableBitmap(imageWidth, imageHeight, 96.0, 96.0, frame.PixelFormat, null);

				if(raiseOnPropertyChanged)
				{
					this.OnPropertyChanged(nameof(this.Image));
				}
			}

			if(vp != null)
			{
				WriteableBitmap vpBmp = vpBitmap ?? new WriteableBitmap(vp.Width, vp.Height, 96.0, 96.0, frame.PixelFormat, null);

				// Copies only the viewport rectangle of the frame buffer to the crop bitmap's
				// origin.
				vpBmp.WritePixels(new Int32Rect(vp.X, vp.Y, vp.Width, vp.Height), frame.ImageBuffer, frame.Stride, 0, 0);

				try
				{
					b.Lock();

					// E.g. a 100x50 viewport into a 640x320 bitmap scales by 6.4 in both axes.
					double scaleX = b.Width / vp.Width;
					double scaleY = b.Height / vp.Height;
					var scale = new ScaleTransform(scaleX, scaleY);

					var transformedBitmap = new TransformedBitmap(vpBmp, scale);
					var image = new FormatConvertedBitmap(transformedBitmap, b.Format, b.Palette, 0.0);

					int stride = ImageHelper.CalculateStride(image.Format.BitsPerPixel, image.PixelWidth);
					// Writes straight into the back buffer, which is why the bitmap is locked and
					// its whole area marked dirty.
					image.CopyPixels(new Int32Rect(0, 0, (int)image.Width, (int)image.Height), b.BackBuffer, stride * image.PixelHeight, stride);
					b.AddDirtyRect(new Int32Rect(0, 0, (int)b.Width, (int)b.Height));
				}
				finally
				{
					b.Unlock();
				}
			}
			else
			{
				b.WritePixels(new Int32Rect(0, 0, frame.Width, frame.Height), frame.ImageBuffer, frame.Stride, 0, 0);
			}
		}

		private void UpdateViewPort(Size oldSize, Size newSize)
		{
			ViewPort vp = this.ViewPort;

			if(vp == null)
			{
				return;
			}

			if(MathHelper.ApproximateEqual(newSize.Width, oldSize.Width) && MathHelper.ApproximateEqual(newSize.Height, oldSize.Height))
			{
				return;
			}

			// Position and size become fractions of the old size; a zero old size makes every
			// fraction 1.
			double xPercent = MathHelper.ApproximateEqual(oldSize.Width, 0) ? 1 : (vp.X / oldSize.Width);
			double yPercent = MathHelper.ApproximateEqual(oldSize.Height, 0) ? 1 : (vp.Y / oldSize.Height);

			double widthPercent = MathHelper.ApproximateEqual(oldSize.Width, 0) ? 1 : (vp.Width / oldSize.Width);
			double heightPercent = MathHelper.ApproximateEqual(oldSize.Height, 0) ? 1 : (vp.Height / oldSize.Height);

			// Example: old 640x480 with viewport (320,240,160,120) and new 1280x960 gives
			// (640,480,320,240).
			double x = Math.Round(xPercent * newSize.Width);
			double y = Math.Round(yPercent * newSize.Height);

			double width = Math.Round(widthPercent * newSize.Width);
			double height = Math.Round(heightPercent * newSize.Height);

			// Each axis is shifted back inside the image, then held between 1 pixel and the full
			// image size.
			if(x + width > newSize.Width)
			{
				x = newSize.Width - width;
			}

			if(x < 0)
			{
				x = 0;
			}

			if(width > newSize.Width)
			{
				width = newSize.Width;
			}

			if(width < 1)
			{
				width = 1;
			}

			if(y + height > newSize.Height)
			{
				y = newSize.Height - height;
			}

			if(y < 0)
			{
				y = 0;
			}

			if(height > newSize.Height)
			{
				height = newSize.Height;
			}

			if(height < 1)
			{
				height = 1;
			}

			// The setter records the old Image size; it is then overwritten with the new size.
			this.ViewPort = new ViewPort((int)x, (int)y, (int)width, (int)height);

			this.prevImageSize = new Size(newSize.Width, newSize.Height);
		}
	}
	}
