/*
 * Declares the camera setting model. A shared ICameraSettingItem base has enabled, blocked,
 * changeable and auto or manual state. Typed variants cover bool, command, enum, Int32, float,
 * string and comparable range values. A provider supplies display text and icons, and flag enums
 * describe access, control mode and range ordering.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Input;

namespace ElveDex.Camera.Interfaces
{
    /// <summary>
    /// Flags; Full is ReadAccess and WriteAccess combined.
    /// </summary>
    [Flags]
    public enum CameraSettingAccessModes
    {
        None = 0,
        ReadAccess = 1,
        WriteAccess = 2,
        /// <summary>
        /// Full has the value 3, so a check for either single access mode also succeeds for Full.
        /// </summary>
        Full = ReadAccess | WriteAccess,
    }

    /// <summary>
    /// Flags; Both means the setting supports both manual and automatic control.
    /// </summary>
    [Flags]
    public enum CameraSettingControlMode
    {
        None = 0,
        Manual = 1,
        Auto = 2,
        /// <summary>
        /// Both has the value 3. Test for Manual or Auto with a flag check, because an equality
        /// test misses Both.
        /// </summary>
        Both = Manual | Auto,
    }

    public interface ICameraSettingItem : INotifyPropertyChanged
    {
        Guid SettingId { get; }

        bool IsEnabled { get; }

        bool Blocked { get; set; }

        bool Changeable { get; }

        CameraSettingControlMode ControlMode { get; }

        bool Auto { get; set; }

        void Refresh();

        void Reset();
    }

    public interface ICameraSettingBool : ICameraSettingItem, INotifyPropertyChanged
    {
        bool Value { get;}
    }

    public interface ICameraSettingCommand : ICameraSettingItem, INotifyPropertyChanged
    {
        ICommand Command { get; }
    }

    public interface ICameraSettingEnum : ICameraSettingItem, INotifyPropertyChanged
    {
        IEnumerable AvailableValues { get; }
        object Value { get; set; }
        string LocalizationAssembly { get; }
        string LocalizationDictionary { get; }
    }

    public interface ICameraSettingInt32 : ICameraSettingItem, INotifyPropertyChanged
    {
        int Minimum { get; }
        int Maximum { get; }
        int Value { get; }
    }

    public interface ICameraSettingLocalizationProvider
    {
        /// <summary>
        /// One overload covers the setting itself. The overload that takes a value covers one
        /// particular value of that setting.
        /// </summary>
        string GetDisplayText(ICameraSettingItem settingsItem);
        object GetIcon(ICameraSettingItem settingsItem);
        string GetDisplayText(ICameraSettingItem settingsItem, object settingsValue);
        object GetIcon(ICameraSettingItem settingsItem, object settingsValue);
    }

    /// <summary>
    /// TValue must be comparable with itself so that the lower and higher values can be ordered
    /// against each other and against Minimum and Maximum.
    /// </summary>
    public interface ICameraSettingRange<TValue> : ICameraSettingItem, INotifyPropertyChanged where TValue : IComparable<TValue>
    {
        TValue Minimum { get; }
        TValue Maximum { get; }
        TValue LowerValue { get; }
        TValue HigherValue { get; }
        TValue DefaultLowerValue { get; }
        TValue DefaultHigherValue { get; }
        RangeOptions Options { get; }
    }

    [Flags]
    public enum RangeOptions
    {
        /// <summary>
        /// This option is zero, so a flag check for it always succeeds. Check for
        /// LowerLessThenHigher instead.
        /// </summary>
        LowerLessThenOrEqualToHigher = 0,
        LowerLessThenHigher = 1
    }

    public interface ICameraSettingSingle : ICameraSettingItem, INotifyPropertyChanged
    {
        float Minimum { get; }
        float Maximum { get; }
        float Value { get; }
    }

    public interface ICameraSettingString : ICameraSettingItem, INotifyPropertyChanged
    {
        string Value { get; set; }
    }
}
