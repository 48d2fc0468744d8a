/*
 * Represents an arrow marker as one anchor point plus a size and one of eight direction values,
 * all held as Catel-registered properties whose change callbacks raise a notification on the
 * model. The shared shape operations act on that single point: moving sets it, the left-top corner
 * is the point itself, and polygon hit-testing checks only it. Transform maps the point through
 * the matrix. When the matrix is close to a quarter turn, a half turn or an axis mirror, Transform
 * also re-maps the direction value to match.
 */
using System;
using System.Runtime.Serialization;
using System.Windows;
using System.Windows.Media;
using System.Windows.Shapes;
using Catel.Data;
using ElveDex.Common;

namespace ElveDex.Imaging.Models
{
    [Serializable]
    public class ArrowModel : GraphicPrimitiveModelBase
    {
        #region Properties

        /// <summary>
        /// Each of the three properties is registered with a change callback, so assignments made
        /// by MoveTo and Transform also raise a notification.
        /// </summary>
        public static readonly PropertyData PointProperty = RegisterProperty("Point", typeof(Point), null, (sender, e) => ((ArrowModel)sender).OnPointChanged(), true);
        public static readonly PropertyData SizeProperty = RegisterProperty("Size", typeof(int), 25, (sender, e) => ((ArrowModel)sender).OnSizeChanged(), true);
        /// <summary>
        /// A new arrow starts with direction N until Transform or a caller changes it; Size starts
        /// at 25.
        /// </summary>
        public static readonly PropertyData TypeProperty = RegisterProperty("Type", typeof(ArrowType), ArrowType.N, (sender, e) => ((ArrowModel)sender).OnTypeChanged(), true);

        public Point Point
        {
            get
            {
                return GetValue<Point>(PointProperty);
            }
            set
            {
                SetValue(PointProperty, value);
            }
        }
        
        public int Size
        {
            get
            {
                return GetValue<int>(SizeProperty);
            }
            set
            {
                SetValue(SizeProperty, value);
            }
        }
        
        public ArrowType Type
        {
            get
            {
                return GetValue<ArrowType>(TypeProperty);
            }
            set
            {
                SetValue(TypeProperty, value);
            }
        }

        #endregion

        #region Constructors

        public ArrowModel()
        {
        }

        public ArrowModel(SerializationInfo info, StreamingContext context)
           : base(info, context)
        { }

        #endregion

        #region Public Methods
        
        /// <summary>
        /// The arrow has only one point, so moving it places the anchor exactly at p, the same
        /// value GetLeftTop then returns.
        /// </summary>
        public override void MoveTo(Point p)
        {
            Point = p;
        }

        public override Point GetLeftTop()
        {
            return Point;
        }

        /// <summary>
        /// Only the anchor is tested, so the arrow counts as inside the polygon when its point is
        /// inside, whatever its Size or Type; intersectionParams is not consulted.
        /// </summary>
        public override bool BelongsToPolygon(Polygon polygon, IntersectionParameters intersectionParams)
        {
            return MathHelper.IsPointInPolygon(polygon, Point);
        }

        /// <summary>
        /// The point is transformed including any offset in the matrix. The direction changes only
        /// in one of the five blocks below, each matching the 2x2 part of the matrix within 0.1 per
        /// entry and ignoring the offset. The blocks require different entries, so at most one
        /// runs, and a direction set by one block is never changed by a later one. Any other
        /// matrix, such as a scale or a 45 degree rotation, moves the point but keeps Type.
        /// </summary>
        public override void Transform(Matrix m)
        {
            Point = m.Transform(Point);
            // M12 ≈ 1 and M21 ≈ −1 map (x, y) to (−y, x), e.g. (10, 0) to (0, 10) before the
            // offset; directions step along N→E→S→W→N and NE→SE→SW→NW→NE.
            if(Math.Abs(m.M11) < 0.1 && Math.Abs(m.M12 - 1) < 0.1 && Math.Abs(m.M21 + 1) < 0.1 && Math.Abs(m.M22) < 0.1)
            {
                switch (Type)
                {
                    case ArrowType.E:
                        Type = ArrowType.S;
                        break;
                    case ArrowType.N:
                        Type = ArrowType.E;
                        break;
                    case ArrowType.NE:
                        Type = ArrowType.SE;
                        break;
                    case ArrowType.NW:
                        Type = ArrowType.NE;
                        break;
                    case ArrowType.S:
                        Type = ArrowType.W;
                        break;
                    case ArrowType.SE:
                        Type = ArrowType.SW;
                        break;
                    case ArrowType.SW:
                        Type = ArrowType.NW;
                        break;
                    case ArrowType.W:
                        Type = ArrowType.N;
                        break;
                }
            }
            // The reverse quarter turn maps (x, y) to (y, −x), e.g. (10, 0) to (0, −10); each
            // direction steps back along the same cycles, undoing the first block.
            if (Math.Abs(m.M11) < 0.1 && Math.Abs(m.M12 + 1) < 0.1 && Math.Abs(m.M21 - 1) < 0.1 && Math.Abs(m.M22) < 0.1)
            {
                switch (Type)
                {
                    case ArrowType.E:
                        Type = ArrowType.N;
                        break;
                    case ArrowType.N:
                        Type = ArrowType.W;
                        break;
                    case ArrowType.NE:
                        Type = ArrowType.NW;
                        break;
                    case ArrowType.NW:
                        Type = ArrowType.SW;
                        break;
                    case ArrowType.S:
                        Type = ArrowType.E;
                        break;
                    case ArrowType.SE:
                        Type = ArrowType.NE;
                        break;
                    case ArrowType.SW:
                        Type = ArrowType.SE;
                        break;
                    case ArrowType.W:
                        Type = ArrowType.S;
                        break;
                }
            }
            // Both axes are negated, mapping (x, y) to (−x, −y), so every direction becomes its
            // opposite.
            if (Math.Abs(m.M11 + 1) < 0.1 && Math.Abs(m.M12) < 0.1 && Math.Abs(m.M21) < 0.1 && Math.Abs(m.M22 + 1) < 0.1)
            {
                switch (Type)
                {
                    case ArrowType.E:
                        Type = ArrowType.W;
                        break;
                    case ArrowType.N:
                        Type = ArrowType.S;
                        break;
                    case ArrowType.NE:
                        Type = ArrowType.SW;
                        break;
                    case ArrowType.NW:
                        Type = ArrowType.SE;
                        break;
                    case ArrowType.S:
                        Type = ArrowType.N;
                        break;
                    case ArrowType.SE:
                        Type = ArrowType.NW;
                        break;
                    case ArrowType.SW:
                        Type = ArrowType.NE;
                        break;
                    case ArrowType.W:
                        Type = ArrowType.E;
                        break;
                }
            }
            // Only x is negated: E and W swap, NE and NW swap, SE and SW swap; N and S have no
            // case and stay unchanged.
            if (Math.Abs(m.M11 + 1) < 0.1 && Math.Abs(m.M12) < 0.1 && Math.Abs(m.M21) < 0.1 && Math.Abs(m.M22 - 1) < 0.1)
            {
                switch (Type)
                {
                    case ArrowType.E:
                        Type = ArrowType.W;
                        break;
                    case ArrowType.NE:
                        Type = ArrowType.NW;
                        break;
                    case ArrowType.NW:
                        Type = ArrowType.NE;
                        break;
                    case ArrowType.SE:
                        Type = ArrowType.SW;
                        break;
                    case ArrowType.SW:
                        Type = ArrowType.SE;
                        break;
                    case ArrowType.W:
                        Type = ArrowType.E;
                        break;
                }
            }
            // Only y is negated: N and S swap, NE and SE swap, NW and SW swap; E and W have no
            // case and stay unchanged.
            if (Math.Abs(m.M11 - 1) < 0.1 && Math.Abs(m.M12) < 0.1 && Math.Abs(m.M21) < 0.1 && Math.Abs(m.M22 + 1) < 0.1)
            {
                switch (Type)
                {
                    case ArrowType.N:
                        Type = ArrowType.S;
                        break;
                    case ArrowType.NE:
                        Type = ArrowType.SE;
                        break;
                    case ArrowType.NW:
                        Type = ArrowType.SW;
                        break;
                    case ArrowType.S:
                        Type = ArrowType.N;
                        break;
                    case ArrowType.SE:
                        Type = ArrowType.NE;
                        break;
                    case ArrowType.SW:
                        Type = ArrowType.NW;
                        break;
                }
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The first quarter-turn block in Transform moves each value two places forward in this
        /// declared order, wrapping W to N and NW to NE.
        /// </summary>
        public enum ArrowType
        {
            N,
            NE,
            E,
            SE,
            S,
            SW,
            W,
            NW
        }
        /// <summary>
        /// The three handlers are identical, each making the same RaisePropertyChanged(this, "")
        /// call, so a change to Point, Size or Type produces the same notification.
        /// </summary>
        private void OnPointChanged()
        {
            RaisePropertyChanged(this, "");
        }
        private void OnSizeChanged()
        {
            RaisePropertyChanged(this, "");
        }
        private void OnTypeChanged()
        {
            RaisePropertyChanged(this, "");
        }
        #endregion
    }
}
