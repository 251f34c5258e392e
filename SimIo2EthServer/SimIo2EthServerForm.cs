/*
 * Hosts a server object in a window. It restores the port and tray option from the current user's
 * registry, starts the server on a background thread that runs its execute loop, and sends that
 * thread's log lines to the text box on the UI thread. Closing the form clears a volatile flag,
 * waits for the loop to end, unregisters the log callback and stores the port. The /background and
 * /start switches, which the auto-start entry passes, hide the window to the tray and start the
 * server at launch.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using Microsoft.Win32;
using Briberix.CaldaRex;

namespace SimIo2EthServer {
    public partial class SimIo2EthServerForm : Form {
        public readonly string ApplicationRegistryLocation = @"Software\DrasaBex\SimIo2Eth Server";
        public readonly string AutoStartRegistryLocation = @"Software\Microsoft\Windows\CurrentVersion\Run";

        public SimIo2EthServerForm() {
            InitializeComponent();

            // Settings are read after InitializeComponent, so the CheckedChanged handlers are
            // already attached. Setting a check box to a state different from its current one
            // writes that state straight back to the registry.
            PortNumericUpDown.Value = Convert.ToDecimal(ReadFromRegistry(ApplicationRegistryLocation, "Port", 5000));
            MinimizeToTrayCheckBox.Checked = Convert.ToBoolean(ReadFromRegistry(ApplicationRegistryLocation, "MinimizeToTray", false));
            // Only whether the Run value exists is checked, not which command line it holds.
            AutoStartCheckBox.Checked = ExistsInRegistry(AutoStartRegistryLocation, "SimIo2Eth Server");

            _simIO2Eth = new SimIo2EthCS();
            // The field keeps the delegate handed to the library referenced for as long as the
            // form lives.
            _simIO2EthLogCallback = AppendToLog;
            _simIO2Eth.RegisterLogCallback(_simIO2EthLogCallback);
            // The thread is created once here and started in StartServerButton_Click. A Thread can
            // be started only once, and that method disables the start button after use.
            _serverThread = new Thread(ServerThreadMethod);

            // Switches are matched case-insensitively, so "/Background /START" does both. The
            // executable path, also in this array, falls to the default case.
            foreach (String s in Environment.GetCommandLineArgs()) {
                switch(s.ToLower()) {
                case "/background":
                    WindowState = FormWindowState.Minimized;
                    MinimizeToTrayCheckBox.Checked = true;
                    ShowInTaskbar = false;
                    // With Checked now true and the state Minimized, calling the resize handler
                    // hides the form to the tray at once.
                    SimIo2EthServerForm_Resize(this, new EventArgs());
                    break;
                case "/start":
                    // The window handle must exist before the server thread logs, or the log
                    // callback cannot tell that it runs on another thread.
                    CreateHandle();
                    StartServerButton_Click(this, new EventArgs());
                    break;
                default:
                    break;
                }
            }
        }

        private void AppendToLog(String text) {
            // On the server thread this blocks in Invoke until the UI thread has appended the
            // line.
            if (LogTextBox.InvokeRequired) {
                LogTextBox.Invoke(new SimIo2EthCS.LogCallback(AppendToLog), new object[] { text });
            } else {
                LogTextBox.Text += "[" + DateTime.Today.ToShortDateString() + " " + DateTime.Now.ToLongTimeString() + "] " + text + Environment.NewLine;
            }
        }

        private void ServerThreadMethod(object port) {
            // The boxed decimal from the numeric control converts to a ushort; the control's 1 to
            // 65535 range always fits.
            _simIO2Eth.StartServer(Convert.ToUInt16(port));
            // The volatile flag lets this loop see the UI thread clear it. Until then Execute is
            // called back to back.
            while(_isRunning) {
                _simIO2Eth.Execute();
            }
        }

        private void DeleteFromRegistry(String subkey, String name) {
            using(RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(subkey, true)) {
                if(registryKey != null) {
                    // The false argument makes a missing value no error; a missing key is skipped
                    // by the null check.
                    registryKey.DeleteValue(name, false);
                }
            }
        }

        private Boolean ExistsInRegistry(String subkey, String name) {
            // Reading with a null default makes any stored value, even an empty one, count as
            // present.
            if(ReadFromRegistry(subkey, name) != null) {
                return true;
            } else {
                return false;
            }
        }

        private Object ReadFromRegistry(String subkey, String name) {
            return ReadFromRegistry(subkey, name, null);
        }

        private Object ReadFromRegistry(String subkey, String name, Object defaultValue) {
            using(RegistryKey registryKey = Registry.CurrentUser.OpenSubKey(subkey)) {
                if(registryKey != null) {
                    return registryKey.GetValue(name, defaultValue);
                } else {
                    return defaultValue;
                }
            }
        }

        private void WriteToRegistry(String subkey, String name, Object value) {
            // CreateSubKey opens the key with write access, or creates it if absent.
            using(RegistryKey registryKey = Registry.CurrentUser.CreateSubKey(subkey)) {
                if(registryKey != null) {
                    registryKey.SetValue(name, value);
                }
            }
        }

        private void StartServerButton_Click(object sender, EventArgs e) {
            _isRunning = true;
            // The flag is set before Start so the loop does not end on its first check.
            _serverThread.Start(PortNumericUpDown.Value);
            _serverStartTime = DateTime.Now;
            UptimeTimer.Start();
            StartServerButton.Enabled = false;
        }

        private void SimIo2EthServerForm_FormClosing(object sender, FormClosingEventArgs e) {
            // If the server was never started, or its thread has ended, there is no prompt; only
            // the port is saved.
            if(_serverThread.IsAlive) {
                if(MessageBox.Show(null, "The server will shut down if you exit, are you sure?", "Exit", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                    _isRunning = false;
                    // Waits for the loop to end before the log callback is removed, handling the
                    // server thread's pending log calls meanwhile, as it waits in Invoke for them.
                    while(!_serverThread.Join(100)) {
                        Application.DoEvents();
                    }
                    _simIO2Eth.UnregisterLogCallback();
                    WriteToRegistry(ApplicationRegistryLocation, "Port", Convert.ToUInt16(PortNumericUpDown.Value));
                    UptimeTimer.Stop();
                } else {
                    // Cancelling keeps the form open and the server running.
                    e.Cancel = true;
                }
            } else {
                WriteToRegistry(ApplicationRegistryLocation, "Port", Convert.ToUInt16(PortNumericUpDown.Value));
            }
        }

        private void ExitButton_Click(object sender, EventArgs e) {
            Close();
        }

        private void SimIo2EthServerNotifyIcon_Click(object sender, EventArgs e) {
            Show();
            WindowState = FormWindowState.Normal;
            ShowInTaskbar = true;
            SimIo2EthServerNotifyIcon.Visible = false;
        }

        private void SimIo2EthServerForm_Resize(object sender, EventArgs e) {
            // With the tray option off, minimizing leaves the window in the taskbar as usual.
            if(MinimizeToTrayCheckBox.Checked) {
                if(WindowState == FormWindowState.Minimized) {
                    SimIo2EthServerNotifyIcon.Visible = true;
                    this.Hide();
                } else {
                    SimIo2EthServerNotifyIcon.Visible = false;
                }
            }
        }

        private void MinimizeToTrayCheckBox_CheckedChanged(object sender, EventArgs e) {
            WriteToRegistry(ApplicationRegistryLocation, "MinimizeToTray", MinimizeToTrayCheckBox.Checked);
        }

        private void AutoStartCheckBox_CheckedChanged(object sender, EventArgs e) {
            if(AutoStartCheckBox.Checked) {
                // The stored command passes /background /start, so a launch from this entry
                // minimizes to the tray and starts the server through the constructor's switch
                // handling.
                WriteToRegistry(AutoStartRegistryLocation, "SimIo2Eth Server", Application.ExecutablePath + " /background /start");
            } else {
                DeleteFromRegistry(AutoStartRegistryLocation, "SimIo2Eth Server");
            }
        }

        /// <summary>
        /// Fires once a minute, per the 60000 ms interval. For example, 1 day 2 h 30 min 59 s shows
        /// "1 days 2 hours 30 minutes", because seconds are dropped.
        /// </summary>
        private void UptimeTimer_Tick(object sender, EventArgs e) {
            TimeSpan uptime;
            if(_serverThread.IsAlive) {
                uptime = DateTime.Now - _serverStartTime;
            } else {
                uptime = new TimeSpan();
            }
            UptimeStatusToolStripLabel.Text = String.Format("{0:0} days {1:0} hours {2:0} minutes", uptime.Days, uptime.Hours, uptime.Minutes);
        }
    }
}
