/*
 * Two handles are opened on the same net "lin", one as master and one as slave. The slave stores
 * its response for id 0x10 before the master sends that header, and the master then reads the
 * frame and prints it with the last error code.
 */
using System;
using Briberix.CaldaRex;

namespace Examples
{
    // A slave publishes the response for id 0x10; the master sends the header and reads the frame.
    internal static class LinExample
    {
        public static void Run()
        {
            uint master = SimLin.SIM_LINOpen("lin"), slave = SimLin.SIM_LINOpen("lin");
            SimLin.SIM_LINInitNode(master, SIM_LINRole.SIM_LIN_ROLE_MASTER);
            SimLin.SIM_LINInitNode(slave, SIM_LINRole.SIM_LIN_ROLE_SLAVE);
            // data2 to data6 are left at 0, so only bytes 0, 1 and 7 carry values.
            var response = new SIM_LINData { data0 = 0x12, data1 = 0x34, data7 = 0xFF };
            SimLin.SIM_LINSetData(slave, 0x10, ref response);

            SimLin.SIM_LINSendHeader(master, 0x10);
            var frame = new SIM_LINData();
            SimLin.SIM_LINGetData(master, 0x10, ref frame);
            Console.WriteLine("master got frame 0x10: {0:X2} {1:X2} {2:X2} {3:X2} {4:X2} {5:X2} {6:X2} {7:X2} ({8})",
                frame.data0, frame.data1, frame.data2, frame.data3, frame.data4, frame.data5, frame.data6, frame.data7, SimLin.SIM_LINGetLastError());
            SimLin.SIM_LINClose(master);
            SimLin.SIM_LINClose(slave);
        }
    }
}
