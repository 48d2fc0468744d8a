// Part of the AForge.Imaging stand-in: sample access shared by the filters, for 8-bit gray,
// 24/32-bpp colour and their 16-bit-per-sample counterparts (GDI+ order: blue, green, red, alpha).
using System;
using System.Drawing.Imaging;

namespace AForge.Imaging
{
    internal sealed unsafe class Pixels
    {
        private readonly byte* data;
        private readonly int stride;

        internal Pixels(UnmanagedImage image, bool eightBit = true, bool sixteenBit = true, bool grayAllowed = true)
        {
            switch (image.PixelFormat)
            {
                case PixelFormat.Format8bppIndexed: Size = 1; Samples = 1; break;
                case PixelFormat.Format16bppGrayScale: Size = 2; Samples = 1; break;
                case PixelFormat.Format24bppRgb: Size = 1; Samples = 3; break;
                case PixelFormat.Format32bppRgb:
                case PixelFormat.Format32bppArgb:
                case PixelFormat.Format32bppPArgb: Size = 1; Samples = 4; break;
                case PixelFormat.Format48bppRgb: Size = 2; Samples = 3; break;
                case PixelFormat.Format64bppArgb:
                case PixelFormat.Format64bppPArgb: Size = 2; Samples = 4; break;
            }

            if (Size == 0 || (Size == 1 && !eightBit) || (Size == 2 && !sixteenBit) || (Samples == 1 && !grayAllowed))
            {
                // An unlisted format leaves Size at 0 and ends up here. This stub throws a plain
                // ArgumentException, where AForge's filters throw UnsupportedImageFormatException,
                // a subclass of ArgumentException.
                throw new ArgumentException("Unsupported pixel format of the source image: " + image.PixelFormat);
            }

            data = (byte*)image.ImageData;
            stride = image.Stride;
            Width = image.Width;
            Height = image.Height;
            Colors = Math.Min(3, Samples);
            Max = Size == 1 ? byte.MaxValue : ushort.MaxValue;
        }

        internal int Size { get; }

        internal int Samples { get; }

        /// <summary>Samples the filters work on: gray, or blue, green and red; alpha is kept.</summary>
        internal int Colors { get; }

        internal int Width { get; }

        internal int Height { get; }

        internal int Max { get; }

        /// <summary>Reads clamp the coordinates, so pixels beyond the border repeat the edge.</summary>
        internal int this[int x, int y, int c]
        {
            get
            {
                byte* p = Address(Math.Max(0, Math.Min(Width - 1, x)), Math.Max(0, Math.Min(Height - 1, y)), c);
                return Size == 1 ? *p : *(ushort*)p;
            }

            set
            {
                int v = Math.Max(0, Math.Min(Max, value));
                byte* p = Address(x, y, c);
                if (Size == 1)
                {
                    *p = (byte)v;
                }
                else
                {
                    *(ushort*)p = (ushort)v;
                }
            }
        }

        /// <summary>Sets every colour sample from the function of the unchanged image (x, y, c).</summary>
        internal void Transform(Func<Func<int, int, int, int>, int, int, int, int> compute)
        {
            var copy = new int[Width * Height * Colors];
            ForEach((x, y, c) => copy[(((y * Width) + x) * Colors) + c] = this[x, y, c]);
            Func<int, int, int, int> source = (x, y, c) =>
                copy[(((Math.Max(0, Math.Min(Height - 1, y)) * Width) + Math.Max(0, Math.Min(Width - 1, x))) * Colors) + c];
            ForEach((x, y, c) => this[x, y, c] = compute(source, x, y, c));
        }

        internal void ForEach(Action<int, int, int> action)
        {
            for (int y = 0; y < Height; y++)
            {
                for (int x = 0; x < Width; x++)
                {
                    for (int c = 0; c < Colors; c++)
                    {
                        action(x, y, c);
                    }
                }
            }
        }

        private byte* Address(int x, int y, int c)
        {
            return data + (y * stride) + (((x * Samples) + c) * Size);
        }
    }
}
