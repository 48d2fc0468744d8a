/*
 * Drives one camera model on DirectShow. Its image controls become setting objects that read and
 * write the camera through a kernel-streaming property set, and each value is mirrored into a
 * per-serial record that holds Default and Last values. QuerySettings must run first: it opens the
 * capture filter, fails if the property set is missing, and builds every setting and the
 * CameraSettingItems list. LoadSettings then reads or creates the record, pushes Last into the
 * camera, and only afterwards hooks saving to record changes. Reset pushes Default back through
 * the same settings, and SetAsDefault copies the present state into Default. Three subjects feed
 * the changeable flags of the gain, exposure target and white balance gain settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;
using AForge.Video.DirectShow;
using Catel.IoC;
using Catel.MVVM;
using Catel.Services;
using DirectShowLib;
using ElveDex.Camera.Interfaces;
using ElveDex.Camera.ValneRa.CCI;
using ElveDex.Camera.ValneRa.Settings;
using ElveDex.Camera.ValneRa.ViewModels;
using ElveDex.Common.DS;
using ElveDex.Common.Services.Settings;

using CamDescriptor = ElveDex.Camera.DS.CamDescriptor;
using FlipModes = ElveDex.Camera.DS.FlipModes;

namespace ElveDex.Camera.ValneRa
{
    /// <summary>
    /// An XCAM1080 camera on DirectShow. Streaming, resolutions and the snapshot button come from
    /// the DirectShow camera device; the settings are the camera's own controls, read and written by
    /// their XCAM1080Info ids through the kernel-streaming property set, and are stored per serial
    /// number in this part's settings set.
    /// </summary>
    public class CameraDevice : ElveDex.Camera.DS.CameraDevice
    {
        /// <summary>
        /// Holds the Default and Last values for this camera's serial number. It stays null until
        /// LoadSettings, and every setter lambda built in QuerySettings writes into its Last, so no
        /// setting may be written before LoadSettings has assigned it.
        /// </summary>
        private CameraSettingsSet camSettings;

        /// <summary>
        /// These are null until QuerySettings builds them. Each wraps one camera control or base
        /// property, and LoadSettings, Reset and SetAsDefault reach them through these fields.
        /// </summary>
        private CameraSettingEnum resolutionSetting;
        private CameraSettingEnum pixelFormatSetting;
        private CameraSettingEnum flipModeSetting;
        private CameraSettingInt32 exposureSetting;
        private CameraSettingInt32 gainSetting;
        private CameraSettingInt32 autoExposureTargetSetting;
        private CameraSettingInt32 contrastSetting;
        private CameraSettingInt32 saturationSetting;
        private CameraSettingInt32 gammaSetting;
        private CameraSettingInt32 sharpnessSetting;
        private CameraSettingInt32 denoiseSetting;
        private CameraSettingEnum whiteBalanceModeSetting;
        private CameraSettingInt32 whiteBalanceRedGainSetting;
        private CameraSettingInt32 whiteBalanceBlueGainSetting;
        private CameraSettingEnum powerlineFrequencySetting;

        /// <summary>
        /// Gain and exposure time are set by hand only in manual exposure, the auto exposure
        /// target only in auto exposure, and the red and blue gains only in manual white balance.
        /// </summary>
        private readonly Subject<bool> manualExposureSubject = new Subject<bool>();
        /// <summary>
        /// Always receives the opposite of manualExposureSubject, since the AutoExposure setter
        /// pushes both at once.
        /// </summary>
        private readonly Subject<bool> autoExposureSubject = new Subject<bool>();
        /// <summary>
        /// Only the WhiteBalanceMode setter pushes to this; the red and blue gain settings listen
        /// to it.
        /// </summary>
        private readonly Subject<bool> manualWhiteBalanceSubject = new Subject<bool>();

        /// <summary>
        /// Only passes its arguments on; nothing is read from the camera until QuerySettings.
        /// </summary>
        public CameraDevice(CamDescriptor descriptor, ISettingsService settingsService)
            : base(descriptor, settingsService)
        {
        }

        /// <summary>
        /// The type parameter only lets any property info be passed. Every control is read as a raw
        /// int from the video control property set by its Id, and callers turn it into a bool
        /// (value 1) or an enum by cast.
        /// </summary>
        private int GetProperty<TValue>(CameraPropertyInfo<TValue> property)
        {
            return ksPropertySet.GetValue(PropertySetIds.VidCapVideoControl, property.Id);
        }

        private void SetProperty<TValue>(CameraPropertyInfo<TValue> property, int value)
        {
            // Every write carries the Manual flag, whatever the control. Auto behaviour is
            // switched through separate controls such as AutoExposure and WhiteBalanceMode, which
            // are written as plain ints.
            ksPropertySet.SetValue(PropertySetIds.VidCapVideoControl, property.Id, value, (int)KsPropertyVideoProcAmpFlags.Manual);
        }

        /// <summary>
        /// Queries the camera on each read, so it reflects the device even when the record says
        /// otherwise; only the value 1 counts as on.
        /// </summary>
        private bool AutoExposure
        {
            get { return GetProperty(XCAM1080Info.Properties.AutoExposure) == 1; }
            set
            {
                // The camera is written first, so if this write throws, IsAutoExposureRunning and
                // the subjects keep their old state.
                SetProperty(XCAM1080Info.Properties.AutoExposure, value ? 1 : 0);
                IsAutoExposureRunning = value;
                // With value true, manualExposureSubject gets false and autoExposureSubject gets
                // true, so gain becomes unchangeable and the exposure target changeable; false
                // does the reverse.
                manualExposureSubject.OnNext(!value);
                autoExposureSubject.OnNext(value);
            }
        }

        private WhiteBalanceModes WhiteBalanceMode
        {
            // The raw int is cast unchecked, so a camera value outside the enum comes back as an
            // undefined WhiteBalanceModes value.
            get { return (WhiteBalanceModes)GetProperty(XCAM1080Info.Properties.WhiteBalanceMode); }
            set
            {
                SetProperty(XCAM1080Info.Properties.WhiteBalanceMode, (int)value);
                // Only Manual pushes true; every other mode makes the red and blue gains
                // unchangeable.
                manualWhiteBalanceSubject.OnNext(value == WhiteBalanceModes.Manual);
            }
        }

        /// <summary>
        /// Builds a setting over one ranged camera control; the value set is kept in Last and a
        /// reset writes the value kept in Default.
        /// </summary>
        private CameraSettingInt32 CreateSetting(Guid settingId, CameraRangedPropertyInfo<int> property, Action<int> valueChanged, Func<int> defaultValue, IObservable<bool> changeableFlagSource = null)
        {
            // The variable is declared before construction so the reset lambda can capture it;
            // that lambda runs only later, once the setting exists. Because a reset assigns Value,
            // it runs the same camera write and Last update as a change made by hand.
            CameraSettingInt32 setting = null;
            setting = new CameraSettingInt32(
                settingId,
                () => GetProperty(property),
                x =>
                {
                    // The camera is written before the record: if SetProperty throws, valueChanged
                    // does not run and Last keeps the old value.
                    SetProperty(property, x);
                    valueChanged(x);
                },
                property.MinValue,
                property.MaxValue,
                () => { setting.Value = defaultValue(); },
                changeableFlagSource,
                property.DefaultValue);
            return setting;
        }

        /// <summary>
        /// Bool form of the ranged overload: a camera value of 1 reads as true and anything else as
        /// false, and writes send 1 or 0.
        /// </summary>
        private CameraSettingBool CreateSetting(Guid settingId, CameraPropertyInfo<bool> property, Action<bool> valueChanged, Func<bool> defaultValue)
        {
            CameraSettingBool setting = null;
            setting = new CameraSettingBool(
                settingId,
                () => GetProperty(property) == 1,
                x =>
                {
                    SetProperty(property, x ? 1 : 0);
                    valueChanged(x);
                },
                null,
                () => { setting.Value = defaultValue(); });
            return setting;
        }

        protected override void QuerySettings()
        {
            // The filter is created from the device moniker. If the object is not an IBaseFilter,
            // the cast gives null, the property-set cast after it gives null too, and the
            // exception below is thrown.
            captureFilter = FilterInfo.CreateFilter(camDescriptor.MonikerString) as IBaseFilter;
            ksPropertySet = captureFilter as IKsPropertySet;
            // The camera's controls are reached only through the property set; without it the
            // device is not ready yet and the query is tried again.
            if (ksPropertySet == null)
            {
                throw new Exception("Device is not ready.");
            }

            // Resolution has no camera control here. The value goes to the base Resolution
            // property, and Last gets a new Resolution built from the width and height rather than
            // the IResolution instance passed in.
            resolutionSetting = new CameraSettingEnum(
                CommonSettingsIdentities.Resolution,
                AvailableResolutions,
                () => Resolution,
                x =>
                {
                    var resolution = (IResolution)x;
                    Resolution = resolution;
                    camSettings.Last.Resolution = new Resolution(resolution.Width, resolution.Height);
                },
                () => { resolutionSetting.Value = camSettings.Default.Resolution; },
                resolutionSettingChangeableSubject);

            // Pixel format touches no camera control; one chained assignment sets the base
            // pixelFormat field and Last together.
            pixelFormatSetting = new CameraSettingEnum(
                CommonSettingsIdentities.PixelFormat,
                AvailablePixelFormats,
                () => PixelFormat,
                x => { pixelFormat = camSettings.Last.PixelFormat = (System.Windows.Media.PixelFormat)x; },
                () => { pixelFormatSetting.Value = camSettings.Default.PixelFormat; },
                pixelFormatSettingChangeableSubject);

            // The two flip settings use the bool overload of CreateSetting; their fields belong to
            // the base class.
            flipHorizontalSetting = CreateSetting(CommonSettingsIdentities.FlipHorizontal, XCAM1080Info.Properties.FlipHorizontal,
                x => camSettings.Last.FlipHorizontal = x, () => camSettings.Default.FlipHorizontal);
            flipVerticalSetting = CreateSetting(CommonSettingsIdentities.FlipVertical, XCAM1080Info.Properties.FlipVertical,
                x => camSettings.Last.FlipVertical = x, () => camSettings.Default.FlipVertical);
            // Flip mode goes through the base FlipMode property and has no entry in the record.
            // Its reset instead resets both flip settings, each to its own Default.
            flipModeSetting = new CameraSettingEnum(
                CommonSettingsIdentities.FlipMode,
                AvailableFlipModes,
                () => FlipMode,
                x => FlipMode = (FlipModes)x,
                () =>
                {
                    flipHorizontalSetting.Reset();
                    flipVerticalSetting.Reset();
                });

            // Built directly rather than through CreateSetting because exposure also carries a
            // step of 1, control mode Both, and an auto getter and setter. The auto getter reads
            // the camera on every call.
            exposureSetting = new CameraSettingInt32(
                CommonSettingsIdentities.Exposure,
                () => GetProperty(XCAM1080Info.Properties.ExposureTime),
                x =>
                {
                    SetProperty(XCAM1080Info.Properties.ExposureTime, x);
                    camSettings.Last.Exposure = x;
                },
                XCAM1080Info.Properties.ExposureTime.MinValue,
                XCAM1080Info.Properties.ExposureTime.MaxValue,
                () => { exposureSetting.Value = camSettings.Default.Exposure; },
                null,
                XCAM1080Info.Properties.ExposureTime.DefaultValue,
                1,
                CameraSettingControlMode.Both,
                () => AutoExposure,
                auto =>
                {
                    // Going back to manual writes the saved exposure time and gain again.
                    camSettings.Last.AutoExposure = AutoExposure = auto;
                    // This lambda uses gainSetting, which is assigned only further down this
                    // method, so the auto flag must not change until QuerySettings has finished.
                    if (!auto)
                    {
                        exposureSetting.Value = camSettings.Last.Exposure;
                        gainSetting.Value = camSettings.Last.Gain;
                    }
                });
            // Gain follows manualExposureSubject and the exposure target follows
            // autoExposureSubject, so after each AutoExposure write exactly one of the two is
            // changeable.
            gainSetting = CreateSetting(CommonSettingsIdentities.Gain, XCAM1080Info.Properties.AnalogGain,
                x => camSettings.Last.Gain = x, () => camSettings.Default.Gain, manualExposureSubject);
            autoExposureTargetSetting = CreateSetting(CommonSettingsIdentities.AutoExposureTarget, XCAM1080Info.Properties.AutoExposureTarget,
                x => camSettings.Last.AutoExposureTarget = x, () => camSettings.Default.AutoExposureTarget, autoExposureSubject);

            // These image controls have no flag source and stay changeable in every mode.
            contrastSetting = CreateSetting(CommonSettingsIdentities.Contrast, XCAM1080Info.Properties.Contrast,
                x => camSettings.Last.Contrast = x, () => camSettings.Default.Contrast);
            saturationSetting = CreateSetting(CommonSettingsIdentities.Saturation, XCAM1080Info.Properties.Saturation,
                x => camSettings.Last.Saturation = x, () => camSettings.Default.Saturation);
            gammaSetting = CreateSetting(CommonSettingsIdentities.Gamma, XCAM1080Info.Properties.Gamma,
                x => camSettings.Last.Gamma = x, () => camSettings.Default.Gamma);
            sharpnessSetting = CreateSetting(CommonSettingsIdentities.Sharpness, XCAM1080Info.Properties.Shaprness,
                x => camSettings.Last.Sharpness = x, () => camSettings.Default.Sharpness);
            denoiseSetting = CreateSetting(CommonSettingsIdentities.Denoise, XCAM1080Info.Properties.Denoise,
                x => camSettings.Last.Denoise = x, () => camSettings.Default.Denoise);

            // Offers every WhiteBalanceModes value. The setter goes through the WhiteBalanceMode
            // property, so the camera write and the manual subject run before Last is updated.
            whiteBalanceModeSetting = new CameraSettingEnum(
                CommonSettingsIdentities.WhiteBalanceMode,
                Enum.GetValues(typeof(WhiteBalanceModes)),
                () => WhiteBalanceMode,
                x => { camSettings.Last.WhiteBalanceMode = WhiteBalanceMode = (WhiteBalanceModes)x; },
                () => { whiteBalanceModeSetting.Value = camSettings.Default.WhiteBalanceMode; },
                null,
                XCAM1080Info.Properties.WhiteBalanceMode.DefaultValue);
            // Red and blue gains are changeable only while manualWhiteBalanceSubject last said
            // true.
            whiteBalanceRedGainSetting = CreateSetting(CommonSettingsIdentities.WhiteBalanceRedGain, XCAM1080Info.Properties.WhiteBalanceRedGain,
                x => camSettings.Last.WhiteBalanceRedGain = x, () => camSettings.Default.WhiteBalanceRedGain, manualWhiteBalanceSubject);
            whiteBalanceBlueGainSetting = CreateSetting(CommonSettingsIdentities.WhiteBalanceBlueGain, XCAM1080Info.Properties.WhiteBalanceBlueGain,
                x => camSettings.Last.WhiteBalanceBlueGain = x, () => camSettings.Default.WhiteBalanceBlueGain, manualWhiteBalanceSubject);

            // Read and written as a raw int cast to PowerlineFrequencies, like the white balance
            // mode, but through GetProperty and SetProperty directly, since there is no wrapper
            // property.
            powerlineFrequencySetting = new CameraSettingEnum(
                CommonSettingsIdentities.PowerlineFrequencySettings,
                Enum.GetValues(typeof(PowerlineFrequencies)),
                () => (PowerlineFrequencies)GetProperty(XCAM1080Info.Properties.PowerlineFrequency),
                x =>
                {
                    SetProperty(XCAM1080Info.Properties.PowerlineFrequency, (int)x);
                    camSettings.Last.PowerlineFrequency = (PowerlineFrequencies)x;
                },
                () => { powerlineFrequencySetting.Value = camSettings.Default.PowerlineFrequency; },
                null,
                XCAM1080Info.Properties.PowerlineFrequency.DefaultValue);

            // Gathers every setting built above into CameraSettingItems, together with a command
            // whose parameter is an IntPtr, bound to the base DoAdvancedSettings and
            // AdvancedSettingsCommandCanExecute.
            CameraSettingItems = new List<ICameraSettingItem>
            {
                new CameraSettingCommand(CommonSettingsIdentities.AdvancedSettings, new Command<IntPtr>(DoAdvancedSettings, AdvancedSettingsCommandCanExecute)),
                resolutionSetting, pixelFormatSetting,
                flipHorizontalSetting, flipVerticalSetting, flipModeSetting,
                exposureSetting, gainSetting, autoExposureTargetSetting,
                contrastSetting, saturationSetting, gammaSetting, sharpnessSetting, denoiseSetting,
                whiteBalanceModeSetting, whiteBalanceRedGainSetting, whiteBalanceBlueGainSetting,
                powerlineFrequencySetting
            };
        }

        protected override void LoadSettings()
        {
            // A camera seen for the first time gets a record whose default and last values are the
            // camera's own defaults.
            camSettings = settingsService.GetSettingOrDefault<CameraSettingsSet>(SerialNumber, null);
            // Null means nothing is stored yet under this serial number.
            if (camSettings == null)
            {
                camSettings = new CameraSettingsSet();
                // First throws if the camera reports no resolutions, so a new record needs at
                // least one.
                var firstResolution = AvailableResolutions.First();
                // Default and Last start out identical, so a Reset changes nothing until some
                // value has been changed.
                foreach (var settings in new[] { camSettings.Default, camSettings.Last })
                {
                    settings.Resolution = new Resolution(firstResolution.Width, firstResolution.Height);
                    // Pixel format is the one field taken neither from a camera control nor from
                    // the resolution list: it starts as Bgr24.
                    settings.PixelFormat = System.Windows.Media.PixelFormats.Bgr24;
                    settings.FlipHorizontal = XCAM1080Info.Properties.FlipHorizontal.DefaultValue;
                    settings.FlipVertical = XCAM1080Info.Properties.FlipVertical.DefaultValue;
                    settings.AutoExposure = XCAM1080Info.Properties.AutoExposure.DefaultValue;
                    // These DefaultValue reads rely on QuerySettings having built the settings,
                    // whose defaults come from the XCAM1080Info property infos.
                    settings.Exposure = exposureSetting.DefaultValue;
                    settings.Gain = gainSetting.DefaultValue;
                    settings.AutoExposureTarget = autoExposureTargetSetting.DefaultValue;
                    settings.Contrast = contrastSetting.DefaultValue;
                    settings.Saturation = saturationSetting.DefaultValue;
                    settings.Gamma = gammaSetting.DefaultValue;
                    settings.Sharpness = sharpnessSetting.DefaultValue;
                    settings.Denoise = denoiseSetting.DefaultValue;
                    settings.WhiteBalanceMode = XCAM1080Info.Properties.WhiteBalanceMode.DefaultValue;
                    settings.WhiteBalanceRedGain = whiteBalanceRedGainSetting.DefaultValue;
                    settings.WhiteBalanceBlueGain = whiteBalanceBlueGainSetting.DefaultValue;
                    settings.PowerlineFrequency = XCAM1080Info.Properties.PowerlineFrequency.DefaultValue;
                }

                // Saved at once, before the Changed handlers exist, so the next load finds this
                // record.
                settingsService.SaveSetting(SerialNumber, camSettings);
            }

            // Assigned to the field directly rather than through the pixel format setting, so
            // nothing is written to Last for it.
            pixelFormat = camSettings.Last.PixelFormat;
            var last = camSettings.Last;
            // Read into locals before the restore, because each Value assignment below also writes
            // into Last.
            var autoExposure = last.AutoExposure;
            var whiteBalanceMode = last.WhiteBalanceMode;
            // Each assignment runs the setting's setter, which writes the camera and writes the
            // same value back into Last; with no Changed handler attached yet, nothing is saved.
            resolutionSetting.Value = last.Resolution;
            flipHorizontalSetting.Value = last.FlipHorizontal;
            flipVerticalSetting.Value = last.FlipVertical;
            contrastSetting.Value = last.Contrast;
            saturationSetting.Value = last.Saturation;
            gammaSetting.Value = last.Gamma;
            sharpnessSetting.Value = last.Sharpness;
            denoiseSetting.Value = last.Denoise;
            powerlineFrequencySetting.Value = last.PowerlineFrequency;
            // The hand-set values are written only in the manual modes; in the auto modes the
            // camera sets them. Switching exposure to manual writes the saved exposure and gain.
            exposureSetting.Auto = autoExposure;
            if (autoExposure)
            {
                // The target is written only when auto exposure is on; in manual exposure the
                // stored target stays in the record alone.
                autoExposureTargetSetting.Value = last.AutoExposureTarget;
            }

            // The mode is set first so that, for Manual, manualWhiteBalanceSubject has enabled the
            // gains before they are written.
            whiteBalanceModeSetting.Value = whiteBalanceMode;
            if (whiteBalanceMode == WhiteBalanceModes.Manual)
            {
                whiteBalanceRedGainSetting.Value = last.WhiteBalanceRedGain;
                whiteBalanceBlueGainSetting.Value = last.WhiteBalanceBlueGain;
            }

            // Attached after the restore, so the restore itself saves nothing.
            camSettings.Default.Changed += (s, e) => settingsService.SaveSetting(SerialNumber, camSettings);
            // A Changed event from either half saves the whole record under the serial number.
            camSettings.Last.Changed += (s, e) => settingsService.SaveSetting(SerialNumber, camSettings);
        }

        /// <summary>
        /// The view model gets this device as its constructor argument, with its other parameters
        /// resolved by Catel. The dialog is awaited inside an async void method, so the caller
        /// returns before the dialog closes.
        /// </summary>
        public override async void ShowSettingsWindow(IntPtr parentWindowHandle)
        {
            var viewModel = TypeFactory.Default.CreateInstanceWithParametersAndAutoCompletion<SettingsWindowViewModel>(this);
            await ServiceLocator.Default.ResolveType<IUIVisualizerService>().ShowDialogAsync(viewModel);
        }

        /// <summary>
        /// Exposure goes to manual before its default is written and back to auto after, if the
        /// stored default asks for it; the same holds for white balance.
        /// </summary>
        public override void Reset()
        {
            // Each Reset writes its Default through the setting's setter, so the camera and Last
            // both end at the defaults.
            resolutionSetting.Reset();
            pixelFormatSetting.Reset();
            flipModeSetting.Reset();
            powerlineFrequencySetting.Reset();
            exposureSetting.Auto = false;
            exposureSetting.Reset();
            gainSetting.Reset();
            // If Default asks for manual, setting Auto to false runs the auto lambda again. That
            // rewrites Last's exposure and gain, which are now the defaults, to the camera; if
            // Default asks for auto, the camera takes over exposure.
            exposureSetting.Auto = camSettings.Default.AutoExposure;
            autoExposureTargetSetting.Reset();
            contrastSetting.Reset();
            saturationSetting.Reset();
            gammaSetting.Reset();
            sharpnessSetting.Reset();
            denoiseSetting.Reset();
            // Forcing Manual enables the red and blue gains through the subject before their
            // defaults are written; the mode's own reset then restores the default mode.
            whiteBalanceModeSetting.Value = WhiteBalanceModes.Manual;
            whiteBalanceRedGainSetting.Reset();
            whiteBalanceBlueGainSetting.Reset();
            whiteBalanceModeSetting.Reset();
        }

        /// <summary>
        /// Values that the auto modes set are taken from Last, which holds the last hand-set ones.
        /// </summary>
        public override void SetAsDefault()
        {
            // Every assignment here goes to Default, so each one can raise that record's Changed
            // event and save.
            var settings = camSettings.Default;
            settings.Resolution = camSettings.Last.Resolution;
            settings.PixelFormat = camSettings.Last.PixelFormat;
            // Values that settings always control are read back from the camera now. Exposure,
            // gain, target and the white balance gains come from Last instead, since an auto mode
            // may be driving them at this moment.
            settings.FlipHorizontal = flipHorizontalSetting.Value;
            settings.FlipVertical = flipVerticalSetting.Value;
            // Auto reads the camera's AutoExposure control through the exposure setting's auto
            // getter.
            settings.AutoExposure = exposureSetting.Auto;
            settings.Exposure = camSettings.Last.Exposure;
            settings.Gain = camSettings.Last.Gain;
            settings.AutoExposureTarget = camSettings.Last.AutoExposureTarget;
            settings.Contrast = contrastSetting.Value;
            settings.Saturation = saturationSetting.Value;
            settings.Gamma = gammaSetting.Value;
            settings.Sharpness = sharpnessSetting.Value;
            settings.Denoise = denoiseSetting.Value;
            // The enum settings' Value has to be cast back to the enum type.
            settings.WhiteBalanceMode = (WhiteBalanceModes)whiteBalanceModeSetting.Value;
            settings.WhiteBalanceRedGain = camSettings.Last.WhiteBalanceRedGain;
            settings.WhiteBalanceBlueGain = camSettings.Last.WhiteBalanceBlueGain;
            settings.PowerlineFrequency = (PowerlineFrequencies)powerlineFrequencySetting.Value;
        }
    }
}
