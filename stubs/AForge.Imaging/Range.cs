// Stands in for AForge's Range and IntRange (AForge.dll): a closed interval with its length.
namespace AForge
{
    public struct Range
    {
        public Range(float min, float max)
        {
            Min = min;
            Max = max;
        }

        public float Min { get; set; }

        public float Max { get; set; }

        public float Length => Max - Min;
    }

    public struct IntRange
    {
        public IntRange(int min, int max)
        {
            Min = min;
            Max = max;
        }

        public int Min { get; set; }

        public int Max { get; set; }

        public int Length => Max - Min;
    }
}
