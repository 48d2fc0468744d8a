/*
 * Pushes an increasing tick count to its subscribers from its own background thread, sleeping for
 * Interval between passes. Ticks are sent only while Enabled is true, and the counter advances
 * only when a tick is sent.
 */
using System;
using System.Reactive.Subjects;
using System.Threading;

namespace ElveDex.Camera.Emulator {
    public class VariableTimer : IObservable<Int64> {
        private readonly Subject<Int64> generator = new Subject<Int64>();
        private readonly Object syncObject = new Object();
        private Int64 counter;
        private Thread tickGeneratorThread;

        public VariableTimer() {
            Interval = TimeSpan.FromSeconds(1);
            // A background thread does not keep the process alive. Its loop never exits, so it
            // runs until the process ends.
            tickGeneratorThread = new Thread(OnTick) {IsBackground = true};
            tickGeneratorThread.Start();
        }

        public TimeSpan Interval { get; set; }

        public Boolean Enabled { get; set; }

        public IDisposable Subscribe(IObserver<Int64> observer) {
            return generator.Subscribe(observer);
        }

        private void OnTick() {
            while (true) {
                TimeSpan interval;
                Boolean isEnabled;
                lock (syncObject) {
                    interval = Interval;
                    isEnabled = Enabled;
                }
                if (isEnabled) {
                    // OnNext runs on the timer thread, so slow subscribers delay the next tick.
                    generator.OnNext(counter);
                    counter++;
                }
                // The thread sleeps even while disabled, so a change to Enabled or Interval is
                // picked up only after the current sleep ends.
                Thread.Sleep(interval);
            }
        }
    }
}
