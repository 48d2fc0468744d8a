namespace ElveDex.Imaging.Resources {
    /// <summary>
    ///   Класс ресурса со строгой типизацией для поиска локализованных строк и т.п.
    /// </summary>
    // Этот класс был автоматически создан средством StronglyTypedResourceBuilder
    // класса с помощью такого средства, как ResGen или Visual Studio.
    // Чтобы добавить или удалить член, измените файл .ResX и снова запустите ResGen
    // с параметром /str или перестройте свой проект VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class ScaleBarTab {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ScaleBarTab() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.Imaging.Resources.ScaleBarTab", typeof(ScaleBarTab).Assembly);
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
        ///   Ищет локализованную строку, похожую на Фон.
        /// </summary>
        internal static string Background {
            get {
                return ResourceManager.GetString("Background", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Фоновый цвет линейки масштаба.
        /// </summary>
        internal static string BackgroundToolTip {
            get {
                return ResourceManager.GetString("BackgroundToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Размер шрифта.
        /// </summary>
        internal static string FontSize {
            get {
                return ResourceManager.GetString("FontSize", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Размер шрифта.
        /// </summary>
        internal static string FontSizeToolTip {
            get {
                return ResourceManager.GetString("FontSizeToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Вес шрифта.
        /// </summary>
        internal static string FontWeight {
            get {
                return ResourceManager.GetString("FontWeight", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Толщина шрифта.
        /// </summary>
        internal static string FontWeightToolTip {
            get {
                return ResourceManager.GetString("FontWeightToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Цвет.
        /// </summary>
        internal static string Foreground {
            get {
                return ResourceManager.GetString("Foreground", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Цвет линейки масштаба.
        /// </summary>
        internal static string ForegroundToolTip {
            get {
                return ResourceManager.GetString("ForegroundToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Цвет текста.
        /// </summary>
        internal static string LabelColor {
            get {
                return ResourceManager.GetString("LabelColor", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Цвет текста линейки масштаба.
        /// </summary>
        internal static string LabelColorToolTip {
            get {
                return ResourceManager.GetString("LabelColorToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина.
        /// </summary>
        internal static string LengthRestriction {
            get {
                return ResourceManager.GetString("LengthRestriction", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Длина линейки масштаба в микрометрах.
        /// </summary>
        internal static string LengthRestrictionToolTip {
            get {
                return ResourceManager.GetString("LengthRestrictionToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип.
        /// </summary>
        internal static string LengthRestrictionType {
            get {
                return ResourceManager.GetString("LengthRestrictionType", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Тип длины линейки масштаба.
        /// </summary>
        internal static string LengthRestrictionTypeToolTip {
            get {
                return ResourceManager.GetString("LengthRestrictionTypeToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Внешний вид.
        /// </summary>
        internal static string RibbonGroupScaleBarAppearance {
            get {
                return ResourceManager.GetString("RibbonGroupScaleBarAppearance", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Размер.
        /// </summary>
        internal static string RibbonGroupScaleBarMeasurements {
            get {
                return ResourceManager.GetString("RibbonGroupScaleBarMeasurements", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Линейка масштаба.
        /// </summary>
        internal static string RibbonTabTitleScaleBar {
            get {
                return ResourceManager.GetString("RibbonTabTitleScaleBar", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Толщина окантовки.
        /// </summary>
        internal static string TickBorderWidth {
            get {
                return ResourceManager.GetString("TickBorderWidth", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Толщина окантовки линейки масштаба в пикселах.
        /// </summary>
        internal static string TickBorderWidthToolTip {
            get {
                return ResourceManager.GetString("TickBorderWidthToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота.
        /// </summary>
        internal static string TickHeight {
            get {
                return ResourceManager.GetString("TickHeight", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота линейки масштаба в пикселах.
        /// </summary>
        internal static string TickHeightToolTip {
            get {
                return ResourceManager.GetString("TickHeightToolTip", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина.
        /// </summary>
        internal static string TickWidth {
            get {
                return ResourceManager.GetString("TickWidth", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина линейки масштаба в пикселах.
        /// </summary>
        internal static string TickWidthToolTip {
            get {
                return ResourceManager.GetString("TickWidthToolTip", resourceCulture);
            }
        }
    }
}
