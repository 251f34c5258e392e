/*
 * Results come back through SimMem's properties (ReadData, MemType, MemName, MemSize,
 * MemBlockCount) rather than through return values. Each open passes the same size, block count
 * and block sizes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TCSimMem;

namespace Examples
{
    // A 1 KB EEPROM module of four 256-byte blocks in a file (TCSimMem.SimMem over SimMemory): bytes
    // written, read back after the module is opened again, then their block erased.
    internal static class MemoryExample
    {
        public static void Run()
        {
            string file = Path.Combine(Path.GetTempPath(), "example.simmem");
            // File.Delete does nothing when the file is absent, so the first open starts with no
            // old file left from an earlier run.
            File.Delete(file);
            var mem = new SimMem();
            int h = mem.SimMemoryOpen(file, 0, "EEPROM example", 1024, 4, new List<uint> { 256, 256, 256, 256 });
            mem.SimMemoryWrite(h, 0x110, new List<byte> { 0xDE, 0xAD, 0xBE, 0xEF }, 4);
            mem.SimMemoryClose(h);

            // Reads the module's description from the file while no handle is open on it.
            mem.SimMemoryGetMemModuleInfo(file);
            Console.WriteLine("{0}: {1} \"{2}\", {3} bytes in {4} blocks", file, mem.MemType, mem.MemName, mem.MemSize, mem.MemBlockCount);
            h = mem.SimMemoryOpen(file, 0, "EEPROM example", 1024, 4, new List<uint> { 256, 256, 256, 256 });
            mem.SimMemoryRead(h, 0x110, 4);
            Console.WriteLine("opened again, read at 0x110: {0}", BitConverter.ToString(mem.ReadData));
            // 0x110 is 272; with four 256-byte blocks it lies in the second block, which covers
            // 0x100 to 0x1FF.
            uint block = mem.SimMemoryGetBlockIndex(h, 0x110);
            Console.WriteLine("0x110 is in block {0} (0x{1:X}, {2} bytes)", block, mem.SimMemoryGetBlockAddress(h, block), mem.SimMemoryGetBlockSize(h, block));
            mem.SimMemoryEraseBlock(h, block);
            mem.SimMemoryRead(h, 0x110, 4);
            Console.WriteLine("block {0} erased, read at 0x110: {1}", block, BitConverter.ToString(mem.ReadData));
            mem.SimMemoryClose(h);
        }
    }
}
