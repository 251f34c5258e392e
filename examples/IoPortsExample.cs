using System;
using System.Threading;
using RentaVex;

namespace Examples
{
    // Creates three IO ports through RentaVex.SimIo (the ports Iotool shows), then writes new values
    // every half second and prints what it reads back. The counter is read, incremented and written,
    // so copies started at once share one count. Runs count rounds, or until stopped when count is 0.
    internal static class IoPortsExample
    {
        public static void Run(int count)
        {
            SimIo simIo = new SimIo();
            int counter = simIo.IoConnect("example.counter");
            int toggle = simIo.IoConnect("example.toggle");
            int ramp = simIo.IoConnect("example.ramp");
            Console.WriteLine("{0} ports in the table", simIo.IoGetNumEntries());
            for (int i = 0; count == 0 || i < count; i++)
            {
                int next = BitConverter.ToInt32(simIo.IoRead(counter), 0) + 1;
                simIo.IoWrite(counter, next);
                simIo.IoWrite(toggle, next % 2);
                simIo.IoWrite(ramp, next * 10 % 1000);
                Console.WriteLine("counter={0} toggle={1} ramp={2}",
                    BitConverter.ToInt32(simIo.IoRead(counter), 0),
                    BitConverter.ToInt32(simIo.IoRead(toggle), 0),
                    BitConverter.ToInt32(simIo.IoRead(ramp), 0));
                Thread.Sleep(500);
            }
            simIo.IoDisconnectAll();
        }
    }
}
