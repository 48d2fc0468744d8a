/*
 * A serializable generic pair of X and Y coordinates, set directly or through the two-argument
 * constructor.
 */
using System;

namespace ElveDex.Reports
{
    [Serializable]
    public class Point<TValue> where TValue : new()
    {
        public TValue X { get; set; }
        public TValue Y { get; set; }

        public Point(TValue x, TValue y)
        {
            X = x;
            Y = y;
        }

        public Point()
        {
        }
    }
}
