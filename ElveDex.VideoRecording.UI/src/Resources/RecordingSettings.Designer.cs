namespace ElveDex.VideoRecording.UI.Resources {
    /// <summary>
    ///   מחלקה מוקלדת בקפידה, משמשת לחיפוש מחרוזות מקומיות וכו&amp;#39;.
    /// </summary>
    // ReSharper disable All
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class RecordingSettings {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal RecordingSettings() {
        }
        
        /// <summary>
        ///   מחזיר את מופע ResourceManager במחלקה זו המשמש את המחלקה.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.VideoRecording.UI.Resources.RecordingSettings", typeof(RecordingSettings).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   מבטל את מאפיין ה-CurrentUICulture של שרשור ניהול המשאבים הנוכחי לכל
        ///   חיפושי משאבים באמצעות מחלקה מוקלדת בקפידה זו.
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
        ///   מחפש מחרוזת מתורגמת דמוית Folder does not exist or doesn&apos;t have rights to read.
        /// </summary>
        internal static string BadFolderPathErrorMessage {
            get {
                return ResourceManager.GetString("BadFolderPathErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית ...	.
        /// </summary>
        internal static string btnBrowse {
            get {
                return ResourceManager.GetString("btnBrowse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Cancel.
        /// </summary>
        internal static string btnCancel {
            get {
                return ResourceManager.GetString("btnCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית OK.
        /// </summary>
        internal static string btnOk {
            get {
                return ResourceManager.GetString("btnOk", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Set as default.
        /// </summary>
        internal static string btnSetAsDefault {
            get {
                return ResourceManager.GetString("btnSetAsDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Set to default.
        /// </summary>
        internal static string btnSetToDefault {
            get {
                return ResourceManager.GetString("btnSetToDefault", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית File Naming.
        /// </summary>
        internal static string hdrRecordingNaming {
            get {
                return ResourceManager.GetString("hdrRecordingNaming", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Bitrate:.
        /// </summary>
        internal static string lblBitrate {
            get {
                return ResourceManager.GetString("lblBitrate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית File path:.
        /// </summary>
        internal static string lblFilePath {
            get {
                return ResourceManager.GetString("lblFilePath", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית File type:.
        /// </summary>
        internal static string lblFileType {
            get {
                return ResourceManager.GetString("lblFileType", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Format:.
        /// </summary>
        internal static string lblFormat {
            get {
                return ResourceManager.GetString("lblFormat", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Frame rate:.
        /// </summary>
        internal static string lblFrameRate {
            get {
                return ResourceManager.GetString("lblFrameRate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Freeze preview during recording.
        /// </summary>
        internal static string lblFreezePreviewWhileRecording {
            get {
                return ResourceManager.GetString("lblFreezePreviewWhileRecording", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית h.
        /// </summary>
        internal static string lblH {
            get {
                return ResourceManager.GetString("lblH", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Initial counter value:.
        /// </summary>
        internal static string lblInitialCounterValue {
            get {
                return ResourceManager.GetString("lblInitialCounterValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Kbit/s.
        /// </summary>
        internal static string lblKBitPerSec {
            get {
                return ResourceManager.GetString("lblKBitPerSec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Limit recording time to:.
        /// </summary>
        internal static string lblLimitRecordingTime {
            get {
                return ResourceManager.GetString("lblLimitRecordingTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית m.
        /// </summary>
        internal static string lblM {
            get {
                return ResourceManager.GetString("lblM", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית ms.
        /// </summary>
        internal static string lblMs {
            get {
                return ResourceManager.GetString("lblMs", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית File name prefix (suffix consists of date and counter):.
        /// </summary>
        internal static string lblPrefix {
            get {
                return ResourceManager.GetString("lblPrefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Recording time:.
        /// </summary>
        internal static string lblRecordingTime {
            get {
                return ResourceManager.GetString("lblRecordingTime", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית s.
        /// </summary>
        internal static string lblS {
            get {
                return ResourceManager.GetString("lblS", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Sample:.
        /// </summary>
        internal static string lblSample {
            get {
                return ResourceManager.GetString("lblSample", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Split big file to:.
        /// </summary>
        internal static string lblSplitFile {
            get {
                return ResourceManager.GetString("lblSplitFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Stop recording if free space under:.
        /// </summary>
        internal static string lblStopRecordFreeSpace {
            get {
                return ResourceManager.GetString("lblStopRecordFreeSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Video codec:.
        /// </summary>
        internal static string lblVideoCodec {
            get {
                return ResourceManager.GetString("lblVideoCodec", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Stop and warn if free space under:.
        /// </summary>
        internal static string lblWarnFreeSpace {
            get {
                return ResourceManager.GetString("lblWarnFreeSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Recording Settings.
        /// </summary>
        internal static string Title {
            get {
                return ResourceManager.GetString("Title", resourceCulture);
            }
        }
    }
}
