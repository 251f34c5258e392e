using System;
using SimSchedCS;

namespace Examples
{
    // Two periodic tasks under fixed priorities for 40 ticks of 5 ms; each job prints when it gets the
    // processor, then the scheduler's status of both tasks.
    internal static class SchedExample
    {
        private static int fastJobs, slowJobs;
        // Static, so the delegates live as long as the scheduler may call them.
        private static readonly TaskNoArg Fast = () => Console.WriteLine("fast job {0}", ++fastJobs);
        private static readonly TaskNoArg Slow = () => Console.WriteLine("slow job {0}", ++slowJobs);

        public static void Run()
        {
            SimSched.InitSceduler(SimSched.policy.FPS, 1, null);
            SimSched.SetTimerTick(5);
            int fast = SimSched.InitTaskNoArg(2, 1, 4, 0, 0, 4, Fast);   // every 4 ticks, 1 tick of work
            int slow = SimSched.InitTaskNoArg(1, 3, 10, 0, 0, 10, Slow); // every 10 ticks, 3 ticks of work
            SimSched.StartScheduler(40);
            SimSched.Delay(200);
            SimSched.StopScheduler();
            Print("fast", fast);
            Print("slow", slow);
            SimSched.RemoveAllTasks();
        }

        private static void Print(string name, int handle)
        {
            var st = new taskStatus();
            SimSched.GetTaskStatus(handle, ref st);
            Console.WriteLine("{0}: response time worst {1} / average {2} ticks, run time worst {3} / average {4} ticks, overruns: deadline {5}, task {6}, wcet {7}",
                name, st.wcrt, st.acrt, st.wcet, st.acet, st.deadline_overrun, st.task_overrun, st.wcet_overrun);
        }
    }
}
