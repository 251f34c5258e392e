/*
 * Runs three exchanges on simulated IP net 1: a datagram from host A to host B, a stream
 * connection on which A asks and B answers, and a name lookup through a table entry added just
 * before. Each pair of sockets lives in its own using block, so it is disposed before the next
 * part starts.
 */
using System;
using System.Net;
using System.Text;
using Briberix.CaldaRex;

namespace Examples
{
    // Two simulated hosts on IP net 1 (SimSocket): a UDP datagram, a TCP request and reply, and a
    // name resolved through the DHCP table (SimDHCP).
    internal static class SimSocketExample
    {
        public static void Run()
        {
            const byte net = 1;
            IPAddress hostA = IPAddress.Parse("192.168.1.10"), hostB = IPAddress.Parse("192.168.1.20");
            byte[] data;

            using (SimSocket a = new SimSocket(net, SimSocket.SocketType.SOCK_DGRAM), b = new SimSocket(net, SimSocket.SocketType.SOCK_DGRAM))
            {
                a.Bind(hostA, 47201);
                b.Bind(hostB, 47202);
                // The datagram goes to the address and port b is bound to; RecvFrom returns its
                // length, and only that many bytes of data are decoded.
                a.SendTo(hostB, 47202, Encoding.ASCII.GetBytes("hello over UDP"));
                IPAddress from;
                ushort port;
                int n = b.RecvFrom(out data, out from, out port);
                Console.WriteLine("UDP: {0} received \"{1}\" from {2}:{3}", hostB, Encoding.ASCII.GetString(data, 0, n), from, port);
            }

            // The listener must be bound and listening before the client connects, and Accept then
            // returns a separate socket for this connection.
            using (SimSocket listener = new SimSocket(net, SimSocket.SocketType.SOCK_STREAM), client = new SimSocket(net, SimSocket.SocketType.SOCK_STREAM))
            {
                listener.Bind(hostB, 47203);
                listener.Listen();
                client.Bind(hostA, 0);
                client.Connect(hostB, 47203);
                IPEndPoint remote;
                // The accepted socket is disposed here, before the listener and client of the
                // outer block.
                using (SimSocket server = listener.Accept(out remote))
                {
                    client.Send(Encoding.ASCII.GetBytes("time?"));
                    int n = server.Receive(out data);
                    string request = Encoding.ASCII.GetString(data, 0, n);
                    // The reply goes back over the accepted socket, not the listener.
                    server.Send(Encoding.ASCII.GetBytes("12:00"));
                    n = client.Receive(out data);
                    Console.WriteLine("TCP: {0} asked \"{1}\", {2} replied \"{3}\"", remote, request, hostB, Encoding.ASCII.GetString(data, 0, n));
                    client.Shutdown();
                }
            }

            SimDHCP dhcp = new SimDHCP();
            dhcp.AddDHCPTableEntry(net, "printer", IPAddress.Parse("192.168.1.30"));
            // The lookup finds the name only because the entry was added just before; the first
            // address of the entry is printed.
            SimDHCP.HostEntry entry = dhcp.GetHostByName(net, "printer");
            Console.WriteLine("DHCP: {0} resolves to {1}", entry.Name, entry.AddressList[0]);
        }
    }
}
