/*
 * Converts drawing elements read from or written to the Open XML vector layer into in-memory
 * graphic primitive models, and converts those models back. Each direction has its own lookup
 * table that maps an exact runtime type to a factory method. The public entry points,
 * ToGraphicPrimitiveModel and ToGraphicPrimitiveElement, look up that factory and call it. Each
 * factory casts its input, copies the shape-specific points or values, and then calls a shared
 * initializer. Measurement shapes also get a user id and label offset copied; arrows, counters and
 * text only get the common style fields.
 */
namespace ElveDex.Imaging
{
    using ElveDex.Imaging.FileFormats.OpenXml;
    using ElveDex.Imaging.FileFormats.OpenXml.VectorLayer;
    using ElveDex.Imaging.Models;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;

    /// <summary>
    /// Расширения для типа Measurement, добавляющие методы конвертации в DAL сущности.
    /// </summary>
    internal static class MeasurementExtentions
    {
        #region Static Fields

        /// <summary>
        /// Maps each vector-layer element type to the factory that builds its model. The key is
        /// compared against GetType(), so only these exact classes match; a subclass of any of them
        /// has no entry and converts to null. Adding a new element kind means adding a row here and
        /// a factory below.
        /// </summary>
        private static readonly Dictionary<Type, Func<MvisxElement, GraphicPrimitiveModelBase>>
            factoryMvisxElementToGraphicPrimitiveModel = new Dictionary
            <Type, Func<MvisxElement, GraphicPrimitiveModelBase>>()
                {
                    { typeof(AngleElement), FromAngleElement },
                    { typeof(ArrowElement), FromArrowElement },
                    { typeof(CircleBy3PointsElement), FromCircleBy3PointsElement },
                    { typeof(CircleByDiameterElement), FromCircleByDiameterElement },
                    { typeof(CircleByRadiusElement), FromCircleByRadiusElement },
                    { typeof(CounterElement), FromCounterElement },
                    { typeof(EllipseElement), FromEllipseElement },
                    { typeof(LinearAngleElement), FromLinearAngleElement },
                    { typeof(LineElement), FromLineElement },
                    { typeof(ParallelElement), FromParallelElement },
                    { typeof(PolygonElement), FromPolygonElement },
                    { typeof(PolylineElement), FromPolylineElement },
                    { typeof(RectangleElement), FromRectangleElement },
                    { typeof(TextElement), FromTextElement }
                };

        /// <summary>
        /// Reverse table for saving: maps each model type to the factory that builds its element.
        /// It pairs with the table above row for row, so a type added to one should get a matching
        /// row here or it will load but not save, or the other way round.
        /// </summary>
        private static readonly Dictionary
            <Type, Func<GraphicPrimitiveModelBase, GraphicPrimitiveElement>>
            factoryGraphicPrimitiveModelToGraphicPrimitiveElement = new Dictionary
            <Type, Func<GraphicPrimitiveModelBase, GraphicPrimitiveElement>>()
                {
                    { typeof(AngleMeasurementModel), FromAngleMeasurement },
                    { typeof(ArrowModel), FromArrowMeasurement },
                    { typeof(CircleTMeasurementModel), FromCircleTMeasurement },
                    { typeof(CircleDMeasurementModel), FromCircleDMeasurement },
                    { typeof(CircleMeasurementModel), FromCircleMeasurement },
                    { typeof(CounterModel), FromCounterMeasurement },
                    { typeof(EllipseMeasurementModel), FromEllipseMeasurement },
                    { typeof(LinearAngleMeasurementModel), FromLinearAngleMeasurement },
                    { typeof(LineMeasurementModel), FromLineMeasurement },
                    { typeof(ParallelMeasurementModel), FromParallelMeasurement },
                    { typeof(PolygonMeasurementModel), FromPolygonMeasurement },
                    { typeof(PolylineMeasurementModel), FromPolylineMeasurement },
                    { typeof(RectangleMeasurementModel), FromRectangleMeasurement },
                    { typeof(TextModel), FromTextMeasurement }
                };

        #endregion
        #region Methods

        /// <summary>
        /// Extension entry point used when loading. It returns null for any element type that has
        /// no factory. A null element throws NullReferenceException at GetType() before the lookup.
        /// </summary>
        internal static GraphicPrimitiveModelBase
            ToGraphicPrimitiveModel(this MvisxElement mvisxElement)
        {
            Func<MvisxElement, GraphicPrimitiveModelBase> factory;
            // TryGetValue avoids a KeyNotFoundException for element kinds this code does not
            // convert, such as any non-drawing element.
            if (!factoryMvisxElementToGraphicPrimitiveModel
                .TryGetValue(mvisxElement.GetType(), out factory))
            {
                // Callers must handle null here; it means "not convertible", not an error.
                return null;
            }
            return factory(mvisxElement);
        }

        /// <summary>
        /// Fills the fields shared by all measurement shapes, then falls through to the fields
        /// shared by every primitive. It is only used for element types that derive from
        /// MeasurementElement; arrows, counters and text skip it.
        /// </summary>
        private static void InitializeMeasurementModelBase(
            MeasurementModelBase measurementModel, MeasurementElement measurementElement)
        {
            measurementModel.UserId = measurementElement.UserId;
            // The element keeps the label offset as one Point, while the model keeps X and Y in
            // two separate properties. Both are split out here and recombined in
            // InitializeMeasurementElementFromMeasurementModelBase.
            measurementModel.OffsetInfoX = measurementElement.LabelOffset.X;
            measurementModel.OffsetInfoY = measurementElement.LabelOffset.Y;
            // Chained last so one call from a measurement factory sets both the measurement fields
            // and the common primitive fields.
            InitializeGraphicPrimitiveModelBase(measurementModel, measurementElement);
        }

        /// <summary>
        /// Copies id, font and stroke style, which every primitive carries, whether or not it is a
        /// measurement.
        /// </summary>
        private static void InitializeGraphicPrimitiveModelBase(
            GraphicPrimitiveModelBase graphicPrimitiveModel,
            GraphicPrimitiveElement graphicPrimitiveElement)
        {
            graphicPrimitiveModel.Id = graphicPrimitiveElement.Id;
            // A missing font family in the file leaves the model's FontFamily at whatever value it
            // had after construction instead of overwriting it with null.
            if (graphicPrimitiveElement.FontFamily != null)
            {
                graphicPrimitiveModel.FontFamily = graphicPrimitiveElement.FontFamily;
            }
            // Same rule for size: an absent FontSize leaves the model's own value in place. Saving
            // copies the model value back without this check, so a round trip writes that value
            // out even if the file had none.
            if (graphicPrimitiveElement.FontSize.HasValue)
            {
                graphicPrimitiveModel.FontSize = graphicPrimitiveElement.FontSize.Value;
            }
            graphicPrimitiveModel.FontWeight = graphicPrimitiveElement.FontWeight;
            // The element's stroke colour becomes the model's Color; the reverse initializer maps
            // it back to StrokeColor.
            graphicPrimitiveModel.Color = graphicPrimitiveElement.StrokeColor;
            graphicPrimitiveModel.StrokeWidth = graphicPrimitiveElement.StrokeWidth;
        }

        /// <summary>
        /// Returns MeasurementModelBase, which still fits the table's GraphicPrimitiveModelBase
        /// delegate because a method group may return a more derived reference type.
        /// </summary>
        internal static MeasurementModelBase FromAngleElement(MvisxElement mvisxElement)
        {
            // A direct cast: called through the table the type always matches, but a direct call
            // with another element type throws InvalidCastException.
            var measurement = (AngleElement)mvisxElement;

            var measurementModel = new AngleMeasurementModel
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                    Point3 = measurement.Point3,
                };

            InitializeMeasurementModelBase(measurementModel, measurement);

            return measurementModel;
        }

        /// <summary>
        /// Arrows are plain primitives, not measurements, so no user id or label offset is read.
        /// </summary>
        internal static GraphicPrimitiveModelBase FromArrowElement(MvisxElement mvisxElement)
        {
            var measurement = (ArrowElement)mvisxElement;

            // The direction enum is cast to the model's arrow type by numeric value with no range
            // check, so both enums must keep matching member values; an unknown value passes
            // through unchanged.
            var measurementModel = new ArrowModel
            {
                Point = measurement.Position,
                Size = measurement.Size,
                Type = (ArrowModel.ArrowType)measurement.Direction
            };

            // Only the common style fields; calling the measurement initializer here would not
            // compile because ArrowElement is used as a plain primitive.
            InitializeGraphicPrimitiveModelBase(measurementModel, measurement);

            return measurementModel;
        }

        /// <summary>
        /// Three points on the circle are kept as they are; the circle is not computed here.
        /// </summary>
        internal static MeasurementModelBase FromCircleBy3PointsElement(MvisxElement mvisxElement)
        {
            var measurement = (CircleBy3PointsElement)mvisxElement;

            var measurementModel = new CircleTMeasurementModel
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                    Point3 = measurement.Point3,
                };

            InitializeMeasurementModelBase(measurementModel, measurement);

            return measurementModel;
        }

        /// <summary>
        /// Two points of a diameter are copied as they are into the model.
        /// </summary>
        internal static MeasurementModelBase FromCircleByDiameterElement(MvisxElement mvisxElement)
        {
            var measurement = (CircleByDiameterElement)mvisxElement;

            var measurementModel = new CircleDMeasurementModel
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                };

            InitializeMeasurementModelBase(measurementModel, measurement);

            return measurementModel;
        }

        /// <summary>
        /// Element with two points maps to CircleMeasurementModel; the two points are copied
        /// without reinterpretation.
        /// </summary>
        internal static MeasurementModelBase FromCircleByRadiusElement(MvisxElement mvisxElement)
        {
            var measurement = (CircleByRadiusElement)mvisxElement;

            var measurementModel = new CircleMeasurementModel
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                };

            InitializeMeasurementModelBase(measurementModel, measurement);

            return measurementModel;
        }

        /// <summary>
        /// Counters are primitives like arrows: position, size, type and value only, no measurement
        /// fields.
        /// </summary>
        internal static GraphicPrimitiveModelBase FromCounterElement(MvisxElement mvisxElement)
        {
            var measurement = (CounterElement)mvisxElement;

            // The element's Value becomes the model's Index, and the counter type is cast by
            // numeric value in the same way as the arrow direction.
            var measurementModel = new CounterModel
            {
                Point = measurement.Position,
                Size = measurement.Size,
                Type = (CounterModel.CounterType)measurement.CounterType,
                Index = measurement.Value
            };

            InitializeGraphicPrimitiveModelBase(measurementModel, measurement);
            
            return measurementModel;
        }

        internal static MeasurementModelBase FromEllipseElement(MvisxElement mvisxElement)
        {
            var measurement = (EllipseElement)mvisxElement;

            var measurementModel = new EllipseMeasurementModel
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                };

            InitializeMeasurementModelBase(measurementModel, measurement);

            return measurementModel;
        }

        /// <summary>
        /// Four points are copied in order; keeping Point1 to Point4 aligned with the element
        /// matters because the reverse factory maps them by the same names.
        /// </summary>
        internal static MeasurementModelBase FromLinearAngleElement(MvisxElement mvisxElement)
        {
            var measurement = (LinearAngleElement)mvisxElement;

            var measurementModel = new LinearAngleMeasurementModel
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                    Point3 = measurement.Point3,
                    Point4 = measurement.Point4,
                };

            InitializeMeasurementModelBase(measurementModel, measurement);

            return measurementModel;
        }

        internal static MeasurementModelBase FromLineElement(MvisxElement mvisxElement)
        {
            var measurement = (LineElement)mvisxElement;

            var measurementModel = new LineMeasurementModel
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                };

            InitializeMeasurementModelBase(measurementModel, measurement);

            return measurementModel;
        }

        /// <summary>
        /// Three points are copied unchanged in both directions.
        /// </summary>
        internal static MeasurementModelBase FromParallelElement(MvisxElement mvisxElement)
        {
            var measurement = (ParallelElement)mvisxElement;

            var measurementModel = new ParallelMeasurementModel
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                    Point3 = measurement.Point3,
                };

            InitializeMeasurementModelBase(measurementModel, measurement);

            return measurementModel;
        }

        /// <summary>
        /// Polygons carry a variable number of points, read through the element's Points()
        /// sequence.
        /// </summary>
        internal static MeasurementModelBase FromPolygonElement(MvisxElement mvisxElement)
        {
            var measurement = (PolygonElement)mvisxElement;

            // Each item's Value is unwrapped into a new List, so the model gets its own list; an
            // element with no points yields an empty list.
            var measurementModel = new PolygonMeasurementModel
                {
                    Points = new List<Point>(
                        measurement.Points().Select(p => p.Value)),
                };

            InitializeMeasurementModelBase(measurementModel, measurement);

            return measurementModel;
        }

        /// <summary>
        /// Same conversion as the polygon, applied to an open polyline.
        /// </summary>
        internal static MeasurementModelBase FromPolylineElement(MvisxElement mvisxElement)
        {
            var measurement = (PolylineElement)mvisxElement;
            
            var measurementModel = new PolylineMeasurementModel
                {
                    Points = new List<Point>(
                        measurement.Points().Select(p => p.Value)),
                };

            InitializeMeasurementModelBase(measurementModel, measurement);

            return measurementModel;
        }

        internal static MeasurementModelBase FromRectangleElement(MvisxElement mvisxElement)
        {
            var measurement = (RectangleElement)mvisxElement;

            var measurementModel = new RectangleMeasurementModel
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                };

            InitializeMeasurementModelBase(measurementModel, measurement);

            return measurementModel;
        }

        /// <summary>
        /// Text is a primitive, not a measurement; its two corner points and the string are copied,
        /// then only common styling.
        /// </summary>
        internal static GraphicPrimitiveModelBase FromTextElement(MvisxElement mvisxElement)
        {
            var measurement = (TextElement)mvisxElement;

            var measurementModel = new TextModel
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                    Text = measurement.Text,
                 };

            InitializeGraphicPrimitiveModelBase(measurementModel, measurement);

            return measurementModel;
        }

        /// <summary>
        /// Extension entry point used when saving. Unknown model types give null, so callers must
        /// skip or handle them; a null model throws at GetType().
        /// </summary>
        internal static GraphicPrimitiveElement ToGraphicPrimitiveElement(
            this GraphicPrimitiveModelBase measurementModel)
        {
            Func<GraphicPrimitiveModelBase, GraphicPrimitiveElement> factory;
            // Exact type match again: a model subclass not listed in the table is not converted.
            if (!factoryGraphicPrimitiveModelToGraphicPrimitiveElement
                .TryGetValue(measurementModel.GetType(), out factory))
            {
                return null;
            }
            return factory(measurementModel);
        }

        /// <summary>
        /// Mirror of InitializeMeasurementModelBase: writes user id and label offset into the
        /// element, then the common primitive fields.
        /// </summary>
        private static void InitializeMeasurementElementFromMeasurementModelBase(
            MeasurementElement measurementElement, MeasurementModelBase measurementModel)
        {
            measurementElement.UserId = measurementModel.UserId;
            // Rebuilds the single offset Point from the two separate model values; a model with
            // both offsets at 0 gives an offset of (0, 0).
            measurementElement.LabelOffset = new Point
                {
                    X = measurementModel.OffsetInfoX,
                    Y = measurementModel.OffsetInfoY
                };
            InitializeGraphicPrimitiveElementFromGraphicPrimitiveModelBase(
                measurementElement, measurementModel);
        }

        /// <summary>
        /// Unlike the loading direction, every field is copied unconditionally, including
        /// FontFamily, so a null on the model becomes null on the element.
        /// </summary>
        private static void InitializeGraphicPrimitiveElementFromGraphicPrimitiveModelBase(
            GraphicPrimitiveElement graphicPrimitiveElement,
            GraphicPrimitiveModelBase graphicPrimitiveModel)
        {
            graphicPrimitiveElement.Id = graphicPrimitiveModel.Id;
            graphicPrimitiveElement.FontFamily = graphicPrimitiveModel.FontFamily;
            graphicPrimitiveElement.FontSize = graphicPrimitiveModel.FontSize;
            graphicPrimitiveElement.FontWeight = graphicPrimitiveModel.FontWeight;
            graphicPrimitiveElement.StrokeColor = graphicPrimitiveModel.Color;
            graphicPrimitiveElement.StrokeWidth = graphicPrimitiveModel.StrokeWidth;
        }
        
        /// <summary>
        /// Three angle points copied in the same order they were read, so load then save keeps the
        /// vertex positions unchanged.
        /// </summary>
        internal static GraphicPrimitiveElement FromAngleMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (AngleMeasurementModel)measurementModel;

            var measurementElement = new AngleElement
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                    Point3 = measurement.Point3,
                };

            InitializeMeasurementElementFromMeasurementModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        /// <summary>
        /// Arrow models carry no measurement fields, so only the common initializer runs after the
        /// shape values are set.
        /// </summary>
        internal static GraphicPrimitiveElement FromArrowMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (ArrowModel)measurementModel;

            // Casts the arrow type back to ArrowDirection by numeric value, the exact inverse of
            // the loading cast.
            var measurementElement = new ArrowElement
            {
                Position = measurement.Point,
                Size = measurement.Size,
                Direction = (ArrowDirection)measurement.Type
            };

            InitializeGraphicPrimitiveElementFromGraphicPrimitiveModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        /// <summary>
        /// CircleTMeasurementModel goes back to CircleBy3PointsElement, matching the loading
        /// table's pairing.
        /// </summary>
        internal static GraphicPrimitiveElement FromCircleTMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (CircleTMeasurementModel)measurementModel;

            var measurementElement = new CircleBy3PointsElement
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                    Point3 = measurement.Point3,
                };

            InitializeMeasurementElementFromMeasurementModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        /// <summary>
        /// CircleDMeasurementModel goes back to CircleByDiameterElement.
        /// </summary>
        internal static GraphicPrimitiveElement FromCircleDMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (CircleDMeasurementModel)measurementModel;

            var measurementElement = new CircleByDiameterElement
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                };

            InitializeMeasurementElementFromMeasurementModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        /// <summary>
        /// CircleMeasurementModel goes back to CircleByRadiusElement; mixing up these three circle
        /// pairings would save a circle under the wrong element kind.
        /// </summary>
        internal static GraphicPrimitiveElement FromCircleMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (CircleMeasurementModel)measurementModel;

            var measurementElement = new CircleByRadiusElement
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                };

            InitializeMeasurementElementFromMeasurementModelBase(
                measurementElement, measurement);

            return measurementElement;
        }
        
        /// <summary>
        /// Index is written back as the element's Value and the counter type is cast back by
        /// numeric value.
        /// </summary>
        internal static GraphicPrimitiveElement FromCounterMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (CounterModel)measurementModel;

            var measurementElement = new CounterElement
            {
                Position = measurement.Point,
                Size = measurement.Size,
                CounterType = (CounterType)measurement.Type,
                Value = measurement.Index
            };

            InitializeGraphicPrimitiveElementFromGraphicPrimitiveModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        internal static GraphicPrimitiveElement FromEllipseMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (EllipseMeasurementModel)measurementModel;

            var measurementElement = new EllipseElement
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                };

            InitializeMeasurementElementFromMeasurementModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        /// <summary>
        /// Four points are written back by matching names, keeping the order used when loading.
        /// </summary>
        internal static GraphicPrimitiveElement FromLinearAngleMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (LinearAngleMeasurementModel)measurementModel;

            var measurementElement = new LinearAngleElement
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                    Point3 = measurement.Point3,
                    Point4 = measurement.Point4,
                };

            InitializeMeasurementElementFromMeasurementModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        internal static GraphicPrimitiveElement FromLineMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (LineMeasurementModel)measurementModel;

            var measurementElement = new LineElement
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                };

            InitializeMeasurementElementFromMeasurementModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        internal static GraphicPrimitiveElement FromParallelMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (ParallelMeasurementModel)measurementModel;

            var measurementElement = new ParallelElement
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                    Point3 = measurement.Point3,
                };

            InitializeMeasurementElementFromMeasurementModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        /// <summary>
        /// The model's point list is passed straight to the element constructor rather than being
        /// set point by point.
        /// </summary>
        internal static GraphicPrimitiveElement FromPolygonMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (PolygonMeasurementModel)measurementModel;

            var measurementElement = new PolygonElement(measurement.Points);

            InitializeMeasurementElementFromMeasurementModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        /// <summary>
        /// Same as the polygon: the point list goes to the constructor, then measurement and common
        /// fields are set.
        /// </summary>
        internal static GraphicPrimitiveElement FromPolylineMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (PolylineMeasurementModel)measurementModel;

            var measurementElement = new PolylineElement(measurement.Points);

            InitializeMeasurementElementFromMeasurementModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        /// <summary>
        /// Two points are copied back; the model holds no other rectangle geometry.
        /// </summary>
        internal static GraphicPrimitiveElement FromRectangleMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (RectangleMeasurementModel)measurementModel;

            var measurementElement = new RectangleElement
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,                    
                };

            InitializeMeasurementElementFromMeasurementModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        /// <summary>
        /// Text gets only the common primitive fields, matching FromTextElement, so no user id or
        /// label offset is written.
        /// </summary>
        internal static GraphicPrimitiveElement FromTextMeasurement(
            GraphicPrimitiveModelBase measurementModel)
        {
            var measurement = (TextModel)measurementModel;

            var measurementElement = new TextElement
                {
                    Point1 = measurement.Point1,
                    Point2 = measurement.Point2,
                    Text = measurement.Text,
                };

            InitializeGraphicPrimitiveElementFromGraphicPrimitiveModelBase(
                measurementElement, measurement);

            return measurementElement;
        }

        #endregion
    }
}
