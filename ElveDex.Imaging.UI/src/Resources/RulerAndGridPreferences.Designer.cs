namespace ElveDex.Imaging.UI.Resources {
    /// <summary>
    ///   Uma classe de recurso fortemente tipado para pesquisar cadeias de caracteres localizadas etc.
    /// </summary>
    // Essa classe foi gerada automaticamente pela classe StronglyTypedResourceBuilder
    // por meio de uma ferramenta como ResXFileCodeGenerator.
    // Para adicionar ou remover um associado, edite o arquivo .ResX e execute ResGen
    // novamente com a opção /str, ou recrie o projeto do VS.
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    internal class RulerAndGridPreferences {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RulerAndGridPreferences() {
        }
        
        /// <summary>
        ///   Retorna a instância de ResourceManager armazenada em cache usada por essa classe.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.Imaging.UI.Resources.RulerAndGridPreferences", typeof(RulerAndGridPreferences).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Substitui a propriedade CurrentUICulture do thread atual para todas as
        ///   pesquisas de recursos que usam essa classe de recurso fortemente tipado.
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
        
        internal static string And {
            get {
                return ResourceManager.GetString("And", resourceCulture);
            }
        }
        
        internal static string btnCancel {
            get {
                return ResourceManager.GetString("btnCancel", resourceCulture);
            }
        }
        
        internal static string btnOk {
            get {
                return ResourceManager.GetString("btnOk", resourceCulture);
            }
        }
        
        internal static string GridLineEvery {
            get {
                return ResourceManager.GetString("GridLineEvery", resourceCulture);
            }
        }
        
        internal static string lblColor {
            get {
                return ResourceManager.GetString("lblColor", resourceCulture);
            }
        }
        
        internal static string lblGrid {
            get {
                return ResourceManager.GetString("lblGrid", resourceCulture);
            }
        }
        
        internal static string lblHorizontal {
            get {
                return ResourceManager.GetString("lblHorizontal", resourceCulture);
            }
        }
        
        internal static string lblStyle {
            get {
                return ResourceManager.GetString("lblStyle", resourceCulture);
            }
        }
        
        internal static string lblVertical {
            get {
                return ResourceManager.GetString("lblVertical", resourceCulture);
            }
        }
        
        internal static string Rulers {
            get {
                return ResourceManager.GetString("Rulers", resourceCulture);
            }
        }
        
        internal static string RulerZero {
            get {
                return ResourceManager.GetString("RulerZero", resourceCulture);
            }
        }
        
        internal static string Subdivisions {
            get {
                return ResourceManager.GetString("Subdivisions", resourceCulture);
            }
        }
        
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
        
        internal static string ValueBetween {
            get {
                return ResourceManager.GetString("ValueBetween", resourceCulture);
            }
        }
        
        internal static string ValueGrid {
            get {
                return ResourceManager.GetString("ValueGrid", resourceCulture);
            }
        }
        
        internal static string ValueHorizontalRuler {
            get {
                return ResourceManager.GetString("ValueHorizontalRuler", resourceCulture);
            }
        }
        
        internal static string ValueVerticalRuler {
            get {
                return ResourceManager.GetString("ValueVerticalRuler", resourceCulture);
            }
        }
    }
}
