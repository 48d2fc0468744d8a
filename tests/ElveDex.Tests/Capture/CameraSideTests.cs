using System.Resources;
using ElveDex.Camera.UI.ViewModels;
using ElveDex.Common.Constants;
using ElveDex.Common.Models;
using ElveDex.Services;
using ElveDex.Snapshoting.Control;
using Xunit;

namespace ElveDex.Tests.Capture
{
    /// <summary>
    /// The camera side of the program: snapshot sequences, per-camera settings and the AOI frame's text.
    /// </summary>
    [Collection("Settings.Default")]
    public class CameraSideTests
    {
        [Fact]
        public void Sequence_snapshots_default_to_a_positive_interval_within_their_duration()
        {
            // Read as the snapshoting service reads them when it first sees a camera.
            var service = new SettingsService();
            var interval = service.GetSetting<int>(SettingKeys.SequenceSnapshotsInterval);
            var duration = service.GetSetting<int>(SettingKeys.SequenceSnapshotsDuration);

            Assert.Equal(SnapshotTimeIntervalUnit.Sec, service.GetSetting<SnapshotTimeIntervalUnit>(SettingKeys.SequenceSnapshotIntervalTimeUnit));
            Assert.Equal(SnapshotTimeIntervalUnit.Sec, service.GetSetting<SnapshotTimeIntervalUnit>(SettingKeys.SequenceSnapshotDurationTimeUnit));
            Assert.InRange(interval, 1, duration);
        }

        [Fact]
        public void A_camera_keeps_its_snapshot_and_recording_settings_side_by_side()
        {
            var service = new SessionSettingsService();
            var camera = new object();
            var snapshot = new SnapshotSettings();
            var recording = new RecordingSettings();

            service.SaveSetting(camera, snapshot);
            service.SaveSetting(camera, recording);

            Assert.Same(snapshot, service.GetSetting<SnapshotSettings>(camera));
            Assert.Same(recording, service.GetSetting<RecordingSettings>(camera));
            Assert.Null(service.GetSetting<SnapshotSettings>(new object()));
        }

        // The language service's ResourceManager cannot open this part's resources on Mono (the
        // assembly carries WPF's ThemeInfo attribute), so the resources that it opens for the AOI
        // frame's key "ElveDex.Camera.UI:Resources:AOIInfoText" are read directly.
        [Fact]
        public void Aoi_frame_text_is_in_the_part_s_resources()
        {
            using (var stream = typeof(SnapshotSettingsViewModel).Assembly.GetManifestResourceStream("ElveDex.Camera.UI.Resources.Resources.resources"))
            using (var resources = new ResourceSet(stream))
            {
                Assert.False(string.IsNullOrEmpty(resources.GetString("AOIInfoText")));
            }
        }
    }
}
