/*
 * Edits the attributes of one CAN device built for IXXATv4CanInterface.dll. Board and channel come
 * from IXXATv4.belrilorAdapters, alongside baudrate, callback mode, rrq and rtr flags, and a poll
 * interval. CreateDevice or the DeviceElement setter supplies the device element. Bind fills the
 * board and channel lists and two-way binds each attribute by name, and Init copies attribute
 * values into the controls and stores the change callback. After Init, each user edit calls the
 * callback with a property name, and a committed callback choice also enables or disables the poll
 * interval box.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DrasaBex;
using NewGUI;

namespace SimCanConfigurator
{
    public partial class IXXATv4CanInterface : UserControl, ICanInterface, ICanBindDevice
    {
        /// <summary>
        /// Set only by CreateDevice or the property setter; Bind and Init work on the device they
        /// are given and do not store it.
        /// </summary>
        private SIMCANCANDEVICE deviceElement;
        /// <summary>
        /// Stored by Init and null before it, so every handler does nothing until Init has run.
        /// </summary>
        PropertyChangedHandler propertyChangedHandler;

        public IXXATv4CanInterface()
        {
            InitializeComponent();
        }

        public SIMCANCANDEVICE DeviceElement
        {
            get { return deviceElement; }
            set { deviceElement = value; }
        }
        public void CreateDevice()
        {
            // Replaces any earlier element with a new one built from this interface's library file
            // name.
            deviceElement = new SIMCANCANDEVICE("IXXATv4CanInterface.dll");
        }

        /// <summary>
        /// Two-way binds each of the seven device attributes to its control and appends any missing
        /// one with a default, so after Bind the device holds all seven. Each name must appear at
        /// most once in device.ATTRIBUTE. A repeat would add a second binding to the same control
        /// property, which Windows Forms rejects with an exception. Requires belrilorAdapters to hold
        /// at least one entry.
        /// </summary>
        public void Bind(SIMCANCANDEVICE device)
        {
            // Channels is chained to adapters with DataMember "Channels", so choosing another
            // board refills the channel list with that adapter's channels.
            BindingSource adapters = new BindingSource();
            BindingSource channels = new BindingSource();

            adapters.DataSource = IXXATv4.belrilorAdapters;
            cmbxBoard.DataSource = adapters;
            // The board list shows each adapter's Name, but SelectedValue yields its Id, which is
            // what the board attribute stores.
            cmbxBoard.DisplayMember = "Name";
            cmbxBoard.ValueMember = "Id";

            channels.DataSource = adapters;
            channels.DataMember = "Channels";
            cmbxChannel.DataSource = channels;

            // With the placeholder adapter first, only the first board and first channel are
            // selected. No attribute is bound or added, so the device keeps its attributes
            // unchanged and unlinked to the controls. That placeholder must list at least one
            // channel for SelectedIndex 0.
            if (IXXATv4.belrilorAdapters[0].Name == "No Adapter Attached")
            {
                cmbxBoard.SelectedIndex = 0;
                cmbxChannel.SelectedIndex = 0;
            }
            else
            {
                // Names still to bind; each attribute found below removes its own name, and
                // whatever remains is created with a default in the second loop.
                List<string> defaultAttributes = new List<string>(new[] { "baudrate", "board", "callback", "name", "rrq", "rtr", "timeout" });

                // Names outside these seven fall to default, stay in the device and are not bound.
                foreach (SIMCANCANDEVICEATTRIBUTE attribute in device.ATTRIBUTE)
                {
                    switch (attribute.name)
                    {
                        case "baudrate":
                            baudrateComboBox.DataBindings.Add("Text", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            defaultAttributes.Remove("baudrate");
                            break;
                        case "board":
                            // Bound through SelectedValue, so the stored value is the adapter Id
                            // rather than the displayed Name.
                            cmbxBoard.DataBindings.Add(new Binding("SelectedValue", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged));
                            defaultAttributes.Remove("board");
                            break;
                        case "callback":
                            callbackComboBox.DataBindings.Add("Text", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            defaultAttributes.Remove("callback");
                            break;
                        case "name":
                            cmbxChannel.DataBindings.Add(new Binding("SelectedIndex", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged));
                            defaultAttributes.Remove("name");
                            break;
                        case "rrq":
                            Binding bindingRRQ = new Binding("Checked", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            // Format runs when the stored string goes to Checked, and Parse runs
                            // when the check box writes back.
                            bindingRRQ.Format += new ConvertEventHandler(Helper.StringToBool);
                            bindingRRQ.Parse += new ConvertEventHandler(Helper.BoolToString);
                            rrqCheckBox.DataBindings.Add(bindingRRQ);
                            defaultAttributes.Remove("rrq");
                            break;
                        case "rtr":
                            Binding bindingRTR = new Binding("Checked", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            bindingRTR.Format += new ConvertEventHandler(Helper.StringToBool);
                            bindingRTR.Parse += new ConvertEventHandler(Helper.BoolToString);
                            rtrCheckBox.DataBindings.Add(bindingRTR);
                            defaultAttributes.Remove("rtr");
                            break;
                        case "timeout":
                            timeoutComboBox.DataBindings.Add("Text", attribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            defaultAttributes.Remove("timeout");
                            break;
                        default:
                            break;
                    }
                }
                // Remove keeps the list order, so a device holding only baudrate and board gets
                // callback, name, rrq, rtr and timeout appended in that order.
                foreach (string defaultAttribute in defaultAttributes)
                {
                    switch (defaultAttribute)
                    {
                        case "baudrate":
                            // Default 125000 is one of the listed rates.
                            SIMCANCANDEVICEATTRIBUTE baudrateAttribute = new SIMCANCANDEVICEATTRIBUTE(defaultAttribute, "125000", "int");
                            device.ATTRIBUTE.Add(baudrateAttribute);
                            baudrateComboBox.DataBindings.Add("Text", baudrateAttribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            break;
                        case "board":
                            // Default board is the first adapter's Id.
                            SIMCANCANDEVICEATTRIBUTE boardAttribute = new SIMCANCANDEVICEATTRIBUTE(defaultAttribute, IXXATv4.belrilorAdapters[0].Id, "int");
                            device.ATTRIBUTE.Add(boardAttribute);
                            cmbxBoard.DataBindings.Add(new Binding("SelectedValue", boardAttribute, "value", false, DataSourceUpdateMode.OnPropertyChanged));
                            break;
                        case "callback":
                            // Default "event triggered" is the value for which Init disables the
                            // poll interval box.
                            SIMCANCANDEVICEATTRIBUTE callbackAttribute = new SIMCANCANDEVICEATTRIBUTE(defaultAttribute, "event triggered", "string");
                            device.ATTRIBUTE.Add(callbackAttribute);
                            callbackComboBox.DataBindings.Add("Text", callbackAttribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            break;
                        case "name":
                            // "0" selects the first channel of the chosen board.
                            SIMCANCANDEVICEATTRIBUTE nameAttribute = new SIMCANCANDEVICEATTRIBUTE(defaultAttribute, "0", "string");
                            device.ATTRIBUTE.Add(nameAttribute);
                            cmbxChannel.DataBindings.Add(new Binding("SelectedIndex", nameAttribute, "value", false, DataSourceUpdateMode.OnPropertyChanged));
                            break;
                        case "rrq":
                            SIMCANCANDEVICEATTRIBUTE rrqAttribute = new SIMCANCANDEVICEATTRIBUTE(defaultAttribute, "0", "int");
                            device.ATTRIBUTE.Add(rrqAttribute);
                            Binding bindingRRQ = new Binding("Checked", rrqAttribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            bindingRRQ.Format += new ConvertEventHandler(Helper.StringToBool);
                            bindingRRQ.Parse += new ConvertEventHandler(Helper.BoolToString);
                            rrqCheckBox.DataBindings.Add(bindingRRQ);
                            break;
                        case "rtr":
                            SIMCANCANDEVICEATTRIBUTE rtrAttribute = new SIMCANCANDEVICEATTRIBUTE(defaultAttribute, "0", "int");
                            device.ATTRIBUTE.Add(rtrAttribute);
                            Binding bindingRTR = new Binding("Checked", rtrAttribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            bindingRTR.Format += new ConvertEventHandler(Helper.StringToBool);
                            bindingRTR.Parse += new ConvertEventHandler(Helper.BoolToString);
                            rtrCheckBox.DataBindings.Add(bindingRTR);
                            break;
                        case "timeout":
                            // The poll interval box is not DropDownList style, so its Text can
                            // hold "200" even though the listed values stop at 100.
                            SIMCANCANDEVICEATTRIBUTE timeoutAttribute = new SIMCANCANDEVICEATTRIBUTE(defaultAttribute, "200", "int");
                            device.ATTRIBUTE.Add(timeoutAttribute);
                            timeoutComboBox.DataBindings.Add("Text", timeoutAttribute, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                            break;
                        default:
                            break;
                    }
                }
            }

        }

        public void Init(SIMCANCANDEVICE device, PropertyChangedHandler propertyChangedHandler)
        {
            // Matches attributes by name, as Bind does; other names are skipped.
            foreach (SIMCANCANDEVICEATTRIBUTE attribute in device.ATTRIBUTE)
            {
                switch (attribute.name)
                {
                    case "baudrate":
                        // Selection is by string equality against the listed rates.
                        baudrateComboBox.SelectedItem = attribute.value;
                        break;
                    case "board":
                        // The items are adapters; the stored Id selects through ValueMember.
                        cmbxBoard.SelectedValue = attribute.value;
                        break;
                    case "callback":
                        callbackComboBox.SelectedItem = attribute.value;
                        // The poll interval is editable only for periodic callback.
                        timeoutComboBox.Enabled = attribute.value == "periodic";
                        break;
                    case "name":
                        // The channel is stored by position, as Bind binds it.
                        cmbxChannel.SelectedIndex = int.Parse(attribute.value);
                        break;
                    case "rrq":
                        // Only exactly "1" checks the box; any other value, such as "0" or null,
                        // leaves it unchecked.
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

            // Stored after the loop, so CheckedChanged raised by the rrq and rtr assignments above
            // does not call back on the first Init.
            this.propertyChangedHandler = propertyChangedHandler;
        }

        public string GetName()
        {
            // A fixed name, independent of board or channel.
            return "IXXATv4CanInterface";
        }

        private void cmbxBoard_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, "board");
        }

        private void cmbxChannel_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Reports "channel", although the attribute behind this list is named "name".
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, "channel");
        }

        private void baudrateComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, "baudrate");
        }

        private void callbackComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                    // The poll interval box is toggled only when a callback is set, so before Init
                    // a new callback choice leaves its Enabled state as it was.
                    propertyChangedHandler(this, "callback");
                    if (callbackComboBox.SelectedItem == "periodic")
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
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, "timeout");
        }

        /// <summary>
        /// CheckedChanged also fires on changes made in code or through the binding, unlike
        /// SelectionChangeCommitted, which fires only on a user choice.
        /// </summary>
        private void rrqCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, "rrq");
        }

        private void rtrCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, "rtr");
        }

        /// <summary>
        /// Fires on each keystroke in the editable rate box; picking from the list reports through
        /// SelectionChangeCommitted instead.
        /// </summary>
        private void baudrateComboBox_TextUpdate(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, "baudrate");
        }

        /// <summary>
        /// Each typed character reports "timeout", just as a list choice does.
        /// </summary>
        private void timeoutComboBox_TextUpdate(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
                propertyChangedHandler(this, "timeout");
        }
    }
}
