// Stands in for AForge.Imaging.Filters' morphology filters with the default 3x3 square element:
// Erosion (minimum), Dilatation (maximum), Opening (erosion, then dilatation) and Closing
// (dilatation, then erosion).
using System;

namespace AForge.Imaging.Filters
{
    public class Erosion : PixelFilter
    {
        internal static void Rank(Pixels pixels, Func<int, int, int> pick)
        {
            pixels.Transform((source, x, y, c) =>
            {
                int result = source(x, y, c);
                for (int i = -1; i <= 1; i++)
                {
                    for (int j = -1; j <= 1; j++)
                    {
                        result = pick(result, source(x + j, y + i, c));
                    }
                }

                return result;
            });
        }

        internal override void Process(Pixels pixels) => Rank(pixels, Math.Min);
    }

    public class Dilatation : PixelFilter
    {
        internal override void Process(Pixels pixels) => Erosion.Rank(pixels, Math.Max);
    }

    public class Opening : PixelFilter
    {
        internal override void Process(Pixels pixels)
        {
            Erosion.Rank(pixels, Math.Min);
            Erosion.Rank(pixels, Math.Max);
        }
    }

    public class Closing : PixelFilter
    {
        internal override void Process(Pixels pixels)
        {
            Erosion.Rank(pixels, Math.Max);
            Erosion.Rank(pixels, Math.Min);
        }
    }
}
