/*
 * Checks the simulated RS485 nodes. Nodes built with the same name share a net, so a send from one
 * node is read by the other nodes on that net, but not by the sender or by a node on another net.
 * Flushing empties a node's buffer, and a node that was never opened refuses to send.
 */
using System.Text;
using Briberix.CaldaRex;
using Xunit;

namespace Tests
{
    public class RS485Tests
    {
        [Fact]
        public void SendReachesTheOtherNodesOnTheNetOnly()
        {
            SimRS485 a = new SimRS485("rs485-send"), b = new SimRS485("rs485-send"), other = new SimRS485("rs485-other");
            Assert.True(a.Open() && b.Open() && other.Open());
            // The length is 5 of the 6 bytes, so the receiver expects "hello" without the "!".
            Assert.True(a.Send(Encoding.ASCII.GetBytes("hello!"), 5));

            // Starting at 99 means a result of 0 shows that BytesInBuffer really wrote the count.
            uint n = 99;
            Assert.True(a.BytesInBuffer(ref n));
            Assert.Equal(0u, n);
            Assert.True(other.BytesInBuffer(ref n));
            Assert.Equal(0u, n);
            byte[] data = new byte[16];
            Assert.True(b.Receive(ref data, 16, ref n));
            Assert.Equal("hello", Encoding.ASCII.GetString(data, 0, (int)n));
            Assert.True(a.Close() && b.Close() && other.Close());
        }

        [Fact]
        public void FlushEmptiesTheBufferAndAnUnopenedNodeIsRefused()
        {
            SimRS485 a = new SimRS485("rs485-flush"), b = new SimRS485("rs485-flush");
            Assert.True(a.Open() && b.Open());
            Assert.True(a.Send(new byte[] { 1, 2, 3 }, 3));
            Assert.True(b.FlushBuffer());
            uint n = 99;
            Assert.True(b.BytesInBuffer(ref n));
            Assert.Equal(0u, n);

            var unopened = new SimRS485("rs485-flush");
            Assert.False(unopened.Send(new byte[] { 1 }, 1));
            Assert.True(a.Close() && b.Close());
            Assert.False(a.IsOpened);
        }
    }
}
