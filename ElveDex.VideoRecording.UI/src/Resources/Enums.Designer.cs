namespace ElveDex.VideoRecording.UI.Resources {
    using System;
    
    
    /// <summary>
    ///   מחלקה מוקלדת בקפידה, משמשת לחיפוש מחרוזות מקומיות וכו&amp;#39;.
    /// </summary>
    // ReSharper disable All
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
        ///   מחזיר את מופע ResourceManager במחלקה זו המשמש את המחלקה.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ElveDex.VideoRecording.UI.Resources.Enums", typeof(Enums).Assembly);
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
        ///   מחפש מחרוזת מתורגמת דמוית Byte.
        /// </summary>
        internal static string FileSizeUnitsByteDescription {
            get {
                return ResourceManager.GetString("FileSizeUnitsByteDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית ג&apos;יגה בייט.
        /// </summary>
        internal static string FileSizeUnitsGigabyteDescription {
            get {
                return ResourceManager.GetString("FileSizeUnitsGigabyteDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית קילו בייט.
        /// </summary>
        internal static string FileSizeUnitsKilobyteDescription {
            get {
                return ResourceManager.GetString("FileSizeUnitsKilobyteDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית מגה בייט.
        /// </summary>
        internal static string FileSizeUnitsMegabyteDescription {
            get {
                return ResourceManager.GetString("FileSizeUnitsMegabyteDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית FLV1.
        /// </summary>
        internal static string VideoCodecFlv1Description {
            get {
                return ResourceManager.GetString("VideoCodecFlv1Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית H.263P.
        /// </summary>
        internal static string VideoCodecH263PDescription {
            get {
                return ResourceManager.GetString("VideoCodecH263PDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Mpeg2.
        /// </summary>
        internal static string VideoCodecMpeg2Description {
            get {
                return ResourceManager.GetString("VideoCodecMpeg2Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Mpeg4.
        /// </summary>
        internal static string VideoCodecMpeg4Description {
            get {
                return ResourceManager.GetString("VideoCodecMpeg4Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Msmpeg4 V2.
        /// </summary>
        internal static string VideoCodecMsmpeg4V2Description {
            get {
                return ResourceManager.GetString("VideoCodecMsmpeg4V2Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית Msmpeg4 V3.
        /// </summary>
        internal static string VideoCodecMsmpeg4V3Description {
            get {
                return ResourceManager.GetString("VideoCodecMsmpeg4V3Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית RAW .
        /// </summary>
        internal static string VideoCodecRawDescription {
            get {
                return ResourceManager.GetString("VideoCodecRawDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית WMV1.
        /// </summary>
        internal static string VideoCodecWmv1Description {
            get {
                return ResourceManager.GetString("VideoCodecWmv1Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית WMV2.
        /// </summary>
        internal static string VideoCodecWmv2Description {
            get {
                return ResourceManager.GetString("VideoCodecWmv2Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית 3G2 ( 3rd Generation Partnership Project 2 ) 3G2 files are similar to the 3GP format, 
        ///but it has been designed to be used by the wider range of terminals - this includes 3G terminals 
        ///from vendors which may not the same as those found within European networks - such as those in the United States.
        /// </summary>
        internal static string VideoFileType_3G2Description {
            get {
                return ResourceManager.GetString("VideoFileType_3G2Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית 3GP ( 3rd Generation Partnership Project )  3GP is a multimedia container format defined by the Third Generation Partnership 
        ///Project (3GPP) for 3G UMTS multimedia services. It is used on 3G mobile phones and some 2G and 4G phones.
        /// </summary>
        internal static string VideoFileType_3GpDescription {
            get {
                return ResourceManager.GetString("VideoFileType_3GpDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית ASF (Windows Stream) ASF is the native format for the Windows WMA and WMV content.
        /// </summary>
        internal static string VideoFileTypeAsfDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeAsfDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית AVI (Audio Video Interleaved) It is similar to MPEG video, but better 
        ///in that it supports multiple audio or video streams.
        /// </summary>
        internal static string VideoFileTypeAviDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeAviDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית DAT (Video CD) A mpeg file from a Video CD.
        /// </summary>
        internal static string VideoFileTypeDatDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeDatDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית DIVX (DIVX video format) DIVX is a popular MPEG4 codec.
        /// </summary>
        internal static string VideoFileTypeDivxDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeDivxDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית FLV (Adobe Flash) Popular on-line video format.
        /// </summary>
        internal static string VideoFileTypeFlvDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeFlvDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית M1V (MPEG-1 video) M1V files contain only video content.
        /// </summary>
        internal static string VideoFileTypeM1VDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeM1VDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית M2T (MPEG-2 Video) m2t is an AVCHD capture format (like .m2ts).
        /// </summary>
        internal static string VideoFileTypeM2TDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeM2TDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית M2TS .
        /// </summary>
        internal static string VideoFileTypeM2TsDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeM2TsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית M4V (MPEG-4 Movie) M4V files are simple MPEG-4 movies.
        /// </summary>
        internal static string VideoFileTypeM4VDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeM4VDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית MKV (Matroska) A multimedia container format capable of holding an unlimited 
        ///number of video, audio, picture, or subtitle tracks in one file format.
        /// </summary>
        internal static string VideoFileTypeMkvDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeMkvDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית MOD (MODcam video) Video files recorded by a JVC or Panasonic digital film cameras.
        /// </summary>
        internal static string VideoFileTypeModDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeModDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית MOV (Apple QuickTime Movie) Able to hold a multitude of encoded media types.
        /// </summary>
        internal static string VideoFileTypeMovDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeMovDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית MP4 (MPEG-4) MP4 is typically used to store audio/video streams encoded with a standard 
        ///MPEG-4 codec, such as H264.
        /// </summary>
        internal static string VideoFileTypeMp4Description {
            get {
                return ResourceManager.GetString("VideoFileTypeMp4Description", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית MPE (MPEG video format) MPE is a video format file that contains MPEG-1 or MPEG-2 video.
        /// </summary>
        internal static string VideoFileTypeMpeDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeMpeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית MPEG Video Format The abbreviation for the Moving Pictures Experts Group of the ISO, the producer 
        ///of compression methods and algorithms for audiovisual information such as Movie, video, music.
        /// </summary>
        internal static string VideoFileTypeMpegDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeMpegDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית MPG (MPEG video format) MPEG video format that can be played by most media players. It is generally capable
        ///to compress video without any quality loss because of the species of the hide algorithm.
        /// </summary>
        internal static string VideoFileTypeMpgDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeMpgDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית MTS (High Definition Video File) MTS are HD videos recorded on the memory cards of digital cameras.
        /// </summary>
        internal static string VideoFileTypeMtsDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeMtsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית MXF (Material Exchange Format) MXF (Material Exchange Format) is a video container format defined 
        ///by SMPTE, often used by Quicktime.
        /// </summary>
        internal static string VideoFileTypeMxfDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeMxfDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית OGV .
        /// </summary>
        internal static string VideoFileTypeOgvDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeOgvDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית QT (Apple QuickTime Movie) Mac OS native video format.
        /// </summary>
        internal static string VideoFileTypeQtDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeQtDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית RM (RealMedia format) RealPlayer's native streaming video and audio format.
        /// </summary>
        internal static string VideoFileTypeRmDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeRmDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית RMVB (Variable Bitrate RealMedia) RealMedia with content encoded at a variable bitrate (VBR) instead 
        ///of a constant bitrate (CBR) which helps overall perceived video quality.
        /// </summary>
        internal static string VideoFileTypeRmvbDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeRmvbDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית SWF (Adobe Flash Movie Format) Adobe Flash movie file format.
        /// </summary>
        internal static string VideoFileTypeSwfDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeSwfDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית TOD (Twix Camcorder Video) TOD files are video files recorded on the hard drive of a Twix camcorder. .
        /// </summary>
        internal static string VideoFileTypeTodDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeTodDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית TS (MPEG Stream) MPEG file format used to store audio and videosstreams.
        /// </summary>
        internal static string VideoFileTypeTsDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeTsDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית VOB (DVD Movie) The video format used for DVDs.
        /// </summary>
        internal static string VideoFileTypeVobDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeVobDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית VRO (DVD Video Recording Movie) A mpeg video file from a recordable DVD.
        /// </summary>
        internal static string VideoFileTypeVroDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeVroDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית WEBM .
        /// </summary>
        internal static string VideoFileTypeWebmDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeWebmDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית WMV (Windows Media Video) Windows Media Video movie files.
        /// </summary>
        internal static string VideoFileTypeWmvDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeWmvDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   מחפש מחרוזת מתורגמת דמוית WTV .
        /// </summary>
        internal static string VideoFileTypeWtvDescription {
            get {
                return ResourceManager.GetString("VideoFileTypeWtvDescription", resourceCulture);
            }
        }
    }
}
