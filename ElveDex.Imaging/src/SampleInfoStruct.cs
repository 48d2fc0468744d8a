/*
 * Defines a value type for one channel sample of a pixel, holding its type, its byte size and
 * flags for byte order and premultiplication. It also defines a helper that finds a sample's byte
 * offset.
 */
using System.Linq;

namespace ElveDex.Imaging
{
    public struct SampleInfo
    {
        public SampleType SampleType { get; set; }
        public int Size { get; private set; }
        public bool IsBigEndian { get; private set; }
        public bool IsPremultipliedByAlpha { get; private set; }

        /// <summary>
        /// The this() call zeroes the struct first, which lets the auto-property setters run inside
        /// the constructor.
        /// </summary>
        public SampleInfo(SampleType sampleType, int size, bool isBigEndian = false, bool isPremultipliedByAlpha = false)
            : this()
        {
            SampleType = sampleType;
            IsBigEndian = isBigEndian;
            Size = size;
            IsPremultipliedByAlpha = isPremultipliedByAlpha;
        }
    }

    public static class SampleInfoHelper
    {
        /// <summary>
        /// Unlike CalcChannelOffset, this has no -1 case. When no sample matches, the sum covers
        /// every sample, so Alpha in an Rgb24 layout gives 3.
        /// </summary>
        public static int GetSampleOffset(SampleInfo[] samples, SampleType sampleType)
        {
            return samples.TakeWhile(x => x.SampleType != sampleType).Select(x => x.Size).Sum();
        }
    }
}
