using System.Windows.Forms;
using System;
using System.Data;
using VCIWRAPPERLib;
using System.Collections;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Microsoft.Win32;
using System.Drawing;
using System.ComponentModel;

namespace SimCanConfigurator
{
    public partial class Form1 : Form
    {
        // CanDeviceEnum is used to differentiate between CAN device. This
        // is used with class CanDevices
        public enum CanDeviceEnum
        {
            /// <summary>
            /// The order must match m_CanDevicesDLL and m_CanDevicesGUI, because CanDevices.Add
            /// uses the fixed indexes 0 to 3 into the DLL array.
            /// </summary>
            SimCan,
            BELRILORCan,
            TraceCan,
            CCCan
        };

        // GUI controller for BELRILOR baudrate and board settings
        enum BELRILORType
        {
            /// <summary>
            /// Set from the board name: Compact for USB-to-CAN compact, Double for USB-to-CAN II,
            /// None otherwise. Only Double enables board selection.
            /// </summary>
            Compact,
            Double,
            None
        }

        // To change the Can devices below, use the following convention:
        //  1. Add DLL-name to m_CanDevicesDLL
        //  2. Add GUI-name to m_CanDevicesGUI
        //  3. Add CanDeviceEnum enum
        //  4. CanDevice constructor is simpler to use now

        // DLL names for the different interfaces. If changed update accordingly CanDeviceEnum
        private static string[] m_CanDevicesDLL = { "SimCanInterface.dll", "BELRILORCanInterface.dll", "TraceCanInterface.dll", "CCCanInterface.dll" };
        // GUI names for the different interfaces. If changed update accordingly CanDeviceEnum
        private static string[] m_CanDevicesGUI = { "Simulated Net", "VCI2 BELRILOR Hardware", "Trace Interface", "CCCan Interface" };

        // GUI strings

        private const string SimCanInterfaceStrGUI = "Simulated Net";
        private const string BELRILORCanInterfaceStrGUI = "VCI2 BELRILOR Hardware";
        private const string TraceCanInterfaceStrGUI = "Trace Interface";
        private const string CCCanInterfaceStrGUI = "CCCan Interface";

        // DLL names

        private const string SimCanInterfaceStr = "SimCanInterface.dll";
        private const string BELRILORCanInterfaceStr = "BELRILORCanInterface.dll";
        private const string TraceCanInterfaceStr = "TraceCanInterface.dll";
        private const string CCCanInterfaceStr = "CCCanInterface.dll";

        private const string NewConfigurationStr = "New Configuration";
        private const string CanConfigurationStr = "Can Configuration";

        // Get the 32-bit system directory

        [System.Runtime.InteropServices.DllImport("shell32.dll")]
        public static extern bool SHGetSpecialFolderPath(IntPtr hwndOwner,
           [System.Runtime.InteropServices.Out]System.Text.StringBuilder lpszPath,
           int nFolder, bool fCreate);

        public static string GetSystemDirectory()
        {
            // The call writes into the buffer without growing it, so its capacity is fixed up
            // front at 260 characters, the usual Windows path limit.
            System.Text.StringBuilder path = new System.Text.StringBuilder(260);
            SHGetSpecialFolderPath(IntPtr.Zero, path, (int)Environment.SpecialFolder.SystemX86, false);
            return path.ToString();
        }

        // HACK: To be able to load profiles from netns
        private System.Collections.IEnumerator deviceEnum;
        /// <summary>
        /// Set to 1 once UpdateBELRILORStatus has listed a board, and to 0 when the VCI driver is
        /// missing. It decides the fallback interface in populateSettings and whether Default
        /// config adds an BELRILOR device.
        /// </summary>
        private int m_dongleMode;

#region Variables

        // The following variables are configuration dependent. Should not change during
        // the entire process. If changed the GUI should be updated. Now these variables are
        // statically set as the GUI is created.

        // Number of net configurations 
        private int m_numOfConfigs = 1;
        // Location of the configuration file's neccessary information
        private string schemeLocation = "_simcan.xsd";

        // The current CAN net index
        private int m_currentCanNet = 1;
        
        // The CAN mode options
        private string[] m_CanModes = { "standard", "extended", "standard, extended" };
        // The callback modes options
        private string[] m_callbackModes = { "sporadic", "periodic" };
        // The rrq/rtr options
        private string[] m_rtrRrqModes = { "0","1" };
        // The board options
        private string[] m_boardModes = {"", "0","1","2","3","4","5","6","7","8","9","10"};


        // Valid baudrate options
        private string[] m_baudrateModes = {"10000",
            "20000",
            "50000",
            "100000",
            "125000",
            "250000",
            "500000",
            "800000",
            "1000000"};

        // Valid timeout options
        private string[] m_timeoutModes = {"0",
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
                                            "5000"};

        // Currently used file name
        private string m_currentFileName = GetSystemDirectory() + "\\SimCan.xml";

        // Used to tell wether BELRILOR hardware is attached
        private BELRILORType m_BELRILORType = BELRILORType.None;

        #endregion // Variables
        #region MainMethods

        // Constructor used when the configurator is run from the command line.
        public Form1(string[] commands) : this()
        {
            this.Hide();

            // The parameterless constructor has already run, so the default file is loaded, or its
            // failure reported, before the option is handled. Close() below is reached for every
            // option.
            switch (commands[0])
            {
                case "-profile":
                    {
                        int profile = -99;
                        // TryParse writes 0 on failure, so a non-numeric argument reads
                        // SimCan0.xml. For example, -profile 3 reads SimCan3.xml from the working
                        // directory and writes SimCan.xml to the system directory.
                        int.TryParse(commands[1], out profile);
                        Console.WriteLine(profile);
                        string profileFile = "SimCan" + profile + ".xml";
                        // The profile replaces the default file's nets, so it is read into an empty set.
                        SimCanDataSet = new DataSet1();
                        ReadDataSetXml(profileFile);
                        DataTable table = SimCanDataSet.Tables["CAN"];
                        m_numOfConfigs = table.Rows.Count;
                        populateSettings(1, 0);
                        string systemDirectory = GetSystemDirectory();
                        SimCanDataSet.WriteXml(string.Format("{0}/SimCan.xml", systemDirectory));
                        break;
                    }
                case "-auto":
                    // This goes through the same Yes/No confirmation box as the button.
                    AutoConfigButton_Click(this, null);
                    SimCanDataSet.WriteXml(m_currentFileName);
                    break;
                default:
                    {
                        // -help and any unknown option land here and print the usage with the
                        // assembly version.
                        string usage = "\r\nusage: -help, -auto, -profile n\r\n";
                        usage = usage + "Version: " + Assembly.GetExecutingAssembly().GetName().Version.ToString();
                        Console.WriteLine(usage);
                        break;
                    }
            }

            Close();
        }

        // Constructor for the form. Initializes the controls and states that
        // the GUI uses.
        public Form1()
        {
            // Initialize the components
            InitializeComponent();
            toolStripStatusLabel1.Text = "File: ";

            // Add devices to comboBoxes
            DeviceComboBox.Items.AddRange(m_CanDevicesGUI);
            // Selecting an item raises DeviceComboBox_SelectedIndexChanged, which already reads
            // the dataset and registry while the form is still being built.
            DeviceComboBox.SelectedIndex = 0;

            // Populate different combo boxes with data
            ModeComboBox.Items.AddRange(m_CanModes);
            ModeComboBox.SelectedIndex = 0;

            CallbackComboBox.Items.AddRange(m_callbackModes);
            CallbackComboBox.SelectedIndex = 0;

            TimeoutComboBox.Items.AddRange(m_timeoutModes);
            // Index 5 is 250 in m_timeoutModes; index 4 below is 125000 in m_baudrateModes.
            TimeoutComboBox.SelectedIndex = 5;

            RrqComboBox.Items.AddRange(m_rtrRrqModes);
            RrqComboBox.SelectedIndex = 0;

            RtrComboBox.Items.AddRange(m_rtrRrqModes);
            RtrComboBox.SelectedIndex = 0;

            BoardComboBox.Items.AddRange(m_boardModes);
            BoardComboBox.SelectedIndex = 0;

            BaudrateComboBox.Items.AddRange(m_baudrateModes);
            BaudrateComboBox.SelectedIndex = 4;
            
            // Disable the modify possibility in the configuration 
            ModifyFieldsEnabled(false);

            // Update the hardware status

            UpdateBELRILORStatus();

            // Build the initial tree
            TreeNode root = new TreeNode();
            // The root must exist before OpenFile, because PopulateTree adds the nets under
            // treeView1.Nodes[0]. UpdateBELRILORStatus runs before it too, since the populateSettings
            // fallback reads m_dongleMode.
            root.Text = CanConfigurationStr;
            treeView1.Nodes.Add(root);
            treeView1.SelectedNode = root;

            // Try to open the file specified by the m_currentFileName string
            if (OpenFile(m_currentFileName) == true)
            {
                treeView1.Select();
            }
            else
            {
                // Without a loaded file the whole form is disabled, including Open file.
                this.Enabled = false;

            }

        }

        private void OpenFileButton_Click(object sender, EventArgs e)
        {
            openFileDialog1.FileName = GetSystemDirectory() + "\\SimCan.xml";
            openFileDialog1.Filter = "XML files (*.xml)|*.xml";

            // Open the file specified by the user and save the file name for future openings.
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // The name is kept even if OpenFile fails, and Save offers it as the default.
                m_currentFileName = openFileDialog1.FileName;
                OpenFile(m_currentFileName);
            }
        }

        // Reads an XML file into the dataset without processing DTDs or external entities
        private void ReadDataSetXml(string fileName)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            // Prohibit makes a DOCTYPE raise XmlException, and the null resolver keeps the reader
            // from fetching anything outside the file. OpenFile reports the exception as an
            // invalid file.
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;

            // A relative path is resolved against the working directory, as with the SimCan<n>.xml
            // profiles.
            using (FileStream stream = File.OpenRead(fileName))
            using (XmlReader reader = XmlReader.Create(stream, settings))
            {
                SimCanDataSet.ReadXml(reader, XmlReadMode.Auto);
            }
        }

        // Carries out the opening operation
        private bool OpenFile(string fileName)
        {
            // Clear the dataset
            SimCanDataSet.Clear();
            SimCanDataSet.Dispose();

            // Needed to solve a bug in Windows Forms (VS2005)
            SimCanDataSet = new DataSet1();
            try
            {
  
                // Read the XML format file into the dataset
                ReadDataSetXml(fileName);
                DataTable table = SimCanDataSet.Tables["CAN"];
                m_numOfConfigs = table.Rows.Count;
                // Populate the interface with the first net's configuration data: the ids read
                // from the file start at 0.
                populateSettings(0, 0);

                // Set the status strip text
                toolStripStatusLabel1.Text = fileName;

                // Populate the GUI tree
                PopulateTree();

                // Expand the GUI tree
                treeView1.ExpandAll();

                // Set the title to the filename
                this.Text = "SimCan Configurator - " + fileName;
                return true;
            }

            catch (FileNotFoundException)
            {
                toolStripStatusLabel1.Text = "";
                this.Text = "SimCan Configurator - No file loaded";
                MessageBox.Show("JalneVio is not installed. Please install to proceed.", "Notification!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                AddNetButton.Enabled = false;
                treeView1.Nodes.Clear();
                return false;
            }
            catch (XmlException)
            {
                // A DOCTYPE refused by ReadDataSetXml also arrives here as an XmlException.
                MessageBox.Show("Loaded file is not a valid XML file", "Notification!", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return false;
            }

        }

        // Enables or disables the fields used to modify a configuration
        private void ModifyFieldsEnabled(bool bEnabled)
        {
            DeviceComboBox.Enabled = bEnabled;
            ModeComboBox.Enabled = bEnabled;
            CallbackComboBox.Enabled = bEnabled;
            TimeoutComboBox.Enabled = bEnabled;
            RrqComboBox.Enabled = bEnabled;
            RtrComboBox.Enabled = bEnabled;
            BaudrateComboBox.Enabled = bEnabled;
            deviceNameTextbox.Enabled = bEnabled;
            CanNetTextBox.Enabled = bEnabled;
            modifyConfigButton.Enabled = bEnabled;
            // This runs after the blanket enable so the interface rules win. CCCan keeps mode and
            // baudrate disabled, and the board box is enabled only through
            // ShowBoardAndBaudrateBELRILOR, for a USB-to-CAN II adapter.
            SetIXXATandCCSSpecifics((string)DeviceComboBox.SelectedItem);
        }

        // Update the GUI tree according to the new Dataset information.
        private void PopulateTree()
        {
            // Tree layout: the root, then one node per CAN row tagged with CAN_id and labelled CAN
            // plus net, then one node per device tagged with DEVICE_id. Placeholders with tag -1
            // are not rebuilt.
            TreeNode root = treeView1.Nodes[0];
            root.Nodes.Clear();

            // Goes through the dataset and populates the tree according to the device list.
            foreach (DataRow row in SimCanDataSet.Tables["CAN"].Rows)
            {
                TreeNode node = new TreeNode();
                node.Text = "CAN " + row["net"].ToString();
                node.Name = node.Text;
                node.Tag = row["CAN_id"];
                root.Nodes.Add(node);

                // Populate the branches
                foreach (DataRow dataRow in SimCanDataSet.Tables["DEVICE"].Rows)
                {
                    if ((int)dataRow["CAN_id"] == (int)node.Tag)
                    {
                        TreeNode subNode = new TreeNode();
                        // A dll value missing from m_CanDevicesDLL makes GetConfigName throw.
                        subNode.Text = GetConfigName(dataRow["dll"].ToString());
                        subNode.Tag = dataRow["DEVICE_id"];
                        node.Nodes.Add(subNode);
                    }
                }
            }

            treeView1.ExpandAll();
        }

        // Sets all the GUI fields according to the fields that are available
        // in the dataset
        private void populateSettings(int canNetIndex, int deviceIndex)
        {
            // Device index -1 means no device is selected, and the fields are left as they are.
            if (deviceIndex != -1)
            {
                // Needed especially when loading configuration from Netns. Default values for
                // properties are used.
                try
                {
                    // Expand the tree so that all the leaf nodes are available
                    treeView1.ExpandAll();

                    // canNetIndex is the net's CAN_id, as the net node's Tag holds it; an id with
                    // no CAN row throws and lands in the fallback below.
                    DataRow row = SimCanDataSet.Tables["CAN"].Select("CAN_id = " + canNetIndex)[0];
                    ModeComboBox.Text = row["mode"].ToString();
                    CanNetTextBox.Text = "CAN " + m_currentCanNet.ToString();

                    int maxRows = SimCanDataSet.Tables["ATTRIBUTE"].Rows.Count;
                    for (int i = 0; i < maxRows; i++)
                    {
                        row = SimCanDataSet.Tables["ATTRIBUTE"].Rows[i];

                        if ((int)row["DEVICE_id"] == deviceIndex)
                        {
                            string field = row["name"].ToString();
                            switch (field)
                            {
                                // Sets the name of the text box
                                case "name":
                                    string nameStr = m_currentCanNet.ToString();
                                    // The shown name depends on DeviceComboBox.Text, so callers
                                    // set the interface before calling. Sim and Trace always show
                                    // their fixed names.
                                    switch (DeviceComboBox.Text)
                                    {
                                        case SimCanInterfaceStrGUI:
                                            nameStr = "SIM";
                                            break;
                                        case BELRILORCanInterfaceStrGUI:
                                            nameStr = row["value"].ToString();
                                            break;
                                        case TraceCanInterfaceStrGUI:
                                            nameStr = "TRACE";
                                            break;
                                        case CCCanInterfaceStrGUI:
                                            nameStr = row["value"].ToString();
                                            break;
                                    }
                                    
                                    deviceNameTextbox.Text = nameStr;
                                    break;

                                // Sets the callback type combobox
                                case "callback":
                                    CallbackComboBox.Text = row["value"].ToString();
                                    break;

                                // Sets the timeout combobox
                                case "timeout":
                                    TimeoutComboBox.Text = row["value"].ToString();
                                    break;

                                // Sets the rtr combobox
                                case "rtr":
                                    RtrComboBox.Text = row["value"].ToString();
                                    break;

                                // Sets the rrq combobox
                                case "rrq":
                                    RrqComboBox.Text = row["value"].ToString();
                                    break;

                                // Sets the board combobox
                                case "board":
                                    BoardComboBox.Text = row["value"].ToString();
                                    break;

                                // Sets the baudrate combobox
                                case "baudrate":
                                    BaudrateComboBox.Text = row["value"].ToString();
                                    break;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    // Any failure, such as an empty table or a CAN_id with no CAN row, picks a
                    // default interface: the simulated net, or BELRILOR when UpdateBELRILORStatus found
                    // a board.
                    if (m_dongleMode == 0)
                        DeviceComboBox.SelectedItem = SimCanInterfaceStrGUI;
                    else
                        DeviceComboBox.SelectedItem = BELRILORCanInterfaceStrGUI;
                }
            }
        }

        #endregion

        #region Validations

        // Validate that the value in the timeout box is an integer
        private void timeoutTextbox_Validating(object sender, CancelEventArgs e)
        {
            // Confirms that the timeout is a valid integer.

            string message;
            string caption;
            MessageBoxButtons buttons = MessageBoxButtons.OK;

            // Empty text is accepted. Anything int.Parse rejects, including values outside the
            // Int32 range, keeps focus through e.Cancel.
            if (((TextBox)sender).Text != "")
            {
                try
                {
                    int.Parse(((TextBox)sender).Text);
                }
                catch (Exception)
                {
                    message = ((TextBox)sender).Text + " is not an integer.";
                    caption = "Not a number";

                    MessageBox.Show(this, message, caption, buttons);

                    DialogResult = DialogResult.Cancel;
                    e.Cancel = true;

                }
            }
        }


        // Validates that the value in the baudrate tab is an integer that is
        // divisible by 10^3.
        private void baudrateTextBox_Validating(object sender, CancelEventArgs e)
        {
            // Confirms that the baudrate is a valid integer.

            string message;
            string caption;
            MessageBoxButtons buttons = MessageBoxButtons.OK;

            if (((TextBox)sender).Text != "")
            {
                try
                {
                    int baudrate = int.Parse(((TextBox)sender).Text);

                    // The baudrate must be a whole multiple of 1000: 125000 passes, 125500 does
                    // not.
                    int remainder = baudrate % 1000;

                    if (remainder != 0)
                    {

                        message = ((TextBox)sender).Text + " is not an okay baudrate.";
                        caption = "Not a number";

                        MessageBox.Show(this, message, caption, buttons);

                        DialogResult = DialogResult.Cancel;
                        e.Cancel = true;
                    }

                }
                catch (Exception)
                {

                    message = ((TextBox)sender).Text + " is not an okay baudrate.";
                    caption = "Not a number";

                    MessageBox.Show(this, message, caption, buttons);

                    DialogResult = DialogResult.Cancel;
                    e.Cancel = true;

                }
            }
        }

        #endregion // Validations
        #region ButtonClicks

        private void AddNetButton_Click(object sender, EventArgs e)
        {
            List<int> canList = new List<int>();
            int newValue = -1;
            bool bNewNet = false;

            // A pending New Configuration as first child of the current net blocks another net,
            // and the net is reselected instead. If that node or its first child is missing, the
            // exception is ignored and the check is skipped.
            try
            {
                // If last config is new don't allow new nets
                if (treeView1.Nodes[0].Nodes.Count > 0 && (int)treeView1.Nodes[0].Nodes["CAN " + m_currentCanNet].FirstNode.Tag == -1)
                {
                    SelectCurrentNode(treeView1.SelectedNode.Index);
                    return;
                }
            }
            catch(Exception){}

            // m_numOfConfigs counts the net about to be added. A missing CAN table throws here,
            // and the schema from _simcan.xsd, a path relative to the working directory, is loaded
            // so the tables below exist.
            try
            {
                m_numOfConfigs = 1 + SimCanDataSet.Tables["CAN"].Rows.Count;
            }
            catch (Exception)
            {
                SimCanDataSet.ReadXmlSchema(schemeLocation);
            }

            // Show it to the user that the configuration is not yet saved.
            toolStripStatusLabel1.ForeColor = Color.Red;

            // Check the currently used id's
            DataTable canTable = SimCanDataSet.Tables["CAN"];
            foreach (DataRow row in canTable.Rows)
            {
                int index = (Int32)row["CAN_id"];
                canList.Add(index);
            }

            // Check if the is free value that could be reused
            for (int i = 0; i < canList.Count; i++)
            {
                // Only ids below the current count are tried, and without a break the last gap
                // wins. For example, ids 0, 3, 5 leave 1 and 2 free, and 2 is taken; ids 0 and 1
                // leave no gap, so the next id is 2.
                if (!canList.Contains(i))
                {
                    newValue = i;
                    bNewNet = true;
                }
            }

            // If all the values in the list are used, grab the next unused index
            if (!bNewNet)
                newValue = canList.Count;

            // Net numbers need not follow the ids, e.g. nets 1 and 3 read from a file have ids 0
            // and 1; an id whose net number (id + 1) is taken moves on to the next free one.
            while (canList.Contains(newValue) || canTable.Select("net = '" + (newValue + 1) + "'").Length > 0)
                newValue++;
            
            // Add a new net to the specified dataset and then update the related data
            DataRow addRow = canTable.NewRow();
            addRow["CAN_Id"] = newValue;
            // The added term is 1, so a net made here has net = CAN_Id + 1; id 2 shows as CAN 3.
            addRow["net"] = newValue + 1;
            addRow["mode"] = "standard";
            // New rows need to be added to tables to become available to the system.
            canTable.Rows.Add(addRow);

            TreeNode canConfigRoot = treeView1.Nodes[0];

            TreeNode node = new TreeNode();
            node.Text = "CAN " + ( newValue + 1);
            node.Name = node.Text;
            node.Tag = newValue;
            canConfigRoot.Nodes.Add(node);

            // Create the new configuration and set it the default state
            TreeNode subNode = new TreeNode();
            subNode.Text = NewConfigurationStr ;
            // Tag -1 marks a placeholder that exists only in the tree; it has no DEVICE row until
            // Apply.
            subNode.Tag = -1;
            node.Nodes.Add(subNode);
            m_currentCanNet = newValue + 1;
            treeView1.ExpandAll();
            // Selecting the net first runs the net branch of treeView1_AfterSelect, which sets
            // m_currentCanNet and refills DeviceComboBox with the interfaces still free in this
            // net. The second selection lands in the New Configuration branch, which returns
            // before any refill.
            treeView1.SelectedNode = subNode.Parent;
            treeView1.SelectedNode = subNode;
            treeView1.Select();
            populateSettings(newValue, DeviceComboBox.SelectedIndex);

        }


        private void boardButton_Click(object sender, EventArgs e)
        {
            // not in use
        }


        private void saveButton_Click(object sender, EventArgs e)
        {
            saveFileDialog1.FileName = m_currentFileName;

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // WriteXml without a mode writes the data without the schema.
                SimCanDataSet.WriteXml(saveFileDialog1.FileName);

                toolStripStatusLabel1.ForeColor = Color.Black;
                toolStripStatusLabel1.Text = saveFileDialog1.FileName;
            }
        }


        private string GetDLLName(string configName)
        {
            // m_CanDevicesGUI and m_CanDevicesDLL are parallel arrays. A name in neither gives
            // index -1, and the array access throws IndexOutOfRangeException.
            int index = Array.IndexOf(m_CanDevicesGUI, configName);
            return m_CanDevicesDLL[index];
        }

        private string GetConfigName(string dllName)
        {
            // Same pairing the other way; an unknown dll name throws.
            int index = Array.IndexOf(m_CanDevicesDLL, dllName);
            return m_CanDevicesGUI[index];
        }

        // Returns the device index that is valid for the current
        // net index.
        private int GetDeviceIndex()
        {

            // Returns -1 when the current net has no row for the interface in DeviceComboBox, and
            // also when any lookup throws, e.g. for a combo text that is not an interface name.
            int deviceIndex = -1;
            try
            {
                foreach (DataRow dataRow in SimCanDataSet.Tables["DEVICE"].Rows)
                {
                    string dllString = dataRow["dll"].ToString();
                    int canId = (int)dataRow["CAN_Id"];
                    if (dllString == GetDLLName(DeviceComboBox.Text) && canId == GetCurrentCANId())
                    {
                        deviceIndex = (int)dataRow["DEVICE_Id"];

                        break;
                    }

                }
            }
            catch( Exception) 
            { 

            }

            return deviceIndex;
        }

        // If a new configuration remove net relatives and otherwise
        // remove only the current configuration
        private void RemoveConfigButton_Click(object sender, EventArgs e)
        {
            // If the config is new ask if you want to delete the net.
            if ((int)treeView1.SelectedNode.Tag == -1)
            {
                // Only one configuration in the current net. Remove whole net.
                if (HasOnlyNewConfig(treeView1.SelectedNode.Parent))
                {
                    RemoveNet();
                    return;

                }
                // A placeholder has no rows in the dataset, so removing the tree node is enough.
                // Add net and Add config come back because AddConfigButton_Click turned them off.
                treeView1.SelectedNode.Remove();
                AddNetButton.Enabled = true;
                AddConfigButton.Enabled = true;
                treeView1.Select();
                return;

            }
            else
            {
                int currentCan = m_currentCanNet;
                int currentCanId = GetCurrentCANId();

                // Get the device index
                int currentDevice = GetDeviceIndex();

                List<int> deviceList = new List<int>();
                // GetDeviceIndex matches the interface in DeviceComboBox, which
                // treeView1_AfterSelect set from the selected node. If nothing matches it gives
                // -1, no device row is removed, and only CAN rows without devices go.
                deviceList.Add(currentDevice);

                // In the method RemoveConfiguration also the current net index is updated. This is
                // important because in case this was the last device in the subdeviceTree net none is selected
                // so CanNet member need to be updated (if the net is deleted. RemoveNet not present in this path).
                RemoveConfiguration(currentCan, currentCanId, deviceList, false);
                AddNetButton.Enabled = true;
                AddConfigButton.Enabled = true;
                treeView1.Select();
            }

        }

        /// <summary>
        /// Deletes the attribute and device rows of every id in deviceIds, then every CAN row left
        /// without a device. That last step covers the whole CAN table, so a net added by
        /// AddNetButton_Click but never applied is dropped here too.
        /// </summary>
        private void RemoveConfiguration(int CANnet, int CANId, List<int> deviceIds, bool forceNet)
        {

            // Remove the device list and attributes

            IEnumerator myEnum = SimCanDataSet.Tables["ATTRIBUTE"].Rows.GetEnumerator();
            myEnum.Reset();
            DataRow dataRow;
            while (myEnum.MoveNext())
            {
                dataRow = (DataRow)myEnum.Current;
                if (deviceIds.Contains((int)dataRow["DEVICE_Id"]))
                {
                    // Delete plus AcceptChanges takes the row out of Rows and invalidates the
                    // enumerator, so scanning restarts from the first row. Rows already passed are
                    // checked again, which only repeats the Contains test.
                    dataRow.Delete();
                    SimCanDataSet.AcceptChanges();
                    myEnum = SimCanDataSet.Tables["ATTRIBUTE"].Rows.GetEnumerator();
                    myEnum.Reset();
                }
                
            }

            // Number of devices gives hints which impacts if CAN is deleted or not.
            List<int> keptCanIds = new List<int>();

            myEnum = SimCanDataSet.Tables["DEVICE"].Rows.GetEnumerator();
            myEnum.Reset();
            while (myEnum.MoveNext())
            {
                dataRow = (DataRow)myEnum.Current;
                if (deviceIds.Contains((int)dataRow["DEVICE_Id"]))
                {
                    dataRow.Delete();
                    SimCanDataSet.AcceptChanges();
                    myEnum = SimCanDataSet.Tables["DEVICE"].Rows.GetEnumerator();
                    myEnum.Reset();
                }
                else
                {
                    // These are the CAN ids of devices that stay. A restart after a deletion can
                    // add an id twice, which does not change the Contains test below.
                    keptCanIds.Add((int)dataRow["CAN_Id"]);
                }
            }

            // Remove the unnecessary CAN neworks.
            myEnum = SimCanDataSet.Tables["CAN"].Rows.GetEnumerator();
            myEnum.Reset();
            while (myEnum.MoveNext())
            {
                dataRow = (DataRow)myEnum.Current;
                if (!keptCanIds.Contains((int)dataRow["CAN_Id"]))
                {
                    dataRow.Delete();
                    SimCanDataSet.AcceptChanges();
                    myEnum = SimCanDataSet.Tables["CAN"].Rows.GetEnumerator();
                    myEnum.Reset();

                }
            }

            keptCanIds.Clear();
            SimCanDataSet.AcceptChanges();

            // Update the GUI
            toolStripStatusLabel1.ForeColor = Color.Red;
            PopulateTree();
            // SelectParentNode picks the net by m_currentCanNet, so that field must still hold the
            // net number shown in the tree.
            SelectParentNode();
        }


        // Refresh the current BELRILOR status
        private void refreshButton_Click(object sender, EventArgs e)
        {
            UpdateBELRILORStatus();
        }

        // Updates the BELRILOR status and BELRILOR textboxes
        private void UpdateBELRILORStatus()
        {
            // Check the current BELRILOR status
            try
            {

                BoardCollection boards = null;
                {
                    // Creating the VCI board collection throws when the BELRILOR driver is not
                    // installed. The catch below turns that into the not-installed text and
                    // m_dongleMode 0.
                    boards = new BoardCollectionClass();
                    deviceEnum = boards.GetEnumerator();
                    AttachedDongle.Text = "";

                    // Go through all the board's configurations
                    deviceEnum.Reset();
                    while (deviceEnum.MoveNext())
                    {
                        IBoardInfo boardInfo = deviceEnum.Current as IBoardInfo;
                        String name = boardInfo.Name;
                        AttachedDongle.Text = AttachedDongle.Text + name + ", ";

                        // m_dongleMode becomes 1 only when at least one board is listed; with an
                        // empty list it keeps its earlier value.
                        m_dongleMode = 1;

                        // Each board overwrites m_BELRILORType, so with several adapters the last one
                        // listed decides. Names are compared lowercased and trimmed.
                        switch (name.ToLower().Trim())
                        {
                            case "usb-to-can compact":
                                m_BELRILORType = BELRILORType.Compact;
                                break;
                            case "usb-to-can ii":
                                m_BELRILORType = BELRILORType.Double;
                                break;
                            default:
                                m_BELRILORType = BELRILORType.None;
                                break;
                        }
                    }
                }
            }
            // Expected result if there isn't a BELRILOR dongle.
            catch (Exception)
            {
                AttachedDongle.Text = "BELRILOR CAN adapter not installed";
                m_dongleMode = 0;
                return;
            }


            if (AttachedDongle.Text == "")
            {
                AttachedDongle.Text = "No BELRILOR dongle attached";

            }
            else
            {
                // Drops the trailing separator: "A, B, " becomes "A, B".
                AttachedDongle.Text = AttachedDongle.Text.Remove(AttachedDongle.Text.Length - 2);
            }
        }


        // This changes the current configuration.
        private void modifyConfigButton_Click(object sender, EventArgs e)
        {
            // Save selected node index. Used to restore node selection at the end of method. 
            int selectedNodeIndex = treeView1.SelectedNode.Index;

            try
            {
                // Changes made before this Apply, such as a net just added, are committed first,
                // so that a failure below undoes only this edit.
                SimCanDataSet.AcceptChanges();

                int CANId = GetCurrentCANId();
                int net = m_currentCanNet;
                int deviceNum = -1;

                // Add the first set of settings to CAN table
                if (SimCanDataSet.Tables.Count == 0)
                {
                    SimCanDataSet.ReadXmlSchema(schemeLocation);
                }
                
                DataTable table = SimCanDataSet.Tables["CAN"];
                DataRow dataRow = table.NewRow();
                
                bool newNetAdded = false;

                // m_currentCanNet is the net number shown as CAN n, not a row position. A net
                // with no CAN row of that number yet gets one, with the id GetCurrentCANId
                // returned.
                if (table.Select("net = '" + net + "'").Length == 0)
                {
                    // Create new line
                    dataRow["CAN_Id"] = CANId;
                    dataRow["net"] = net;
                    dataRow["mode"] = ModeComboBox.Text;
                    table.Rows.Add(dataRow);

                    newNetAdded = true;

                }
                else
                {
                    // Alter current line
                    foreach (DataRow row in table.Rows)
                    {
                        if ((int)row["CAN_id"] == CANId)
                        {
                            row["mode"] = ModeComboBox.Text;
                        }
                    }

                }

                // Add rows to device table
                table = SimCanDataSet.Tables["DEVICE"];
                dataRow = table.NewRow();
                
                bool newRow = true;
                // lastDeviceId ends as the DEVICE_Id of the last row in table order, not the largest,
                // and the new id is that plus one; e.g. rows 1, 4, 2 give 3. When a CAN row was
                // just added the scan is skipped and the id is 1.
                int lastDeviceId = 0;

                // Set Id for the current device
                if (newNetAdded == false)
                {
                    foreach (DataRow row in table.Rows)
                    {
                        // A device is matched by dll name and CAN_id, so Apply on an interface
                        // that the net already has edits that row in place instead of adding a
                        // second one.
                        if (((string)row["dll"] == GetDLLName(DeviceComboBox.Text)) && ((int)row["CAN_id"] == CANId))
                        {
                            newRow = false;
                            deviceNum = (int)row["DEVICE_Id"];
                        }
                        lastDeviceId = (int)row["DEVICE_Id"];
                    }
                }

                if (newRow == true)
                {
                    // Create new line
                    deviceNum = lastDeviceId + 1;
                    dataRow["DEVICE_Id"] = deviceNum;
                    dataRow["CAN_Id"] = CANId;
                    dataRow["dll"] = GetDLLName(DeviceComboBox.Text);
                    table.Rows.Add(dataRow);

                }

                // Add settings to attribute table

                if (newRow == true)
                {
                    table = SimCanDataSet.Tables["ATTRIBUTE"];

                    // A board attribute is written only for BELRILOR and only when a board is picked.
                    // The empty first entry of m_boardModes means no board row.
                    if (BoardComboBox.Text != "" && DeviceComboBox.Text == BELRILORCanInterfaceStrGUI)
                    {
                        dataRow = table.NewRow();
                        dataRow["name"] = "board";
                        dataRow["value"] = BoardComboBox.Text;
                        dataRow["type"] = "int";
                        dataRow["DEVICE_Id"] = deviceNum;
                        table.Rows.Add(dataRow);
                    }


                    dataRow = table.NewRow();
                    dataRow["name"] = "name";
                    string deviceAlias = m_currentCanNet.ToString();
                    bool nameFromUser = true;
                    // Only BELRILOR keeps the name typed by the user. The other interfaces get a
                    // fixed name written back into the text box; e.g. CCCan on net 2 becomes CAN2.
                    switch (DeviceComboBox.Text)
                    {
                        case SimCanInterfaceStrGUI:
                            deviceNameTextbox.Text = "SIM";
                            nameFromUser = false;
                            break;
                        case TraceCanInterfaceStrGUI:
                            deviceNameTextbox.Text = "TRACE";
                            nameFromUser = false;
                            break;
                        case CCCanInterfaceStrGUI:
                            deviceNameTextbox.Text = "CAN" + deviceAlias;
                            nameFromUser = false;
                            break;
                    }
                    dataRow["value"] = deviceNameTextbox.Text;
                    dataRow["type"] = "string";
                    dataRow["DEVICE_Id"] = deviceNum;

                    // Store the name only if it is set
                    if (deviceNameTextbox.Text != "")
                    {
                        table.Rows.Add(dataRow);
                    }

                    dataRow = table.NewRow();
                    dataRow["name"] = "callback";
                    dataRow["value"] = CallbackComboBox.Text;
                    dataRow["type"] = "string";
                    dataRow["DEVICE_Id"] = deviceNum;
                    if (CallbackComboBox.Text != "")
                    {
                        table.Rows.Add(dataRow);
                    }

                    dataRow = table.NewRow();
                    dataRow["name"] = "timeout";
                    dataRow["value"] = TimeoutComboBox.Text;
                    dataRow["type"] = "int";
                    dataRow["DEVICE_Id"] = deviceNum;
                    if (TimeoutComboBox.Text != "")
                    {
                        table.Rows.Add(dataRow);
                    }

                    // Add max number of messages to the interfaces with a generated name
                    if (nameFromUser == false)
                    {
                        // nameFromUser is false for Sim, Trace and CCCan, so only those get
                        // num_msg 150; an BELRILOR device gets none.
                        dataRow = table.NewRow();
                        dataRow["name"] = "num_msg";
                        dataRow["value"] = 150;
                        dataRow["type"] = "int";
                        dataRow["DEVICE_Id"] = deviceNum;
                        table.Rows.Add(dataRow);
                    }

                    // Add ttl
                    dataRow = table.NewRow();
                    dataRow["name"] = "ttl";
                    dataRow["value"] = 50;
                    dataRow["type"] = "int";
                    dataRow["DEVICE_Id"] = deviceNum;
                    table.Rows.Add(dataRow);


                    dataRow = table.NewRow();
                    dataRow["name"] = "rtr";
                    dataRow["value"] = RtrComboBox.Text;
                    dataRow["type"] = "int";
                    dataRow["DEVICE_Id"] = deviceNum;
                    if (RtrComboBox.Text != "")
                    {
                        table.Rows.Add(dataRow);
                    }

                    dataRow = table.NewRow();
                    dataRow["name"] = "rrq";
                    dataRow["value"] = RrqComboBox.Text;
                    dataRow["type"] = "int";
                    dataRow["DEVICE_Id"] = deviceNum;
                    if (RrqComboBox.Text != "")
                    {
                        table.Rows.Add(dataRow);
                    }

                    dataRow = table.NewRow();
                    dataRow["name"] = "baudrate";
                    dataRow["value"] = BaudrateComboBox.Text;
                    dataRow["type"] = "int";
                    dataRow["DEVICE_Id"] = deviceNum;
                    if (BaudrateComboBox.Text != "")
                    {
                        table.Rows.Add(dataRow);

                    }
                }
                else // Config already exsists
                {
                    table = SimCanDataSet.Tables["ATTRIBUTE"];

                    if (!newNetAdded)
                    {
                        // filledFields collects every field whose box has text, and entrysNull every
                        // field whose box is empty. For example, a blank board box with an
                        // existing board row deletes that row, and a filled baudrate box with no
                        // baudrate row adds one.
                        List<string> filledFields = new List<string>();
                        List<string> entrysNull = new List<string>();
                        if (deviceNameTextbox.Text != "")
                        {
                            filledFields.Add("name");
                        }
                        else
                        {
                            entrysNull.Add("name");
                        }

                        if (CallbackComboBox.Text != "")
                        {
                            filledFields.Add("callback");
                        }
                        else
                        {
                            entrysNull.Add("callback");
                        }

                        if (TimeoutComboBox.Text != "")
                        {
                            filledFields.Add("timeout");
                        }
                        else
                        {
                            entrysNull.Add("timeout");
                        }

                        if (RtrComboBox.Text != "")
                        {
                            filledFields.Add("rtr");
                        }
                        else
                        {
                            entrysNull.Add("rtr");
                        }

                        if (RrqComboBox.Text != "")
                        {
                            filledFields.Add("rrq");
                        }
                        else
                        {
                            entrysNull.Add("rrq");
                        }

                        if (BoardComboBox.Text != "")
                        {
                            filledFields.Add("board");
                        }
                        else
                        {
                            entrysNull.Add("board");
                        }

                        if (BaudrateComboBox.Text != "")
                        {
                            filledFields.Add("baudrate");
                        }
                        else
                        {
                            entrysNull.Add("baudrate");
                        }

                        // Rows to delete are collected here and removed after the loop, because
                        // removing from Rows inside the foreach would break its enumeration.
                        List<DataRow> selectedRows = new List<DataRow>();
                        selectedRows.Clear();
                        foreach (DataRow row in SimCanDataSet.Tables["ATTRIBUTE"].Rows)
                        {
                            bool removeRow = false;
                            if ((int)row["DEVICE_Id"] == deviceNum)
                            {
                                // Each existing attribute name is struck from filledFields. After the
                                // loop, filledFields holds only the filled-in fields that have no row
                                // yet, and those are inserted below.
                                filledFields.Remove(row["name"].ToString());

                                // Do for 'name' attribute
                                switch (row["name"].ToString())
                                {
                                    // Sets the name of the text box
                                    case "name":

                                        // Check for deletion
                                        removeRow = CheckRemoval("name", entrysNull);
                                        if (removeRow == true)
                                        {
                                            selectedRows.Add(row);
                                        }
                                        else
                                        {
                                            row["value"] = deviceNameTextbox.Text;
                                        }
                                        break;

                                    // Sets the callback type combobox
                                    case "callback":

                                        // Check for deletion
                                        removeRow = CheckRemoval("callback", entrysNull);
                                        if (removeRow == true)
                                        {
                                            selectedRows.Add(row);
                                        }
                                        else
                                        {
                                            row["value"] = CallbackComboBox.Text;
                                        }
                                        break;

                                    // Sets the baudrate
                                    case "baudrate":

                                        // Check for deletion
                                        removeRow = CheckRemoval("baudrate", entrysNull);
                                        if (removeRow == true)
                                        {
                                            selectedRows.Add(row);
                                        }
                                        else
                                        {
                                            // int.Parse throws on non-numeric text, here and in
                                            // the timeout, rtr, rrq and board cases. The catch at
                                            // the end of the method undoes the whole edit and
                                            // reports it.
                                            row["value"] = int.Parse(BaudrateComboBox.Text);
                                        }
                                        break;

                                    // Sets the timeout combobox
                                    case "timeout":

                                        // Check for deletion
                                        removeRow = CheckRemoval("timeout", entrysNull);
                                        if (removeRow == true)
                                        {
                                            selectedRows.Add(row);
                                        }
                                        else
                                        {
                                            row["value"] = int.Parse(TimeoutComboBox.Text);
                                        }
                                        break;

                                    // Sets the ttl
                                    case "ttl":

                                        // Check for deletion
                                        removeRow = CheckRemoval("ttl", entrysNull);
                                        // entrysNull never holds ttl, so an existing ttl row is
                                        // always reset to 50 here.
                                        if (removeRow == true)
                                        {
                                            selectedRows.Add(row);
                                        }
                                        else
                                        {
                                            row["value"] = 50;
                                        }


                                        break;

                                    // Sets the rtr combobox
                                    case "rtr":

                                        // Check for deletion
                                        removeRow = CheckRemoval("rtr", entrysNull);
                                        if (removeRow == true)
                                        {
                                            selectedRows.Add(row);
                                        }
                                        else
                                        {
                                            row["value"] = int.Parse(RtrComboBox.Text);
                                        }
                                        break;

                                    // Sets the rrq combobox
                                    case "rrq":

                                        // Check for deletion
                                        removeRow = CheckRemoval("rrq", entrysNull);
                                        if (removeRow == true)
                                        {
                                            selectedRows.Add(row);
                                        }
                                        else
                                        {
                                            row["value"] = int.Parse(RrqComboBox.Text);
                                        }
                                        break;

                                    // Sets the board combobox
                                    case "board":

                                        // Check for deletion
                                        removeRow = CheckRemoval("board", entrysNull);
                                        if (removeRow == true)
                                        {
                                            selectedRows.Add(row);
                                        }
                                        else
                                        {
                                            row["value"] = int.Parse(BoardComboBox.Text);
                                        }
                                        break;
                                }



                            }




                        }

                        foreach (DataRow modRow in selectedRows)
                        {
                            SimCanDataSet.Tables["ATTRIBUTE"].Rows.Remove(modRow);
                        }

                        selectedRows.Clear();


                        // Write missing rows
                        foreach (string value in filledFields)
                        {
                            switch (value)
                            {
                                // Sets the name of the text box
                                case "name":
                                    dataRow = table.NewRow();
                                    dataRow["name"] = "name";
                                    dataRow["value"] = deviceNameTextbox.Text;
                                    dataRow["type"] = "string";
                                    dataRow["DEVICE_Id"] = deviceNum;

                                    dataRow["name"] = "name";
                                    string deviceAlias = m_currentCanNet.ToString();
                                    switch (DeviceComboBox.Text)
                                    {
                                        case SimCanInterfaceStrGUI:
                                            deviceAlias = "SIM";
                                            break;
                                        case BELRILORCanInterfaceStrGUI:
                                            // BELRILOR keeps the name typed by the user.
                                            deviceAlias = deviceNameTextbox.Text;
                                            break;
                                        case TraceCanInterfaceStrGUI:
                                            deviceAlias = "TRACE";
                                            break;
                                        case CCCanInterfaceStrGUI:
                                            deviceAlias = "CAN" + deviceAlias;
                                            break;

                                    }
                                    deviceNameTextbox.Text = deviceAlias;
                                    dataRow["value"] = deviceAlias;
                                    dataRow["type"] = "string";
                                    dataRow["DEVICE_Id"] = deviceNum;
                                    table.Rows.Add(dataRow);
                                    break;

                                // Sets the callback type combobox
                                case "callback":
                                    dataRow = table.NewRow();
                                    dataRow["name"] = "callback";
                                    dataRow["value"] = CallbackComboBox.Text;
                                    dataRow["type"] = "string";
                                    dataRow["DEVICE_Id"] = deviceNum;
                                    table.Rows.Add(dataRow);
                                    break;

                                // Add maximum number of messages
                                case "num_msg":
                                    dataRow = table.NewRow();
                                    dataRow["name"] = "num_msg";
                                    dataRow["value"] = 150;
                                    dataRow["type"] = "int";
                                    dataRow["DEVICE_Id"] = deviceNum;
                                    table.Rows.Add(dataRow);
                                    break;

                                // Sets the baudrate
                                case "baudrate":
                                    dataRow = table.NewRow();
                                    dataRow["name"] = "baudrate";
                                    dataRow["value"] = BaudrateComboBox.Text;
                                    dataRow["type"] = "int";
                                    dataRow["DEVICE_Id"] = deviceNum;
                                    table.Rows.Add(dataRow);
                                    break;

                                // Sets the timeout combobox
                                case "timeout":
                                    dataRow = table.NewRow();
                                    dataRow["name"] = "timeout";
                                    dataRow["value"] = TimeoutComboBox.Text;
                                    dataRow["type"] = "int";
                                    dataRow["DEVICE_Id"] = deviceNum;
                                    table.Rows.Add(dataRow);
                                    break;

                                // Sets the ttl
                                case "ttl":
                                    dataRow = table.NewRow();
                                    dataRow["name"] = "ttl";
                                    dataRow["value"] = 50;
                                    dataRow["type"] = "int";
                                    dataRow["DEVICE_Id"] = deviceNum;
                                    table.Rows.Add(dataRow);
                                    break;

                                // Sets the rtr combobox
                                case "rtr":
                                    dataRow = table.NewRow();
                                    dataRow["name"] = "rtr";
                                    dataRow["value"] = RtrComboBox.Text;
                                    dataRow["type"] = "int";
                                    dataRow["DEVICE_Id"] = deviceNum;
                                    table.Rows.Add(dataRow);
                                    break;

                                // Sets the rrq combobox
                                case "rrq":
                                    dataRow = table.NewRow();
                                    dataRow["name"] = "rrq";
                                    dataRow["value"] = RrqComboBox.Text;
                                    dataRow["type"] = "int";
                                    dataRow["DEVICE_Id"] = deviceNum;
                                    table.Rows.Add(dataRow);
                                    break;

                                // Sets the board combobox
                                case "board":
                                    dataRow = table.NewRow();
                                    dataRow["name"] = "board";
                                    dataRow["value"] = BoardComboBox.Text;
                                    dataRow["type"] = "int";
                                    dataRow["DEVICE_Id"] = deviceNum;
                                    table.Rows.Add(dataRow);
                                    break;
                            }

                        }

                        filledFields.Clear();
                    }
                }

            }
            catch(Exception ex)
            {
                // A failed edit, e.g. a baudrate that is not a number, is undone and reported.
                SimCanDataSet.RejectChanges();
                MessageBox.Show("The configuration was not applied: " + ex.Message, "Notification", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }

            // After a failure RejectChanges has undone the edit, so nothing of it is committed here.
            SimCanDataSet.AcceptChanges();

            // Update the treeview
            populateSettings(GetCurrentCANId(), GetDeviceIndex());
            // Red status text marks the dataset as changed since the last save; saveButton_Click
            // turns it black.
            toolStripStatusLabel1.ForeColor = Color.Red;
            // PopulateTree rebuilds every node and creates no New Configuration placeholder, so
            // the selection is restored by the child index saved at the start.
            PopulateTree();

            // Select the current node
            SelectCurrentNode(selectedNodeIndex);
        }

        private void SelectParentNode()
        {
            // Select the parent node (net)
            if (treeView1.Nodes[0].Nodes.ContainsKey("CAN " + m_currentCanNet))
            {
                // The guard skips selection when no net node is keyed "CAN " plus the net number,
                // e.g. a net just removed; then the tree only gets focus.
                treeView1.SelectedNode = treeView1.Nodes[0].Nodes["CAN " + m_currentCanNet];
            }
            treeView1.Select();
        }

        private void SelectCurrentNode(int selectedNodeIndex)
        {
            // Selects the node after the tree has been updated
            try
            {
                // A net or index no longer present after the rebuild throws and is ignored, leaving the
                // selection as it was.
                treeView1.SelectedNode = treeView1.Nodes[0].Nodes["CAN " + m_currentCanNet].Nodes[selectedNodeIndex];
            }
            catch (Exception)
            {
            }

            treeView1.Select();
        }

        private void AutoConfigButton_Click(object sender, EventArgs e)
        {
            DialogResult dialogResult = MessageBox.Show("The current configuration will be deleted and replaced with a default configuration.\r\nAre you sure you want to proceed?", "Default configuration?", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

            if (dialogResult == DialogResult.Yes)
            {
                // Refreshing first makes m_dongleMode reflect the adapters present now, which
                // decides whether an BELRILOR device is added.
                UpdateBELRILORStatus();

                // Clear the device tree
                SimCanDataSet.Clear();
                treeView1.Nodes[0].Nodes.Clear();
                // Numbering restarts at 1, so the net AddNetButton_Click creates next is CAN 1
                // with id 0.
                m_currentCanNet = 1;

                // CreateSimConfig adds a net and applies a Sim device. CreateBELRILORConfig then
                // applies BELRILOR to the same net, since m_currentCanNet still points at it.
                CreateSimConfig();
                if (m_dongleMode == 1)
                    CreateBELRILORConfig();

                // Seems to fix a bug with opening and overwriting a loaded profile with a default config
                CreateSimConfig();
                if (m_dongleMode == 1)
                    CreateBELRILORConfig();
            }

        }

        private void CreateBELRILORConfig()
        {
            // Create BELRILOR profile
            DeviceComboBox.SelectedIndex = 1;
            // These indexes pick mode standard, callback sporadic, timeout 250, rtr 1, rrq 0,
            // board 0 and baudrate 125000 from the arrays above. DeviceComboBox index 1 refers to
            // its current item list, which UpdateDeviceComboBox may have rebuilt.
            ModeComboBox.SelectedIndex = 0;
            CallbackComboBox.SelectedIndex = 0;
            TimeoutComboBox.SelectedIndex = 5;
            RtrComboBox.SelectedIndex = 1;
            RrqComboBox.SelectedIndex = 0;
            BoardComboBox.SelectedIndex = 1;
            BaudrateComboBox.SelectedIndex = 4;
            // BELRILOR is the one interface whose stored name is taken from the text box, so it is
            // set here.
            deviceNameTextbox.Text = "0";

            modifyConfigButton_Click(this, null);
        }

        private void CreateSimConfig()
        {
            // AddNetButton_Click leaves a selected placeholder in the new net, which the Apply
            // below replaces with the Sim device.
            AddNetButton_Click(this, null);

            // Create Sim profile
            DeviceComboBox.SelectedIndex = 0;
            ModeComboBox.SelectedIndex = 0;
            CallbackComboBox.SelectedIndex = 0;
            TimeoutComboBox.SelectedIndex = 5;
            RtrComboBox.SelectedIndex = 0;
            RrqComboBox.SelectedIndex = 0;
            // Board index 0 is the empty entry, so no board row is written.
            BoardComboBox.SelectedIndex = 0;

            modifyConfigButton_Click(this, null);
        }


        // Tool strip button for opening file
        private void openToolStripButton_Click(object sender, EventArgs e)
        {
            OpenFileButton_Click(sender, e);
        }

        // Tool strip button for saving file
        private void saveToolStripButton_Click(object sender, EventArgs e)
        {
            saveButton_Click(sender, e);
        }

        // Tool strip button for help button
        private void helpToolStripButton_Click(object sender, EventArgs e)
        {
            AboutBox1 dlg = new AboutBox1();
            dlg.Show();

        }


       // New file
        private void newToolStripButton_Click(object sender, EventArgs e)
        {
            // Clear the device tree
            treeView1.Nodes[0].Nodes.Clear();
            deviceNameTextbox.Text = "";

            // Clear the dataset
            m_numOfConfigs = 1;
            m_currentCanNet = 1;

            SimCanDataSet.Clear();
            SimCanDataSet.Dispose();

            // Needed to solve a bug in Windows Forms (VS2005)
            SimCanDataSet = new DataSet1();
            // The schema gives empty tables, so populateSettings below finds no CAN row and takes
            // its fallback that picks a default interface.
            SimCanDataSet.ReadXmlSchema(schemeLocation);

            // Populate fields
            populateSettings(1, 0);
        }

        // Checks if a column should be deleted
        private bool CheckRemoval(string attribute, List<string> entrysNull)
        {
            // True when the field was left empty, which makes the caller delete the attribute row
            // instead of updating it.
            return entrysNull.Contains(attribute);

        }

        private void baudrateButton_Click(object sender, EventArgs e)
        {
            // not in use
        }

        private void ShowBoardAndBaudrateBELRILOR(bool bShow)
        {
            baudrateLabel.Visible = bShow;
            BaudrateComboBox.Visible = bShow;
            boardLabel.Visible = bShow;
            BoardComboBox.Visible = bShow;

            bool boardEnable = false;
            // Board selection is offered only when the detected adapter is a USB-to-CAN II
            // (Double); a Compact adapter or none leaves it disabled.
            if (m_BELRILORType == BELRILORType.Double)
                boardEnable = true;
            baudrateLabel.Enabled = bShow;
            BaudrateComboBox.Enabled = bShow;
            BoardComboBox.Enabled = boardEnable;
        }

        private void ShowBoardAndBaudrateCCCan(bool bShow)
        {
            if (bShow)
            {
                baudrateLabel.Visible = true;
                BaudrateComboBox.Visible = true;
                baudrateLabel.Enabled = true;
                // Mode and baudrate for CCCan come from the driver's registry parameters named in
                // the note, so both boxes are shown but disabled.
                BaudrateComboBox.Enabled = false;
                ModeComboBox.Enabled = false;
                boardLabel.Visible = false;
                BoardComboBox.Visible = false;
                labelNote.Visible = true;
                labelNote.Text = "NOTE: Set mode and baudrate for CCCan driver here:\r\n        HKEY_LOCAL_MACHINE\\\r\n        SYSTEM\\\r\n        CurrentControlSet\\\r\n        Services\\\r\n        Can82527CCS\\\r\n        Parameters\\\r\n        Device<0-n>";
            }
            else
            {
                baudrateLabel.Visible = bShow;
                BaudrateComboBox.Visible = bShow;
                baudrateLabel.Enabled = bShow;
                BaudrateComboBox.Enabled = bShow;
                ModeComboBox.Enabled = bShow;
                boardLabel.Visible = bShow;
                BoardComboBox.Visible = bShow;
                labelNote.Visible = false;
            }
        }

        #endregion
        #region TreeNodeSelection

        private void RemoveNetButton_Click(object sender, EventArgs e)
        {
            RemoveNet();
        }

        // Remove a can net from the dataset
        private void RemoveNet()
        {
            // If root node choosen return.
            if (treeView1.SelectedNode.Level == 0)
            {
                return;
            }

            int currentCan = m_currentCanNet;
            int currentCanId = GetCurrentCANId();

            IEnumerator myEnum;
            DataRow dataRow;

            // Devices that belong to the current net
            List<int> netDeviceIds = new List<int>();

            // If the net has no device rows the list stays empty, and RemoveConfiguration still
            // drops the CAN row because no device refers to it.
            myEnum = SimCanDataSet.Tables["DEVICE"].Rows.GetEnumerator();
            while (myEnum.MoveNext())
            {
                dataRow = (DataRow)myEnum.Current;
                if ((int)dataRow["CAN_id"] == currentCanId)
                {
                    netDeviceIds.Add((int)dataRow["DEVICE_id"]);
                }
            }


            RemoveConfiguration(currentCan, currentCanId, netDeviceIds, true);
            netDeviceIds.Clear();
            treeView1.SelectedNode = treeView1.Nodes[0];
            // The remaining CAN rows keep their net numbers; only m_currentCanNet moves down by
            // one.
            m_currentCanNet--;
            treeView1.Select();
        }

        // This is called if a TreeNode in the GUI is selected.
        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            //Update selected node
            TreeView tv = (TreeView)sender;
            TreeNode tn = tv.SelectedNode;

            bool configSelected = true;
            // Sets the buttons on/off
            switch (tn.Text)
            {
                // Configurations selected
                case SimCanInterfaceStrGUI:
                    RemoveConfigButton.Enabled = true;
                    AddConfigButton.Enabled = false;
                    break;
                case BELRILORCanInterfaceStrGUI:
                    RemoveConfigButton.Enabled = true;
                    AddConfigButton.Enabled = false;
                    break;
                case TraceCanInterfaceStrGUI:
                    RemoveConfigButton.Enabled = true;
                    AddConfigButton.Enabled = false;
                    break;
                case CCCanInterfaceStrGUI:
                    RemoveConfigButton.Enabled = true;
                    AddConfigButton.Enabled = false;
                    break;

                //New configuration is selected
                case NewConfigurationStr:
                    RemoveConfigButton.Enabled = true;
                    AddConfigButton.Enabled = false;
                    RemoveNetButton.Enabled = true;
                    ModifyFieldsEnabled(true);

                    // Skip the population because we want to use the previous settings in this net
                    return;

                //Root selected
                case CanConfigurationStr:
                    AddNetButton.Enabled = true;
                    RemoveConfigButton.Enabled = false;
                    RemoveNetButton.Enabled = false;
                    AddConfigButton.Enabled = false;
                    configSelected = false;
                    break;

                //Something else is selected: Default case
                default:
                    // Net nodes fall into this branch, since their text is CAN followed by the
                    // number.
                    RemoveConfigButton.Enabled = false;
                    RemoveNetButton.Enabled = true;
                    AddConfigButton.Enabled = true;
                    AddNetButton.Enabled = true;
                    configSelected = false;
                    break;
            }

            // If selecting a configuration update all GUI fields.
            if (configSelected == true)
            {
                // Net nodes are labelled "CAN " plus the net number, so Substring(4) keeps the
                // number: "CAN 3" gives 3. m_currentCanNet therefore holds the net number, not the
                // CAN_id kept in the node's Tag.
                string item = tn.Parent.Text;

                // HACK: To get m_currentCanNet correct... kips CAN from text
                item = item.Substring(4);
                
                // Get the current CAN net
                m_currentCanNet = int.Parse(item);

                // Update GUI fields
                UpdateDeviceComboBox();
                treeView1.ExpandAll();
                // Setting SelectedItem raises DeviceComboBox_SelectedIndexChanged, which fills the
                // fields. It has to follow UpdateDeviceComboBox, which replaces the item list.
                DeviceComboBox.SelectedItem = tn.Text;
                ModifyFieldsEnabled(true);
                populateSettings((int)tn.Parent.Tag, (int)tn.Tag);
                if ((int)tn.Tag != -1)
                {
                    DeviceComboBox.Enabled = false;
                }
                else
                {
                    DeviceComboBox.Enabled = true;
                }
            }
            else // configuration not selected
            {
                ModifyFieldsEnabled(false);

                // If selecting a can net populate GUI
                if (tn != treeView1.Nodes[0])
                {
                    string item = tn.Text;
                    // HACK: To get m_currentCanNet correct... kips CAN from text
                    item = item.Substring(4);
                    
                    // Get the current CAN net
                    m_currentCanNet = int.Parse(item);

                    UpdateDeviceComboBox();
                    // The net's fields come from the device that GetDeviceIndex finds for the
                    // interface UpdateDeviceComboBox just selected.
                    populateSettings((int)tn.Tag, GetDeviceIndex());
                    if ((int)tn.Tag != -1)
                    {
                        DeviceComboBox.Enabled = false;
                    }
                    else
                    {
                        DeviceComboBox.Enabled = true;
                    }
                }
            }
        }

        // Returns the CAN Id from the selected CAN net
        private int GetCurrentCANId()
        {
            // Gets the CAN_id that is bound to the current net
            if (SimCanDataSet.Tables["CAN"] == null)
            {
                return 0;
            }

            foreach (DataRow dataRow in SimCanDataSet.Tables["CAN"].Rows)
            {
                int canId = (int)dataRow["CAN_Id"];
                // net is read through Convert.ToInt32 rather than a cast, so it matches whatever
                // numeric type the column holds.
                int net = System.Convert.ToInt32(dataRow["net"]);
                if (net == m_currentCanNet)
                {
                    return canId;
                }
            }

            // No match returns 0, the same CAN_Id that AddNetButton_Click gives the first net.
            return 0;

        }

        // Update the CAN config GUI selectors according to the treeview selection.
        private void UpdateDeviceComboBox()
        {
            CanDevices currentConfig = GetCurrentConfig();
            CanDevices allConfig = new CanDevices();

            // Replace device list with available devices
            if (treeView1.SelectedNode.Level == 1 || treeView1.SelectedNode.Text == NewConfigurationStr)
            {
                // The subtraction keeps the interfaces the net does not use yet, in
                // m_CanDevicesDLL order; e.g. a net with Sim and BELRILOR leaves Trace and CCCan.
                CanDevices available = allConfig - currentConfig;

                if (available.Count() == 0)
                {
                    // With all interfaces in use the list is not rebuilt and keeps its earlier
                    // items.
                    DeviceComboBox.Enabled = false;
                }
                else
                {
                    DeviceComboBox.Enabled = true;
                    DeviceComboBox.Items.Clear();
                    for (int i = 0; i < available.Count(); i++)
                    {
                        DeviceComboBox.Items.Add(GetConfigName(available[i].DeviceName));
                    }
                    // SelectedIndex 0 raises DeviceComboBox_SelectedIndexChanged for the first
                    // item.
                    DeviceComboBox.SelectedIndex = 0;
                }
            }

            // Replace device list with all devices
            if (treeView1.SelectedNode.Level == 2 && treeView1.SelectedNode.Text != NewConfigurationStr)
            {
                DeviceComboBox.Items.Clear();
                DeviceComboBox.Enabled = true;

                for (int i = 0; i < allConfig.Count(); i++)
                {
                    DeviceComboBox.Items.Add(GetConfigName(allConfig[i].DeviceName));
                }
                DeviceComboBox.SelectedIndex = 0;

                // All interfaces are listed so a stored device's name can be selected, but the box
                // stays disabled and the type cannot be changed.
                DeviceComboBox.Enabled = false;
            }
        }

        #endregion

        #region Device selection

        // Changes the options when another device is selected.
        private void DeviceComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox combo = (ComboBox)sender;
            string curr = combo.Text;

            // Get baudrate and mode from register if CCCAN driver
            GetCCCanBaudrate(GetCurrentCANId());
            GetCCCanMode(GetCurrentCANId());

            // With device index -1 populateSettings changes nothing; the fields are filled by the
            // tree search below.
            populateSettings(GetCurrentCANId(), -1);
            SetIXXATandCCSSpecifics(curr);

            // Update the selected device
            if (CanNetTextBox.Text != "")
            {
                foreach (TreeNode netNode in treeView1.Nodes[0].Nodes)
                {
                    // CanNetTextBox holds "CAN n" as set by populateSettings, the same text as the
                    // net node, so this finds the current net. A device node whose text equals the
                    // interface name fills the fields from its DEVICE_id; a placeholder's text
                    // never matches.
                    if (netNode.Text == CanNetTextBox.Text)
                    {
                        foreach (TreeNode deviceNode in netNode.Nodes)
                        {
                            if (deviceNode.Text == DeviceComboBox.Text)
                            {
                                populateSettings((int)netNode.Tag, (int)deviceNode.Tag);
                            }

                        }
                    }
                }
            }
        }

        // Special case needed for BELRILOR
        private void SetIXXATandCCSSpecifics(string interfaceName)
        {
            // Sets the BELRILOR specific item settings visible/invisible.
            if (interfaceName == BELRILORCanInterfaceStrGUI)
            {
                ShowBoardAndBaudrateBELRILOR(true);
            }
            else if (interfaceName == CCCanInterfaceStrGUI)
            {
                ShowBoardAndBaudrateCCCan(true);
            }
            else
            {
                // Any other interface hides both the BELRILOR and the CCCan extras, including the
                // note.
                ShowBoardAndBaudrateBELRILOR(false);
                ShowBoardAndBaudrateCCCan(false);
            }
        }
        #endregion

        #region AddConfig
        private void treeView1_Enter(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null)
            {
                // Re-entering the tree refreshes the fields from the selected node. AfterSelect
                // never reads its event arguments, so null is accepted.
                treeView1_AfterSelect(sender, null);
            }
        }

        private void AddConfigButton_Click(object sender, EventArgs e)
        {
            CanDevices current = GetCurrentConfig();

            // Every interface is in use already
            if (current.Count() == m_CanDevicesDLL.Length)
            {
                // Pop-up message
                MessageBox.Show("Can't add more configurations for the selected net", "Notification", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                return;
            }

            // Update the dropdown selector
            UpdateDeviceComboBox();

            // Create the new configuration node

            TreeNode currentNode = treeView1.SelectedNode;

            // Create new node
            TreeNode newNode = new TreeNode();

            // Check if the net has a new config
            bool hasNewConfig = HasNewConfig();

            // Add configuration to node.
            if (currentNode.Level == 1 && hasNewConfig == false)
            {
                // At most one placeholder exists in the whole tree: HasNewConfig scans every net,
                // and if one exists nothing is added.
                newNode.Text = NewConfigurationStr;
                newNode.Tag = -1;
                currentNode.Nodes.Add(newNode);
            }
            else if (currentNode.Level == 2 && hasNewConfig == false)
            {
                newNode.Text = NewConfigurationStr;
                newNode.Tag = -1;
                currentNode.Parent.Nodes.Add(newNode);
            }
            // Add config and Add net stay off until the placeholder is applied or removed;
            // RemoveConfigButton_Click and treeView1_AfterSelect turn them back on.
            AddConfigButton.Enabled = false;
            AddNetButton.Enabled = false;
            treeView1.ExpandAll();
            treeView1.SelectedNode = newNode;
            treeView1.Select();
            ModifyFieldsEnabled(true);
        }

        // Checks if the any node in the tree has a new configuration
        // state.
        private bool HasNewConfig()
        {
            for (int i = 0; i < treeView1.Nodes[0].Nodes.Count; i++) // Net
            {
                TreeNode currentNode = treeView1.Nodes[0].Nodes[i];

                for (int j = 0; j < currentNode.Nodes.Count; j++) // Config
                {
                    if ((int)currentNode.Nodes[j].Tag == -1)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        // Checks if the parent node only has a new configuration
        private bool HasOnlyNewConfig(TreeNode parentNode)
        {
            // Only the first child is checked. A placeholder is first only when it was added to a
            // net without device nodes, since PopulateTree never creates placeholders and
            // AddConfigButton_Click appends at the end.
            if ((int)parentNode.Nodes[0].Tag == -1)
            {
                return true;
            }
            else
            {
                return false;

            }
        }

        // Returns a list of current configuration of a net
        private CanDevices GetCurrentConfig()
        {
            CanDevices current = new CanDevices();

            current.Clear();

            // Get current CAN Id
            int CANId = GetCurrentCANId();

            // Go thorugh all current devices
            foreach (DataRow dataRow in SimCanDataSet.Tables["DEVICE"].Rows)
            {
                if ((int)dataRow["CAN_id"] == CANId)
                {
                    string dllString = dataRow["dll"].ToString();
                   
                    // Add device to current list.
                    switch (dllString)
                    {
                        case SimCanInterfaceStr:
                            current.Add(CanDeviceEnum.SimCan);
                            break;

                        case BELRILORCanInterfaceStr:
                            current.Add(CanDeviceEnum.BELRILORCan);
                            break;

                        case TraceCanInterfaceStr:
                            current.Add(CanDeviceEnum.TraceCan);
                            break;
                        
                        case CCCanInterfaceStr:
                            current.Add(CanDeviceEnum.CCCan);
                            break;
                    }
                }
            }

            return current;
        }


        
        #endregion

        // CanDevices tells which devices are available and which are not.

        public class CanDevices
        {
            private List<CanDevice> m_devices = new List<CanDevice>();

            // Constructor
            public CanDevices()
            {
                // A new CanDevices holds all four interfaces; callers that want a subset call
                // Clear first.
                Add(CanDeviceEnum.SimCan);
                Add(CanDeviceEnum.BELRILORCan);
                Add(CanDeviceEnum.TraceCan);
                Add(CanDeviceEnum.CCCan);
            }

            // Delete all members
            public void Clear()
            {
                m_devices.Clear();
            }

            // Add a CanDevice to the list
            public void Add(CanDeviceEnum deviceType)
            {
                CanDevice newDevice = new CanDevice();
                switch (deviceType)
                {
                    case CanDeviceEnum.SimCan:
                        newDevice.DeviceType = CanDeviceEnum.SimCan;
                        newDevice.DeviceName = GetDeviceName(0);
                        m_devices.Add(newDevice);
                        break;
                    case CanDeviceEnum.BELRILORCan:
                        newDevice.DeviceType = CanDeviceEnum.BELRILORCan;
                        newDevice.DeviceName = GetDeviceName(1);
                        m_devices.Add(newDevice);
                        break;
                    case CanDeviceEnum.TraceCan:
                        newDevice.DeviceType = CanDeviceEnum.TraceCan;
                        newDevice.DeviceName = GetDeviceName(2);
                        m_devices.Add(newDevice);
                        break;
                    case CanDeviceEnum.CCCan:
                        newDevice.DeviceType = CanDeviceEnum.CCCan;
                        newDevice.DeviceName = GetDeviceName(3);
                        m_devices.Add(newDevice);
                        break;
                }
            }

            // Get the number of devices in the list
            public int Count()
            {
                return m_devices.Count;
            }

            // Indexing function
            public CanDevice this[int index]
            {
                get
                {
                    return m_devices[index];
                }
            }

            // Define the difference between two CanDevice lists
            public static CanDevices operator -(CanDevices arg1, CanDevices arg2)
            {
                CanDevices newDevices = new CanDevices();

                newDevices.Clear();

                // Keeps each entry of arg1 whose type is absent from arg2, in arg1's order; the
                // order and duplicates of arg2 do not matter.
                for (int i = 0; i < arg1.Count(); i++)
                {
                    bool remove = false;
                    for (int j = 0; j < arg2.Count(); j++)
                    {
                        if (arg1[i].DeviceType == arg2[j].DeviceType)
                        {
                            remove = true;
                        }
                    }

                    if (remove == false)
                    {
                        newDevices.Add(arg1[i].DeviceType);
                    }
                }

                return newDevices;


            }
        }

        // CanDevice stores information about the type of device. The device name
        // is acquired with GetDeviceName using the index from the CanDevices class.
        public class CanDevice
        {
            private CanDeviceEnum m_deviceType;
            private string m_deviceName;

            public CanDeviceEnum DeviceType
            {
                get { return m_deviceType; }
                set { m_deviceType = value; }
            }

            public string DeviceName
            {
                get { return m_deviceName; }
                set { m_deviceName = value; }
            }
        }

        // Return the dll from different interfaces
        public static string GetDeviceName( int index )
        {
            // index 0 to 3 as used by CanDevices.Add; anything else throws.
            return m_CanDevicesDLL[index];
        }

        private void ViewFileButton_Click(object sender, EventArgs e)
        {
            // Pending changes are committed first. The file is written to the application folder
            // as tempFile.xml, replacing any earlier copy.
            SimCanDataSet.AcceptChanges();

            // Write the XML version of the configuration to the application's run directory
            SimCanDataSet.WriteXml(Application.StartupPath + "/tempFile.xml");

            // Launch the viewer form
            ViewFileForm dlg = new ViewFileForm();
            dlg.Show();
        }

        protected override void WndProc(ref Message m)
        {
            // Catch the message code for a dynamix device configuration change
            const int WM_DEVICECHANGE = 0x0219; // From Windows API headers
            if (WM_DEVICECHANGE == m.Msg)
            {
                // Device arrival and removal both send this message, so plugging an adapter in or
                // out refreshes the hardware status without the hidden Refresh button.
                UpdateBELRILORStatus();
            }
            // The base call is made for every message, including this one, so default handling is
            // kept.
            base.WndProc(ref m);    // call default message processor
        }

        /// <summary>
        ///     From a 82527CCS register, get the baudrate specified
        ///     for a CAN 82527 net.
        /// </summary>
        /// <param name="netIndex">Which net is checked</param>
        /// <returns>The baudrate as a string, eg. "125000"</returns>
        private string GetCCCanBaudrate(int netIndex)
        {
            // Get the key from the local machine
            RegistryKey pk = Registry.LocalMachine;

            // Open sub key and try to get the value
            string fullPath = string.Format(@"SYSTEM\CurrentControlSet\Services\Can82527CCS\Parameters\Device{0}", netIndex);
            // OpenSubKey with only a name opens read-only and returns null when the key is
            // missing, e.g. no Device1 key for net 1; then the default 125000 is used.
            pk = pk.OpenSubKey(fullPath);
            if (pk == null)
            {
                return "125000"; // Default value
            }

            // GetValue supplies the same default when the key exists but has no Baudrate value.
            string valueData = pk.GetValue("Baudrate", "125000").ToString();
            pk.Close();

            return valueData;
        }

        /// <summary>
        ///     From a 82527CCS register, get the CAN mode
        ///     for a CAN 82527 net.
        /// </summary>
        /// <param name="netIndex">Which net is checked</param>
        /// <returns>The can mode</returns>
        private string GetCCCanMode(int netIndex)
        {
            // Get the key from the local machine
            RegistryKey pk = Registry.LocalMachine;

            // Open sub key and try to get the value
            string fullPath = string.Format(@"SYSTEM\CurrentControlSet\Services\Can82527CCS\Parameters\Device{0}", netIndex);
            // A missing key or Mode value yields "Standard, Extended".
            pk = pk.OpenSubKey(fullPath);
            if (pk == null)
            {
                return "Standard, Extended";
            }

            string valueData = pk.GetValue("Mode", "Standard, Extended").ToString();
            pk.Close();

            return valueData;
        }
    }
}
