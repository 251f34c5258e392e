using System;
using System.Threading;
using Briberix.CaldaRex;

namespace Examples
{
    // Two units share the simulated clock at 10 times real time, one waiting in steps of 1 s, the other in
    // steps of 3 s; each prints the simulated time it has reached. The clock never passes a started unit
    // that has not asked for more time.
    internal static class TimeSyncExample
    {
        public static void Run()
        {
            TimeSync.Speed(10);
            TimeSync.FullSpeed(false); // the clock and its settings are shared, another program may have left it on
            TimeSync controller = new TimeSync("controller"), plant = new TimeSync("plant");
            controller.SetSimSystemTime(new DateTime(2024, 1, 1, 0, 0, 0, DateTimeKind.Utc), true);
            controller.Start();
            plant.Start();
            var other = new Thread(() => Steps(plant, "plant", 3000, 2));
            other.Start();
            Steps(controller, "controller", 1000, 6);
            other.Join();
        }

        private static void Steps(TimeSync unit, string name, uint stepMs, int count)
        {
            for (int i = 0; i < count; i++)
            {
                unit.Wait(stepMs);
                Console.WriteLine("{0,-10} at {1:yyyy-MM-dd HH:mm:ss} (clock {2} s)", name, unit.GetSimSystemTimeUtc(), unit.GetGlobalTime());
            }
            unit.Dispose(); // lets the clock go on without this unit
        }
    }
}
