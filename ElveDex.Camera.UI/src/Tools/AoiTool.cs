/*
 * Lets the user drag out a rectangular area of interest on a video preview and then edit it
 * through a frame adorner. Attach starts drag-to-draw input when all four location values are near
 * zero; otherwise it rebuilds the frame control for the stored region. While the user drags, a
 * rubber-band rectangle is drawn. When the final two points arrive, the region is stored in image
 * coordinates and the rectangle gives way to the frame control. The Location properties are shared
 * with that control through two-way bindings and are rescaled when the frame resolution changes,
 * while the toggle command sets or clears the renderer viewport.
 */
using System.Reactive;
using System.Windows;
using System.Windows.Input;
using Catel.Collections;
using Catel.MVVM;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.UI.Controls.Aoi;
using ElveDex.Common;
using ElveDex.Common.Functional;
using System;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using System.Windows.Shapes;

namespace ElveDex.Camera.UI.Tools
{
	public class AoiTool : VideoPreviewEditorToolBase, INotifyPropertyChanged
	{
		/// <summary>
		/// Configuration means the frame control is shown for editing; Active means the viewport
		/// was applied from the toggle and the control removed.
		/// </summary>
		private enum AoiState
		{
			Off = 0,
			Configuration,
			Active
		}

		private IVideoPreviewEditorToolContext toolContext;
		private AoiFrameControl aoiControl;
		private IDisposable adornerSubscription;
		private IDisposable addItemSubscription;
		private AoiState state;
		/// <summary>
		/// Last known image size, used as the old size when the resolution changes so the location
		/// values can be rescaled proportionally.
		/// </summary>
		private Size canvasSize;
		private double locationX;
		private double locationY;
		private double locationWidth;
		private double locationHeight;

		/// <summary>
		/// Location values are in image pixels, since the drawn points are checked against the
		/// image rectangle before being stored. The setter raises PropertyChanged even when the
		/// value is unchanged, which pushes it to the bound frame control.
		/// </summary>
		public double LocationX
		{
			get { return locationX; }
			set
			{
				locationX = value;
				OnPropertyChanged("LocationX");
			}
		}

		public double LocationY
		{
			get { return locationY; }
			set
			{
				locationY = value;
				OnPropertyChanged("LocationY");
			}
		}

		public double LocationWidth
		{
			get { return locationWidth; }
			set
			{
				locationWidth = value;
				OnPropertyChanged("LocationWidth");
			}
		}

		public double LocationHeight
		{
			get { return locationHeight; }
			set
			{
				locationHeight = value;
				OnPropertyChanged("LocationHeight");
			}
		}

		public ICommand ToggleAoiCommand { get; private set; }


		public AoiTool()
		{
			ToggleAoiCommand = new Command<bool>(ToggleAoiCommandExecute);
		}


		/// <summary>
		/// True switches to Active, removes the frame control and hands the renderer a viewport
		/// truncated to whole pixels (LocationX 10.7 becomes 10); false switches to Off and clears
		/// the viewport.
		/// </summary>
		private void ToggleAoiCommandExecute(bool e)
		{
			this.state = e ? AoiState.Active : AoiState.Off;
			UpdateAoiControlState();

            var renderer = toolContext == null ? null : toolContext.Renderer;
		    if (renderer != null)
            {
                renderer.ViewPort = e
                ? new ViewPort((int)LocationX, (int)LocationY, (int)LocationWidth, (int)LocationHeight)
                : null;
            }
		}

		/// <summary>
		/// The adorner is removed before bindings are cleared and the control disposed, so the
		/// control stops writing back into the location properties before it goes away. This relies
		/// on toolContext being set, which holds because the control is only created inside Attach.
		/// </summary>
		private void RemoveAoiFrameControl()
		{
			if (aoiControl != null)
			{
				toolContext.AdornerService.RemoveAdorner(aoiControl);
				BindingOperations.ClearAllBindings(aoiControl);
				aoiControl.Dispose();
				aoiControl = null;
			}
		}


		/// <summary>
		/// A null context returns null instead of a disposable, so callers get nothing to undo.
		/// </summary>
		public override IDisposable Attach(IVideoPreviewEditorToolContext context)
		{
			if (context == null)
			{
				return null;
			}

			this.toolContext = context;
			this.toolContext.ScaleChanged += this.context_ScaleChanged;

			// All four values near zero means no region has been stored yet, so the user must draw
			// one.
			if (MathHelper.ApproximateEqual(this.LocationX, 0) &&
				MathHelper.ApproximateEqual(this.LocationY, 0) &&
				MathHelper.ApproximateEqual(this.LocationWidth, 0) &&
				MathHelper.ApproximateEqual(this.LocationHeight, 0))
			{
				// The cursor pushed here is popped either when drawing completes or by the detach
				// disposable, never both, because each path checks or clears addItemSubscription.
				toolContext.PushCursor(Cursors.Cross);
				toolContext.IsToolInputSurfaceActive = true;

				// Image-space points are multiplied by the current scale to place the preview
				// rectangle. For example, points (10,20) and (50,5) at scale 2 give left 20, top
				// 10, width 80 and height 30.
				this.adornerSubscription = this.GetAdornerPoints<Rectangle>(toolContext, this.CreateAdorner, this.Complete).Subscribe(data =>
					{
						var scaleX = toolContext.ScaleX;
						var scaleY = toolContext.ScaleY;
						var rectangle = data.Adorner;

                        var points = data.Points.Reverse().ToArray();
						var p1 = points[0].Point;
						var p2 = points[1].Point;

						var left = Math.Min(p1.X, p2.X) * scaleX;
						var top = Math.Min(p1.Y, p2.Y) * scaleY;

						rectangle.Width = Math.Abs(p1.X - p2.X) * scaleX;
						rectangle.Height = Math.Abs(p1.Y - p2.Y) * scaleY;

						toolContext.AdornerService.AddAdorner(rectangle, left, top);
					});

				// A zero-size click, a missing image or a point outside the image is ignored, and
				// the subscription stays live so the user can draw again.
				this.addItemSubscription = this.GetFinalPoints(toolContext, this.Complete).Subscribe(x =>
					{
						var points = x.Select(y => y.Point).Reverse().ToArray();

						if (points[0] == points[1])
						{
							return;
						}

						BitmapSource image = toolContext.Image;
						if (image == null)
						{
							return;
						}

						var imageRect = new Rect(0, 0, image.Width, image.Height);
                        if (!imageRect.Contains(points[0]) || !imageRect.Contains(points[1]))
                        {
                            return;
                        }

						// Rect built from two corners normalises them, so (50,5) and (10,20) give
						// X 10, Y 5, width 40 and height 15.
						var region = new Rect(points[0], points[1]);
						this.LocationX = region.X;
						this.LocationY = region.Y;
						this.LocationWidth = region.Width;
						this.LocationHeight = region.Height;

						aoiControl = this.CreateAoiFrameControl();
						this.state = AoiState.Configuration;

						toolContext.AdornerService.AddAdorner(aoiControl, 0, 0);
						this.SetupAoiControlbindings(toolContext);

						// Recorded so that a later resolution change scales from this image size.
						this.canvasSize = new Size(image.Width, image.Height);
					    var renderer = toolContext.Renderer;
					    if (renderer != null)
					    {
					        renderer.FrameResolutionChanged += Renderer_FrameResolutionChanged;
					    }

					    // Applies the current scale at once instead of waiting for the next
					    // ScaleChanged event.
					    this.context_ScaleChanged(toolContext, EventArgs.Empty);

						// Drawing happens once per attach, and nulling addItemSubscription tells
						// the detach disposable not to pop the cursor a second time.
						if (this.addItemSubscription != null)
						{
							this.addItemSubscription.Dispose();
							this.addItemSubscription = null;
						}

						if (this.adornerSubscription != null)
						{
							this.adornerSubscription.Dispose();
							this.adornerSubscription = null;
						}

						toolContext.IsToolInputSurfaceActive = false;
						toolContext.PopCursor();
						aoiControl.Focusable = true;
						aoiControl.Focus();
					});
			}
			else
			{
				// A stored region exists. Off is promoted to Configuration, while Active keeps its
				// viewport and gets no frame control.
				RemoveAoiFrameControl();
				if (this.state == AoiState.Off)
				{
					state = AoiState.Configuration;
				}

				if (state == AoiState.Configuration)
				{
					// The region is rescaled from the size recorded at the last attach to the
					// current image size before the control is bound to it.
					var oldSize = this.canvasSize;
					var image = toolContext.Image;
					if (image == null)
					{
						return null;
					}

					this.canvasSize = new Size(image.Width, image.Height);
					this.FrameResolutionChanged(oldSize, canvasSize);

				    var renderer = toolContext.Renderer;
				    if (renderer != null)
				    {
				        renderer.FrameResolutionChanged += Renderer_FrameResolutionChanged;
				    }

					aoiControl = this.CreateAoiFrameControl();

					toolContext.AdornerService.AddAdorner(aoiControl, 0, 0);
					this.SetupAoiControlbindings(toolContext);
					this.context_ScaleChanged(toolContext, EventArgs.Empty);
					aoiControl.Focusable = true;
					aoiControl.Focus();
				}
			}

			// Undoes everything Attach set up and resets the state to Off, so the next Attach
			// starts from a known state.
			return Disposable.Create(
				() =>
					{
						// A live addItemSubscription means drawing never finished, so the input
						// surface and cursor are still in drawing mode.
						if (this.addItemSubscription != null)
						{
							this.addItemSubscription.Dispose();
							this.addItemSubscription = null;

							if (this.adornerSubscription != null)
							{
								this.adornerSubscription.Dispose();
								this.adornerSubscription = null;
							}

							toolContext.IsToolInputSurfaceActive = false;
							toolContext.PopCursor();
						}

						RemoveAoiFrameControl();

						if (toolContext != null)
						{
                            toolContext.ScaleChanged -= this.context_ScaleChanged;

						    var renderer = toolContext.Renderer;
						    if (renderer != null)
						    {
						        renderer.ViewPort = null;
						        renderer.FrameResolutionChanged -= this.Renderer_FrameResolutionChanged;
						    }
						}

						this.state = AoiState.Off;
					});
		}

		/// <summary>
		/// Events without a new size are ignored, and canvasSize is updated before rescaling so
		/// that consecutive changes chain correctly.
		/// </summary>
		private void Renderer_FrameResolutionChanged(object sender, ElveDex.Camera.Interfaces.SizeChangedEventArgs e)
		{
			if (!e.NewValue.HasValue)
			{
				return;
			}

			var newSize = e.NewValue.Value;
			var oldSize = this.canvasSize;
			this.canvasSize = newSize;

			FrameResolutionChanged(oldSize, newSize);
		}

		/// <summary>
		/// Each location value becomes a fraction of the old size and is then multiplied by the new
		/// size; a zero old dimension yields fraction 1. For example, going from 640x480 to
		/// 1280x960 turns X 64 (0.1) into 128 and width 320 into 640.
		/// </summary>
		private void FrameResolutionChanged(Size oldSize, Size newSize)
		{
			if (MathHelper.ApproximateEqual(newSize.Width, oldSize.Width) &&
				MathHelper.ApproximateEqual(newSize.Height, oldSize.Height))
			{
				return;
			}

			var oldX = MathHelper.ApproximateEqual(oldSize.Width, 0) ? 1 : this.LocationX / oldSize.Width;
			var oldY = MathHelper.ApproximateEqual(oldSize.Height, 0) ? 1 : this.LocationY / oldSize.Height;
			var oldWidth = MathHelper.ApproximateEqual(oldSize.Width, 0) ? 1 : this.LocationWidth / oldSize.Width;
			var oldHeight = MathHelper.ApproximateEqual(oldSize.Height, 0) ? 1 : this.LocationHeight / oldSize.Height;

			// The control's canvas is widened before the location grows and narrowed after it
			// shrinks, so at each step the location values fit the canvas set on the control. The
			// same ordering applies to height below.
			if (aoiControl != null && newSize.Width > oldSize.Width)
			{
				aoiControl.CanvasWidth = newSize.Width;
			}

			this.LocationX = oldX * newSize.Width;
			this.LocationWidth = oldWidth * newSize.Width;

			if (aoiControl != null && newSize.Width <= oldSize.Width)
			{
				aoiControl.CanvasWidth = newSize.Width;
			}

			if (aoiControl != null && newSize.Height > oldSize.Height)
			{
				aoiControl.CanvasHeight = newSize.Height;
			}

			this.LocationY = oldY * newSize.Height;
			this.LocationHeight = oldHeight * newSize.Height;

			if (aoiControl != null && newSize.Height < oldSize.Height)
			{
				aoiControl.CanvasHeight = newSize.Height;
			}
		}

		/// <summary>
		/// Both Off and Active remove the frame control; only Configuration leaves it in place.
		/// </summary>
		private void UpdateAoiControlState()
		{
			switch (this.state)
			{
				case AoiState.Off:
					RemoveAoiFrameControl();
					break;

				case AoiState.Active:
					RemoveAoiFrameControl();
					break;

				case AoiState.Configuration:
					break;
			}
		}

		/// <summary>
		/// Canvas size follows the image one way, while the location values bind two way, so
		/// dragging the frame updates this tool and rescaling updates the frame.
		/// </summary>
		private void SetupAoiControlbindings(IVideoPreviewEditorToolContext context)
		{
			aoiControl.SetBinding(AoiFrameControl.CanvasHeightProperty, new Binding("Height") { Source = context.Image, Mode = BindingMode.OneWay });
			aoiControl.SetBinding(AoiFrameControl.CanvasWidthProperty, new Binding("Width") { Source = context.Image, Mode = BindingMode.OneWay });
			aoiControl.SetBinding(AoiFrameControl.LocationXProperty, new Binding("LocationX") { Source = this, Mode = BindingMode.TwoWay });
			aoiControl.SetBinding(AoiFrameControl.LocationYProperty, new Binding("LocationY") { Source = this, Mode = BindingMode.TwoWay });
			aoiControl.SetBinding(AoiFrameControl.LocationWidthProperty, new Binding("LocationWidth") { Source = this, Mode = BindingMode.TwoWay });
			aoiControl.SetBinding(AoiFrameControl.LocationHeightProperty, new Binding("LocationHeight") { Source = this, Mode = BindingMode.TwoWay });
			aoiControl.SetBinding(AoiFrameControl.ToggleAoiCommandProperty, new Binding("ToggleAoiCommand") { Source = this, Mode = BindingMode.OneWay });
		}

		/// <summary>
		/// Attach also calls this directly with toolContext as sender, so the sender cast holds on
		/// that path.
		/// </summary>
		private void context_ScaleChanged(object sender, EventArgs e)
		{
			if (aoiControl != null)
			{
				aoiControl.ScaleX = ((IVideoPreviewEditorToolContext)sender).ScaleX;
				aoiControl.ScaleY = ((IVideoPreviewEditorToolContext)sender).ScaleY;
			}
		}

		private Rectangle CreateAdorner(IVideoPreviewEditorToolContext context)
		{
			return new Rectangle
			{
				Stroke = AoiFrameControl.BorderBrush2,
				StrokeThickness = 1
			};
		}

		private AoiFrameControl CreateAoiFrameControl()
		{
			return new AoiFrameControl() ;
		}

		/// <summary>
		/// Appends a commit point once the list holds at least two points and its head is Fixed;
		/// otherwise returns the list unchanged.
		/// </summary>
		private FunctionalList<PointInfo> Complete(FunctionalList<PointInfo> list)
		{
			if (list.Count >= 2 && list.Head.Type == PointType.Fixed)
			{
				return list.Add(PointInfo.Commit());
			}
			return list;
		}

		public event PropertyChangedEventHandler PropertyChanged;

		private void OnPropertyChanged(string propertyName = null)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
