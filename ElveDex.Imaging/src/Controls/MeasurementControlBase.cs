namespace ElveDex.Imaging.Controls
{
	#region using

	using ElveDex.Common.Exceptions;
	using ElveDex.Common.Models;
	using ElveDex.Common.Services;
	using ElveDex.Imaging.Models;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Media;

	#endregion using

	/// <summary>
	/// Base classes for measurement controls.
	/// </summary>
	/// <typeparam name="TModel">The type of the T model.</typeparam>
	/// <seealso cref="ElveDex.Imaging.Controls.GraphicPrimitiveControlBase{TModel}" />
	public abstract class MeasurementControlBase<TModel> : GraphicPrimitiveControlBase<TModel> where TModel : MeasurementModelBase
	{
		#region Constants

		/// <summary>
		/// The default size of adorners.
		/// </summary>
		private const double DefaultAdornerSize = 7;

		#endregion Constants

		#region Properties

		/// <summary>
		/// Gets the reference point for start draw info.
		/// </summary>
		/// <value>
		/// The reference point for start draw info.
		/// </value>
		public abstract Point ReferencePoint { get; }

		/// <summary>
		/// Gets or sets the calibration.
		/// </summary>
		/// <value>
		/// The calibration.
		/// </value>
		public CalibrationModel Calibration
		{
			get { return (CalibrationModel)GetValue(CalibrationProperty); }
			set { SetValue(CalibrationProperty, value); }
		}

		#endregion Properties

		#region Methods

		/// <summary>
		/// Draws the information.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		/// <param name="model">The model.</param>
		protected void DrawInfo(DrawingContext drawingContext, MeasurementModelBase model)
		{
			var startPoint = ReferencePoint;
			// When text is scaled, the offset stays in unscaled units because
			// DrawTextWithVerticalLine pushes a ScaleTransform of ScaleX, ScaleY around the text;
			// otherwise the point is scaled here. For example, reference X 100, offset 20 and
			// ScaleX 2 give 240 on screen either way.
			startPoint = !IsScaleText ? new Point((startPoint.X + ((MeasurementModelBase)Model).OffsetInfoX) * ScaleX, (startPoint.Y + ((MeasurementModelBase)Model).OffsetInfoY) * ScaleY) : new Point(startPoint.X + ((MeasurementModelBase)Model).OffsetInfoX, startPoint.Y + ((MeasurementModelBase)Model).OffsetInfoY);

			DrawInfo(drawingContext, startPoint);
		}

		/// <summary>
		/// Draws the information.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		/// <param name="startPoint">The start point.</param>
		protected void DrawInfo(DrawingContext drawingContext, Point startPoint)
		{
			var accumulatedTextWithPoints = new List<AccumulatedTextWithPoints>();

			AccumulatedTextWithPoints filename;
			if (((MeasurementModelBase)Model).InfoVisibility.IsVisible(InfoItemType.Name))
			{
				filename = GetAccumulatedTextWithPoints(((MeasurementModelBase)Model).UserId, startPoint);
				accumulatedTextWithPoints.Add(filename);
				// Each line moves the start point down by its own text height. The lines stack in
				// this fixed order, and the final startPoint marks the bottom of the block.
				startPoint.Y += filename.Text.Height;
			}

			if (Calibration != null)
			{
				var stringUnit = Calibration.Unit.GetShortDescription(languageService);

				// NaN marks a value the shape does not have, so that line is skipped even when its
				// visibility is on. Values are rounded to two decimals after scaling to real
				// units.
				if (!double.IsNaN(((MeasurementModelBase)Model).Length) && ((MeasurementModelBase)Model).InfoVisibility.IsVisible(InfoItemType.Length))
				{
					filename = GetAccumulatedTextWithPoints($"{languageService.GetAssemblyResourcesString("Length")}: {Math.Round(((MeasurementModelBase)Model).Length * Calibration.Coefficient, 2)}{stringUnit}", startPoint);
					accumulatedTextWithPoints.Add(filename);
					startPoint.Y += filename.Text.Height;
				}

				if (!double.IsNaN(((MeasurementModelBase)Model).Width) && ((MeasurementModelBase)Model).InfoVisibility.IsVisible(InfoItemType.Width))
				{
					filename = GetAccumulatedTextWithPoints($"{languageService.GetAssemblyResourcesString("Width")}: {Math.Round(((MeasurementModelBase)Model).Width * Calibration.Coefficient, 2)}{stringUnit}",
						startPoint);
					accumulatedTextWithPoints.Add(filename);
					startPoint.Y += filename.Text.Height;
				}

				if (!double.IsNaN(((MeasurementModelBase)Model).Height) && ((MeasurementModelBase)Model).InfoVisibility.IsVisible(InfoItemType.Height))
				{
					filename = GetAccumulatedTextWithPoints($"{languageService.GetAssemblyResourcesString("Height")}: {Math.Round(((MeasurementModelBase)Model).Height * Calibration.Coefficient, 2)}{stringUnit}",
						startPoint);
					accumulatedTextWithPoints.Add(filename);
					startPoint.Y += filename.Text.Height;
				}

				if (!double.IsNaN(((MeasurementModelBase)Model).Perimeter) && ((MeasurementModelBase)Model).InfoVisibility.IsVisible(InfoItemType.Perimeter))
				{
					filename = GetAccumulatedTextWithPoints($"{languageService.GetAssemblyResourcesString("Perimeter")}: {Math.Round(((MeasurementModelBase)Model).Perimeter * Calibration.Coefficient, 2)}{stringUnit}",
						startPoint);
					accumulatedTextWithPoints.Add(filename);
					startPoint.Y += filename.Text.Height;
				}

				if (!double.IsNaN(((MeasurementModelBase)Model).Area) && ((MeasurementModelBase)Model).InfoVisibility.IsVisible(InfoItemType.Area))
				{
					// Area is squared in pixels, so it takes the coefficient twice. With a
					// coefficient of 0.5 per pixel, 400 square pixels show as 100 and the unit is
					// written as unit*unit.
					filename = GetAccumulatedTextWithPoints($"{languageService.GetAssemblyResourcesString("Area")}: {Math.Round(((MeasurementModelBase)Model).Area * Calibration.Coefficient * Calibration.Coefficient, 2)}{stringUnit}*{stringUnit}", startPoint);
					accumulatedTextWithPoints.Add(filename);
					startPoint.Y += filename.Text.Height;
				}

				if (!double.IsNaN(((MeasurementModelBase)Model).Radius) && ((MeasurementModelBase)Model).InfoVisibility.IsVisible(InfoItemType.Radius))
				{
					filename = GetAccumulatedTextWithPoints($"{languageService.GetAssemblyResourcesString("Radius")}: {Math.Round(((MeasurementModelBase)Model).Radius * Calibration.Coefficient, 2)}{stringUnit}", startPoint);
					accumulatedTextWithPoints.Add(filename);
					startPoint.Y += filename.Text.Height;
				}

				if (!double.IsNaN(((MeasurementModelBase)Model).Distance) && ((MeasurementModelBase)Model).InfoVisibility.IsVisible(InfoItemType.Distance))
				{
					filename = GetAccumulatedTextWithPoints($"{languageService.GetAssemblyResourcesString("Distance")}: {Math.Round(((MeasurementModelBase)Model).Distance * Calibration.Coefficient, 2)}{stringUnit}", startPoint);
					accumulatedTextWithPoints.Add(filename);
					startPoint.Y += filename.Text.Height;
				}

				if (!double.IsNaN(((MeasurementModelBase)Model).Angle) && ((MeasurementModelBase)Model).InfoVisibility.IsVisible(InfoItemType.Angle))
				{
					// Angle needs no calibration and is shown in degrees, but it still appears
					// only when Calibration is set, because it sits inside that block.
					filename = GetAccumulatedTextWithPoints($"{languageService.GetAssemblyResourcesString("Angle")}: {Math.Round(((MeasurementModelBase)Model).Angle, 2)}°", startPoint);
					accumulatedTextWithPoints.Add(filename);
					startPoint.Y += filename.Text.Height;
				}
			}

			// startPoint now lies below the last line; it sets the lower end of the vertical guide
			// line.
			DrawTextWithVerticalLine(drawingContext, accumulatedTextWithPoints, startPoint);

			if (IsSelected && RenderSelection)
			{
				DrawLineFromCenterToAdornerInfo(drawingContext);
			}
		}

		/// <summary>
		/// Draws the text with vertical line.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		/// <param name="accumulatedTextWithPoints">The accumulated text with points.</param>
		/// <param name="point">The point.</param>
		private void DrawTextWithVerticalLine(DrawingContext drawingContext, IList<AccumulatedTextWithPoints> accumulatedTextWithPoints, Point point)
		{
			// Nothing is drawn when every item is hidden or no calibration leaves lines to show,
			// and the Pop below is never reached without a matching push.
			if (accumulatedTextWithPoints == null || !accumulatedTextWithPoints.Any())
			{
				return;
			}

			var totalHeight = 0.0;
			accumulatedTextWithPoints.ForEach(x => totalHeight += x.Text.Height);

			var isPushScaleTransform = false;
			if (IsScaleText)
			{
				// The visual that contains the text is scaled by ScaleX and ScaleY.
				// That is why, offsets were divided by ScaleX and ScaleY for correct location.
				// To draw the visual above, scaling is removed.

				isPushScaleTransform = true;
				drawingContext.PushTransform(new ScaleTransform(ScaleX, ScaleY));
			}

			// Texts sit 10 right of their start points and shift up by half the total height, so
			// the block is vertically centred on the reference point plus offset.
			accumulatedTextWithPoints.ForEach(item => drawingContext.DrawText(item.Text, new Point(item.StartPoint.X + 10, item.StartPoint.Y - totalHeight / 2.0)));

			var firstPoint = accumulatedTextWithPoints[0];

			// Подчеркиванием текст
			var startPoint = new Point(firstPoint.StartPoint.X, firstPoint.StartPoint.Y - totalHeight / 2.0 - 3.5);
			var endPoint = new Point(point.X, point.Y - totalHeight / 2.0);

			DrawVerticalLineNearText(drawingContext, startPoint, endPoint);

			// Pops only the ScaleTransform pushed above. The guideline set pushed in
			// DrawVerticalLineNearText is popped there.
			if (isPushScaleTransform)
			{
				drawingContext.Pop();
			}
		}

		/// <summary>
		/// Draws the vertical line near text.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		/// <param name="startPoint">The start point.</param>
		/// <param name="endPoint">The end point.</param>
		private void DrawVerticalLineNearText(DrawingContext drawingContext, Point startPoint, Point endPoint)
		{
			// The path draws three strokes: a 10-wide tick at the top, the vertical line down, and
			// a 10-wide tick at the bottom, which is dropped 5 from the end point.
			var p1 = new Point(startPoint.X, startPoint.Y);
			var p2 = new Point(startPoint.X + 10, startPoint.Y);
			var p3 = new Point(endPoint.X, endPoint.Y + 5);
			var p4 = new Point(endPoint.X + 10, endPoint.Y + 5);
			var pathFigureCollection = new PathFigureCollection
			{
				CreatePathFigure(p1, p2),
				CreatePathFigure(p1, p3),
				CreatePathFigure(p3, p4)
			};
			var pathGeometry = new PathGeometry
			{
				Figures = pathFigureCollection
			};

			var solidColorBrush = new SolidColorBrush(((GraphicPrimitiveModelBase)Model).Color)
			{
				// Only the primary selection gets a full-opacity guide; other shapes fade to 0.2.
				Opacity = IsPrimarySelection ? 1 : 0.2
			};

			// Snaps the lines to the pixel grid with guidelines.
			var guidelineSet = new GuidelineSet();
			// Guidelines are offset by half the stroke thickness so that the lines land on whole
			// pixels instead of being blurred across two.
			var appropriateThinknessHalf = InfoStrokeAppropriateThickness / 2.0;
			guidelineSet.GuidelinesY.Add(p1.Y + appropriateThinknessHalf);
			guidelineSet.GuidelinesX.Add(p1.X + appropriateThinknessHalf);
			guidelineSet.GuidelinesY.Add(p3.Y + appropriateThinknessHalf);
			guidelineSet.GuidelinesX.Add(p3.X + appropriateThinknessHalf);
			drawingContext.PushGuidelineSet(guidelineSet);

			drawingContext.DrawGeometry(null, new Pen(solidColorBrush, InfoStrokeAppropriateThickness),
				pathGeometry);

			drawingContext.Pop();
		}

		/// <summary>
		/// Draws the line from center to adorner information.
		/// </summary>
		/// <param name="drawingContext">The drawing context.</param>
		protected void DrawLineFromCenterToAdornerInfo(DrawingContext drawingContext)
		{
			var pen = new Pen(new SolidColorBrush(((GraphicPrimitiveModelBase)Model).Color)
			{
				Opacity = 0.2
			}, InfoStrokeAppropriateThickness);

			// Center and the label anchor are scaled the same way, so the connector joins the
			// shape's center to the label position in screen space.
			var from = new Point(((MeasurementModelBase)Model).Center.X * ScaleX, ((MeasurementModelBase)Model).Center.Y * ScaleY);
			var to = new Point((ReferencePoint.X + ((MeasurementModelBase)Model).OffsetInfoX) * ScaleX, (ReferencePoint.Y + ((MeasurementModelBase)Model).OffsetInfoY) * ScaleY);
			drawingContext.DrawLine(pen, from, to);
		}

		/// <summary>
		/// Creates a new path figure based on two points.
		/// </summary>
		/// <param name="p1">Start point of the figure.</param>
		/// <param name="p2">End point of the figure.</param>
		/// <returns>Path figure.</returns>
		public static PathFigure CreatePathFigure(Point p1, Point p2)
		{
			var segments = new PathSegmentCollection();

			var p2Line = new LineSegment
			{
				Point = p2
			};
			segments.Add(p2Line);

			var figure = new PathFigure
			{
				StartPoint = p1,
				Segments = segments
			};

			return figure;
		}

		/// <summary>
		/// Method creating and configuring adorner for information.
		/// </summary>
		/// <returns>
		/// Adorner for information.
		/// </returns>
		public IAdorner GetInfoAdorner()
		{
			var imageInfoAdorner = new MoveAdorner<MeasurementControlBase<TModel>>(
				ImageEditorServices,
				this,
				// Here is a function that returns a value indicating
				// a new position of the draggable adorner.
				e => new Point(e.ReferencePoint.X + ((MeasurementModelBase)e.Model).OffsetInfoX, e.ReferencePoint.Y + ((MeasurementModelBase)e.Model).OffsetInfoY),
				false)
			{
				FillColor = AdornerInfoColor,

				// Here is a function that sets offets of the information from the position of the draggable adorner.
				ActionMove = (e, ids, p) =>
				{
					((MeasurementModelBase)e.Model).OffsetInfoX = p.X - e.ReferencePoint.X;
					((MeasurementModelBase)e.Model).OffsetInfoY = p.Y - e.ReferencePoint.Y;

					e.MoveAdorners();
				}
			};

			return imageInfoAdorner;
		}

		#endregion Methods

		#region Dependency properties

		/// <summary>
		/// Идентификатор зависимого свойства CalibrationProperty.
		/// Представляет калибровку масштаба.
		/// </summary>
		public static readonly System.Windows.DependencyProperty CalibrationProperty =
			MeasurementsRenderer.CalibrationProperty.AddOwner(typeof(MeasurementControlBase<TModel>), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

		#endregion Dependency properties
	}
}
