// Stands in for AForge.Video.FFMPEG's VideoCodec: the members ElveDex.VideoRecording.VideoCodec maps to by number.
namespace AForge.Video.FFMPEG
{
    public enum VideoCodec
    {
        MPEG4,
        WMV1,
        WMV2,
        MSMPEG4v2,
        MSMPEG4v3,
        H263P,
        FLV1,
        MPEG2,
        Raw
    }
}
