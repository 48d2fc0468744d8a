using System;
using System.Drawing;
using System.IO;
using System.Reactive.Subjects;
using System.Threading;
using ElveDex.Common;
using ElveDex.Common.Extensions;
using ElveDex.Common.Models;
using ElveDex.VideoRecording;
using Xunit;

namespace ElveDex.Tests.Capture
{
    /// <summary>
    /// The rules that the Capture tab's recording (part 032) hands to the settings and to 036's recorder.
    /// </summary>
    public class RecordingRulesTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "elvedex-capture-" + Guid.NewGuid());

        public RecordingRulesTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DefaultCodecRecordsPausesResumesAndStopsIntoTheNamedFile()
        {
            // The recording settings' defaults, and the recorder built from them as 032's CreateRecorder does.
            var settings = new RecordingSettings
            {
                FileType = VideoFileType.Avi, VideoCodec = (VideoCodec)MediaCodec.VideoCodecMicrosoftVideo1,
                FrameRate = 25, Bitrate = 2048, FilePath = folder, Format = "{Prefix}_{Counter}", Prefix = "Video", InitialCounterValue = 1
            };
            bool changed;
            var file = settings.GetRecordingFile(out changed);
            var frames = new Subject<Frame>();

            using (var recorder = new VideoRecorder(frames, file, 32, 24, settings.FrameRate, settings.VideoCodec, settings.Bitrate * 1024))
            {
                recorder.Start();
                Assert.Equal(VideoRecordingState.Recording, recorder.State);
                frames.OnNext(new Frame(new Bitmap(32, 24), DateTime.Now));

                recorder.Pause();
                var pausedAt = recorder.RecordingTime;
                Thread.Sleep(200);
                Assert.Equal(VideoRecordingState.Paused, recorder.State);
                Assert.Equal(pausedAt, recorder.RecordingTime);

                recorder.Resume();
                Assert.Equal(VideoRecordingState.Recording, recorder.State);
                recorder.Stop();
                Assert.Equal(VideoRecordingState.Stopped, recorder.State);
            }

            Assert.Equal(Path.Combine(folder, "Video_1.avi"), file);
            Assert.True(new FileInfo(file).Length > 0);
        }

        [Fact]
        public void SplitAndFreeSpaceLimitsCountBytesOfTheirOwnUnits()
        {
            var settings = new RecordingSettings
            {
                SplitSize = 700, SplitSizeUnits = FileSizeUnits.Megabyte,
                WarnFreeSpace = 3, WarnFreeSpaceUnits = FileSizeUnits.Gigabyte,
                StopRecordFreeSpace = 100, StopRecordFreeSpaceUnits = FileSizeUnits.Kilobyte
            };

            Assert.Equal(734003200L, settings.GetSplitSizeBytes());
            Assert.Equal(3221225472L, settings.GetWarnFreeSpaceBytes());
            Assert.Equal(102400L, settings.GetStopRecordFreeSpaceBytes());
        }
    }
}
