namespace ElveDex.Camera.ValneRa.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и прочего.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и перезапустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class SettingsWindow {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal SettingsWindow() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.Camera.ValneRa.Resources.SettingsWindow", typeof(SettingsWindow).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Перезаписывает свойство CurrentUICulture текущего потока для всех
        ///   обращений к ресурсу с помощью этого класса ресурса со строгой типизацией.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto exposure target:.
        /// </summary>
        internal static string AutoExposureTargetLabel {
            get {
                return ResourceManager.GetString("AutoExposureTargetLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Auto.
        /// </summary>
        internal static string AutoLabel {
            get {
                return ResourceManager.GetString("AutoLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Close.
        /// </summary>
        internal static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color adjustment.
        /// </summary>
        internal static string ColorAdjustmentGroupLabel {
            get {
                return ResourceManager.GetString("ColorAdjustmentGroupLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color mode:.
        /// </summary>
        internal static string ColorModeLabel {
            get {
                return ResourceManager.GetString("ColorModeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color.
        /// </summary>
        internal static string ColorModes_Color {
            get {
                return ResourceManager.GetString("ColorModes_Color", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Color (negative).
        /// </summary>
        internal static string ColorModes_ColorNegative {
            get {
                return ResourceManager.GetString("ColorModes_ColorNegative", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gray.
        /// </summary>
        internal static string ColorModes_Gray {
            get {
                return ResourceManager.GetString("ColorModes_Gray", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Contrast:.
        /// </summary>
        internal static string ContrastLabel {
            get {
                return ResourceManager.GetString("ContrastLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Denoise:.
        /// </summary>
        internal static string DenoiseLabel {
            get {
                return ResourceManager.GetString("DenoiseLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exposure.
        /// </summary>
        internal static string ExposureGroupLabel {
            get {
                return ResourceManager.GetString("ExposureGroupLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Exposure time:.
        /// </summary>
        internal static string ExposureTimeLabel {
            get {
                return ResourceManager.GetString("ExposureTimeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Flip mode:.
        /// </summary>
        internal static string FlipModeLabel {
            get {
                return ResourceManager.GetString("FlipModeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal.
        /// </summary>
        internal static string FlipModes_Horizontal {
            get {
                return ResourceManager.GetString("FlipModes_Horizontal", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to None.
        /// </summary>
        internal static string FlipModes_None {
            get {
                return ResourceManager.GetString("FlipModes_None", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Rotate 180°.
        /// </summary>
        internal static string FlipModes_Rotate180 {
            get {
                return ResourceManager.GetString("FlipModes_Rotate180", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Vertical.
        /// </summary>
        internal static string FlipModes_Vertical {
            get {
                return ResourceManager.GetString("FlipModes_Vertical", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gain:.
        /// </summary>
        internal static string GainLabel {
            get {
                return ResourceManager.GetString("GainLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gamma:.
        /// </summary>
        internal static string GammaLabel {
            get {
                return ResourceManager.GetString("GammaLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to millisecond.
        /// </summary>
        internal static string MillisecondLabel {
            get {
                return ResourceManager.GetString("MillisecondLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Miscellaneous.
        /// </summary>
        internal static string MiscellaneousGroupLabel {
            get {
                return ResourceManager.GetString("MiscellaneousGroupLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bgr24.
        /// </summary>
        internal static string PixelFormat_Bgr24 {
            get {
                return ResourceManager.GetString("PixelFormat_Bgr24", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Gray8.
        /// </summary>
        internal static string PixelFormat_Gray8 {
            get {
                return ResourceManager.GetString("PixelFormat_Gray8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Pixel format:.
        /// </summary>
        internal static string PixelFormatLabel {
            get {
                return ResourceManager.GetString("PixelFormatLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to DC.
        /// </summary>
        internal static string PowerlineFrequencies_DC {
            get {
                return ResourceManager.GetString("PowerlineFrequencies_DC", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 50 Hz.
        /// </summary>
        internal static string PowerlineFrequencies_Frequency50Hz {
            get {
                return ResourceManager.GetString("PowerlineFrequencies_Frequency50Hz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to 60 Hz.
        /// </summary>
        internal static string PowerlineFrequencies_Frequency60Hz {
            get {
                return ResourceManager.GetString("PowerlineFrequencies_Frequency60Hz", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Powerline frequency:.
        /// </summary>
        internal static string PowerlineFrequencyLabel {
            get {
                return ResourceManager.GetString("PowerlineFrequencyLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Resolution:.
        /// </summary>
        internal static string ResolutionLabel {
            get {
                return ResourceManager.GetString("ResolutionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Saturation:.
        /// </summary>
        internal static string SaturationLabel {
            get {
                return ResourceManager.GetString("SaturationLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set as default.
        /// </summary>
        internal static string SetAsDefault {
            get {
                return ResourceManager.GetString("SetAsDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Set default.
        /// </summary>
        internal static string SetDefault {
            get {
                return ResourceManager.GetString("SetDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Sharpness:.
        /// </summary>
        internal static string SharpnessLabel {
            get {
                return ResourceManager.GetString("SharpnessLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Camera.
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Blue gain:.
        /// </summary>
        internal static string WhiteBalanceBlueGainLabel {
            get {
                return ResourceManager.GetString("WhiteBalanceBlueGainLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to White balance.
        /// </summary>
        internal static string WhiteBalanceGroupLabel {
            get {
                return ResourceManager.GetString("WhiteBalanceGroupLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Red gain:.
        /// </summary>
        internal static string WhiteBalanceRedGainLabel {
            get {
                return ResourceManager.GetString("WhiteBalanceRedGainLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Temperature:.
        /// </summary>
        internal static string WhiteBalanceTemperatureLabel {
            get {
                return ResourceManager.GetString("WhiteBalanceTemperatureLabel", resourceCulture);
            }
        }
    }
}
