/*
 * Each interrupt is followed by a wait on a ManualResetEvent that only its handler sets, so the
 * next step runs after the interrupt has arrived or after five seconds.
 */
using System;
using System.Threading;
using Briberix.CaldaRex;

namespace Examples
{
    // An event interrupt (SimInterrupt) run by SetEvent, then a timer interrupt that fires three times.
    internal static unsafe class InterruptExample
    {
        private static readonly ManualResetEvent eventDone = new ManualResetEvent(false), timerDone = new ManualResetEvent(false);
        private static int ticks;
        // Held in fields: the stand-in's interrupt thread calls them while they stay registered.
        private static readonly EventInterrupt onEvent = param =>
        {
            Console.WriteLine("event ISR, param {0}", (long)param);
            SimInterrupt.Interrupt_ResetThisEvent();
            eventDone.Set();
            return true;
        };
        private static readonly TimerInterrupt onTimer = (param, period, offset) =>
        {
            // ticks is incremented before printing, so the first call prints 1 and the third call
            // sets timerDone.
            Console.WriteLine("timer ISR {0}, param {1}, period {2} ms, offset {3} ms", ++ticks, (long)param, period, offset);
            if (ticks == 3)
                timerDone.Set();
            return true;
        };

        public static void Run()
        {
            // The pointer value 7 comes back to onEvent as param and is printed there.
            ISR_Handle ev = SimInterrupt.Interrupt_RegisterEvent(onEvent, (void*)7, "example event");
            Console.WriteLine("registered \"example event\" as {0}, GetHandle finds {1}", ev.Value,
                SimInterrupt.Interrupt_GetHandle("example event").Value);
            SimInterrupt.Interrupt_SetEvent(ev);
            // WaitOne returns false after 5000 ms if the handler never ran; the result is not
            // checked, so the event is removed either way.
            eventDone.WaitOne(5000);
            SimInterrupt.Interrupt_RemoveEvent(ev);

            // 8 comes back as param; 100 and 50 are printed by onTimer as its period and offset in
            // ms.
            ISR_Handle timer = SimInterrupt.Interrupt_RegisterTimer(onTimer, (void*)8, 100, 50);
            timerDone.WaitOne(5000);
            SimInterrupt.Interrupt_RemoveTimer(timer);
        }
    }
}
