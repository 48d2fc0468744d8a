/*
 * Builds the camera's settings list from what the connected device reports. Most items wrap this
 * class's getter, setter and reset methods, and an item is appended to cameraSettingItems only
 * when the device reports access to that feature. The list order is the order of the Add calls.
 * Shared changeable subjects link some items: one subject can lock several items at once. Each
 * item refreshes itself when its Changeable flag flips, and the dependency handlers refresh linked
 * items. The device must already be open, because the method reads its resolution count, access
 * modes and speed range.
 */
using System;
using System.Linq;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.Alverel.CCI;
using ElveDex.Common;
using ElveDex.Common.Commands;
using System.Windows.Media;
using Catel.Data;
using Catel.MVVM;

namespace ElveDex.Camera.Alverel
{
    partial class CameraDevice // Settings
    {
        /// <summary>
        /// Runs once to populate cameraSettingItems and the per-setting fields. Nothing here clears
        /// the list first, so a second call would append a second set of items. Fields for
        /// unsupported features are not assigned here.
        /// </summary>
        private void InitializeSettings()
        {
            // Resolutions are listed in the device's index order. LoadSettings uses the first one
            // as the fallback default.
            AvailableResolutions = Enumerable.Range(0, (int)device.ResolutionNumber).Select(i => (IResolution)GetResolution(i)).ToList();

            // The name item and the advanced-settings command are added on every camera, so they
            // always lead the list, followed by resolution.
            cameraNameSetting = new CameraSettingString(CommonSettingsIdentities.CameraName, GetCameraName, SetCameraName);
            cameraSettingItems.Add(cameraNameSetting);
            // The command's IntPtr parameter is handed to DoAdvancedSettings, and
            // AdvancedSettingsCommandCanExecute decides when the item is enabled.
            cameraSettingItems.Add(new CameraSettingCommand(CommonSettingsIdentities.AdvancedSettings, new Command<IntPtr>(DoAdvancedSettings, AdvancedSettingsCommandCanExecute)));

            // The dropdown shows resolutions sorted by width, then height. This does not change
            // the order of AvailableResolutions.
            resolutionSetting = new CameraSettingEnum(CommonSettingsIdentities.Resolution, this.AvailableResolutions.OrderBy(x => x.Width).ThenBy(x => x.Height), GetResolution, SetResolution, ResetResolution, resolutionSettingChangeableSubject);
            // A change in changeability triggers a refresh, so the displayed value follows the
            // device state.
            resolutionSetting.PropertyChanged += (s, e) => { if (e.PropertyName == "Changeable") resolutionSetting.Refresh(); };
            // Resolution is the third item on every camera, whatever features the device reports.
            cameraSettingItems.Add(resolutionSetting);

            // Exposure, gain and target are all created only when auto exposure can be read. A
            // camera without it gets none of these items.
            var isAutoExposureAvailable = AutoExposureAccessMode != CameraSettingAccessModes.None;
            if (isAutoExposureAvailable)
            {
                // The exposure item offers both manual and auto control. Its auto state is read
                // through GetAutoExposure, and a toggle from the item is passed to
                // SetAutoExposure.
                exposureSetting = new CameraSettingInt32(CommonSettingsIdentities.Exposure, GetExposure, SetExposure,
                    controlMode: CameraSettingControlMode.Both, autoGetter: GetAutoExposure, autoChangedCallback: SetAutoExposure);

                // The setter is an empty lambda, so writes to this item are ignored and it only
                // reports GetIsAutoExposureActive. Continuous auto exposure is switched through
                // the AutoExposureContinuous command added below.
                settingIsAutoExposureContinuousModeActive = new CameraSettingBool(CommonSettingsIdentities.IsAutoExposureContinuousModeActive, GetIsAutoExposureActive, x => { });

                // Gain has its own changeable subject, separate from resolution's, so it can be
                // locked independently.
                gainSetting = new CameraSettingInt32(CommonSettingsIdentities.Gain, GetGain, SetGain, resetValueAction: ResetGain, changeableFlagSource: gainSettingChangeableSubject);
                gainSetting.PropertyChanged += (s, e) => { if (e.PropertyName == "Changeable") gainSetting.Refresh(); };

                // These items are linked to the auto-exposure indicator, so they are refreshed
                // when it changes.
                settingIsAutoExposureContinuousModeActive.PropertyChanged += delegate { exposureSetting.Refresh(); };
                // These handlers ignore the property name, so any change on the indicator
                // refreshes both exposure and gain.
                settingIsAutoExposureContinuousModeActive.PropertyChanged += delegate { gainSetting.Refresh(); };

                autoExposureTargetSetting = new CameraSettingInt32(CommonSettingsIdentities.AutoExposureTarget, GetAutoExposureTarget, SetAutoExposureTarget, resetValueAction: ResetAutoExposureTarget, changeableFlagSource: autoExposureTargetSettingChangeableSubject);
                autoExposureTargetSetting.PropertyChanged += (s, e) => { if (e.PropertyName == "Changeable") autoExposureTargetSetting.Refresh(); };

                // List order differs from creation order: the indicator comes first, then
                // exposure, gain and target, and the command comes last.
                cameraSettingItems.Add(settingIsAutoExposureContinuousModeActive);
                cameraSettingItems.Add(exposureSetting);
                cameraSettingItems.Add(gainSetting);
                cameraSettingItems.Add(autoExposureTargetSetting);
                // DoAutoExposure receives the command's bool argument.
                // AutoExposureCommandCanExecute gates the command.
                cameraSettingItems.Add(new CameraSettingCommand(CommonSettingsIdentities.AutoExposureContinuous, new AsyncCommand<bool>(DoAutoExposure, AutoExposureCommandCanExecute, true)));
            }

            // From here on, most features follow the same pattern: compare the access mode with
            // None, then build the item and append it.
            var IsColorModeAvailable = ChromeAccessMode != CameraSettingAccessModes.None;
            if (IsColorModeAvailable)
            {
                // The level-range subjects also drive colour mode changeability. On a colour
                // camera only the RGB subject applies, and on a mono camera only the gray subject.
                colorModeSetting = new CameraSettingEnum(CommonSettingsIdentities.ColorEnable, this.AvailableColorModes, GetColorMode, SetColorMode, ResetColorMode,
                    MonoMode ? levelGraySettingChangeableSubject : levelRGBSettingChangeableSubject);
                // The refresh pattern is the same as for resolution, so the shown colour mode
                // follows the device whenever the level subject toggles changeability.
                colorModeSetting.PropertyChanged += (s, e) => { if (e.PropertyName == "Changeable") colorModeSetting.Refresh(); };
                cameraSettingItems.Add(colorModeSetting);
            }

            // Brightness, contrast, gamma, hue and saturation only take a reset action. They get
            // no limits or changeable subject here, so they are not locked by any shared subject.
            var IsBrightnessAvailable = BrightnessAccessMode != CameraSettingAccessModes.None;
            if (IsBrightnessAvailable)
            {
                brightnessSetting = new CameraSettingInt32(CommonSettingsIdentities.Brightness, GetBrightness, SetBrightness, resetValueAction: ResetBrightness);
                cameraSettingItems.Add(brightnessSetting);
            }

            var IsContrastAvailable = ContrastAccessMode != CameraSettingAccessModes.None;
            if (IsContrastAvailable)
            {
                contrastSetting = new CameraSettingInt32(CommonSettingsIdentities.Contrast, GetContrast, SetContrast, resetValueAction: ResetContrast);
                cameraSettingItems.Add(contrastSetting);
            }

            var IsGammaAvailable = GammaAccessMode != CameraSettingAccessModes.None;
            if (IsGammaAvailable)
            {
                gammaSetting = new CameraSettingInt32(CommonSettingsIdentities.Gamma, GetGamma, SetGamma, resetValueAction: ResetGamma);
                cameraSettingItems.Add(gammaSetting);
            }

            var IsHueAvailable = HueAccessMode != CameraSettingAccessModes.None;
            if (IsHueAvailable)
            {
                hueSetting = new CameraSettingInt32(CommonSettingsIdentities.Hue, GetHue, SetHue, resetValueAction: ResetHue);
                cameraSettingItems.Add(hueSetting);
            }

            var IsSaturationAvailable = SaturationAccessMode != CameraSettingAccessModes.None;
            if (IsSaturationAvailable)
            {
                saturationSetting = new CameraSettingInt32(CommonSettingsIdentities.Saturation, GetSaturation, SetSaturation, resetValueAction: ResetSaturation);
                cameraSettingItems.Add(saturationSetting);
            }

            // Level ranges depend on a support flag rather than an access-mode comparison.
            if (LevelRangeSupported)
            {
                // Levels run over the 8-bit channel values of the frames (Bgr24); the default range
                // is the whole one.
                levelRangeRedSetting = new CameraSettingRange<int>(CommonSettingsIdentities.LevelRangeRed, GetLevelRangeRedLow, SetLevelRangeRedLow, GetLevelRangeRedHigh, SetLevelRangeRedHigh, 0, 255, 1, 0, 255, ResetLevelRangeVertical, levelRGBSettingChangeableSubject);
                // Like the other items, each range refreshes when its own Changeable flag changes.
                levelRangeRedSetting.PropertyChanged += (s, e) => { if (e.PropertyName == "Changeable") levelRangeRedSetting.Refresh(); };
                // This needs colorModeSetting to exist. It relies on level-range support coming
                // with readable chrome.
                colorModeSetting.PropertyChanged += delegate { levelRangeRedSetting.Refresh(); };
                cameraSettingItems.Add(levelRangeRedSetting);

                // Green and blue repeat the red setup. They use the same limits and the RGB
                // changeable subject, and they refresh on any colour-mode property change.
                levelRangeGreenSetting = new CameraSettingRange<int>(CommonSettingsIdentities.LevelRangeGreen, GetLevelRangeGreenLow, SetLevelRangeGreenLow, GetLevelRangeGreenHigh, SetLevelRangeGreenHigh, 0, 255, 1, 0, 255, ResetLevelRangeGreen, levelRGBSettingChangeableSubject);
                levelRangeGreenSetting.PropertyChanged += (s, e) => { if (e.PropertyName == "Changeable") levelRangeGreenSetting.Refresh(); };
                colorModeSetting.PropertyChanged += delegate { levelRangeGreenSetting.Refresh(); };
                cameraSettingItems.Add(levelRangeGreenSetting);

                levelRangeBlueSetting = new CameraSettingRange<int>(CommonSettingsIdentities.LevelRangeBlue, GetLevelRangeBlueLow, SetLevelRangeBlueLow, GetLevelRangeBlueHigh, SetLevelRangeBlueHigh, 0, 255, 1, 0, 255, ResetLevelRangeBlue, levelRGBSettingChangeableSubject);
                levelRangeBlueSetting.PropertyChanged += (s, e) => { if (e.PropertyName == "Changeable") levelRangeBlueSetting.Refresh(); };
                colorModeSetting.PropertyChanged += delegate { levelRangeBlueSetting.Refresh(); };
                cameraSettingItems.Add(levelRangeBlueSetting);

                // Gray uses levelGraySettingChangeableSubject, the subject colorModeSetting is
                // bound to on a mono camera. The RGB channels share the other subject.
                levelRangeGraySetting = new CameraSettingRange<int>(CommonSettingsIdentities.LevelRangeGray, GetLevelRangeGrayLow, SetLevelRangeGrayLow, GetLevelRangeGrayHigh, SetLevelRangeGrayHigh, 0, 255, 1, 0, 255, ResetLevelRangeGray, levelGraySettingChangeableSubject);
                levelRangeGraySetting.PropertyChanged += (s, e) => { if (e.PropertyName == "Changeable") levelRangeGraySetting.Refresh(); };
                colorModeSetting.PropertyChanged += delegate { levelRangeGraySetting.Refresh(); };
                cameraSettingItems.Add(levelRangeGraySetting);

                // The automatic levels command is checked only inside level-range support. A
                // device that reports auto levels without level ranges gets no command.
                if (LevelRangeAutoSupported)
                {
                    // LevelRangeAutoCanExecute gates this synchronous command, which takes no
                    // parameter.
                    cameraSettingItems.Add(new CameraSettingCommand(CommonSettingsIdentities.LevelRangeAuto, new Command(LevelRangeAutoExecute, LevelRangeAutoCanExecute)));
                }
            }

            // Tint is created before temperature, so the temperature item can register tint as
            // dependent.
            var IsWhiteBalanceTintAvailable = WhiteBalanceTintAccessMode != CameraSettingAccessModes.None;
            if (IsWhiteBalanceTintAvailable)
            {
                whiteBalanceTintSetting = new CameraSettingInt32(CommonSettingsIdentities.WhiteBalanceTint, GetWhiteBalanceTint, SetWhiteBalanceTint, resetValueAction: ResetWhiteBalanceTint);
                cameraSettingItems.Add(whiteBalanceTintSetting);
            }

            var IsWhiteBalanceTemperatureAvailable = WhiteBalanceTemperatureAccessMode != CameraSettingAccessModes.None;
            if (IsWhiteBalanceTemperatureAvailable)
            {
                whiteBalanceSetting = new CameraSettingInt32(CommonSettingsIdentities.WhiteBalance, GetWhiteBalance, SetWhiteBalance, resetValueAction: ResetWhiteBalance);
                // The null check covers cameras that report temperature without tint. Any property
                // change on temperature then refreshes tint.
                if (whiteBalanceTintSetting != null) whiteBalanceSetting.PropertyChanged += delegate { whiteBalanceTintSetting.Refresh(); };
                cameraSettingItems.Add(whiteBalanceSetting);
            }

            // The one-push command depends on its own flag, not on whether the temperature or tint
            // items were created.
            if (AutoWhiteBalanceOnePushSupported)
            {
                // DoAutoWhiteBalance runs asynchronously, and AutoBalanceCommandCanExecute gates
                // it.
                cameraSettingItems.Add(new CameraSettingCommand(CommonSettingsIdentities.AutoWhiteBalance, new AsyncCommand(DoAutoWhiteBalance, AutoBalanceCommandCanExecute)));
            }

            var IsFlipHorizontalAvailable = FlipHorizontalAccessMode != CameraSettingAccessModes.None;
            if (IsFlipHorizontalAvailable)
            {
                // Bool items take their reset action positionally, and the argument before it is
                // null.
                flipHorizontalSetting = new CameraSettingBool(CommonSettingsIdentities.FlipHorizontal, GetHFlip, SetHFlip, null, ResetHFlip);
                cameraSettingItems.Add(flipHorizontalSetting);
            }

            var IsFlipVerticalAvailable = FlipVerticalAccessMode != CameraSettingAccessModes.None;
            if (IsFlipVerticalAvailable)
            {
                flipVerticalSetting = new CameraSettingBool(CommonSettingsIdentities.FlipVertical, GetVFlip, SetVFlip, null, ResetVFlip);
                cameraSettingItems.Add(flipVerticalSetting);
            }

            var IsFrameRateAvailable = FrameRateLevelAccessMode != CameraSettingAccessModes.None;
            if (IsFrameRateAvailable)
            {
                // The device fills these locals with the limits used by the frame-rate item.
                ushort speedRangeMin;
                ushort speedRangeMax;
                // The device range sets the slider limits, and there is one step per level. For
                // example, a range of 0–3 gives 3 steps.
                device.get_SpeedRange(out speedRangeMin, out speedRangeMax);

                // Frame rate, like resolution, is locked while streaming.
                frameRateLevelSetting = new CameraSettingInt32(CommonSettingsIdentities.FrameRateLevel, GetFrameRateLevel, SetFrameRateLevel, speedRangeMin, speedRangeMax, ResetFrameRateLevel, frameRateSettingChangeableSubject);
                // Frame rate is the only item here that gets explicit numeric limits, taken from
                // the device's speed range, as well as a changeable subject.
                cameraSettingItems.Add(frameRateLevelSetting);
            }

            var IsRealtimeAvailable = RealTimeAccessMode != CameraSettingAccessModes.None;
            if (IsRealtimeAvailable)
            {
                // Real time follows the flip pattern: a bool item with a positional reset and null
                // in the fourth argument.
                realtimeSetting = new CameraSettingBool(CommonSettingsIdentities.RealTime, GetRealTime, SetRealTime, null, ResetRealTime);
                cameraSettingItems.Add(realtimeSetting);
            }

            // This item is always created.
            sensorTemperatureSetting = new CameraSettingInt32(CommonSettingsIdentities.SensorTemperature, () => SensorTemperature, i => SensorTemperature = i);
            // Sensor temperature is always the last item in the list.
            cameraSettingItems.Add(sensorTemperatureSetting);
        }
    }
}
