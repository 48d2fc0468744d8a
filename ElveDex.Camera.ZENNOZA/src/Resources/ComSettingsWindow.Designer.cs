namespace ElveDex.Camera.ZENNOZA.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.д.
    /// </summary>
    // Этот класс создан автоматически классом StronglyTypedResourceBuilder
    // с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ComSettingsWindow {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ComSettingsWindow() {
        }
        
        /// <summary>
        ///   Возврат кэшированного экземпляра ResourceManager, использованного этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.Camera.ZENNOZA.Resources.ComSettingsWindow", typeof(ComSettingsWindow).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Переопределяет свойство CurrentUICulture текущего потока для всех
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
        ///   Ищет локализованную строку, похожую на Auto Exposure.
        /// </summary>
        internal static string AutoExposureLabel {
            get {
                return ResourceManager.GetString("AutoExposureLabel", resourceCulture);
            }
        }        
        /// <summary>
        ///   Ищет локализованную строку, похожую на на.
        /// </summary>
        internal static string AutoLabel {
            get {
                return ResourceManager.GetString("AutoLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Auto White Balance.
        /// </summary>
        internal static string AutoWhiteBalanceLabel {
            get {
                return ResourceManager.GetString("AutoWhiteBalanceLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на &amp;Закрыть.
        /// </summary>
        internal static string Close {
            get {
                return ResourceManager.GetString("Close", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Color Adjustment.
        /// </summary>
        internal static string ColorAdjustmentGroupLabel {
            get {
                return ResourceManager.GetString("ColorAdjustmentGroupLabel", resourceCulture);
            }
        }        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Color Mode.
        /// </summary>
        internal static string ColorModeLabel {
            get {
                return ResourceManager.GetString("ColorModeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Contrast.
        /// </summary>
        internal static string ContrastLabel {
            get {
                return ResourceManager.GetString("ContrastLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Exposure.
        /// </summary>
        internal static string ExposureGroupLabel {
            get {
                return ResourceManager.GetString("ExposureGroupLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Exposure.
        /// </summary>
        internal static string ExposureLabel {
            get {
                return ResourceManager.GetString("ExposureLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на FLIP_LEFTRIGHT.
        /// </summary>
        internal static string FLIP_MODE_FLIP_LEFTRIGHT {
            get {
                return ResourceManager.GetString("FLIP_MODE_FLIP_LEFTRIGHT", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на FLIP_NATURAL.
        /// </summary>
        internal static string FLIP_MODE_FLIP_NATURAL {
            get {
                return ResourceManager.GetString("FLIP_MODE_FLIP_NATURAL", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на FLIP_ROTATE180.
        /// </summary>
        internal static string FLIP_MODE_FLIP_ROTATE180 {
            get {
                return ResourceManager.GetString("FLIP_MODE_FLIP_ROTATE180", resourceCulture);
            }
        }
        
        internal static string FLIP_MODE_FLIP_ROTATE270 {
            get {
                return ResourceManager.GetString("FLIP_MODE_FLIP_ROTATE270", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на FLIP_ROTATE270ANDFLIPV.
        /// </summary>
        internal static string FLIP_MODE_FLIP_ROTATE270ANDFLIPV {
            get {
                return ResourceManager.GetString("FLIP_MODE_FLIP_ROTATE270ANDFLIPV", resourceCulture);
            }
        }
        
        internal static string FLIP_MODE_FLIP_ROTATE90 {
            get {
                return ResourceManager.GetString("FLIP_MODE_FLIP_ROTATE90", resourceCulture);
            }
        }
        
        internal static string FLIP_MODE_FLIP_ROTATE90ANDFLIPV {
            get {
                return ResourceManager.GetString("FLIP_MODE_FLIP_ROTATE90ANDFLIPV", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на FLIP_UPDOWN.
        /// </summary>
        internal static string FLIP_MODE_FLIP_UPDOWN {
            get {
                return ResourceManager.GetString("FLIP_MODE_FLIP_UPDOWN", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Flip Mode.
        /// </summary>
        internal static string FlipModeLabel {
            get {
                return ResourceManager.GetString("FlipModeLabel", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Gain B.
        /// </summary>
        internal static string GainBLabel {
            get {
                return ResourceManager.GetString("GainBLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Gain G.
        /// </summary>
        internal static string GainGLabel {
            get {
                return ResourceManager.GetString("GainGLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Gain.
        /// </summary>
        internal static string GainLabel {
            get {
                return ResourceManager.GetString("GainLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Gain R.
        /// </summary>
        internal static string GainRLabel {
            get {
                return ResourceManager.GetString("GainRLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на BGR (24 bpp).
        /// </summary>
        internal static string PixelFormat_Bgr24 {
            get {
                return ResourceManager.GetString("PixelFormat_Bgr24", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Gray (16 bpp).
        /// </summary>
        internal static string PixelFormat_Gray16 {
            get {
                return ResourceManager.GetString("PixelFormat_Gray16", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Gray (8 bpp).
        /// </summary>
        internal static string PixelFormat_Gray8 {
            get {
                return ResourceManager.GetString("PixelFormat_Gray8", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на RGB (24 bpp).
        /// </summary>
        internal static string PixelFormat_Rgb24 {
            get {
                return ResourceManager.GetString("PixelFormat_Rgb24", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Pixel Format.
        /// </summary>
        internal static string PixelFormatLabel {
            get {
                return ResourceManager.GetString("PixelFormatLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Resolution.
        /// </summary>
        internal static string ResolutionLabel {
            get {
                return ResourceManager.GetString("ResolutionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Use as default.
        /// </summary>
        internal static string SetAsDefault {
            get {
                return ResourceManager.GetString("SetAsDefault", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Default.
        /// </summary>
        internal static string SetDefault {
            get {
                return ResourceManager.GetString("SetDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Size.
        /// </summary>
        internal static string SizeLabel {
            get {
                return ResourceManager.GetString("SizeLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Camera.
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на White Balance.
        /// </summary>
        internal static string WhiteBalanceGroupLabel {
            get {
                return ResourceManager.GetString("WhiteBalanceGroupLabel", resourceCulture);
            }
        }

    }
}
