/*
 * Draws a small draggable handle for a graphic primitive and turns mouse drags on it into moves of
 * the selected primitives. The handle's Point comes from the element through GetPoint and is kept
 * in unscaled coordinates, while ScaleX and ScaleY, bound to the element, map it to screen space
 * when drawing and reading the mouse. A drag starts in OnMouseDown, which saves the start point
 * and the click's offset from the handle centre. OnMouseMove then calls ActionMove with the ids of
 * all selected primitives. OnMouseUp replays the final move through the undo manager, and Escape
 * puts the selection back at the start point. ActionMove must be assigned before any drag, and
 * GetGeometry, when set, replaces the default square.
 */
namespace ElveDex.Imaging.Controls
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading;
	using System.Threading.Tasks;
	using System.Windows;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Media;
	using ElveDex.Common.Services;
	using ElveDex.Common.Services.Undo;
	using ElveDex.Imaging.Models;
	using ElveDex.Imaging.Services;
	using ElveDex.Imaging.Tools;

	public class Adorner<T> : FrameworkElement, IAdorner where T : IGraphicPrimitiveControl
	{
		/// <summary>
		/// Used for both width and height unless dynamicSize binds them to the adorned element's
		/// size.
		/// </summary>
		private const double DefaultAdornerSize = 7;

		private static readonly Color GrayColor = Color.FromRgb(85, 85, 85);

		/// <summary>
		/// Handle position in the element's unscaled coordinates; OnRender multiplies it by ScaleX
		/// and ScaleY, and AffectsRender redraws on every change.
		/// </summary>
		public static readonly DependencyProperty PointProperty = DependencyProperty.Register(
			"Point",
			typeof(Point),
			typeof(Adorner<T>),
			new FrameworkPropertyMetadata(new Point(0, 0), FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty ScaleXProperty = DependencyProperty.Register(
			"ScaleX",
			typeof(double),
			typeof(Adorner<T>),
			new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

		public static readonly DependencyProperty ScaleYProperty = DependencyProperty.Register(
			"ScaleY",
			typeof(double),
			typeof(Adorner<T>),
			new FrameworkPropertyMetadata(1.0, FrameworkPropertyMetadataOptions.AffectsRender));

		/// <summary>
		/// When true the handle is filled with fillBrush, otherwise with light gray.
		/// </summary>
		public static readonly DependencyProperty IsPrimaryProperty = DependencyProperty.Register(
			"IsPrimary",
			typeof(bool),
			typeof(Adorner<T>),
			new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsRender));

		private readonly Brush fillSecondaryBrush = Brushes.LightGray;

		/// <summary>
		/// Replaced in the constructor by a custom cursor loaded from resources.
		/// </summary>
		private readonly Cursor resizingCursor = Cursors.None;

		private readonly Cursor movingCursor = Cursors.None;

		/// <summary>
		/// Resource key whose localized text names the undo entry; the constructor sets it, and
		/// subclasses can change it.
		/// </summary>
		protected string actionName;

		private Pen borderPen = new Pen(new SolidColorBrush(GrayColor), 1);

		private Brush fillBrush = Brushes.White;

		private Color borderColor = Colors.Black;

		private Color fillColor = Colors.White;

		private bool undoManagerEnabled = true;

		/// <summary>
		/// Unscaled distance from the mouse press to Point, added to later mouse positions so the
		/// handle does not jump under the cursor; it is reset on mouse up.
		/// </summary>
		private Point centerOffset = new Point(0, 0);

		/// <summary>
		/// Point of the element when the drag began, read back by the undo entry and by Escape.
		/// </summary>
		private Point startPoint;

		/// <summary>
		/// Cursor before the drag, restored on mouse up or Escape.
		/// </summary>
		private Cursor originCursor;

		public Adorner(IImageEditorServices imageEditorServices, T adornedElement, Func<T, Point> getPoint, bool dynamicSize = false)
		{
			this.Cursor = Cursors.SizeAll;
			this.resizingCursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/Resize.cur");
			this.movingCursor = ImageEditorToolBase.GetCustomCursor("pack://application:,,,/ElveDex.Resources;component/Cursors/Move.cur");
			this.ImageEditorServices = imageEditorServices;
			this.AdornedElement = adornedElement;
			this.GetPoint = getPoint;
			// Reads the first Point, so GetPoint must already be assigned above.
			this.Move();

			this.MoveDirections = MoveDirection.Both;

			// We do not need to clean up these bindings since the adorner
			// always has the same lifetime as the adorned element.
			// Apart from this, both are DependencyObject instances anyway.
			this.SetBinding(ScaleXProperty, new Binding("ScaleX") { Source = adornedElement });
			this.SetBinding(ScaleYProperty, new Binding("ScaleY") { Source = adornedElement });

			this.Width = this.Height = DefaultAdornerSize;

			if (dynamicSize)
			{
				this.SetBinding(WidthProperty, new Binding("Width") { Source = adornedElement });
				this.SetBinding(HeightProperty, new Binding("Height") { Source = adornedElement });
			}

			this.Focusable = true;
			this.actionName = "UndoRedoSize";
			// Turns off arrow-key directional navigation for this element, which takes focus
			// during a drag so it can receive Escape.
			KeyboardNavigation.SetDirectionalNavigation(this, KeyboardNavigationMode.None);
		}

		public T AdornedElement { get; set; }

		public GraphicPrimitiveModelBase AdornedElementModel => this.AdornedElement.Model;

		public IImageEditorServices ImageEditorServices { get; set; }

		public Func<T, Point> GetPoint { get; set; }

		/// <summary>
		/// Receives the element, the ids of the selected primitives and the target point; it is
		/// called on each mouse move, on mouse up, from undo and redo, and on Escape, and is not
		/// null-checked.
		/// </summary>
		public Action<T, HashSet<Guid>, Point> ActionMove { get; set; }

		/// <summary>
		/// Optional: takes the scaled point and half the pen thickness and returns the handle
		/// outline plus guidelines for pixel snapping.
		/// </summary>
		public Func<Point, double, Tuple<Geometry, GuidelineSet>> GetGeometry { get; set; }

		/// <summary>
		/// Flag set limiting which axes follow the mouse; an axis without its flag keeps its
		/// current value.
		/// </summary>
		public MoveDirection MoveDirections { get; set; }

		public Point Point
		{
			get => (Point)this.GetValue(PointProperty);
			set => this.SetValue(PointProperty, value);
		}

		public double ScaleX
		{
			get => (double)this.GetValue(ScaleXProperty);
			set => this.SetValue(ScaleXProperty, value);
		}

		public double ScaleY
		{
			get => (double)this.GetValue(ScaleYProperty);
			set => this.SetValue(ScaleYProperty, value);
		}

		public bool IsPrimary
		{
			get => (bool)this.GetValue(IsPrimaryProperty);
			set => this.SetValue(IsPrimaryProperty, value);
		}

		public Color BorderColor
		{
			get => borderColor;
			set
			{
				borderColor = value;
				// The new pen is used on the next render; this setter does not invalidate the
				// visual.
				borderPen = new Pen(new SolidColorBrush(borderColor), 1);
			}
		}

		public Color FillColor
		{
			get => fillColor;
			set
			{
				fillColor = value;
				fillBrush = new SolidColorBrush(fillColor);
			}
		}

		public bool UndoManagerEnabled
		{
			get => undoManagerEnabled;
			set => undoManagerEnabled = value;
		}

		public void Move()
		{
			// Call after the element changes so the handle follows it.
			this.Point = this.GetPoint(this.AdornedElement);
			this.InvalidateVisual();
		}

		protected override void OnRender(DrawingContext drawingContext)
		{
			base.OnRender(drawingContext);
			// Half the pen width, so the guidelines snap a 1-unit border onto whole pixels (offset
			// 0.5).
			double offset = this.borderPen.Thickness / 2;

			if (this.GetGeometry != null)
			{
				var result = this.GetGeometry(new Point(this.ScaleX * this.Point.X, this.ScaleY * this.Point.Y), offset);

				drawingContext.PushGuidelineSet(result.Item2);
				// A transparent 5-wide pen draws nothing visible but still makes the geometry
				// hit-testable for the mouse.
				Pen sensPen = new Pen(Brushes.Transparent, 5);
				drawingContext.DrawGeometry(null, sensPen, result.Item1);
			}
			else
			{
				// The square is centred on the scaled point: Point (10,20), scale 2 and size 7
				// give left 16.5, top 36.5.
				Rect rect = new Rect(
					(this.ScaleX * this.Point.X) - (this.Width / 2),
					(this.ScaleY * this.Point.Y) - (this.Height / 2),
					this.Width,
					this.Height);

				var guidelines = new GuidelineSet();
				guidelines.GuidelinesX.Add(rect.Left + offset);
				guidelines.GuidelinesX.Add(rect.Right + offset);
				guidelines.GuidelinesY.Add(rect.Top + offset);
				guidelines.GuidelinesY.Add(rect.Bottom + offset);
				drawingContext.PushGuidelineSet(guidelines);

				drawingContext.DrawRectangle(this.IsPrimary ? this.fillBrush : this.fillSecondaryBrush, this.borderPen, rect);
			}
		}

		/// <inheritdoc />
		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			// A double click only forwards to elements implementing IDoubleClickAction and starts
			// no drag.
			if (e.ClickCount == 2)
			{
				if (this.AdornedElement is IDoubleClickAction doubleClickAction)
				{
					doubleClickAction.ActionByDoubleClick();
				}
			}
			else
			{
				// Focus lets OnKeyDown see Escape while dragging.
				this.Focus();

				// Begin dragging
				// We need to save startPoint here because we need to save value from ImageEditorServices without scale
				this.startPoint = this.GetPoint(AdornedElement);
				this.AdornedElement.IsMoving = true;
				Mouse.Capture(this);

				this.originCursor = this.Cursor;

				// Assume Cursors.SizeAll is default adorner cursor
				if (this.originCursor == Cursors.SizeAll)
				{
					// The default SizeAll cursor becomes the resize cursor, the four directional
					// sizing cursors stay as they are, and any other cursor becomes the move
					// cursor.
					this.Cursor = this.resizingCursor;
				}
				else if (this.originCursor != Cursors.SizeNESW &&
				         this.originCursor != Cursors.SizeNS &&
				         this.originCursor != Cursors.SizeNWSE &&
				         this.originCursor != Cursors.SizeWE)
				{
					this.Cursor = this.movingCursor;
				}

				// Compute offset
				var startPoint = e.GetPosition(this);
				// Example: press at (4,2) with scale 2 gives local (2,1); with Point (10,20) the
				// offset becomes (8,19).
				var startPointLocal = new Point(startPoint.X / this.ScaleX, startPoint.Y / this.ScaleY);
				this.centerOffset.X = this.Point.X - startPointLocal.X;
				this.centerOffset.Y = this.Point.Y - startPointLocal.Y;

				e.Handled = true;
			}
		}

		/// <inheritdoc />
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (this.AdornedElement.IsMoving && Mouse.Captured == this)
			{
				var point = e.GetPosition(this);
				this.AdornerShift(point);
				e.Handled = true;
			}
		}

		/// <summary>
		/// Shifts a adorner to a point <paramref name="point"/>
		/// </summary>
		/// <param name="point">Point</param>
		private void AdornerShift(Point point)
		{
			// Continuing the example, moving the mouse to (6,2) gives X = 3 + 8 = 11 if horizontal
			// movement is allowed.
			this.Point = new Point(
				this.MoveDirections.HasFlag(MoveDirection.Horizontal)
					? point.X / this.ScaleX + this.centerOffset.X
					: this.Point.X,
				this.MoveDirections.HasFlag(MoveDirection.Vertical)
					? point.Y / this.ScaleY + this.centerOffset.Y
					: this.Point.Y);
			this.InvalidateVisual();

			var selectedModels = new HashSet<Guid>(this.ImageEditorServices.GetSelectedPrimitives().Select(x => x.Model.Id)
				.ToArray());
			// If ActionMove changes Point, the change is taken out of centerOffset so later
			// positions start from the adjusted point. The offset is then clamped to half the
			// handle size, keeping the cursor within the handle.
			var oldStartPoint = new Point(this.Point.X, this.Point.Y);
			this.ActionMove(this.AdornedElement, selectedModels, this.Point);
			var newStartPoint = new Point(this.Point.X, this.Point.Y);
			if (oldStartPoint.X != newStartPoint.X)
			{
				this.centerOffset.X -= oldStartPoint.X - newStartPoint.X;
				if (Math.Abs(this.centerOffset.X) > this.Width / 2)
				{
					this.centerOffset.X = this.Width * (this.centerOffset.X > 0 ? 0.5 : -0.5);
				}
			}
			if (oldStartPoint.Y != newStartPoint.Y)
			{
				this.centerOffset.Y -= oldStartPoint.Y - newStartPoint.Y;
				if (Math.Abs(this.centerOffset.Y) > this.Height / 2)
				{
					this.centerOffset.Y = this.Height * (this.centerOffset.Y > 0 ? 0.5 : -0.5);
				}
			}
		}

		/// <inheritdoc />
		protected override async void OnMouseUp(MouseButtonEventArgs e)
		{
			// Capture is released and the offset cleared even when no drag was in progress.
			this.centerOffset = new Point(0, 0);
			Mouse.Capture(null);
			if (this.AdornedElement.IsMoving)
			{
				this.AdornedElement.IsMoving = false;
				this.Cursor = this.originCursor;
				// Copied into locals because the undo delegates run later, after these fields may
				// have changed.
				var startPointLocal = this.startPoint;
				var id = this.AdornedElement.Model.Id;
				var selectedModels = new HashSet<Guid>(this.AdornedElement.ImageEditorServices.GetSelectedPrimitives().Select(x => x.Model.Id)
					.ToArray());

				if (this.UndoManagerEnabled)
				{
					// The first delegate moves to the point in its argument, first the drop point,
					// and returns the same ids paired with the drag start point. The second
					// delegate applies whatever tuple it is given. The primitive is looked up by
					// id on every call instead of keeping AdornedElement.
					await this.AdornedElement.ImageEditorServices.UndoManager.ExecuteAsync(
						this.AdornedElement.LanguageService.GetAssemblyResourcesString(this.actionName),
						ctx =>
						{
							var tuple = (Tuple<HashSet<Guid>, Point>)ctx;
							this.ActionMove(
								(T)this.ImageEditorServices.GetPrimitiveById(id),
								tuple.Item1,
								tuple.Item2);
							return new Tuple<HashSet<Guid>, Point>(selectedModels, startPointLocal);
						},
						ctx =>
						{
							var tuple = (Tuple<HashSet<Guid>, Point>)ctx;
							this.ActionMove(
								(T)this.ImageEditorServices.GetPrimitiveById(id),
								tuple.Item1,
								tuple.Item2);
						},
						new Tuple<HashSet<Guid>, Point>(selectedModels, this.Point));
				}
				else
				{
					// Without undo, the same final move is queued on the current synchronization
					// context, so it runs on the thread that handled the mouse.
					await Task.Factory.StartNew(
						x =>
						{
							var tuple = (Tuple<HashSet<Guid>, Point>)x;
							this.ActionMove(
								(T)this.ImageEditorServices.GetPrimitiveById(id),
								tuple.Item1,
								tuple.Item2);
						},
						new Tuple<HashSet<Guid>, Point>(selectedModels, this.Point),
						CancellationToken.None,
						TaskCreationOptions.None,
						TaskScheduler.FromCurrentSynchronizationContext());
				}
			}

			e.Handled = true;
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Escape during a drag puts the selection back at the drag start point.
			if (e.Key == Key.Escape && this.AdornedElement.IsMoving)
			{
				var selectedModels = new HashSet<Guid>(this.ImageEditorServices.GetSelectedPrimitives().Select(x => x.Model.Id).ToArray());
				// IsMoving is cleared afterwards, so the later mouse up skips the final move and
				// records no undo entry.
				this.ActionMove(this.AdornedElement, selectedModels, this.startPoint);
				this.AdornedElement.IsMoving = false;
				this.Cursor = this.originCursor;
			}

			base.OnKeyDown(e);
		}

		/// <summary>
		/// Flags: Both equals 3, and AdornerShift tests each axis with HasFlag.
		/// </summary>
		[Flags]
		public enum MoveDirection
		{
			None = 0,
			Vertical = 1,
			Horizontal = 2,
			Both = Vertical | Horizontal,
		}
	}
}
