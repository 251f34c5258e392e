/*
 * Drives the SimSched scheduler through its static API. Tasks are registered with InitTaskNoArg,
 * then Run sets a policy, sets a 2 ms tick, starts for a number of ticks, waits and stops. Each
 * task body records its name, so the tests can check the order in which tasks ran. Timing values
 * come from GetTaskStatus or from the task arrays passed to a user callback. The scheduler's state
 * is static, so the constructor clears all tasks before each test.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimSchedCS;
using Xunit;

namespace Tests
{
    public class SimSchedTests
    {
        // The scheduler calls these from its own thread, so they stay referenced for the whole run.
        private static readonly List<Delegate> Alive = new List<Delegate>();
        private readonly List<string> ran = new List<string>();

        public SimSchedTests()
        {
            SimSched.RemoveAllTasks();
        }

        private TaskNoArg Record(string name)
        {
            // The list is appended under a lock because the body runs on the scheduler's thread,
            // and the test reads ran after the run.
            TaskNoArg t = () => { lock (ran) ran.Add(name); };
            Alive.Add(t);
            return t;
        }

        // Runs the given ticks of 2 ms; Delay returns once the run is over.
        private static void Run(SimSched.policy p, int preemptive, int ticks, schedCallback pick = null)
        {
            // Each scheduler call returns 1 on success. Init, tick, start, delay and stop are
            // called in that order.
            Assert.Equal(1, SimSched.InitSceduler(p, preemptive, pick));
            Assert.Equal(1, SimSched.SetTimerTick(2));
            Assert.Equal(1, SimSched.StartScheduler(ticks));
            // The delay is the tick count times 2 ms, so Run with 6 ticks waits 12 ms.
            Assert.Equal(1, SimSched.Delay(ticks * 2));
            Assert.Equal(1, SimSched.StopScheduler());
        }

        [Fact]
        public void FpsRunsTheHigherPriorityFirstAndPreemptsWhenAsked()
        {
            SimSched.InitTaskNoArg(1, 2, 20, 0, 0, 0, Record("low"));
            SimSched.InitTaskNoArg(5, 2, 20, 0, 0, 0, Record("high"));
            Run(SimSched.policy.FPS, 1, 6);
            Assert.Equal(new[] { "high", "low" }, ran);

            SimSched.RemoveAllTasks();
            // In the second scenario the table is cleared first. Low gets three ticks of work and
            // high one tick, released one tick later, so high arrives while low is still running.
            int low = SimSched.InitTaskNoArg(1, 3, 20, 0, 0, 0, Record("low"));
            SimSched.InitTaskNoArg(5, 1, 20, 1, 0, 0, Record("high"));
            Run(SimSched.policy.FPS, 1, 6);
            var st = new taskStatus();
            Assert.Equal(1, SimSched.GetTaskStatus(low, ref st));
            Assert.Equal(4, st.wcrt); // high, released at tick 1, took one tick of low's three
        }

        [Fact]
        public void UserPolicyRunsTheTaskTheCallbackPicks()
        {
            var seen = new List<Task[]>();
            schedCallback lowestPriority = tasks =>
            {
                seen.Add(tasks);
                // Picks the lowest priority value among entries with a nonzero handle. Unused
                // slots in the array carry handle 0, as the third entry of seen[0] shows.
                return tasks.Where(x => x.taskHandle != 0).OrderBy(x => x.priority).First().taskHandle;
            };
            Alive.Add(lowestPriority);
            int low = SimSched.InitTaskNoArg(1, 1, 5, 0, 0, 0, Record("low"));
            int high = SimSched.InitTaskNoArg(5, 2, 9, 0, 0, 0, Record("high"));
            Run(SimSched.policy.USER, 1, 6, lowestPriority);

            Assert.Equal(new[] { "low", "high" }, ran);
            // The callback runs three times during the six ticks, and each call receives the task
            // array as it stands then.
            Assert.Equal(3, seen.Count);
            Assert.Equal(new[] { low, high, 0 }, seen[0].Take(3).Select(x => x.taskHandle));
            Assert.Equal(new[] { 1, 5 }, seen[0].Take(2).Select(x => x.priority));
            Assert.Equal(new[] { 5, 9 }, seen[0].Take(2).Select(x => x.timeToDeadline));
            Assert.Equal(new[] { 8, 1 }, new[] { seen[1][0].timeToDeadline, seen[2][0].cet });
        }
    }
}
