/*
 * Tests a shared simulated clock and the calendar time each unit derives from it. No unit's Wait
 * returns until every started unit has waited up to the same target. Each unit's simulated
 * calendar time then advances by the waited amount.
 */
using System;
using System.Threading.Tasks;
using Briberix.CaldaRex;
using Xunit;

namespace Tests
{
    public class TimeSyncTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts with the clock playing
        /// at speed 1 and full speed on.
        /// </summary>
        public TimeSyncTests()
        {
            TimeSync.Play();
            TimeSync.Speed(1);
            TimeSync.FullSpeed(true);
        }

        // Whether the wait ends, with success, within ms milliseconds.
        private static async Task<bool> Ends(Task<bool> wait, int ms) => await Task.WhenAny(wait, Task.Delay(ms)) == wait && await wait;

        [Fact]
        public async Task WaitMovesTheClockByTheAskedMillisecondsOnceEveryUnitGetsThere()
        {
            using (TimeSync a = new TimeSync("a"), b = new TimeSync("b"))
            {
                Assert.True(a.Start() && b.Start());
                ulong t0 = a.GetGlobalTime();
                Task<bool> waitA = Task.Run(() => a.Wait(2000));
                Assert.False(await Ends(waitA, 200)); // b still holds the clock
                // b's three waits add up to a's 2000 ms, so a's wait can end only after b's last
                // one.
                Assert.True(b.Wait(500) && b.Wait(500) && b.Wait(1000));
                Assert.True(await Ends(waitA, 10000));
                // Waiting 2000 ms raised global time by 2, so these asserts expect it to count in
                // 1000 ms steps.
                Assert.Equal(t0 + 2, a.GetGlobalTime());
                Assert.Equal(t0 + 2, b.GetLastTargetTime());
            }
        }

        [Fact]
        public void SimulatedCalendarTimeIsSetAndRunsWithTheClock()
        {
            using (var u = new TimeSync("calendar"))
            {
                u.Start(); // holds the clock until it waits
                var set = new DateTime(2024, 3, 1, 12, 0, 0, DateTimeKind.Utc);
                Assert.Equal(0, u.SetSimSystemTime(set, true));
                Assert.Equal(set, u.GetSimSystemTimeUtc());
                // The 90000 ms wait must show as 90 seconds on the simulated calendar.
                Assert.True(u.Wait(90000));
                Assert.Equal(set.AddSeconds(90), u.GetSimSystemTimeUtc());

                var local = new DateTime(2030, 6, 15, 8, 30, 0);
                // Called without the true argument, the set value is expected back from
                // GetSimSystemLocalTime.
                Assert.Equal(0, u.SetSimSystemTime(local));
                Assert.Equal(local, u.GetSimSystemLocalTime());
            }
        }
    }
}
