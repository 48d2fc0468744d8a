/*
 * Records frames pushed by an observable into a video file through FFmpeg, split into producer and
 * consumer. Start opens the writer, subscribes OnNext to the source and starts a background thread
 * running ProcessFrames. OnNext runs on the source's thread: it turns each frame's time into an
 * offset from the recording start, rescales the frame if its size differs, and queues it.
 * ProcessFrames takes frames off the queue and writes them. Stop unsubscribes, cancels the shared
 * token, waits up to a second for the thread and closes the writer, while State decides which
 * calls are legal and whether frames are accepted.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Reactive;
using System.Reactive.Linq;
using System.Collections.Concurrent;
using System.Drawing;

using AForge.Video.FFMPEG;

namespace ElveDex.VideoRecording
{
    public class VideoRecorder : IVideoRecorder, INotifyPropertyChanged
    {
        private readonly bool frameAligned;
        private CancellationTokenSource frameProcessingCancellationTokenSource;
        private readonly IObservable<Frame> frameSource;
        /// <summary>
        /// Hands frames from OnNext to ProcessFrames; a new one is made on each Start.
        /// </summary>
        private BlockingCollection<FrameData> queueFrameData;
        private bool disposed;
        private DateTime recordStartTime;
        /// <summary>
        /// Counts only time spent Recording, because Pause stops it and Resume restarts it; it
        /// plays no part in frame timestamps.
        /// </summary>
        private Stopwatch stopWatch;
        private IDisposable subcription;
        private Thread threadProcessNextFrame;
        private VideoFileWriter writer;

        public VideoRecorder( IObservable<Frame> frameSource,
                              string outputFileName,
                              int width,
                              int height,
                              float frameRate,
                              VideoCodec videoCodec,
                              int bitRate )
        {
            if ( frameSource == null ) {
                throw new ArgumentNullException( "frameSource" );
            }
            if ( string.IsNullOrEmpty( outputFileName ) ) {
                throw new ArgumentException( "Output file name cannot be null or empty string.", "outputFileName" );
            }

            State = VideoRecordingState.Stopped;
            this.frameSource = frameSource;
            OutputFileName = outputFileName;

            // Odd sizes are rounded up to the next even number, e.g. 641×480 becomes 642×480, and
            // OnNext scales any frame of a different size to this.
            var isOddWidth = ( width & 1 ) == 1;
            var isOddHeight = ( height & 1 ) == 1;

            frameAligned = isOddWidth | isOddHeight;

            Width = isOddWidth ? width + 1 : width;
            Height = isOddHeight ? height + 1 : height;

            FrameRate = frameRate;
            VideoCodec = videoCodec.ToInternal();
            BitRate = bitRate;
        }

        /// <summary>
        /// If the object is collected without Dispose, an active recording is stopped here.
        /// </summary>
        ~VideoRecorder()
        {
            Dispose();
        }

        public int Width { get; }
        public int Height { get; }
        public AForge.Video.FFMPEG.VideoCodec VideoCodec { get; }
        public int BitRate { get; }
        public float FrameRate { get; }

        public VideoRecordingState State { get; private set; }

        public string OutputFileName { get; }

        public TimeSpan RecordingTime
        {
            // stopWatch exists only after the first Start, so reading this earlier throws; after
            // Stop it keeps the last total.
            get { return stopWatch.Elapsed; }
        }

        public void Dispose()
        {
            try {
                // Stop throws when already Stopped, so it is called only for an active or paused
                // recording; a second Dispose does nothing.
                if ( !disposed && State != VideoRecordingState.Stopped ) {
                    Stop();
                }

                disposed = true;
            }
            finally {
                GC.SuppressFinalize( this );
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void Start()
        {
            if ( State != VideoRecordingState.Stopped ) {
                throw new InvalidOperationException( "Can't stop record while it's active or paused." );
            }

            writer = new VideoFileWriter();
            // The writer takes a whole frame rate, so 29.97 becomes 30 and 12.5 becomes 12, since
            // Math.Round rounds halves to even.
            var rate = ( int )Math.Round( FrameRate, 0 );

            // Open runs first, so if it throws, State stays Stopped and nothing is subscribed.
            writer.Open( OutputFileName, Width, Height, rate, VideoCodec, BitRate );

            // Each recording gets its own token and queue, so a Start after Stop is not cancelled at
            // once and writes none of the frames the last recording left queued.
            frameProcessingCancellationTokenSource = new CancellationTokenSource();
            queueFrameData = new BlockingCollection<FrameData>( new ConcurrentQueue<FrameData>() );

            // Subscribing before State becomes Recording is harmless, since OnNext drops frames until
            // then.
            subcription = frameSource.Subscribe( OnNext );

            stopWatch = new Stopwatch();
            stopWatch.Start();

            // Set before State becomes Recording, so no frame is offset from an unset or old start time.
            // Frames stamped before this moment give negative offsets.
            recordStartTime = DateTime.Now;

            State = VideoRecordingState.Recording;

            threadProcessNextFrame = new Thread( ProcessFrames );
            threadProcessNextFrame.IsBackground = true;
            threadProcessNextFrame.Start();
        }

        public void Stop()
        {
            if ( State == VideoRecordingState.Stopped ) {
                throw new InvalidOperationException( "Can't stop record while it's already stopped." );
            }

            if ( subcription != null ) {
                subcription.Dispose();
                subcription = null;
            }

            stopWatch.Stop();
            // Cancelling makes Take in ProcessFrames throw, which ends its loop; frames still in
            // the queue are not written.
            frameProcessingCancellationTokenSource.Cancel();

            if ( threadProcessNextFrame != null ) {
                // Gives the thread one second to leave its loop, for instance after finishing a
                // frame it is writing, before aborting it; the writer is closed only after this.
                if ( !threadProcessNextFrame.Join( 1000 ) ) {
                    threadProcessNextFrame.Abort();
                }
                threadProcessNextFrame = null;
            }

            if ( writer != null ) {
                writer.Close();
                writer.Dispose();
            }

            State = VideoRecordingState.Stopped;
        }

        public void Pause()
        {
            if ( State != VideoRecordingState.Recording ) {
                throw new InvalidOperationException( "Can't pause record while it's not active." );
            }

            // Only the stopwatch and State change; the subscription stays, and OnNext drops frames
            // while Paused.
            stopWatch.Stop();
            State = VideoRecordingState.Paused;
        }

        public void Resume()
        {
            if ( State != VideoRecordingState.Paused ) {
                throw new InvalidOperationException( "Can't resume record while it's not paused." );
            }

            // Offsets still count from recordStartTime, so a 5-second pause leaves a 5-second gap
            // in the frame timestamps, although RecordingTime omits it.
            stopWatch.Start();
            State = VideoRecordingState.Recording;
        }

        protected virtual void OnPropertyChanged( string propertyName )
        {
            PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
        }

        private void OnNext( Frame frame )
        {
            // Frames arriving while Paused or Stopped are dropped here, never queued.
            if ( State != VideoRecordingState.Recording ) {
                return;
            }

            // For example, a frame stamped 2.5 s after Start gets the offset 00:00:02.5, which
            // becomes its timestamp in the file.
            var ts    = ( frame.TimeStamp - recordStartTime );
            // A frame already at Width×Height is queued as it is, so the source must not dispose
            // or change that bitmap before it is written.
            var bitmap = (frame.Bitmap.Width  != Width || frame.Bitmap.Height != Height)
                       ? new Bitmap(frame.Bitmap, Width, Height)
                       : frame.Bitmap;

            try {
                queueFrameData.Add( new FrameData( bitmap, ts, bitmap != frame.Bitmap ),
                                    frameProcessingCancellationTokenSource.Token );
            }
            catch {
                // Here we do not care about exceptions since if they occur they just mean record is stopped.
            }
        }

        private void ProcessFrames()
        {
            for ( ;; ) {
                FrameData frameData;

                try {
                    // Blocks until a frame arrives; once Stop cancels the token this throws, and
                    // the break ends the thread.
                    frameData = queueFrameData.Take( frameProcessingCancellationTokenSource.Token );
                }
                catch {
                    break;
                }

                // Passes the frame's own offset as its timestamp instead of counting frames at the
                // rate given to Open.
                writer.WriteVideoFrame( frameData.Frame, frameData.TimeStamp );

                if ( frameData.Scaled ) {
                    frameData.Frame.Dispose();
                }
            }
        }
    }
}
