/*
 * String keys under which application settings are stored and read.
 */
namespace ElveDex.Common.Constants
{
    /// <summary>
    /// These are const, so their values are compiled into the code that uses them, and a changed
    /// value reaches only recompiled assemblies.
    /// </summary>
    public static class SettingKeys
    {
        public const string RecentImages = "RecentImages";
        public const string RecentFolders = "RecentFolders";
        public const string Calibrations = "Calibrations";
        public const string DefaultCalibration = "DefaultCalibration";
        public const string DefaultDirectoryPath = "DefaultDirectoryPath";
        public const string ImageDirectoryPath = "ImageDirectoryPath";
        public const string VideoDirectoryPath = "VideoDirectoryPath";
        public const string DocumentsDirectoryPath = "DocumentsDirectoryPath";
        /// <summary>
        /// Interval and duration values each have a separate key for their time unit.
        /// </summary>
        public const string SequenceSnapshotsInterval = "SequenceSnapshotsInterval";
        public const string SequenceSnapshotIntervalTimeUnit = "SequenceSnapshotIntervalTimeUnit";
        public const string SequenceSnapshotsDuration = "SequenceSnapshotsDuration";
        public const string SequenceSnapshotDurationTimeUnit = "SequenceSnapshotDurationTimeUnit";
        public const string MaxRecentListLength = "MaxRecentListLength";
        public const string SnapshotSettings = "SnapshotSettings";
        public const string RecordingSettings = "RecordingSettings";
        public const string ScaleBarSettings = "ScaleBarSettings";
        public const string MSWordFilter = "MSWordFilter";
        public const string MSExcelFilter = "MSExcelFilter";
        public const string RefreshListOfPrintersMilliseconds = "RefreshListOfPrintersMilliseconds";
        public const string DefaultAppearanceSettings = "DefaultAppearanceSettings";
        public const string UICulture = "UICulture";
    }
}
