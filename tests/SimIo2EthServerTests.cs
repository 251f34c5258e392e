/*
 * Drives the server window. It starts the server on a free loopback port, connects a TCP client
 * that sends lines and disconnects, and expects the window's log box to record each event. Exit,
 * confirmed with "Yes", must stop the server even while a client keeps sending. Port, tray and
 * autostart settings go to the current user's registry and are read back by a second window. Each
 * test deletes its keys in finally, so later runs start from defaults.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using SimIo2EthServer;
using Xunit;

namespace Tests
{
    public class SimIo2EthServerTests
    {
        /// <summary>
        /// Current-user key that holds the window's settings; the tests delete it so that each run
        /// starts and ends at defaults.
        /// </summary>
        const string AppKey = @"Software\DrasaBex\SimIo2Eth Server";
        /// <summary>
        /// The autostart check box adds or removes the server's value under this key.
        /// </summary>
        const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        // Opens the window and starts its server on a free port of this machine with the Start button.
        private static SimIo2EthServerForm Started(out int port, out TextBox log)
        {
            // Listening on port 0 makes the system pick a free port; the probe is stopped at once
            // so the server can bind that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            var form = new SimIo2EthServerForm();
            form.Show();
            IotoolTests.Get<NumericUpDown>(form, "PortNumericUpDown").Value = port;
            IotoolTests.Get<Button>(form, "StartServerButton").PerformClick();
            // The local copy is needed because a lambda cannot capture an out parameter.
            TextBox shown = log = IotoolTests.Get<TextBox>(form, "LogTextBox");
            // Waits until the log shows the server started, so callers connect only after it
            // listens.
            IotoolTests.Pump(() => shown.Text.Contains("started"));
            return form;
        }

        [Fact]
        public void StartedServerLogsClientConnectDataAndDisconnectInTheWindow()
        {
            int port;
            TextBox log;
            try
            {
                using (var form = Started(out port, out log))
                {
                    using (var client = new TcpClient("127.0.0.1", port))
                    {
                        byte[] data = Encoding.ASCII.GetBytes("ping 42\n");
                        client.GetStream().Write(data, 0, data.Length);
                        IotoolTests.Pump(() => log.Text.Contains("ping 42"));
                    }
                    IotoolTests.Pump(() => log.Text.Contains("disconnected"));

                    // Blank lines are dropped; the four that remain are start, connect, data and
                    // disconnect, in that order.
                    string[] lines = log.Lines.Where(l => l != "").ToArray();
                    Assert.Equal(4, lines.Length);
                    Assert.Contains("started on port " + port, lines[0]);
                    Assert.EndsWith("connected", lines[1]);
                    Assert.EndsWith(": ping 42", lines[2]);
                    Assert.EndsWith("disconnected", lines[3]);
                    // The Start button is expected to stay disabled while the server runs.
                    Assert.False(IotoolTests.Get<Button>(form, "StartServerButton").Enabled);

                    SimCanConfiguratorTests.Answering(() => IotoolTests.Get<Button>(form, "ExitButton").PerformClick(), "Yes");
                    Assert.False(form.Visible);
                }
            }
            finally
            {
                // With false, DeleteSubKeyTree does not throw when the key is absent.
                Registry.CurrentUser.DeleteSubKeyTree(AppKey, false);
            }
        }

        [Fact]
        public void ExitWhileAClientKeepsSendingStopsTheServer()
        {
            int port;
            TextBox log;
            try
            {
                using (var form = Started(out port, out log))
                using (var client = new TcpClient())
                {
                    client.Connect("127.0.0.1", port);
                    bool sending = true;
                    var sender = new Thread(() =>
                    {
                        byte[] data = Encoding.ASCII.GetBytes("tick\n");
                        // Poll with SelectError ends the loop once the socket reports an error;
                        // clearing the flag ends it too.
                        while (sending && client.Client.Poll(20000, SelectMode.SelectError) == false)
                            client.Client.Send(data);
                    });
                    sender.Start();
                    IotoolTests.Pump(() => log.Text.Contains("tick"));

                    // A close still waiting for the server thread after 5 s is interrupted, so that
                    // the test fails instead of hanging.
                    Thread ui = Thread.CurrentThread;
                    Stopwatch closing = Stopwatch.StartNew();
                    using (new System.Threading.Timer(_ => ui.Interrupt(), null, 5000, Timeout.Infinite))
                        SimCanConfiguratorTests.Answering(() => IotoolTests.Get<Button>(form, "ExitButton").PerformClick(), "Yes");
                    // Interrupt breaks a blocked wait on the UI thread, so reaching this point in
                    // under 5 s shows that the exit did not wait on the server thread.
                    Assert.InRange(closing.ElapsedMilliseconds, 0, 4999);
                    // Stops and joins the sender, so it ends before the client is disposed.
                    sending = false;
                    sender.Join();
                    Assert.False(form.Visible);
                }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(AppKey, false);
            }
        }

        [Fact]
        public void PortMinimizeToTrayAndAutoStartSettingsAreKeptAcrossTwoFormInstances()
        {
            Registry.CurrentUser.DeleteSubKeyTree(AppKey, false);
            // CreateSubKey opens the Run key for writing, creating it if missing, so any leftover
            // autostart value can be removed first.
            Registry.CurrentUser.CreateSubKey(RunKey).DeleteValue("SimIo2Eth Server", false);
            try
            {
                using (var first = new SimIo2EthServerForm())
                {
                    // 5000 is the port shown when no setting is stored.
                    Assert.Equal(5000, IotoolTests.Get<NumericUpDown>(first, "PortNumericUpDown").Value);
                    first.Show();
                    IotoolTests.Get<NumericUpDown>(first, "PortNumericUpDown").Value = 5123;
                    IotoolTests.Get<CheckBox>(first, "MinimizeToTrayCheckBox").Checked = true;
                    IotoolTests.Get<CheckBox>(first, "AutoStartCheckBox").Checked = true;
                    // Closing is expected to store the settings; the Run value added by checking
                    // autostart ends with " /background /start".
                    first.Close();
                }
                Assert.EndsWith(" /background /start", (string)Registry.CurrentUser.OpenSubKey(RunKey).GetValue("SimIo2Eth Server"));

                using (var second = new SimIo2EthServerForm())
                {
                    Assert.Equal(5123, IotoolTests.Get<NumericUpDown>(second, "PortNumericUpDown").Value);
                    Assert.True(IotoolTests.Get<CheckBox>(second, "MinimizeToTrayCheckBox").Checked);
                    Assert.True(IotoolTests.Get<CheckBox>(second, "AutoStartCheckBox").Checked);


                    // Unchecking is expected to remove the Run value at once, without closing the
                    // window.
                    IotoolTests.Get<CheckBox>(second, "AutoStartCheckBox").Checked = false;
                    Assert.Null(Registry.CurrentUser.OpenSubKey(RunKey).GetValue("SimIo2Eth Server"));
                }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(AppKey, false);
                // Removes both the settings key and the Run value, even when an assertion failed.
                Registry.CurrentUser.CreateSubKey(RunKey).DeleteValue("SimIo2Eth Server", false);
            }
        }
    }
}
