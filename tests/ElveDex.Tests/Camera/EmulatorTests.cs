/*
 * Checks the emulator's FlamePalette, a fixed colour ramp from black through red and yellow toward
 * white, and VariableTimer, an observable that emits a running tick count only while Enabled is
 * true. Ticks arrive while the test thread sleeps, so they come on another thread, and every
 * access to the tick list goes under a lock.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using ElveDex.Camera.Emulator;
using ElveDex.Camera.Emulator.Flame;
using Xunit;

namespace ElveDex.Tests.Camera
{
    public class EmulatorTests
    {
        [Fact]
        public void FlamePaletteRunsFromBlackThroughRedAndYellowTowardWhite()
        {
            var palette = new FlamePalette(256).ToArray();

            // All entries are opaque; red is 128 at index 64 and full by 128, green is full from
            // 231, blue is 239 at the last entry, and a second palette matches the first exactly.
            Assert.Equal(256, palette.Length);
            Assert.Equal(Color.FromArgb(255, 0, 0, 0), palette[0]);
            Assert.Equal(Color.FromArgb(255, 128, 0, 0), palette[64]);
            Assert.Equal(Color.FromArgb(255, 255, 0, 0), palette[128]);
            Assert.Equal(Color.FromArgb(255, 255, 252, 0), palette[230]);
            Assert.Equal(Color.FromArgb(255, 255, 255, 0), palette[231]);
            Assert.Equal(Color.FromArgb(255, 255, 255, 239), palette[255]);
            Assert.Equal(palette, new FlamePalette(256).ToArray());
        }

        [Fact]
        public void VariableTimerCountsOnlyEnabledTicks()
        {
            var ticks = new List<long>();
            var timer = new VariableTimer { Interval = TimeSpan.FromMilliseconds(20) };
            using (timer.Subscribe(x => { lock (ticks) ticks.Add(x); }))
            {
                Thread.Sleep(1200);
                // Over 1.2 s with the timer still disabled, no tick is emitted.
                Assert.Empty(ticks);

                timer.Enabled = true;
                Assert.True(SpinWait.SpinUntil(() => Count(ticks) >= 3, 3000));
                timer.Enabled = false;
                // The pause lets a tick already under way land before the count is taken.
                Thread.Sleep(100);
                var stopped = Count(ticks);
                Thread.Sleep(200);
                Assert.Equal(stopped, Count(ticks));

                timer.Enabled = true;
                Assert.True(SpinWait.SpinUntil(() => Count(ticks) > stopped, 3000));
            }

            lock (ticks)
            {
                // Ticks run 0, 1, 2 and on without a gap, so after re-enabling the count resumes
                // rather than restarting or counting the disabled time.
                Assert.Equal(Enumerable.Range(0, ticks.Count).Select(x => (long)x), ticks);
            }
        }

        private static int Count(List<long> ticks)
        {
            lock (ticks)
            {
                return ticks.Count;
            }
        }
    }
}
