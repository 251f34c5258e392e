using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.Xml;
using System.Xml;
using Microsoft.Win32;
using SimTecLicSigXML;
using Xunit;

namespace Tests
{
    public class SimTecLicTests
    {
        static string Temp(string name)
        {
            return Path.Combine(Path.GetTempPath(), "simteclic-" + name + ".xml");
        }

        // Tab 2: the fields as Form1 sets them, saved to the chosen file.
        static void SaveRequest(string file, DateTime expiration)
        {
            cSimTecLicSigXML lic = new cSimTecLicSigXML();
            lic.CompanyName = "Company1";
            lic.UserName = "user1";
            lic.ComputerSID = lic.getComputerSID();
            lic.ComputerName = lic.getComputerName();
            lic.Expiration = expiration;
            lic.RequestFileName = file;
            Assert.True(lic.SaveRequestFile());
        }

        [Fact]
        public void RequestFileHoldsTheTypedFields()
        {
            string file = Temp("request");
            SaveRequest(file, new DateTime(2031, 3, 5));
            XmlDocument doc = new XmlDocument();
            doc.Load(file);
            XmlElement root = doc.DocumentElement;
            cSimTecLicSigXML lic = new cSimTecLicSigXML();
            Assert.Equal("Company1", root["company"].InnerText);
            Assert.Equal("user1", root["user"].InnerText);
            Assert.Equal(lic.getComputerName(), root["computer"].InnerText);
            Assert.Equal(lic.getComputerSID(), root["sid"].InnerText);
            Assert.NotEqual("", root["sid"].InnerText);
            Assert.Equal("2031-03-05", root["expires"].InnerText);
        }

        [Fact]
        public void UnsignedLicenseHasNoSignature()
        {
            string file = Temp("unsigned");
            SaveRequest(file, DateTime.Now.AddYears(1));
            cSimTecLicSigXML lic = new cSimTecLicSigXML();
            Assert.True(lic.LoadLicenseFile(file));
            Assert.False(lic.isValid());
            Assert.Equal(cSimTecLicSigXML.ValidationResult.vrNoSignature, lic.LicenseState);
        }

        [Fact]
        public void LicenseSignedWithAnotherKeyIsRejected()
        {
            // A sound license for this computer, signed with a key made here and carrying it along.
            string file = Temp("signed");
            SaveRequest(file, DateTime.Now.AddYears(1));
            XmlDocument doc = new XmlDocument();
            doc.PreserveWhitespace = true;
            doc.Load(file);
            using (RSACryptoServiceProvider key = new RSACryptoServiceProvider(2048))
            {
                SignedXml signer = new SignedXml(doc);
                signer.SigningKey = key;
                Reference reference = new Reference("");
                reference.AddTransform(new XmlDsigEnvelopedSignatureTransform());
                signer.AddReference(reference);
                signer.KeyInfo = new KeyInfo();
                signer.KeyInfo.AddClause(new RSAKeyValue(key));
                signer.ComputeSignature();
                doc.DocumentElement.AppendChild(doc.ImportNode(signer.GetXml(), true));
            }
            doc.Save(file);
            XmlDocument check = new XmlDocument();
            check.PreserveWhitespace = true;
            check.Load(file);
            SignedXml verifier = new SignedXml(check);
            verifier.LoadXml((XmlElement)check.GetElementsByTagName("Signature", SignedXml.XmlDsigNamespaceUrl)[0]);
            Assert.True(verifier.CheckSignature());

            cSimTecLicSigXML lic = new cSimTecLicSigXML();
            Assert.True(lic.LoadLicenseFile(file));
            Assert.False(lic.isValid());
            Assert.False(lic.valid);
            Assert.Equal(cSimTecLicSigXML.ValidationResult.vrPublicKeyImportError, lic.LicenseState);
        }

        [Fact]
        public void MissingLicenseFileDoesNotLoad()
        {
            string file = Temp("missing");
            File.Delete(file);
            RegistryKey rk = Registry.CurrentUser.CreateSubKey("SOFTWARE\\DordaTro\\CCS License");
            object old = rk.GetValue("File");
            cSimTecLicSigXML lic = new cSimTecLicSigXML();
            try
            {
                lic.SaveLicenseFilenameToRegistry(file);
                Assert.False(lic.LoadLicenseFile());
            }
            finally
            {
                if (old == null)
                    rk.DeleteValue("File", false);
                else
                    rk.SetValue("File", old);
            }
            Assert.False(lic.isValid());
            Assert.Equal(cSimTecLicSigXML.ValidationResult.vrLicenseLoadingError, lic.LicenseState);
        }

        [Fact]
        public void CheckoutFromTheStandInServerIsRefused()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string exe = Path.Combine(Path.GetDirectoryName(typeof(SimTecLicTests).Assembly.Location), "LicenseServer.exe");
            ProcessStartInfo psi = new ProcessStartInfo("mono", "\"" + exe + "\" " + port);
            psi.UseShellExecute = false;
            psi.RedirectStandardOutput = true;
            Process server = Process.Start(psi);
            try
            {
                Assert.NotNull(server.StandardOutput.ReadLine());   // written once it listens
                cSimTecLicSigXML lic = new cSimTecLicSigXML();
                lic.valid = false;
                lic.ServerURI = "http://127.0.0.1:" + port + "/";
                Assert.False(lic.GetLicense(1, "user1", "Company1"));
                Assert.False(lic.valid);
                Assert.False(File.Exists(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DordaTro", "license.xml")));
            }
            finally
            {
                server.Kill();
                server.WaitForExit();
            }
        }
    }
}
