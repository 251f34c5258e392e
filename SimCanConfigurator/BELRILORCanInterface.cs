/*
 * A WinForms user control that edits the attributes of a BELRILOR CAN device element: board,
 * channel (kept in the "name" attribute), baudrate, callback mode, rrq, rtr and poll interval
 * ("timeout"). CreateDevice makes an empty element. Bind fills the board and channel lists from
 * BELRILOR.belrilorAdapters and ties each control two-way to its attribute's "value", adding
 * missing attributes with defaults. Init then pushes the stored values into the controls and keeps
 * the change handler. Bind should run before Init, since Init selects inside the board and channel
 * lists that Bind fills. After Init, each user edit calls that handler with a property key.
 */
using DrasaBex;
using NewGUI;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Windows.Forms;

namespace SimCanConfigurator
{
    public partial class BELRILORCanInterface : UserControl, ICanInterface, ICanBindDevice
    {
        /// <summary>
        /// Holds the element made by CreateDevice or set through DeviceElement. Bind and Init work
        /// on their device parameter instead of this field.
        /// </summary>
        private SIMCANCANDEVICE deviceElement;
        /// <summary>
        /// Stays null until Init stores it. Every event handler checks it first, so control changes
        /// made before then notify nobody.
        /// </summary>
        private PropertyChangedHandler propertyChangedHandler;

        public BELRILORCanInterface()
        {
            InitializeComponent();
        }

        #region Interface Members
        public SIMCANCANDEVICE DeviceElement
        {
            get { return this.deviceElement; }
            set { this.deviceElement = value; }
        }
        public void CreateDevice()
        {
            // The element starts without the attributes the controls need. Bind adds any that are
            // missing.
            this.deviceElement = new SIMCANCANDEVICE("BELRILORCanInterface.dll");
        }

        public void Bind(SIMCANCANDEVICE device)
        {
            BindingSource adapter = new BindingSource();
            BindingSource channel = new BindingSource();

            // Each adapter shows its Name, and its Id becomes the board combo's SelectedValue,
            // which is what the board attribute binds to.
            adapter.DataSource = BELRILOR.belrilorAdapters;
            cmbxBoard.DataSource = adapter;
            cmbxBoard.DisplayMember = "Name";
            cmbxBoard.ValueMember = "Id";

            // Chaining this source to the adapter source with DataMember "Channels" makes the
            // channel list follow the current board, so picking another board swaps in that
            // adapter's channels.
            channel.DataSource = adapter;
            channel.DataMember = "Channels";
            cmbxChannel.DataSource = channel;

            // With the placeholder adapter first, only the first entries are selected. No
            // attribute is bound or added, so the device's attributes stay as they are and the
            // property controls stay unbound.
            if (BELRILOR.belrilorAdapters[0].Name == "No Adapter Attached")
            {
                cmbxBoard.SelectedIndex = 0;
                cmbxChannel.SelectedIndex = 0;
            }
            else
            {
                // Starts with all seven keys, and each attribute found below removes its key. For
                // example, a device holding only baudrate and board leaves five keys, which get
                // defaults in the second loop.
                List<string> notIncluded = new List<string>(new string[] { "baudrate", "board", "callback", "name", "rrq", "rtr", "timeout"});

                // Attributes with other names fall through the switch untouched. Each name should
                // occur once, because a repeat would add a second binding to the same control
                // property, which WinForms rejects with an exception.
                foreach (SIMCANCANDEVICEATTRIBUTE attr in device.ATTRIBUTE)
                {
                    switch (attr.name)
                    {
                        case "baudrate":
                            // OnPropertyChanged writes the combo text back into attr.value on
                            // every change, not only when the control is validated.
                            this.baudrateComboBox.DataBindings.Add("Text", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            notIncluded.Remove("baudrate");
                            break;
                        case "board":
                            // Binding SelectedValue makes the attribute hold the chosen adapter's
                            // Id, not its display name.
                            this.cmbxBoard.DataBindings.Add(new Binding("SelectedValue", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged));
                            notIncluded.Remove("board");
                            break;
                        case "callback":
                            this.callbackComboBox.DataBindings.Add("Text", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            notIncluded.Remove("callback");
                            break;
                        case "name":
                            // The channel is bound by position, so "name" holds an index such as
                            // "0" rather than channel text.
                            this.cmbxChannel.DataBindings.Add(new Binding("SelectedIndex", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged));
                            notIncluded.Remove("name");
                            break;
                        case "rrq":
                            Binding bCheckRrq = new Binding("Checked", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            // Format runs when the value moves into Checked, and Parse runs when
                            // Checked moves back into the value. The attribute keeps its string
                            // form.
                            bCheckRrq.Format += new ConvertEventHandler(Helper.StringToBool);
                            bCheckRrq.Parse += new ConvertEventHandler(Helper.BoolToString);
                            this.rrqCheckBox.DataBindings.Add(bCheckRrq);
                            notIncluded.Remove("rrq");
                            break;
                        case "rtr":
                            Binding bCheckRtr = new Binding("Checked", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            bCheckRtr.Format += new ConvertEventHandler(Helper.StringToBool);
                            bCheckRtr.Parse += new ConvertEventHandler(Helper.BoolToString);
                            this.rtrCheckBox.DataBindings.Add(bCheckRtr);
                            notIncluded.Remove("rtr");
                            break;
                        case "timeout":
                            this.timeoutComboBox.DataBindings.Add("Text", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            notIncluded.Remove("timeout");
                            break;
                    }
                }
                // Each missing attribute is created with a default, appended to the caller's
                // device.ATTRIBUTE, and bound the same way as in the first loop. Bind therefore
                // changes the device it receives.
                foreach (string attr in notIncluded)
                {
                    switch (attr)
                    {
                        case "baudrate":
                            SIMCANCANDEVICEATTRIBUTE baudrateAttr = new SIMCANCANDEVICEATTRIBUTE(attr, "125000", "int");
                            device.ATTRIBUTE.Add(baudrateAttr);
                            this.baudrateComboBox.DataBindings.Add("Text", baudrateAttr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            break;
                        case "board":
                            // The default board is the first adapter's Id, matching the board the
                            // list shows first.
                            SIMCANCANDEVICEATTRIBUTE boardAttr = new SIMCANCANDEVICEATTRIBUTE(attr, BELRILOR.belrilorAdapters[0].Id, "int");
                            device.ATTRIBUTE.Add(boardAttr);
                            this.cmbxBoard.DataBindings.Add(new Binding("SelectedValue", boardAttr, "value", false, DataSourceUpdateMode.OnPropertyChanged));
                            break;
                        case "callback":
                            SIMCANCANDEVICEATTRIBUTE callbackAttr = new SIMCANCANDEVICEATTRIBUTE(attr, "event triggered", "string");
                            device.ATTRIBUTE.Add(callbackAttr);
                            this.callbackComboBox.DataBindings.Add("Text", callbackAttr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            break;
                        case "name":
                            // "0" selects the first channel of the chosen board.
                            SIMCANCANDEVICEATTRIBUTE nameAttr = new SIMCANCANDEVICEATTRIBUTE(attr, "0", "string");
                            device.ATTRIBUTE.Add(nameAttr);
                            this.cmbxChannel.DataBindings.Add(new Binding("SelectedIndex", nameAttr, "value", false, DataSourceUpdateMode.OnPropertyChanged));
                            break;
                        case "rrq":
                            SIMCANCANDEVICEATTRIBUTE rrqAttr = new SIMCANCANDEVICEATTRIBUTE(attr, "0", "int");
                            device.ATTRIBUTE.Add(rrqAttr);
                            Binding bRrq = new Binding("Checked", rrqAttr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            bRrq.Format += new ConvertEventHandler(Helper.StringToBool);
                            bRrq.Parse += new ConvertEventHandler(Helper.BoolToString);
                            this.rrqCheckBox.DataBindings.Add(bRrq);
                            break;
                        case "rtr":
                            SIMCANCANDEVICEATTRIBUTE rtrAttr = new SIMCANCANDEVICEATTRIBUTE(attr, "0", "int");
                            device.ATTRIBUTE.Add(rtrAttr);
                            Binding bRtr = new Binding("Checked", rtrAttr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            bRtr.Format += new ConvertEventHandler(Helper.StringToBool);
                            bRtr.Parse += new ConvertEventHandler(Helper.BoolToString);
                            this.rtrCheckBox.DataBindings.Add(bRtr);
                            break;
                        case "timeout":
                            // 200 is not among the preset poll intervals (1 to 100). This combo is
                            // editable, so the value shows as typed text.
                            SIMCANCANDEVICEATTRIBUTE timeoutAttr = new SIMCANCANDEVICEATTRIBUTE(attr, "200", "int");
                            device.ATTRIBUTE.Add(timeoutAttr);
                            this.timeoutComboBox.DataBindings.Add("Text", timeoutAttr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Copies each known attribute value into its control and only then stores the handler. On
        /// the first call, the CheckedChanged events raised by setting rrq and rtr here find the
        /// handler null and report nothing.
        /// </summary>
        public void Init(SIMCANCANDEVICE device, PropertyChangedHandler propertyChangedHandler)
        {
            foreach (SIMCANCANDEVICEATTRIBUTE attr in device.ATTRIBUTE)
            {
                switch (attr.name)
                {
                    case "baudrate":
                        baudrateComboBox.SelectedItem = attr.value;
                        break;
                    case "board":
                        // The items are adapters; the stored Id selects through ValueMember.
                        cmbxBoard.SelectedValue = attr.value;
                        break;
                    case "callback":
                        callbackComboBox.SelectedItem = attr.value;
                        // The poll interval is editable only for periodic callback.
                        timeoutComboBox.Enabled = attr.value == "periodic";
                        break;
                    case "name":
                        // The channel is stored by position, as Bind binds it.
                        cmbxChannel.SelectedIndex = int.Parse(attr.value);
                        break;
                    case "rrq":
                        // Only "1" checks the box. "0", an empty string or any other text leaves
                        // it unchecked.
                        rrqCheckBox.Checked = attr.value == "1" ? true : false;
                        break;
                    case "rtr":
                        rtrCheckBox.Checked = attr.value == "1" ? true : false;
                        break;
                    case "timeout":
                        timeoutComboBox.SelectedItem = attr.value;
                        break;
                }
            }
            this.propertyChangedHandler = propertyChangedHandler;
        }

        public string GetName()
        {
            return "BELRILORCanInterface";
        }
        #endregion

        #region Eventhandlers for propertyChangedEvent
        /// <summary>
        /// SelectionChangeCommitted fires only for a user's choice, not for SelectedValue or
        /// SelectedIndex set in code. Bind and Init therefore raise no notifications through these
        /// handlers.
        /// </summary>
        private void cmbxBoard_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "board");
            }
        }

        private void cmbxChannel_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                // The key sent is "channel", although the attribute it edits is named "name".
                propertyChangedHandler(this, "channel");
            }
        }

        private void baudrateComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "baudrate");
            }
        }

        private void callbackComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "callback");
                // This check compares references. It matches because the selected item is the same
                // interned "periodic" literal the designer placed in Items. The poll interval box
                // is toggled here only when a handler is set.
                if (callbackComboBox.SelectedItem == (object)"periodic")
                {
                    this.timeoutComboBox.Enabled = true;
                }
                else
                {
                    this.timeoutComboBox.Enabled = false;
                }
            }
        }

        private void timeoutComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "timeout");
            }
        }

        /// <summary>
        /// Unlike the committed-selection events, CheckedChanged also fires when the box changes
        /// through its binding or code, so once a handler is set, those changes are reported too.
        /// </summary>
        private void rrqCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "rrq");
            }
        }

        private void rtrCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "rtr");
            }
        }

        /// <summary>
        /// TextUpdate fires as the user types in the editable baudrate combo, before any selection
        /// is committed, so each keystroke sends a "baudrate" notification.
        /// </summary>
        private void baudrateComboBox_TextUpdate(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "baudrate");
            }
        }

        /// <summary>
        /// Same as the baudrate case: typing a custom poll interval reports "timeout" on every
        /// keystroke.
        /// </summary>
        private void timeoutComboBox_TextUpdate(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "timeout");
            }
        }
        #endregion
    }
}
