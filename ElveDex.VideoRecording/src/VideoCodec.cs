/*
 * Codecs a caller can pick; ToInternal casts each to the AForge codec enum by integer value, so
 * member order decides the mapping.
 */
namespace ElveDex.VideoRecording
{
    public enum VideoCodec
    {
        Mpeg4,
        Wmv1,
        Wmv2,
        Msmpeg4V2,
        Msmpeg4V3,

        // http://en.wikipedia.org/wiki/H.263
        H263P,

        // http://en.wikipedia.org/wiki/Flash_Video
        Flv1,

        // http://en.wikipedia.org/wiki/MPEG-2
        Mpeg2,

        // http://en.wikipedia.org/wiki/Raw_video
        Raw
    }
}
