/*
 * Emits an increasing tick count to Rx subscribers from a dedicated background thread, with a
 * period and an on/off switch that can be changed while it runs. The thread starts in the
 * constructor and loops for the life of the process. Ticks are produced only while Enabled is
 * true, and subscribers are called on that thread.
 */
using System;
using System.Reactive.Subjects;
using System.Threading;

namespace ElveDex.Camera.ValneRa
{
    public class VariableTimer : IObservable<long>
    {
        public VariableTimer()
        {
            Interval = TimeSpan.FromSeconds(1);
            tickGeneratorThread = new Thread(OnTick) { IsBackground = true};
            tickGeneratorThread.Start();
        }

        public TimeSpan Interval { get; set; }

        public bool Enabled { get; set; }

        public IDisposable Subscribe(IObserver<long> observer)
        {
            return generator.Subscribe(observer);
        }  

        #region Fields

        private readonly Subject<long> generator = new Subject<long>();
        private readonly object syncObject = new object();
        private long counter;
        private Thread tickGeneratorThread;

        #endregion

        #region Methods

        /// <summary>
        /// Interval changes take effect after the current sleep; with Interval at 500 ms and
        /// Enabled for about two seconds, subscribers receive roughly 0, 1, 2, 3.
        /// </summary>
        private void OnTick()
        {
            while (true)
            {
                TimeSpan interval;
                bool isEnabled;

                // Lock access to interval. After the code is completed, the interval is unlocked.
                lock (syncObject)
                {
                    interval = Interval;
                    isEnabled = Enabled;
                }

                if (isEnabled)
                {
                    generator.OnNext(counter);
                    counter++;
                }

                // Sleeps the thread using supplied variable timespan
                Thread.Sleep(interval);
            }
        }

        #endregion

    }
}
