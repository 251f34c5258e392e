/*
 * Tests two simulated UARTs, each set up on port 1 at 9600 baud with no parity and eight data
 * bits, under module numbers 10 and 11. Once their ports are connected, bytes written by one side
 * wait in the other side's receive buffer until read, in both directions.
 */
using System.Text;
using Briberix.CaldaRex;
using Xunit;

namespace Tests
{
    public class SerialTests
    {
        private static SimSerial Uart(int module)
        {
            var uart = new SimSerial();
            uart.SimSerialInit(1, 9600, SimSerial.Parity.Noparity, SimSerial.DataBits.Eight, module);
            return uart;
        }

        [Fact]
        public void ConnectedUartsCarryBytesBothWays()
        {
            SimSerial a = Uart(10), b = Uart(11);
            // Joins module 10 port 1 to module 11 port 1; the port's status is expected to read OK
            // afterwards.
            a.SimSerialPortConnect(10, 1, 11, 1);
            SimSerial.Status status;
            a.SimSerialGetStatus(1, out status);
            Assert.Equal(SimSerial.Status.OK, status);

            byte[] ping = Encoding.ASCII.GetBytes("ping");
            uint moved;
            a.SimSerialWrite(1, 1000, ping, 4, out moved);
            Assert.Equal(4u, moved);
            int waiting;
            b.SimSerialCharsInReceiveBuffer(1, out waiting);
            Assert.Equal(4, waiting);
            byte[] got = new byte[4];
            b.SimSerialRead(1, 1000, ref got, 4, out moved);
            Assert.Equal("ping", Encoding.ASCII.GetString(got, 0, (int)moved));

            // Send and Receive are used here without the timeout and moved-count arguments that
            // Write and Read take.
            b.SimSerialSend(1, 4, Encoding.ASCII.GetBytes("pong"));
            a.SimSerialCharsInReceiveBuffer(1, out waiting);
            Assert.Equal(4, waiting);
            a.SimSerialReceive(1, 4, ref got);
            Assert.Equal("pong", Encoding.ASCII.GetString(got));
            a.SimSerialPortDisconnect(10, 1);
        }
    }
}
