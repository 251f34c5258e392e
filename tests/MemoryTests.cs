/*
 * Opens a module file of 1024 bytes in three blocks, writes bytes and checks that they and the
 * module's layout survive a close and reopen. It also checks that reads, writes and block lookups
 * falling outside the module fail and leave an error or status behind. Each test uses its own
 * temporary file, deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Briberix.CaldaRex;
using TCSimMem;
using Xunit;

namespace Tests
{
    public class MemoryTests : IDisposable
    {
        /// <summary>
        /// The block sizes add up to 1024, the module size used in Open.
        /// </summary>
        private static readonly List<uint> Blocks = new List<uint> { 256, 256, 512 };
        private readonly string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".simmem");
        private readonly SimMem mem = new SimMem();

        public void Dispose() => File.Delete(file);

        /// <summary>
        /// The type argument 2 is read back as MemType.RAM8.
        /// </summary>
        private int Open() => mem.SimMemoryOpen(file, 2, "RAM test", 1024, 3, Blocks);

        [Fact]
        public void WritesPersistInTheModuleFileWithItsLayout()
        {
            int h = Open();
            Assert.NotEqual(0, h);
            Assert.True(mem.SimMemoryWrite(h, 300, new List<byte> { 1, 2, 3 }, 3));
            Assert.True(mem.SimMemoryClose(h));

            Assert.True(mem.SimMemoryGetMemModuleInfo(file));
            Assert.Equal(MemType.RAM8, mem.MemType);
            Assert.Equal("RAM test", mem.MemName);
            Assert.Equal(1024u, mem.MemSize);
            Assert.Equal(3u, mem.MemBlockCount);

            h = Open();
            Assert.True(mem.SimMemoryRead(h, 299, 5));
            // Bytes never written read as 0xFF, on both sides of the three written at 300.
            Assert.Equal(new byte[] { 0xFF, 1, 2, 3, 0xFF }, mem.ReadData);
            mem.SimMemoryClose(h);
        }

        [Fact]
        public void AccessPastTheModuleEndIsRefused()
        {
            var lib = new SimMemory();
            int h = Open();
            // 1020 + 8 runs past the end at 1024, while 1016 + 8 ends exactly there and succeeds.
            Assert.False(mem.SimMemoryRead(h, 1020, 8));
            // The error flag for the handle is read through a separate SimMemory object.
            Assert.True(lib.SimMemoryGetLastError(h));
            Assert.False(mem.SimMemoryWrite(h, 1024, new List<byte> { 1 }, 1));
            Assert.True(mem.SimMemoryRead(h, 1016, 8));
            Assert.False(lib.SimMemoryGetLastError(h));
            Assert.Equal(0u, mem.SimMemoryGetBlockIndex(h, 100));
            Assert.True(mem.OpStatus);
            mem.SimMemoryGetBlockIndex(h, 1024);
            Assert.False(mem.OpStatus);
            // With three blocks only indices 0 to 2 exist, so index 3 fails.
            mem.SimMemoryGetBlockAddress(h, 3);
            Assert.False(mem.OpStatus);
            mem.SimMemoryClose(h);
            Assert.False(mem.SimMemoryGetMemModuleInfo(file + ".missing"));
        }
    }
}
