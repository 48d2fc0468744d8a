/*
 * Declares user-scoped settings that ApplicationSettingsBase keeps for each user. They cover the
 * UI culture, the layout, default folders, the timing of snapshot sequences, export file filters
 * and how often the printer list is re-read. Each property reads and writes the base indexer under
 * its own name. When nothing has been stored, the DefaultSettingValue string is converted to the
 * property's type.
 */
using System.Configuration;

namespace ElveDex.Properties
{
    /// <summary>
    /// The program's settings, kept for the user across runs. Settings of other types are added
    /// at run time by the settings service, under their keys.
    /// </summary>
    internal sealed class Settings : ApplicationSettingsBase
    {
        /// <summary>
        /// Synchronized makes access to this instance take a lock, so the single instance returned
        /// by Default can be shared across threads.
        /// </summary>
        private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

        public static Settings Default
        {
            get { return defaultInstance; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string UICulture
        {
            // The indexer key must match the property name, because ApplicationSettingsBase finds
            // each setting through that property's attributes.
            get { return (string)this["UICulture"]; }
            set { this["UICulture"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("")]
        public string Layout
        {
            get { return (string)this["Layout"]; }
            set { this["Layout"] = value; }
        }

        /// <summary>
        /// The verbatim string keeps the backslash literal; the default folders are relative paths,
        /// not absolute ones.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue(@"ElveDex\Images")]
        public string ImageDirectoryPath
        {
            get { return (string)this["ImageDirectoryPath"]; }
            set { this["ImageDirectoryPath"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue(@"ElveDex\Videos")]
        public string VideoDirectoryPath
        {
            get { return (string)this["VideoDirectoryPath"]; }
            set { this["VideoDirectoryPath"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue(@"ElveDex\Documents")]
        public string DocumentsDirectoryPath
        {
            get { return (string)this["DocumentsDirectoryPath"]; }
            set { this["DocumentsDirectoryPath"] = value; }
        }

        // A snapshot sequence takes one snapshot a second for ten seconds until the user sets
        // other values.
        [UserScopedSetting]
        [DefaultSettingValue("1")]
        public int SequenceSnapshotsInterval
        {
            // The unboxing cast needs the stored value to be a boxed int, which the property's
            // declared type ensures.
            get { return (int)this["SequenceSnapshotsInterval"]; }
            set { this["SequenceSnapshotsInterval"] = value; }
        }

        /// <summary>
        /// The default string is parsed as a member name of SnapshotTimeIntervalUnit, so renaming
        /// that member breaks this default.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("Sec")]
        public Snapshoting.Control.SnapshotTimeIntervalUnit SequenceSnapshotIntervalTimeUnit
        {
            get { return (Snapshoting.Control.SnapshotTimeIntervalUnit)this["SequenceSnapshotIntervalTimeUnit"]; }
            set { this["SequenceSnapshotIntervalTimeUnit"] = value; }
        }

        /// <summary>
        /// The duration and its unit are stored apart from the interval and its unit, so the two
        /// can use different units.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("10")]
        public int SequenceSnapshotsDuration
        {
            get { return (int)this["SequenceSnapshotsDuration"]; }
            set { this["SequenceSnapshotsDuration"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Sec")]
        public Snapshoting.Control.SnapshotTimeIntervalUnit SequenceSnapshotDurationTimeUnit
        {
            get { return (Snapshoting.Control.SnapshotTimeIntervalUnit)this["SequenceSnapshotDurationTimeUnit"]; }
            set { this["SequenceSnapshotDurationTimeUnit"] = value; }
        }

        // The save dialog of the Word and Excel export takes its filter from these, and the print
        // page re-reads the printers at this interval.
        [UserScopedSetting]
        [DefaultSettingValue("Word document (*.docx)|*.docx")]
        public string MSWordFilter
        {
            // Each filter uses the file dialog format: display text, a bar, then the pattern.
            get { return (string)this["MSWordFilter"]; }
            set { this["MSWordFilter"] = value; }
        }

        [UserScopedSetting]
        [DefaultSettingValue("Excel document (*.xlsx)|*.xlsx")]
        public string MSExcelFilter
        {
            get { return (string)this["MSExcelFilter"]; }
            set { this["MSExcelFilter"] = value; }
        }

        /// <summary>
        /// Stored as a double number of milliseconds; the default 5000 is 5 seconds.
        /// </summary>
        [UserScopedSetting]
        [DefaultSettingValue("5000")]
        public double RefreshListOfPrintersMilliseconds
        {
            get { return (double)this["RefreshListOfPrintersMilliseconds"]; }
            set { this["RefreshListOfPrintersMilliseconds"] = value; }
        }
    }
}
