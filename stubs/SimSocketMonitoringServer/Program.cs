// Stand-in for SimSocketMonitoringServer.exe, the outside monitoring server that 005's
// SimSocketMonitoringLauncherTool starts for each IP net as: N "<analyzer path> <options>".
// It prints the net and the analyzer command it was asked for, waits for its close event
// IPNET_<N>_MONITORING_CLOSE_EVENT and exits.
using System;
using System.Threading;

namespace SimSocketMonitoringServer
{
    static class Program
    {
        static int Main(string[] args)
        {
            ushort net;
            if (args.Length < 1 || !ushort.TryParse(args[0], out net))
            {
                Console.Error.WriteLine("usage: SimSocketMonitoringServer <IP net> \"<analyzer path> <options>\"");
                return 1;
            }
            Console.WriteLine("Monitoring IP net " + net + (args.Length > 1 ? " for analyzer: " + args[1] : ""));
            using (var closeEvent = new EventWaitHandle(false, EventResetMode.AutoReset, "IPNET_" + net + "_MONITORING_CLOSE_EVENT"))
            {
                closeEvent.WaitOne();
            }
            Console.WriteLine("IP net " + net + " monitoring closed");
            return 0;
        }
    }
}
