/*
 * Converts between RGB and HSL with float components, and hue given as a fraction of a full turn
 * in 0..1. GetHSL takes the largest and smallest channel to derive hue, lightness and saturation.
 * GetRGB rebuilds the channels from two levels, p and q, shifting hue by a third for red and blue.
 * It wraps each shifted hue with AlignT and evaluates it with GetColorValue. Example: (1, 0.5, 0)
 * gives hue 1/12, saturation 1 and lightness 0.5, and GetRGB turns these back into (1, 0.5, 0).
 */
using System;

namespace ElveDex.Imaging.Filtering
{
    public static class ColorConverter
    {
        public static void GetHSL(
            float r, 
            float g, 
            float b, 
            out float h, 
            out float s, 
            out float l, 
            float epsilon = 1e-45f)
        {
            float max = Math.Max(r, Math.Max(g, b));
            float min = Math.Min(r, Math.Min(g, b));

            float deltaMaxMin = max - min;
            float delta = 1f / (6f * deltaMaxMin);

            // Equal channels (grey) have no defined hue, so h becomes NaN; this test uses the
            // default tolerance, while the branches below use epsilon.
            if ((max - min).IsZero())
            {
                h = float.NaN;
            }
            else if ((max - r).IsZero(epsilon) && g >= b)
            {
                h = delta * (g - b);
            }
            else if ((max - r).IsZero(epsilon) && g < b)
            {
                h = (delta * (g - b)) + 1.0f;
            }
            else if ((max - g).IsZero(epsilon))
            {
                h = (delta * (b - r)) + (1f / 3);
            }
            else if ((max - b).IsZero(epsilon))
            {
                h = (delta * (r - g)) + (2f / 3);
            }
            else
            {
                // Reached when no channel matches max within epsilon, which happens with NaN
                // input.
                throw new ArgumentException();
            }

            float halfSum = max + min;
            l = 0.5f * halfSum;

            if (l.IsZero(epsilon) || deltaMaxMin.IsZero(epsilon))
            {
                s = 0;
            }
            else if (0 < l && l <= 0.5)
            {
                s = deltaMaxMin / halfSum;
            }
            else if (0.5 < l && l < 1)
            {
                s = deltaMaxMin / (2 - halfSum);
            }
            else if ((l - 1f).IsZero(epsilon))
            {
                s = 1;
            }
            else
            {
                // Reached when lightness is negative or above 1 while the channels differ.
                throw new ArgumentException();
            }
        }

        public static void GetRGB(
            float h, 
            float s, 
            float l, 
            out float r, 
            out float g, 
            out float b)
        {
            // q is the upper level and p = 2l - q the lower one; for example, l = 0.5 and s = 1
            // give q = 1 and p = 0.
            float q = l < 0.5 ? l * (1 + s) : l + s - l * s;
            float p = 2 * l - q;

            float tRed = h + (1f / 3);
            float tGreen = h;
            float tBlue = h - (1f / 3);

            AlignT(ref tRed);
            AlignT(ref tGreen);
            AlignT(ref tBlue);

            r = GetColorValue(p, q, tRed);
            g = GetColorValue(p, q, tGreen);
            b = GetColorValue(p, q, tBlue);
        }
        
        /// <summary>
        /// Moves t by at most one turn, so values within -1..2 end up in 0..1; NaN fails both tests
        /// and passes through unchanged.
        /// </summary>
        private static void AlignT(ref float t)
        {
            if (t < 0)
            {
                t = t + 1;
            }
            else if (t > 1)
            {
                t = t - 1;
            }
        }

        /// <summary>
        /// The result rises linearly from p to q over the first sixth, holds at q up to one half,
        /// falls back to p by two thirds and stays at p after that; NaN t falls through to p.
        /// </summary>
        private static float GetColorValue(float p, float q, float t)
        {
            if (t < 1f / 6)
            {
                return p + ((q - p) * 6 * t);
            }

            if (1f / 6 <= t && t < 1f / 2)
            {
                return q;
            }

            if (1f / 2 <= t && t < 2f / 3)
            {
                return p + ((q - p) * ((2f / 3) - t) * 6);
            }

            return p;
        }
    }
}
