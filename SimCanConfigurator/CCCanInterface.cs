/*
 * Provides a Windows Forms panel that edits the settings of one simulated CAN interface device,
 * whose settings are held as a list of named string attributes. Bind attaches each control to the
 * matching attribute and creates any missing attribute with a default, so later edits flow
 * straight into the device's attribute values. Init then copies the stored values into the
 * controls and only afterwards keeps the change handler, which every event handler calls with a
 * property name. SetNameItems can replace the interface choices at any time, and Helper converts
 * the "1"/"0" flag text to and from check box states.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace SimCanConfigurator
{
    /// <summary>
    /// Bind and Init work on the device passed to them, which need not be the one held in
    /// DeviceElement.
    /// </summary>
    public class CCCanInterface : UserControl,ICanInterface,ICanBindDevice
    {
        /// <summary>
        /// Set by CreateDevice or through the DeviceElement property; Bind and Init never touch
        /// this field.
        /// </summary>
        private DrasaBex.SIMCANCANDEVICE deviceElement;
        public DrasaBex.SIMCANCANDEVICE DeviceElement
        {
            get { return deviceElement; }
            set { deviceElement = value; }
        }

        /// <summary>
        /// Stays null until Init finishes, so every event handler reports nothing before then.
        /// </summary>
        private NewGUI.PropertyChangedHandler propertyChangedHandler;

        public void CreateDevice()
        {
            // Replaces any device held so far; the text passed is the GetName result with ".dll"
            // appended.
            deviceElement = new DrasaBex.SIMCANCANDEVICE("CCCanInterface.dll");
        }

        /// <summary>
        /// Each call adds bindings to the same control properties, so Bind should run at most once
        /// per control instance.
        /// </summary>
        public void Bind(DrasaBex.SIMCANCANDEVICE device)
        {
            // Names still in this list after the first loop have no attribute on the device; the
            // second loop adds them with defaults so every control ends up bound exactly once.
            List<String> attributeNames = new List<String>(new String[] { "baudrate", "callback", "name", "rrq", "rtr", "timeout" });

            // Shared by the check box cases; each case assigns a new Binding before using it.
            Binding binding;

            // A duplicate attribute name would add a second binding for the same control property,
            // which Windows Forms rejects, so each name should appear at most once in the list.
            foreach (DrasaBex.SIMCANCANDEVICEATTRIBUTE attribute in device.ATTRIBUTE)
            {
                // String switch matching is case sensitive, so an attribute named "Baudrate" is
                // ignored here, and the second loop then adds a default "baudrate" attribute
                // beside it.
                switch (attribute.name)
                {
                    case "baudrate":
                        // OnPropertyChanged writes every keystroke or selection straight into the
                        // attribute's value, not only when the control loses focus.
                        baudrateComboBox.DataBindings.Add("Text", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        // Removing the name marks it as bound; List.Remove drops only the first
                        // match and returns false if the name is absent.
                        attributeNames.Remove("baudrate");
                        break;

                    case "name":
                        nameComboBox.DataBindings.Add("Text", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        attributeNames.Remove("name");
                        break;

                    case "callback":
                        callbackComboBox.DataBindings.Add("Text", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        attributeNames.Remove("callback");
                        break;

                    case "rrq":
                        // A new Binding per check box gives each flag its own converter handlers.
                        binding = new Binding("Checked", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        // The attribute stores the flag as the text "1" or "0"; Format turns that
                        // into the bool the check box needs and Parse turns it back.
                        binding.Format += new ConvertEventHandler(Helper.StringToBool);
                        binding.Parse += new ConvertEventHandler(Helper.BoolToString);
                        rrqCheckBox.DataBindings.Add(binding);
                        attributeNames.Remove("rrq");
                        break;

                    case "rtr":
                        binding = new Binding("Checked", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        binding.Format += new ConvertEventHandler(Helper.StringToBool);
                        binding.Parse += new ConvertEventHandler(Helper.BoolToString);
                        rtrCheckBox.DataBindings.Add(binding);
                        attributeNames.Remove("rtr");
                        break;

                    case "timeout":
                        timeoutComboBox.DataBindings.Add("Text", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        attributeNames.Remove("timeout");
                        break;
                }
            }

            // After this loop the device holds at least one attribute for each of the six names.
            foreach (String attributeName in attributeNames)
            {
                switch (attributeName)
                {
                    case "baudrate":
                        // Defaults for a fresh device: 125000 bit/s, event triggered callback,
                        // interface CAN1, both flags off and a timeout of 200.
                        DrasaBex.SIMCANCANDEVICEATTRIBUTE baudrate = new DrasaBex.SIMCANCANDEVICEATTRIBUTE(attributeName, "125000", "int");
                        // Because the new attribute is added to the device, the default is kept
                        // with it even if the user never touches the control.
                        device.ATTRIBUTE.Add(baudrate);
                        baudrateComboBox.DataBindings.Add("Text", baudrate, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        break;

                    case "callback":
                        DrasaBex.SIMCANCANDEVICEATTRIBUTE callback = new DrasaBex.SIMCANCANDEVICEATTRIBUTE(attributeName, "event triggered", "string");
                        device.ATTRIBUTE.Add(callback);
                        callbackComboBox.DataBindings.Add("Text", callback, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        break;

                    case "name":
                        DrasaBex.SIMCANCANDEVICEATTRIBUTE name = new DrasaBex.SIMCANCANDEVICEATTRIBUTE(attributeName, "CAN1", "string");
                        device.ATTRIBUTE.Add(name);
                        nameComboBox.DataBindings.Add("Text", name, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        break;

                    case "rrq":
                        // The third argument is the type text stored with the attribute: the flags
                        // are marked "int" while their value stays the text "0".
                        DrasaBex.SIMCANCANDEVICEATTRIBUTE rrq = new DrasaBex.SIMCANCANDEVICEATTRIBUTE(attributeName, "0", "int");
                        device.ATTRIBUTE.Add(rrq);
                        binding = new Binding("Checked", rrq, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        binding.Format += new ConvertEventHandler(Helper.StringToBool);
                        binding.Parse += new ConvertEventHandler(Helper.BoolToString);
                        rrqCheckBox.DataBindings.Add(binding);
                        break;

                    case "rtr":
                        DrasaBex.SIMCANCANDEVICEATTRIBUTE rtr = new DrasaBex.SIMCANCANDEVICEATTRIBUTE(attributeName, "0", "int");
                        device.ATTRIBUTE.Add(rtr);
                        binding = new Binding("Checked", rtr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        binding.Format += new ConvertEventHandler(Helper.StringToBool);
                        binding.Parse += new ConvertEventHandler(Helper.BoolToString);
                        rtrCheckBox.DataBindings.Add(binding);
                        break;

                    case "timeout":
                        // 200 is not one of the poll interval list entries, but the box is
                        // editable, so the value still shows as text.
                        DrasaBex.SIMCANCANDEVICEATTRIBUTE timeout = new DrasaBex.SIMCANCANDEVICEATTRIBUTE(attributeName, "200", "int");
                        device.ATTRIBUTE.Add(timeout);
                        timeoutComboBox.DataBindings.Add("Text", timeout, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        break;
                }
            }
        }

        /// <summary>
        /// Copies stored values into the controls before the handler is kept, so the selection and
        /// check changes made here are not reported as user edits.
        /// </summary>
        public void Init(DrasaBex.SIMCANCANDEVICE device, NewGUI.PropertyChangedHandler propertyChangedHandler)
        {
            // Attributes with other names are skipped, and a name that is absent leaves its
            // control as it was.
            foreach (DrasaBex.SIMCANCANDEVICEATTRIBUTE attribute in device.ATTRIBUTE)
            {
                switch (attribute.name)
                {
                    case "baudrate":
                        // SelectedItem matches by string equality against the list entries; a
                        // value not in the list leaves the selection unchanged.
                        baudrateComboBox.SelectedItem = attribute.value;
                        break;

                    case "callback":
                        callbackComboBox.SelectedItem = attribute.value;
                        // The poll interval is editable only for periodic callback.
                        timeoutComboBox.Enabled = attribute.value == "periodic";
                        break;

                    case "name":
                        nameComboBox.SelectedItem = attribute.value;
                        break;

                    case "rrq":
                        // Only the exact text "1" counts as checked; anything else, including
                        // null, clears the box.
                        rrqCheckBox.Checked = (attribute.value == "1") ? true : false;
                        break;

                    case "rtr":
                        rtrCheckBox.Checked = (attribute.value == "1") ? true : false;
                        break;

                    case "timeout":
                        timeoutComboBox.SelectedItem = attribute.value;
                        break;
                }
            }
            // On a second Init call, the handler from the first call is still set while the
            // controls above change, so those check box changes are reported.
            this.propertyChangedHandler = propertyChangedHandler;

        }

        /// <summary>
        /// Same text that CreateDevice uses, without the ".dll" extension.
        /// </summary>
        public string GetName() {
              return "CCCanInterface";
        }


        public CCCanInterface()
        {
            // Creates every control and wires its events; the control fields stay null until this
            // returns.
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the interface list from channel numbers, for example "1" and "2" become "CAN1"
        /// and "CAN2". The previous selection is restored only if an equal entry is still present;
        /// otherwise nothing is selected.
        /// </summary>
        public void SetNameItems(List<String> canNumbers)
        {
            // Saved before Clear, which drops the current selection.
            Object selectedItem = nameComboBox.SelectedItem;

            nameComboBox.Items.Clear();
            // Items keep the order given and duplicates are not filtered; an empty list leaves the
            // box with no entries.
            foreach (String canNr in canNumbers)
            {
                nameComboBox.Items.Add("CAN" + canNr);
            }
            nameComboBox.SelectedItem = selectedItem;
        }

        /// <summary>
        /// SelectionChangeCommitted fires only for user choices, not for SelectedItem set in code,
        /// so these handlers report user edits only.
        /// </summary>
        private void nameComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The name passed is the same text as the attribute name bound to this control.
            if (this.propertyChangedHandler != null)
            {
                this.propertyChangedHandler(this, "name");
            }
        }

        private void baudrateComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.propertyChangedHandler != null)
            {
                this.propertyChangedHandler(this, "baudrate");
            }
        }

        private void callbackComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.propertyChangedHandler != null)
            {
                // The handler is called before the poll interval box is toggled, and the toggle
                // only happens while a handler is set.
                this.propertyChangedHandler(this, "callback");

                // The poll interval is editable only for periodic callback. The comparison uses
                // reference equality; it holds because the item and the literal are the same
                // interned string.
                if (callbackComboBox.SelectedItem == (object)"periodic")
                {
                    timeoutComboBox.Enabled = true;
                }
                else
                {
                    timeoutComboBox.Enabled = false;
                }
            }
        }

        private void timeoutComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.propertyChangedHandler != null)
            {
                this.propertyChangedHandler(this, "timeout");
            }
        }

        /// <summary>
        /// Unlike SelectionChangeCommitted, CheckedChanged also fires when code sets Checked, so
        /// any such assignment made after Init is reported too.
        /// </summary>
        private void rrqCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.propertyChangedHandler != null)
            {
                this.propertyChangedHandler(this, "rrq");
            }
        }

        private void rtrCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.propertyChangedHandler != null)
            {
                this.propertyChangedHandler(this, "rtr");
            }
        }

        /// <summary>
        /// The rate and interval boxes accept typed text, so typing is reported as well as picking
        /// from the list.
        /// </summary>
        private void baudrateComboBox_TextUpdate(object sender, EventArgs e)
        {
            // TextUpdate fires on user typing, not when code or a binding sets Text, so Init and
            // binding updates do not trigger it.
            if (this.propertyChangedHandler != null)
            {
                this.propertyChangedHandler(this, "baudrate");
            }
        }

        private void timeoutComboBox_TextUpdate(object sender, EventArgs e)
        {
            if (this.propertyChangedHandler != null)
            {
                this.propertyChangedHandler(this, "timeout");
            }
        }

        /// <summary>
        /// Frees the components container when one exists, then the base class disposes the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private System.ComponentModel.IContainer components;

        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label8;
        /// <summary>
        /// Editable drop-down, so a typed interval outside the list is kept as text.
        /// </summary>
        private System.Windows.Forms.ComboBox timeoutComboBox;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.CheckBox rtrCheckBox;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox rrqCheckBox;
        private System.Windows.Forms.Label label5;
        /// <summary>
        /// DropDownList style: only "periodic" and "event triggered" can be chosen, which the
        /// "periodic" checks in Init and the selection handler rely on.
        /// </summary>
        private System.Windows.Forms.ComboBox callbackComboBox;
        private System.Windows.Forms.Label label4;
        /// <summary>
        /// Editable; the list runs from 10000 to 1000000 bit/s and includes the default 125000.
        /// </summary>
        private System.Windows.Forms.ComboBox baudrateComboBox;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Read-only multiline box whose text is loaded from the resources.
        /// </summary>
        private System.Windows.Forms.TextBox textBox2;
        /// <summary>
        /// DropDownList style, so the user can only pick entries supplied by the designer list or
        /// SetNameItems.
        /// </summary>
        private System.Windows.Forms.ComboBox nameComboBox;
        /// <summary>
        /// Lays out a control fixed at 412 by 360 pixels, with the Interface group at the top and
        /// the Properties group below it, both docked to the top.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CCCanInterface));
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.label9 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.timeoutComboBox = new System.Windows.Forms.ComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this.rtrCheckBox = new System.Windows.Forms.CheckBox();
            this.label6 = new System.Windows.Forms.Label();
            this.rrqCheckBox = new System.Windows.Forms.CheckBox();
            this.label5 = new System.Windows.Forms.Label();
            this.callbackComboBox = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this.baudrateComboBox = new System.Windows.Forms.ComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.nameComboBox = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox2
            // 
            this.groupBox2.BackColor = System.Drawing.SystemColors.Control;
            this.groupBox2.Controls.Add(this.textBox2);
            this.groupBox2.Controls.Add(this.label9);
            this.groupBox2.Controls.Add(this.label8);
            this.groupBox2.Controls.Add(this.timeoutComboBox);
            this.groupBox2.Controls.Add(this.label7);
            this.groupBox2.Controls.Add(this.rtrCheckBox);
            this.groupBox2.Controls.Add(this.label6);
            this.groupBox2.Controls.Add(this.rrqCheckBox);
            this.groupBox2.Controls.Add(this.label5);
            this.groupBox2.Controls.Add(this.callbackComboBox);
            this.groupBox2.Controls.Add(this.label4);
            this.groupBox2.Controls.Add(this.baudrateComboBox);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox2.Location = new System.Drawing.Point(0, 40);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(412, 291);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Properties";
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(15, 173);
            this.textBox2.Multiline = true;
            this.textBox2.Name = "textBox2";
            this.textBox2.ReadOnly = true;
            this.textBox2.Size = new System.Drawing.Size(335, 111);
            this.textBox2.TabIndex = 14;
            this.textBox2.Text = resources.GetString("textBox2.Text");
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(356, 144);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(20, 13);
            this.label9.TabIndex = 13;
            this.label9.Text = "ms";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(356, 16);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(28, 13);
            this.label8.TabIndex = 12;
            this.label8.Text = "bit/s";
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
            this.timeoutComboBox.Location = new System.Drawing.Point(200, 141);
            this.timeoutComboBox.Name = "timeoutComboBox";
            this.timeoutComboBox.Size = new System.Drawing.Size(150, 21);
            this.timeoutComboBox.TabIndex = 11;
            this.timeoutComboBox.SelectionChangeCommitted += new System.EventHandler(this.timeoutComboBox_SelectionChangeCommitted);
            this.timeoutComboBox.TextUpdate += new System.EventHandler(this.timeoutComboBox_TextUpdate);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(12, 144);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(45, 13);
            this.label7.TabIndex = 10;
            this.label7.Text = "Poll interval";
            // 
            // rtrCheckBox
            // 
            this.rtrCheckBox.AutoSize = true;
            this.rtrCheckBox.Location = new System.Drawing.Point(200, 112);
            this.rtrCheckBox.Name = "rtrCheckBox";
            this.rtrCheckBox.Size = new System.Drawing.Size(15, 14);
            this.rtrCheckBox.TabIndex = 9;
            this.rtrCheckBox.UseVisualStyleBackColor = true;
            this.rtrCheckBox.CheckedChanged += new System.EventHandler(this.rtrCheckBox_CheckedChanged);
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(12, 112);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(21, 13);
            this.label6.TabIndex = 8;
            this.label6.Text = "Rtr";
            // 
            // rrqCheckBox
            // 
            this.rrqCheckBox.AutoSize = true;
            this.rrqCheckBox.Location = new System.Drawing.Point(200, 80);
            this.rrqCheckBox.Name = "rrqCheckBox";
            this.rrqCheckBox.Size = new System.Drawing.Size(15, 14);
            this.rrqCheckBox.TabIndex = 7;
            this.rrqCheckBox.UseVisualStyleBackColor = true;
            this.rrqCheckBox.CheckedChanged += new System.EventHandler(this.rrqCheckBox_CheckedChanged);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(12, 80);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(24, 13);
            this.label5.TabIndex = 6;
            this.label5.Text = "Rrq";
            // 
            // callbackComboBox
            // 
            this.callbackComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.callbackComboBox.FormattingEnabled = true;
            this.callbackComboBox.Items.AddRange(new object[] {
            "periodic",
            "event triggered"});
            this.callbackComboBox.Location = new System.Drawing.Point(200, 45);
            this.callbackComboBox.Name = "callbackComboBox";
            this.callbackComboBox.Size = new System.Drawing.Size(150, 21);
            this.callbackComboBox.TabIndex = 5;
            this.callbackComboBox.SelectionChangeCommitted += new System.EventHandler(this.callbackComboBox_SelectionChangeCommitted);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(12, 48);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(48, 13);
            this.label4.TabIndex = 4;
            this.label4.Text = "Callback";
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
            this.baudrateComboBox.Location = new System.Drawing.Point(200, 13);
            this.baudrateComboBox.Name = "baudrateComboBox";
            this.baudrateComboBox.Size = new System.Drawing.Size(150, 21);
            this.baudrateComboBox.TabIndex = 3;
            this.baudrateComboBox.SelectionChangeCommitted += new System.EventHandler(this.baudrateComboBox_SelectionChangeCommitted);
            this.baudrateComboBox.TextUpdate += new System.EventHandler(this.baudrateComboBox_TextUpdate);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(12, 16);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(50, 13);
            this.label3.TabIndex = 2;
            this.label3.Text = "Baudrate";
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.nameComboBox);
            this.groupBox1.Controls.Add(this.label1);
            this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
            this.groupBox1.Location = new System.Drawing.Point(0, 0);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(412, 40);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Interface";
            // 
            // nameComboBox
            // 
            this.nameComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.nameComboBox.FormattingEnabled = true;
            this.nameComboBox.Items.AddRange(new object[] {
            "CAN1",
            "CAN2",
            "CAN3",
            "CAN4",
            "CAN5",
            "CAN6",
            "CAN7",
            "CAN8",
            "CAN9"});
            this.nameComboBox.Location = new System.Drawing.Point(200, 13);
            this.nameComboBox.Name = "nameComboBox";
            this.nameComboBox.Size = new System.Drawing.Size(150, 21);
            this.nameComboBox.TabIndex = 2;
            this.nameComboBox.SelectionChangeCommitted += new System.EventHandler(this.nameComboBox_SelectionChangeCommitted);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 16);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(35, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Name";
            // 
            // CCCanInterface
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.MaximumSize = new System.Drawing.Size(412, 360);
            this.MinimumSize = new System.Drawing.Size(412, 360);
            this.Name = "CCCanInterface";
            this.Size = new System.Drawing.Size(412, 360);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

    }

    /// <summary>
    /// Converters shared by the rrq and rtr check box bindings.
    /// </summary>
    class Helper
    {
        /// <summary>
        /// Returning without setting e.Value leaves the value unconverted for any target type other
        /// than string.
        /// </summary>
        public static void BoolToString(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(String))
            {
                return;
            }

            // Runs when the check box writes back to the attribute: true becomes "1", false
            // becomes "0".
            e.Value = (Convert.ToBoolean(e.Value) == true) ? "1" : "0";
        }

        /// <summary>
        /// Convert.ToString turns a null value into an empty string, which also gives false.
        /// </summary>
        public static void StringToBool(object sender, ConvertEventArgs e)
        {
            if (e.DesiredType != typeof(bool))
            {
                return;
            }

            // Any text except "1" yields false, so "true" or "01" show as unchecked.
            e.Value = Convert.ToString(e.Value) == "1";
        }

    }
}
