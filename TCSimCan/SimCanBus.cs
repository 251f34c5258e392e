using System.Collections.Generic;
using System.IO;
using System.Threading;
using Briberix.CaldaRex;

namespace TCSimCan
{
  public class SimCanBus
  {
    /// <summary>
    /// Contructor.
    /// </summary>
    public SimCanBus()
    { }
    /// <summary>
    /// Null as a filter makes CanStartLog log every message, while CanReceive passes no selection
    /// array.
    /// </summary>
    public static List<int> NoFilter
    {
      get { return null; }
    }
    /// <summary>
    /// new empty list of integers. (may be used as aFilter value)
    /// </summary>
    public List<int> NewCanMsgSel
    {
      get { return new List<int>(); }
    }
    /// <summary>
    /// new empty CAN message
    /// </summary>
    public CanMsg NewCanMsg
    {
      get { return new CanMsg(); }
    }
    /// <summary>
    /// Get New CAN statistics. All statistics start at 0.
    /// </summary>
    public CanStatistics NewCanStatistics
    {
      get { return new CanStatistics(); }
    }
    /// <summary>
    /// Get New time stamp. Clock is at 0.
    /// </summary>
    public CanTimeStamp NewCanTimeStamp
    {
      get { return new CanTimeStamp(); }
    }
    /// <summary>
    /// Set CAN message data byte at specified byte number. No range check is done.
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="byteno"></param>
    /// <param name="value"></param>
    public void SetCanMsgData(ref CanMsg msg, int byteno, int value)
    {
      // The value is cast to byte, so only its low 8 bits are kept: 300 is stored as 44. An index
      // past the array throws.
      msg.data[byteno] = (byte)value;
    }
    /// <summary>
    /// Get the Data byte value from CAN message at specified byte number.
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="byteno"></param>
    /// <returns></returns>
    public int GetCanMsgData(CanMsg msg, int byteno)
    {
      return msg.data[byteno];
    }
    /// <summary>
    /// Get the length of the valid Data within a CAN message.
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    public int GetCanMsgLength(CanMsg msg)
    {
      return msg.length;
    }
    /// <summary>
    /// Open a CAN communication channel.
    /// </summary>
    /// <param name="name">Type of communication port.</param>
    /// <returns>Communication handle.</returns>
    public int CanOpen(string name)
    {
      SimCan.CanInit();
      return SimCan.CanOpen(name);  //note CaldaRex reqires "USBCAN0" (and not "USBCAN") to open.
    }
    /// <summary>
    /// Close a CAN communication channel.
    /// </summary>
    /// <param name="handle">Communication handle.</param>
    /// <returns>Command completion value.</returns>
    public int CanClose(int handle)
    {
      return SimCan.CanClose(handle);
    }
    /// <summary>
    /// Send Can Message.
    /// </summary>
    /// <param name="handle">Communication handle.</param>
    /// <param name="canMsg">Can Message.</param>
    /// <param name="dataLength">Length of Message (0 - 8).</param>
    /// <returns>Command completion value.</returns>
    public int CanSend(int handle, CanMsg canMsg, uint dataLength)
    {
      // Sends at once with a delay of 0. dataLength should be between 0 and 8.
      return SimCan.CanSend(handle, ref canMsg, dataLength, 0);  // delay is 0
    }
    /// <summary>
    /// Wait for Message.
    /// </summary>
    /// <param name="handle">Communication handle.</param>
    /// <param name="msg">CAN Message.</param>
    /// <param name="canMsgSelList">IDs to be rejected if negative numbers and IDs to be accepted if positive numbers.</param>
    /// <param name="milliseconds">Maximum waiting time in millseconds.</param>
    /// <returns>Command completion value.</returns>
    public int CanReceive(int handle, CanMsg msg, List<int> canMsgSelList, uint milliseconds)
    {
      uint maxdatalength = 0;
      uint dropencounter = 0;
      // A null list passes null through to the library, which means no selection array. An empty
      // list passes an empty array instead, which is not the same as null.
      int[] msgSel = canMsgSelList != null ? canMsgSelList.ToArray() : null;
      // CanMsg is a class, so the caller's msg is filled in place, its length included. The
      // length copy and the drop count go into locals and are thrown away.
      return SimCan.CanReceive(handle, ref msg, ref maxdatalength, msgSel, FrameType.StandardFrame, ref dropencounter, milliseconds);
    }
    /// <summary>
    /// Read current CAN status. 
    /// </summary>
    /// <param name="handle">Communication handle.</param>
    /// <param name="stat">Can Statistics</param>
    /// <returns>Command completion value.</returns>
    public int CanGetStatistics(int handle, CanStatistics stat)
    {
      // stat is passed by value and then by ref to a local copy, so the caller's object gets no
      // results unless CanStatistics is a reference type.
      return SimCan.CanGetStatistics(handle, ref stat);
    }
    /// <summary>
    /// Read CAN clock. The time is reset through can reset command. The TimeStamp is updated during each send or receive command.
    /// </summary>
    /// <param name="handle">Communication handle.</param>
    /// <param name="timeStamp">Can Time Stamp.</param>
    /// <returns>Command completion value.</returns>
    public int CanGetLastTimeStamp(int handle, CanTimeStamp timeStamp)
    {
      return SimCan.CanGetLastTimeStamp(handle, ref timeStamp);
    }

    #region Logging
    LogCan logCan;
    int handle;
    Thread canLoggingThread = null;
    /// <summary>
    /// Start logging CAN messages in a seperate thread. 
    /// </summary>
    /// <param name="name">Name of communication type.</param>
    /// <param name="canMsgSel">IDs to be rejected if negative numbers and IDs to be accepted if positive numbers. Null value rejects Id = 0 and accepts all others.</param>
    public bool CanStartLog(string name, List<int> canMsgSel)
    {
      // Only one logging session can exist. A second start returns false without opening a
      // channel, and the running session keeps its handle for CanStopLog.
      if (canLoggingThread != null) // can only run one channel at a time
      {
        return false;
      }
      handle = 0;
      // Init and open happen on every start, so each session gets its own handle. CanStopLog
      // closes that handle.
      SimCan.CanInit();
      handle = SimCan.CanOpen(name);   //note CaldaRex reqires "USBCAN0" (and not "USBCAN") to open.
      logCan = new LogCan(handle, canMsgSel);
      logCan.StartLogging();
      canLoggingThread = new Thread(logCan.CanLog);
      canLoggingThread.Start();
      return true;
    }
    /// <summary>
    /// End Logging CAN messages.
    /// </summary>
    public void CanStopLog()
    {
      if (canLoggingThread == null)
      {
        return;
      }
      logCan.StopLogging();
      // Joins before closing the channel so the logging thread never calls receive on a closed
      // handle.
      canLoggingThread.Join();
      // Cleared only after the join, so a new CanStartLog is refused until the old thread has
      // fully exited.
      canLoggingThread = null;
      SimCan.CanClose(handle);
    }
    /// <summary>
    /// Write Log file
    /// </summary>
    /// <param name="filePath">Folder path for the log.</param>
    public void CanLogToFile(string filePath)
    {
      if (File.Exists(filePath))
      {
        File.Delete(filePath);
      }
      // Buff is read while no lock is held, so call this after CanStopLog. If logging never
      // started, logCan is null and this throws.
      using (StreamWriter sw = new StreamWriter(filePath))
      {
        // Only lengths 0 to 8 produce a line; any other length writes nothing for that entry.
        // Decimal bytes are zero-padded to 3 digits, so 7 prints as 007. The trailing PadRight
        // keeps every line the same width: 39 = 8 bytes * 4 chars + 7, minus 4 for each extra byte
        // shown.
        for (int i = 0; i < logCan.Buff.Count; i++)
        {
          // padleft and pad right for formatting
          if (logCan.MsgLength[i] == 0)
          {
            sw.WriteLine(" Id: {0}       Data:", logCan.Buff[i].id.ToString().PadRight(4));
          }
          if (logCan.MsgLength[i] == 1)
          {
            sw.WriteLine(" Id: {0}       Data: {1}", logCan.Buff[i].id.ToString().PadRight(4), logCan.Buff[i].data[0].ToString().PadLeft(3, '0').PadRight(39));
          }
          if (logCan.MsgLength[i] == 2)
          {
            sw.WriteLine(" Id: {0}       Data: {1} {2}", logCan.Buff[i].id.ToString().PadRight(4), logCan.Buff[i].data[0].ToString().PadLeft(3, '0'), logCan.Buff[i].data[1].ToString().PadLeft(3, '0').PadRight(35));
          }
          if (logCan.MsgLength[i] == 3)
          {
            sw.WriteLine(" Id: {0}       Data: {1} {2} {3}", logCan.Buff[i].id.ToString().PadRight(4), logCan.Buff[i].data[0].ToString().PadLeft(3, '0'), logCan.Buff[i].data[1].ToString().PadLeft(3, '0'), logCan.Buff[i].data[2].ToString().PadLeft(3, '0').PadRight(31));
          }
          if (logCan.MsgLength[i] == 4)
          {
            sw.WriteLine(" Id: {0}       Data: {1} {2} {3} {4}", logCan.Buff[i].id.ToString().PadRight(4), logCan.Buff[i].data[0].ToString().PadLeft(3, '0'), logCan.Buff[i].data[1].ToString().PadLeft(3, '0'), logCan.Buff[i].data[2].ToString().PadLeft(3, '0'), logCan.Buff[i].data[3].ToString().PadLeft(3, '0').PadRight(27));
          }
          if (logCan.MsgLength[i] == 5)
          {
            sw.WriteLine(" Id: {0}       Data: {1} {2} {3} {4} {5}", logCan.Buff[i].id.ToString().PadRight(4), logCan.Buff[i].data[0].ToString().PadLeft(3, '0'), logCan.Buff[i].data[1].ToString().PadLeft(3, '0'), logCan.Buff[i].data[2].ToString().PadLeft(3, '0'), logCan.Buff[i].data[3].ToString().PadLeft(3, '0'), logCan.Buff[i].data[4].ToString().PadLeft(3, '0').PadRight(23));
          }
          if (logCan.MsgLength[i] == 6)
          {
            sw.WriteLine(" Id: {0}       Data: {1} {2} {3} {4} {5} {6}", logCan.Buff[i].id.ToString().PadRight(4), logCan.Buff[i].data[0].ToString().PadLeft(3, '0'), logCan.Buff[i].data[1].ToString().PadLeft(3, '0'), logCan.Buff[i].data[2].ToString().PadLeft(3, '0'), logCan.Buff[i].data[3].ToString().PadLeft(3, '0'), logCan.Buff[i].data[4].ToString().PadLeft(3, '0'), logCan.Buff[i].data[5].ToString().PadLeft(3, '0').PadRight(19));
          }
          if (logCan.MsgLength[i] == 7)
          {
            sw.WriteLine(" Id: {0}       Data: {1} {2} {3} {4} {5} {6} {7}", logCan.Buff[i].id.ToString().PadRight(4), logCan.Buff[i].data[0].ToString().PadLeft(3, '0'), logCan.Buff[i].data[1].ToString().PadLeft(3, '0'), logCan.Buff[i].data[2].ToString().PadLeft(3, '0'), logCan.Buff[i].data[3].ToString().PadLeft(3, '0'), logCan.Buff[i].data[4].ToString().PadLeft(3, '0'), logCan.Buff[i].data[5].ToString().PadLeft(3, '0'), logCan.Buff[i].data[6].ToString().PadLeft(3, '0').PadRight(15));
          }
          if (logCan.MsgLength[i] == 8)
          {
            sw.WriteLine(" Id: {0}       Data: {1} {2} {3} {4} {5} {6} {7} {8}", logCan.Buff[i].id.ToString().PadRight(4), logCan.Buff[i].data[0].ToString().PadLeft(3, '0'), logCan.Buff[i].data[1].ToString().PadLeft(3, '0'), logCan.Buff[i].data[2].ToString().PadLeft(3, '0'), logCan.Buff[i].data[3].ToString().PadLeft(3, '0'), logCan.Buff[i].data[4].ToString().PadLeft(3, '0'), logCan.Buff[i].data[5].ToString().PadLeft(3, '0'), logCan.Buff[i].data[6].ToString().PadLeft(3, '0'), logCan.Buff[i].data[7].ToString().PadLeft(3, '0').PadRight(11));
          }
        }
        sw.Close();
      }
    }
    /// <summary>
    /// Write CAN Log file using hexidecimal.
    /// </summary>
    /// <param name="filePath">Folder path for the log.</param>
    public void CanLogToFileHex(string filePath)
    {
      if (File.Exists(filePath))
      {
        File.Delete(filePath);
      }
      using (StreamWriter sw = new StreamWriter(filePath))
      {
        for (int i = 0; i < logCan.Buff.Count; i++)
        {
          // X3 gives at least 3 hex digits, so ID 0x7F prints as 0x07F. The data bytes print as 2
          // digits each.
          sw.Write(" Id: 0x{0:X3}       Data:", logCan.Buff[i].id);
          for (int j = 0; j < logCan.MsgLength[i]; j++)
          {
            sw.Write(" 0x{0:X2}", logCan.Buff[i].data[j]);
          }
          sw.WriteLine();
        }
        sw.Close();
      }
    }
    /// <summary>
    /// Return number of messages written to the log file.
    /// </summary>
    /// <returns></returns>
    public int CanLogLength()
    {
      // Counts buffered messages, which equals Buff.Count because both lists grow together.
      return logCan.MsgLength.Count;
    }

    /// <summary>
    /// Check if the ID was written to the log file.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool CanLogIdExists(uint id)
    {
      for (int i = 0; i < logCan.Buff.Count; i++)
      {
        if (id == logCan.Buff[i].id)
        {
          return true;
        }
      }
      return false;
    }
    #endregion Logging
  }

  /// <summary>
  /// Collects received messages on a worker thread. Buff and MsgLength are filled in step, so index
  /// i in one always matches index i in the other.
  /// </summary>
  public class LogCan
  {
    private List<CanMsg> buff = new List<CanMsg>();
    private List<uint> msgLength = new List<uint>();
    private Semaphore runningSemaphore;
    private int handle;
    private List<int> canMsgSel;
    private bool run;
    /// <summary>
    /// Contructor.
    /// </summary>
    /// <param name="handle">Communication handle.</param>
    /// <param name="canMsgSel">Message Selector list.</param>
    public LogCan(int handle, List<int> canMsgSel)
    {
      this.handle = handle;
      this.canMsgSel = canMsgSel;
      // A named semaphore is shared across processes, so the run flag is guarded machine-wide
      // under this name, not just per instance.
      runningSemaphore = new Semaphore(1, 1, "TCSIMCAN_LOGGING");  // semaphore name avoids conflict with other tcsimlib assemblies.
    }
    /// <summary>
    /// Reads the run flag under the semaphore so the logging thread sees StopLogging from the
    /// caller's thread.
    /// </summary>
    private bool Running()
    {
      runningSemaphore.WaitOne();
      bool running = run;
      runningSemaphore.Release();
      return running;
    }
    public void StartLogging()
    {
      runningSemaphore.WaitOne();
      run = true;
      runningSemaphore.Release();
    }
    public void StopLogging()
    {
      runningSemaphore.WaitOne();
      run = false;
      runningSemaphore.Release();
    }
    /// <summary>
    /// Buffer that will be exported to a log file.
    /// </summary>
    public List<CanMsg> Buff
    {
      get { return buff; }
    }
    /// <summary>
    /// Length of message to be exported.
    /// </summary>
    public List<uint> MsgLength
    {
      get { return msgLength; }
    }
    /// <summary>
    /// CAN logging function that executes in a seperate thread.
    /// </summary>
    public void CanLog()
    {
      uint msgLength = 0;
      uint dropEncounter = 0;
      bool rejectZeroOnly = false;
      bool rejectIdList = false;
      // determine canMsgSel logic
      if (canMsgSel == null)
      {
        rejectZeroOnly = true;
      }
      if (canMsgSel != null)
      {
        // The sign of the first entry picks the mode: negative means the rest of the list are IDs
        // to reject, anything else means the rest are IDs to accept. The first entry itself is
        // never compared against an ID.
        if (canMsgSel.Count > 0 && canMsgSel[0] < 0)
        {
          rejectIdList = true;
        }
      }
      // The receive times out after 1000 ms, so StopLogging can take up to about a second before
      // this loop sees run == false. Frames sent before the stop are still queued: once stopped,
      // the loop takes them without waiting and ends at the first receive that finds none.
      int received = 1;
      bool running;
      while ((running = Running()) || received > 0)
      {
        // A fresh message each pass, because the stored CanMsg must not share data with the next
        // receive.
        CanMsg msg = new CanMsg();
        // Get Can Message
        if ((received = SimCan.CanReceive(handle, ref msg, ref msgLength, null, FrameType.StandardFrame, ref dropEncounter, running ? 1000u : 0)) > 0)
        {
          // Buffer all messages
          if (rejectZeroOnly)
          {
            // This path is taken when the selector is null. No ID is filtered here; only the
            // receive result decides what is kept.
            this.msgLength.Add(msgLength);
            buff.Add(msg);
          }
          else
          if (rejectIdList)
          {
            bool write_ok = true;
            // Starts at 1 because element 0 only carries the mode flag. For example {-1, 100, 200}
            // logs everything except IDs 100 and 200.
            for (int i = 1; i < canMsgSel.Count; i++)
            {
              if (msg.id == canMsgSel[i])
              {
                write_ok = false;
                break;
              }
            }
            if (write_ok)
            {
              this.msgLength.Add(msgLength);
              buff.Add(msg);
            }
          }
          else // accept Id list only
          {
            // With an empty list, or one holding only the flag, no message matches, so nothing is
            // logged.
            for (int i = 1; i < canMsgSel.Count; i++)
            {
              if (msg.id == canMsgSel[i])
              {
                this.msgLength.Add(msgLength);
                buff.Add(msg);
                break;
              }
            }
          }
        }
      }
      // The session is over, so its handle on the named semaphore is released.
      runningSemaphore.Close();
    }
  }
}
