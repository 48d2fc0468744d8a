/*
 * Checks that RecordingSettings turns each size limit into bytes using its own unit, in multiples
 * of 1024.
 */
using ElveDex.Common.Extensions;
using ElveDex.Common.Models;
using Xunit;

namespace ElveDex.Tests.Capture
{
    /// <summary>
    /// The rules that the Capture tab's recording (part 032) hands to the settings.
    /// </summary>
    public class RecordingRulesTests
    {
        [Fact]
        public void SplitAndFreeSpaceLimitsCountBytesOfTheirOwnUnits()
        {
            var settings = new RecordingSettings
            {
                SplitSize = 700, SplitSizeUnits = FileSizeUnits.Megabyte,
                WarnFreeSpace = 3, WarnFreeSpaceUnits = FileSizeUnits.Gigabyte,
                StopRecordFreeSpace = 100, StopRecordFreeSpaceUnits = FileSizeUnits.Kilobyte
            };

            // 700 MB is 700 × 1024 × 1024 = 734003200; 3 GB is 3 × 1024³ = 3221225472; 100 KB is
            // 100 × 1024 = 102400.
            Assert.Equal(734003200L, settings.GetSplitSizeBytes());
            Assert.Equal(3221225472L, settings.GetWarnFreeSpaceBytes());
            Assert.Equal(102400L, settings.GetStopRecordFreeSpaceBytes());
        }
    }
}
