using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;

namespace SimSocketConfigurator
{
    public static class Helper
    {
        /// <summary>
        /// This machine's IPv4 addresses, read once, so an index into the list stays valid.
        /// </summary>
        public static List<string> LocalIPAddresses { get; } =
            NetworkInterface.GetAllNetworkInterfaces()
                .SelectMany(n => n.GetIPProperties().UnicastAddresses)
                .Where(a => a.Address.AddressFamily == AddressFamily.InterNetwork)
                .Select(a => a.Address.ToString())
                .ToList();
    }
}
