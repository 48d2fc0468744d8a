/*
 * Builds the rectangle or L-shaped geometry for one adorner handle, together with a GuidelineSet
 * that snaps its edges when drawn. The caller passes two model points, a handle location and a
 * center point. GetModelCurrentPointsLocation reduces the two points to one of four quadrant
 * cases. CreateGeometry then sends the location to one builder per AdornerLocation value. Each
 * builder uses the quadrant case to choose which side of the center point the shape extends
 * toward. It adds the shape's edges to the shared GuidelineSet before returning the geometry.
 */
using System;
using System.Windows;
using System.Windows.Media;

namespace ElveDex.Common.Tools
{
    /// <summary>
    /// Holds no state; every call works only on its arguments and the GuidelineSet it creates.
    /// </summary>
    public class AdornerGeometryProvider 
    {
        #region enums
        /// <summary>
        /// The eight edge and corner positions plus Inner; each maps to one builder in
        /// CreateGeometry.
        /// </summary>
        public enum AdornerLocation
        {
            Left,
            Right,
            Top,
            Bottom,
            LeftTop,
            RightTop,
            LeftBottom,
            RightBottom,
            Inner
        }

        /// <summary>
        /// Encodes how the first model point lies relative to the second, as computed by
        /// GetModelCurrentPointsLocation.
        /// </summary>
        public enum PointsLocation
        {
            Var1,Var2,Var3,Var4
        }
        #endregion

        /// <summary>
        /// Var1 means p1 is left of or level with p2 and above or level with it (Y grows downward).
        /// Var2 is left but below, Var3 is right but above, and Var4 is right and below. Equal
        /// coordinates count as "left" or "above". For example, p1=(0,10) and p2=(5,2) gives X
        /// 0&lt;=5 and Y 10&gt;2, so the result is Var2.
        /// </summary>
        public PointsLocation GetModelCurrentPointsLocation(Point p1, Point p2) {
            if (p1.X <= p2.X)
                return p1.Y <= p2.Y ? PointsLocation.Var1 : PointsLocation.Var2;
            return p1.Y <= p2.Y ? PointsLocation.Var3 : PointsLocation.Var4;
        }

        /// <summary>
        /// Returns the handle geometry as Item1 and, as Item2, the same GuidelineSet that
        /// CreateGeometry filled in. sideLength is the long extent of the handle and sidewidth its
        /// thickness.
        /// </summary>
        public Tuple<Geometry,GuidelineSet> GetGeometryAndGuilines(Point modelPoint1, Point modelPoint2, int sideLength, int sidewidth, Point adornerCenterPoint, double halfPenWidth, AdornerLocation adornerLocation) {
            var curLoc = GetModelCurrentPointsLocation(modelPoint1, modelPoint2);
            // These blank rects are passed by value to the corner builders, which assign fresh
            // rects to their own copies. The caller's variables are left unchanged.
            Rect rectOuter = new Rect();
            Rect rectInner = new Rect();

            // Starts empty. CreateGeometry adds two X and two Y guidelines for a plain rectangle,
            // and four of each for a corner shape.
            GuidelineSet guidelines = new GuidelineSet();
            
            // The tuple's arguments run left to right, so CreateGeometry has filled guidelines
            // before the tuple is built.
            return new Tuple<Geometry, GuidelineSet>(CreateGeometry(sideLength, sidewidth, adornerCenterPoint, halfPenWidth,adornerLocation, curLoc, guidelines, rectOuter, rectInner),guidelines);
        }

        /// <summary>
        /// Sends each AdornerLocation value to its builder. Only the four corner builders use
        /// rectOuter and rectInner.
        /// </summary>
        static Geometry CreateGeometry(int sideLength, int sidewidth, Point adornerCenterPoint, double halfPenWidth, AdornerLocation adornerLocation, PointsLocation currentPointsLocation, GuidelineSet guidelines, Rect rectOuter, Rect rectInner) {
            switch (adornerLocation) {
                case AdornerLocation.Left:
                    return CreateLeftGeometry(sideLength, sidewidth, adornerCenterPoint, halfPenWidth, currentPointsLocation,guidelines);
                case AdornerLocation.Right:
                    return CreateRightGeometry(sideLength, sidewidth, adornerCenterPoint, halfPenWidth, currentPointsLocation, guidelines);
                case AdornerLocation.Top:
                    return CreateTopGeometry(sideLength, sidewidth, adornerCenterPoint, halfPenWidth, currentPointsLocation, guidelines);
                case AdornerLocation.Bottom:
                    return CreateBottomGeometry(sideLength, sidewidth, adornerCenterPoint, halfPenWidth, currentPointsLocation, guidelines);
                case AdornerLocation.LeftTop:
                    return CreateLeftTopGeometry(sideLength, sidewidth, adornerCenterPoint, halfPenWidth, currentPointsLocation, rectOuter, rectInner, guidelines);
                case AdornerLocation.RightTop:
                    return CreateRightTopGeometry(sideLength, sidewidth, adornerCenterPoint, halfPenWidth, currentPointsLocation, rectOuter, rectInner, guidelines);
                case AdornerLocation.LeftBottom:
                    return CreateLeftBottomGeometry(sideLength, sidewidth, adornerCenterPoint, halfPenWidth, currentPointsLocation, rectOuter, rectInner, guidelines);
                case AdornerLocation.RightBottom:
                    return CreateRighBottomGeometry(sideLength, sidewidth, adornerCenterPoint, halfPenWidth, currentPointsLocation, rectOuter, rectInner, guidelines);
                case AdornerLocation.Inner:
                    return CreateInnerGeometry(sideLength, sidewidth, adornerCenterPoint, halfPenWidth, currentPointsLocation, guidelines);
                // Reached only by an integer cast to AdornerLocation that matches none of the nine
                // named values.
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Draws a rectangle centered on adornerCenterPoint, sidewidth wide and sideLength tall.
        /// The points location does not affect its placement.
        /// </summary>
        static Geometry CreateInnerGeometry(int sideLength, int sidewidth, Point adornerCenterPoint, double halfPenWidth, PointsLocation currentPointsLocation, GuidelineSet guidelines) {
            // Center (50,50) with width 4 and length 10 gives Rect(48,45,4,10).
            Rect rect = new Rect(adornerCenterPoint.X - sidewidth*0.5, adornerCenterPoint.Y - sideLength*0.5, sidewidth,sideLength);

            // Each edge is shifted by halfPenWidth so the snapping lines fall where the pen's
            // stroke edges are. For example, with halfPenWidth 0.5, a left edge at 48 becomes
            // guideline 48.5.
            guidelines.GuidelinesX.Add(rect.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rect.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rect.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rect.Bottom + halfPenWidth);
            return new RectangleGeometry(rect);
        }

        /// <summary>
        /// Draws a vertical bar sidewidth thick and sideLength tall, centered vertically on
        /// adornerCenterPoint.
        /// </summary>
        static Geometry CreateLeftGeometry(int sideLength, int sidewidth, Point adornerCenterPoint, double halfPenWidth, PointsLocation currentPointsLocation, GuidelineSet guidelines) {
            // Var1 and Var2 both have p1.X <= p2.X, so the bar extends rightward from the center
            // X. Var3 and Var4 extend it leftward. Example: center (100,50), sidewidth 3,
            // sideLength 10, Var1 gives Rect(100,45,3,10), spanning x 100 to 103.
            var rectangleLeft = (currentPointsLocation == PointsLocation.Var1 || currentPointsLocation == PointsLocation.Var2)
                                    ? new Rect(adornerCenterPoint.X, adornerCenterPoint.Y - sideLength*0.5, sidewidth,
                                               sideLength)
                                    : new Rect(adornerCenterPoint.X - sidewidth, adornerCenterPoint.Y - sideLength*0.5,
                                               sidewidth, sideLength);

            // For the Var1 example with halfPenWidth 0.5, this adds X guidelines 100.5 and 103.5,
            // then Y guidelines 45.5 and 55.5.
            guidelines.GuidelinesX.Add(rectangleLeft.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rectangleLeft.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rectangleLeft.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rectangleLeft.Bottom + halfPenWidth);
            return new RectangleGeometry(rectangleLeft);

        }

        /// <summary>
        /// Mirrors CreateLeftGeometry: the same bar, but on the opposite side of the center X.
        /// </summary>
        static Geometry CreateRightGeometry(int sideLength, int sidewidth, Point adornerCenterPoint, double halfPenWidth, PointsLocation currentPointsLocation, GuidelineSet guidelines) {
            // When p1.X <= p2.X (Var1 or Var2), the bar extends leftward from the center, ending
            // at the center X; otherwise it extends rightward.
            var rectangleRight = (currentPointsLocation == PointsLocation.Var1 || currentPointsLocation == PointsLocation.Var2)
                                     ? new Rect(adornerCenterPoint.X - sidewidth, adornerCenterPoint.Y - sideLength*0.5,
                                                sidewidth, sideLength)
                                     : new Rect(adornerCenterPoint.X, adornerCenterPoint.Y - sideLength*0.5, sidewidth,
                                                sideLength);

            guidelines.GuidelinesX.Add(rectangleRight.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rectangleRight.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rectangleRight.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rectangleRight.Bottom + halfPenWidth);
            return new RectangleGeometry(rectangleRight);

        }

        /// <summary>
        /// Draws a horizontal bar sideLength wide and sidewidth thick, centered horizontally on
        /// adornerCenterPoint.
        /// </summary>
        static Geometry CreateTopGeometry(int sideLength, int sidewidth, Point adornerCenterPoint, double halfPenWidth, PointsLocation currentPointsLocation, GuidelineSet guidelines) {
            // Var1 and Var3 both have p1.Y <= p2.Y, so the bar sits above the center, from Y minus
            // sidewidth up to Y. Otherwise it hangs below, starting at Y. Example: center
            // (100,50), sideLength 10, sidewidth 3, Var1 gives Rect(95,47,10,3).
            var rectTop = (currentPointsLocation == PointsLocation.Var1 || currentPointsLocation == PointsLocation.Var3)
                          ? new Rect(adornerCenterPoint.X - sideLength*0.5, adornerCenterPoint.Y - sidewidth,
                                     sideLength, sidewidth)
                          : new Rect(adornerCenterPoint.X - sideLength*0.5, adornerCenterPoint.Y, sideLength,
                                     sidewidth);

            guidelines.GuidelinesX.Add(rectTop.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rectTop.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rectTop.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rectTop.Bottom + halfPenWidth);
            return new RectangleGeometry(rectTop);
        }

        /// <summary>
        /// Mirrors CreateTopGeometry, placing the bar on the opposite side of the center Y.
        /// </summary>
        static Geometry CreateBottomGeometry(int sideLength, int sidewidth, Point adornerCenterPoint, double halfPenWidth, PointsLocation currentPointsLocation, GuidelineSet guidelines) {
            // When p1.Y <= p2.Y (Var1 or Var3), the bar starts at the center Y and extends
            // downward; otherwise it ends at the center Y.
            var rectBottom = (currentPointsLocation == PointsLocation.Var1 || currentPointsLocation == PointsLocation.Var3)
                                 ? new Rect(adornerCenterPoint.X - sideLength*0.5, adornerCenterPoint.Y, sideLength,
                                            sidewidth)
                                 : new Rect(adornerCenterPoint.X - sideLength*0.5, adornerCenterPoint.Y - sidewidth,
                                            sideLength, sidewidth);

            guidelines.GuidelinesX.Add(rectBottom.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rectBottom.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rectBottom.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rectBottom.Bottom + halfPenWidth);
            return new RectangleGeometry(rectBottom);

        }

        /// <summary>
        /// Builds an L shape by cutting an inner square out of an outer sideLength square. The
        /// corner of the L is always at adornerCenterPoint, and its arms are sidewidth thick. The
        /// Rect constructor rejects negative sizes, so sidewidth must not exceed sideLength.
        /// </summary>
        static Geometry CreateLeftTopGeometry(int sideLength, int sidewidth, Point adornerCenterPoint, double halfPenWidth, PointsLocation currentPointsLocation, Rect rectOuter, Rect rectInner, GuidelineSet guidelines) {
            switch (currentPointsLocation) {

                // The outer square runs right and down from the center. The inner square is offset
                // by sidewidth on both axes and is flush with the outer square's right and bottom
                // edges. What remains is a left strip and a top strip.
                case PointsLocation.Var1:
                    // Example: center (100,50), sideLength 10, sidewidth 3 gives outer
                    // (100,50,10,10) and inner (103,53,7,7), leaving strips x 100 to 103 and y 50
                    // to 53.
                    rectOuter = new Rect(adornerCenterPoint.X, adornerCenterPoint.Y, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X + sidewidth, adornerCenterPoint.Y + sidewidth, sideLength - sidewidth, sideLength - sidewidth);

                    break;
                // The outer square runs right and up. The inner square shares its top edge and is
                // shifted right by sidewidth, so the left and bottom strips remain.
                case PointsLocation.Var2:
                    rectOuter = new Rect(adornerCenterPoint.X, adornerCenterPoint.Y - sideLength, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X + sidewidth, adornerCenterPoint.Y - sideLength, sideLength - sidewidth, sideLength - sidewidth);

                    break;
                // The outer square runs left and down. The inner square shares its left edge and
                // is shifted down by sidewidth, so the right and top strips remain.
                case PointsLocation.Var3:
                    rectOuter = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y + sidewidth, sideLength - sidewidth, sideLength - sidewidth);

                    break;
                // The outer square runs left and up. The inner square shares its top-left corner,
                // so the right and bottom strips remain.
                case PointsLocation.Var4:
                    rectOuter = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y - sideLength, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y - sideLength, sideLength - sidewidth, sideLength - sidewidth);

                    break;
            }

            // Guidelines for all eight edges, outer then inner, so both the outside border and the
            // inner step of the L snap to pixels.
            guidelines.GuidelinesX.Add(rectOuter.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rectOuter.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rectOuter.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rectOuter.Bottom + halfPenWidth);
            guidelines.GuidelinesX.Add(rectInner.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rectInner.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rectInner.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rectInner.Bottom + halfPenWidth);
            // Exclude subtracts the second geometry from the first, leaving only the L-shaped
            // band.
            return new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(rectOuter), new RectangleGeometry(rectInner));
        }

        /// <summary>
        /// Same construction as CreateLeftTopGeometry, but each quadrant case picks a different arm
        /// direction. Var1 here builds the shape that Var3 builds for LeftTop, and Var2 the one
        /// Var4 builds, and the reverse.
        /// </summary>
        static Geometry CreateRightTopGeometry(int sideLength, int sidewidth, Point adornerCenterPoint, double halfPenWidth, PointsLocation currentPointsLocation, Rect rectOuter, Rect rectInner, GuidelineSet guidelines) {
            switch (currentPointsLocation) {

                // The outer square runs left and down from the center, leaving the right and top
                // strips.
                case PointsLocation.Var1:
                    rectOuter = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y + sidewidth, sideLength - sidewidth, sideLength - sidewidth);

                    break;
                // Outer and inner share their top-left corner, so the right and bottom strips
                // remain.
                case PointsLocation.Var2:
                    rectOuter = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y - sideLength, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y - sideLength, sideLength - sidewidth, sideLength - sidewidth);

                    break;
                // Arms run right and down from the center, as in the LeftTop Var1 example.
                case PointsLocation.Var3:
                    rectOuter = new Rect(adornerCenterPoint.X, adornerCenterPoint.Y, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X + sidewidth, adornerCenterPoint.Y + sidewidth, sideLength - sidewidth, sideLength - sidewidth);

                    break;
                // Arms run right and up, leaving the left and bottom strips.
                case PointsLocation.Var4:
                    rectOuter = new Rect(adornerCenterPoint.X, adornerCenterPoint.Y - sideLength, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X + sidewidth, adornerCenterPoint.Y - sideLength, sideLength - sidewidth, sideLength - sidewidth);

                    break;
            }

            // Eight guidelines again, outer edges first and then inner edges.
            guidelines.GuidelinesX.Add(rectOuter.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rectOuter.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rectOuter.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rectOuter.Bottom + halfPenWidth);
            guidelines.GuidelinesX.Add(rectInner.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rectInner.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rectInner.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rectInner.Bottom + halfPenWidth);
            return new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(rectOuter), new RectangleGeometry(rectInner));
        }

        /// <summary>
        /// Same L construction. Here Var1 builds the shape that LeftTop builds for Var2, and Var3
        /// the one for Var4, and the reverse.
        /// </summary>
        static Geometry CreateLeftBottomGeometry(int sideLength, int sidewidth, Point adornerCenterPoint, double halfPenWidth, PointsLocation currentPointsLocation, Rect rectOuter, Rect rectInner, GuidelineSet guidelines) {
            switch (currentPointsLocation) {
                // Arms run right and up from the center, leaving the left and bottom strips.
                case PointsLocation.Var1:
                    rectOuter = new Rect(adornerCenterPoint.X, adornerCenterPoint.Y - sideLength, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X + sidewidth, adornerCenterPoint.Y - sideLength, sideLength - sidewidth, sideLength - sidewidth);

                    break;
                // Arms run right and down, leaving the left and top strips.
                case PointsLocation.Var2:
                    rectOuter = new Rect(adornerCenterPoint.X, adornerCenterPoint.Y, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X + sidewidth, adornerCenterPoint.Y + sidewidth, sideLength - sidewidth, sideLength - sidewidth);

                    break;
                // Arms run left and up. Outer and inner share their top-left corner, leaving the
                // right and bottom strips.
                case PointsLocation.Var3:
                    rectOuter = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y - sideLength, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y - sideLength, sideLength - sidewidth, sideLength - sidewidth);

                    break;
                // Arms run left and down, leaving the right and top strips.
                case PointsLocation.Var4:
                    rectOuter = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y + sidewidth, sideLength - sidewidth, sideLength - sidewidth);

                    break;
            }
            guidelines.GuidelinesX.Add(rectOuter.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rectOuter.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rectOuter.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rectOuter.Bottom + halfPenWidth);
            guidelines.GuidelinesX.Add(rectInner.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rectInner.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rectInner.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rectInner.Bottom + halfPenWidth);
            return new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(rectOuter), new RectangleGeometry(rectInner));
        }

        /// <summary>
        /// Same L construction. Each case here builds the shape that LeftTop builds for the
        /// opposite case: Var1 with Var4, and Var2 with Var3.
        /// </summary>
        static Geometry CreateRighBottomGeometry(int sideLength, int sidewidth, Point adornerCenterPoint, double halfPenWidth, PointsLocation currentPointsLocation, Rect rectOuter, Rect rectInner, GuidelineSet guidelines) {
            switch (currentPointsLocation) {
                // Arms run left and up from the center.
                case PointsLocation.Var1:
                    rectOuter = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y - sideLength, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y - sideLength, sideLength - sidewidth, sideLength - sidewidth);

                    break;
                // Arms run left and down from the center.
                case PointsLocation.Var2:
                    rectOuter = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X - sideLength, adornerCenterPoint.Y + sidewidth, sideLength - sidewidth, sideLength - sidewidth);

                    break;
                // Arms run right and up from the center.
                case PointsLocation.Var3:
                    rectOuter = new Rect(adornerCenterPoint.X, adornerCenterPoint.Y - sideLength, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X + sidewidth, adornerCenterPoint.Y - sideLength, sideLength - sidewidth, sideLength - sidewidth);

                    break;
                // Arms run right and down from the center, matching the LeftTop Var1 example.
                case PointsLocation.Var4:
                    rectOuter = new Rect(adornerCenterPoint.X, adornerCenterPoint.Y, sideLength, sideLength);
                    rectInner = new Rect(adornerCenterPoint.X + sidewidth, adornerCenterPoint.Y + sidewidth, sideLength - sidewidth, sideLength - sidewidth);

                    break;
            }
            // Eight guidelines, outer then inner, as in the other corner builders.
            guidelines.GuidelinesX.Add(rectOuter.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rectOuter.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rectOuter.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rectOuter.Bottom + halfPenWidth);
            guidelines.GuidelinesX.Add(rectInner.Left + halfPenWidth);
            guidelines.GuidelinesX.Add(rectInner.Right + halfPenWidth);
            guidelines.GuidelinesY.Add(rectInner.Top + halfPenWidth);
            guidelines.GuidelinesY.Add(rectInner.Bottom + halfPenWidth);
            // Returns the outer square with the inner square removed.
            return new CombinedGeometry(GeometryCombineMode.Exclude, new RectangleGeometry(rectOuter), new RectangleGeometry(rectInner));
        }
    }
}
