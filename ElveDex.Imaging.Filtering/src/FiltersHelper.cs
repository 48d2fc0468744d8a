/*
 * Turns a signed offset into a sub-range of 0..1, then scales it to 8-bit or 16-bit integer levels
 * or splits it into a min and a scale. A negative offset lowers the top (-0.25 gives 0..0.75), a
 * positive one raises the bottom (0.25 gives 0.25..1), and zero keeps 0..1.
 */
using System;

using AForge;

namespace ElveDex.Imaging.Filtering
{
    public static class FiltersHelper
    {
        public static Range GetRange(float offset)
        {
            if (offset.IsZero())
            {
                return new Range(0.0f, 1.0f);
            }

            if (offset < 0f)
            {
                return new Range(0.0f, 1.0f + offset);
            }

            if (offset > 0f)
            {
                return new Range(offset, 1.0f);
            }

            // Only NaN gets here, since it fails all three tests.
            throw new ArgumentException();
        }

        public static IntRange GetInt8Range(float offset)
        {
            Range range = GetRange(offset);

            return new IntRange((int)(range.Min * 0xff), (int)(range.Max * 0xff));
        }

        public static IntRange GetInt16Range(float offset)
        {
            Range range = GetRange(offset);

            return new IntRange((int)(range.Min * 0xffff), (int)(range.Max * 0xffff));
        }

        public static void ExtractRange16Params(
            float value,
            out int min,
            out float scale)
        {
            IntRange intRange = GetInt16Range(value);

            min = intRange.Min;
            // Divides the integer span by 65535, so offset 0.5 gives min 32767 and scale 32768 /
            // 65535, just over 0.5.
            scale = intRange.Length / (float)0xffff;
        }

        public static void ExtractRangeParams(
            float value,
            out float min,
            out float scale)
        {
            Range intRange = GetRange(value);

            min = intRange.Min;
            scale = intRange.Length;
        }
    }
}
