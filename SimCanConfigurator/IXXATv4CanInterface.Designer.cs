namespace SimCanConfigurator
{
    partial class IXXATv4CanInterface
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
            this.cmbxChannel = new System.Windows.Forms.ComboBox();
            this.lblChannel = new System.Windows.Forms.Label();
            this.cmbxBoard = new System.Windows.Forms.ComboBox();
            this.lblBoard = new System.Windows.Forms.Label();
            this.propertiesGrpBox = new System.Windows.Forms.GroupBox();
            this.lblMs = new System.Windows.Forms.Label();
            this.lblBit_s = new System.Windows.Forms.Label();
            this.timeoutComboBox = new System.Windows.Forms.ComboBox();
            this.lblTimeout = new System.Windows.Forms.Label();
            this.rtrCheckBox = new System.Windows.Forms.CheckBox();
            this.lblRtr = new System.Windows.Forms.Label();
            this.rrqCheckBox = new System.Windows.Forms.CheckBox();
            this.lblRrq = new System.Windows.Forms.Label();
            this.callbackComboBox = new System.Windows.Forms.ComboBox();
            this.lblCallback = new System.Windows.Forms.Label();
            this.baudrateComboBox = new System.Windows.Forms.ComboBox();
            this.lblBaudrate = new System.Windows.Forms.Label();
            this.interfaceGrpBox.SuspendLayout();
            this.propertiesGrpBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // interfaceGrpBox
            // 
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
            this.propertiesGrpBox.Controls.Add(this.timeoutComboBox);
            this.propertiesGrpBox.Controls.Add(this.lblTimeout);
            this.propertiesGrpBox.Controls.Add(this.rtrCheckBox);
            this.propertiesGrpBox.Controls.Add(this.lblRtr);
            this.propertiesGrpBox.Controls.Add(this.rrqCheckBox);
            this.propertiesGrpBox.Controls.Add(this.lblRrq);
            this.propertiesGrpBox.Controls.Add(this.callbackComboBox);
            this.propertiesGrpBox.Controls.Add(this.lblCallback);
            this.propertiesGrpBox.Controls.Add(this.baudrateComboBox);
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
            this.lblMs.Location = new System.Drawing.Point(340, 153);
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
            // timeoutComboBox
            // 
            this.timeoutComboBox.FormattingEnabled = true;
            this.timeoutComboBox.Items.AddRange(new object[] {
            "1",
            "2",
            "3",
            "5",
            "10",
            "20",
            "50",
            "100"});
            this.timeoutComboBox.Location = new System.Drawing.Point(109, 148);
            this.timeoutComboBox.Name = "timeoutComboBox";
            this.timeoutComboBox.Size = new System.Drawing.Size(227, 21);
            this.timeoutComboBox.TabIndex = 11;
            this.timeoutComboBox.SelectionChangeCommitted += new System.EventHandler(this.timeoutComboBox_SelectionChangeCommitted);
            this.timeoutComboBox.TextUpdate += new System.EventHandler(this.timeoutComboBox_TextUpdate);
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
            this.rtrCheckBox.Location = new System.Drawing.Point(109, 120);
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
            this.rrqCheckBox.Location = new System.Drawing.Point(109, 88);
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
            // callbackComboBox
            // 
            this.callbackComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.callbackComboBox.FormattingEnabled = true;
            this.callbackComboBox.Items.AddRange(new object[] {
            "periodic",
            "event triggered"});
            this.callbackComboBox.Location = new System.Drawing.Point(109, 52);
            this.callbackComboBox.Name = "callbackComboBox";
            this.callbackComboBox.Size = new System.Drawing.Size(227, 21);
            this.callbackComboBox.TabIndex = 5;
            this.callbackComboBox.SelectionChangeCommitted += new System.EventHandler(this.callbackComboBox_SelectionChangeCommitted);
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
            // baudrateComboBox
            // 
            this.baudrateComboBox.FormattingEnabled = true;
            this.baudrateComboBox.Items.AddRange(new object[] {
            "10000",
            "20000",
            "50000",
            "100000",
            "125000",
            "250000",
            "500000",
            "800000",
            "1000000"});
            this.baudrateComboBox.Location = new System.Drawing.Point(109, 20);
            this.baudrateComboBox.Name = "baudrateComboBox";
            this.baudrateComboBox.Size = new System.Drawing.Size(227, 21);
            this.baudrateComboBox.TabIndex = 3;
            this.baudrateComboBox.SelectionChangeCommitted += new System.EventHandler(this.baudrateComboBox_SelectionChangeCommitted);
            this.baudrateComboBox.TextUpdate += new System.EventHandler(this.baudrateComboBox_TextUpdate);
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
            // BELRILORCanInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.Controls.Add(this.propertiesGrpBox);
            this.Controls.Add(this.interfaceGrpBox);
            this.MaximumSize = new System.Drawing.Size(412, 360);
            this.MinimumSize = new System.Drawing.Size(412, 360);
            this.Name = "BELRILORCanInterface";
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
        private System.Windows.Forms.ComboBox baudrateComboBox;
        private System.Windows.Forms.Label lblBaudrate;
        private System.Windows.Forms.CheckBox rtrCheckBox;
        private System.Windows.Forms.Label lblRtr;
        private System.Windows.Forms.CheckBox rrqCheckBox;
        private System.Windows.Forms.Label lblRrq;
        private System.Windows.Forms.ComboBox callbackComboBox;
        private System.Windows.Forms.ComboBox timeoutComboBox;
        private System.Windows.Forms.Label lblTimeout;
        private System.Windows.Forms.Label lblBit_s;
        private System.Windows.Forms.Label lblMs;
        private System.Windows.Forms.ComboBox cmbxChannel;
    }
}
