using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;

namespace ElveDex.Camera.Interfaces
{
    /// <summary>
    /// Provides data about a button that is pressed on the camera
    /// </summary>
    public class ButtonPressedEventArgs : EventArgs
    {
        /// <summary>
        /// Creates a new instance of the <see cref="ButtonPressedEventArgs" /> class
        /// </summary>
        /// <param name="button">The button that was pressed</param>
        public ButtonPressedEventArgs(CameraButtons button)
        {
            Button = button;
        }

        /// <summary>
        /// Gets the button that was pressed
        /// </summary>
        public CameraButtons Button { get; private set; }
    }

    [SuppressMessage("SonarQube", "S1994", Justification = "We intent to implement only methods that are not already provided")]
    public static class CameraDeviceExtensions
    {
        /// <summary>
        /// Searches for the camera setting item that matches settingId.
        /// </summary>
        /// <param name="device">The device, whose settings should be queried.</param>
        /// <param name="settingId">The setting id to look for.</param>
        /// <returns></returns> 
        public static ICameraSettingItem GetSetting(this ICameraDevice device, Guid settingId)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // Single throws if no setting has this id or if more than one does, so duplicate ids
            // on a device fail here.
            return device.CameraSettingItems.Single(x => x.SettingId == settingId);
        }

        /// <summary>
        /// Searches for the camera setting item of type <see cref="ICameraSettingItem"/> that matches settingId.
        /// </summary>
        /// <param name="device">The device, whose settings should be queried.</param>
        /// <param name="settingId">The setting id to look for.</param>
        /// <typeparam name="T">The type of the setting, which should be returned.</typeparam>
        /// <returns></returns>
        public static T GetSetting<T>(this ICameraDevice device, Guid settingId) where T : ICameraSettingItem
        {
            // The cast throws InvalidCastException when the found setting is not of type T.
            return (T)device.GetSetting(settingId);
        }

        /// <summary>
        /// Searches for the camera setting item that matches settingId.
        /// </summary>
        /// <param name="device">The device, whose settings should be queried.</param>
        /// <param name="settingId">The setting id to look for.</param>
        /// <returns>The setting found or null if not found.</returns>
        public static ICameraSettingItem GetSettingSafe(this ICameraDevice device, Guid settingId)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            // Returns null when nothing matches, but SingleOrDefault still throws when two
            // settings share the id.
            return device.CameraSettingItems.SingleOrDefault(x => x.SettingId == settingId);
        }

        /// <summary>
        /// Searches for the camera setting item of type <see cref="ICameraSettingItem"/> that matches settingId.
        /// </summary>
        /// <param name="device">The device, whose settings should be queried.</param>
        /// <param name="settingId">The setting id to look for.</param>
        /// <typeparam name="T">The type of the setting, which should be returned.</typeparam>
        /// <returns>The setting found or null if not found.</returns>
        public static T GetSettingSafe<T>(this ICameraDevice device, Guid settingId) where T : ICameraSettingItem
        {
            // A missing setting gives default(T), which is null for class and interface types; a
            // setting of another type still throws on the cast.
            return (T)device.GetSettingSafe(settingId);
        }
    }

    /// <summary>
    /// Setting Item with Boolean Value
    /// </summary>
    [SuppressMessage("SonarQube", "S1994", Justification = "We intent to implement only methods that are not already provided")]
    public class CameraSettingBool : CameraSettingItem, ICameraSettingBool
    {
        private readonly Func<bool> getter;

        private readonly Action<bool> valueChangedCallback;
        
        /// <summary>
        /// A boolean setting whose value is read and written through device callbacks; it has no
        /// local copy of the value.
        /// </summary>
        [SuppressMessage("SonarQube", "S1604", Justification = "What is there to simplify? Implicit casting of methods that are prepared for inlining and Func<T> Action<T> are the most used types")]
        public CameraSettingBool(
            Guid settingId,
            Func<bool> getter,
            Action<bool> valueChangedCallback,
            IObservable<bool> changeableFlagSource = null,
            Action resetValueAction = null,
            Func<bool> defaultValueGetter = null)
            : base(settingId, changeableFlagSource, resetValueAction)
        {
            this.getter = getter;
            this.valueChangedCallback = valueChangedCallback;
            this.defaultValueGetter = defaultValueGetter;
        }

        /// <summary>
        /// On getting the property value it gets the current state from the SDK.
        /// On setting the property value the item updates the SDK.
        /// </summary>
        public bool Value
        {
            get { return getter(); }

            set
            {
                // The device is updated before listeners are told, so a handler that reads Value
                // sees what the getter reports afterwards.
                valueChangedCallback(value);

                OnPropertyChanged("Value");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the option is set to the permaner default value or not.
        /// </summary>
        public bool DefaultValue
        {
            // With no default getter this is always false.
            get { return defaultValueGetter != null && defaultValueGetter(); }
        }

        private readonly Func<bool> defaultValueGetter;
    }

    /// <summary>
    /// Setting Item with Enumeration Value
    /// </summary>
    [SuppressMessage("SonarQube", "S1994", Justification = "We intent to implement only methods that are not already provided")]
    public class CameraSettingEnum : CameraSettingItem, ICameraSettingEnum
    {
        private readonly Func<object> getter;
        private readonly Action<object> valueChangedCallBack;

        /// <summary>
        /// Check if the code is executed on a user owned thread - actively waiting for
        /// the thread that is executing the code
        /// </summary>
        /// <returns></returns>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool InSendMessage();

        /// <summary>
        /// A setting whose value is one of AvailableValues; reads and writes may be moved off the
        /// calling thread.
        /// </summary>
        [SuppressMessage("SonarQube", "S1604", Justification = "What is there to simplify? Implicit casting of methods that are prepared for inlining and Func<T> Action<T> are the most used types")]
        public CameraSettingEnum(
            Guid id,
            IEnumerable availableValues,
            Func<object> getter,
            Action<object> valueChangedCallBack,
            Action resetValueAction = null,
            IObservable<bool> changeableFlagSource = null,
            object defaultValue = null,
            string localizationAssembly = null,
            string localizationDictionary = null)
            : base(id, changeableFlagSource, resetValueAction)
        {
            this.getter = getter;
            this.valueChangedCallBack = valueChangedCallBack;
            AvailableValues = availableValues;
            LocalizationAssembly = localizationAssembly;
            LocalizationDictionary = localizationDictionary;
            DefaultValue = defaultValue;
        }

        /// <inheritdoc />
        public IEnumerable AvailableValues { get; set; }

        /// <summary>
        /// On getting the property value it gets the current state from the SDK.
        /// On setting the property value the item updates the SDK.
        /// </summary>
        public object Value
        {
            get
            {
                // While the thread is handling a message sent from another thread, the getter runs
                // on a task-pool thread and this thread blocks on Result; otherwise it runs
                // inline.
                return InSendMessage() ? Task.Factory.StartNew(getter).Result : getter();            
            }

            set
            {
                OnValueChanged(value);

                OnPropertyChanged("Value");
            }
        }

        /// <inheritdoc />
        public string LocalizationAssembly { get; set; }

        /// <inheritdoc />
        public string LocalizationDictionary { get; set; }

        private void OnValueChanged(object newValue)
        {
            // With no callback the write is dropped, but Value still raises PropertyChanged.
            if (valueChangedCallBack == null) return;
            if (InSendMessage())
            {
                // Same rule as the getter: inside a sent message the callback runs on another
                // thread and this call waits for it, so callback exceptions arrive wrapped in
                // AggregateException.
                Task.Factory.StartNew(() =>
                {
                    valueChangedCallBack(newValue);
                }).Wait();
            }
            else
            {
                valueChangedCallBack(newValue);
            }
        }

        /// <summary>
        /// Gets the default value for this setting or empty value if the default value is not resettable
        /// </summary>
        public object DefaultValue { get; private set; }
    }

    /// <summary>
    /// Setting item with range Value
    /// </summary>
    /// <typeparam name="TValue">The data type of the setting</typeparam>
    [SuppressMessage("SonarQube", "S1994", Justification = "We intent to implement only methods that are not already provided")]
    public class CameraSettingRange<TValue> : CameraSettingItem, ICameraSettingRange<TValue>
        where TValue : IComparable<TValue>
    {
        private readonly Func<TValue> lowerValueGetter;
        private readonly Action<TValue> lowerValueChangedCallback;

        private readonly Func<TValue> higherValueGetter;
        private readonly Action<TValue> higherValueChangedCallback;

        private TValue steppingDelta;

        /// <summary>
        /// A pair of lower and higher values kept inside Minimum to Maximum; TValue must support +
        /// and - for the step adjustment.
        /// </summary>
        [SuppressMessage("SonarQube", "S1604", Justification = "What is there to simplify? Implicit casting of methods that are prepared for inlining and Func<T> Action<T> are the most used types")]
        public CameraSettingRange(
            Guid settingId,
            Func<TValue> lowerValueGetter,
            Action<TValue> lowerValueChangedCallback,
            Func<TValue> higherValueGetter,
            Action<TValue> higherValueChangedCallback,
            TValue minimum,
            TValue maximum,
            TValue steppingDelta,
            TValue defaultLowerValue,
            TValue defaultHigherValue,
            Action resetRangeAction = null,
            IObservable<bool> changeableFlagSource = null,
            RangeOptions options = RangeOptions.LowerLessThenHigher)
            : base(settingId, changeableFlagSource, resetRangeAction)
        {
            // Minimum equal to Maximum is rejected as well, so the range always has width.
            if (minimum.CompareTo(maximum) >= 0)
            {
                throw new ArgumentException("Maximum must be greater than minimum.", "maximum");
            }

            this.lowerValueGetter = lowerValueGetter;
            this.lowerValueChangedCallback = lowerValueChangedCallback;
            this.higherValueGetter = higherValueGetter;
            this.higherValueChangedCallback = higherValueChangedCallback;
            Minimum = minimum;
            Maximum = maximum;
            this.steppingDelta = steppingDelta;
            DefaultLowerValue = defaultLowerValue;
            DefaultHigherValue = defaultHigherValue;
            Options = options;
        }

        /// <summary>
        /// Gets the options governing the behaviour of the range.
        /// </summary>
        public RangeOptions Options { get; private set; }

        /// <summary>
        /// Gets the minimum value that is allowed for this setting.
        /// </summary>
        public TValue Minimum { get; private set; }

        /// <summary>
        /// Gets the maximum value that is allowed for this setting.
        /// </summary>
        public TValue Maximum { get; private set; }

        /// <summary>
        /// Gets the default value for the <see cref="LowerValue"/> setting.
        /// </summary>
        public TValue DefaultLowerValue { get; private set; }

        /// <summary>
        /// Gets the default value for the <see cref="HigherValue"/> setting.
        /// </summary>
        public TValue DefaultHigherValue { get; private set; }

        /// <summary>
        /// Gets or sets the lower value.
        /// </summary>
        public TValue LowerValue
        {
            get
            {
                return lowerValueGetter();
            }
            set
            {
                TValue adjustedValue = value;
                // Reads the higher value from the device first, so the clamp uses the live value,
                // not a cached one.
                TValue currentHigh = HigherValue; 
                
                // Only the lower end is checked against Minimum; a value above Maximum is held
                // below the higher value instead. Example with Minimum 0, higher 50, step 5 and
                // LowerLessThenHigher set: 70 becomes 45 and -3 becomes 0.
                if (value.CompareTo(Minimum) < 0)
                {
                    adjustedValue = Minimum;
                }
                else if (value.CompareTo(currentHigh) >= 0)
                {
                    // Without the LowerLessThenHigher flag the two values may become equal. If
                    // TValue has no subtraction, Operator throws InvalidOperationException here.
                    adjustedValue = Options.HasFlag(RangeOptions.LowerLessThenHigher) ? Operator<TValue>.Subtract(currentHigh, steppingDelta) : currentHigh;
                }
                
                lowerValueChangedCallback(adjustedValue);

                OnPropertyChanged("LowerValue");
            }
        }

        /// <summary>
        /// Gets or sets the higher value.
        /// </summary>
        public TValue HigherValue
        {
            get
            {
                return higherValueGetter();
            }
            set
            {
                var adjustedValue = value;
                TValue currentLow = LowerValue;

                // Mirror of LowerValue: with Maximum 100, lower 20 and step 5, 150 becomes 100 and
                // 10 becomes 25 when LowerLessThenHigher is set.
                if (value.CompareTo(Maximum) > 0)
                {
                    adjustedValue = Maximum;
                }
                else if (value.CompareTo(currentLow) <= 0)
                {
                    adjustedValue = Options.HasFlag(RangeOptions.LowerLessThenHigher) ? Operator<TValue>.Add(currentLow, steppingDelta) : currentLow;
                }
                
                // The device gets the adjusted value, which may differ from the one assigned.
                higherValueChangedCallback(adjustedValue);

                OnPropertyChanged("HigherValue");
            }
        }
    }

    /// <summary>
    /// Setting item with integer value
    /// </summary>
    [SuppressMessage("SonarQube", "S1994", Justification = "We intent to implement only methods that are not already provided")]
    public class CameraSettingInt32 : CameraSettingItem, ICameraSettingInt32
    {
        private readonly Func<int> getter;
        private readonly int maximum;
        private readonly Func<int> maxValueGetter;
        private readonly int minimum;
        private readonly Func<int> minValueGetter;
        private readonly Func<int> defaultValueGetter;
        private readonly Func<int> steppingDeltaGetter;
        private readonly int defaultValue;
        private readonly int steppingDelta;
        private readonly Action<int> valueChangedCallback;

        /// <summary>
        /// Integer setting with fixed limits; controlMode and the auto callbacks decide how Auto
        /// behaves.
        /// </summary>
        [SuppressMessage("SonarQube", "S1604", Justification = "What is there to simplify? Implicit casting of methods that are prepared for inlining and Func<T> Action<T> are the most used types")]
        public CameraSettingInt32(
            Guid settingId,
            Func<int> getter,
            Action<int> valueChangedCallback,
            int minimum = Int32.MinValue,
            int maximum = Int32.MaxValue,
            Action resetValueAction = null,
            IObservable<bool> changeableFlagSource = null,
            int defaultValue = 0,
            int steppingDelta = 1,
            CameraSettingControlMode controlMode = CameraSettingControlMode.Manual,
            Func<bool> autoGetter = null,
            Action<bool> autoChangedCallback = null)
            : base(settingId, changeableFlagSource, resetValueAction, controlMode, autoGetter, autoChangedCallback)
        {
            // Unlike the range setting, Minimum equal to Maximum is allowed, giving a single
            // possible value.
            if (minimum > maximum)
            {
                throw new ArgumentException("Maximum must be greater than or equal to minimum.", "maximum");
            }

            this.getter = getter;
            this.valueChangedCallback = valueChangedCallback;
            this.minimum = minimum;
            this.maximum = maximum;
            this.defaultValue = defaultValue;
            this.steppingDelta = steppingDelta;
        }

        /// <summary>
        /// Limits, default and step come from device getters on every read. No min and max check is
        /// possible here, and the control mode is always Manual.
        /// </summary>
        [SuppressMessage("SonarQube", "S1604", Justification = "What is there to simplify? Implicit casting of methods that are prepared for inlining and Func<T> Action<T> are the most used types")]
        public CameraSettingInt32(Guid settingId, 
            Func<int> getter, Action<int> valueChangedCallback, 
            Func<int> minValueGetter, 
            Func<int> maxValueGetter,
            Action resetValueAction = null,
            Func<int> defaultValueGetter = null,
            Func<int> steppingDeltaGetter = null) :
            
            base(settingId, null, resetValueAction)
        {
            this.getter = getter;
            this.valueChangedCallback = valueChangedCallback;
            this.minValueGetter = minValueGetter;
            this.maxValueGetter = maxValueGetter;
            this.defaultValueGetter = defaultValueGetter;
            this.steppingDeltaGetter = steppingDeltaGetter;
        }

        /// <inheritdoc />
        public int Minimum
        {
            get { return minValueGetter == null ? minimum : minValueGetter(); }
        }

        /// <inheritdoc />
        public int Maximum
        {
            get { return maxValueGetter == null ? maximum : maxValueGetter(); }
        }

        /// <inheritdoc />
        public int DefaultValue
        {
            get { return defaultValueGetter == null ? defaultValue : defaultValueGetter(); }
        }

        /// <summary>
        /// On getting the property value it gets the current state from the SDK.
        /// On setting the property value the item updates the SDK.
        /// </summary>
        public int Value
        {
            get { return getter(); }

            set
            {
                // Clamps first, then snaps down to a multiple of the step. Example with limits 0
                // to 100 and step 4: 103 becomes 100, and 7 becomes 4.
                var rightValue = Math.Max(Minimum, Math.Min(Maximum, value));
                var stepDelta = steppingDeltaGetter != null ? steppingDeltaGetter() : steppingDelta;

                // The snap uses multiples of the step counted from zero, not from Minimum; a result
                // below Minimum moves up one step, so with Minimum 3 and step 4 a value of 3
                // becomes 4. A negative value rounds toward zero because % keeps the sign.
                if (stepDelta > 1)
                {
                    var delta = rightValue % stepDelta;
                    rightValue -= delta;
                    if (rightValue < Minimum)
                    {
                        rightValue += stepDelta;
                    }
                }

                valueChangedCallback(rightValue);

                OnPropertyChanged("Value");
            }
        }
    }

    /// <summary>
    /// Base class for all camera setting items
    /// </summary>
    public abstract class CameraSettingItem : ICameraSettingItem, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Enabled state is derived from three inputs: changeable (pushed by the observable),
        /// blocked (set by callers) and Auto.
        /// </summary>
        private bool changeable;
        private readonly IDisposable changeableFlagSourceSubscription;
        private bool blocked;
        private bool isEnabled;
        private readonly Func<bool> autoGetter;
        private readonly Action<bool> autoChangedCallback;
        private readonly Action resetValueAction;
        private readonly CameraSettingControlMode controlMode;

        protected CameraSettingItem(
            Guid settingId,
            IObservable<bool> changeableFlagSource = null,
            Action resetValueAction = null,
            CameraSettingControlMode controlMode = CameraSettingControlMode.Manual,
            Func<bool> autoGetter = null,
            Action<bool> autoChangedCallback = null)
        {
            SettingId = settingId;
            changeable = true;

            if (changeableFlagSource != null)
            {
                // The source may push before the constructor ends; Changeable starts at true
                // here, so only a push of false triggers change handling.
                changeableFlagSourceSubscription = changeableFlagSource.Subscribe(x =>
                {
                    Changeable = x;
                });
            }

            this.resetValueAction = resetValueAction;
            this.controlMode = controlMode;
            this.autoGetter = autoGetter;
            this.autoChangedCallback = autoChangedCallback;
            Blocked = false;
            // Initial state: a pure Auto mode starts disabled; Both mode starts enabled no matter
            // what the auto getter reports.
            IsEnabled = changeable && !blocked && (controlMode & CameraSettingControlMode.Manual) == CameraSettingControlMode.Manual;
        }

        /// <inheritdoc />
        public Guid SettingId { get; private set; }

        /// <summary>
        /// Gets a value indicating whether the setting can be edited by the user.
        /// </summary>
        public virtual bool IsEnabled
        {
            get { return isEnabled; }

            private set
            {
                if (isEnabled == value) return;

                isEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the setting is blocked.
        /// </summary>
        public bool Blocked
        {
            get { return blocked; }

            set
            {
                if (blocked == value) return;

                blocked = value;
                OnPropertyChanged("Blocked");
                // Blocked and Changeable use the live Auto value; the Auto setter uses the value
                // just assigned.
                IsEnabled = changeable && !blocked && !Auto;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the setting can be changed.
        /// </summary>
        public bool Changeable
        {
            // Reports false while Auto is on even when the device flag is true; the backing field
            // keeps the raw flag.
            get { return changeable && !Auto; }

            private set
            {
                if (changeable == value) return;

                changeable = value;
                OnPropertyChanged("Changeable");
                IsEnabled = changeable && !blocked && !Auto;
            }
        }

        /// <summary>
        /// Gets the control mode of the setting.
        /// </summary>
        public CameraSettingControlMode ControlMode
        {
            get { return controlMode; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the setting is controlled automatically.
        /// </summary>
        public bool Auto
        {
            get
            {
                // Manual and Auto are fixed; any other mode, such as Both, asks the device and
                // counts a missing getter as manual.
                switch (ControlMode)
                {
                    case CameraSettingControlMode.Manual:
                        return false;
                    case CameraSettingControlMode.Auto:
                        return true;
                    default:
                        return autoGetter != null && autoGetter();
                }
            }

            set
            {
                // Assigning Auto is ignored unless the mode is Both and a callback exists, and
                // then it raises no Auto change of its own.
                if (ControlMode == CameraSettingControlMode.Both && autoChangedCallback != null)
                {
                    autoChangedCallback(value);
                    // Refresh sends an empty property name so WPF rebinds every property, because
                    // changing auto mode can change the value and limits.
                    Refresh();
                    IsEnabled = changeable && !blocked && !value;
                }
            }
        }

        /// <summary>
        /// Notifies listeners that all properties may have changed.
        /// </summary>
        public virtual void Refresh()
        {
            OnPropertyChanged(string.Empty);
        }

        /// <summary>
        /// Resets the setting to its default value.
        /// </summary>
        public virtual void Reset()
        {
            // With no reset action this does nothing and raises no notification.
            if (resetValueAction != null)
            {
                resetValueAction();
                Refresh();
            }
        }

        /// <summary>
        /// Only stops the changeable subscription; the device callbacks held by the setting are not
        /// released.
        /// </summary>
        public void Dispose()
        {
            if (changeableFlagSourceSubscription != null)
            {
                changeableFlagSourceSubscription.Dispose();
            }
        }

        protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

    /// <summary>
    /// Setting item with floating point  (single) value
    /// </summary>
    [SuppressMessage("SonarQube", "S1994", Justification = "We intent to implement only methods that are not already provided")]
    public class CameraSettingsSingle : CameraSettingItem, ICameraSettingSingle
    {
        private readonly Func<float> getter;
        private readonly Func<float> maxValueGetter;
        private readonly Func<float> minValueGetter;

        private readonly Action<float> valueChangedCallback;

        /// <summary>
        /// Float setting whose limits come from getters on every write; it has no step and no auto
        /// mode.
        /// </summary>
        [SuppressMessage("SonarQube", "S1604", Justification = "What is there to simplify? Implicit casting of methods that are prepared for inlining and Func<T> Action<T> are the most used types")]
        public CameraSettingsSingle(
            Guid settingId,
            Func<float> getter,
            Action<float> valueChangedCallback,
            Func<float> minValueGetter,
            Func<float> maxValueGetter,
            IObservable<bool> changeableFlagSource = null)
            : base(settingId, changeableFlagSource)
        {
            this.getter = getter;
            this.valueChangedCallback = valueChangedCallback;
            this.minValueGetter = minValueGetter;
            this.maxValueGetter = maxValueGetter;
        }

        /// <inheritdoc />
        public float Minimum
        {
            get { return minValueGetter(); }
        }

        /// <inheritdoc />
        public float Maximum
        {
            get { return maxValueGetter(); }
        }

        public float Value
        {
            get { return getter(); }

            set
            {
                // Example with limits 0.5 to 2.0: 3.0 becomes 2.0. A NaN that reaches Math.Min
                // gets passed through to the device, not clamped.
                var rightValue = Math.Max(Minimum, Math.Min(Maximum, value));

                valueChangedCallback(rightValue);

                OnPropertyChanged("Value");
            }
        }
    }


    /// <summary>
    /// Setting item with string value
    /// </summary>
    public class CameraSettingString : CameraSettingItem, ICameraSettingString
    {
        private readonly Func<string> getter;
        private readonly Action<string> valueChangedCallBack;

        public CameraSettingString(Guid id, Func<string> getter, Action<string> valueChangedCallBack, IObservable<bool> changeableFlagSource = null)
            : base(id, changeableFlagSource)
        {
            this.getter = getter;
            this.valueChangedCallBack = valueChangedCallBack;
        }

        /// <summary>
        /// On getting the property value it gets the current state from the SDK.
        /// On setting the property value the item updates the SDK.
        /// </summary>
        public string Value
        {
            get { return getter(); }

            set
            {
                OnValueChanged(value);

                OnPropertyChanged("Value");
            }
        }

        private void OnValueChanged(string newValue)
        {
            // A setting made without a callback is read-only, yet assigning it still raises
            // PropertyChanged.
            if (valueChangedCallBack != null)
            {
                valueChangedCallBack(newValue);
            }
        }
    }

    /// <summary>
    /// Setting item with command value
    /// </summary>
    public class CameraSettingCommand : CameraSettingItem, ICameraSettingCommand
    {
        public CameraSettingCommand(Guid id, ICommand command, IObservable<bool> changeableFlagSource = null) : base(id, changeableFlagSource)
        {
            Command = command;
        }

        public ICommand Command { get; private set; }
    }
}
