using System;
using System.Collections.Generic;
using TCSimCan;
using Briberix.CaldaRex;

namespace TestSimCan
{
    class Program
    {
        [STAThread]
        static void Main(string[] args)
        {

            uint i;
            int hnd;
            bool success;
            SimCanBus sim = new SimCanBus();
            CanMsg CanTx = sim.NewCanMsg;

            // Three possible CAN interfaces are defined in SimCan
            // "CAN1" -- normal CAN access (or simulation if no hardware is connected)
            // "CAN2" -- CAN access driver in critical communication task
            // "BROADCAST" -- For sending to all CAN interfaces (including diagnostics clients

            for (i = 0; i < 8; i++)
            {
                // Every byte is filled once here and never changed, so a message sent with length
                // n carries the first n values; for example length 3 sends 10 20 30.
                CanTx.data[i] = (byte)((i + 1) * 10);
            }

            hnd = sim.CanOpen("CAN1");

            // This list is filled but never passed to any call in Main.
            List<int> sel = new List<int>();
            sel.Add(-1);
            sel.Add(2);
            // Logging starts before the send loop and stops after it, so the log holds only the
            // eight test messages.
            sim.CanStartLog("CAN1", SimCanBus.NoFilter);

            // FIRST PROGRAM, SEND

            // Send 8 messages to receiving program, ID 0-7, coded 10 - 80
            for (i = 0; i < 8; i++)
            {
                CanTx.id = i;
                // Nonzero from CanSend counts as sent; the third argument is the length, growing
                // from 1 to 8 as the ID grows from 0 to 7.
                success = (sim.CanSend(hnd, CanTx, i + 1) != 0);
                Console.WriteLine("Message was sent = {0}", success);
                Console.WriteLine("Id: {0} Length: {1} ", i, (i + 1));
            }

            sim.CanStopLog();
            //END OF SEND 

            string CAN_Log_path = null;
            if ((CAN_Log_path = System.IO.Directory.GetCurrentDirectory()) == null)
            {
                Console.WriteLine("GetCurrentDirectory error");
            }
            string filename = CAN_Log_path + "\\CanLog.txt";

            Console.WriteLine("Write to file: {0}", filename);
            // Only the bare file name is passed, so the file lands in the current directory shown
            // above.
            sim.CanLogToFileHex("CanLog.txt");

            Console.WriteLine("Number of received CAN messages in log file: {0}", sim.CanLogLength());

            Console.WriteLine("Message with id 1 was received: {0}", sim.CanLogIdExists(1));
            // The IDs sent are 0 to 7, so ID 8 is never among the sent messages.
            Console.WriteLine("Message with id 8 was received: {0}", sim.CanLogIdExists(8));
            Console.WriteLine("\n");

            // These lines are fixed text listing the expected payloads, not read from the log.
            Console.WriteLine("Message no 1: 10 ");

            Console.WriteLine("Message no 2: 10 20 ");

            Console.WriteLine("Message no 3: 10 20 30 ");

            Console.WriteLine("Message no 4: 10 20 30 40 ");

            Console.WriteLine("Message no 5: 10 20 30 40 50 ");

            Console.WriteLine("Message no 6: 10 20 30 40 50 60 ");

            Console.WriteLine("Message no 7: 10 20 30 40 50 60 70 ");

            Console.WriteLine("Message no 8: 10 20 30 40 50 60 70 80 \n");

            Console.WriteLine("Press any key to quit");
            Console.ReadKey();
            sim.CanClose(hnd);

        } // end Main()

        public void CanReceive()
        {

            SimCanBus sim = new SimCanBus();

            int hnd;
            bool success;

            // Three possible CAN interfaces are defined in SimCan
            // "CAN1" -- normal CAN access (or simulation if no hardware is connected)
            // "CAN2" -- CAN access driver in critical communication task
            // "BROADCAST" -- For sending to all CAN interfaces (including diagnostics clients

            hnd = sim.CanOpen("CAN1");

            // The selector takes two entries; the receive waits up to 20000 for a message matching
            // it.
            List<int> sel = sim.NewCanMsgSel;
            sel.Add(1);
            sel.Add(1); // ID

            CanMsg CanRx = sim.NewCanMsg;

            // Await message with defined id
            success = (sim.CanReceive(hnd, CanRx, sel, 20000) != 0);

            Console.WriteLine("The transmition was succeeded = {0}", success);
            // All eight data bytes are printed whatever the result of the receive.
            Console.WriteLine("Program2 returned: {0} {1} {2} {3} {4} {5} {6} {7}\n", CanRx.data[0],
                CanRx.data[1], CanRx.data[2], CanRx.data[3], CanRx.data[4], CanRx.data[5],
                CanRx.data[6], CanRx.data[7]);

            Console.WriteLine("Press any key to quit.");
            Console.ReadKey();
            sim.CanClose(hnd);

        } // end CanReceive()
    }

}
