/*
 * Base for renderers that turn grab results into a WPF ImageSource. Render converts each
 * successful frame to BGRA and publishes it as the current image, but only after the previous
 * frame has been drawn. The CompositionTarget.Rendering handler picks up that image once per frame
 * and passes it to the derived OnRendering, which calls Invalidate to reopen the gate. Frames are
 * handed across through Interlocked fields, so frames arriving faster than the display draws are
 * dropped but still counted for the acquisition rate. Rendering runs only while StartRendering has
 * been called and IsVisible is true.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Media;
using System.Windows.Threading;
using Basler.Pylon.Controls.Common;
using Basler.Pylon.Controls.Common.ImageProcessing;
using Basler.Pylon.Controls.Common.Internal;

namespace Basler.Pylon.Controls.WPF
{
	internal abstract class RendererBase : DispatcherObject, IRenderer
	{
		private const int DisplayFrameCounterFrames = 30;
		private const int AcquisitionFrameCounterFrames = 30;

		private readonly FpsCounter displayFpsCounter;
		private readonly FpsCounter acquisitionFpsCounter;

		private TimeSpan previousRenderingTime;

		private IImage currentImage;
		private readonly PixelDataConverter converter;
		private volatile bool isRendering;
		private volatile bool isVisible;

		/// <summary>
		/// A value of 1 means the display is ready for a new frame; starting at 1 lets the first
		/// frame through.
		/// </summary>
		private int refreshRequired = 1;
		private readonly IBufferProvider bufferProvider = new CircularBufferProvider(4);

		public event PropertyChangedEventHandler PropertyChanged;

		public abstract ImageSource Image { get; }

		protected RendererBase()
		{
			this.converter = new PixelDataConverter
			{
				OutputPixelFormat = PixelType.BGRA8packed
			};

			this.displayFpsCounter = new FpsCounter(DisplayFrameCounterFrames);
			this.displayFpsCounter.FpsChanged += (s, e) => this.OnPropertyChanged("DisplayFramesPerSecond");

			this.acquisitionFpsCounter = new FpsCounter(AcquisitionFrameCounterFrames);
			this.acquisitionFpsCounter.FpsChanged += (s, e) => this.OnPropertyChanged("AcquisitionFramesPerSecond");
		}

		public virtual IImage NativeImage
		{
			get
			{
				// CompareExchange with null and null only reads the reference atomically and never
				// changes it.
				return Interlocked.CompareExchange(ref this.currentImage, null, null);
			}
		}

		public virtual int DisplayFramesPerSecond
		{
			get
			{
				return this.displayFpsCounter.Fps;
			}
		}

		public virtual int AcquisitionFramesPerSecond
		{
			get
			{
				return this.acquisitionFpsCounter.Fps;
			}
		}

		public bool IsVisible
		{
			get
			{
				return isVisible;
			}
			set
			{
				if (isVisible != value)
				{
					isVisible = value;

					if (isVisible)
					{
						StartRenderingCore();
					}
					else
					{
						StopRenderingCore();
					}
				}
			}
		}

		protected IImage PreviousImage { get; set; }

		public void Dispose()
		{
			Dispose(true);
		}

		public virtual void StartRendering()
		{
			this.isRendering = true;
			StartRenderingCore();
		}

		public void Render(IGrabResult grabResult)
		{
			if (!this.isVisible)
			{
				return;
			}

			if (!grabResult.GrabSucceeded ||
				grabResult.PixelData == null)
			{
				return;
			}

			this.acquisitionFpsCounter.NewFrame();

			// Atomically takes the gate. If it was 1, it becomes 0 and this frame is converted. If
			// it was already 0, the last frame is not drawn yet, so this one is dropped after
			// being counted.
			if (Interlocked.CompareExchange(ref this.refreshRequired, 0, 1) == 0)
			{
				return;
			}

			var size = this.converter.GetBufferSizeForConversion(grabResult);
			var buffer = this.bufferProvider.GetBuffer(size);
			this.converter.Convert(buffer, grabResult);

			var image = new PylonImage(buffer, grabResult.Width, grabResult.Height, 0, PixelType.BGRA8packed, ImageOrientation.TopDown);
			Interlocked.Exchange(ref this.currentImage, image);
		}

		public virtual void StopRendering()
		{
			this.isRendering = false;
			StopRenderingCore();
		}

		public virtual void Clear()
		{
			Interlocked.Exchange(ref this.currentImage, null);
			// Reopening the gate lets the next Render publish a frame. Otherwise the gate could
			// stay at 0, because with no image nothing reaches the derived Invalidate.
			Interlocked.Exchange(ref refreshRequired, 1);
			OnPropertyChanged("Image");
		}

		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				CompositionTarget.Rendering -= OnRendering;

				((IDisposable)this.bufferProvider).Dispose();
			}
		}

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			var eh = this.PropertyChanged;
			if (eh != null)
			{
				eh(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		protected void Invalidate()
		{
			Interlocked.Exchange(ref this.refreshRequired, 1);
		}

		protected abstract void OnRendering(IImage image, TimeSpan renderingTime, bool sizeChanged);

		private void OnRendering(object sender, EventArgs e)
		{
			if (!this.isVisible)
			{
				return;
			}

			var renderingEventArgs = (RenderingEventArgs)e;
			var renderingTime = renderingEventArgs.RenderingTime;
			// WPF can raise Rendering more than once for one frame; an unchanged RenderingTime
			// means this frame was already handled.
			if (renderingTime == this.previousRenderingTime)
			{
				return;
			}

			this.previousRenderingTime = renderingTime;

			var image = this.NativeImage;
			// Skips when nothing is published or this exact image was already drawn.
			if (image == null || ReferenceEquals(image, this.PreviousImage))
			{
				return;
			}

			// True for the first image and whenever width or height differs, telling the subclass
			// to reallocate its bitmap.
			var sizeChanged =
				this.PreviousImage == null ||
				this.PreviousImage.Height != image.Height ||
				this.PreviousImage.Width != image.Width;

			OnRendering(image, renderingTime, sizeChanged);

			this.PreviousImage = image;
			this.displayFpsCounter.NewFrame();
		}

		private void StartRenderingCore()
		{
			if (this.isVisible && this.isRendering)
			{
				// Removing first keeps the handler subscribed at most once, however often this
				// runs.
				CompositionTarget.Rendering -= OnRendering;
				CompositionTarget.Rendering += OnRendering;
			}
		}

		private void StopRenderingCore()
		{
			if (!this.isVisible || !this.isRendering)
			{
				// Unsubscribes through the dispatcher at Render priority, so the change is made on
				// this object's thread.
				Dispatcher.Invoke(DispatcherPriority.Render, new Action(() =>
				{
					CompositionTarget.Rendering -= OnRendering;
				}));
			}
		}
	}
}
