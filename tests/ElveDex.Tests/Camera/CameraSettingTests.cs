/*
 * Checks the camera setting types: Resolution's text form, CameraSettingInt32's clamping, stepping
 * and enabled state, and how CameraSettingRange keeps a lower and a higher value apart. Each
 * setting is built over getter and setter lambdas on local variables, so a test assigns a value
 * and then reads the local to see what reached the setter. Limits and step are given either as
 * fixed numbers or as getters that are read again on each write.
 */
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;
using ElveDex.Camera.Interfaces;
using Xunit;

namespace ElveDex.Tests.Camera
{
    public class CameraSettingTests
    {
        [Fact]
        public void ResolutionFormatParsesBack()
        {
            var resolution = Resolution.Parse(new Resolution(1280, 960).ToString());

            Assert.Equal("1280 x 960", resolution.ToString());
            Assert.Equal(new Resolution(1280, 960), resolution);
            // Parse also takes the compact "640x480" without spaces.
            Assert.Equal(new Resolution(640, 480), Resolution.Parse("640x480"));
        }

        [Theory]
        [InlineData(null, typeof(ArgumentException))]
        [InlineData("640X480", typeof(ArgumentException))]
        [InlineData("1x2x3", typeof(ArgumentException))]
        [InlineData("wide x 480", typeof(FormatException))]
        public void ResolutionParseRejectsOtherForms(string text, Type exceptionType)
        {
            // Null, an uppercase X and three parts are refused with ArgumentException, while two
            // parts that are not numbers reach number parsing and give FormatException.
            Assert.Throws(exceptionType, () => Resolution.Parse(text));
        }

        [Theory]
        [InlineData(103, 100)]
        [InlineData(7, 4)]
        [InlineData(-5, 0)]
        public void Int32ValueIsClampedThenSnappedToStep(int assigned, int written)
        {
            var device = 50;
            // Limits are 0 to 100 with a step of 4: 103 is clamped to 100, a multiple of 4; 7 goes
            // down to 4, not up to 8; -5 is clamped to 0.
            var setting = new CameraSettingInt32(Guid.NewGuid(), () => device, x => device = x, 0, 100, steppingDelta: 4);

            setting.Value = assigned;

            Assert.Equal(written, device);
            Assert.Equal(written, setting.Value);
        }

        [Fact]
        public void Int32LimitsAndStepFromGettersAreReadOnEveryWrite()
        {
            int device = 0, maximum = 100, step = 1;
            // Limits and step are getters here, so changing maximum and step between writes takes
            // effect on the next write.
            var setting = new CameraSettingInt32(Guid.NewGuid(), () => device, x => device = x, () => 10, () => maximum, steppingDeltaGetter: () => step);

            setting.Value = 90;
            Assert.Equal(90, device);

            maximum = 60;
            step = 25;
            // 90 is clamped to the new maximum 60 and then written as 50, a multiple of the new
            // step 25.
            setting.Value = 90;
            Assert.Equal(50, device);

            // 0 is raised to the minimum 10 and written as 25, the first multiple of 25 that is
            // not below 10.
            setting.Value = 0;
            Assert.Equal(10, setting.Minimum);
            Assert.Equal(25, device);
        }

        [Fact]
        public void Int32RejectsMinimumAboveMaximum()
        {
            // A minimum of 10 above a maximum of 5 fails in the constructor.
            Assert.Throws<ArgumentException>(() => new CameraSettingInt32(Guid.NewGuid(), () => 0, x => { }, 10, 5));
        }

        [Fact]
        public void ChangeableSourceBlockedAndAutoDecideIsEnabled()
        {
            var auto = false;
            var changeable = new Subject<bool>();
            var changed = new List<string>();
            // Both lets Auto be switched, and the subject pushes whether the setting may change;
            // IsEnabled needs that flag true and Blocked false.
            var setting = new CameraSettingInt32(Guid.NewGuid(), () => 0, x => { }, changeableFlagSource: changeable,
                controlMode: CameraSettingControlMode.Both, autoGetter: () => auto, autoChangedCallback: x => auto = x);
            setting.PropertyChanged += (s, e) => changed.Add(e.PropertyName);
            Assert.True(setting.IsEnabled);

            changeable.OnNext(false);
            Assert.False(setting.IsEnabled);
            changeable.OnNext(true);
            setting.Blocked = true;
            Assert.False(setting.IsEnabled);
            setting.Blocked = false;
            Assert.True(setting.IsEnabled);

            // Switching Auto on calls the callback, which flips the local that autoGetter reads,
            // after which Changeable and IsEnabled are false; an empty property name among the
            // notifications means all properties by the INotifyPropertyChanged convention.
            setting.Auto = true;
            Assert.True(auto);
            Assert.False(setting.Changeable);
            Assert.False(setting.IsEnabled);
            Assert.Contains(string.Empty, changed);
        }

        [Fact]
        public void AutoIsFixedOutsideFullMode()
        {
            var called = false;
            var manual = new CameraSettingInt32(Guid.NewGuid(), () => 0, x => { }, autoChangedCallback: x => called = true);
            var automatic = new CameraSettingInt32(Guid.NewGuid(), () => 0, x => { }, controlMode: CameraSettingControlMode.Auto);

            // Without a control mode, Auto cannot be set: the callback is not called and Auto
            // stays false, while Auto mode reports Auto true and a disabled setting.
            manual.Auto = true;

            Assert.False(called);
            Assert.False(manual.Auto);
            Assert.True(automatic.Auto);
            Assert.False(automatic.IsEnabled);
        }

        [Theory]
        [InlineData(-3, true, 0)]
        [InlineData(70, true, 45)]
        [InlineData(70, false, 50)]
        public void RangeLowerValueStaysBetweenMinimumAndHigher(int assigned, bool lowerLessThanHigher, int written)
        {
            int lower = 20, higher = 50;
            // lower starts at 20 and higher at 50, within limits of 0 to 100.
            var range = CreateRange(() => lower, x => lower = x, () => higher, x => higher = x,
                lowerLessThanHigher ? RangeOptions.LowerLessThenHigher : RangeOptions.LowerLessThenOrEqualToHigher);

            // Cases: -3 is clamped to 0; 70 with a strict order becomes 45, 5 below higher; with
            // less-or-equal it becomes 50, equal to higher.
            range.LowerValue = assigned;

            Assert.Equal(written, lower);
        }

        [Theory]
        [InlineData(150, 100)]
        [InlineData(10, 25)]
        public void RangeHigherValueStaysBetweenLowerAndMaximum(int assigned, int written)
        {
            int lower = 20, higher = 50;
            var range = CreateRange(() => lower, x => lower = x, () => higher, x => higher = x, RangeOptions.LowerLessThenHigher);

            // 150 is clamped to 100; 10 becomes 25, 5 above lower, because the strict option keeps
            // lower below higher.
            range.HigherValue = assigned;

            Assert.Equal(written, higher);
        }

        [Fact]
        public void RangeRejectsEmptyLimitsAndTypesWithoutArithmetic()
        {
            // Minimum and maximum both 0 leave no room and fail with ArgumentException.
            Assert.Throws<ArgumentException>(() => CreateRange(() => 0, x => { }, () => 0, x => { }, RangeOptions.LowerLessThenOrEqualToHigher, maximum: 0));

            var range = new CameraSettingRange<string>(Guid.NewGuid(), () => "a", x => { }, () => "m", x => { }, "a", "z", "b", "a", "z");
            // A string range can be built, but assigning a bound needs arithmetic that string
            // lacks, so it throws InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => range.LowerValue = "x");
        }

        private static CameraSettingRange<int> CreateRange(Func<int> lowerGetter, Action<int> lowerSetter, Func<int> higherGetter, Action<int> higherSetter,
            RangeOptions options, int maximum = 100)
        {
            return new CameraSettingRange<int>(Guid.NewGuid(), lowerGetter, lowerSetter, higherGetter, higherSetter, 0, maximum, 5, 0, maximum, options: options);
        }
    }
}
