// Stand-in for Catel's size structure (Catel.Services.Size): a width and a height.
namespace Catel.Services
{
    public struct Size
    {
        public Size(double width, double height)
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
