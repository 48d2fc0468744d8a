/*
 * Maps the public codec enum to AForge's by integer value alone, with no name or range check.
 */
namespace ElveDex.VideoRecording
{
    using AVideoCodec = AForge.Video.FFMPEG.VideoCodec;
    
    public static class VideoCodecExtension
    {
        public static AVideoCodec ToInternal( this VideoCodec codec )
        {
            return ( AVideoCodec )( int )codec;
        }
    }
}
