using System;

namespace Examples
{
    // Runs one example by name: mono examples/bin/Debug/net48/Examples.exe <name>
    internal static class Program
    {
        private static int Main(string[] args)
        {
            string name = args.Length > 0 ? args[0] : "";
            switch (name)
            {
                case "memory": MemoryExample.Run(); return 0;
                case "rtc": RtcExample.Run(); return 0;
                case "interrupt": InterruptExample.Run(); return 0;
                default:
                    Console.WriteLine("usage: Examples <example>");
                    return 1;
            }
        }
    }
}
