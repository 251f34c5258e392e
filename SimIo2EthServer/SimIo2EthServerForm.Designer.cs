using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Resources;
using System.Threading;
using Briberix.CaldaRex;

namespace SimIo2EthServer {
    public partial class SimIo2EthServerForm : Form {
        private IContainer components;

        private Button StartServerButton;

        private NumericUpDown PortNumericUpDown;

        private TextBox LogTextBox;

        private PictureBox LogoPictureBox;

        private GroupBox ConfigurationGroupBox;

        private Label PortLabel;

        private CheckBox MinimizeToTrayCheckBox;

        private CheckBox AutoStartCheckBox;

        private Button ExitButton;

        private NotifyIcon SimIo2EthServerNotifyIcon;

        private StatusStrip StatusStrip;

        private ToolStripStatusLabel UptimeToolStripLabel1;

        private ToolStripStatusLabel UptimeStatusToolStripLabel;

        private System.Windows.Forms.Timer UptimeTimer;

        private DateTime _serverStartTime;

        private SimIo2EthCS _simIO2Eth;

        private SimIo2EthCS.LogCallback _simIO2EthLogCallback;

        private Thread _serverThread;

        private volatile bool _isRunning;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SimIo2EthServerForm));
            StartServerButton = new System.Windows.Forms.Button();
            PortNumericUpDown = new System.Windows.Forms.NumericUpDown();
            LogTextBox = new System.Windows.Forms.TextBox();
            LogoPictureBox = new System.Windows.Forms.PictureBox();
            ConfigurationGroupBox = new System.Windows.Forms.GroupBox();
            AutoStartCheckBox = new System.Windows.Forms.CheckBox();
            MinimizeToTrayCheckBox = new System.Windows.Forms.CheckBox();
            PortLabel = new System.Windows.Forms.Label();
            ExitButton = new System.Windows.Forms.Button();
            SimIo2EthServerNotifyIcon = new System.Windows.Forms.NotifyIcon(components);
            StatusStrip = new System.Windows.Forms.StatusStrip();
            UptimeToolStripLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            UptimeStatusToolStripLabel = new System.Windows.Forms.ToolStripStatusLabel();
            UptimeTimer = new System.Windows.Forms.Timer(components);
            ((System.ComponentModel.ISupportInitialize)PortNumericUpDown).BeginInit();
            ((System.ComponentModel.ISupportInitialize)LogoPictureBox).BeginInit();
            ConfigurationGroupBox.SuspendLayout();
            StatusStrip.SuspendLayout();
            this.SuspendLayout();
            StartServerButton.Location = new System.Drawing.Point(498, 230);
            StartServerButton.Name = "StartServerButton";
            StartServerButton.Size = new System.Drawing.Size(76, 40);
            StartServerButton.TabIndex = 0;
            StartServerButton.Text = "Start Server";
            StartServerButton.UseVisualStyleBackColor = true;
            StartServerButton.Click += new System.EventHandler(StartServerButton_Click);
            PortNumericUpDown.Location = new System.Drawing.Point(66, 18);
            PortNumericUpDown.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            PortNumericUpDown.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            PortNumericUpDown.Name = "PortNumericUpDown";
            PortNumericUpDown.RightToLeft = System.Windows.Forms.RightToLeft.No;
            PortNumericUpDown.Size = new System.Drawing.Size(86, 20);
            PortNumericUpDown.TabIndex = 1;
            PortNumericUpDown.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            PortNumericUpDown.Value = new decimal(new int[] {
            5000,
            0,
            0,
            0});
            LogTextBox.BackColor = System.Drawing.SystemColors.WindowText;
            LogTextBox.Font = new System.Drawing.Font("Lucida Console", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            LogTextBox.ForeColor = System.Drawing.SystemColors.Window;
            LogTextBox.Location = new System.Drawing.Point(12, 12);
            LogTextBox.Multiline = true;
            LogTextBox.Name = "LogTextBox";
            LogTextBox.ReadOnly = true;
            LogTextBox.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            LogTextBox.Size = new System.Drawing.Size(480, 258);
            LogTextBox.TabIndex = 5;
            LogTextBox.TabStop = false;
            LogoPictureBox.BackColor = System.Drawing.SystemColors.Control;
            LogoPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("LogoPictureBox.Image")));
            LogoPictureBox.Location = new System.Drawing.Point(498, 32);
            LogoPictureBox.Name = "LogoPictureBox";
            LogoPictureBox.Size = new System.Drawing.Size(158, 68);
            LogoPictureBox.TabIndex = 4;
            LogoPictureBox.TabStop = false;
            ConfigurationGroupBox.Controls.Add(AutoStartCheckBox);
            ConfigurationGroupBox.Controls.Add(MinimizeToTrayCheckBox);
            ConfigurationGroupBox.Controls.Add(PortLabel);
            ConfigurationGroupBox.Controls.Add(PortNumericUpDown);
            ConfigurationGroupBox.Location = new System.Drawing.Point(498, 126);
            ConfigurationGroupBox.Name = "ConfigurationGroupBox";
            ConfigurationGroupBox.Size = new System.Drawing.Size(158, 98);
            ConfigurationGroupBox.TabIndex = 5;
            ConfigurationGroupBox.TabStop = false;
            ConfigurationGroupBox.Text = "Configuration";
            AutoStartCheckBox.Location = new System.Drawing.Point(6, 70);
            AutoStartCheckBox.Name = "AutoStartCheckBox";
            AutoStartCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            AutoStartCheckBox.Size = new System.Drawing.Size(145, 20);
            AutoStartCheckBox.TabIndex = 3;
            AutoStartCheckBox.Text = "Auto start";
            AutoStartCheckBox.UseVisualStyleBackColor = true;
            AutoStartCheckBox.CheckedChanged += new System.EventHandler(AutoStartCheckBox_CheckedChanged);
            MinimizeToTrayCheckBox.Location = new System.Drawing.Point(6, 44);
            MinimizeToTrayCheckBox.Name = "MinimizeToTrayCheckBox";
            MinimizeToTrayCheckBox.RightToLeft = System.Windows.Forms.RightToLeft.No;
            MinimizeToTrayCheckBox.Size = new System.Drawing.Size(145, 20);
            MinimizeToTrayCheckBox.TabIndex = 2;
            MinimizeToTrayCheckBox.Text = "Minimize to system tray";
            MinimizeToTrayCheckBox.UseVisualStyleBackColor = true;
            MinimizeToTrayCheckBox.CheckedChanged += new System.EventHandler(MinimizeToTrayCheckBox_CheckedChanged);
            PortLabel.AutoSize = true;
            PortLabel.Location = new System.Drawing.Point(6, 20);
            PortLabel.Name = "PortLabel";
            PortLabel.Size = new System.Drawing.Size(26, 13);
            PortLabel.TabIndex = 0;
            PortLabel.Text = "Port";
            ExitButton.Location = new System.Drawing.Point(580, 230);
            ExitButton.Name = "ExitButton";
            ExitButton.Size = new System.Drawing.Size(76, 40);
            ExitButton.TabIndex = 4;
            ExitButton.Text = "Exit";
            ExitButton.UseVisualStyleBackColor = true;
            ExitButton.Click += new System.EventHandler(ExitButton_Click);
            SimIo2EthServerNotifyIcon.Icon = ((System.Drawing.Icon)(resources.GetObject("SimIo2EthServerNotifyIcon.Icon")));
            SimIo2EthServerNotifyIcon.Text = "Io2Eth Server";
            SimIo2EthServerNotifyIcon.Click += new System.EventHandler(SimIo2EthServerNotifyIcon_Click);
            StatusStrip.Items.AddRange(new ToolStripItem[] {
            UptimeToolStripLabel1,
            UptimeStatusToolStripLabel});
            StatusStrip.Location = new System.Drawing.Point(0, 282);
            StatusStrip.Name = "StatusStrip";
            StatusStrip.Size = new System.Drawing.Size(668, 22);
            StatusStrip.SizingGrip = false;
            StatusStrip.TabIndex = 6;
            UptimeToolStripLabel1.Name = "UptimeToolStripLabel1";
            UptimeToolStripLabel1.Size = new System.Drawing.Size(83, 17);
            UptimeToolStripLabel1.Text = "Server uptime:";
            UptimeStatusToolStripLabel.Name = "UptimeStatusToolStripLabel";
            UptimeStatusToolStripLabel.Size = new System.Drawing.Size(137, 17);
            UptimeStatusToolStripLabel.Text = "0 days 0 hours 0 minutes";
            UptimeTimer.Interval = 60000;
            UptimeTimer.Tick += new System.EventHandler(UptimeTimer_Tick);
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(668, 304);
            Controls.Add(StatusStrip);
            Controls.Add(ExitButton);
            Controls.Add(ConfigurationGroupBox);
            Controls.Add(LogoPictureBox);
            Controls.Add(LogTextBox);
            Controls.Add(StartServerButton);
            Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            MaximumSize = new System.Drawing.Size(684, 342);
            MinimumSize = new System.Drawing.Size(684, 342);
            Name = "SimIo2EthServerForm";
            Text = "SimIo2Eth Server";
            FormClosing += new System.Windows.Forms.FormClosingEventHandler(SimIo2EthServerForm_FormClosing);
            Resize += new System.EventHandler(SimIo2EthServerForm_Resize);
            ((System.ComponentModel.ISupportInitialize)PortNumericUpDown).EndInit();
            ((System.ComponentModel.ISupportInitialize)LogoPictureBox).EndInit();
            ConfigurationGroupBox.ResumeLayout(false);
            ConfigurationGroupBox.PerformLayout();
            StatusStrip.ResumeLayout(false);
            StatusStrip.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }
    }
}
