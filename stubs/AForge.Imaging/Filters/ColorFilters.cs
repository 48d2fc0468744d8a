// Stands in for AForge.Imaging.Filters' HSLLinear and HueModifier on 24/32-bpp colour images.
using System;

namespace AForge.Imaging.Filters
{
    /// <summary>Maps saturation and luminance (0 .. 1) linearly onto the output ranges.</summary>
    public class HSLLinear : HslFilter
    {
        public HSLLinear()
        {
            OutLuminance = OutSaturation = new Range(0, 1);
        }

        public Range OutLuminance { get; set; }

        public Range OutSaturation { get; set; }

        internal override void Adjust(ref double h, ref double s, ref double l)
        {
            s = OutSaturation.Min + (s * OutSaturation.Length);
            l = OutLuminance.Min + (l * OutLuminance.Length);
        }
    }

    /// <summary>Turns the hue of every pixel by the given number of degrees, as ElveDex calls it.</summary>
    public class HueModifier : HslFilter
    {
        private readonly int hue;

        public HueModifier(int hue)
        {
            this.hue = hue;
        }

        internal override void Adjust(ref double h, ref double s, ref double l)
        {
            // This stub turns each pixel's hue by the given number of degrees, wrapping around the
            // circle. AForge's HueModifier instead sets every pixel's hue to the given value and
            // keeps saturation and luminance unchanged.
            h = (((h + (hue / 360.0)) % 1) + 1) % 1;
        }
    }

    public abstract class HslFilter : PixelFilter
    {
        internal override Pixels Open(UnmanagedImage image) => new Pixels(image, sixteenBit: false, grayAllowed: false);

        internal abstract void Adjust(ref double h, ref double s, ref double l);

        internal override void Process(Pixels p)
        {
            for (int y = 0; y < p.Height; y++)
            {
                for (int x = 0; x < p.Width; x++)
                {
                    double r = p[x, y, 2] / 255.0, g = p[x, y, 1] / 255.0, b = p[x, y, 0] / 255.0;
                    double max = Math.Max(r, Math.Max(g, b)), min = Math.Min(r, Math.Min(g, b)), d = max - min;
                    double l = (max + min) / 2, s = d == 0 ? 0 : d / (1 - Math.Abs((2 * l) - 1));
                    double h = d == 0 ? 0 : max == r ? ((g - b) / d) + 6 : max == g ? ((b - r) / d) + 2 : ((r - g) / d) + 4;
                    h = (h / 6) % 1;
                    Adjust(ref h, ref s, ref l);
                    s = Math.Max(0, Math.Min(1, s));
                    l = Math.Max(0, Math.Min(1, l));

                    // HSL back to RGB: chroma c, spread over the hue sextant, raised by m.
                    double c = (1 - Math.Abs((2 * l) - 1)) * s, m = l - (c / 2), h6 = h * 6;
                    double xc = c * (1 - Math.Abs((h6 % 2) - 1));
                    int sextant = (int)h6 % 6;
                    double[] rgb = sextant == 0 ? new[] { c, xc, 0 } : sextant == 1 ? new[] { xc, c, 0 } : sextant == 2 ? new[] { 0, c, xc }
                        : sextant == 3 ? new[] { 0, xc, c } : sextant == 4 ? new[] { xc, 0, c } : new[] { c, 0, xc };
                    p[x, y, 2] = (int)(((rgb[0] + m) * 255) + 0.5);
                    p[x, y, 1] = (int)(((rgb[1] + m) * 255) + 0.5);
                    p[x, y, 0] = (int)(((rgb[2] + m) * 255) + 0.5);
                }
            }
        }
    }
}
