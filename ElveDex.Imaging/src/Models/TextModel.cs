/*
 * Models a text annotation anchored at Point1, holding the string in Text plus stored width and
 * height values. Moving, locating, hit-testing and transforming all use Point1 alone, and Point2,
 * WidthText and HeightText are not read by any method in this class. A change to either point or
 * to the text raises a notification, and RaiseAllPropertiesChanged lets callers raise the same
 * notification on demand.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Catel.Data;
using ElveDex.Common;

namespace ElveDex.Imaging.Models
{
    [Serializable]
    public class TextModel : GraphicPrimitiveModelBase
    {


        public TextModel() { }

        // Without this constructor, deserialization won't work
        public TextModel(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }


        #region Properties
        /// <summary>
        /// Point from which text will be drawn
        /// </summary>
        public Point Point1
        {
            get { return GetValue<Point>(Point1Property); }
            set { SetValue(Point1Property, value); }
        }

        public static readonly PropertyData Point1Property = RegisterProperty(
            "Point1",
            typeof(Point),
            (Object)null,
            (sender, e) => { ((TextModel)sender).OnPointChanged(); });

        public Point Point2
        {
            get { return GetValue<Point>(Point2Property); }
            set { SetValue(Point2Property, value); }
        }

        public static readonly PropertyData Point2Property = RegisterProperty(
            "Point2",
            typeof(Point),
            (Object)null,
            (sender, e) => { ((TextModel)sender).OnPointChanged(); });

        public String Text
        {
            get { return GetValue<String>(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        public static readonly PropertyData TextProperty = RegisterProperty(
            "Text",
            typeof(String),
            String.Empty,
            (sender, e) => { ((TextModel)sender).OnTextChanged(); });

        public double WidthText
        {
            get { return GetValue<double>(WidthTextProperty); }
            set { SetValue(WidthTextProperty, value); }
        }

        /// <summary>
        /// Unlike the points and Text, WidthText and HeightText register no change callback.
        /// </summary>
        public static readonly PropertyData WidthTextProperty = RegisterProperty(
            "WidthText",
            typeof(double),
            (Object)null);

        public double HeightText
        {
            get { return GetValue<double>(HeightTextProperty); }
            set { SetValue(HeightTextProperty, value); }
        }

        public static readonly PropertyData HeightTextProperty = RegisterProperty(
            "HeightText",
            typeof(double),
            (Object)null);

        #endregion

        #region Methods

        private void OnPointChanged()
        {
            RaisePropertyChanged(this, String.Empty);
        }

        private void OnTextChanged()
        {
            RaisePropertyChanged(this, String.Empty);
        }

        /// <summary>
        /// Raises the same notification as the point and text callbacks without changing any value.
        /// </summary>
        public void RaiseAllPropertiesChanged()
        {
            RaisePropertyChanged(this, String.Empty);
        }

        public override void MoveTo(Point p)
        {
            // Places the anchor exactly at p instead of shifting it by an offset; Point2 keeps its
            // old value.
            Point1 = p;
        }

        public override Point GetLeftTop()
        {
            return Point1;
        }

        /// <summary>
        /// Only the anchor is tested, so text whose anchor lies outside the polygon does not belong
        /// even if the rest of the drawn text lies inside.
        /// </summary>
        public override bool BelongsToPolygon(System.Windows.Shapes.Polygon polygon, IntersectionParameters intersectionParams)
        {
            return MathHelper.IsPointInPolygon(polygon, Point1);
        }
    
        public override void Transform(Matrix m)
        {
            // Matrix.Transform returns the mapped point; for example, a translation by (5,0) moves
            // (10,10) to (15,10). Point2 is not transformed.
            Point1 = m.Transform(Point1);
        }
        #endregion

    }
}
