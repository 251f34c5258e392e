using System.Windows.Forms;

namespace CaldaRex.SimSocketMonitoringLauncherTool
{
    partial class frmMain
    {
        private System.ComponentModel.IContainer components = null;
        private GroupBox grpSettings;
        private Label lblServerPath;
        private TextBox txtServerPath;
        private Label lblAnalyzerPath;
        private TextBox txtAnalyzerPath;
        private CheckBox chkStartMonitoring;
        private CheckBox chkSequenceOff;
        private CheckBox chkChecksumOff;
        private CheckBox chkKillAtExit;
        private Button btnSave;
        private GroupBox grpMonitoring;
        private Label lblIPNet;
        private NumericUpDown numIPNet;
        private Button btnLaunch;
        private ListBox lstNets;
        private Button btnStop;
        private Button btnStopAll;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            grpSettings = new GroupBox();
            lblServerPath = new Label();
            txtServerPath = new TextBox();
            lblAnalyzerPath = new Label();
            txtAnalyzerPath = new TextBox();
            chkStartMonitoring = new CheckBox();
            chkSequenceOff = new CheckBox();
            chkChecksumOff = new CheckBox();
            chkKillAtExit = new CheckBox();
            btnSave = new Button();
            grpMonitoring = new GroupBox();
            lblIPNet = new Label();
            numIPNet = new NumericUpDown();
            btnLaunch = new Button();
            lstNets = new ListBox();
            btnStop = new Button();
            btnStopAll = new Button();
            ((System.ComponentModel.ISupportInitialize)numIPNet).BeginInit();
            grpSettings.SuspendLayout();
            grpMonitoring.SuspendLayout();
            SuspendLayout();
            lblServerPath.AutoSize = true;
            lblServerPath.Location = new System.Drawing.Point(10, 24);
            lblServerPath.Text = "Monitoring server:";
            txtServerPath.Location = new System.Drawing.Point(120, 21);
            txtServerPath.Size = new System.Drawing.Size(306, 20);
            txtServerPath.TabIndex = 0;
            lblAnalyzerPath.AutoSize = true;
            lblAnalyzerPath.Location = new System.Drawing.Point(10, 50);
            lblAnalyzerPath.Text = "Packet analyzer:";
            txtAnalyzerPath.Location = new System.Drawing.Point(120, 47);
            txtAnalyzerPath.Size = new System.Drawing.Size(306, 20);
            txtAnalyzerPath.TabIndex = 1;
            chkStartMonitoring.Location = new System.Drawing.Point(10, 74);
            chkStartMonitoring.Size = new System.Drawing.Size(200, 20);
            chkStartMonitoring.TabIndex = 2;
            chkStartMonitoring.Text = "Start capturing at once";
            chkSequenceOff.Location = new System.Drawing.Point(220, 74);
            chkSequenceOff.Size = new System.Drawing.Size(200, 20);
            chkSequenceOff.TabIndex = 3;
            chkSequenceOff.Text = "Sequence number analysis off";
            chkChecksumOff.Location = new System.Drawing.Point(10, 96);
            chkChecksumOff.Size = new System.Drawing.Size(200, 20);
            chkChecksumOff.TabIndex = 4;
            chkChecksumOff.Text = "Checksum check off";
            chkKillAtExit.Location = new System.Drawing.Point(220, 96);
            chkKillAtExit.Size = new System.Drawing.Size(200, 20);
            chkKillAtExit.TabIndex = 5;
            chkKillAtExit.Text = "Stop all servers at exit";
            btnSave.Location = new System.Drawing.Point(351, 120);
            btnSave.Size = new System.Drawing.Size(75, 23);
            btnSave.TabIndex = 6;
            btnSave.Text = "Save";
            btnSave.Click += new System.EventHandler(btnSave_Click);
            grpSettings.Controls.Add(lblServerPath);
            grpSettings.Controls.Add(txtServerPath);
            grpSettings.Controls.Add(lblAnalyzerPath);
            grpSettings.Controls.Add(txtAnalyzerPath);
            grpSettings.Controls.Add(chkStartMonitoring);
            grpSettings.Controls.Add(chkSequenceOff);
            grpSettings.Controls.Add(chkChecksumOff);
            grpSettings.Controls.Add(chkKillAtExit);
            grpSettings.Controls.Add(btnSave);
            grpSettings.Location = new System.Drawing.Point(12, 12);
            grpSettings.Size = new System.Drawing.Size(436, 152);
            grpSettings.Text = "Settings";
            lblIPNet.AutoSize = true;
            lblIPNet.Location = new System.Drawing.Point(10, 24);
            lblIPNet.Text = "IP net:";
            numIPNet.Location = new System.Drawing.Point(60, 21);
            numIPNet.Maximum = 65535;
            numIPNet.Size = new System.Drawing.Size(80, 20);
            numIPNet.TabIndex = 0;
            btnLaunch.Location = new System.Drawing.Point(150, 19);
            btnLaunch.Size = new System.Drawing.Size(75, 23);
            btnLaunch.TabIndex = 1;
            btnLaunch.Text = "Launch";
            btnLaunch.Click += new System.EventHandler(btnLaunch_Click);
            lstNets.Location = new System.Drawing.Point(10, 50);
            lstNets.Size = new System.Drawing.Size(330, 95);
            lstNets.TabIndex = 2;
            btnStop.Location = new System.Drawing.Point(351, 50);
            btnStop.Size = new System.Drawing.Size(75, 23);
            btnStop.TabIndex = 3;
            btnStop.Text = "Stop";
            btnStop.Click += new System.EventHandler(btnStop_Click);
            btnStopAll.Location = new System.Drawing.Point(351, 79);
            btnStopAll.Size = new System.Drawing.Size(75, 23);
            btnStopAll.TabIndex = 4;
            btnStopAll.Text = "Stop all";
            btnStopAll.Click += new System.EventHandler(btnStopAll_Click);
            grpMonitoring.Controls.Add(lblIPNet);
            grpMonitoring.Controls.Add(numIPNet);
            grpMonitoring.Controls.Add(btnLaunch);
            grpMonitoring.Controls.Add(lstNets);
            grpMonitoring.Controls.Add(btnStop);
            grpMonitoring.Controls.Add(btnStopAll);
            grpMonitoring.Location = new System.Drawing.Point(12, 172);
            grpMonitoring.Size = new System.Drawing.Size(436, 156);
            grpMonitoring.Text = "Monitored IP nets";
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(460, 340);
            Controls.Add(grpSettings);
            Controls.Add(grpMonitoring);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            Name = "frmMain";
            Text = "SimSocket Monitoring Launcher";
            FormClosing += new FormClosingEventHandler(frmMain_FormClosing);
            ((System.ComponentModel.ISupportInitialize)numIPNet).EndInit();
            grpSettings.ResumeLayout(false);
            grpSettings.PerformLayout();
            grpMonitoring.ResumeLayout(false);
            grpMonitoring.PerformLayout();
            ResumeLayout(false);
        }
    }
}
