// Stands in for AForge.Imaging.Filters' per-sample filters: Invert, GammaCorrection,
// BrightnessCorrection, ContrastCorrection, LevelsLinear and LevelsLinear16bpp.
using System;

namespace AForge.Imaging.Filters
{
    public abstract class PointFilter : PixelFilter
    {
        internal override void Process(Pixels pixels)
        {
            pixels.ForEach((x, y, c) => pixels[x, y, c] = Map(pixels, c, pixels[x, y, c]));
        }

        internal abstract int Map(Pixels pixels, int channel, int value);
    }

    /// <summary>Every colour sample v becomes max - v.</summary>
    public class Invert : PointFilter
    {
        internal override int Map(Pixels pixels, int channel, int value) => pixels.Max - value;
    }

    /// <summary>8-bit samples become 255 * (v / 255) ^ (1 / gamma).</summary>
    public class GammaCorrection : PointFilter
    {
        private readonly double gamma;

        public GammaCorrection(double gamma)
        {
            this.gamma = gamma;
        }

        internal override Pixels Open(UnmanagedImage image) => new Pixels(image, sixteenBit: false);

        internal override int Map(Pixels pixels, int channel, int value) =>
            (int)((Math.Pow(value / (double)pixels.Max, 1 / gamma) * pixels.Max) + 0.5);
    }

    /// <summary>Adds the adjust value (-255 .. 255) to every 8-bit colour sample.</summary>
    public class BrightnessCorrection : PointFilter
    {
        private readonly int adjustValue;

        public BrightnessCorrection(int adjustValue)
        {
            this.adjustValue = Math.Max(-255, Math.Min(255, adjustValue));
        }

        internal override Pixels Open(UnmanagedImage image) => new Pixels(image, sixteenBit: false);

        internal override int Map(Pixels pixels, int channel, int value) => value + adjustValue;
    }

    /// <summary>
    /// A positive factor (up to 127) stretches factor .. 255 - factor over the full range; a
    /// negative one squeezes the full range into -factor .. 255 + factor.
    /// </summary>
    public class ContrastCorrection : PointFilter
    {
        private readonly int factor;

        public ContrastCorrection(int factor)
        {
            this.factor = Math.Max(-127, Math.Min(127, factor));
        }

        internal override Pixels Open(UnmanagedImage image) => new Pixels(image, sixteenBit: false);

        internal override int Map(Pixels pixels, int channel, int value) => factor >= 0
            ? (int)((((value - factor) * 255.0) / (255 - (2 * factor))) + 0.5)
            : (int)(-factor + ((value * (255.0 + (2 * factor))) / 255) + 0.5);
    }

    /// <summary>
    /// Maps the full input range of each colour channel linearly onto its output range; gray
    /// samples keep the full range, as callers set no gray range.
    /// </summary>
    public class LevelsLinear : PointFilter
    {
        public LevelsLinear()
        {
            OutRed = OutGreen = OutBlue = new IntRange(0, Full);
        }

        public IntRange OutRed { get; set; }

        public IntRange OutGreen { get; set; }

        public IntRange OutBlue { get; set; }

        internal virtual int Full => byte.MaxValue;

        internal override Pixels Open(UnmanagedImage image) =>
            Full == byte.MaxValue ? new Pixels(image, sixteenBit: false) : new Pixels(image, eightBit: false);

        internal override int Map(Pixels pixels, int channel, int value)
        {
            IntRange range = pixels.Colors == 1 ? new IntRange(0, Full) : channel == 0 ? OutBlue : channel == 1 ? OutGreen : OutRed;
            return (int)(range.Min + ((value * (double)range.Length) / pixels.Max) + 0.5);
        }
    }

    /// <summary>LevelsLinear for 16 bits per sample (16-bpp gray, 48 and 64 bpp).</summary>
    public class LevelsLinear16bpp : LevelsLinear
    {
        internal override int Full => ushort.MaxValue;
    }
}
