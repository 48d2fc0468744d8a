/*
 * Copies a width-by-height pixel block between two buffers whose rows may be padded, and can move
 * each source byte to a new position within the target pixel. The pointer overload does the
 * copying. The array overloads pin their managed arrays with AutoPinner for the length of the call
 * and pass the addresses on. Bytes per pixel on each side are the sum of that side's sample sizes.
 */
using System;
using System.Linq;

namespace ElveDex.Imaging {
  public static class BitmapDataHelper {
    public static unsafe void CopyImageData(int width, int height,
        IntPtr targetData, int targetStride, SampleInfo[] targetSamplesInfo,
        IntPtr sourceData, int sourceStride, SampleInfo[] sourceSamplesInfo,
        int[] swapOffsets)
    {
      byte *dp = (byte *)targetData;
      // This is the number of bytes in each target pixel. Stride minus the row's pixel bytes is
      // the padding skipped at the end of each row. For example, width 10 with three 1-byte
      // samples and a stride of 32 gives 30 data bytes and 2 padding bytes.
      int dn = targetSamplesInfo.Sum(x => x.Size);
      int dsn = width * dn;
      int dv = targetStride - dsn;
      byte *sp = (byte *)sourceData;
      int sn = sourceSamplesInfo.Sum(x => x.Size);
      int ssn = width * sn;
      int sv = sourceStride - ssn;
      // When swapOffsets is the identity, no reordering is needed, so each row is copied byte for
      // byte.
      if (!swapOffsets.Select((x, i) => x == i).All(x => x)) {
        for (int row = 0; row < height; row++) {
          for (int s = 0; s < width; s++) {
            for (int i = 0; i < sn; i++) {
              int x = swapOffsets[i];
              // Source byte i of a pixel goes to target offset swapOffsets[i], and -1 drops that
              // byte, so {2,1,0} reverses a three-byte pixel. Target bytes that no entry names are
              // left unchanged.
              if (x != -1) dp[x] = *sp;
              sp++;
            }
            dp += dn;
          }
          dp += dv;
          sp += sv;
        }
      } else {
        for (int row = 0; row < height; row++) {
          for (int i = 0; i < ssn; i++) {
            *dp++ = *sp++;
          }
          dp += dv;
          sp += sv;
        }
      }
    }

    public static void CopyImageData(int width, int height,
      byte[] targetData, int targetStride, SampleInfo[] targetSamplesInfo,
      byte[] sourceData, int sourceStride, SampleInfo[] sourceSamplesInfo,
      int[] swapOffsets)
    {
      using (AutoPinner tdp = new AutoPinner(targetData))
      using (AutoPinner sdp = new AutoPinner(sourceData))
        CopyImageData(width, height, tdp, targetStride, targetSamplesInfo,
            sdp, sourceStride, sourceSamplesInfo, swapOffsets);
    }

    public static void CopyImageData(int width, int height,
      IntPtr targetData, int targetStride, SampleInfo[] targetSamplesInfo,
      byte[] sourceData, int sourceStride, SampleInfo[] sourceSamplesInfo,
      int[] swapOffsets)
    {
      using (AutoPinner sdp = new AutoPinner(sourceData))
        CopyImageData(width, height, targetData, targetStride, targetSamplesInfo,
            sdp, sourceStride, sourceSamplesInfo, swapOffsets);
    }

    public static void CopyImageData(int width, int height,
      byte[] targetData, int targetStride, SampleInfo[] targetSamplesInfo,
      IntPtr sourceData, int sourceStride, SampleInfo[] sourceSamplesInfo,
      int[] swapOffsets)
    {
      using (AutoPinner tdp = new AutoPinner(targetData))
        CopyImageData(width, height, tdp, targetStride, targetSamplesInfo,
            sourceData, sourceStride, sourceSamplesInfo, swapOffsets);
    }
  }
}
