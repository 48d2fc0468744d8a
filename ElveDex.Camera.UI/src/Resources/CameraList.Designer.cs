namespace ElveDex.Camera.UI.Resources {
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class CameraList {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal CameraList() {
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.Camera.UI.Resources.CameraList", typeof(CameraList).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        internal static string NoDevicesDetected {
            get {
                return ResourceManager.GetString("NoDevicesDetected", resourceCulture);
            }
        }
        internal static string RefreshMenuItemTitle {
            get {
                return ResourceManager.GetString("RefreshMenuItemTitle", resourceCulture);
            }
        }
        internal static string RenameMenuItemTitle {
            get {
                return ResourceManager.GetString("RenameMenuItemTitle", resourceCulture);
            }
        }
        internal static string SettingsMenuItemTitle {
            get {
                return ResourceManager.GetString("SettingsMenuItemTitle", resourceCulture);
            }
        }
        internal static string StartStreamingMenuItemTitle {
            get {
                return ResourceManager.GetString("StartStreamingMenuItemTitle", resourceCulture);
            }
        }
        internal static string StopStreamingMenuItemTitle {
            get {
                return ResourceManager.GetString("StopStreamingMenuItemTitle", resourceCulture);
            }
        }
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
