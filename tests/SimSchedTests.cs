using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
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

        private TaskNoArg Record(string name, int sleepMs = 0)
        {
            TaskNoArg t = () => { Thread.Sleep(sleepMs); lock (ran) ran.Add(name); };
            Alive.Add(t);
            return t;
        }

        // Runs the given ticks of 2 ms; Delay returns once the run is over.
        private static void Run(SimSched.policy p, int preemptive, int ticks, schedCallback pick = null)
        {
            Assert.Equal(1, SimSched.InitSceduler(p, preemptive, pick));
            Assert.Equal(1, SimSched.SetTimerTick(2));
            Assert.Equal(1, SimSched.StartScheduler(ticks));
            Assert.Equal(1, SimSched.Delay(ticks * 2));
            Assert.Equal(1, SimSched.StopScheduler());
        }

        private static taskStatus Status(int handle)
        {
            var st = new taskStatus();
            Assert.Equal(1, SimSched.GetTaskStatus(handle, ref st));
            return st;
        }

        [Fact]
        public void FpsRunsTheHigherPriorityFirstAndPreemptsOnlyWhenAsked()
        {
            int low = SimSched.InitTaskNoArg(1, 2, 20, 0, 0, 0, Record("low"));
            int high = SimSched.InitTaskNoArg(5, 2, 20, 0, 0, 0, Record("high"));
            Run(SimSched.policy.FPS, 1, 6);
            Assert.Equal(new[] { "high", "low" }, ran);
            Assert.Equal(2, Status(high).wcrt);
            Assert.Equal(4, Status(low).wcrt);

            SimSched.RemoveAllTasks();
            low = SimSched.InitTaskNoArg(1, 3, 20, 0, 0, 0, Record("low"));
            high = SimSched.InitTaskNoArg(5, 1, 20, 1, 0, 0, Record("high"));
            Run(SimSched.policy.FPS, 1, 6);
            Assert.Equal(1, Status(high).wcrt);
            Assert.Equal(4, Status(low).wcrt);
            SimSched.ResetTaskStatus(high);
            Run(SimSched.policy.FPS, 0, 6);
            Assert.Equal(3, Status(high).wcrt);
        }

        [Fact]
        public void EdfRunsTheNearerDeadlineFirst()
        {
            TaskArg t = arg => { lock (ran) ran.Add("task" + arg); };
            Alive.Add(t);
            SimSched.InitTaskArg(5, 1, 8, 0, 0, 0, (IntPtr)1, t);
            SimSched.InitTaskArg(1, 1, 3, 0, 0, 0, (IntPtr)2, t);
            Run(SimSched.policy.EDF, 1, 4);
            Assert.Equal(new[] { "task2", "task1" }, ran);
        }

        [Fact]
        public void UserPolicyRunsTheTaskTheCallbackPicks()
        {
            var seen = new List<Task[]>();
            schedCallback lowestPriority = tasks =>
            {
                seen.Add(tasks);
                return tasks.Where(x => x.taskHandle != 0).OrderBy(x => x.priority).First().taskHandle;
            };
            Alive.Add(lowestPriority);
            int low = SimSched.InitTaskNoArg(1, 1, 5, 0, 0, 0, Record("low"));
            int high = SimSched.InitTaskNoArg(5, 2, 9, 0, 0, 0, Record("high"));
            Run(SimSched.policy.USER, 1, 6, lowestPriority);

            Assert.Equal(new[] { "low", "high" }, ran);
            Assert.Equal(3, seen.Count);
            Assert.Equal(new[] { low, high, 0 }, seen[0].Take(3).Select(x => x.taskHandle));
            Assert.Equal(new[] { 1, 5 }, seen[0].Take(2).Select(x => x.priority));
            Assert.Equal(new[] { 5, 9 }, seen[0].Take(2).Select(x => x.timeToDeadline));
            Assert.Equal(new[] { 8, 1 }, new[] { seen[1][0].timeToDeadline, seen[2][0].cet });
        }

        [Fact]
        public void StatusCountsOverrunsAndResponseTimesAndResets()
        {
            int tight = SimSched.InitTaskNoArg(5, 3, 2, 0, 0, 2, Record("tight"));
            int slow = SimSched.InitTaskNoArg(1, 1, 5, 7, 0, 0, Record("slow", 40));
            Run(SimSched.policy.FPS, 1, 8);

            taskStatus st = Status(tight);
            Assert.Equal(new[] { 0, 2, 2, 3, 3 }, new[] { st.status, st.deadline_overrun, st.task_overrun, st.wcrt, st.acrt });
            st = Status(slow);
            Assert.Equal(1, st.wcet_overrun);
            Assert.True(st.wcet >= 20 && st.acet == st.wcet, "function time in 2 ms ticks: " + st.wcet);
            Assert.Equal(0, st.deadline_overrun);

            Assert.Equal(1, SimSched.ResetTaskStatus(tight));
            Assert.Equal(default(taskStatus), Status(tight));
        }

        [Fact]
        public void RemovedTasksNoLongerRun()
        {
            int a = SimSched.InitTaskNoArg(1, 1, 5, 0, 0, 2, Record("a"));
            int b = SimSched.InitTaskNoArg(1, 1, 5, 0, 0, 0, Record("b"));
            Assert.True(a > 0 && b > 0 && a != b);
            Assert.Equal(1, SimSched.RemoveTask(a));
            Assert.Equal(0, SimSched.RemoveTask(a));
            var st = new taskStatus();
            Assert.Equal(0, SimSched.GetTaskStatus(a, ref st));
            Run(SimSched.policy.FPS, 1, 4);
            Assert.Equal(new[] { "b" }, ran);

            Assert.Equal(1, SimSched.RemoveAllTasks());
            Assert.Equal(0, SimSched.GetTaskStatus(b, ref st));
            Run(SimSched.policy.FPS, 1, 4);
            Assert.Equal(new[] { "b" }, ran);
        }
    }
}
