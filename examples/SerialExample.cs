/*
 * Sets up two SimSerial objects with the same port number and line settings, differing only in the
 * last argument, connects them once, sends one ASCII line in each direction through Exchange and
 * then disconnects.
 */
using System;
using System.Text;
using Briberix.CaldaRex;

namespace Examples
{
    // Two UARTs (module 0 port 1, module 1 port 1) are linked; each writes a line that the other reads.
    internal static class SerialExample
    {
        public static void Run()
        {
            SimSerial a = new SimSerial(), b = new SimSerial();
            a.SimSerialInit(1, 115200, SimSerial.Parity.Noparity, SimSerial.DataBits.Eight, 0);
            b.SimSerialInit(1, 115200, SimSerial.Parity.Noparity, SimSerial.DataBits.Eight, 1);
            // The link is made and removed through a alone, yet both directions of Exchange use
            // it.
            a.SimSerialPortConnect(0, 1, 1, 1);
            Exchange(a, b, "hello from module 0\n");
            Exchange(b, a, "hello back from module 1\n");
            a.SimSerialPortDisconnect(0, 1);
        }

        /// <summary>
        /// Asks the reader for exactly the number of bytes the writer reports, and prints only the
        /// read count of them, so a short read shows as a cut line rather than trailing zero bytes.
        /// </summary>
        private static void Exchange(SimSerial from, SimSerial to, string line)
        {
            byte[] data = Encoding.ASCII.GetBytes(line);
            uint written, read;
            from.SimSerialWrite(1, 1000, data, (uint)data.Length, out written);
            byte[] got = new byte[data.Length];
            to.SimSerialRead(1, 1000, ref got, written, out read);
            Console.Write("wrote {0} bytes, read {1}: {2}", written, read, Encoding.ASCII.GetString(got, 0, (int)read));
        }
    }
}
