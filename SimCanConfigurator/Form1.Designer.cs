namespace SimCanConfigurator
{
    partial class Form1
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.OpenFileButton = new System.Windows.Forms.Button();
            this.SimCanDataSet = new SimCanConfigurator.DataSet1();
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.attributeLabel1 = new System.Windows.Forms.Label();
            this.attributeLabel2 = new System.Windows.Forms.Label();
            this.attributeLabel5 = new System.Windows.Forms.Label();
            this.boardLabel = new System.Windows.Forms.Label();
            this.attributeLabel4 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.modifyConfigButton = new System.Windows.Forms.Button();
            this.AddNetButton = new System.Windows.Forms.Button();
            this.AttachedDongle = new System.Windows.Forms.Label();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.baudrateLabel = new System.Windows.Forms.Label();
            this.refreshButton = new System.Windows.Forms.Button();
            this.label5 = new System.Windows.Forms.Label();
            this.RemoveConfigButton = new System.Windows.Forms.Button();
            this.saveButton = new System.Windows.Forms.Button();
            this.DeviceNamelabel = new System.Windows.Forms.Label();
            this.AutoConfigButton = new System.Windows.Forms.Button();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.SimCanStatuslabel = new System.Windows.Forms.Label();
            this.SimCanStatus = new System.Windows.Forms.Label();
            this.ViewFileButton = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.labelNote = new System.Windows.Forms.Label();
            this.deviceNameTextbox = new System.Windows.Forms.TextBox();
            this.BaudrateComboBox = new System.Windows.Forms.ComboBox();
            this.BoardComboBox = new System.Windows.Forms.ComboBox();
            this.RrqComboBox = new System.Windows.Forms.ComboBox();
            this.RtrComboBox = new System.Windows.Forms.ComboBox();
            this.TimeoutComboBox = new System.Windows.Forms.ComboBox();
            this.CallbackComboBox = new System.Windows.Forms.ComboBox();
            this.ModeComboBox = new System.Windows.Forms.ComboBox();
            this.DeviceComboBox = new System.Windows.Forms.ComboBox();
            this.CanNetTextBox = new System.Windows.Forms.TextBox();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.RemoveNetButton = new System.Windows.Forms.Button();
            this.AddConfigButton = new System.Windows.Forms.Button();
            this.bindingSource1 = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.SimCanDataSet)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).BeginInit();
            this.SuspendLayout();
            // 
            // OpenFileButton
            // 
            this.OpenFileButton.Location = new System.Drawing.Point(539, 405);
            this.OpenFileButton.Name = "OpenFileButton";
            this.OpenFileButton.Size = new System.Drawing.Size(75, 23);
            this.OpenFileButton.TabIndex = 0;
            this.OpenFileButton.Text = "Open file";
            this.OpenFileButton.UseVisualStyleBackColor = true;
            this.OpenFileButton.Click += new System.EventHandler(this.OpenFileButton_Click);
            // 
            // SimCanDataSet
            // 
            this.SimCanDataSet.DataSetName = "DataSet1";
            this.SimCanDataSet.SchemaSerializationMode = System.Data.SchemaSerializationMode.IncludeSchema;
            // 
            // openFileDialog1
            // 
            this.openFileDialog1.FileName = "openFileDialog1";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 28);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(50, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = " CAN net";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(9, 68);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(33, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "mode";
            // 
            // attributeLabel1
            // 
            this.attributeLabel1.AutoSize = true;
            this.attributeLabel1.Location = new System.Drawing.Point(237, 28);
            this.attributeLabel1.Name = "attributeLabel1";
            this.attributeLabel1.Size = new System.Drawing.Size(47, 13);
            this.attributeLabel1.TabIndex = 7;
            this.attributeLabel1.Text = "callback";
            // 
            // attributeLabel2
            // 
            this.attributeLabel2.AutoSize = true;
            this.attributeLabel2.Location = new System.Drawing.Point(237, 68);
            this.attributeLabel2.Name = "attributeLabel2";
            this.attributeLabel2.Size = new System.Drawing.Size(41, 13);
            this.attributeLabel2.TabIndex = 12;
            this.attributeLabel2.Text = "timeout";
            // 
            // attributeLabel5
            // 
            this.attributeLabel5.AutoSize = true;
            this.attributeLabel5.Location = new System.Drawing.Point(237, 148);
            this.attributeLabel5.Name = "attributeLabel5";
            this.attributeLabel5.Size = new System.Drawing.Size(19, 13);
            this.attributeLabel5.TabIndex = 16;
            this.attributeLabel5.Text = "rrq";
            // 
            // boardLabel
            // 
            this.boardLabel.AutoSize = true;
            this.boardLabel.Location = new System.Drawing.Point(237, 228);
            this.boardLabel.Name = "boardLabel";
            this.boardLabel.Size = new System.Drawing.Size(34, 13);
            this.boardLabel.TabIndex = 19;
            this.boardLabel.Text = "board";
            // 
            // attributeLabel4
            // 
            this.attributeLabel4.AutoSize = true;
            this.attributeLabel4.Location = new System.Drawing.Point(237, 108);
            this.attributeLabel4.Name = "attributeLabel4";
            this.attributeLabel4.Size = new System.Drawing.Size(16, 13);
            this.attributeLabel4.TabIndex = 25;
            this.attributeLabel4.Text = "rtr";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(61, 28);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(48, 13);
            this.label3.TabIndex = 27;
            this.label3.Text = "interface";
            // 
            // modifyConfigButton
            // 
            this.modifyConfigButton.Location = new System.Drawing.Point(267, 279);
            this.modifyConfigButton.Name = "modifyConfigButton";
            this.modifyConfigButton.Size = new System.Drawing.Size(117, 23);
            this.modifyConfigButton.TabIndex = 20;
            this.modifyConfigButton.Text = "Apply";
            this.modifyConfigButton.UseVisualStyleBackColor = true;
            this.modifyConfigButton.Click += new System.EventHandler(this.modifyConfigButton_Click);
            // 
            // AddNetButton
            // 
            this.AddNetButton.Location = new System.Drawing.Point(23, 405);
            this.AddNetButton.Name = "AddNetButton";
            this.AddNetButton.Size = new System.Drawing.Size(117, 23);
            this.AddNetButton.TabIndex = 24;
            this.AddNetButton.Text = "Add net";
            this.AddNetButton.UseVisualStyleBackColor = true;
            this.AddNetButton.Click += new System.EventHandler(this.AddNetButton_Click);
            // 
            // AttachedDongle
            // 
            this.AttachedDongle.AutoSize = true;
            this.AttachedDongle.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AttachedDongle.Location = new System.Drawing.Point(19, 38);
            this.AttachedDongle.Name = "AttachedDongle";
            this.AttachedDongle.Size = new System.Drawing.Size(100, 13);
            this.AttachedDongle.TabIndex = 31;
            this.AttachedDongle.Text = "Attached dongle";
            // 
            // saveFileDialog1
            // 
            this.saveFileDialog1.DefaultExt = "xml";
            // 
            // baudrateLabel
            // 
            this.baudrateLabel.AutoSize = true;
            this.baudrateLabel.Location = new System.Drawing.Point(237, 188);
            this.baudrateLabel.Name = "baudrateLabel";
            this.baudrateLabel.Size = new System.Drawing.Size(49, 13);
            this.baudrateLabel.TabIndex = 33;
            this.baudrateLabel.Text = "baudrate";
            // 
            // refreshButton
            // 
            this.refreshButton.Location = new System.Drawing.Point(285, 33);
            this.refreshButton.Name = "refreshButton";
            this.refreshButton.Size = new System.Drawing.Size(125, 23);
            this.refreshButton.TabIndex = 22;
            this.refreshButton.Text = "Refresh";
            this.refreshButton.UseVisualStyleBackColor = true;
            this.refreshButton.Visible = false;
            this.refreshButton.Click += new System.EventHandler(this.refreshButton_Click);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(19, 16);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(87, 13);
            this.label5.TabIndex = 37;
            this.label5.Text = "Hardware status:";
            // 
            // RemoveConfigButton
            // 
            this.RemoveConfigButton.Location = new System.Drawing.Point(146, 434);
            this.RemoveConfigButton.Name = "RemoveConfigButton";
            this.RemoveConfigButton.Size = new System.Drawing.Size(117, 23);
            this.RemoveConfigButton.TabIndex = 21;
            this.RemoveConfigButton.Text = "Remove config";
            this.RemoveConfigButton.UseVisualStyleBackColor = true;
            this.RemoveConfigButton.Click += new System.EventHandler(this.RemoveConfigButton_Click);
            // 
            // saveButton
            // 
            this.saveButton.Location = new System.Drawing.Point(620, 405);
            this.saveButton.Name = "saveButton";
            this.saveButton.Size = new System.Drawing.Size(75, 23);
            this.saveButton.TabIndex = 39;
            this.saveButton.Text = "Save file";
            this.saveButton.UseVisualStyleBackColor = true;
            this.saveButton.Click += new System.EventHandler(this.saveButton_Click);
            // 
            // DeviceNamelabel
            // 
            this.DeviceNamelabel.AutoSize = true;
            this.DeviceNamelabel.Location = new System.Drawing.Point(9, 108);
            this.DeviceNamelabel.Name = "DeviceNamelabel";
            this.DeviceNamelabel.Size = new System.Drawing.Size(68, 13);
            this.DeviceNamelabel.TabIndex = 41;
            this.DeviceNamelabel.Text = "device name";
            // 
            // AutoConfigButton
            // 
            this.AutoConfigButton.Location = new System.Drawing.Point(285, 405);
            this.AutoConfigButton.Name = "AutoConfigButton";
            this.AutoConfigButton.Size = new System.Drawing.Size(125, 23);
            this.AutoConfigButton.TabIndex = 23;
            this.AutoConfigButton.Text = "Default config";
            this.AutoConfigButton.UseVisualStyleBackColor = true;
            this.AutoConfigButton.Click += new System.EventHandler(this.AutoConfigButton_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            this.statusStrip1.Location = new System.Drawing.Point(0, 466);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(706, 22);
            this.statusStrip1.TabIndex = 44;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(118, 17);
            this.toolStripStatusLabel1.Text = "toolStripStatusLabel1";
            // 
            // SimCanStatuslabel
            // 
            this.SimCanStatuslabel.AutoSize = true;
            this.SimCanStatuslabel.Location = new System.Drawing.Point(522, 16);
            this.SimCanStatuslabel.Name = "SimCanStatuslabel";
            this.SimCanStatuslabel.Size = new System.Drawing.Size(77, 13);
            this.SimCanStatuslabel.TabIndex = 46;
            this.SimCanStatuslabel.Text = "SimCan status:";
            this.SimCanStatuslabel.Visible = false;
            // 
            // SimCanStatus
            // 
            this.SimCanStatus.AutoSize = true;
            this.SimCanStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SimCanStatus.Location = new System.Drawing.Point(522, 38);
            this.SimCanStatus.Name = "SimCanStatus";
            this.SimCanStatus.Size = new System.Drawing.Size(60, 13);
            this.SimCanStatus.TabIndex = 45;
            this.SimCanStatus.Text = "Unknown";
            this.SimCanStatus.Visible = false;
            // 
            // ViewFileButton
            // 
            this.ViewFileButton.Location = new System.Drawing.Point(458, 405);
            this.ViewFileButton.Name = "ViewFileButton";
            this.ViewFileButton.Size = new System.Drawing.Size(75, 23);
            this.ViewFileButton.TabIndex = 47;
            this.ViewFileButton.Text = "View file";
            this.ViewFileButton.UseVisualStyleBackColor = true;
            this.ViewFileButton.Click += new System.EventHandler(this.ViewFileButton_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.labelNote);
            this.groupBox1.Controls.Add(this.deviceNameTextbox);
            this.groupBox1.Controls.Add(this.BaudrateComboBox);
            this.groupBox1.Controls.Add(this.BoardComboBox);
            this.groupBox1.Controls.Add(this.RrqComboBox);
            this.groupBox1.Controls.Add(this.RtrComboBox);
            this.groupBox1.Controls.Add(this.TimeoutComboBox);
            this.groupBox1.Controls.Add(this.CallbackComboBox);
            this.groupBox1.Controls.Add(this.ModeComboBox);
            this.groupBox1.Controls.Add(this.DeviceComboBox);
            this.groupBox1.Controls.Add(this.CanNetTextBox);
            this.groupBox1.Controls.Add(this.DeviceNamelabel);
            this.groupBox1.Controls.Add(this.modifyConfigButton);
            this.groupBox1.Controls.Add(this.baudrateLabel);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.attributeLabel4);
            this.groupBox1.Controls.Add(this.boardLabel);
            this.groupBox1.Controls.Add(this.attributeLabel5);
            this.groupBox1.Controls.Add(this.attributeLabel2);
            this.groupBox1.Controls.Add(this.attributeLabel1);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Location = new System.Drawing.Point(285, 77);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(410, 322);
            this.groupBox1.TabIndex = 48;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Current config";
            // 
            // labelNote
            // 
            this.labelNote.Location = new System.Drawing.Point(9, 154);
            this.labelNote.Name = "labelNote";
            this.labelNote.Size = new System.Drawing.Size(196, 165);
            this.labelNote.TabIndex = 60;
            this.labelNote.Text = "Note:";
            this.labelNote.Visible = false;
            // 
            // deviceNameTextbox
            // 
            this.deviceNameTextbox.Location = new System.Drawing.Point(12, 124);
            this.deviceNameTextbox.Name = "deviceNameTextbox";
            this.deviceNameTextbox.Size = new System.Drawing.Size(193, 20);
            this.deviceNameTextbox.TabIndex = 59;
            // 
            // BaudrateComboBox
            // 
            this.BaudrateComboBox.FormattingEnabled = true;
            this.BaudrateComboBox.Location = new System.Drawing.Point(240, 204);
            this.BaudrateComboBox.Name = "BaudrateComboBox";
            this.BaudrateComboBox.Size = new System.Drawing.Size(144, 21);
            this.BaudrateComboBox.TabIndex = 58;
            // 
            // BoardComboBox
            // 
            this.BoardComboBox.FormattingEnabled = true;
            this.BoardComboBox.Location = new System.Drawing.Point(240, 244);
            this.BoardComboBox.Name = "BoardComboBox";
            this.BoardComboBox.Size = new System.Drawing.Size(144, 21);
            this.BoardComboBox.TabIndex = 57;
            // 
            // RrqComboBox
            // 
            this.RrqComboBox.FormattingEnabled = true;
            this.RrqComboBox.Location = new System.Drawing.Point(240, 164);
            this.RrqComboBox.Name = "RrqComboBox";
            this.RrqComboBox.Size = new System.Drawing.Size(144, 21);
            this.RrqComboBox.TabIndex = 56;
            // 
            // RtrComboBox
            // 
            this.RtrComboBox.FormattingEnabled = true;
            this.RtrComboBox.Location = new System.Drawing.Point(240, 124);
            this.RtrComboBox.Name = "RtrComboBox";
            this.RtrComboBox.Size = new System.Drawing.Size(144, 21);
            this.RtrComboBox.TabIndex = 55;
            // 
            // TimeoutComboBox
            // 
            this.TimeoutComboBox.FormattingEnabled = true;
            this.TimeoutComboBox.Location = new System.Drawing.Point(240, 84);
            this.TimeoutComboBox.Name = "TimeoutComboBox";
            this.TimeoutComboBox.Size = new System.Drawing.Size(144, 21);
            this.TimeoutComboBox.TabIndex = 54;
            // 
            // CallbackComboBox
            // 
            this.CallbackComboBox.FormattingEnabled = true;
            this.CallbackComboBox.Location = new System.Drawing.Point(240, 44);
            this.CallbackComboBox.Name = "CallbackComboBox";
            this.CallbackComboBox.Size = new System.Drawing.Size(144, 21);
            this.CallbackComboBox.TabIndex = 53;
            // 
            // ModeComboBox
            // 
            this.ModeComboBox.FormattingEnabled = true;
            this.ModeComboBox.Location = new System.Drawing.Point(12, 84);
            this.ModeComboBox.Name = "ModeComboBox";
            this.ModeComboBox.Size = new System.Drawing.Size(193, 21);
            this.ModeComboBox.TabIndex = 52;
            // 
            // DeviceComboBox
            // 
            this.DeviceComboBox.FormattingEnabled = true;
            this.DeviceComboBox.Location = new System.Drawing.Point(61, 44);
            this.DeviceComboBox.Name = "DeviceComboBox";
            this.DeviceComboBox.Size = new System.Drawing.Size(144, 21);
            this.DeviceComboBox.TabIndex = 51;
            this.DeviceComboBox.SelectedIndexChanged += new System.EventHandler(this.DeviceComboBox_SelectedIndexChanged);
            // 
            // CanNetTextBox
            // 
            this.CanNetTextBox.Location = new System.Drawing.Point(12, 44);
            this.CanNetTextBox.Name = "CanNetTextBox";
            this.CanNetTextBox.ReadOnly = true;
            this.CanNetTextBox.Size = new System.Drawing.Size(43, 20);
            this.CanNetTextBox.TabIndex = 42;
            // 
            // treeView1
            // 
            this.treeView1.Location = new System.Drawing.Point(23, 77);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(240, 322);
            this.treeView1.TabIndex = 49;
            this.treeView1.Enter += new System.EventHandler(this.treeView1_Enter);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            // 
            // RemoveNetButton
            // 
            this.RemoveNetButton.Location = new System.Drawing.Point(23, 434);
            this.RemoveNetButton.Name = "RemoveNetButton";
            this.RemoveNetButton.Size = new System.Drawing.Size(117, 23);
            this.RemoveNetButton.TabIndex = 50;
            this.RemoveNetButton.Text = "Remove net";
            this.RemoveNetButton.UseVisualStyleBackColor = true;
            this.RemoveNetButton.Click += new System.EventHandler(this.RemoveNetButton_Click);
            // 
            // AddConfigButton
            // 
            this.AddConfigButton.Location = new System.Drawing.Point(146, 405);
            this.AddConfigButton.Name = "AddConfigButton";
            this.AddConfigButton.Size = new System.Drawing.Size(117, 23);
            this.AddConfigButton.TabIndex = 59;
            this.AddConfigButton.Text = "Add config";
            this.AddConfigButton.UseVisualStyleBackColor = true;
            this.AddConfigButton.Click += new System.EventHandler(this.AddConfigButton_Click);
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(706, 488);
            this.Controls.Add(this.AddConfigButton);
            this.Controls.Add(this.RemoveNetButton);
            this.Controls.Add(this.treeView1);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.RemoveConfigButton);
            this.Controls.Add(this.ViewFileButton);
            this.Controls.Add(this.SimCanStatuslabel);
            this.Controls.Add(this.SimCanStatus);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.saveButton);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.refreshButton);
            this.Controls.Add(this.AutoConfigButton);
            this.Controls.Add(this.AttachedDongle);
            this.Controls.Add(this.AddNetButton);
            this.Controls.Add(this.OpenFileButton);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Form1";
            this.Text = "SimCan Configurator";
            ((System.ComponentModel.ISupportInitialize)(this.SimCanDataSet)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button OpenFileButton;
        private System.Windows.Forms.BindingSource bindingSource1;
        private SimCanConfigurator.DataSet1 SimCanDataSet;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label attributeLabel1;
        private System.Windows.Forms.Label attributeLabel2;
        private System.Windows.Forms.Label attributeLabel5;
        private System.Windows.Forms.Label boardLabel;
        private System.Windows.Forms.Label attributeLabel4;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Button modifyConfigButton;
        private System.Windows.Forms.Button AddNetButton;
        private System.Windows.Forms.Label AttachedDongle;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Label baudrateLabel;
        private System.Windows.Forms.Button refreshButton;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Button RemoveConfigButton;
        private System.Windows.Forms.Button saveButton;
        private System.Windows.Forms.Label DeviceNamelabel;
        private System.Windows.Forms.Button AutoConfigButton;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.Label SimCanStatuslabel;
        private System.Windows.Forms.Label SimCanStatus;
        private System.Windows.Forms.Button ViewFileButton;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button RemoveNetButton;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.TextBox CanNetTextBox;
        private System.Windows.Forms.ComboBox DeviceComboBox;
        private System.Windows.Forms.ComboBox ModeComboBox;
        private System.Windows.Forms.ComboBox CallbackComboBox;
        private System.Windows.Forms.ComboBox TimeoutComboBox;
        private System.Windows.Forms.ComboBox BaudrateComboBox;
        private System.Windows.Forms.ComboBox BoardComboBox;
        private System.Windows.Forms.ComboBox RrqComboBox;
        private System.Windows.Forms.ComboBox RtrComboBox;
        private System.Windows.Forms.Button AddConfigButton;
        private System.Windows.Forms.TextBox deviceNameTextbox;
        private System.Windows.Forms.Label labelNote;

    }
}
