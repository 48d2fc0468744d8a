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
    internal class ImageEditorContextMenu {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal ImageEditorContextMenu() {
        }
        
        /// <summary>
        ///   Возвращает кэшированный экземпляр ResourceManager, использованный этим классом.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.Imaging.Resources.ImageEditorContextMenu", typeof(ImageEditorContextMenu).Assembly);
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
        ///   Ищет локализованную строку, похожую на Закрыть.
        /// </summary>
        internal static string CloseMenuItemTitle {
            get {
                return ResourceManager.GetString("CloseMenuItemTitle", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Копировать.
        /// </summary>
        internal static string CopyMenuItemTitle {
            get {
                return ResourceManager.GetString("CopyMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вырезать.
        /// </summary>
        internal static string CutMenuItemTitle {
            get {
                return ResourceManager.GetString("CutMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Уменьшить.
        /// </summary>
        internal static string DecreaseZoomMenuItemTitle {
            get {
                return ResourceManager.GetString("DecreaseZoomMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Удалить.
        /// </summary>
        internal static string DeleteMenuItemTitle {
            get {
                return ResourceManager.GetString("DeleteMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Редактировать аннотации.
        /// </summary>
        internal static string EditAnnotationsMenuItemTitle {
            get {
                return ResourceManager.GetString("EditAnnotationsMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Оптимально.
        /// </summary>
        internal static string FitToViewMenuItemTitle {
            get {
                return ResourceManager.GetString("FitToViewMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на На весь экран.
        /// </summary>
        internal static string FullScreenMenuItemTitle {
            get {
                return ResourceManager.GetString("FullScreenMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сетка.
        /// </summary>
        internal static string GridMenuItemTitle {
            get {
                return ResourceManager.GetString("GridMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Скрыть измерения.
        /// </summary>
        internal static string HideMeasurementsMenuItemTitle {
            get {
                return ResourceManager.GetString("HideMeasurementsMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Увеличить.
        /// </summary>
        internal static string IncreaseZoomMenuItemTitle {
            get {
                return ResourceManager.GetString("IncreaseZoomMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Угол.
        /// </summary>
        internal static string InfoItemType_Angle {
            get {
                return ResourceManager.GetString("InfoItemType_Angle", resourceCulture);
            }
        }
                
        /// <summary>
        ///   Ищет локализованную строку, похожую на Площадь.
        /// </summary>
        internal static string InfoItemType_Area {
            get {
                return ResourceManager.GetString("InfoItemType_Area", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Расстояние.
        /// </summary>
        internal static string InfoItemType_Distance {
            get {
                return ResourceManager.GetString("InfoItemType_Distance", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Высота.
        /// </summary>
        internal static string InfoItemType_Height {
            get {
                return ResourceManager.GetString("InfoItemType_Height", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Длинна.
        /// </summary>
        internal static string InfoItemType_Length {
            get {
                return ResourceManager.GetString("InfoItemType_Length", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Имя.
        /// </summary>
        internal static string InfoItemType_Name {
            get {
                return ResourceManager.GetString("InfoItemType_Name", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Периметр.
        /// </summary>
        internal static string InfoItemType_Perimeter {
            get {
                return ResourceManager.GetString("InfoItemType_Perimeter", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Радиус.
        /// </summary>
        internal static string InfoItemType_Radius {
            get {
                return ResourceManager.GetString("InfoItemType_Radius", resourceCulture);
            }
        }

        /// <summary>
        ///   Ищет локализованную строку, похожую на Ширина.
        /// </summary>
        internal static string InfoItemType_Width {
            get {
                return ResourceManager.GetString("InfoItemType_Width", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Обычный.
        /// </summary>
        internal static string NormalViewMenuItemTitle {
            get {
                return ResourceManager.GetString("NormalViewMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Вставить.
        /// </summary>
        internal static string PasteMenuItemTitle {
            get {
                return ResourceManager.GetString("PasteMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Линейка.
        /// </summary>
        internal static string RulerMenuItemTitle {
            get {
                return ResourceManager.GetString("RulerMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить как....
        /// </summary>
        internal static string SaveAsMenuItemTitle {
            get {
                return ResourceManager.GetString("SaveAsMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Сохранить.
        /// </summary>
        internal static string SaveMenuItemTitle {
            get {
                return ResourceManager.GetString("SaveMenuItemTitle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Ищет локализованную строку, похожую на Масштаб.
        /// </summary>
        internal static string ScaleBarMenuItemTitle {
            get {
                return ResourceManager.GetString("ScaleBarMenuItemTitle", resourceCulture);
            }
        }
    }
}
