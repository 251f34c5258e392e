/*
 * Exercises SimIoPort, a table of named ports that hold fixed-size byte values. Connecting by name
 * returns an IOHandle. A write through one handle is seen by a read through any handle to the same
 * name. The directory calls list entries by index and report each entry's name, size and in-use
 * flag. The directory test also shows that IoDisconnectAll clears only the in-use flag and keeps
 * the entry and its handle.
 */
using System.Text;
using Briberix.CaldaRex;
using Xunit;

namespace Tests
{
    // The port table is shared by every process on the machine and outlives a run, so each test
    // uses its own port names and sets every value and switch it reads.
    public class SimIoPortTests
    {
        private readonly SimIoPort io = new SimIoPort();

        /// <summary>
        /// Reads four bytes through the handle and decodes them as an Int32. BitConverter uses the
        /// machine's byte order, the same order Bytes encodes with, so a value written and then
        /// read comes back unchanged.
        /// </summary>
        private int Read(IOHandle h)
        {
            byte[] data = new byte[4];
            // data is passed by ref, so the value is decoded from whatever array IoRead leaves in
            // it.
            io.IoRead(h, ref data, 4);
            return System.BitConverter.ToInt32(data, 0);
        }

        private static byte[] Bytes(int v) => System.BitConverter.GetBytes(v);

        [Fact]
        public void ConnectWriteRead()
        {
            IOHandle a = io.IoConnect("tests.simio.rw", 4);
            IOHandle again = io.IoConnect("tests.simio.rw", 4);
            IOHandle other = io.IoConnect("tests.simio.rw2", 4);
            Assert.True(a.Value >= 0);
            // Connecting the same name twice returns the same handle value, and a different name
            // gets a different one.
            Assert.Equal(a.Value, again.Value);
            Assert.NotEqual(a.Value, other.Value);

            io.IoWrite(a, Bytes(4711), 4);
            io.IoWrite(other, Bytes(-5), 4);
            Assert.Equal(4711, Read(again));
            Assert.Equal(-5, Read(other));
        }

        [Fact]
        public void DirectoryListsNameSizeAndInUse()
        {
            const string name = "tests.simio.directory";
            IOHandle h = io.IoConnect(name, 8);
            int entries = io.IoGetNumEntries();
            int index = -1;
            IoInfo info = new IoInfo();
            // Scans the directory by index until the entry with this name turns up. If nothing
            // matches, index stays -1 and info holds the last entry read.
            for (int i = 0; i < entries && index < 0; i++)
            {
                io.IoGetInfo(i, ref info);
                if (info.name == name) index = i;
            }
            Assert.True(index >= 0);
            Assert.Equal(8, info.size);
            Assert.True(info.inUse);

            uint length = io.IoGetNameLength(index);
            // The reported length is one more than the name's characters: the 21 characters of
            // this name give 22. That length is then passed as the buffer size to
            // IoGetInformation.
            Assert.Equal((uint)name.Length + 1, length);
            StringBuilder text = new StringBuilder((int)length);
            int size = 0;
            bool inUse = false;
            io.IoGetInformation(index, text, length, ref size, ref inUse);
            Assert.Equal(name, text.ToString());
            Assert.Equal(8, size);
            Assert.True(inUse);

            // Disconnecting keeps the entries, so indexes and handles stay as they were.
            io.IoDisconnectAll();
            io.IoGetInfo(index, ref info);
            Assert.False(info.inUse);
            Assert.Equal(name, info.name);
            Assert.True(io.IoGetNumEntries() >= entries);
            // Reconnecting to the kept entry returns the same handle value it had before the
            // disconnect.
            Assert.Equal(h.Value, io.IoConnect(name, 8).Value);
        }
    }
}
