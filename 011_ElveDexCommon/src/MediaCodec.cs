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
        /// The Microsoft codec used by default for AVI recordings: Microsoft MPEG-4 v2, which the
        /// AVI container accepts and Windows plays without extra codecs.
        /// </summary>
        public const int VideoCodecMicrosoftVideo1 = (int)VideoCodec.Msmpeg4V2;
    }
}
