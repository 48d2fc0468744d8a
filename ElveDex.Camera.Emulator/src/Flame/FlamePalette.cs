/*
 * Produces `width` colours running from black to red at 0.5, yellow at 0.9 and white at 1.0,
 * interpolating linearly between neighbouring stops. Generate is an iterator and palette stores
 * its enumerable rather than a list, so the colours are computed lazily and recalculated on every
 * enumeration. Callers that index the palette copy it into an array first.
 */
namespace ElveDex.Camera.Emulator.Flame
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;

    public class FlamePalette : IEnumerable<Color>
    {
        #region Fields
        private static readonly Tuple<double, Color>[] flameColorStops =
            {
                Tuple.Create(0.0, Color.FromArgb(255, 0, 0, 0)),
                Tuple.Create(0.5, Color.FromArgb(255, 255, 0, 0)),
                Tuple.Create(0.9, Color.FromArgb(255, 255, 255, 0)),
                Tuple.Create(1.0, Color.FromArgb(255, 255, 255, 255))
            };

        private readonly IEnumerable<Color> palette;
        #endregion

        public FlamePalette(int width)
        {
            this.palette = Generate(width);
        }

        public IEnumerator<Color> GetEnumerator()
        {
            return this.palette.GetEnumerator();
        }

        private static IEnumerable<Color> Generate(int width)
        {
            // The step in overall position per entry; width 256 gives about 0.0039.
            var offset = 1.0 / width;

            var index = flameColorStops.GetEnumerator();
            index.MoveNext();
            var stop1 = (Tuple<double, Color>)index.Current;
            index.MoveNext();
            var stop2 = (Tuple<double, Color>)index.Current;

            double i = 0;
            double localOffset = 0;
            var localDelta = stop2.Item1 - stop1.Item1;
            // The fraction of the current segment covered per entry. The first segment spans 0.5,
            // so with width 256 each entry moves about 0.0078 through it, reaching the red stop
            // after roughly 128 entries.
            var localDeltaOffset = offset / localDelta;

            for (var x = 0; x < width; x++)
            {
                // Only one stop is advanced per entry. The new segment restarts at 0, so its first
                // colour is exactly the stop just passed.
                if (i > stop2.Item1)
                {
                    stop1 = stop2;
                    index.MoveNext();
                    stop2 = (Tuple<double, Color>)index.Current;
                    localOffset = 0;
                    localDelta = stop2.Item1 - stop1.Item1;
                    localDeltaOffset = offset / localDelta;
                }

                yield return InterpolateLinear(stop1.Item2, stop2.Item2, localOffset);

                i += offset;
                localOffset += localDeltaOffset;
            }
        }

        /// <summary>
        /// Each channel, alpha included, is interpolated separately.
        /// </summary>
        private static Color InterpolateLinear(Color a, Color b, double offset)
        {
            return Color.FromArgb(
                InterpolateLinear(a.A, b.A, offset),
                InterpolateLinear(a.R, b.R, offset),
                InterpolateLinear(a.G, b.G, offset),
                InterpolateLinear(a.B, b.B, offset));
        }

        private static byte InterpolateLinear(byte a, byte b, double offset)
        {
            // Rounds to the nearest byte. For example, 0 to 255 at 0.5 gives 127.5, which rounds
            // to 128.
            return (byte)Math.Round(a + ((b - a) * offset));
        }

        /// <summary>
        /// Required by the non-generic IEnumerable; it shares the same lazy sequence.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return this.palette.GetEnumerator();
        }
    }
}
