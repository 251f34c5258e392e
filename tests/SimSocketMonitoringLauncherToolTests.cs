/*
 * Tests the Launcher, which starts a SimSocketMonitoringServer process for each IP net and passes
 * it the net and an analyzer command line built from LauncherConfiguration. Started servers are
 * found by scanning /proc for processes whose command line contains the server path; the two
 * arguments after that path are taken as the net and the analyzer command. Each launching test
 * ends every such server in finally and waits for the launcher's threads, so a failed assertion
 * leaves no process running. A final test saves the configuration, reads it back and restores the
 * config file.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using CaldaRex.SimSocketMonitoringLauncherTool;
using Xunit;

namespace Tests
{
    public class SimSocketMonitoringLauncherToolTests
    {
        /// <summary>
        /// The server executable is expected next to the test assembly; Missing names a file that
        /// does not exist there.
        /// </summary>
        static readonly string Server = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SimSocketMonitoringServer.exe");
        static readonly string Missing = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "missing.exe");

        // The analyzer is never started by the stand-in server: any existing file will do.
        static LauncherConfiguration Conf(string server, string analyzer)
        {
            // Checksum warnings are turned off and sequence warnings left on, so the command line
            // should carry the checksum option and not the sequence one.
            return new LauncherConfiguration { SSMServerPath = server, WSPath = analyzer, WSStartMonitoring = true, WSSequenceWarningOff = false, WSChecksumWarningOff = true };
        }

        /// <summary>The stand-in servers this test run started, as pid and command line.</summary>
        static List<KeyValuePair<int, string[]>> Servers()
        {
            var found = new List<KeyValuePair<int, string[]>>();
            // /proc holds one directory per process, named by its pid. Other entries fail the
            // number parse and are skipped.
            foreach (string dir in Directory.GetDirectories("/proc"))
            {
                int pid;
                if (!int.TryParse(Path.GetFileName(dir), out pid))
                    continue;
                try
                {
                    // cmdline separates arguments with NUL bytes. A process that ends or cannot be
                    // read during the scan throws, and the catches skip it.
                    string[] args = File.ReadAllText(dir + "/cmdline").Split('\0');
                    int at = Array.IndexOf(args, Server);
                    if (at >= 0)
                        found.Add(new KeyValuePair<int, string[]>(pid, args.Skip(at + 1).Take(2).ToArray()));
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }
            }
            return found;
        }

        static KeyValuePair<int, string[]> WaitForServer(ushort net)
        {
            // Polls up to 100 times, 50 ms apart, about five seconds in all, for a server whose
            // first argument is this net's number.
            for (int i = 0; i < 100; i++)
            {
                var server = Servers().FirstOrDefault(s => s.Value.Length > 0 && s.Value[0] == net.ToString());
                // When nothing matches, FirstOrDefault on KeyValuePair gives a default pair whose
                // Value is null.
                if (server.Value != null)
                    return server;
                Thread.Sleep(50);
            }
            throw new Exception("No server for IP net " + net + " started");
        }

        // Under Mono the close event does not reach another process, so the servers are ended here.
        static void EndAll(Launcher launcher)
        {
            launcher.IsClosingEvent.Set();
            foreach (var server in Servers())
            {
                // An ArgumentException means the process ended between the scan and the kill.
                try { Process.GetProcessById(server.Key).Kill(); } catch (ArgumentException) { }
            }
            // WaitForThreads comes last, after the closing event is set and no server is left
            // running.
            launcher.WaitForThreads();
        }

        [Fact]
        public void LaunchStartsTheServerWithTheNetAndAnalyzerOptionsAndRefusesTheSameNetAgain()
        {
            var launcher = new Launcher();
            try
            {
                launcher.Launch(3, Conf(Server, Server), null);
                string[] args = WaitForServer(3).Value;
                // args[1] is the analyzer command. It starts with the server path because Conf
                // passed that path as the analyzer, followed by -ni.
                Assert.StartsWith(Server + " -ni ", args[1]);
                Assert.Contains("SimSocket3 -k ", args[1]);
                Assert.Contains("ip.check_checksum:FALSE", args[1]);
                Assert.DoesNotContain("tcp.analyze_sequence_numbers", args[1]);
                Assert.True(launcher.HasActiveMonitoring());

                // Launching a net that is already monitored throws, and no second server appears.
                var refused = Assert.Throws<Exception>(() => launcher.Launch(3, Conf(Server, Server), null));
                Assert.Equal("Wireshark for IP net 3 is already running.", refused.Message);
                Assert.Single(Servers());
            }
            finally
            {
                EndAll(launcher);
            }
        }

        [Fact]
        public void LaunchRefusesAMissingServerOrAnalyzerFile()
        {
            var launcher = new Launcher();
            // The configured server and analyzer paths are each checked. A missing server is
            // refused even though the analyzer exists, and nothing stays active.
            var noServer = Assert.Throws<Exception>(() => launcher.Launch(3, Conf(Missing, Server), null));
            Assert.Equal("SimSocketMonitoringServer.exe file is not located.", noServer.Message);
            var noAnalyzer = Assert.Throws<Exception>(() => launcher.Launch(3, Conf(Server, Missing), null));
            Assert.Equal("Wireshark.exe file is not located.", noAnalyzer.Message);
            Assert.False(launcher.HasActiveMonitoring());
        }

        [Fact]
        public void ServerEndingCallsBackWithItsNetAndFreesTheNet()
        {
            var launcher = new Launcher();
            var ended = new List<ushort>();
            var done = new ManualResetEvent(false);
            try
            {
                // The callback receives the net of the server that ended and signals an event,
                // because it runs on another thread.
                launcher.Launch(4, Conf(Server, Server), net => { ended.Add(net); done.Set(); return true; });
                Process.GetProcessById(WaitForServer(4).Key).Kill();

                // Waits up to ten seconds. After the callback, net 4 is free, so launching it
                // again starts a new server.
                Assert.True(done.WaitOne(10000));
                Assert.Equal(new ushort[] { 4 }, ended);
                Assert.False(launcher.HasActiveMonitoring());
                launcher.Launch(4, Conf(Server, Server), null);
                WaitForServer(4);
            }
            finally
            {
                EndAll(launcher);
            }
        }

        [Fact]
        public void SavedConfigurationIsReadBack()
        {
            // Saving writes the config file of the running program: here the test assembly's.
            string file = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
            // The existing file's text is kept so finally can restore it, or delete the file if
            // there was none.
            string kept = File.Exists(file) ? File.ReadAllText(file) : null;
            try
            {
                var saved = new LauncherConfiguration { SSMServerPath = Server, WSPath = "/opt/analyzer", WSStartMonitoring = false, WSSequenceWarningOff = true, WSChecksumWarningOff = false, killAllMonitoringServersAtExit = true };
                Assert.True(saved.SaveConfiguration());

                var read = new LauncherConfiguration();
                Assert.True(read.ReadConfiguration());
                Assert.Equal(Server, read.SSMServerPath);
                Assert.Equal("/opt/analyzer", read.WSPath);
                Assert.False(read.WSStartMonitoring);
                Assert.True(read.WSSequenceWarningOff);
                Assert.False(read.WSChecksumWarningOff);
                Assert.True(read.killAllMonitoringServersAtExit);
            }
            finally
            {
                if (kept != null)
                    File.WriteAllText(file, kept);
                else
                    File.Delete(file);
            }
        }
    }
}
