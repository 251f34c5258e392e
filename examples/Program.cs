/*
 * Dispatches on the first command-line argument to one example's Run method and turns the outcome
 * into the exit code: 0 once the chosen example returns, 1 after printing usage.
 */
using System;

namespace Examples
{
    // Runs one example by name: mono examples/bin/Debug/net48/Examples.exe <name>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            // With no argument the name matches no case, so the default branch prints usage.
            string name = args.Length > 0 ? args[0] : "";
            switch (name)
            {
                // An optional second argument sets the round count, where 0 means run until
                // stopped; int.Parse throws on text that is not a number.
                case "ioports": IoPortsExample.Run(args.Length > 1 ? int.Parse(args[1]) : 0); return 0;
                case "serial": SerialExample.Run(); return 0;
                case "rs485": RS485Example.Run(); return 0;
                case "lin": LinExample.Run(); return 0;
                case "memory": MemoryExample.Run(); return 0;
                case "rtc": RtcExample.Run(); return 0;
                case "interrupt": InterruptExample.Run(); return 0;
                case "simsocket": SimSocketExample.Run(); return 0;
                case "scheduler": SchedExample.Run(); return 0;
                case "timesync": TimeSyncExample.Run(); return 0;
                // Unknown names, including differing case, end here.
                default:
                    Console.WriteLine("usage: Examples <example>");
                    return 1;
            }
        }
    }
}
