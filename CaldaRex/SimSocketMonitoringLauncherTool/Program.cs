/*
 * Runs as a form when started without arguments; otherwise it runs headless and launches one
 * monitoring server per numeric argument, using settings from configuration. LauncherConfiguration
 * holds two executable paths and four flags with built-in defaults. ReadConfiguration overrides
 * them from the registry and the per-user application settings. SaveConfiguration writes all six
 * back as strings that ReadConfiguration can parse again.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Windows.Forms;

namespace CaldaRex.SimSocketMonitoringLauncherTool
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            //Launch with UI
            if (args.Count() == 0)
            {
                Application.EnableVisualStyles();
                Application.SetCompatibleTextRenderingDefault(false);

                Application.Run(new frmMain());
            }
            else
            {
                Launcher launcher = new Launcher();
                ushort ipNetToLaunch = 0;

                LauncherConfiguration conf = new LauncherConfiguration();
                // The result is ignored, so on failure the defaults are used, or whatever was read
                // before the failure.
                conf.ReadConfiguration();

                foreach (var arg in args)
                {
                    // Arguments that are not whole numbers from 0 to 65535 are skipped. For
                    // example, 3 abc 70000 launches only net 3, and a repeated 3 makes Launch
                    // throw, which is ignored.
                    if (UInt16.TryParse(arg, out ipNetToLaunch))
                    {
                        try
                        {
                            // No callback is passed. Main returns after the loop, but the watcher
                            // threads are foreground threads, so the process keeps running until
                            // every launched server exits.
                            launcher.Launch(ipNetToLaunch, conf, null);
                        }
                        catch { /*already running...*/ }
                    }
                }
            }
        }
    }

	public class LauncherConfiguration
	{
        public string SSMServerPath { get; set; }
        public string WSPath { get; set; }
        public bool WSStartMonitoring { get; set; }
        public bool WSSequenceWarningOff { get; set; }
        public bool WSChecksumWarningOff { get; set; }
        public bool killAllMonitoringServersAtExit { get; set; }

        /// <summary>
        /// appSettings key names shared by ReadConfiguration and SaveConfiguration.
        /// </summary>
        string m_sKeyServerPath = "SimSocketMonitoringServer";
        string m_sKeyWSPath = "Wireshark";
        string m_sKeyWSStartMonitoring = "Wireshark-Start";
        string m_sKeyWSSequenceWarningOff = "Wireshark-SequenceOff";
        string m_sKeyWSChecksumWarningOff = "Wireshark-ChecksumOff";
        string m_sKeyKillAllMonitoringServersAtExit = "KillAllMonitoringServersAtExit";

        /// <summary>
        /// These defaults stay in effect for any property that ReadConfiguration does not reach.
        /// </summary>
        public LauncherConfiguration()
        {
            SSMServerPath = ".\\SimSocketMonitoringServer.exe";
            WSPath = "C:\\Program Files\\Wireshark\\Wireshark.exe";
            WSStartMonitoring = true;
            WSSequenceWarningOff = true;
            WSChecksumWarningOff = true;
            killAllMonitoringServersAtExit = false;
        }

        public bool ReadConfiguration()
        {
            bool bRetVal = false;
            try
            {
                Configuration config = ConfigurationManager.OpenExeConfiguration(System.Configuration.ConfigurationUserLevel.PerUserRoamingAndLocal);

                Microsoft.Win32.RegistryKey key = Microsoft.Win32.Registry.LocalMachine;
                // The App Paths entry's default value, read with the empty name, takes precedence
                // over the configured Wireshark path.
                key = key.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\App Paths\wireshark.exe", false);
                if (key != null)
                {
                    WSPath = key.GetValue("").ToString();
                    key.Close();
                }
                else
                {
                    // Settings gives null for a missing key, so reading Value throws and the whole
                    // read reports false.
                    WSPath = config.AppSettings.Settings[m_sKeyWSPath].Value;
                }

                key = Microsoft.Win32.Registry.CurrentUser;
                key = key.OpenSubKey(@"Software\DrasaBex\CaldaRex", false);
                if (key != null)
                {
                    // The Installed value is joined without a separator, so it needs a trailing
                    // backslash; for example, C:\Tools\ gives
                    // C:\Tools\bin\SimSocketMonitoringServer.exe.
                    SSMServerPath = key.GetValue("Installed").ToString() + @"bin\SimSocketMonitoringServer.exe";
                    key.Close();
                }
                else
                {
                    SSMServerPath = config.AppSettings.Settings[m_sKeyServerPath].Value;
                }

                // Matches TRUE case-insensitively, so True, true and TRUE give true and any other
                // value gives false. A missing key throws and leaves this flag and the later ones
                // unchanged.
                WSStartMonitoring = config.AppSettings.Settings[m_sKeyWSStartMonitoring].Value.ToUpper().Equals("TRUE") ? true : false;
                WSSequenceWarningOff = config.AppSettings.Settings[m_sKeyWSSequenceWarningOff].Value.ToUpper().Equals("TRUE") ? true : false;
                WSChecksumWarningOff = config.AppSettings.Settings[m_sKeyWSChecksumWarningOff].Value.ToUpper().Equals("TRUE") ? true : false;
                killAllMonitoringServersAtExit = config.AppSettings.Settings[m_sKeyKillAllMonitoringServersAtExit].Value.ToUpper().Equals("TRUE") ? true : false;

                bRetVal = true;
            }
            catch (Exception e)
            {
                // Properties assigned before the exception keep their new values.
                bRetVal = false;
            }

            return bRetVal;
        }

        public bool SaveConfiguration()
        {
            bool bRetVal = false;
            try
            {
                // Opens the application-level configuration, whereas ReadConfiguration opens the
                // per-user roaming-and-local one.
                Configuration config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                var appSettings = ConfigurationManager.GetSection("appSettings");
                ConfigurationManager.RefreshSection("appSettings");

                // Removing before adding leaves each key holding only the new value.
                config.AppSettings.Settings.Remove(m_sKeyServerPath);
                config.AppSettings.Settings.Add(m_sKeyServerPath, SSMServerPath);

                config.AppSettings.Settings.Remove(m_sKeyWSPath);
                config.AppSettings.Settings.Add(m_sKeyWSPath, WSPath);

                config.AppSettings.Settings.Remove(m_sKeyWSStartMonitoring);
                // bool.ToString writes True or False, which ReadConfiguration's upper-case
                // comparison reads back correctly.
                config.AppSettings.Settings.Add(m_sKeyWSStartMonitoring, WSStartMonitoring.ToString());

                config.AppSettings.Settings.Remove(m_sKeyWSSequenceWarningOff);
                config.AppSettings.Settings.Add(m_sKeyWSSequenceWarningOff, WSSequenceWarningOff.ToString());

                config.AppSettings.Settings.Remove(m_sKeyWSChecksumWarningOff);
                config.AppSettings.Settings.Add(m_sKeyWSChecksumWarningOff, WSChecksumWarningOff.ToString());

                config.AppSettings.Settings.Remove(m_sKeyKillAllMonitoringServersAtExit);
                config.AppSettings.Settings.Add(m_sKeyKillAllMonitoringServersAtExit, killAllMonitoringServersAtExit.ToString());

                try
                {
                    // A save that fails with a configuration error is reported as a failure.
                    config.Save(ConfigurationSaveMode.Full);
                }
                catch (ConfigurationErrorsException) { return false; }

                // Reached only when every setting was replaced and the save succeeded.
                bRetVal = true;
            }
            catch (Exception e)
            {
                bRetVal = false;
            }

            return bRetVal;
        }
    }
}
