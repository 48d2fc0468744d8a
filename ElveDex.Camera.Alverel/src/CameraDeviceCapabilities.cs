/*
 * Supplies the get, set and reset callbacks behind the camera setting objects. Each getter reads
 * the live value through a CameraDevice property, each setter writes it to the device and then
 * records it in camSettings.Last, whose Changed handler from LoadSettings saves the set, and each
 * reset assigns the stored default to the setting object's Value rather than calling the device
 * itself. The auto-exposure callbacks also publish which dependent settings are changeable.
 */
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.Alverel.CCI;
using ElveDex.Camera.Alverel.Settings;

namespace ElveDex.Camera.Alverel
{
    partial class CameraDevice
    {
        /// <summary>
        /// Reads the resolution at index i from the driver's list; the uint cast turns -1 into
        /// 4294967295, and the driver's return value is not checked.
        /// </summary>
        private Resolution GetResolution(int i)
        {
            int w;
            int h;
            device.get_Resolution((uint) i, out w, out h);
            var resolution = new Resolution(w, h);
            return resolution;
        }

        /// <summary>
        /// Boxed as object for the enum-style setting, which works on untyped values.
        /// </summary>
        private object GetResolution()
        {
            return Resolution;
        }

        /// <summary>
        /// Expects an IResolution, otherwise the cast throws InvalidCastException. The device is
        /// set first, which raises ResolutionChanged, and Last receives a new Resolution copy
        /// instead of the passed object.
        /// </summary>
        private void SetResolution(object resObj)
        {
            IResolution res = (IResolution) resObj;
            Resolution = res;
            camSettings.Last.Resolution = new Resolution(res.Width, res.Height);
        }

        private void ResetResolution()
        {
            resolutionSetting.Value = camSettings.Default.Resolution;
        }

        #region CameraName

        /// <summary>
        /// The camera name lives only in the stored settings; no device call is involved.
        /// </summary>
        private string GetCameraName()
        {
            return camSettings.Last.CameraName;
        }

        private void SetCameraName(string name)
        {
            camSettings.Last.CameraName = name;
        }
        #endregion

        #region Exposure

        private int GetExposure()
        {
            return Exposure;
        }

        /// <summary>
        /// The device write comes first, so Last records the value only after the Exposure setter
        /// returns.
        /// </summary>
        private void SetExposure(int value)
        {
            Exposure = value;
            camSettings.Last.Exposure = value;
        }
        #endregion

        #region AutoExposure
        /// <summary>
        /// Reading also publishes changeable states: the target is editable only with auto on, gain
        /// and powerline frequency only with it off; IsAutoExposureRunning is updated to match.
        /// </summary>
        private bool GetAutoExposure()
        {
            var auto = AutoExposure;
            autoExposureTargetSettingChangeableSubject.OnNext(auto);
            gainSettingChangeableSubject.OnNext(!auto);
            powerlineFrequencySettingChangeableSubject.OnNext(!auto);
            IsAutoExposureRunning = auto;
            return auto;
        }

        /// <summary>
        /// After the device, Last and the changeable states are updated, the continuous-mode
        /// setting is refreshed to show the new state. Switching auto off writes the stored manual
        /// exposure and gain back through their settings, replacing whatever values the device
        /// holds.
        /// </summary>
        private void SetAutoExposure(bool auto)
        {
            AutoExposure = auto;
            camSettings.Last.AutoExposure = auto;
            autoExposureTargetSettingChangeableSubject.OnNext(auto);
            gainSettingChangeableSubject.OnNext(!auto);
            powerlineFrequencySettingChangeableSubject.OnNext(!auto);
            IsAutoExposureRunning = auto;
            settingIsAutoExposureContinuousModeActive.Refresh();
            if (!auto)
            {
                exposureSetting.Value = camSettings.Last.Exposure;
                gainSetting.Value = camSettings.Last.Gain;
            }
        }
        #endregion

        #region Gain

        /// <summary>
        /// Returns the flag last set by GetAutoExposure or SetAutoExposure; no device call.
        /// </summary>
        private bool GetIsAutoExposureActive()
        {
            return IsAutoExposureRunning;
        }

        private int GetGain()
        {
            return Gain;
        }

        private void SetGain(int value)
        {
            Gain = value;
            camSettings.Last.Gain = value;
        }

        private void ResetGain()
        {
            gainSetting.Value = camSettings.Default.Gain;
        }
        #endregion

        #region AutoExposureTarget
        private int GetAutoExposureTarget()
        {
            return AutoExposureTarget;
        }

        private void SetAutoExposureTarget(int value)
        {
            AutoExposureTarget = value;
            camSettings.Last.AutoExposureTarget = value;
        }

        private void ResetAutoExposureTarget()
        {
            autoExposureTargetSetting.Value = camSettings.Default.AutoExposureTarget;
        }
        #endregion 

        private object GetColorMode()
        {
            return ColorMode;
        }

        /// <summary>
        /// The ColorMode setter validates and may throw before Last is touched, so an unsupported
        /// mode is never stored.
        /// </summary>
        private void SetColorMode(object value)
        {
            ColorMode = (ColorModes)value;
            camSettings.Last.ColorMode = (ColorModes)value;
        }

        private void ResetColorMode()
        {
            colorModeSetting.Value = camSettings.Default.ColorMode;
        }

        #region Brightness
        private int GetBrightness()
        {
            return Brightness;
        }

        private void SetBrightness(int value)
        {
            Brightness = value;
            camSettings.Last.Brightness = value;
        }

        private void ResetBrightness()
        {
            brightnessSetting.Value = camSettings.Default.Brightness;
        }
        #endregion

        #region Contrast
        private int GetContrast()
        {
            return Contrast;
        }

        private void SetContrast(int value)
        {
            Contrast = value;
            camSettings.Last.Contrast = value;
        }

        private void ResetContrast()
        {
            contrastSetting.Value = camSettings.Default.Contrast;
        }
        #endregion

        #region Gamma
        private int GetGamma()
        {
            return Gamma;
        }

        private void SetGamma(int value)
        {
            Gamma = value;
            camSettings.Last.Gamma = value;
        }

        private void ResetGamma()
        {
            gammaSetting.Value = camSettings.Default.Gamma;
        }
        #endregion

        #region Hue
        private int GetHue()
        {
            return Hue;
        }

        private void SetHue(int value)
        {
            Hue = value;
            camSettings.Last.Hue = value;
        }

        private void ResetHue()
        {
            hueSetting.Value = camSettings.Default.Hue;
        }
        #endregion

        #region Saturation
        private int GetSaturation()
        {
            return Saturation;
        }

        private void SetSaturation(int value)
        {
            Saturation = value;
            camSettings.Last.Saturation = value;
        }

        private void ResetSaturation()
        {
            saturationSetting.Value = camSettings.Default.Saturation;
        }
        #endregion

        /// <summary>
        /// The level callbacks serve the range settings: low and high are set separately, each
        /// through the shared buffer, so setting one value sends all four channels to the device.
        /// </summary>
        private int GetLevelRangeRedLow()
        {
            return LevelRangeRedLow;
        }

        private void SetLevelRangeRedLow(int value)
        {
            LevelRangeRedLow = value;
            camSettings.Last.LevelRangeRedLow = value;
        }

        private int GetLevelRangeRedHigh()
        {
            return LevelRangeRedHigh;
        }

        private void SetLevelRangeRedHigh(int value)
        {
            LevelRangeRedHigh = value;
            camSettings.Last.LevelRangeRedHigh = value;
        }

        /// <summary>
        /// Restores the red range from Default by assigning the lower and then the higher value on
        /// the range setting.
        /// </summary>
        private void ResetLevelRangeVertical()
        {
            levelRangeRedSetting.LowerValue = camSettings.Default.LevelRangeRedLow;
            levelRangeRedSetting.HigherValue = camSettings.Default.LevelRangeRedHigh;
        }

        private int GetLevelRangeGreenLow()
        {
            return LevelRangeGreenLow;
        }

        private void SetLevelRangeGreenLow(int value)
        {
            LevelRangeGreenLow = value;
            camSettings.Last.LevelRangeGreenLow = value;
        }

        private int GetLevelRangeGreenHigh()
        {
            return LevelRangeGreenHigh;
        }

        private void SetLevelRangeGreenHigh(int value)
        {
            LevelRangeGreenHigh = value;
            camSettings.Last.LevelRangeGreenHigh = value;
        }

        private void ResetLevelRangeGreen()
        {
            levelRangeGreenSetting.LowerValue = camSettings.Default.LevelRangeGreenLow;
            levelRangeGreenSetting.HigherValue = camSettings.Default.LevelRangeGreenHigh;
        }

        private int GetLevelRangeBlueLow()
        {
            return LevelRangeBlueLow;
        }

        private void SetLevelRangeBlueLow(int value)
        {
            LevelRangeBlueLow = value;
            camSettings.Last.LevelRangeBlueLow = value;
        }

        private int GetLevelRangeBlueHigh()
        {
            return LevelRangeBlueHigh;
        }

        private void SetLevelRangeBlueHigh(int value)
        {
            LevelRangeBlueHigh = value;
            camSettings.Last.LevelRangeBlueHigh = value;
        }

        private void ResetLevelRangeBlue()
        {
            levelRangeBlueSetting.LowerValue = camSettings.Default.LevelRangeBlueLow;
            levelRangeBlueSetting.HigherValue = camSettings.Default.LevelRangeBlueHigh;
        }

        private int GetLevelRangeGrayLow()
        {
            return LevelRangeGrayLow;
        }

        private void SetLevelRangeGrayLow(int value)
        {
            LevelRangeGrayLow = value;
            camSettings.Last.LevelRangeGrayLow = value;
        }

        private int GetLevelRangeGrayHigh()
        {
            return LevelRangeGrayHigh;
        }

        private void SetLevelRangeGrayHigh(int value)
        {
            LevelRangeGrayHigh = value;
            camSettings.Last.LevelRangeGrayHigh = value;
        }

        private void ResetLevelRangeGray()
        {
            levelRangeGraySetting.LowerValue = camSettings.Default.LevelRangeGrayLow;
            levelRangeGraySetting.HigherValue = camSettings.Default.LevelRangeGrayHigh;
        }

        private bool GetHFlip()
        {
            return FlipHorizontal;
        }

        private void SetHFlip(bool value)
        {
            FlipHorizontal = value;
            camSettings.Last.FlipHorizontal = value;
        }

        private void ResetHFlip()
        {
            flipHorizontalSetting.Value = camSettings.Default.FlipHorizontal;
        }

        private bool GetVFlip()
        {
            return FlipVertical;
        }

        /// <summary>
        /// The value is in FlipVertical's inverted sense, and Last stores it that way.
        /// </summary>
        private void SetVFlip(bool value)
        {
            FlipVertical = value;
            camSettings.Last.FlipVertical = value;
        }

        private void ResetVFlip()
        {
            flipVerticalSetting.Value = camSettings.Default.FlipVertical;
        }

        private object GetFlipMode()
        {
            return FlipMode;
        }

        /// <summary>
        /// Nothing is written to Last here; the FlipMode setter assigns the individual flip
        /// settings instead.
        /// </summary>
        private void SetFlipMode(object value)
        {
            FlipMode = (FlipModes) value;
        }

        /// <summary>
        /// Resets each present flip setting on its own; a missing direction is skipped.
        /// </summary>
        private void ResetFlipMode()
        {
            if (flipHorizontalSetting != null)
                flipHorizontalSetting.Reset();
            if (flipVerticalSetting != null)
                flipVerticalSetting.Reset();
        }

        private int GetWhiteBalance()
        {
            return WhiteBalanceTemperature;
        }

        private void SetWhiteBalance(int value)
        {
            // The write sends the cached tint along with the new temperature.
            WhiteBalanceTemperature = value;
            camSettings.Last.WhiteBalance = value;
        }

        private void ResetWhiteBalance()
        {
            whiteBalanceSetting.Value = camSettings.Default.WhiteBalance;
        }

        private int GetWhiteBalanceTint()
        {
            return WhiteBalanceTint;
        }

        private void SetWhiteBalanceTint(int value)
        {
            WhiteBalanceTint = value;
            camSettings.Last.WhiteBalanceTint = value;
        }

        private void ResetWhiteBalanceTint()
        {
            whiteBalanceTintSetting.Value = camSettings.Default.WhiteBalanceTint;
        }

        private bool GetLinearToneMappingMode()
        {
            return LinearToneMapping;
        }

        private void SetLinearToneMappingMode(bool value)
        {
            LinearToneMapping = value;
            camSettings.Last.LinearToneMapping = value;
        }

        private void ResetLinearToneMapping()
        {
            linearToneMappingSetting.Value = camSettings.Default.LinearToneMapping;
        }

        private bool GetCurveToneMappingMode()
        {
            return CurveToneMapping;
        }

        private void SetCurveToneMappingMode(bool value)
        {
            CurveToneMapping = value;
            camSettings.Last.CurveToneMapping = value;
        }

        private void ResetCurveToneMapping()
        {
            curveToneMappingSetting.Value = camSettings.Default.CurveToneMapping;
        }

        private int GetFrameRateLevel()
        {
            return FrameRateLevel;
        }

        private void SetFrameRateLevel(int value)
        {
            FrameRateLevel = value;
            camSettings.Last.FrameRateLevel = value;
        }

        private void ResetFrameRateLevel()
        {
            frameRateLevelSetting.Value = camSettings.Default.FrameRateLevel;
        }

        private object GetPowerlineFrequency()
        {
            return PowerlineFrequency;
        }

        /// <summary>
        /// A boxed value that is not a PowerlineFrequencies throws InvalidCastException before the
        /// device is touched.
        /// </summary>
        private void SetPowerlineFrequency(object value)
        {
            PowerlineFrequency = (PowerlineFrequencies) value;
            camSettings.Last.PowerlineFrequency = (PowerlineFrequencies)value;
        }

        private void ResetPowerlineFrequency()
        {
            powerlineFrequencySetting.Value = camSettings.Default.PowerlineFrequency;
        }

        private bool GetRealTime()
        {
            return RealTime;
        }

        private void SetRealTime(bool value)
        {
            RealTime = value;
            camSettings.Last.RealTime = value;
        }

        private void ResetRealTime()
        {
            realtimeSetting.Value = camSettings.Default.RealTime;
        }
    }
}
