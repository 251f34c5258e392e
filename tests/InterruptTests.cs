/*
 * Checks the simulated interrupt layer: an event ISR registered under a name runs once for each
 * set while the event is being reset, and a timer ISR runs every period after its offset and stops
 * once removed. Each ISR reports into a BlockingCollection, so the test thread can wait for it
 * with a timeout, and GC.KeepAlive keeps each delegate reachable until its removal is asserted.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Briberix.CaldaRex;
using Xunit;

namespace Tests
{
    public unsafe class InterruptTests
    {
        [Fact]
        public void SetEventRunsTheIsrOnceUntilTheEventIsReset()
        {
            var runs = new BlockingCollection<long>();
            // While true, the ISR resets its own event, so the next set runs it again.
            bool resetInIsr = true;
            EventInterrupt isr = param =>
            {
                if (resetInIsr)
                    SimInterrupt.Interrupt_ResetThisEvent();
                runs.Add((long)param);
                return true;
            };
            ISR_Handle ev = SimInterrupt.Interrupt_RegisterEvent(isr, (void*)11, "test event");
            Assert.Equal(ev.Value, SimInterrupt.Interrupt_GetHandle("test event").Value);
            // A name that was never registered yields the handle value -1.
            Assert.Equal(-1, SimInterrupt.Interrupt_GetHandle("no such event").Value);

            long param;
            Assert.True(SimInterrupt.Interrupt_SetEvent(ev));
            Assert.True(runs.TryTake(out param, 5000));
            Assert.Equal(11, param);
            resetInIsr = false;
            SimInterrupt.Interrupt_SetEvent(ev);
            Assert.True(runs.TryTake(out param, 5000));
            // The event was not reset after the previous run, so this set must not run the ISR
            // within 200 ms.
            SimInterrupt.Interrupt_SetEvent(ev);
            Assert.False(runs.TryTake(out param, 200));
            // An explicit reset from outside the ISR makes the next set run it again.
            Assert.True(SimInterrupt.Interrupt_ResetEvent(ev));
            SimInterrupt.Interrupt_SetEvent(ev);
            Assert.True(runs.TryTake(out param, 5000));

            Assert.True(SimInterrupt.Interrupt_RemoveEvent(ev));
            Assert.Equal(-1, SimInterrupt.Interrupt_GetHandle("test event").Value);
            GC.KeepAlive(isr);
        }

        [Fact]
        public void TimerIsrRunsEveryPeriodAfterTheOffset()
        {
            var runs = new BlockingCollection<long[]>();
            var watch = Stopwatch.StartNew();
            TimerInterrupt isr = (param, period, offset) =>
            {
                runs.Add(new[] { watch.ElapsedMilliseconds, (long)param, period, offset });
                return true;
            };
            // Parameter 3, period 50 ms and offset 100 ms; the third run is due at 100 + 50 + 50 =
            // 200 ms, and the lower bound of 195 leaves 5 ms of slack.
            ISR_Handle timer = SimInterrupt.Interrupt_RegisterTimer(isr, (void*)3, 50, 100);
            long[] run = null;
            for (int i = 0; i < 3; i++)
                Assert.True(runs.TryTake(out run, 5000));
            Assert.InRange(run[0], 195, 5000);
            Assert.Equal(new long[] { 3, 50, 100 }, new[] { run[1], run[2], run[3] });

            Assert.True(SimInterrupt.Interrupt_RemoveTimer(timer));
            // After removal the count must stay the same over 150 ms, which is three periods.
            int count = runs.Count;
            Thread.Sleep(150);
            Assert.Equal(count, runs.Count);
            GC.KeepAlive(isr);
        }
    }
}
