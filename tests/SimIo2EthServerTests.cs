using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.Win32;
using SimIo2EthServer;
using Xunit;

namespace Tests
{
    public class SimIo2EthServerTests
    {
        const string AppKey = @"Software\DrasaBex\SimIo2Eth Server";
        const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        // Lets the form append the server thread's log lines until the log shows the text.
        static void PumpUntil(TextBox log, string text)
        {
            for (int i = 0; i < 500 && !log.Text.Contains(text); i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        [Fact]
        public void StartedServerLogsClientConnectDataAndDisconnectInTheWindow()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            try
            {
                using (var form = new SimIo2EthServerForm())
                {
                    form.Show();
                    Field<NumericUpDown>(form, "PortNumericUpDown").Value = port;
                    Field<Button>(form, "StartServerButton").PerformClick();
                    TextBox log = Field<TextBox>(form, "LogTextBox");
                    PumpUntil(log, "started");
                    using (var client = new TcpClient("127.0.0.1", port))
                    {
                        byte[] data = Encoding.ASCII.GetBytes("ping 42\n");
                        client.GetStream().Write(data, 0, data.Length);
                        PumpUntil(log, "ping 42");
                    }
                    PumpUntil(log, "disconnected");

                    string[] lines = log.Lines.Where(l => l != "").ToArray();
                    Assert.Equal(4, lines.Length);
                    Assert.Contains("started on port " + port, lines[0]);
                    Assert.EndsWith("connected", lines[1]);
                    Assert.EndsWith(": ping 42", lines[2]);
                    Assert.EndsWith("disconnected", lines[3]);
                    Assert.False(Field<Button>(form, "StartServerButton").Enabled);

                    SimCanConfiguratorTests.Answering(() => Field<Button>(form, "ExitButton").PerformClick(), "Yes");
                    Assert.False(form.Visible);
                }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(AppKey, false);
            }
        }

        static T Field<T>(Form form, string name)
        {
            return (T)typeof(SimIo2EthServerForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
        }

        [Fact]
        public void PortMinimizeToTrayAndAutoStartSettingsAreKeptAcrossTwoFormInstances()
        {
            Registry.CurrentUser.DeleteSubKeyTree(AppKey, false);
            Registry.CurrentUser.CreateSubKey(RunKey).DeleteValue("SimIo2Eth Server", false);
            try
            {
                using (var first = new SimIo2EthServerForm())
                {
                    Assert.Equal(5000, Field<NumericUpDown>(first, "PortNumericUpDown").Value);
                    first.Show();
                    Field<NumericUpDown>(first, "PortNumericUpDown").Value = 5123;
                    Field<CheckBox>(first, "MinimizeToTrayCheckBox").Checked = true;
                    Field<CheckBox>(first, "AutoStartCheckBox").Checked = true;
                    first.Close();
                }
                Assert.EndsWith(" /background /start", (string)Registry.CurrentUser.OpenSubKey(RunKey).GetValue("SimIo2Eth Server"));

                using (var second = new SimIo2EthServerForm())
                {
                    Assert.Equal(5123, Field<NumericUpDown>(second, "PortNumericUpDown").Value);
                    Assert.True(Field<CheckBox>(second, "MinimizeToTrayCheckBox").Checked);
                    Assert.True(Field<CheckBox>(second, "AutoStartCheckBox").Checked);


                    Field<CheckBox>(second, "AutoStartCheckBox").Checked = false;
                    Assert.Null(Registry.CurrentUser.OpenSubKey(RunKey).GetValue("SimIo2Eth Server"));
                }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(AppKey, false);
                Registry.CurrentUser.CreateSubKey(RunKey).DeleteValue("SimIo2Eth Server", false);
            }
        }
    }
}
