/*
 * Exercises SimIo, whose ports are connected by name, written as ints and read back as byte
 * arrays. A second SimIo instance sees the same values, so port state is shared between instances.
 * The log tests write some ports, dump them to a temporary file, and match lines made of " Name:
 * ", the name padded to 35 characters, "Value: " and the value. Each test deletes its file before
 * asserting, so a failing assertion leaves no file behind.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using RentaVex;
using Xunit;

namespace Tests
{
    public class RentaVexTests
    {
        [Fact]
        public void SimIoWritesAndReadsPorts()
        {
            SimIo simIo = new SimIo();
            int a = simIo.IoConnect("tests.rentavex.a");
            int b = simIo.IoConnect("tests.rentavex.b");
            simIo.IoWrite(a, 123456);
            simIo.IoWrite(b, -7);
            Assert.Equal(123456, System.BitConverter.ToInt32(simIo.IoRead(a), 0));
            Assert.Equal(-7, System.BitConverter.ToInt32(simIo.IoRead(b), 0));

            // Another SimIo, as another program would, sees the same port.
            SimIo other = new SimIo();
            Assert.Equal(123456, System.BitConverter.ToInt32(other.IoRead(other.IoConnect("tests.rentavex.a")), 0));
        }

        [Fact]
        public void IoLogInclWritesSelectedPortsToFile()
        {
            SimIo simIo = new SimIo();
            simIo.IoWrite(simIo.IoConnect("tests.log.one"), 11);
            simIo.IoWrite(simIo.IoConnect("tests.log.two"), 22);
            simIo.IoWrite(simIo.IoConnect("tests.logsel"), 33);
            simIo.IoWrite(simIo.IoConnect("tests.lognot"), 44);
            string path = Path.Combine(Path.GetTempPath(), "tests-iolog.txt");

            // The include log is expected to take every port whose name starts with the prefix
            // plus the listed names. That gives three lines: the two "tests.log." ports and
            // "tests.logsel", which lacks the dot after "log" and so is caught only by the list.
            // "tests.lognot" matches neither.
            simIo.IoLogIncl(path, "tests.log.", new List<string> { "tests.logsel" });

            string[] lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Equal(3, lines.Length);
            Assert.Contains(" Name: " + "tests.log.one".PadRight(35) + "Value: 11", lines);
            Assert.Contains(" Name: " + "tests.log.two".PadRight(35) + "Value: 22", lines);
            Assert.Contains(" Name: " + "tests.logsel".PadRight(35) + "Value: 33", lines);
        }

        [Fact]
        public void IoLogExclLeavesOutTheSelectedPorts()
        {
            SimIo simIo = new SimIo();
            simIo.IoWrite(simIo.IoConnect("tests.excl.kept"), 1);
            simIo.IoWrite(simIo.IoConnect("tests.excl.left"), 2);
            string path = Path.GetTempFileName();

            // With an empty prefix the exclude log covers every port but the listed one. Only
            // presence and absence are checked, because ports written by other tests into the
            // shared state may be logged too.
            simIo.IoLogExcl(path, "", new List<string> { "tests.excl.left" });

            string[] lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Contains(" Name: " + "tests.excl.kept".PadRight(35) + "Value: 1", lines);
            Assert.DoesNotContain(lines, line => line.Contains("tests.excl.left"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void IoLogsWriteAPortSmallerThanFourBytes(bool exclusive)
        {
            SimIo simIo = new SimIo();
            List<byte> data = simIo.NewDataList;
            data.Add(7);
            // This port is connected with a size of one byte and holds 7. Both log kinds are
            // expected to print it as 7 even though it is shorter than the four bytes of an int
            // port.
            simIo.IoWriteSpecSize(simIo.IoConnectSpecSize("tests.tiny", 1), data, 1);
            string path = Path.GetTempFileName();

            // The exclusive case uses an empty prefix and an empty exclusion list; the inclusive
            // case selects the port by using its whole name as the prefix.
            if (exclusive)
                simIo.IoLogExcl(path, "", simIo.NewIoPortSel);
            else
                simIo.IoLogIncl(path, "tests.tiny", simIo.NewIoPortSel);

            string[] lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Contains(" Name: " + "tests.tiny".PadRight(35) + "Value: 7", lines);
        }

        [Fact]
        public void TimeLogReadsEachSelectedPortWithItsOwnSize()
        {
            SimIo simIo = new SimIo();
            // 1 << 24 is 16777216, a value that needs all four bytes, so a read cut to one byte
            // could not show 16777216.
            simIo.IoWrite(simIo.IoConnect("tests.timelog.value"), 1 << 24);
            simIo.IoConnectSpecSize("tests.timelog.tiny", 1);
            // The log numbers its connections from 0: the value port is selected until one of its
            // connections has the number of the one-byte port's entry.
            int tiny = 0;
            // Finds the entry number of the one-byte port by name; if the name is absent, the loop
            // stops at the entry count.
            while (tiny < simIo.IoGetNumEntries() && simIo.IoGetNameInfo(tiny) != "tests.timelog.tiny")
                tiny++;
            List<string> sel = simIo.NewIoPortSel;
            // tiny + 1 copies are numbered 0 to tiny, so the last copy has the same number as the
            // one-byte port's entry. For example, if tiny is 3, four copies are numbered 0 to 3.
            sel.AddRange(Enumerable.Repeat("tests.timelog.value", tiny + 1));
            string path = Path.GetTempFileName();

            simIo.IoStartTimeLog(path, sel, false);
            // The sleeps let the time log write once and then stop writing before the file is
            // read; one line per selected connection is expected.
            Thread.Sleep(200);
            simIo.IoStopTimeLog();
            Thread.Sleep(200);

            string[] lines = File.ReadAllLines(path);
            File.Delete(path);
            Assert.Equal(tiny + 1, lines.Length);
            Assert.All(lines, line => Assert.EndsWith("Value: 16777216", line));
        }
    }
}
