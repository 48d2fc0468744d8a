/*
 * Pairs a bitmap with its capture time, which VideoRecorder turns into an offset from its
 * recording start.
 */
using System;
using System.Drawing;

namespace ElveDex.VideoRecording
{
    public class Frame
    {
        public Frame( Bitmap bitmap, DateTime timeStamp )
        {
            Bitmap = bitmap;
            TimeStamp = timeStamp;
        }

        public Bitmap Bitmap { get; }
        public DateTime TimeStamp { get; }
    }
}
