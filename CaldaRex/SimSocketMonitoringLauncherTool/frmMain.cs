/*
 * The main window of the launcher keeps one configuration object in step with its settings
 * controls. It loads the saved configuration into those controls once, at construction, and copies
 * the controls back into the same object before saving, launching or closing. Each launched net is
 * handed to the launcher together with a callback, and it is listed once the launch succeeds. When
 * its server ends, the callback takes the net off the list. On closing, the form sets the
 * launcher's closing event, stops all servers if the checkbox asks for it, and then waits for the
 * launcher's threads.
 */
using System;
using System.Windows.Forms;

namespace CaldaRex.SimSocketMonitoringLauncherTool
{
    public partial class frmMain : Form
    {
        Launcher m_launcher = new Launcher();
        /// <summary>
        /// This one object is used for load, save and launch, and TakeSettings refreshes it from
        /// the controls before each use.
        /// </summary>
        LauncherConfiguration m_conf = new LauncherConfiguration();

        public frmMain()
        {
            InitializeComponent();

            // Fields a failed read did not reach keep their defaults.
            m_conf.ReadConfiguration();
            txtServerPath.Text = m_conf.SSMServerPath;
            txtAnalyzerPath.Text = m_conf.WSPath;
            chkStartMonitoring.Checked = m_conf.WSStartMonitoring;
            chkSequenceOff.Checked = m_conf.WSSequenceWarningOff;
            chkChecksumOff.Checked = m_conf.WSChecksumWarningOff;
            chkKillAtExit.Checked = m_conf.killAllMonitoringServersAtExit;
        }

        /// <summary>
        /// Copies every settings control into m_conf, so that save, launch and close act on what is
        /// shown rather than on what was loaded.
        /// </summary>
        void TakeSettings()
        {
            m_conf.SSMServerPath = txtServerPath.Text;
            m_conf.WSPath = txtAnalyzerPath.Text;
            m_conf.WSStartMonitoring = chkStartMonitoring.Checked;
            m_conf.WSSequenceWarningOff = chkSequenceOff.Checked;
            m_conf.WSChecksumWarningOff = chkChecksumOff.Checked;
            m_conf.killAllMonitoringServersAtExit = chkKillAtExit.Checked;
        }

        void ShowError(string text)
        {
            MessageBox.Show(this, text, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            TakeSettings();
            if (!m_conf.SaveConfiguration())
            {
                ShowError("The settings could not be saved.");
            }
        }

        private void btnLaunch_Click(object sender, EventArgs e)
        {
            TakeSettings();
            // The cast cannot overflow, because numIPNet is limited to 0..65535 with no decimal
            // places, which is exactly the ushort range.
            ushort net = (ushort)numIPNet.Value;
            try
            {
                m_launcher.Launch(net, m_conf, ServerEnded);
                // The net is added only after Launch returns, so a net whose launch throws never
                // appears in the list.
                lstNets.Items.Add(net);
            }
            catch (Exception ex)
            {
                // A missing executable, or the net is already monitored.
                ShowError(ex.Message);
            }
        }

        /// <summary>
        /// The launcher's watcher thread calls this once the server of the net has exited.
        /// </summary>
        bool ServerEnded(ushort net)
        {
            // The callback may run off the UI thread, so the removal is posted to it with
            // BeginInvoke without waiting. The items are boxed ushorts, so Remove finds the net by
            // value.
            BeginInvoke(new Action(() => lstNets.Items.Remove(net)));
            return true;
        }

        private void btnStop_Click(object sender, EventArgs e)
        {
            if (lstNets.SelectedItem != null)
            {
                // The items hold the ushort added at launch, so this unboxing cast matches them.
                // The list entry is not removed here.
                m_launcher.StopMonitoringServer((ushort)lstNets.SelectedItem);
            }
        }

        private void btnStopAll_Click(object sender, EventArgs e)
        {
            m_launcher.StopAllMonitoring();
        }

        private void frmMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            m_launcher.IsClosingEvent.Set();
            // Reads the checkbox as it is shown, so an unsaved change to the stop-at-exit setting
            // still counts; nothing is saved to disk here.
            TakeSettings();
            if (m_conf.killAllMonitoringServersAtExit)
            {
                m_launcher.StopAllMonitoring();
            }
            // The watcher threads end when their servers have exited.
            m_launcher.WaitForThreads();
        }
    }
}
