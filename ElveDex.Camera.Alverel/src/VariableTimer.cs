/*
 * Runs a background thread that, while Enabled is true, pushes an increasing counter to
 * subscribers once per Interval. The thread starts in the constructor and loops without end. The
 * counter starts at 0 and advances only on ticks that are actually emitted.
 */
using System;
using System.Reactive.Subjects;
using System.Threading;

namespace ElveDex.Camera.Alverel
{
    public class VariableTimer : IObservable<long>
    {
        private readonly Subject<long> generator = new Subject<long>();
        private readonly object syncObject = new object();

        private long counter;
        private Thread tickGeneratorThread;

        public VariableTimer()
        {
            this.Interval = TimeSpan.FromSeconds(1);
            // A background thread, so it does not keep the process alive.
            this.tickGeneratorThread = new Thread(OnTick) { IsBackground = true };
            this.tickGeneratorThread.Start();
        }

        public TimeSpan Interval { get; set; }

        public bool Enabled { get; set; }

        public IDisposable Subscribe(IObserver<long> observer)
        {
            // NOTE: Since we are using Subject<long>, there is no wasted
            // calculation for the mutiple subscribers case.
            return this.generator.Subscribe(observer);
        }

        private void OnTick()
        {
            while (true)
            {
                TimeSpan interval;
                bool enabled;

                // Both settings are read once per loop, so each pass uses one pair of values.
                lock (this.syncObject)
                {
                    interval = this.Interval;
                    enabled = this.Enabled;
                }

                if (enabled)
                {
                    this.generator.OnNext(this.counter);
                    this.counter++;
                }

                // Sleeps even when disabled, so a change only takes effect after the current
                // sleep. Example: with a 1 s interval, enabling 0.3 s into a sleep gives the first
                // tick about 0.7 s later.
                Thread.Sleep(interval);
            }
        }
    }
}
