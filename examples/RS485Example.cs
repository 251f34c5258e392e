/*
 * Both SimRS485 objects open the net "bus", so what one sends reaches the other. The receiver asks
 * how many bytes are waiting, sizes its buffer to that count and receives them.
 */
using System;
using System.Text;
using Briberix.CaldaRex;

namespace Examples
{
    // Two nodes on the net "bus": one sends a message, the other receives it.
    internal static class RS485Example
    {
        public static void Run()
        {
            SimRS485 sender = new SimRS485("bus"), receiver = new SimRS485("bus");
            sender.Open();
            receiver.Open();
            byte[] message = Encoding.ASCII.GetBytes("status request");
            sender.Send(message, (uint)message.Length);

            uint waiting = 0, length = 0;
            receiver.BytesInBuffer(ref waiting);
            byte[] data = new byte[waiting];
            receiver.Receive(ref data, waiting, ref length);
            // Only length bytes are decoded, since Receive reports in length how many it filled.
            Console.WriteLine("node {0} received {1} bytes from node {2}: {3}", receiver.Handle, length, sender.Handle, Encoding.ASCII.GetString(data, 0, (int)length));
            sender.Close();
            receiver.Close();
        }
    }
}
