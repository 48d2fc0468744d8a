/*
 * Answers which codecs and file extensions go together, partly from fixed tables and partly by
 * trial. ValidateCombination tests one pair by writing a single blank 640×480 frame at 30 fps and
 * 1,000,000 bit/s to a temporary file through FFmpeg, and reports whether that worked.
 * GetAvailableFormats(codec) and GetFormatCodecs run that test over every extension or every
 * codec. The fileTypeToCodec table, by contrast, is a static list that no test checks.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using AForge.Video.FFMPEG;

namespace ElveDex.VideoRecording
{
    public class VideoContainerInfoProvider
    {
        /// <summary>
        /// Every VideoFileType member has an entry, so a lookup by any defined value succeeds.
        /// </summary>
        private static readonly Dictionary<VideoFileType, VideoCodec[]> fileTypeToCodec =
            new Dictionary<VideoFileType, VideoCodec[]>
            {
                { VideoFileType.Avi, new[] { VideoCodec.Mpeg4, VideoCodec.Wmv1, VideoCodec.Wmv2, VideoCodec.Msmpeg4V2, VideoCodec.Msmpeg4V3, VideoCodec.Raw } },
                { VideoFileType.Mov, new[] { VideoCodec.Mpeg4 } },
                { VideoFileType.Mp4, new[] { VideoCodec.Mpeg4 } },
                { VideoFileType.Mpg, new[] { VideoCodec.Mpeg2 } },
                { VideoFileType.Wmv, new[] { VideoCodec.Mpeg4, VideoCodec.Wmv1, VideoCodec.Wmv2, VideoCodec.Msmpeg4V2, VideoCodec.Msmpeg4V3 } },
                { VideoFileType.M4V, new[] { VideoCodec.Mpeg4 } },
                { VideoFileType.Mpeg, new[] { VideoCodec.Mpeg2 } }
            };

        /// <summary>
        /// One extension can sit under several names, for example mp4 under both HD Video and
        /// MPEG-4, so GetAvailableFormats removes repeats and GetFormatName returns only one of the
        /// matching names.
        /// </summary>
        private static readonly Dictionary<string, string[]> ExtensionNames = new Dictionary<string, string[]>
        {
            { "3GPP2", new[] { "3g2" } },
            { "3GPP", new[] { "3gp" } },
            { "Advanced Streaming Format", new[] { "asf" } },
            { "Audio Video Interleave", new[] { "avi" } },
            { "DivX Video", new[] { "divx" } },
            { "Flash", new[] { "flv", "swf" } },
            { "HD Video", new[] { "m2ts", "mkv", "mov", "mp4", "mpg", "wmv", "m2t", "mts", "ts", "wmv" } },
            { "MPEG Transport Stream", new[] { "m2ts", "ts", "mts", "m2t" } },
            { "Matroska", new[] { "mkv" } },
            { "QuickTime", new[] { "mov", "qt" } },
            { "MPEG-4", new[] { "mp4", "m4v" } },
            { "MPEG", new[] { "mpg", "vob", "mpeg", "mpe", "m1v", "dat", "mod", "tod", "vro" } },
            { "MXF – Material eXchange Format", new[] { "mxf" } },
            { "OGV – Ogg Video", new[] { "ogv" } },
            { "RM – RealMedia", new[] { "rm", "rmvb" } },
            { "WebM", new[] { "webm" } },
            { "WMV – Windows Media Video", new[] { "wmv" } },
            { "WTV – Windows Recorded TV Show", new[] { "wtv" } }
        };

        /// <summary>
        /// Fixed settings for every test write; CreateTestFrame builds its bitmap at this same
        /// size.
        /// </summary>
        private const int Width      = 640;
        private const int Height     = 480;
        private const int FrameRate  = 30;
        private const int BitRate    = 1000000;

        public VideoFileType[] GetAvailableFileTypes() {
            return Enum.GetValues( typeof ( VideoFileType ) ).OfType<VideoFileType>().ToArray();
        }

        public VideoCodec[] GetAvailableCodecs() {
            return Enum.GetValues( typeof ( VideoCodec ) ).OfType<VideoCodec>().ToArray();
        }

        /// <summary>
        /// An undefined enum value throws KeyNotFoundException. The shared static array itself is
        /// returned, so a caller that changes its elements changes later results.
        /// </summary>
        public VideoCodec[] GetAvailableCodecs( VideoFileType fileType ) {
            return fileTypeToCodec [ fileType ];
        }

        public string[] GetAvailableFormats() {
            // Flattens all the lists and drops repeats, which leaves 32 distinct extensions.
            return ExtensionNames.SelectMany( x => x.Value ).Distinct().ToArray();
        }

        public string[] GetAvailableFormats( VideoCodec codec ) {
            var formats = GetAvailableFormats();
            CreateTestFrame();
            // Runs one test per extension, so this call opens and writes 32 temporary files; an
            // extension is kept only if its test returns true.
            return formats.Where( f => ValidateCombination( codec, f ) ).ToArray();
        }

        public VideoCodec[] GetFormatCodecs( string format ) {
            var codecs = GetAvailableCodecs();
            CreateTestFrame();
            // Tests all nine codecs against the one extension and keeps those that write
            // successfully.
            return codecs.Where( c => ValidateCombination( c, format ) ).ToArray();
        }

        public string GetFormatName( string extension ) {
            // Matching is exact and case-sensitive, so "MP4" finds no list and the result is null.
            return ExtensionNames.Where( x => x.Value.Contains( extension ) ).Select( x => x.Key ).FirstOrDefault();
        }

        /// <summary>
        /// The attribute lets the catch below also take process-corrupting faults raised inside
        /// native FFmpeg code, so a crashing codec counts as an unsupported pair.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        public bool ValidateCombination( VideoCodec videoCodec, string extension ) {
            var frame    = CreateTestFrame();
            var fileName = GetFileName( extension );

            try {
                using ( var writer = new VideoFileWriter() ) {
                    writer.Open( fileName, Width, Height, FrameRate, videoCodec.ToInternal(), BitRate );
                    writer.WriteVideoFrame( frame );
                    writer.Close();

                    // The temp file is deleted here on success; a failed Open or write is cleaned
                    // up in the finally block.
                    System.IO.File.Delete( fileName );

                    return true;
                }
            }
            catch {
                // Any failure, from Open rejecting the codec or extension to the frame write,
                // reports the pair as unsupported; the finally block still runs after this return.
                return false;
            }
            finally {
                if ( System.IO.File.Exists( fileName ) ) System.IO.File.Delete( fileName );
            }
        }

        private static string GetFileName( string extension ) {
            // GetTempFileName creates an empty .tmp file; changing the extension gives a new name,
            // so that .tmp file is deleted here.
            var fileName = System.IO.Path.GetTempFileName();
            System.IO.File.Delete( fileName );

            // For example, tmp5.tmp with extension mp4 becomes tmp5.mp4 in the same folder; no
            // file exists under that name until the writer creates it.
            return System.IO.Path.ChangeExtension( fileName, extension );
        }

        /// <summary>
        /// Returns a new blank bitmap on each call, at the size the test passes to Open.
        /// </summary>
        private static Bitmap CreateTestFrame() {
            return new Bitmap( Width, Height );
        }
    }
}
