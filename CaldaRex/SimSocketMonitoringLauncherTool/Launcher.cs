/*
 * Starts one monitoring server process per IP net number and hands it a Wireshark command line
 * that reads that net's named pipe. Running servers sit in a dictionary guarded by m_lock. Launch
 * adds an entry and starts a watcher thread. When the process exits, the watcher removes the
 * entry, disposes the process and, unless IsClosingEvent is set, calls the caller's callback.
 * Servers are stopped only through named events, and WaitForThreads joins the watchers.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace CaldaRex.SimSocketMonitoringLauncherTool
{
    class Launcher
    {
        public EventWaitHandle IsClosingEvent { get; private set; }
        /// <summary>
        /// Keyed by IPNet.ToString(), e.g. "3". An entry exists from just after the server starts
        /// until its watcher sees it exit, so a second Launch for that net throws.
        /// </summary>
        Dictionary<string, Process> m_aServers = new Dictionary<string, Process>();
        List<Thread> m_threads = new List<Thread>();
        object m_lock = new object();

        public Launcher()
        {
            // Manual reset, so once set it stays signalled for every watcher that checks it later.
            IsClosingEvent = new EventWaitHandle(false, EventResetMode.ManualReset);
        }
        public void Launch(ushort IPNet, LauncherConfiguration launcherConfiguration, Func<ushort, bool> notifyFunctionWhenDone)
        {
            // Both executables are checked before the duplicate check or any process start, so a
            // missing file throws with no side effects.
            if (!File.Exists(launcherConfiguration.SSMServerPath))
            {
                throw new Exception("SimSocketMonitoringServer.exe file is not located.");
            }

			if (!File.Exists(launcherConfiguration.WSPath))
            {
                throw new Exception("Wireshark.exe file is not located.");
            }
            else
            {
                // The check and the add hold m_lock, under which the watcher threads remove entries.
                lock (m_lock)
                {
                    if (m_aServers.ContainsKey(IPNet.ToString()))
                    {
                        throw new Exception("Wireshark for IP net " + IPNet.ToString() + " is already running.");
                    }
                }

                Process procSSM = new Process();
                procSSM.StartInfo.FileName = launcherConfiguration.SSMServerPath;
                // The net number is the first argument, and WSPath plus the parameters follow as
                // one quoted argument. For net 3 that is 3, a space, then the quoted Wireshark
                // command line.
                procSSM.StartInfo.Arguments = IPNet.ToString() + " \"" + launcherConfiguration.WSPath +
                    GetWiresharkParams(IPNet, launcherConfiguration.WSStartMonitoring, launcherConfiguration.WSSequenceWarningOff, launcherConfiguration.WSChecksumWarningOff) + "\"";
                procSSM.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                procSSM.Start();
                lock (m_lock)
                {
                    m_aServers.Add(IPNet.ToString(), procSSM);
                }

                Thread t = new Thread(() => 
                { 
                  try
                  {
                      // An exception from waiting is swallowed, so the entry is still removed and
                      // the process disposed.
                      procSSM.WaitForExit();
                  }
                  catch { }

                  lock (m_lock)
                  {
                      m_aServers.Remove(IPNet.ToString());
                  }
                  procSSM.Dispose();
                    
                  // WaitOne(0) only tests the event without blocking, so exits that happen after
                  // it is set are not reported.
                  if (!IsClosingEvent.WaitOne(0))
                  {
                      if (notifyFunctionWhenDone != null)
                          notifyFunctionWhenDone(IPNet);
                  }
                  
                });
 
                m_threads.Add(t);
                t.Start();
            }
        }

        private string GetWiresharkParams(ushort IPNet, bool bWSStartMonitoring = true, bool bSequenceWarningOff = true, bool bChecksumWarningOff = true)
        {
            string sDisableSequenceAnal = " -o tcp.analyze_sequence_numbers:FALSE ";
            string sDisableChecksumAnal = " -o ip.check_checksum:FALSE ";
            // For net 3 this gives \\.\pipe\SimSocket3. With all flags true, the result is -ni
            // \\.\pipe\SimSocket3 -k followed by both -o options, checksum first.
            string sPipe = @"\\.\pipe\SimSocketX".Replace("X", IPNet.ToString());
            string sParams = " -ni " + sPipe;
            if (bWSStartMonitoring)
            {
                sParams += " -k ";
            }
            if (bChecksumWarningOff)
            {
                sParams += sDisableChecksumAnal;
            }
            if (bSequenceWarningOff)
            {
                sParams += sDisableSequenceAnal;
            }
            return sParams;
        }

        public void StopMonitoringServer(ushort IPnet)
        {
            try
            {
                // The server is asked to stop through this named event rather than being killed.
                // If no server has the name open, the event is created, signalled and gone again
                // once its handle is closed, so it can't stop a later server.
                string sMonitoringEvent = "IPNET_" + IPnet + "_MONITORING_CLOSE_EVENT";
                var closeEvent = new EventWaitHandle(false, EventResetMode.AutoReset, sMonitoringEvent);
                closeEvent.Set();
                closeEvent.Close();
            }
            catch { /* Already stopped? */}
        }

        public bool HasActiveMonitoring()
        {
            return m_aServers.Count == 0 ? false : true;
        }

        public void StopAllMonitoring()
        {
            // Watcher threads remove entries from m_aServers under m_lock, so the loop holds it.
            lock (m_lock)
            {
                foreach (var server in m_aServers)
                {
                    // Keys came from IPNet.ToString(), so they convert back to the same ushort.
                    // StopMonitoringServer only signals and leaves the dictionary untouched.
                    StopMonitoringServer(Convert.ToUInt16(server.Key));
                }
            }
        }

        public void WaitForThreads()
        {
            // Each Join returns only after that watcher's server has exited and any callback has
            // returned.
            foreach (var t in m_threads)
            {
                t.Join();
            }
        }
    }
}
