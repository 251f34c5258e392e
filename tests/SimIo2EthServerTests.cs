using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Briberix.CaldaRex;
using Microsoft.Win32;
using SimIo2EthServer;
using Xunit;

namespace Tests
{
    public class SimIo2EthServerTests
    {
        const string AppKey = @"Software\DrasaBex\SimIo2Eth Server";
        const string RunKey = @"Software\Microsoft\Windows\CurrentVersion\Run";

        static void ExecuteUntil(SimIo2EthCS io, List<string> lines, string text)
        {
            for (int i = 0; i < 50 && !lines.Exists(l => l.Contains(text)); i++)
                io.Execute();
        }

        [Fact]
        public void ServerLogsStartClientConnectDataAndDisconnectAndNothingWhenIdle()
        {
            var lines = new List<string>();
            SimIo2EthCS.LogCallback callback = lines.Add;
            var io = new SimIo2EthCS();
            io.RegisterLogCallback(callback);
            try
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                ushort port = (ushort)((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();

                io.StartServer(port);
                using (var client = new TcpClient("127.0.0.1", port))
                {
                    byte[] data = Encoding.ASCII.GetBytes("ping 42\n");
                    client.GetStream().Write(data, 0, data.Length);
                    ExecuteUntil(io, lines, "ping 42");
                }
                ExecuteUntil(io, lines, "disconnected");

                Assert.Equal(4, lines.Count);
                Assert.Contains("started on port " + port, lines[0]);
                Assert.EndsWith("connected", lines[1]);
                Assert.EndsWith(": ping 42", lines[2]);
                Assert.EndsWith("disconnected", lines[3]);

                var watch = Stopwatch.StartNew();
                io.Execute();
                Assert.True(watch.ElapsedMilliseconds < 1000);
                Assert.Equal(4, lines.Count);
            }
            finally
            {
                io.UnregisterLogCallback();
                GC.KeepAlive(callback);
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
