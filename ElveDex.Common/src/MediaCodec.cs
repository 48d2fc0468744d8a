using ElveDex.VideoRecording;

namespace ElveDex.Common
{
    /// <summary>
    /// Codec numbers as stored in the recording settings, i.e. values of
    /// <see cref="VideoCodec"/>.
    /// </summary>
    public static class MediaCodec
    {
        /// <summary>
        /// The codec used by default for AVI recordings: uncompressed (raw) video, which the AVI
        /// container accepts and every writer and player handles.
        /// </summary>
        public const int VideoCodecMicrosoftVideo1 = (int)VideoCodec.Raw;
    }
}
