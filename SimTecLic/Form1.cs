/*
 * Runs a Windows Forms licensing tool with four tabs: one shows the current license, one builds a
 * request file, one imports a returned license file, and one checks a floating license out of a
 * server or back in. Every license operation goes through the single m_licensing object, which
 * holds the loaded license and its valid flag. The handlers load a file into that object, call
 * VerfiyLicense to turn its state into text, and then call UpdateValidityStatus to lock or unlock
 * the floating-license controls. The server host and port are kept as values under one per-user
 * registry key; the constructor reads them, and checkout and closing write them back. A timer and
 * each tab switch repeat these refreshes so the display follows expiry.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using SimTecLicSigXML;
using Microsoft.Win32;
using System.Xml;

namespace SimTecLic
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// InitializeComponent must run first, because the lines after it write into controls it
        /// creates.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            // Holds the most recently constructed form in a static field, so it is reachable
            // without an instance reference.
            m_instance = this;
            // Shows the host saved by an earlier run. This is null when none was ever stored.
            textBoxLicServIP.Text = GetServerIPFromReg();
            textBoxPort.Text = GetServerPortFromReg();
            comboBoxFloatingPeriod.SelectedIndex = 0;
        }

        /// <summary>
        /// Returns the stored server host string, or null if the value is absent.
        /// </summary>
        private string GetServerIPFromReg()
        {   // see if we have an earlier defined server ip in the registry
            RegistryKey HKCU = Registry.CurrentUser;
            // CreateSubKey opens the key or creates it, so rk is a usable key even on a first run
            // and GetValue cannot fail on a missing key.
            RegistryKey rk = HKCU.CreateSubKey("SOFTWARE\\DordaTro\\CCS License");
            return (string)rk.GetValue("LicSrvIP");
        }

        /// <summary>
        /// Returns the stored port as text, using 5050 when no Port value exists yet.
        /// </summary>
        private string GetServerPortFromReg()
        {   // we store the license server port as a valid value in the registry
            RegistryKey HKCU = Registry.CurrentUser;
            RegistryKey rk = HKCU.CreateSubKey("SOFTWARE\\DordaTro\\CCS License");
            // This default is only returned, not written, so the registry stays unchanged until
            // SetPortToReg runs.
            int defPort = 5050;
            return Convert.ToString(rk.GetValue("Port", defPort));
        }

        /// <summary>
        /// Saves the host exactly as typed, whether it is an IP or a name, not the resolved
        /// address.
        /// </summary>
        private void SetServerIPToReg(string serverStr)
        {
            RegistryKey HKCU = Registry.CurrentUser;
            RegistryKey rk = HKCU.CreateSubKey("SOFTWARE\\DordaTro\\CCS License");
            rk.SetValue("LicSrvIP", serverStr);
        }

        /// <summary>
        /// Stores the port as a string value, exactly as typed, without any check that it is
        /// numeric.
        /// </summary>
        private void SetPortToReg(string portStr)
        {
            RegistryKey HKCU = Registry.CurrentUser;
            RegistryKey rk = HKCU.CreateSubKey("SOFTWARE\\DordaTro\\CCS License");
            rk.SetValue("Port", portStr);
        }

        /// <summary>
        /// GetUserNameEx fills userName and returns nonzero on success. userNameSize carries the
        /// buffer size in and the written length out.
        /// </summary>
        [DllImport("secur32.dll", CharSet = CharSet.Auto)]
        static public extern int GetUserNameEx(int nameFormat, StringBuilder userName, ref int userNameSize);

        /// <summary>
        /// Numeric name formats passed to GetUserNameEx. Only NameDisplay is used here.
        /// </summary>
        private enum EXTENDED_NAME_FORMAT
        {
            NameUnknown = 0,
            NameFullyQualifiedDN = 1,
            NameSamCompatible = 2,
            NameDisplay = 3,
            NameUniqueId = 6,
            NameCanonical = 7,
            NameUserPrincipal = 8,
            NameCanonicalEx = 9,
            NameServicePrincipal = 10,
            NameDnsDomain = 12
        }

        /// <summary>
        /// Tries the display name from GetUserNameEx. It falls back to Environment.UserName when
        /// the call returns zero or throws, and it returns null on a non-NT platform.
        /// </summary>
        private static string GetUserFullName()
        {
            try
            {   // only needed on Windows
                // The P/Invoke into secur32.dll exists only on Windows NT-family systems, so other
                // platforms return null before the call.
                if (Environment.OSVersion.Platform != PlatformID.Win32NT)
                    return null;
                StringBuilder userName = new StringBuilder(1024);
                // The size starts at the buffer capacity of 1024, which tells the API how much
                // room it may fill.
                int size = userName.Capacity;
                            
                if (GetUserNameEx((int)EXTENDED_NAME_FORMAT.NameDisplay, userName, ref size) != 0)
                {   // known user   DOMAIN\USER?
                    string[] names = userName.ToString().Split(new char[] { '\\' });                    
                    // Split always yields at least one element, so index 0 is safe. A name with no
                    // backslash is returned whole.
                    return names[0];    // take the part before any backslash
                }
            }
            catch
            {   // could not get the DOMAIN\DOMAIN or local user
                return Environment.UserName;    // if that fails take the login name                
            }
            // if we did not catch before... return the logon user
            return Environment.UserName;    // if that fails take the login name                
        }

        /// <summary>
        /// Shared license object for all tabs. Its loaded file, fields and valid flag persist
        /// between handler calls, so each handler sees what the previous one left.
        /// </summary>
        cSimTecLicSigXML m_licensing = new cSimTecLicSigXML();
        /// <summary>
        /// Path picked in the load dialog. button_StoreActivate_Click copies from it, so it is set
        /// only after a load that left the license valid.
        /// </summary>
        private string m_originalLicenseFile;

        /// <summary>
        /// Replaces, not appends, the text of the first tab's information label.
        /// </summary>
        private void writeLog(string msg)
        {
            label_CurLicenseInfo.Text = msg;
        }

        /// <summary>
        /// Loads the license through the parameterless LoadLicenseFile, shows the verification text
        /// or a not-found message, and returns the same text so callers can show it in a second
        /// label.
        /// </summary>
        private string RefreshCurrentLicenseInfo()
        {
            // Stays unchanged when loading fails, so the label and the return value agree.
            string licMsg = "No License file found.";
            if (m_licensing.LoadLicenseFile())
            {
                licMsg = VerfiyLicense();
                writeLog(licMsg);
            }
            else
            {
                writeLog(licMsg);
            }
            return licMsg;
        }

        /// <summary>
        /// Same as the parameterless overload, but it loads an explicit path and returns nothing.
        /// </summary>
        private void RefreshCurrentLicenseInfo(string licFile)
        {
            if (m_licensing.LoadLicenseFile(licFile))
            {
                writeLog(VerfiyLicense());
            }
            else
            {
                writeLog("No License file found.");
            }
        }

        /// <summary>
        /// The license is loaded before UpdateValidityStatus, because that method reads
        /// m_licensing.valid and IsFloating from the freshly loaded state.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            RefreshCurrentLicenseInfo();
            UpdateValidityStatus();

            // May be null on non-NT platforms. The required-username check on tab 2 then stops the
            // request.
            textBox_UserName.Text = GetUserFullName();
        }

    #region tab 2
        /// <summary>
        /// Copies the form fields into m_licensing and turns the chosen duration into an absolute
        /// expiry date. It then asks for a path and writes the request file there. Cancelling the
        /// dialog writes nothing.
        /// </summary>
        private void button_SaveRequestFile_Click(object sender, EventArgs e)
        {
            // Fills the computer fields if the tab has not yet painted them, so the request never
            // goes out with an empty SID.
            if (textBox_ComputerSID.Text == "")
               	get_computer_sid();
            // The username is the only field enforced. The company name may stay empty.
            if (textBox_UserName.Text == "")
            {
                MessageBox.Show("Please enter your username.");
                return;
            }
            m_licensing.CompanyName = textBox_CompanyName.Text;
            m_licensing.UserName = textBox_UserName.Text;
            m_licensing.ComputerSID = textBox_ComputerSID.Text;
            m_licensing.ComputerName = textBox_ComputerName.Text;

            DateTime date = DateTime.Now;
            // Maps the combo index to a date offset from now. For example, index 2 gives now plus
            // three calendar months, with AddMonths clamping the day to the target month's length.
            switch (comboBox_Duration.SelectedIndex)
            {
                case 0:
                    date = date.AddDays(7);
                    break;
                case 1:
                    date = date.AddMonths(1);
                    break;
                case 2:
                    date = date.AddMonths(3);
                    break;
                case 3:
                    date = date.AddMonths(6);
                    break;
                case 4:
                    date = date.AddYears(1);
                    break;
                // The "unlimited" entry is expressed as ten years from now, since the request
                // carries a concrete date.
                case 5:
                    date = date.AddYears(10);
                    break;
                // Covers -1, meaning nothing selected, so an untouched combo requests one week.
                default:
                    date = date.AddDays(7);
                    break;

            }

            m_licensing.Expiration = date;

            // Suggests a default name that includes the user, such as "LicenceRq Anna.xml" for
            // user Anna.
            saveFileDialog1.FileName = "LicenceRq " + m_licensing.UserName + ".xml";

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                m_licensing.RequestFileName = saveFileDialog1.FileName;
                // The success message appears only when SaveRequestFile reports true. A false
                // result leaves the label unchanged.
                if (m_licensing.SaveRequestFile())
                {
                    writeLog("File saved as " + m_licensing.RequestFileName);
                }
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start("mailto:license-requests@vendor.example");
        }

        public static Form1 m_instance;
        /// <summary>
        /// Refreshes both read-only computer fields from m_licensing. It is called on demand and on
        /// every paint of tab 2.
        /// </summary>
        private void get_computer_sid()
        {
            textBox_ComputerName.Text = m_licensing.getComputerName();
            textBox_ComputerSID.Text = m_licensing.getComputerSID();
        }

        private void button_computersid_Click(object sender, EventArgs e)
        {
            get_computer_sid();
        }

        /// <summary>
        /// Runs on every repaint of the tab, so the two fields always show the current values, even
        /// after the user edits them.
        /// </summary>
        private void tabPage2_Paint(object sender, PaintEventArgs e)
        {
            get_computer_sid();
        }

        /// <summary>
        /// Reports only whether isSimTecRunning is true. Despite the handler name, nothing is
        /// checked in.
        /// </summary>
        private void button_license_checkin_Click(object sender, EventArgs e)
        {
            if (m_licensing.isSimTecRunning())
                label_simtec_info.Text = "Running";
            else
                label_simtec_info.Text = "Not Running";
        }
    #endregion
    #region tab 3
        /// <summary>
        /// Runs isValid, then reads LicenseState and builds a message that starts with the file
        /// name. A valid license that IsLicenseACopy flags is reported as not for this machine.
        /// </summary>
        private string VerfiyLicense()
        {
            m_licensing.isValid();
            cSimTecLicSigXML.ValidationResult state = m_licensing.LicenseState;

            if (state == cSimTecLicSigXML.ValidationResult.vrLisenceValid)
            {
                // Checked only after a valid signature, so a copied file shows the machine message
                // rather than a signature error.
                if (m_licensing.IsLicenseACopy())
                {
                    state = cSimTecLicSigXML.ValidationResult.vrLicenseNotForThisMachine;
                }
            }

            // The header line is always present, so even an error message names the file.
            string a = "";
            a = "File " + m_licensing.LicenseFileName + Environment.NewLine;

            switch (state)
            {
                case cSimTecLicSigXML.ValidationResult.vrLisenceValid:
                    if (m_licensing.IsFloating())
                    {   // we have a floating license and need to add some info
                        a += "Expiration: " + m_licensing.Expiration.ToString("yyyy-MM-d") + Environment.NewLine +
                             "Registered to: " + m_licensing.UserName + Environment.NewLine +
                             "Computer: " + m_licensing.ComputerName + Environment.NewLine +
                             "Server: " + m_licensing.ServerURI;
                    }
                    else
                    {   // not floating so we just make the final printout
                        a += "Expiration: " + m_licensing.Expiration.ToString("yyyy-MM-d") + Environment.NewLine +
                             "Registered to: " + m_licensing.UserName + Environment.NewLine +
                             "Computer: " + m_licensing.ComputerName + Environment.NewLine;
                    }
                    break;
                case cSimTecLicSigXML.ValidationResult.vrSignatureVerificationFailure:
                    a += "License contains a invalid signature! Please request a new license.";
                    break;

                case cSimTecLicSigXML.ValidationResult.vrPublicKeyImportError:

                    a += "ERROR: could not import public key.";
                    break;

                case cSimTecLicSigXML.ValidationResult.vrNoSignature:
                    a += "License contains no signature! Please request a new license.";
                    break;

                case cSimTecLicSigXML.ValidationResult.vrLicenseLoadingError:
                    a += "The license file could not be loaded.";
                    break;

                case cSimTecLicSigXML.ValidationResult.vrLicenseInvalid:
                    a += "Your license expired on " + m_licensing.Expiration.ToString("yyyy-MM-d") + ". Please request a new license.";
                    break;

                case cSimTecLicSigXML.ValidationResult.vrLicenseExpired:
                    a += "Your license has expired. Please request a new license.";
                    break;

                case cSimTecLicSigXML.ValidationResult.vrLicenseNotForThisMachine:
                    a += "Your license is not valid. Please request a new license.";
                    break;

                // Any state not listed above throws. Adding a ValidationResult member requires a
                // case here.
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return a;
        }
        /// <summary>
        /// Refuses to replace a floating license that has not expired. Otherwise it loads the
        /// chosen file, copies it into the user's application-data folder, records that path in the
        /// registry, and enables the store button only when the license is valid.
        /// </summary>
        private void button_LoadLicenseFile_Click(object sender, EventArgs e)
        {
            // A checked-out floating license must be checked in first. The message box only offers
            // OK, so the switch to the floating tab always happens.
            if ((m_licensing.IsFloating()) && (!m_licensing.HasExpired()))
            {   // we have a floating license in use, we should not allow overwrite
				if (MessageBox.Show(this, "You have a floating license checked out.\r\nYou have to check in that license to proceed", "License information", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Information) == DialogResult.OK)
                    tabControl1.SelectTab(tabPage4);  // switch to that page for convenience
                return;
            }
			
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string sourceFile = openFileDialog1.FileName;
                if (m_licensing.LoadLicenseFile(openFileDialog1.FileName))
                {
                    // make a local copy of the license file in the user directory
                    string licenseFile = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\DordaTro\\nodeLicense.xml";
                    // CreateDirectory on the parent folder is needed on a first run, because
                    // File.Copy fails when the target directory is missing.
                    if (!Directory.Exists(Path.GetDirectoryName(licenseFile)))
                    {
                        // the application path does not exits, create it 
                        Directory.CreateDirectory(Path.GetDirectoryName(licenseFile));
                    }
                    // Copies the source the user picked, not m_licensing's in-memory data. Passing
                    // true replaces an earlier imported license.
                    File.Copy(sourceFile, licenseFile, true);          // if the file exists, overwrite it

                    // store the file name in the registry for other mechanisms to use
                    m_licensing.SaveLicenseFilenameToRegistry(licenseFile);
                    // Reloads through the registry path just written, so both labels show the
                    // installed copy.
                    label_LicenseState.Text = RefreshCurrentLicenseInfo();
                }
                else
                {
                    label_LicenseState.Text = "Error: no valid license file!";
                }

                // The valid flag is left by the isValid call inside VerfiyLicense. A failed load
                // leaves it as it was before.
                if (m_licensing.valid == true)
                {
                    button_StoreActivate.Enabled = true;
                    m_originalLicenseFile = openFileDialog1.FileName;
                }
                else
                {
                    button_StoreActivate.Enabled = false;
                }
            }
        }
        /// <summary>
        /// Copies the remembered original file to a user-chosen location, registers that location,
        /// and refreshes. A failed copy stops before the registry is touched.
        /// </summary>
        private void button_StoreActivate_Click(object sender, EventArgs e)
        {
            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string licenseFile = saveFileDialog1.FileName;
                try
                {
                    // Uses m_originalLicenseFile, so this depends on an earlier successful load on
                    // this tab.
                    File.Copy(m_originalLicenseFile, licenseFile, true);          // if the file exists, overwrite it
                }
                catch (Exception)
                {
                    label_LicenseState.Text = "Error, could not safe file";
                    return;
                }

                // save the name of the file for other application

                 m_licensing.SaveLicenseFilenameToRegistry(licenseFile);

                // The returned text is ignored here. Only the first tab's label is updated.
                RefreshCurrentLicenseInfo();      
            }
        }
        private void button_refreshCurLicInfo_Click(object sender, EventArgs e)
        {
            label_CurLicenseInfo.Text = "";
            RefreshCurrentLicenseInfo();
        }
  
    #endregion
    #region tab 4
        /// <summary>
        /// Resolves the host box to an address string. The text is used as is when it already looks
        /// like an IPv4 address; otherwise the first address DNS returns is used.
        /// </summary>
        public string GetLicServIP()		
        {   // DNS lookup to check for IP address for Licensing Server
			string hostName = textBoxLicServIP.Text;
			// Fallback result, kept when the DNS lookup throws or returns no addresses.
			string IPaddrStr = m_licensing.GetLicServIP(hostName);
			if (IsIP(hostName))
			{	// if it is a valid IP address format, let's use it instead
				IPaddrStr = hostName;
			}
			else
			{
				try
				{
					// Only the first returned address is taken. The loop breaks after one pass.
					IPAddress[] IPs = Dns.GetHostAddresses(hostName);
					foreach (IPAddress ip in IPs)
					{
						IPaddrStr = ip.ToString();
						break;
					}
				}
				catch (Exception)
				{
					// On failure the user is told, and the fallback from m_licensing is returned
					// instead.
					MessageBox.Show(String.Format("Host unknown: {0}", hostName), "Error!", MessageBoxButtons.OK, MessageBoxIcon.Error);
				}

			}
			return IPaddrStr;
        }

		/// <summary>
		/// True when the text contains four dot-separated numbers in 0–255. A host name such as
		/// server01 therefore fails.
		/// </summary>
		private bool IsIP(string IP)
		{	// check for valid IP address format
			return Regex.IsMatch(IP, @"\b((25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)\.){3}(25[0-5]|2[0-4][0-9]|[01]?[0-9][0-9]?)$\b");
		}

        /// <summary>
        /// Locks the server, port, period and checkout controls while a valid floating license is
        /// held, and shows its expiry. In every other case it unlocks them, including when reading
        /// the file fails.
        /// </summary>
        private void UpdateValidityStatus()
        {
            try
            {
                // Both conditions are required. A floating license whose valid flag is false is
                // treated as none.
                if (m_licensing.IsFloating() == true && m_licensing.valid)
                {
                    XmlDocument doc = new XmlDocument();
                    RegistryKey HKCU = Registry.CurrentUser;
                    RegistryKey rk = HKCU.CreateSubKey("SOFTWARE\\DordaTro\\CCS License");
                    // Reads the license path that SaveLicenseFilenameToRegistry stored. If the
                    // value is missing, doc.Load throws and the catch below unlocks the controls.
                    string licFile = (string)rk.GetValue("File");

                    doc.Load(licFile);
                    // Uses the text of the first expires element as written in the file. If no
                    // such element exists, indexing returns null and the access throws into the
                    // catch.
                    labelValidityStatus.Text = "License checked out and valid until " + doc.GetElementsByTagName("expires")[0].InnerText;
                    label_LicenseState.Text = "";
                    // Freeze controls
                    textBoxLicServIP.Enabled = false;
                    textBoxPort.Enabled = false;
                    button_getLicense.Enabled = false;
                    buttonCheckInFloating.Enabled = true;
                    comboBoxFloatingPeriod.Enabled = false;
                }
                else
                {   // enable controls
                    labelValidityStatus.Text = "No floating license checked out";
                    // enable controls
                    textBoxLicServIP.Enabled = true;
                    textBoxPort.Enabled = true;
                    button_getLicense.Enabled = true;
                    buttonCheckInFloating.Enabled = false;
                    comboBoxFloatingPeriod.Enabled = true;
                }
            }
            catch (Exception)
            {
                labelValidityStatus.Text = "No floating license checked out";
                // enable controls
                textBoxLicServIP.Enabled = true;
                textBoxPort.Enabled = true;
                button_getLicense.Enabled = true;
                buttonCheckInFloating.Enabled = false;
                comboBoxFloatingPeriod.Enabled = true;
            }
        }

        /// <summary>
        /// Resolves the server, decides whether a checkout is allowed, saves the host and port, and
        /// requests a license for the chosen number of days under the current Windows account name.
        /// </summary>
        private void button_getLicense_Click(object sender, EventArgs e)
        {
            string IPaddrStr = GetLicServIP();
            bool doCheckOut = false;		// We only want to do the check out once, otherwise we get an exception in PRG
			// No valid license means checkout proceeds directly. A valid license only proceeds if
			// it is node-locked and the user agrees to switch; an existing valid floating license
			// blocks a second checkout.
			if (IsIP(IPaddrStr) && !m_licensing.valid)
				doCheckOut = true;
			else if (IsIP(IPaddrStr) && m_licensing.valid)
			{	// ok, we have a node locked license, and want to go to a floating license, let's ask the user
				if (!m_licensing.IsFloating())
				{	// ok, the license on this machine is a node locked license, but we'd like a floating
					if (MessageBox.Show(this, "You have a valid node locked license.\r\nDo you want to change this to a floating license?", "Change license model?", System.Windows.Forms.MessageBoxButtons.YesNo, System.Windows.Forms.MessageBoxIcon.Question) == DialogResult.Yes)
					{
						doCheckOut = true;
					}
				}
			}
			if (doCheckOut)
			{
				// Clears the flag so the state read after GetLicense reflects only the new
				// checkout.
				m_licensing.valid = false; // always start checkout with an invalid license
				m_licensing.ServerURI = GetServerURI(IPaddrStr);
				SetServerIPToReg(textBoxLicServIP.Text);
                SetPortToReg(textBoxPort.Text);
				// The period is index plus one, so index 0 requests 1 day and index 6 requests 7
				// days.
				if (m_licensing.GetLicense(comboBoxFloatingPeriod.SelectedIndex + 1, System.Security.Principal.WindowsIdentity.GetCurrent().Name , "Company1"))
				{
					label_LicenseState.Text = VerfiyLicense();
					UpdateValidityStatus();
					RefreshCurrentLicenseInfo();
				}
			}
        }

        private void buttonCheckInFloating_Click(object sender, EventArgs e)
        {
            // Any exception from the check-in path is written to the console only, leaving the
            // form unchanged.
            try
            {
                // Check-in is refused while isSimTecRunning reports true.
                if (!m_licensing.isSimTecRunning())
                {

                    string IPaddrStr = GetLicServIP();

                    string response = m_licensing.CheckInLicense(System.Security.Principal.WindowsIdentity.GetCurrent().Name, GetServerURI(IPaddrStr), m_licensing);

                    // A null response is treated as the server not answering. Any other string
                    // counts as success, and local cleanup follows.
                    if (response != null)
                    {
                        CheckIn();
                    }
                    else
                    {
                        // On Yes, the local license is removed even though the server never
                        // confirmed the check-in.
                        int result = (int)MessageBox.Show("The server is not responding. Do you want to check in your license anyway?",
                                            "Check in",
                                            MessageBoxButtons.YesNo,
                                            MessageBoxIcon.Question);

                        if (result == (int)DialogResult.Yes)
                        {
                            CheckIn();
                        }
                    }
                }
                else
                {
                    MessageBox.Show("One or more JalneVio applications are running. Close them before trying check in your license again.");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine("Check In Exception: {0}", ex.Message);
            }
        }

        private string GetServerURI(string ipAddress)
        {   // we need to add some extra info to the url for the server requests
            return "http://" + ipAddress + ":" + textBoxPort.Text + "/";
        }

        /// <summary>
        /// Drops the floating license locally: it deletes the file, clears the valid flag, then
        /// refreshes both displays so the controls unlock.
        /// </summary>
        private void CheckIn()
        {
            string path = Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData) + "\\DordaTro\\license.xml";
            FileInfo fi = new FileInfo(path);
            // FileInfo.Delete does nothing if the file is absent, so repeated check-ins do not
            // throw here.
            fi.Delete();
            m_licensing.valid = false;
            RefreshCurrentLicenseInfo();
            UpdateValidityStatus();
            label_LicenseState.Text = "No valid license file loaded.";
        }
		private void button_OK_Click(object sender, EventArgs e)
		{
			Close();
		}


        /// <summary>
        /// Fires at the interval set on updateTimer. After expiry, every tick recomputes the
        /// status; on the floating tab, index 3, it refreshes again each tick.
        /// </summary>
        private void updateTimer_Tick(object sender, EventArgs e)
        {   // update form every 5 seconds
            if (m_licensing.HasExpired())
            {   // when a floating license has expired, we need to refresh
                UpdateValidityStatus();
                writeLog(VerfiyLicense());
            }

            // we only do this if we are on the license check out page...
            if (tabControl1.SelectedIndex == 3)
                UpdateValidityStatus();
        }

        /// <summary>
        /// Reloads the license from disk on every tab switch, so changes made by other processes
        /// appear.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            RefreshCurrentLicenseInfo();
            UpdateValidityStatus();
        }

        /// <summary>
        /// Writes back the host and port as they stand at closing, whether or not a checkout used
        /// them.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            // must set this here since the settings get lost otherwise
            SetServerIPToReg(textBoxLicServIP.Text);
            SetPortToReg(textBoxPort.Text);
        }
    #endregion
    }
}
