/*
 * Lets a user pick a CAN adapter board and channel and set its baudrate, callback mode, rrq and
 * rtr flags and poll interval, stored as name/value attributes of a SIMCANCANDEVICE. CreateDevice
 * makes a new device element. Bind ties each control two-way to a matching attribute, adding any
 * missing attribute with a default. Init then copies the stored values into the controls and saves
 * the change handler. From then on, every control event passes the handler a property key. Before
 * Init supplies a handler, control events notify nobody.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using DrasaBex;
using NewGUI;

namespace SimCanConfigurator
{
    public partial class KvaserCanInterface : UserControl, ICanInterface, ICanBindDevice
    {
        /// <summary>
        /// Set only by CreateDevice or the DeviceElement setter; Bind and Init work on the device
        /// passed to them, not on this field.
        /// </summary>
        private SIMCANCANDEVICE deviceElement;
        /// <summary>
        /// Null until Init runs; each event handler checks for null before calling it.
        /// </summary>
        private PropertyChangedHandler propertyChangedHandler;

        public KvaserCanInterface()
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
            // Replaces any earlier element held in the field.
            deviceElement = new SIMCANCANDEVICE("KvaserCanInterface.dll");
        }

        public void Bind(SIMCANCANDEVICE device)
        {
            // Bindings that cannot be saved in XML due to referencing Kvaser specific hardware
            BindingSource boardsBindingSource = new BindingSource();
            // Kvaser.kvaserAdapters must hold at least one entry, since index 0 is read below both
            // for the placeholder check and for the default board.
            BindingSource channelsBindingSource = new BindingSource();

            // Bind the boards to the list of attached adapters
            boardsBindingSource.DataSource = Kvaser.kvaserAdapters;

            // Bind the board combo box to the boards
            this.cmbxBoard.DataSource = boardsBindingSource;
            // Items show the adapter Name, while SelectedValue yields its Id, so the "board"
            // attribute bound to SelectedValue holds an adapter Id.
            this.cmbxBoard.DisplayMember = "Name";
            this.cmbxBoard.ValueMember = "Id";

            // Bind the channel combo box to the channels in the board's ChannelList
            channelsBindingSource.DataSource = boardsBindingSource;
            // Chaining to the boards source with DataMember "Channels" makes the channel list show
            // the Channels of whichever board is current, so changing the board refills the
            // channels.
            channelsBindingSource.DataMember = "Channels";
            this.cmbxChannel.DataSource = channelsBindingSource;

            // If no board is connected, do not save to XML bindings since they are faulty and temporary
            if (Kvaser.kvaserAdapters[0].Name == "No Adapter Attached")
            {
                // Returning here leaves the device's attributes untouched and unbound, so the
                // placeholder adapter never gets written into them.
                cmbxBoard.SelectedIndex = 0;
                cmbxChannel.SelectedIndex = 0;

                return;
            }

            // Keep track of what properties that has been bound to an XML element
            List<string> unbound = new List<string>(new string[] { "baudrate", "board", "callback", "name", "rrq", "rtr", "timeout" });

            // Bind appropriate bindings to the XML element
            foreach (SIMCANCANDEVICEATTRIBUTE attr in device.ATTRIBUTE)
            {
                // Attributes whose names are not among the seven handled here are skipped, and
                // each bound name is struck from the unbound list.
                switch (attr.name)
                {
                    case "baudrate": // Default: 125000
                        // OnPropertyChanged writes attr.value as soon as the control's Text
                        // changes, not only when the control loses focus.
                        cmbxBaudrate.DataBindings.Add("Text", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        unbound.Remove("baudrate");
                        break;
                    case "board":
                        cmbxBoard.DataBindings.Add(new Binding("SelectedValue", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged));
                        unbound.Remove("board");
                        break;
                    case "callback":
                        cmbxCallback.DataBindings.Add("Text", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        unbound.Remove("callback");
                        break;
                    case "name":
                        // The "name" attribute holds the channel's position in the current board's
                        // list, not its text. For example, "1" selects the second channel.
                        cmbxChannel.DataBindings.Add(new Binding("SelectedIndex", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged));
                        unbound.Remove("name");
                        break;
                    case "rrq":
                        Binding rrqBinding = new Binding("Checked", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        // Format turns the stored string into the bool shown by the checkbox, and
                        // Parse turns it back, so attr.value stays a string.
                        rrqBinding.Format += Helper.StringToBool;
                        rrqBinding.Parse += Helper.BoolToString;
                        rrqCheckBox.DataBindings.Add(rrqBinding);
                        unbound.Remove("rrq");
                        break;
                    case "rtr":
                        Binding rtrBinding = new Binding("Checked", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        rtrBinding.Format += Helper.StringToBool;
                        rtrBinding.Parse += Helper.BoolToString;
                        rtrCheckBox.DataBindings.Add(rtrBinding);
                        unbound.Remove("rtr");
                        break;
                    case "timeout":
                        cmbxTimeout.DataBindings.Add("Text", attr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        unbound.Remove("timeout");
                        break;
                }
            }

            // Add appropriate bindings that have not been bound in the XML file
            foreach (string name in unbound)
            {
                // Each name still listed gets a new attribute appended to device.ATTRIBUTE, so
                // Bind changes the device. A device that has only "baudrate" gains six attributes
                // here.
                switch (name)
                {
                    case "baudrate":
                        SIMCANCANDEVICEATTRIBUTE baudrate = new SIMCANCANDEVICEATTRIBUTE(name, "125000", "int");
                        device.ATTRIBUTE.Add(baudrate);
                        cmbxBaudrate.DataBindings.Add("Text", baudrate, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        break;
                    case "board":
                        // The default board is the Id of the first attached adapter.
                        SIMCANCANDEVICEATTRIBUTE board = new SIMCANCANDEVICEATTRIBUTE(name, Kvaser.kvaserAdapters[0].Id, "int");
                        device.ATTRIBUTE.Add(board);
                        cmbxBoard.DataBindings.Add(new Binding("SelectedValue", board, "value", false, DataSourceUpdateMode.OnPropertyChanged));
                        break;
                    case "callback":
                        SIMCANCANDEVICEATTRIBUTE callback = new SIMCANCANDEVICEATTRIBUTE(name, "event triggered", "string");
                        device.ATTRIBUTE.Add(callback);
                        cmbxCallback.DataBindings.Add("Text", callback, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        break;
                    case "name":
                        // "0" selects the first channel of the selected board.
                        SIMCANCANDEVICEATTRIBUTE channel = new SIMCANCANDEVICEATTRIBUTE(name, "0", "string");
                        device.ATTRIBUTE.Add(channel);
                        cmbxChannel.DataBindings.Add(new Binding("SelectedIndex", channel, "value", false, DataSourceUpdateMode.OnPropertyChanged));
                        break;
                    case "rrq":
                        SIMCANCANDEVICEATTRIBUTE rrq = new SIMCANCANDEVICEATTRIBUTE(name, "0", "int");
                        device.ATTRIBUTE.Add(rrq);
                        Binding rrqBinding = new Binding("Checked", rrq, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        rrqBinding.Format += Helper.StringToBool;
                        rrqBinding.Parse += Helper.BoolToString;
                        rrqCheckBox.DataBindings.Add(rrqBinding);
                        break;
                    case "rtr":
                        SIMCANCANDEVICEATTRIBUTE rtr = new SIMCANCANDEVICEATTRIBUTE(name, "0", "int");
                        device.ATTRIBUTE.Add(rtr);
                        Binding rtrBinding = new Binding("Checked", rtr, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        rtrBinding.Format += Helper.StringToBool;
                        rtrBinding.Parse += Helper.BoolToString;
                        rtrCheckBox.DataBindings.Add(rtrBinding);
                        break;
                    case "timeout":
                        // The default poll interval of 200 is one of the entries in the timeout
                        // list.
                        SIMCANCANDEVICEATTRIBUTE timeout = new SIMCANCANDEVICEATTRIBUTE(name, "200", "int");
                        device.ATTRIBUTE.Add(timeout);
                        cmbxTimeout.DataBindings.Add("Text", timeout, "value", false, DataSourceUpdateMode.OnPropertyChanged);
                        break;
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Copies each stored value into its control; on controls already bound by Bind, these
        /// assignments also pass through the bindings.
        /// </summary>
        public void Init(SIMCANCANDEVICE device, PropertyChangedHandler propertyChangedHandler)
        {
            foreach (SIMCANCANDEVICEATTRIBUTE attr in device.ATTRIBUTE)
            {
                switch (attr.name)
                {
                    case "baudrate":
                        cmbxBaudrate.SelectedItem = attr.value;
                        break;
                    case "board":
                        // The items are adapters; the stored Id selects through ValueMember.
                        cmbxBoard.SelectedValue = attr.value;
                        break;
                    case "callback":
                        cmbxCallback.SelectedItem = attr.value;
                        break;
                    case "name":
                        // The channel is stored by position, as Bind binds it.
                        cmbxChannel.SelectedIndex = int.Parse(attr.value);
                        break;
                    case "rrq":
                        // Only the exact string "1" checks the box; "0", "true" or any other text
                        // leaves it unchecked.
                        rrqCheckBox.Checked = (attr.value == "1") ? true : false;
                        break;
                    case "rtr":
                        rtrCheckBox.Checked = (attr.value == "1") ? true : false;
                        break;
                    case "timeout":
                        cmbxTimeout.SelectedItem = attr.value;
                        break;
                }
            }
            // The handler is stored last. On a first call, the CheckedChanged events raised by the
            // assignments above find it null and report nothing.
            this.propertyChangedHandler = propertyChangedHandler;
        }

        public string GetName()
        {
            // Returns a fixed identifier for this interface type.
            return "KvaserCanInterface";
        }


        private void buttonFlashLED_Click(object sender, EventArgs e)
        {
            // No board selected, show message box
            try
            {
                int selected;
                // SelectedValue is the adapter Id. If it does not parse, TryParse leaves selected
                // at 0, which passes the check below.
                int.TryParse(cmbxBoard.SelectedValue.ToString(),out selected);
                if (selected < 0)
                {
                    MessageBox.Show("No adapter selected");
                    return;
                }

                // Flashes the LED of the adapter whose Id was selected.
                Kvaser.FlashLED(selected);
            }
            catch (System.NullReferenceException ex)
            {
                // A null SelectedValue makes ToString throw, which ends up here. The message
                // appears only when the exception carries a Source.
                if(ex.Source != null)
                {
                    MessageBox.Show("No adapter selected");
                }
            }
            
        }

        /// <summary>
        /// Resets to the first board and its first channel. The combo handlers are not notified,
        /// because SelectionChangeCommitted fires only for user selections.
        /// </summary>
        public void updateKvaserInterface()
        {
            cmbxBoard.SelectedIndex = 0;
            cmbxChannel.SelectedIndex = 0;
        }

        /// <summary>
        /// SelectionChangeCommitted fires only when the user picks an item, so programmatic changes
        /// made by Init or updateKvaserInterface do not reach the handler here.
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
                // The key reported is "channel", while the bound attribute is named "name".
                propertyChangedHandler(this, "channel");
            }
        }

        private void cmbxBaudrate_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "baudrate");
            }
        }

        private void cmbxCallback_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "callback");
            }
        }

        private void cmbxTimeout_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "timeout");
            }
        }

        /// <summary>
        /// Unlike the combo events, CheckedChanged also fires on programmatic changes, including
        /// those made by Init and by the bindings once a handler is stored.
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
        /// The baudrate box accepts typed text as well as list picks, and typing reports under the
        /// same key as a selection.
        /// </summary>
        private void cmbxBaudrate_TextUpdate(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "baudrate");
            }
        }

        /// <summary>
        /// Typed poll intervals report under the same "timeout" key as a list selection.
        /// </summary>
        private void cmbxTimeout_TextUpdate(object sender, EventArgs e)
        {
            if (propertyChangedHandler != null)
            {
                propertyChangedHandler(this, "timeout");
            }
        }
    }
}
