/*
 * Builds byte-offset maps for converting pixel data from one sample layout to another. For each
 * source sample, the first target sample with an equal SampleType is found, and the sizes of the
 * target samples before it give the byte offset where it starts. Bytes are then walked from an
 * origin chosen by CalcTargetOrigin, stepping forward or backward depending on whether the two
 * samples' endianness differs. Any byte with no place in the target becomes -1. CalcOffsets
 * returns one flat array over all source bytes, while CalcSampleOffsets returns one array per
 * source sample.
 */
namespace ElveDex.Imaging
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public sealed class ImageDataConversionHelper
    {
        public static int[] CalcOffsets(SampleInfo[] sourceSamplesInfo, SampleInfo[] targetSamplesInfo)
        {
            return CalcOffsetsInternal(sourceSamplesInfo, targetSamplesInfo).ToArray();
        }

        public static int[][] CalcSampleOffsets(SampleInfo[] sourceSamplesInfo, SampleInfo[] targetSamplesInfo)
        {
            return CalcSampleOffsetsInternal(sourceSamplesInfo, targetSamplesInfo).ToArray();
        }

        private static IEnumerable<int> CalcOffsetsInternal(SampleInfo[] sourceSamplesInfo, SampleInfo[] targetSamplesInfo)
        {
            foreach(var sourceSampleInfo in sourceSamplesInfo)
            {
                var sourceSampleType = sourceSampleInfo.SampleType;
                var sameTypeOffsets =
                    targetSamplesInfo.TakeWhile(x => !x.SampleType.Equals(sourceSampleType)).ToArray();
                // With no matching target sample, every byte of this source sample maps to -1.
                if(sameTypeOffsets.Length == targetSamplesInfo.Length)
                {
                    for(var j = 0; j < sourceSampleInfo.Size; j++)
                    {
                        yield return -1;
                    }
                    continue;
                }
                // Byte offset of the matched target sample: for target sizes [2,1,4] with the
                // match at index 2, this is 2+1 = 3.
                var sameTypeOffsetsSum = sameTypeOffsets.Sum(x => x.Size);
                // The count of preceding samples is also the index of the matched target sample.
                var sampleSize = sameTypeOffsets.Length;
                var targetSampleInfo = targetSamplesInfo[sampleSize];

                // Differing endianness reverses byte order, so the walk steps backward.
                var delta = sourceSampleInfo.IsBigEndian != targetSampleInfo.IsBigEndian ? -1 : +1;
                // Example: a little-endian source of size 2 into a little-endian target of size 4
                // starts at 2 and steps +1, giving base+2 and base+3; a big-endian source into
                // that little-endian target starts at 3 and steps -1, giving base+3 and base+2.
                var i = CalcTargetOrigin(sourceSampleInfo, targetSampleInfo);
                for(var j = 0; j < sourceSampleInfo.Size; j++)
                {
                    // Positions outside the target sample, as when the source is wider than the
                    // target, are dropped as -1.
                    var isIndexValid = i >= 0 && i < targetSampleInfo.Size;
                    yield return isIndexValid ? sameTypeOffsetsSum + i : -1;
                    i += delta;
                }
            }
        }

        private static IEnumerable<int[]> CalcSampleOffsetsInternal(IEnumerable<SampleInfo> sourceSamplesInfo, IList<SampleInfo> targetSamplesInfo)
        {
            foreach(var sourceSampleInfo in sourceSamplesInfo)
            {
                // Prefilled with -1 so unmatched samples and out-of-range bytes keep that marker.
                var sampleOffsets = Enumerable.Range(0, sourceSampleInfo.Size).Select(x => -1).ToArray();

                var sourceSampleType = sourceSampleInfo.SampleType;
                var sameTypeOffsets =
                    targetSamplesInfo.TakeWhile(x => !x.SampleType.Equals(sourceSampleType)).ToArray();
                if(sameTypeOffsets.Length == targetSamplesInfo.Count)
                {
                    yield return sampleOffsets;
                    continue;
                }
                var sameTypeOffsetsSum = sameTypeOffsets.Sum(x => x.Size);
                var sampleSize = sameTypeOffsets.Length;
                var targetSampleInfo = targetSamplesInfo[sampleSize];

                var delta = sourceSampleInfo.IsBigEndian != targetSampleInfo.IsBigEndian ? -1 : +1;
                var i = CalcTargetOrigin(sourceSampleInfo, targetSampleInfo);
                for(var j = 0; j < sourceSampleInfo.Size; j++)
                {
                    var isIndexValid = i >= 0 && i < targetSampleInfo.Size;
                    sampleOffsets[j] = isIndexValid ? sameTypeOffsetsSum + i : -1;
                    i += delta;
                }
                yield return sampleOffsets;
            }
        }

        /// <summary>
        /// Picks the target byte index the walk starts from; together with the step direction this
        /// places the source bytes within the target sample.
        /// </summary>
        private static int CalcTargetOrigin(SampleInfo sourceSampleInfo, SampleInfo targetSampleInfo)
        {
            // Source | Target | Origin
            // BE     | BE     | BE (0)
            // BE     | LE     | LE (Size - 1)
            // LE     | BE     | BE (Size - 1)
            // LE     | LE     | LE ((Size(T) - 1) - (Size(S) - 1))
            if(sourceSampleInfo.IsBigEndian && targetSampleInfo.IsBigEndian)
            {
                return 0;
            }
            if(sourceSampleInfo.IsBigEndian && !targetSampleInfo.IsBigEndian)
            {
                return targetSampleInfo.Size - 1;
            }
            if(!sourceSampleInfo.IsBigEndian && targetSampleInfo.IsBigEndian)
            {
                return sourceSampleInfo.Size - 1;
            }
            if(!sourceSampleInfo.IsBigEndian && !targetSampleInfo.IsBigEndian)
            {
                // Aligns the source at the high end of the target: source size 2 into target size
                // 4 gives 2.
                return targetSampleInfo.Size - sourceSampleInfo.Size;
            }
            throw new NotImplementedException();
        }
    }
}
