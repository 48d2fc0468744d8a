/*
 * Shared base for measurement shapes: it holds the info-label offsets and user id as registered
 * properties, keeps a per-instance collection of which info items are shown, and declares the
 * measured quantities each shape must supply. Its constructor adds the Name item before any
 * subclass constructor adds its own items.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using Catel.Data;
using ElveDex.Common;

namespace ElveDex.Imaging.Models
{
    [Serializable]
    public abstract class MeasurementModelBase : GraphicPrimitiveModelBase, IMeasurement
    {
        protected MeasurementModelBase()
        {
            InitializeInfoVisibility();
        }

        protected MeasurementModelBase(SerializationInfo info, StreamingContext context) : base(info, context)
        {
            InitializeInfoVisibility();
        }

        public double OffsetInfoX
        {
            get { return GetValue<double>(OffsetInfoXProperty); }
            set { SetValue(OffsetInfoXProperty, value); }
        }

        public static readonly PropertyData OffsetInfoXProperty = RegisterProperty(
            "OffsetInfoX", typeof(double), 10.0, null);

        public double OffsetInfoY
        {
            get { return GetValue<double>(OffsetInfoYProperty); }
            set { SetValue(OffsetInfoYProperty, value); }
        }

        public static readonly PropertyData OffsetInfoYProperty = RegisterProperty(
            "OffsetInfoY", typeof(double), 20.0, null);

        public string UserId
        {
            get { return GetValue<string>(UserIdProperty); }
            set
            {
                SetValue(UserIdProperty, value);
                RaisePropertyChanged("UserId");
            }
        }
        public static readonly PropertyData UserIdProperty = RegisterProperty(
           "UserIdProperty", typeof(string), string.Empty, null);

        /// <summary>
        /// Created per instance by the field initializer, which runs before the constructor body,
        /// so the deserialization constructor also starts from an empty collection before Name is
        /// added.
        /// </summary>
        private readonly InfoVisibilityCollection infoVisibility = new InfoVisibilityCollection();
        public InfoVisibilityCollection InfoVisibility
        {
            get { return infoVisibility; }
        }

        public abstract double Width { get; }

        public abstract double Height { get; }

        public abstract double Area { get; }

        public abstract double Perimeter { get; }

        public abstract double Angle { get; }

        public abstract double Radius { get; }

        public abstract double Length { get; }

        public abstract double Distance { get; }

        public abstract Point Center { get; }

        /// <summary>
        /// Keeps p's offset from leftTop and re-anchors it at moveTo: p (5,8), leftTop (2,3),
        /// moveTo (10,10) gives (13,15). Passing the shape's own left-top for every point moves the
        /// shape rigidly.
        /// </summary>
        public static Point MovePointTo(Point p, Point leftTop, Point moveTo)
        {
            return new Point(moveTo.X + (p.X - leftTop.X), moveTo.Y + (p.Y - leftTop.Y));
        }

        /// <summary>
        /// Private, so it is separate from the method of the same name in each subclass; both run,
        /// this one first.
        /// </summary>
        private void InitializeInfoVisibility()
        {
            InfoVisibility.Add(InfoItemType.Name, new InfoVisisbilityItem(true, InfoItemType.Name));
        }
    }
}
