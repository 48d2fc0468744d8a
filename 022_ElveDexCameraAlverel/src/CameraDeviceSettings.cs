using System;
using System.Linq;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.Alverel.CCI;
using ElveDex.Common;
using System.Windows.Media;
using Catel.Data;

namespace ElveDex.Camera.Alverel
{
    partial class CameraDevice // Settings
    {
        private void InitializeSettings()
        {
            // Resolutions are listed in the device's index order. LoadSettings uses the first one
            // as the fallback default.
            AvailableResolutions = Enumerable.Range(0, (int)device.ResolutionNumber).Select(i => (IResolution)GetResolution(i)).ToList();

            cameraNameSetting = new CameraSettingString(this, () => log,"CameraName", GetCameraName, SetCameraName)
            {
                FriendlyName = "Display Name",
                Category = "Settings",
                IsSettingChangeable = true
            };
            cameraSettingItems.Add(cameraNameSetting);

            // The dropdown shows resolutions sorted by width, then height. This does not change
            // the order of AvailableResolutions.
            resolutionSetting = new CameraSettingEnum(this, () => log, "Resolution", this.AvailableResolutions.OrderBy(x => x.Width).ThenBy(x => x.Height), GetResolution, SetResolution, ResetResolution, string.Empty)
            {
                FriendlyName = "Resolution",
                Category = "Format",
                IsSettingChangeable = true
            };
            // A change in changeability triggers a refresh, so the displayed value follows the
            // device state.
            resolutionSetting.SettingIsChangeableChanged += delegate { resolutionSetting.Refresh(); };
            resolutionSettingChangeableSubject.Subscribe(isSettingChangeable =>
                resolutionSetting.IsSettingChangeable = isSettingChangeable);
            cameraSettingItems.Add(resolutionSetting);

            // Exposure, gain and target are all created only when auto exposure can be read. A
            // camera without it gets none of these items.
            var isAutoExposureAvailable = AutoExposureAccessMode != CameraSettingAccessModes.None;
            if (isAutoExposureAvailable)
            {
                exposureSetting = new CameraSettingInt32(this, () => log, "Exposure", GetExposure, SetExposure)
                                  {
                                      FriendlyName = "Exposure Time",
                                      EditableControlModes = CameraSettingControlModes.ManualSettingControl,
                                      Category = "Device",
                                      IsSettingChangeable = true
                                  };

                settingIsAutoExposureContinuousModeActive = new CameraSettingBool(this, () => log, "AutoExposureOnceModeActive", GetIsAutoExposureActive)
                {
                    FriendlyName = "Auto Exposurenb",
                    EditableControlModes = CameraSettingControlModes.AutomaticSettingControl,
                    Category = "Device",
                    IsSettingChangeable = true,
                    IsProfileValueChanging = false,
                    UpdateWhileActive = true
                };

                gainSetting = new CameraSettingInt32(this, () => log, "Gain", GetGain, SetGain, ResetGain)
                {
                    FriendlyName = "Gain",
                    EditableControlModes = CameraSettingControlModes.ManualSettingControl,
                    Category = "Device",
                    IsSettingChangeable = true
                };
                gainSetting.SettingIsChangeableChanged += delegate { gainSetting.Refresh(); };
                gainSettingChangeableSubject.Subscribe(isSettingChangeable =>
                    gainSetting.IsSettingChangeable = isSettingChangeable);

                // These items are linked to the auto-exposure indicator, so they are refreshed
                // when it changes.
                settingIsAutoExposureContinuousModeActive.DependentSettingItems.Add(exposureSetting);
                settingIsAutoExposureContinuousModeActive.DependentSettingItems.Add(gainSetting);

                autoExposureTargetSetting = new CameraSettingInt32(this, () => log, "AutoExposureTarget", GetAutoExposureTarget, SetAutoExposureTarget, ResetAutoExposureTarget)
                {
                    FriendlyName = "Auto Exposure Target",
                    EditableControlModes = CameraSettingControlModes.ManualSettingControl,
                    Category = "Device",
                    IsSettingChangeable = true
                };
                autoExposureTargetSetting.SettingIsChangeableChanged += delegate { autoExposureTargetSetting.Refresh(); };
                autoExposureTargetSettingChangeableSubject.Subscribe(isSettingChangeable =>
                    autoExposureTargetSetting.IsSettingChangeable = isSettingChangeable);

                cameraSettingItems.Add(settingIsAutoExposureContinuousModeActive);
                cameraSettingItems.Add(exposureSetting);
                cameraSettingItems.Add(gainSetting);
                cameraSettingItems.Add(autoExposureTargetSetting);
            }

            var IsColorModeAvailable = ChromeAccessMode != CameraSettingAccessModes.None;
            if (IsColorModeAvailable)
            {
                // The option string depends on whether the camera is mono.
                colorModeSetting = new CameraSettingEnum(this, () => log, "ColorMode", this.AvailableColorModes, GetColorMode, SetColorMode, ResetColorMode, string.Format("{0}Gray,Color", MonoMode ? "Mono " : string.Empty))
                {
                    FriendlyName = "Color Mode",
                    EditableControlModes = CameraSettingControlModes.ManualSettingControl,
                    Category = "Device",
                    IsSettingChangeable = true
                };
                colorModeSetting.SettingIsChangeableChanged += delegate { colorModeSetting.Refresh(); };
                // The level-range subjects also drive colour mode changeability. On a colour
                // camera only the RGB subject applies, and on a mono camera only the gray subject.
                levelRGBSettingChangeableSubject.Subscribe(isSettingChangeable =>
                    { if (!MonoMode) colorModeSetting.IsSettingChangeable = isSettingChangeable; });
                levelGraySettingChangeableSubject.Subscribe(isSettingChangeable =>
                    { if (MonoMode) colorModeSetting.IsSettingChangeable = isSettingChangeable; });
                cameraSettingItems.Add(colorModeSetting);
            }

            var IsBrightnessAvailable = BrightnessAccessMode != CameraSettingAccessModes.None;
            if (IsBrightnessAvailable)
            {
                brightnessSetting = new CameraSettingInt32(this, () => log, "Brightness", GetBrightness, SetBrightness, ResetBrightness)
                {
                    FriendlyName = "Brightness",
                    Category = "Device",
                    IsSettingChangeable = true
                };
                cameraSettingItems.Add(brightnessSetting);
            }

            var IsContrastAvailable = ContrastAccessMode != CameraSettingAccessModes.None;
            if (IsContrastAvailable)
            {
                contrastSetting = new CameraSettingInt32(this, () => log, "Contrast", GetContrast, SetContrast, ResetContrast)
                {
                    FriendlyName = "Contrast",
                    Category = "Device",
                    IsSettingChangeable = true
                };
                cameraSettingItems.Add(contrastSetting);
            }

            var IsGammaAvailable = GammaAccessMode != CameraSettingAccessModes.None;
            if (IsGammaAvailable)
            {
                gammaSetting = new CameraSettingInt32(this, () => log, "Gamma", GetGamma, SetGamma, ResetGamma)
                {
                    FriendlyName = "Gamma",
                    Category = "Device",
                    IsSettingChangeable = true
                };
                cameraSettingItems.Add(gammaSetting);
            }

            var IsHueAvailable = HueAccessMode != CameraSettingAccessModes.None;
            if (IsHueAvailable)
            {
                hueSetting = new CameraSettingInt32(this, () => log, "Hue", GetHue, SetHue, ResetHue)
                {
                    FriendlyName = "Hue",
                    Category = "Device",
                    IsSettingChangeable = true
                };
                cameraSettingItems.Add(hueSetting);
            }

            var IsSaturationAvailable = SaturationAccessMode != CameraSettingAccessModes.None;
            if (IsSaturationAvailable)
            {
                saturationSetting = new CameraSettingInt32(this, () => log, "Saturation", GetSaturation, SetSaturation, ResetSaturation)
                {
                    FriendlyName = "Saturation",
                    Category = "Device",
                    IsSettingChangeable = true
                };
                cameraSettingItems.Add(saturationSetting);
            }

            if (LevelRangeSupported)
            {
                levelRangeRedSetting = new CameraSettingRange<int>(this, () => log, "LevelRangeRed", GetLevelRangeRedLow, SetLevelRangeRedLow, GetLevelRangeRedHigh, SetLevelRangeRedHigh, ResetLevelRangeVertical)
                {
                    FriendlyName = "Level Range Red",
                    Category = "Device",
                    IsSettingChangeable = true,
                    Visible = false
                };
                levelRangeRedSetting.SettingIsChangeableChanged += delegate { levelRangeRedSetting.Refresh(); };
                levelRGBSettingChangeableSubject.Subscribe(isSettingChangeable =>
                    levelRangeRedSetting.IsSettingChangeable = isSettingChangeable);
                // This needs colorModeSetting to exist. It relies on level-range support coming
                // with readable chrome.
                colorModeSetting.DependentSettingItems.Add(levelRangeRedSetting);
                cameraSettingItems.Add(levelRangeRedSetting);

                levelRangeGreenSetting = new CameraSettingRange<int>(this, () => log, "LevelRangeGreen", GetLevelRangeGreenLow, SetLevelRangeGreenLow, GetLevelRangeGreenHigh, SetLevelRangeGreenHigh, ResetLevelRangeGreen)
                {
                    FriendlyName = "Level Range Green",
                    Category = "Device",
                    IsSettingChangeable = true,
                    Visible = false
                };
                levelRangeGreenSetting.SettingIsChangeableChanged += delegate { levelRangeGreenSetting.Refresh(); };
                levelRGBSettingChangeableSubject.Subscribe(isSettingChangeable =>
                    levelRangeGreenSetting.IsSettingChangeable = isSettingChangeable);
                colorModeSetting.DependentSettingItems.Add(levelRangeGreenSetting);
                cameraSettingItems.Add(levelRangeGreenSetting);

                levelRangeBlueSetting = new CameraSettingRange<int>(this, () => log, "LevelRangeBlue", GetLevelRangeBlueLow, SetLevelRangeBlueLow, GetLevelRangeBlueHigh, SetLevelRangeBlueHigh, ResetLevelRangeBlue)
                {
                    FriendlyName = "Level Range Blue",
                    Category = "Device",
                    IsSettingChangeable = true,
                    Visible = false
                };
                levelRangeBlueSetting.SettingIsChangeableChanged += delegate { levelRangeBlueSetting.Refresh(); };
                levelRGBSettingChangeableSubject.Subscribe(isSettingChangeable =>
                    levelRangeBlueSetting.IsSettingChangeable = isSettingChangeable);
                colorModeSetting.DependentSettingItems.Add(levelRangeBlueSetting);
                cameraSettingItems.Add(levelRangeBlueSetting);

                levelRangeGraySetting = new CameraSettingRange<int>(this, () => log, "LevelRangeGray", GetLevelRangeGrayLow, SetLevelRangeGrayLow, GetLevelRangeGrayHigh, SetLevelRangeGrayHigh, ResetLevelRangeGray)
                {
                    FriendlyName = "Level Range Gray",
                    Category = "Device",
                    IsSettingChangeable = true,
                    Visible = false
                };
                levelRangeGraySetting.SettingIsChangeableChanged += delegate { levelRangeGraySetting.Refresh(); };
                levelGraySettingChangeableSubject.Subscribe(isSettingChangeable =>
                    levelRangeGraySetting.IsSettingChangeable = isSettingChangeable);
                colorModeSetting.DependentSettingItems.Add(levelRangeGraySetting);
                cameraSettingItems.Add(levelRangeGraySetting);
            }

            // Tint is created before temperature, so the temperature item can choose its label and
            // register tint as dependent.
            var IsWhiteBalanceTintAvailable = WhiteBalanceTintAccessMode != CameraSettingAccessModes.None;
            if (IsWhiteBalanceTintAvailable)
            {
                whiteBalanceTintSetting = new CameraSettingInt32(this, () => log, "WhiteBalanceTint", GetWhiteBalanceTint, SetWhiteBalanceTint, ResetWhiteBalanceTint)
                {
                    FriendlyName = "White Balance Tint",
                    Category = "Device",
                    IsSettingChangeable = true,
                    Visible = false
                };
                cameraSettingItems.Add(whiteBalanceTintSetting);
            }

            var IsWhiteBalanceTemperatureAvailable = WhiteBalanceTemperatureAccessMode != CameraSettingAccessModes.None;
            if (IsWhiteBalanceTemperatureAvailable)
            {
                whiteBalanceSetting = new CameraSettingInt32(this, () => log, "WhiteBalance", GetWhiteBalance, SetWhiteBalance, ResetWhiteBalance)
                {
                    FriendlyName = whiteBalanceTintSetting == null ? "White Balance" : "White Balance Temprature",
                    Category = "Device",
                    IsSettingChangeable = true,
                    Visible = false
                };
                if (whiteBalanceTintSetting != null) whiteBalanceSetting.DependentSettingItems.Add(whiteBalanceTintSetting);
                cameraSettingItems.Add(whiteBalanceSetting);
            }

            var IsFlipHorizontalAvailable = FlipHorizontalAccessMode != CameraSettingAccessModes.None;
            if (IsFlipHorizontalAvailable)
            {
                flipHorizontalSetting = new CameraSettingBool(this, () => log, "HFlip", GetHFlip, SetHFlip, ResetHFlip)
                {
                    FriendlyName = "Horizontal Flip",
                    Category = "Device",
                    IsSettingChangeable = true,
                    Visible = false
                };
                cameraSettingItems.Add(flipHorizontalSetting);
            }

            var IsFlipVerticalAvailable = FlipVerticalAccessMode != CameraSettingAccessModes.None;
            if (IsFlipVerticalAvailable)
            {
                flipVerticalSetting = new CameraSettingBool(this, () => log, "VFlip", GetVFlip, SetVFlip, ResetVFlip)
                {
                    FriendlyName = "Vertical Flip",
                    Category = "Device",
                    IsSettingChangeable = true,
                    Visible = false
                };
                cameraSettingItems.Add(flipVerticalSetting);
            }

            var IsFrameRateAvailable = FrameRateLevelAccessMode != CameraSettingAccessModes.None;
            if (IsFrameRateAvailable)
            {
                ushort speedRangeMin;
                ushort speedRangeMax;
                // The device range sets the slider limits, and there is one step per level. For
                // example, a range of 0–3 gives 3 steps.
                device.get_SpeedRange(out speedRangeMin, out speedRangeMax);

                frameRateLevelSetting = new CameraSettingInt32(this, () => log, "FrameRateLevel", GetFrameRateLevel, SetFrameRateLevel, ResetFrameRateLevel)
                {
                    FriendlyName = "Frame Rate Level",
                    BringIntoRange = false,
                    Minimum = speedRangeMin,
                    Maximum = speedRangeMax,
                    Steps = speedRangeMax - speedRangeMin,
                    Category = "Device",
                    IsSettingChangeable = true
                };
                // Frame rate, like resolution, is locked while streaming.
                frameRateSettingChangeableSubject.Subscribe((isSettingChangeable)
                    => frameRateLevelSetting.IsSettingChangeable = isSettingChangeable); 
                cameraSettingItems.Add(frameRateLevelSetting);
            }

            var IsRealtimeAvailable = RealTimeAccessMode != CameraSettingAccessModes.None;
            if (IsRealtimeAvailable)
            {
                realtimeSetting = new CameraSettingBool(this, () => log, "RealTime", GetRealTime, SetRealTime, ResetRealTime)
                {
                    FriendlyName = "Real Time Processing",
                    Category = "Device",
                    IsSettingChangeable = true,
                    Visible = false
                };
                cameraSettingItems.Add(realtimeSetting);
            }

            // This item is always created and is read-only in the UI. The value is shown through a
            // Celsius converter.
            sensorTemperatureSetting = new CameraSettingInt32(this, () => log, "SensorTemperature", () => SensorTemperature, i => SensorTemperature = i)
            {
                FriendlyName = "Sensor Temperature",
                Category = "Controls",
                IsSettingChangeable = false,
                CustomValueConverter = new CelsiusValueConverter()
            };
            cameraSettingItems.Add(sensorTemperatureSetting);

            // Flip mode, tone mapping and powerline frequency items are never created here, so
            // those capabilities stay false.
            Capabilities = new CameraCapabilities
            {
                CanFlip180 = flipHorizontalSetting != null && flipVerticalSetting != null,
                CanSetFlipMode = flipModeSetting != null,
                CanBrightness = brightnessSetting != null,
                CanContrast = contrastSetting != null,
                CanExposure = exposureSetting != null,
                CanGain = gainSetting != null,
                CanGamma = gammaSetting != null,
                CanHue = hueSetting != null,
                CanIsFrameRateEnabled = false,
                CanSaturation = saturationSetting != null,
                CanSetColorMode = colorModeSetting != null,
                CanSetCurveToneMapping = curveToneMappingSetting != null,
                CanSetLevelRangeBlue = levelRangeBlueSetting != null,
                CanSetLevelRangeGray = levelRangeGraySetting != null,
                CanSetLevelRangeGreen = levelRangeGreenSetting != null,
                CanSetLevelRangeRed = levelRangeRedSetting != null,
                CanSetLinearToneMapping = linearToneMappingSetting != null,
                CanSetPowerlineFrequency = powerlineFrequencySetting != null,
                CanSetRealTimeProcessing = realtimeSetting != null,
                CanSetResolution = resolutionSetting != null,
                CanSetWhiteBalance = whiteBalanceSetting != null,
                CanSetWhiteBalanceTint = whiteBalanceTintSetting != null,
                CanSetHWhiteBalanceTintAndWhiteBalance = whiteBalanceTintSetting != null && whiteBalanceSetting != null
            };
        }
    }
}
