namespace ElveDex.Camera.DS
{
    using System;
    using System.Reactive.Subjects;
    using System.Threading;

    /// <summary>
    /// Representing simple repeating timer with variable interval, not much accurate.
    /// </summary>
    public class VariableTimer : IObservable<long>, IDisposable
    {
        #region Fields

        /// <summary>
        /// Generator (type of timer)
        /// </summary>
        private readonly Subject<long> generator = new Subject<long>();

        /// <summary>
        /// The counter (ticks)
        /// </summary>
        private long counter;

        /// <summary>
        /// The thread
        /// </summary>
        private Thread tickGeneratorThread;

        /// <summary>
        /// The synchronize object (to set the interval value in safe mode).
        /// </summary>
        private readonly object syncObject = new object();

        /// <summary>
        /// Set when the timer is disposed; ends the tick loop.
        /// </summary>
        private volatile bool disposed;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableTimer"/> class.
        /// </summary>
        public VariableTimer()
        {
            // Interval must be set before the thread starts, because the loop reads it
            // immediately.
            this.Interval = TimeSpan.FromSeconds(1);
            // A background thread never keeps the process alive. The loop ends after Dispose,
            // once the current sleep has finished.
            this.tickGeneratorThread = new Thread(this.OnTick) { IsBackground = true };
            this.tickGeneratorThread.Start();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the interval that represents the length of time that must pass between the calls of the timer.
        /// </summary>
        public TimeSpan Interval { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [enabled].
        /// </summary>
        public bool Enabled { get; set; }
        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Handling the subscription of this Observable / Observer (Timer).
        /// </summary>
        /// <param name="observer">The observer.</param>
        /// <returns>Returns reference to the subscribed observer (Subject). </returns>
        public IDisposable Subscribe(IObserver<long> observer)
        {
            // Subscribers receive values on the timer thread, not on the caller's thread.
            return this.generator.Subscribe(observer);
        }

        /// <summary>
        /// Stops the timer thread.
        /// </summary>
        public void Dispose()
        {
            this.disposed = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Handles the Tick event of the generator control.
        /// </summary>
        private void OnTick()
        {
            // Enabled defaults to false, so no values are produced until it is set. Changing
            // Interval takes effect only after the current sleep ends.
            while (!this.disposed)
            {
                TimeSpan currentInterval;
                bool isEnabled;

                lock (this.syncObject)
                {
                    currentInterval = this.Interval;
                    isEnabled = this.Enabled;
                }

                if (isEnabled)
                {
                    // The counter advances only on emitted ticks, so the values are consecutive
                    // from 0 regardless of how long the timer was disabled.
                    this.generator.OnNext(this.counter);
                    this.counter++;
                }

                // A negative Interval other than -1 ms makes Thread.Sleep throw, which ends the
                // timer thread.
                Thread.Sleep(currentInterval);
            }
        }

        #endregion
    }
}
