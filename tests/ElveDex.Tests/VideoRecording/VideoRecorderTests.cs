/*
 * Drives the video recorder through its states with frames pushed on an Rx subject, then checks
 * the written AVI by reading its main header and idx1 index directly. Each test pushes bitmaps
 * with chosen time stamps, waits until the writer thread has emptied the recorder's private queue,
 * and stops or disposes the recorder before reading the file. The per-instance temporary file is
 * deleted in Dispose.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reactive.Subjects;
using System.Reflection;
using System.Text;
using System.Threading;
using ElveDex.VideoRecording;
using Xunit;

namespace ElveDex.Tests.VideoRecording
{
    public class VideoRecorderTests : IDisposable
    {
        private readonly string file = Path.Combine( Path.GetTempPath(), Guid.NewGuid() + ".avi" );
        private readonly Subject<Frame> frames = new Subject<Frame>();

        public void Dispose() => File.Delete( file );

        [Fact]
        public void Start_writes_one_frame_per_slot_in_order_at_even_size_and_Stop_closes_the_file()
        {
            // 33 × 21 is odd both ways; the header later reads 34 × 22, so each dimension is
            // rounded up to an even number.
            var recorder = new VideoRecorder( frames, file, 33, 21, 25, VideoCodec.Raw, 1000000 );
            recorder.Start();
            var time = ( DateTime )typeof( VideoRecorder ).GetField( "recordStartTime", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( recorder );
            foreach ( var color in new[] { Color.Red, Color.Lime, Color.Blue } ) {
                // A second frame within the 40 ms slot, as from a camera faster than the recording rate.
                Push( Solid( 33, 21, color ), time );
                Push( Solid( 33, 21, Color.Black ), time.AddMilliseconds( 10 ) );
                // 40 ms is one slot at 25 fps, so each color opens a slot and the black frame 10
                // ms later shares it and must be dropped.
                time = time.AddMilliseconds( 40 );
            }
            Drain( recorder );
            recorder.Stop();

            // Opening with no sharing fails while the recorder still holds the file, so this shows
            // Stop released it.
            using ( File.Open( file, FileMode.Open, FileAccess.ReadWrite, FileShare.None ) ) { }
            var avi = Avi.Read( file );
            Assert.Equal( new Size( 34, 22 ), avi.Size );
            Assert.Equal( 3, avi.TotalFrames );
            Assert.Equal( new[] { Color.Red.ToArgb(), Color.Lime.ToArgb(), Color.Blue.ToArgb() },
                          avi.Pictures.ConvertAll( p => avi.CenterPixel( p ).ToArgb() ) );
        }

        [Fact]
        public void Frames_while_paused_are_dropped_the_recording_time_stands_and_the_pause_stays_a_gap()
        {
            using ( var recorder = new VideoRecorder( frames, file, 16, 16, 25, VideoCodec.Raw, 1000000 ) ) {
                recorder.Start();
                Push( Solid( 16, 16, Color.Red ), DateTime.Now );
                recorder.Pause();
                var pausedAt = recorder.RecordingTime;
                Push( Solid( 16, 16, Color.Lime ), DateTime.Now );
                Push( Solid( 16, 16, Color.Lime ), DateTime.Now );
                Assert.Equal( pausedAt, recorder.RecordingTime );
                recorder.Resume();
                // Stamped one second on, the blue frame lands 25 slots after the red one; the
                // slots between become empty index entries, which TotalFrames counts but Pictures
                // skips.
                Push( Solid( 16, 16, Color.Blue ), DateTime.Now.AddSeconds( 1 ) );
                Drain( recorder );
            }

            var avi = Avi.Read( file );
            Assert.Equal( 2, avi.Pictures.Count );
            Assert.Equal( Color.Blue.ToArgb(), avi.CenterPixel( avi.Pictures[ 1 ] ).ToArgb() );
            Assert.True( avi.TotalFrames >= 26, "a second stamped after the first frame starts 25 frames later" );
        }

        [Fact]
        public void Start_after_Stop_records_the_new_frames_and_none_left_from_the_last_recording()
        {
            using ( var recorder = new VideoRecorder( frames, file, 640, 480, 25, VideoCodec.Raw, 1000000 ) ) {
                recorder.Start();
                // Pushed faster than they are written, so some are still queued when Stop comes.
                var red = Solid( 640, 480, Color.Red );
                for ( var i = 0; i < 50; i++ ) {
                    Push( red, DateTime.Now.AddMilliseconds( 40 * i ) );
                }
                recorder.Stop();

                // A second Start writes the same path again; only the blue frame may appear, so
                // red frames still queued at Stop must not carry over.
                recorder.Start();
                Push( Solid( 640, 480, Color.Blue ), DateTime.Now );
                Drain( recorder );
            }

            var avi = Avi.Read( file );
            Assert.Equal( new[] { Color.Blue.ToArgb() }, avi.Pictures.ConvertAll( p => avi.CenterPixel( p ).ToArgb() ) );
        }

        [Fact]
        public void Calls_from_the_wrong_state_are_rejected()
        {
            var recorder = new VideoRecorder( frames, file, 16, 16, 25, VideoCodec.Raw, 1000000 );
            Assert.Throws<InvalidOperationException>( () => recorder.Stop() );
            Assert.Throws<InvalidOperationException>( () => recorder.Pause() );
            recorder.Start();
            Assert.Throws<InvalidOperationException>( () => recorder.Start() );
            Assert.Throws<InvalidOperationException>( () => recorder.Resume() );
            // The rejected calls left the state unchanged, so this Stop still succeeds.
            recorder.Stop();
            Assert.Equal( VideoRecordingState.Stopped, recorder.State );
            Assert.Throws<InvalidOperationException>( () => recorder.Stop() );
        }

        private void Push( Bitmap bitmap, DateTime timeStamp ) => frames.OnNext( new Frame( bitmap, timeStamp ) );

        private static Bitmap Solid( int width, int height, Color color )
        {
            var bitmap = new Bitmap( width, height );
            using ( var g = Graphics.FromImage( bitmap ) ) g.Clear( color );
            return bitmap;
        }

        // Stop drops what is still queued, so wait until the writer thread has taken every frame.
        private static void Drain( VideoRecorder recorder )
        {
            var queue = ( ICollection )typeof( VideoRecorder ).GetField( "queueFrameData", BindingFlags.NonPublic | BindingFlags.Instance ).GetValue( recorder );
            // Count falls as soon as Take's wait succeeds, before the frame leaves the queue, so look at the items.
            Assert.True( SpinWait.SpinUntil( () => !queue.GetEnumerator().MoveNext(), 5000 ) );
        }

        // Reads back the AVI header and idx1 index of a recording.
        private class Avi
        {
            private byte[] bytes;
            public Size Size;
            public int TotalFrames;
            public List<int> Pictures = new List<int>(); // offsets of non-empty frame data

            public static Avi Read( string path )
            {
                var avi = new Avi { bytes = File.ReadAllBytes( path ) };
                // A chunk header is a four-byte id and a four-byte size, so 8 reaches the main
                // header's data, where the total frame count sits at 16 and width and height at 32
                // and 36.
                var avih = avi.Find( "avih" ) + 8;
                avi.TotalFrames = avi.Int( avih + 16 );
                avi.Size = new Size( avi.Int( avih + 32 ), avi.Int( avih + 36 ) );
                var movi = avi.Find( "movi" );
                var idx1 = avi.Find( "idx1" );
                // Each idx1 entry is 16 bytes of id, flags, offset and size; the loop runs over
                // the chunk's byte size.
                for ( var e = idx1 + 8; e < idx1 + 8 + avi.Int( idx1 + 4 ); e += 16 ) {
                    // Size zero marks an empty slot; the offset counts from the movi id, and 8
                    // more skips the frame chunk's own header to reach the pixels.
                    if ( avi.Int( e + 12 ) > 0 ) avi.Pictures.Add( movi + avi.Int( e + 8 ) + 8 );
                }
                return avi;
            }

            public Color CenterPixel( int data )
            {
                // Rows of 24-bit pixels are padded to four bytes: width 34 gives 102 bytes,
                // rounded up to 104.
                var stride = ( Size.Width * 3 + 3 ) / 4 * 4;
                // Rows run bottom-up, so the middle row of a 22-row image, row 11 from the top, is
                // row 22 − 1 − 11 = 10 from the start.
                var p = data + ( Size.Height - 1 - Size.Height / 2 ) * stride + Size.Width / 2 * 3;
                // Pixels are stored blue, green, red, so the bytes are read in reverse into an
                // opaque Color.
                return Color.FromArgb( bytes[ p + 2 ], bytes[ p + 1 ], bytes[ p ] );
            }

            private int Find( string id ) => Encoding.GetEncoding( 28591 ).GetString( bytes ).IndexOf( id, StringComparison.Ordinal );
            private int Int( int at ) => BitConverter.ToInt32( bytes, at );
        }
    }
}
