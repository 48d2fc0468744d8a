// Stands in for AForge.Imaging.Filters' Convolution and the kernels built on it: Sharpen, Edges,
// GaussianBlur and GaussianSharpen.
using System;

namespace AForge.Imaging.Filters
{
    /// <summary>
    /// Each colour sample becomes the kernel-weighted sum of its neighbourhood divided by the sum
    /// of the kernel (1 when the kernel sums to 0); the border pixels are repeated outwards.
    /// </summary>
    public class Convolution : PixelFilter
    {
        private int[,] kernel;

        public Convolution(int[,] kernel)
        {
            this.kernel = kernel;
        }

        protected Convolution()
        {
        }

        protected int[,] Kernel
        {
            set { kernel = value; }
        }

        internal override void Process(Pixels pixels)
        {
            int radius = kernel.GetLength(0) / 2;
            int divisor = 0;
            foreach (int weight in kernel)
            {
                divisor += weight;
            }

            divisor = divisor == 0 ? 1 : divisor;
            pixels.Transform((source, x, y, c) =>
            {
                int sum = 0;
                for (int i = -radius; i <= radius; i++)
                {
                    for (int j = -radius; j <= radius; j++)
                    {
                        sum += kernel[i + radius, j + radius] * source(x + j, y + i, c);
                    }
                }

                return sum / divisor;
            });
        }
    }

    public class Sharpen : Convolution
    {
        public Sharpen()
            : base(new[,] { { 0, -1, 0 }, { -1, 5, -1 }, { 0, -1, 0 } })
        {
        }
    }

    /// <summary>Laplacian edge detector: flat areas become 0, the sides of a step light up.</summary>
    public class Edges : Convolution
    {
        public Edges()
            : base(new[,] { { 0, -1, 0 }, { -1, 4, -1 }, { 0, -1, 0 } })
        {
        }
    }

    /// <summary>
    /// Integer Gaussian kernel of odd Size (3 .. 21) and Sigma, scaled so that its corners are 1.
    /// </summary>
    public class GaussianBlur : Convolution
    {
        private double sigma = 1.4;
        private int size = 5;

        public GaussianBlur()
        {
            Build();
        }

        public double Sigma
        {
            get { return sigma; }
            set { sigma = Math.Max(0.1, value); Build(); }
        }

        public int Size
        {
            get { return size; }
            set { size = Math.Max(3, Math.Min(21, value | 1)); Build(); }
        }

        internal virtual int[,] Build(int[,] gaussian, int sum) => gaussian;

        private void Build()
        {
            int radius = size / 2;
            var gaussian = new int[size, size];
            int sum = 0;
            for (int i = 0; i < size; i++)
            {
                for (int j = 0; j < size; j++)
                {
                    int d2 = ((i - radius) * (i - radius)) + ((j - radius) * (j - radius)) - (2 * radius * radius);
                    gaussian[i, j] = (int)Math.Round(Math.Exp(-d2 / (2 * sigma * sigma)));
                    sum += gaussian[i, j];
                }
            }

            Kernel = Build(gaussian, sum);
        }
    }

    /// <summary>Unsharp masking: twice the image minus its Gaussian blur.</summary>
    public class GaussianSharpen : GaussianBlur
    {
        internal override int[,] Build(int[,] gaussian, int sum)
        {
            int radius = gaussian.GetLength(0) / 2;
            var kernel = new int[gaussian.GetLength(0), gaussian.GetLength(0)];
            for (int i = 0; i < kernel.GetLength(0); i++)
            {
                for (int j = 0; j < kernel.GetLength(0); j++)
                {
                    kernel[i, j] = -gaussian[i, j];
                }
            }

            kernel[radius, radius] += 2 * sum;
            return kernel;
        }
    }
}
