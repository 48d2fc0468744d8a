// Stands in for AForge.Video.FFMPEG's VideoFileWriter: writes the Raw codec into an .avi file
// (RIFF AVI, one stream of uncompressed 24-bit DIB frames, idx1 index), one frame per frame slot
// by time stamp; any other codec or container is refused with an ArgumentException.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace AForge.Video.FFMPEG
{
    public class VideoFileWriter : IDisposable
    {
        private const int HeaderSize = 224; // RIFF + hdrl LIST + 'movi' LIST header
        private readonly List<int> index = new List<int>(); // chunk sizes, in file order
        private BinaryWriter file;
        private int width, height, frameRate, frameSize;

        /// <summary>
        /// bitRate is ignored here, while the FFmpeg-backed writer hands it to the encoder. Every
        /// raw frame chunk has the fixed size frameSize instead.
        /// </summary>
        public void Open( string fileName, int width, int height, int frameRate, VideoCodec codec, int bitRate )
        {
            Close();
            if ( codec != VideoCodec.Raw )
                throw new ArgumentException( "Codec " + codec + " is not supported.", nameof( codec ) );
            if ( !string.Equals( Path.GetExtension( fileName ), ".avi", StringComparison.OrdinalIgnoreCase ) )
                throw new ArgumentException( "Only the AVI container is supported.", nameof( fileName ) );
            // Odd sizes pass this check, while the FFmpeg-backed writer rejects a width or height
            // that is not a multiple of two with an ArgumentException.
            if ( width <= 0 || height <= 0 || frameRate <= 0 )
                throw new ArgumentException( "Video size and frame rate must be positive." );

            this.width = width;
            this.height = height;
            this.frameRate = frameRate;
            frameSize = ( width * 3 + 3 ) / 4 * 4 * height;
            index.Clear();
            file = new BinaryWriter( new FileStream( fileName, FileMode.Create, FileAccess.Write ) );
            WriteHeader();
        }

        public void WriteVideoFrame( Bitmap frame ) => WriteVideoFrame( frame, TimeSpan.MinValue );

        // A frame goes into the frame slot of its time stamp (the next slot when unstamped): a later
        // slot is preceded by empty (drop) chunks, so that the gap shows up in the video's timing,
        // and a frame whose slot is already written is dropped.
        public void WriteVideoFrame( Bitmap frame, TimeSpan timestamp )
        {
            if ( file == null )
                throw new IOException( "A video file was not opened yet." );
            if ( frame.Width != width || frame.Height != height )
                throw new ArgumentException( "Bitmap size must be of the same as video size." );

            var slot = timestamp == TimeSpan.MinValue ? index.Count : timestamp.TotalSeconds * frameRate;
            if ( slot < index.Count - 0.5 )
                return;
            while ( index.Count < slot - 0.5 ) {
                WriteChunk( new byte[ 0 ] );
            }

            var data = new byte[ frameSize ];
            var stride = frameSize / height;
            using ( var bitmap = frame.Clone( new Rectangle( 0, 0, width, height ), PixelFormat.Format24bppRgb ) ) {
                var bits = bitmap.LockBits( new Rectangle( 0, 0, width, height ), ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb );
                try {
                    // DIB rows run bottom-up.
                    for ( var y = 0; y < height; y++ ) {
                        Marshal.Copy( bits.Scan0 + y * bits.Stride, data, ( height - 1 - y ) * stride, width * 3 );
                    }
                }
                finally {
                    bitmap.UnlockBits( bits );
                }
            }
            WriteChunk( data );
        }

        public void Close()
        {
            if ( file == null ) return;

            file.Write( Encoding.ASCII.GetBytes( "idx1" ) );
            file.Write( index.Count * 16 );
            var offset = 4; // relative to the 'movi' list type
            foreach ( var size in index ) {
                file.Write( Encoding.ASCII.GetBytes( "00db" ) );
                file.Write( size > 0 ? 0x10 : 0 ); // AVIIF_KEYFRAME
                file.Write( offset );
                file.Write( size );
                offset += 8 + size;
            }
            file.Seek( 0, SeekOrigin.Begin );
            WriteHeader();
            file.Dispose();
            file = null;
        }

        public void Dispose() => Close();

        private void WriteChunk( byte[] data )
        {
            file.Write( Encoding.ASCII.GetBytes( "00db" ) );
            file.Write( data.Length );
            file.Write( data );
            index.Add( data.Length );
        }

        private void WriteHeader()
        {
            var frames = index.Count;
            var moviSize = 4;
            foreach ( var size in index ) moviSize += 8 + size;
            var idxSize = 8 + frames * 16;

            List( "RIFF", HeaderSize - 8 + moviSize - 4 + idxSize, "AVI " );
            List( "LIST", 192, "hdrl" );
            Chunk( "avih", 56 );
            Ints( 1000000 / frameRate, ( int )Math.Min( ( long )frameSize * frameRate, int.MaxValue ), 0, 0x10 /* AVIF_HASINDEX */, frames, 0, 1, frameSize, width, height, 0, 0, 0, 0 );
            List( "LIST", 116, "strl" );
            Chunk( "strh", 56 );
            file.Write( Encoding.ASCII.GetBytes( "vidsDIB " ) );
            Ints( 0, 0, 0, 1, frameRate, 0, frames, frameSize, -1, 0 );
            file.Write( ( short )0 ); file.Write( ( short )0 ); file.Write( ( short )width ); file.Write( ( short )height );
            Chunk( "strf", 40 );
            Ints( 40, width, height );
            file.Write( ( short )1 ); file.Write( ( short )24 );
            Ints( 0 /* BI_RGB */, frameSize, 0, 0, 0, 0 );
            List( "LIST", moviSize, "movi" );
        }

        private void List( string id, int size, string type )
        {
            Chunk( id, size );
            file.Write( Encoding.ASCII.GetBytes( type ) );
        }

        private void Chunk( string id, int size )
        {
            file.Write( Encoding.ASCII.GetBytes( id ) );
            file.Write( size );
        }

        private void Ints( params int[] values )
        {
            foreach ( var value in values ) file.Write( value );
        }
    }
}
