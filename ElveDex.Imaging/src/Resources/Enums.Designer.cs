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
    internal class Enums {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Enums() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.Imaging.Resources.Enums", typeof(Enums).Assembly);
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
        ///   Ищет локализованную строку, похожую на Максимум.
        /// </summary>
        internal static string LengthRestrictionTypeMaximumDescription {
            get {
                return ResourceManager.GetString("LengthRestrictionTypeMaximumDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Минимум.
        /// </summary>
        internal static string LengthRestrictionTypeMinimumDescription {
            get {
                return ResourceManager.GetString("LengthRestrictionTypeMinimumDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на см.
        /// </summary>
        internal static string LengthUnitCentimeterDescription {
            get {
                return ResourceManager.GetString("LengthUnitCentimeterDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на см.
        /// </summary>
        internal static string LengthUnitCentimeterShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitCentimeterShortDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на in.
        /// </summary>
        internal static string LengthUnitInchDescription {
            get {
                return ResourceManager.GetString("LengthUnitInchDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на in.
        /// </summary>
        internal static string LengthUnitInchShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitInchShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на μm.
        /// </summary>
        internal static string LengthUnitMicrometerDescription {
            get {
                return ResourceManager.GetString("LengthUnitMicrometerDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на μm.
        /// </summary>
        internal static string LengthUnitMicrometerShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitMicrometerShortDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на mil.
        /// </summary>
        internal static string LengthUnitMilDescription {
            get {
                return ResourceManager.GetString("LengthUnitMilDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на мм.
        /// </summary>
        internal static string LengthUnitMillimeterDescription {
            get {
                return ResourceManager.GetString("LengthUnitMillimeterDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на мм.
        /// </summary>
        internal static string LengthUnitMillimeterShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitMillimeterShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на mil.
        /// </summary>
        internal static string LengthUnitMilShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitMilShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на px.
        /// </summary>
        internal static string LengthUnitPixelDescription {
            get {
                return ResourceManager.GetString("LengthUnitPixelDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на px.
        /// </summary>
        internal static string LengthUnitPixelShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitPixelShortDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на нм.
        /// </summary>
        internal static string LengthUnitUincDescription {
            get {
                return ResourceManager.GetString("LengthUnitUincDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на нм.
        /// </summary>
        internal static string LengthUnitUincShortDescription {
            get {
                return ResourceManager.GetString("LengthUnitUincShortDescription", resourceCulture);
            }
        }
    }
}
