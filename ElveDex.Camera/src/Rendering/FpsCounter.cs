/*
 * Measures frame rate in batches. Each call to NewFrame counts one frame. When a batch of
 * frameCount frames ends, the frames per second over that batch's stopwatch time are computed and
 * the counter restarts. The first batch only starts the stopwatch, so the first value appears
 * after two batches. FpsChanged fires only when the whole-number rate changes.
 */
using System;
using System.Diagnostics;

namespace ElveDex.Camera.Rendering
{
    internal sealed class FpsCounter
    {
        private readonly int frameCount;
        private readonly Stopwatch stopwatch = new Stopwatch();

        private int currentFrame;
        private int fps;


        public FpsCounter(int frameCount)
        {
            this.frameCount = frameCount;
        }

        public event EventHandler FpsChanged;

        public void NewFrame()
        {
            if (++this.currentFrame == this.frameCount)
            {
                if (this.stopwatch.IsRunning)
                {
                    this.stopwatch.Stop();
                    // Integer arithmetic. Example: 30 frames in 1500 ms gives 30000/1500 = 20; 30
                    // frames in 1100 ms gives 27 after truncation. Zero elapsed time yields 0
                    // instead of dividing by zero.
                    this.Fps = this.stopwatch.ElapsedMilliseconds == 0 ? 0 : (int)((this.frameCount * 1000) / this.stopwatch.ElapsedMilliseconds);
                }

                this.currentFrame = 0;
                this.stopwatch.Restart();
            }
        }

        public int Fps
        {
            get { return this.fps; }
            private set
            {
                if (this.fps != value)
                {
                    this.fps = value;
                    this.OnFpsChanged();
                }
            }
        }

        private void OnFpsChanged()
        {
            var handler = this.FpsChanged;
            handler?.Invoke(this, EventArgs.Empty);
        }
    }
}
