/*
 * Forms the base for renderers that receive frames from the camera and draw them on the WPF
 * composition thread. Render(IFrame) stores a frame in a shared slot with interlocked operations,
 * but only while a refresh is requested. The CompositionTarget.Rendering handler reads that slot,
 * detects size or format changes and hands the frame to the abstract OnRendering. Subclasses call
 * Invalidate to request the next frame, so frames arriving in between are counted but dropped. The
 * handler is attached only while StartRendering has been called and IsVisible is true.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Media;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.Internal.Annotations;
using SizeChangedEventArgs = ElveDex.Camera.Interfaces.SizeChangedEventArgs;

namespace ElveDex.Camera.Rendering
{
	public abstract class RendererBase : IRenderer
	{

		private const int DisplayFrameCounterFrames = 30;
		private const int AcquisitionFrameCounterFrames = 30;

		private readonly FpsCounter displayFpsCounter;
		private readonly FpsCounter acquisitionFpsCounter;

		private TimeSpan previousRenderingTime = TimeSpan.Zero;
		private IRenderingFrame currentFrame;
		private volatile bool isRendering;
		private volatile bool isVisible;
		/// <summary>
		/// 1 lets the next incoming frame be stored; Render resets it to 0, and Invalidate or Clear
		/// set it back, so at most one frame is taken per request.
		/// </summary>
		private int refreshRequired = 1;

		protected RendererBase()
		{
			this.displayFpsCounter = new FpsCounter(DisplayFrameCounterFrames);
			this.displayFpsCounter.FpsChanged += (s, e) => this.OnPropertyChanged(nameof(this.DisplayFramesPerSecond));

			this.acquisitionFpsCounter = new FpsCounter(AcquisitionFrameCounterFrames);
			this.acquisitionFpsCounter.FpsChanged += (s, e) => this.OnPropertyChanged(nameof(this.AcquisitionFramesPerSecond));
		}

		public abstract ImageSource Image { get; }

		/// <summary>
		/// CompareExchange with null for both values never changes the field; it only reads it
		/// atomically.
		/// </summary>
		public virtual IRenderingFrame RenderingFrame => Interlocked.CompareExchange(ref this.currentFrame, null, null);

		public virtual int DisplayFramesPerSecond => this.displayFpsCounter.Fps;

		public virtual int AcquisitionFramesPerSecond => this.acquisitionFpsCounter.Fps;

		public abstract ViewPort ViewPort { get; set; }

		public bool IsVisible
		{
			get
			{
				return this.isVisible;
			}

			set
			{
				if(this.isVisible != value)
				{
					this.isVisible = value;

					if(this.isVisible)
					{
						this.StartRenderingCore();
					}
					else
					{
						this.StopRenderingCore();
					}
				}
			}
		}

		public void Dispose()
		{
			this.Dispose(true);
		}

		public virtual void StartRendering()
		{
			this.isRendering = true;
			this.StartRenderingCore();
		}

		public virtual void Render(IFrame frame)
		{
			if(!this.isVisible)
			{
				return;
			}

			if(frame == null)
			{
				return;
			}

			// Counted before the refresh check, so it measures every incoming frame, not only the
			// displayed ones.
			this.acquisitionFpsCounter.NewFrame();

			// Atomically takes the refresh token; if it was already 0, a stored frame is still
			// waiting to be drawn and this one is dropped.
			if(Interlocked.CompareExchange(ref this.refreshRequired, 0, 1) == 0)
			{
				return;
			}

			IRenderingFrame newRenderingFrame = new RenderingFrame(frame);
			Interlocked.Exchange(ref this.currentFrame, newRenderingFrame);
		}

		public abstract void Render(IRenderingFrame frame, out System.Windows.Media.Imaging.BitmapSource b);

		public virtual void StopRendering()
		{
			this.isRendering = false;
			this.StopRenderingCore();
		}

		public virtual void Clear()
		{
			Interlocked.Exchange(ref this.currentFrame, null);
			Interlocked.Exchange(ref this.refreshRequired, 1);
			this.OnPropertyChanged(nameof(this.Image));
		}

		protected virtual void Dispose(bool disposing)
		{
			if(disposing)
			{
				this.Clear();
				CompositionTarget.Rendering -= this.OnRendering;
			}
		}

		protected abstract void OnRendering(IRenderingFrame frame, TimeSpan renderingTime, bool sizeChanged);

		protected void Invalidate()
		{
			Interlocked.Exchange(ref this.refreshRequired, 1);
		}

		protected IRenderingFrame PreviousRenderingFrame { get; set; }

		private void OnRendering(object sender, EventArgs e)
		{
			if(!this.isVisible)
			{
				return;
			}

			TimeSpan renderingTime = ((RenderingEventArgs)e).RenderingTime;

			// WPF can raise Rendering several times for the same frame time, so repeats are
			// skipped.
			if(renderingTime == this.previousRenderingTime)
			{
				return;
			}

			this.previousRenderingTime = renderingTime;

			IRenderingFrame frame = this.RenderingFrame;

			// No new frame was stored since the last draw.
			if(frame == null || frame == this.PreviousRenderingFrame)
			{
				return;
			}

			// A pixel format change counts as a size change too, so subclasses rebuild their
			// bitmaps; the first frame reports a null old size, e.g. null then 640x480.
			bool sizeChanged = this.PreviousRenderingFrame == null || this.PreviousRenderingFrame.Height != frame.Height || this.PreviousRenderingFrame.Width != frame.Width || this.PreviousRenderingFrame.PixelFormat != frame.PixelFormat;

			if(sizeChanged)
			{
				Size? oldSize = null;

				if(this.PreviousRenderingFrame != null)
				{
					oldSize = new Size(this.PreviousRenderingFrame.Width, this.PreviousRenderingFrame.Height);
				}

				var newSize = new Size(frame.Width, frame.Height);

				this.OnFrameResolutionChanged(new SizeChangedEventArgs(oldSize, newSize));
			}

			this.OnRendering(frame, renderingTime, sizeChanged);
			this.PreviousRenderingFrame = frame;

			this.displayFpsCounter.NewFrame();
		}

		private void StartRenderingCore()
		{
			if(this.isVisible && this.isRendering)
			{
				CompositionTarget.Rendering += this.OnRendering;
			}
		}

		private void StopRenderingCore()
		{
			// Detaches as soon as either condition fails; removing a handler that is not attached
			// has no effect.
			if(!this.isVisible || !this.isRendering)
			{
				CompositionTarget.Rendering -= this.OnRendering;
			}
		}

		public event EventHandler ViewPortChanged;

		private void OnViewPortChanged()
		{
			this.ViewPortChanged?.Invoke(this, EventArgs.Empty);
		}

		public event EventHandler<SizeChangedEventArgs> FrameResolutionChanged;

		protected virtual void OnFrameResolutionChanged(SizeChangedEventArgs e)
		{
			this.FrameResolutionChanged?.Invoke(this, e);
		}

		[NotifyPropertyChangedInvocator]
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		public event PropertyChangedEventHandler PropertyChanged;

	}
}
