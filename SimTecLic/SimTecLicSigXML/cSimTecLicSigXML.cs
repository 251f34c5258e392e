using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Security.Principal;
using System.Xml;
using Microsoft.Win32;
using SimTecLic;

namespace SimTecLicSigXML
{
    /// <summary>
    /// A license is a signed XML file ("SigXML"): a "license" element holding company, user, computer,
    /// sid and expires (and server for a floating license), with an enveloped XML signature made
    /// with the product's private key. A request file is the same element, unsigned.
    /// </summary>
    public class cSimTecLicSigXML
    {
        public enum ValidationResult
        {
            vrLisenceValid,
            vrSignatureVerificationFailure,
            vrPublicKeyImportError,
            vrNoSignature,
            vrLicenseLoadingError,
            vrLicenseInvalid,
            vrLicenseExpired,
            vrLicenseNotForThisMachine
        }

        // The product's public key (RSA, XML form) that licenses are verified against. This project
        // does not have it, so it stays empty: importing it fails and no license validates here.
        private const string ProductPublicKey = "";

        private const string RegKey = "SOFTWARE\\DordaTro\\CCS License";

        private XmlDocument m_doc;
        private bool m_floating;

        public ValidationResult LicenseState = ValidationResult.vrLicenseLoadingError;
        public bool valid;

        public string LicenseFileName;
        public DateTime Expiration;
        public string UserName;
        public string CompanyName;
        public string ComputerName;
        public string ComputerSID;
        public string ServerURI;
        public string RequestFileName;

        /// <summary>Loads the license file the registry names (value "File").</summary>
        public bool LoadLicenseFile()
        {
            string file = (string)Registry.CurrentUser.CreateSubKey(RegKey).GetValue("File");
            return file != null && LoadLicenseFile(file);
        }

        /// <summary>Reads a license file; whether it is valid is isValid's part.</summary>
        public bool LoadLicenseFile(string path)
        {
            m_doc = null;
            m_floating = false;
            valid = false;
            LicenseState = ValidationResult.vrLicenseLoadingError;
            LicenseFileName = path;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.PreserveWhitespace = true;
                doc.Load(path);
                XmlElement root = doc.DocumentElement;
                CompanyName = Field(root, "company");
                UserName = Field(root, "user");
                ComputerName = Field(root, "computer");
                ComputerSID = Field(root, "sid");
                ServerURI = Field(root, "server");
                Expiration = XmlConvert.ToDateTime(Field(root, "expires"), XmlDateTimeSerializationMode.Local);
                m_floating = ServerURI != null;
                m_doc = doc;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private static string Field(XmlElement root, string name)
        {
            XmlNode n = root[name];
            return n == null ? null : n.InnerText;
        }

        /// <summary>Verifies the loaded license's signature against the product's key, then its expiry.</summary>
        public bool isValid()
        {
            LicenseState = Verify();
            valid = LicenseState == ValidationResult.vrLisenceValid && !IsLicenseACopy();
            return valid;
        }

        private ValidationResult Verify()
        {
            if (m_doc == null)
                return ValidationResult.vrLicenseLoadingError;
            XmlNodeList sigs = m_doc.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl);
            if (sigs.Count == 0)
                return ValidationResult.vrNoSignature;
            RSACryptoServiceProvider key = new RSACryptoServiceProvider();
            try
            {
                key.FromXmlString(ProductPublicKey);
            }
            catch (Exception)
            {
                return ValidationResult.vrPublicKeyImportError;
            }
            try
            {
                SignedXml signed = new SignedXml(m_doc);
                signed.LoadXml((XmlElement)sigs[0]);
                // Only the product's key counts, never a key the file brings along.
                if (!signed.CheckSignature(key))
                    return ValidationResult.vrSignatureVerificationFailure;
            }
            catch (CryptographicException)
            {
                return ValidationResult.vrSignatureVerificationFailure;
            }
            return HasExpired() ? ValidationResult.vrLicenseExpired : ValidationResult.vrLisenceValid;
        }

        /// <summary>True when the license was made for another computer.</summary>
        public bool IsLicenseACopy()
        {
            return ComputerSID != getComputerSID();
        }

        public bool IsFloating()
        {
            return m_doc != null && m_floating;
        }

        public bool HasExpired()
        {
            return m_doc != null && DateTime.Now > Expiration;
        }

        private XmlDocument RequestXml()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("license");
            doc.AppendChild(root);
            root.AppendChild(doc.CreateElement("company")).InnerText = CompanyName;
            root.AppendChild(doc.CreateElement("user")).InnerText = UserName;
            root.AppendChild(doc.CreateElement("computer")).InnerText = ComputerName;
            root.AppendChild(doc.CreateElement("sid")).InnerText = ComputerSID;
            root.AppendChild(doc.CreateElement("expires")).InnerText = Expiration.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
            return doc;
        }

        /// <summary>Writes the license request (the fields set by the caller) to RequestFileName.</summary>
        public bool SaveRequestFile()
        {
            try
            {
                RequestXml().Save(RequestFileName);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public string getComputerName()
        {
            return Environment.MachineName;
        }

        /// <summary>This computer's SID; where the platform has none, the machine id it keeps.</summary>
        public string getComputerSID()
        {
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                return new NTAccount(Environment.MachineName).Translate(typeof(SecurityIdentifier)).Value;
            foreach (string f in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                if (File.Exists(f))
                    return File.ReadAllText(f).Trim();
            return "";
        }

        /// <summary>Whether one of the product's programs (SimTec..., this tool aside) is running.</summary>
        public bool isSimTecRunning()
        {
            foreach (Process p in Process.GetProcesses())
                if (p.ProcessName.StartsWith("SimTec", StringComparison.OrdinalIgnoreCase) && p.ProcessName != "SimTecLic")
                    return true;
            return false;
        }

        public void SaveLicenseFilenameToRegistry(string path)
        {
            Registry.CurrentUser.CreateSubKey(RegKey).SetValue("File", path);
        }

        /// <summary>The first IPv4 address of the host, or the host as given.</summary>
        public string GetLicServIP(string host)
        {
            try
            {
                foreach (IPAddress ip in Dns.GetHostAddresses(host))
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                        return ip.ToString();
            }
            catch (Exception)
            {
            }
            return host;
        }

        private static string FloatingLicenseFile
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DordaTro", "license.xml"); }
        }

        /// <summary>
        /// Asks the license server at ServerURI for a license of the given days. A license it hands out
        /// is stored as the floating license file and made current; a refusal is shown and nothing stored.
        /// </summary>
        public bool GetLicense(int days, string user, string company)
        {
            UserName = user;
            CompanyName = company;
            ComputerName = getComputerName();
            ComputerSID = getComputerSID();
            Expiration = DateTime.Now.AddDays(days);
            string license;
            try
            {
                using (WebClient wc = new WebClient())
                    license = wc.UploadString(ServerURI + "checkout", RequestXml().OuterXml);
            }
            catch (WebException ex)
            {
                ShowStatus("checkout refused: " + ex.Message);
                return false;
            }
            string file = FloatingLicenseFile;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, license);
            SaveLicenseFilenameToRegistry(file);
            return LoadLicenseFile(file) && isValid();
        }

        /// <summary>Hands the license back to the server; null when the server does not answer.</summary>
        public string CheckInLicense(string user, string serverUri, cSimTecLicSigXML licensing)
        {
            try
            {
                using (WebClient wc = new WebClient())
                    return wc.UploadString(serverUri + "checkin?user=" + Uri.EscapeDataString(user), licensing.RequestXml().OuterXml);
            }
            catch (WebException ex)
            {
                if (ex.Response == null)
                    return null;
                ShowStatus("check in: " + ex.Message);
                return ((HttpWebResponse)ex.Response).StatusDescription;
            }
        }

        // Tab 4's status label (hidden until then) shows the server's answer.
        private static void ShowStatus(string msg)
        {
            Form1 form = Form1.m_instance;
            if (form == null)
                return;
            form.statusLabel.Text = "Status: " + msg;
            form.statusLabel.Visible = true;
        }
    }
}
