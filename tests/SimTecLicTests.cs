/*
 * Drives the license form Form1 through its controls, looked up by name with IotoolTests.Get. The
 * tests cover writing a license request, importing license files, the missing-license state and a
 * license checkout from a local server. The constructor points the registry File value at a file
 * that does not exist before creating the form. Dispose restores the three registry values and the
 * copied license file as they were, deleting any that did not exist before. Dialogs are answered
 * by helpers from other test classes, so the button handlers run without user input.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Windows.Forms;
using System.Xml;
using Microsoft.Win32;
using SimTecLic;
using Xunit;

namespace Tests
{
    // Form1 (under Xvfb) started with no license file; what its handlers write is put back.
    public class SimTecLicTests : IDisposable
    {
        /// <summary>
        /// CreateSubKey opens the key under the current user, or creates it if absent.
        /// </summary>
        private static readonly RegistryKey Key = Registry.CurrentUser.CreateSubKey("SOFTWARE\\DordaTro\\CCS License");
        private static readonly string[] Values = { "File", "LicSrvIP", "Port" };
        private static readonly string Copy = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\DordaTro\\nodeLicense.xml";
        /// <summary>
        /// Field initializers run before the constructor body, so the old values are captured
        /// before File is overwritten.
        /// </summary>
        private readonly object[] old = Array.ConvertAll(Values, v => Key.GetValue(v));
        private readonly byte[] oldCopy = File.Exists(Copy) ? File.ReadAllBytes(Copy) : null;
        /// <summary>
        /// A fresh temporary directory per test instance holds the request and license files;
        /// Dispose deletes it.
        /// </summary>
        private readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "simteclic-" + Guid.NewGuid())).FullName;
        private readonly Form1 form;

        public SimTecLicTests()
        {
            // Set before the form is constructed, so the form finds no license file when it
            // starts.
            Key.SetValue("File", dir + "/missing.xml");
            form = new Form1();
            form.Show();
        }

        public void Dispose()
        {
            form.Dispose();
            for (int i = 0; i < Values.Length; i++)
                if (old[i] == null) Key.DeleteValue(Values[i], false); else Key.SetValue(Values[i], old[i]);
            if (oldCopy == null) File.Delete(Copy); else File.WriteAllBytes(Copy, oldCopy);
            Directory.Delete(dir, true);
        }

        private T Get<T>(string name) => IotoolTests.Get<T>(form, name);

        /// <summary>
        /// Selects the tab first, since PerformClick only clicks a button that can be selected,
        /// which requires it to be visible.
        /// </summary>
        private Button Tab(int index, string button)
        {
            Get<TabControl>("tabControl1").SelectedIndex = index;
            return Get<Button>(button);
        }

        // Tab 2's fields typed, saved under the name it suggests.
        private string Request()
        {
            Get<TextBox>("textBox_CompanyName").Text = "Company1";
            Get<TextBox>("textBox_UserName").Text = "user1";
            // The expiry check in RequestFileHoldsTheTypedFields expects one year from today for
            // duration index 4.
            Get<ComboBox>("comboBox_Duration").SelectedIndex = 4;
            Get<SaveFileDialog>("saveFileDialog1").InitialDirectory = dir;
            // The save dialog is answered with Save while the click handler runs.
            SimCanConfiguratorTests.Answering(Tab(1, "button_SaveRequestFile").PerformClick, "Save");
            // The request file is named after the user name typed above.
            return dir + "/LicenceRq user1.xml";
        }

        // Tab 3 loads the file picked in its dialog; what it then shows.
        private string Import(string file)
        {
            IotoolTests.Opening(file, Tab(2, "button_LoadLicenseFile").PerformClick);
            // After each import tested here, the activate button stays disabled.
            Assert.False(Get<Button>("button_StoreActivate").Enabled);
            return Get<Label>("label_LicenseState").Text;
        }

        [Fact]
        public void RequestFileHoldsTheTypedFields()
        {
            var doc = new XmlDocument();
            doc.Load(Request());
            XmlElement root = doc.DocumentElement;
            Assert.Equal("Company1", root["company"].InnerText);
            Assert.Equal("user1", root["user"].InnerText);
            Assert.Equal(Environment.MachineName, root["computer"].InnerText);
            Assert.NotEqual("", root["sid"].InnerText);
            Assert.Equal(DateTime.Now.AddYears(1).ToString("yyyy-MM-dd"), root["expires"].InnerText);
        }

        [Fact]
        public void UnsignedLicenseHasNoSignature()
        {
            // The request file itself is imported as a license, and it has no signature.
            Assert.EndsWith("License contains no signature! Please request a new license.", Import(Request()));
        }

        [Fact]
        public void LicenseSignedWithAnotherKeyIsRejected()
        {
            // This computer's request, signed with a key made here and carrying it along.
            string file = Request();
            // PreserveWhitespace keeps the document exactly as signed, because a whitespace change
            // would alter the digest.
            var doc = new XmlDocument { PreserveWhitespace = true };
            doc.Load(file);
            using (var key = new RSACryptoServiceProvider(2048))
            {
                var signer = new SignedXml(doc) { SigningKey = key, KeyInfo = new KeyInfo() };
                var reference = new Reference("");
                // The enveloped transform leaves the Signature element out of the digest, so the
                // signature can be appended inside the root it signs.
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signer.AddReference(reference);
                // The public key is carried in KeyInfo; the form rejects it, as the label's error
                // shows.
                signer.KeyInfo.AddClause(new RSAKeyValue(key));
                signer.ComputeSignature();
                doc.DocumentElement.AppendChild(doc.ImportNode(signer.GetXml(), true));
            }
            doc.Save(file);
            Assert.EndsWith("ERROR: could not import public key.", Import(file));
        }

        [Fact]
        public void MissingLicenseFileDoesNotLoad()
        {
            Assert.Equal("No License file found.", Get<Label>("label_CurLicenseInfo").Text);
        }

        [Fact]
        public void CheckoutFromTheStandInServerIsRefused()
        {
            // Binding port 0 on loopback lets the OS pick a free port. The port is read, then
            // released for the server to use.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LicenseServer.exe");
            // The server runs under mono with the port as its argument. Output is redirected so
            // the test can wait for its first line.
            Process server = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + port) { UseShellExecute = false, RedirectStandardOutput = true });
            try
            {
                Assert.NotNull(server.StandardOutput.ReadLine());   // written once it listens
                Get<TextBox>("textBoxLicServIP").Text = "127.0.0.1";
                Get<TextBox>("textBoxPort").Text = port.ToString();
                // Tab index 3 holds the checkout button.
                Tab(3, "button_getLicense").PerformClick();
                Assert.Contains("checkout refused: The remote server returned an error: (403)", Get<Label>("statusLabel").Text);
                Assert.Equal(dir + "/missing.xml", Key.GetValue("File"));   // no license stored
            }
            finally
            {
                // The server is killed and awaited even if an assertion fails.
                server.Kill();
                server.WaitForExit();
            }
        }
    }
}
