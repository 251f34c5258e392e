using System;
using System.Threading;
using Briberix.CaldaRex;

namespace Examples
{
    // A simulated clock (SimRtc): set, read back, run 60 times fast for a second, then its timer runs to the callback.
    internal static class RtcExample
    {
        private static readonly ManualResetEvent fired = new ManualResetEvent(false);
        // Held in a field: the native timer thread calls it after RtcStartTimer has returned.
        private static readonly pTimeOutFunction onTimeout = arg =>
        {
            Console.WriteLine("timer callback, arg {0}", arg);
            fired.Set();
        };

        public static void Run()
        {
            RTCHandle rtc = SimRtc.RtcConnect("example clock");
            DateTime time = DateTime.MinValue;
            SimRtc.RtcSetTime(rtc, new DateTime(2024, 5, 17, 12, 30, 0), SetTime_type.SET_TIME_DATE);
            SimRtc.RtcGetTime(rtc, ref time);
            Console.WriteLine("time set and read: {0:yyyy-MM-dd HH:mm:ss}", time);
            SimRtc.RtcSetTimeFactor(rtc, 60);
            Thread.Sleep(1000);
            SimRtc.RtcSetTimeFactor(rtc, 1);
            SimRtc.RtcGetTime(rtc, ref time);
            Console.WriteLine("one second at factor 60: {0:yyyy-MM-dd HH:mm:ss}", time);

            uint ms = 300, left = 0;
            int timeout = 0;
            SimRtc.RtcStartTimer(rtc, ref ms, onTimeout, (IntPtr)42);
            SimRtc.RtcTimeTimer(rtc, ref left);
            Console.WriteLine("timer of {0} ms started, {1} ms left", ms, left);
            fired.WaitOne(5000);
            SimRtc.RtcTimeoutTimer(rtc, ref timeout);
            Console.WriteLine("timed out: {0}", timeout != 0);
        }
    }
}
