/*
 * Tests the simulated real-time clock and its timer. Connecting twice by one name yields the same
 * handle value, and a set can replace the date and time or only the time of day. A time factor
 * speeds the clock and a factor of 0 freezes it. A timer rounds its period to the granularity,
 * calls the callback with its argument, and raises a timeout flag until reset.
 */
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using Briberix.CaldaRex;
using Xunit;

namespace Tests
{
    public class RtcTests
    {
        [Fact]
        public void ClockRunsFromTheTimeSetScaledByItsFactor()
        {
            RTCHandle rtc = SimRtc.RtcConnect("test clock");
            Assert.Equal(rtc.Value, SimRtc.RtcConnect("test clock").Value);
            DateTime time = DateTime.MinValue, later = DateTime.MinValue;
            Assert.True(SimRtc.RtcSetTime(rtc, new DateTime(2031, 12, 31, 23, 59, 0), SetTime_type.SET_TIME_DATE));
            // SET_TIME changes only the time of day, so the date from the first call stays and the
            // clock reads 10:00 on it, with 5 s of slack.
            Assert.True(SimRtc.RtcSetTime(rtc, new DateTime(2000, 1, 1, 10, 0, 0), SetTime_type.SET_TIME));
            Assert.True(SimRtc.RtcGetTime(rtc, ref time));
            Assert.InRange(time, new DateTime(2031, 12, 31, 10, 0, 0), new DateTime(2031, 12, 31, 10, 0, 5));

            // At factor 3600 one real second is an hour, so 500 ms of sleep should move the clock
            // about 30 minutes. The range up to 11:30 allows for slow scheduling.
            SimRtc.RtcSetTimeFactor(rtc, 3600);
            Thread.Sleep(500);
            // Factor 0 stops the clock, so a read 100 ms later must give the same time.
            SimRtc.RtcSetTimeFactor(rtc, 0);
            SimRtc.RtcGetTime(rtc, ref time);
            Assert.InRange(time, new DateTime(2031, 12, 31, 10, 29, 0), new DateTime(2031, 12, 31, 11, 30, 0));
            Thread.Sleep(100);
            SimRtc.RtcGetTime(rtc, ref later);
            Assert.Equal(time, later);
        }

        [Fact]
        public void TimerCallsItsCallbackWithArgWhenTimeIsUp()
        {
            RTCHandle rtc = SimRtc.RtcConnect("timer clock");
            var fired = new BlockingCollection<IntPtr>();
            pTimeOutFunction callback = arg => fired.Add(arg);
            uint ms = 95, left = 0;
            int timeout = 1;
            Assert.True(SimRtc.RtcSetGranularity(10));
            var watch = Stopwatch.StartNew();
            Assert.True(SimRtc.RtcStartTimer(rtc, ref ms, callback, (IntPtr)5));
            // The 95 ms period is rounded up to 100, a multiple of the 10 ms granularity, and the
            // rounded value is written back through ms.
            Assert.Equal(100u, ms);
            SimRtc.RtcTimeTimer(rtc, ref left);
            Assert.InRange(left, 1u, 100u);
            SimRtc.RtcTimeoutTimer(rtc, ref timeout);
            Assert.Equal(0, timeout);

            IntPtr got;
            Assert.True(fired.TryTake(out got, 5000));
            Assert.Equal((IntPtr)5, got);
            Assert.InRange(watch.ElapsedMilliseconds, 95, 5000);
            SimRtc.RtcTimeoutTimer(rtc, ref timeout);
            Assert.Equal(1, timeout);

            Assert.True(SimRtc.RtcResetTimer(rtc));
            SimRtc.RtcTimeoutTimer(rtc, ref timeout);
            Assert.Equal(0, timeout);
            Assert.True(SimRtc.RtcStopTimer(rtc));
            Assert.False(fired.TryTake(out got, 300));
            SimRtc.RtcTimeTimer(rtc, ref left);
            Assert.Equal(0u, left);
            // Keeps the delegate reachable until here, so it cannot be collected while the timer
            // may still call it.
            GC.KeepAlive(callback);
        }
    }
}
