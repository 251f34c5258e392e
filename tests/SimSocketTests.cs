/*
 * Exercises SimSocket, a socket API over simulated nets identified by a byte, along with SimDHCP
 * name resolution. A socket reaches only sockets on the same net number. Each test uses its own
 * net and port numbers and binds to 10.20.0.x host addresses, then checks UDP, TCP, multicast and
 * polling through send and receive results. A Poll that times out shows that nothing arrived.
 */
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Briberix.CaldaRex;
using Xunit;

namespace Tests
{
    public class SimSocketTests
    {
        private static readonly IPAddress HostA = IPAddress.Parse("10.20.0.1"), HostB = IPAddress.Parse("10.20.0.2");

        /// <summary>
        /// Creates a datagram socket on the given net and binds it to the address and port.
        /// </summary>
        private static SimSocket Udp(byte net, IPAddress address, ushort port)
        {
            var s = new SimSocket(net, SimSocket.SocketType.SOCK_DGRAM);
            s.Bind(address, port);
            return s;
        }

        [Fact]
        public void UdpDatagramReachesTheHostOnItsNetWithTheSendersAddress()
        {
            // otherNet has the same address and port as b but is on net 202, so it must receive
            // nothing.
            using (SimSocket a = Udp(201, HostA, 47101), b = Udp(201, HostB, 47102), otherNet = Udp(202, HostB, 47102))
            {
                Assert.Equal(4, a.SendTo(HostB, 47102, Encoding.ASCII.GetBytes("ping")));
                byte[] data;
                IPAddress from;
                ushort port;
                Assert.Equal(4, b.RecvFrom(out data, out from, out port));
                Assert.Equal("ping", Encoding.ASCII.GetString(data));
                Assert.Equal(HostA, from);
                Assert.Equal(47101, port);
                // Poll timeouts are in microseconds: 100000 waits 0.1 s.
                Assert.False(otherNet.Poll(100000, SimSocket.SelectMode.SelectRead));
            }
        }

        [Fact]
        public void TcpConnectAcceptSendReceiveAndShutdown()
        {
            using (SimSocket listener = new SimSocket(203, SimSocket.SocketType.SOCK_STREAM), client = new SimSocket(203, SimSocket.SocketType.SOCK_STREAM))
            {
                listener.Bind(HostB, 47103);
                listener.Listen();
                // The client binds HostA with port 0, and Accept still reports HostA as the remote
                // address.
                client.Bind(HostA, 0);
                client.Connect(HostB, 47103);
                IPEndPoint remote;
                using (SimSocket server = listener.Accept(out remote))
                {
                    Assert.Equal(HostA, remote.Address);
                    byte[] data;
                    Assert.Equal(5, client.Send(Encoding.ASCII.GetBytes("hello")));
                    Assert.Equal(5, server.Receive(out data));
                    Assert.Equal("hello", Encoding.ASCII.GetString(data));
                    server.Send(Encoding.ASCII.GetBytes("world"));
                    Assert.Equal(5, client.Receive(out data));
                    Assert.Equal("world", Encoding.ASCII.GetString(data));
                    client.Shutdown();
                    // After the client shuts down, Receive on the server returns 0 bytes.
                    Assert.Equal(0, server.Receive(out data));
                }
            }
        }

        [Fact]
        public void PollReportsReadableOnceADatagramWaits()
        {
            using (SimSocket a = Udp(204, HostA, 47104), b = Udp(204, HostB, 47105))
            {
                Assert.False(b.Poll(0, SimSocket.SelectMode.SelectRead));
                Stopwatch waited = Stopwatch.StartNew();
                // With nothing queued, a 500000 µs poll must block about half a second. The range
                // of 450 to 5000 ms allows for timer slack.
                Assert.False(b.Poll(500000, SimSocket.SelectMode.SelectRead));
                Assert.InRange(waited.ElapsedMilliseconds, 450, 5000);
                a.SendTo(HostB, 47105, new byte[] { 1 });
                Assert.True(b.Poll(1000000, SimSocket.SelectMode.SelectRead));
                // A bound datagram socket reports writable right away.
                Assert.True(b.Poll(0, SimSocket.SelectMode.SelectWrite));
            }
        }

        [Fact]
        public void ConnectWithoutAListenerIsRefused()
        {
            using (var s = new SimSocket(206, SimSocket.SocketType.SOCK_STREAM))
            {
                // Nothing listens on net 206, so Connect throws a SocketException whose code is
                // ConnectionRefused.
                var e = Assert.Throws<SocketException>(() => s.Connect(new IPEndPoint(HostB, 47107)));
                Assert.Equal(SocketError.ConnectionRefused, e.SocketErrorCode);
            }
        }

        [Fact]
        public void MulticastReachesJoinedMembersUntilTheyLeave()
        {
            IPAddress group = IPAddress.Parse("239.1.2.3");
            // outsider has the same port as member but has not joined the group.
            using (SimSocket sender = Udp(207, HostA, 47108), member = Udp(207, HostB, 47109), outsider = Udp(207, IPAddress.Parse("10.20.0.3"), 47109))
            {
                member.AddGroupMembership(group);
                sender.SendTo(group, 47109, Encoding.ASCII.GetBytes("all"));
                byte[] data;
                IPEndPoint from;
                // This RecvFrom overload returns the sender as an IPEndPoint.
                Assert.Equal(3, member.RecvFrom(out data, out from));
                Assert.Equal(new IPEndPoint(HostA, 47108), from);
                Assert.False(outsider.Poll(100000, SimSocket.SelectMode.SelectRead));

                // After leaving the group, member no longer receives datagrams sent to it.
                member.DropGroupMembership(group);
                sender.SendTo(group, 47109, new byte[] { 1 });
                Assert.False(member.Poll(100000, SimSocket.SelectMode.SelectRead));
            }
        }

        [Fact]
        public void DhcpTableResolvesNamesPerNetUntilCleared()
        {
            var dhcp = new SimDHCP();
            IPAddress printer = IPAddress.Parse("10.20.0.9");
            Assert.True(dhcp.AddDHCPTableEntry(208, "printer", printer));
            SimDHCP.HostEntry entry = dhcp.GetHostByName(208, "printer");
            Assert.Equal("printer", entry.Name);
            Assert.Equal(new[] { printer }, entry.AddressList);
            // Entries are kept per net, so net 209 does not resolve the name added on net 208.
            Assert.Null(dhcp.GetHostByName(209, "printer"));
            // A dotted address given as a name resolves to that address without a table entry.
            Assert.Equal(new[] { HostA }, dhcp.GetHostByName(209, "10.20.0.1").AddressList);

            dhcp.ClearDHCPTable();
            Assert.Null(dhcp.GetHostByName(208, "printer"));
        }
    }
}
