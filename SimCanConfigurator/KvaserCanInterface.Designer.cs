namespace SimCanConfigurator
{
    partial class KvaserCanInterface
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.interfaceGrpBox = new System.Windows.Forms.GroupBox();
            this.buttonBoardFlash = new System.Windows.Forms.Button();
            this.cmbxChannel = new System.Windows.Forms.ComboBox();
            this.lblChannel = new System.Windows.Forms.Label();
            this.cmbxBoard = new System.Windows.Forms.ComboBox();
            this.lblBoard = new System.Windows.Forms.Label();
            this.propertiesGrpBox = new System.Windows.Forms.GroupBox();
            this.lblMs = new System.Windows.Forms.Label();
            this.lblBit_s = new System.Windows.Forms.Label();
            this.cmbxTimeout = new System.Windows.Forms.ComboBox();
            this.lblTimeout = new System.Windows.Forms.Label();
            this.rtrCheckBox = new System.Windows.Forms.CheckBox();
            this.lblRtr = new System.Windows.Forms.Label();
            this.rrqCheckBox = new System.Windows.Forms.CheckBox();
            this.lblRrq = new System.Windows.Forms.Label();
            this.cmbxCallback = new System.Windows.Forms.ComboBox();
            this.lblCallback = new System.Windows.Forms.Label();
            this.cmbxBaudrate = new System.Windows.Forms.ComboBox();
            this.lblBaudrate = new System.Windows.Forms.Label();
            this.interfaceGrpBox.SuspendLayout();
            this.propertiesGrpBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // interfaceGrpBox
            // 
            this.interfaceGrpBox.Controls.Add(this.buttonBoardFlash);
            this.interfaceGrpBox.Controls.Add(this.cmbxChannel);
            this.interfaceGrpBox.Controls.Add(this.lblChannel);
            this.interfaceGrpBox.Controls.Add(this.cmbxBoard);
            this.interfaceGrpBox.Controls.Add(this.lblBoard);
            this.interfaceGrpBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.interfaceGrpBox.Location = new System.Drawing.Point(0, 0);
            this.interfaceGrpBox.Name = "interfaceGrpBox";
            this.interfaceGrpBox.Size = new System.Drawing.Size(412, 71);
            this.interfaceGrpBox.TabIndex = 0;
            this.interfaceGrpBox.TabStop = false;
            this.interfaceGrpBox.Text = "Interface";
            // 
            // buttonBoardFlash
            // 
            this.buttonBoardFlash.Location = new System.Drawing.Point(339, 19);
            this.buttonBoardFlash.Margin = new System.Windows.Forms.Padding(2, 2, 2, 2);
            this.buttonBoardFlash.Name = "buttonBoardFlash";
            this.buttonBoardFlash.Size = new System.Drawing.Size(65, 21);
            this.buttonBoardFlash.TabIndex = 4;
            this.buttonBoardFlash.Text = "flash LED";
            this.buttonBoardFlash.UseVisualStyleBackColor = true;
            this.buttonBoardFlash.Click += new System.EventHandler(this.buttonFlashLED_Click);
            // 
            // cmbxChannel
            // 
            this.cmbxChannel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxChannel.FormattingEnabled = true;
            this.cmbxChannel.Location = new System.Drawing.Point(109, 44);
            this.cmbxChannel.Name = "cmbxChannel";
            this.cmbxChannel.Size = new System.Drawing.Size(227, 21);
            this.cmbxChannel.TabIndex = 2;
            this.cmbxChannel.SelectionChangeCommitted += new System.EventHandler(this.cmbxChannel_SelectionChangeCommitted);
            // 
            // lblChannel
            // 
            this.lblChannel.AutoSize = true;
            this.lblChannel.Location = new System.Drawing.Point(12, 45);
            this.lblChannel.Name = "lblChannel";
            this.lblChannel.Size = new System.Drawing.Size(46, 13);
            this.lblChannel.TabIndex = 0;
            this.lblChannel.Text = "Channel";
            // 
            // cmbxBoard
            // 
            this.cmbxBoard.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxBoard.FormattingEnabled = true;
            this.cmbxBoard.Location = new System.Drawing.Point(109, 19);
            this.cmbxBoard.Name = "cmbxBoard";
            this.cmbxBoard.Size = new System.Drawing.Size(227, 21);
            this.cmbxBoard.TabIndex = 1;
            this.cmbxBoard.SelectionChangeCommitted += new System.EventHandler(this.cmbxBoard_SelectionChangeCommitted);
            // 
            // lblBoard
            // 
            this.lblBoard.AutoSize = true;
            this.lblBoard.Location = new System.Drawing.Point(12, 21);
            this.lblBoard.Name = "lblBoard";
            this.lblBoard.Size = new System.Drawing.Size(35, 13);
            this.lblBoard.TabIndex = 0;
            this.lblBoard.Text = "Board";
            // 
            // propertiesGrpBox
            // 
            this.propertiesGrpBox.BackColor = System.Drawing.SystemColors.Control;
            this.propertiesGrpBox.Controls.Add(this.lblMs);
            this.propertiesGrpBox.Controls.Add(this.lblBit_s);
            this.propertiesGrpBox.Controls.Add(this.cmbxTimeout);
            this.propertiesGrpBox.Controls.Add(this.lblTimeout);
            this.propertiesGrpBox.Controls.Add(this.rtrCheckBox);
            this.propertiesGrpBox.Controls.Add(this.lblRtr);
            this.propertiesGrpBox.Controls.Add(this.rrqCheckBox);
            this.propertiesGrpBox.Controls.Add(this.lblRrq);
            this.propertiesGrpBox.Controls.Add(this.cmbxCallback);
            this.propertiesGrpBox.Controls.Add(this.lblCallback);
            this.propertiesGrpBox.Controls.Add(this.cmbxBaudrate);
            this.propertiesGrpBox.Controls.Add(this.lblBaudrate);
            this.propertiesGrpBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.propertiesGrpBox.Location = new System.Drawing.Point(0, 71);
            this.propertiesGrpBox.Name = "propertiesGrpBox";
            this.propertiesGrpBox.Size = new System.Drawing.Size(412, 177);
            this.propertiesGrpBox.TabIndex = 1;
            this.propertiesGrpBox.TabStop = false;
            this.propertiesGrpBox.Text = "Properties";
            // 
            // lblMs
            // 
            this.lblMs.AutoSize = true;
            this.lblMs.Location = new System.Drawing.Point(340, 150);
            this.lblMs.Name = "lblMs";
            this.lblMs.Size = new System.Drawing.Size(20, 13);
            this.lblMs.TabIndex = 13;
            this.lblMs.Text = "ms";
            // 
            // lblBit_s
            // 
            this.lblBit_s.AutoSize = true;
            this.lblBit_s.Location = new System.Drawing.Point(340, 22);
            this.lblBit_s.Name = "lblBit_s";
            this.lblBit_s.Size = new System.Drawing.Size(28, 13);
            this.lblBit_s.TabIndex = 12;
            this.lblBit_s.Text = "bit/s";
            // 
            // cmbxTimeout
            // 
            this.cmbxTimeout.FormattingEnabled = true;
            this.cmbxTimeout.Items.AddRange(new object[] {
            "0",
            "50",
            "100",
            "150",
            "200",
            "250",
            "300",
            "350",
            "400",
            "450",
            "500",
            "1000",
            "2000",
            "5000"});
            this.cmbxTimeout.Location = new System.Drawing.Point(109, 148);
            this.cmbxTimeout.Name = "cmbxTimeout";
            this.cmbxTimeout.Size = new System.Drawing.Size(227, 21);
            this.cmbxTimeout.TabIndex = 11;
            this.cmbxTimeout.SelectionChangeCommitted += new System.EventHandler(this.cmbxTimeout_SelectionChangeCommitted);
            this.cmbxTimeout.TextUpdate += new System.EventHandler(this.cmbxTimeout_TextUpdate);
            // 
            // lblTimeout
            // 
            this.lblTimeout.AutoSize = true;
            this.lblTimeout.Location = new System.Drawing.Point(12, 150);
            this.lblTimeout.Name = "lblTimeout";
            this.lblTimeout.Size = new System.Drawing.Size(45, 13);
            this.lblTimeout.TabIndex = 10;
            this.lblTimeout.Text = "Poll interval";
            // 
            // rtrCheckBox
            // 
            this.rtrCheckBox.AutoSize = true;
            this.rtrCheckBox.Location = new System.Drawing.Point(109, 119);
            this.rtrCheckBox.Name = "rtrCheckBox";
            this.rtrCheckBox.Size = new System.Drawing.Size(15, 14);
            this.rtrCheckBox.TabIndex = 9;
            this.rtrCheckBox.UseVisualStyleBackColor = true;
            this.rtrCheckBox.CheckedChanged += new System.EventHandler(this.rtrCheckBox_CheckedChanged);
            // 
            // lblRtr
            // 
            this.lblRtr.AutoSize = true;
            this.lblRtr.Location = new System.Drawing.Point(12, 118);
            this.lblRtr.Name = "lblRtr";
            this.lblRtr.Size = new System.Drawing.Size(21, 13);
            this.lblRtr.TabIndex = 8;
            this.lblRtr.Text = "Rtr";
            // 
            // rrqCheckBox
            // 
            this.rrqCheckBox.AutoSize = true;
            this.rrqCheckBox.Location = new System.Drawing.Point(109, 86);
            this.rrqCheckBox.Name = "rrqCheckBox";
            this.rrqCheckBox.Size = new System.Drawing.Size(15, 14);
            this.rrqCheckBox.TabIndex = 7;
            this.rrqCheckBox.UseVisualStyleBackColor = true;
            this.rrqCheckBox.CheckedChanged += new System.EventHandler(this.rrqCheckBox_CheckedChanged);
            // 
            // lblRrq
            // 
            this.lblRrq.AutoSize = true;
            this.lblRrq.Location = new System.Drawing.Point(12, 86);
            this.lblRrq.Name = "lblRrq";
            this.lblRrq.Size = new System.Drawing.Size(24, 13);
            this.lblRrq.TabIndex = 6;
            this.lblRrq.Text = "Rrq";
            // 
            // cmbxCallback
            // 
            this.cmbxCallback.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbxCallback.FormattingEnabled = true;
            this.cmbxCallback.Items.AddRange(new object[] {
            "periodic",
            "event triggered"});
            this.cmbxCallback.Location = new System.Drawing.Point(109, 52);
            this.cmbxCallback.Name = "cmbxCallback";
            this.cmbxCallback.Size = new System.Drawing.Size(227, 21);
            this.cmbxCallback.TabIndex = 5;
            this.cmbxCallback.SelectionChangeCommitted += new System.EventHandler(this.cmbxCallback_SelectionChangeCommitted);
            // 
            // lblCallback
            // 
            this.lblCallback.AutoSize = true;
            this.lblCallback.Location = new System.Drawing.Point(12, 54);
            this.lblCallback.Name = "lblCallback";
            this.lblCallback.Size = new System.Drawing.Size(48, 13);
            this.lblCallback.TabIndex = 4;
            this.lblCallback.Text = "Callback";
            // 
            // cmbxBaudrate
            // 
            this.cmbxBaudrate.FormattingEnabled = true;
            this.cmbxBaudrate.Items.AddRange(new object[] {
            "10000",
            "20000",
            "50000",
            "100000",
            "125000",
            "250000",
            "500000",
            "800000",
            "1000000"});
            this.cmbxBaudrate.Location = new System.Drawing.Point(109, 20);
            this.cmbxBaudrate.Name = "cmbxBaudrate";
            this.cmbxBaudrate.Size = new System.Drawing.Size(227, 21);
            this.cmbxBaudrate.TabIndex = 3;
            this.cmbxBaudrate.SelectionChangeCommitted += new System.EventHandler(this.cmbxBaudrate_SelectionChangeCommitted);
            this.cmbxBaudrate.TextUpdate += new System.EventHandler(this.cmbxBaudrate_TextUpdate);
            // 
            // lblBaudrate
            // 
            this.lblBaudrate.AutoSize = true;
            this.lblBaudrate.Location = new System.Drawing.Point(12, 22);
            this.lblBaudrate.Name = "lblBaudrate";
            this.lblBaudrate.Size = new System.Drawing.Size(50, 13);
            this.lblBaudrate.TabIndex = 2;
            this.lblBaudrate.Text = "Baudrate";
            // 
            // KvaserCanInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.propertiesGrpBox);
            this.Controls.Add(this.interfaceGrpBox);
            this.MaximumSize = new System.Drawing.Size(412, 360);
            this.MinimumSize = new System.Drawing.Size(412, 360);
            this.Name = "KvaserCanInterface";
            this.Size = new System.Drawing.Size(412, 360);
            this.interfaceGrpBox.ResumeLayout(false);
            this.interfaceGrpBox.PerformLayout();
            this.propertiesGrpBox.ResumeLayout(false);
            this.propertiesGrpBox.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox interfaceGrpBox;
        private System.Windows.Forms.Label lblChannel;
        private System.Windows.Forms.GroupBox propertiesGrpBox;
        private System.Windows.Forms.Label lblBoard;
        private System.Windows.Forms.ComboBox cmbxBoard;
        private System.Windows.Forms.Label lblCallback;
        private System.Windows.Forms.ComboBox cmbxBaudrate;
        private System.Windows.Forms.Label lblBaudrate;
        private System.Windows.Forms.CheckBox rtrCheckBox;
        private System.Windows.Forms.Label lblRtr;
        private System.Windows.Forms.CheckBox rrqCheckBox;
        private System.Windows.Forms.Label lblRrq;
        private System.Windows.Forms.ComboBox cmbxCallback;
        private System.Windows.Forms.ComboBox cmbxTimeout;
        private System.Windows.Forms.Label lblTimeout;
        private System.Windows.Forms.Label lblBit_s;
        private System.Windows.Forms.Label lblMs;
        private System.Windows.Forms.ComboBox cmbxChannel;
        private System.Windows.Forms.Button buttonBoardFlash;
    }
}
