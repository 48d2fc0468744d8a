/*
 * A serializable generic width and height pair; PageSize fixes its type to Twip for page
 * dimensions.
 */
using System;

namespace ElveDex.Reports
{
    [Serializable]
    public class Size<TValue>
    {
        public TValue Width { get; set; }
        public TValue Height { get; set; }

        public Size()
        {
        }

        public Size(TValue width, TValue height)
        {
            Width = width;
            Height = height;
        }
    }
}
