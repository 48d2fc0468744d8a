using System;
using System.Collections.Generic;
using System.IO;
using System.Reactive.Subjects;
using System.Threading;
using ElveDex.Common.Extensions;
using ElveDex.Common.Models;
using Xunit;

namespace ElveDex.Tests.Capture
{
    /// <summary>
    /// The rules that part 019's snapshots rest on: where a snapshot file goes and how a timed
    /// sequence samples the camera's frames.
    /// </summary>
    public class SnapshotRulesTests
    {
        [Fact]
        public void SnapshotWithoutAutoSaveGoesToTheTempFolderAsMvisx()
        {
            var settings = new SnapshotSettings
            {
                FileType = SnapshotImageTypes.Mvisx, AutoSaveSnapshotToFile = false, FilePath = "unused",
                Format = "{Prefix}_{Counter}", Prefix = "Snapshot-" + Guid.NewGuid(), InitialCounterValue = 1
            };
            bool changed;

            var file = settings.GetSnapshotFile(out changed);

            Assert.Equal(Path.Combine(Path.GetTempPath(), settings.Prefix + "_1.mvisx"), file);
            Assert.True(changed);
            Assert.Equal(2, settings.InitialCounterValue);
        }

        [Fact]
        public void SequenceTakesAtMostOneFramePerInterval()
        {
            var frames = new Subject<int>();
            var taken = new List<int>();
            var interval = TimeSpan.FromMilliseconds(100);

            // Each frame carries the tick it was sent at; frames come every 5 ms.
            using (frames.SampleEach(interval).Subscribe(taken.Add))
            {
                var end = Environment.TickCount + 650;
                while (Environment.TickCount < end)
                {
                    frames.OnNext(Environment.TickCount);
                    Thread.Sleep(5);
                }
            }

            Assert.InRange(taken.Count, 2, 7);
            for (var i = 1; i < taken.Count; i++)
            {
                // Two ticks of slack, as the sampler reads the clock a moment after the frame was sent.
                Assert.True(taken[i] - taken[i - 1] >= interval.TotalMilliseconds - 2);
            }
        }
    }
}
