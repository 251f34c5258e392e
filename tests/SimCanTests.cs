/*
 * Tests the simulated CAN bus. One test runs the TestSimCan program under mono in an empty
 * temporary folder and checks its console report and the CanLog.txt it writes there. The others
 * drive a SimCanBus directly: they start and stop its log with ID selections, read the log's
 * length and IDs, write it to a file, and check that a refused second start leaves the first log's
 * channel alone.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Briberix.CaldaRex;
using TCSimCan;
using Xunit;

namespace Tests
{
  public class SimCanTests
  {
    [Fact]
    public void TestSimCanLogsItsEightFramesInHex()
    {
      string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
      Directory.CreateDirectory(dir);
      string exe = Path.Combine(Path.GetDirectoryName(typeof(SimCanBus).Assembly.Location), "TestSimCan.exe");
      var start = new ProcessStartInfo("mono", "\"" + exe + "\"")
      {
        WorkingDirectory = dir, UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
      };
      using (Process p = Process.Start(start))
      {
        // Feeds one line and then ends the input. All output is read before WaitForExit, so a full
        // output pipe cannot stall the program.
        p.StandardInput.WriteLine("x");
        p.StandardInput.Close();
        string output = p.StandardOutput.ReadToEnd();
        Assert.True(p.WaitForExit(30000));
        Assert.Contains("Number of received CAN messages in log file: 8", output);
        Assert.Contains("id 1 was received: True", output);
        Assert.Contains("id 8 was received: False", output);
      }
      string[] log = File.ReadAllLines(Path.Combine(dir, "CanLog.txt"));
      Directory.Delete(dir, true);
      Assert.Equal(8, log.Length);
      // The first frame logs one data byte and the eighth logs eight; 0x0A to 0x50 are 10 to 80 in
      // steps of 10.
      Assert.Equal(" Id: 0x000       Data: 0x0A", log[0]);
      Assert.Equal(" Id: 0x007       Data: 0x0A 0x14 0x1E 0x28 0x32 0x3C 0x46 0x50", log[7]);
    }

    [Fact]
    public void LogKeepsTheSelectedFramesSentBeforeItsStop()
    {
      var bus = new SimCanBus();
      int h = bus.CanOpen("CAN1");
      CanMsg m = bus.NewCanMsg;
      // The value 300 is logged as 044, which is 300 minus 256, so only the low byte is stored.
      bus.SetCanMsgData(ref m, 0, 300);
      // A selection starting with -1 leaves out the listed IDs, so ID 2 is dropped and IDs 1 and 3
      // remain. A second start while the log runs is refused.
      Assert.True(bus.CanStartLog("CAN1", new List<int> { -1, 2 }));
      Assert.False(bus.CanStartLog("CAN1", SimCanBus.NoFilter));
      // The third argument is the data length, so ID 3's frame logs three bytes: 044 000 000.
      for (uint id = 1; id <= 3; id++)
      {
        m.id = id;
        bus.CanSend(h, m, id);
      }
      bus.CanStopLog();
      Assert.Equal(2, bus.CanLogLength());
      Assert.False(bus.CanLogIdExists(2));
      Assert.True(bus.CanLogIdExists(3));
      string path = Path.GetTempFileName();
      bus.CanLogToFile(path);
      string[] lines = File.ReadAllLines(path);
      File.Delete(path);
      Assert.Equal(" Id: 1          Data: 044", lines[0].TrimEnd());
      Assert.Equal(" Id: 3          Data: 044 000 000", lines[1].TrimEnd());
      // The lengths are compared before trimming, which shows that each line is padded to one
      // fixed width.
      Assert.Equal(lines[0].Length, lines[1].Length);

      // Once stopped, a new log may start; an accepting selection keeps only its IDs.
      Assert.True(bus.CanStartLog("CAN1", new List<int> { 0, 2 }));
      for (uint id = 1; id <= 2; id++)
      {
        m.id = id;
        bus.CanSend(h, m, 1);
      }
      bus.CanStopLog();
      Assert.Equal(1, bus.CanLogLength());
      Assert.True(bus.CanLogIdExists(2));

      // A stop takes what is queued but doesn't wait for a node that keeps sending every 100 ms.
      Assert.True(bus.CanStartLog("CAN1", SimCanBus.NoFilter));
      // The sender sends every 100 ms until done is set. The stop runs on its own thread, so a
      // stop that waits for the sender ends the 2.5 s Join instead of hanging the test. done is
      // set before asserting, so the sender always ends.
      var done = new ManualResetEvent(false);
      var sender = new Thread(() => { while (!done.WaitOne(100)) bus.CanSend(h, m, 1); });
      sender.Start();
      Thread.Sleep(300);
      var stopper = new Thread(bus.CanStopLog);
      stopper.Start();
      bool stopped = stopper.Join(2500);
      done.Set();
      sender.Join();
      Assert.True(stopped);
      bus.CanClose(h);
    }

    [Fact]
    public void ARefusedSecondLogStartLeavesTheLogsChannelToItsStop()
    {
      var bus = new SimCanBus();
      // The log's channel gets the first free handle: the one this open and close give back.
      int logHandle = bus.CanOpen("CAN1");
      bus.CanClose(logHandle);
      Assert.True(bus.CanStartLog("CAN1", SimCanBus.NoFilter));
      Assert.False(bus.CanStartLog("CAN1", SimCanBus.NoFilter));
      bus.CanStopLog();
      // After the stop, a statistics call on the log's handle is expected to return 0, even though
      // a second start was refused in between.
      Assert.Equal(0, bus.CanGetStatistics(logHandle, bus.NewCanStatistics));
    }
  }
}
