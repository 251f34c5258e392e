/*
 * Keeps the SimSocket settings and bridge list in memory and reads them from or writes them to a
 * single XML file. The constructor parses the file once and records success in IsLoaded. Callers
 * then change properties and the bridge collection and call TrySave, which rebuilds the whole file
 * from the current state. Nothing is re-read after construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace SimSocketConfigurator
{
    public class XmlDataStore : IDataStore
    {
        /// <summary>
        /// The same path is used for loading and for every save.
        /// </summary>
        private string _path;

        public bool IsLoaded { get; set; }
        public bool UseBridge { get; set; }
        public bool UseBridgeUdpFilter { get; set; }
        public bool RunBridgeInBackground { get; set; }
        public bool UseTcpHint { get; set; }
        /// <summary>
        /// The limits are kept as raw strings; they are neither parsed nor range-checked here, and
        /// they are written back exactly as held.
        /// </summary>
        public string MaxSockets { get; set; } = "1000";
        public string MaxMulticastSockets { get; set; } = "500";
        public string MaxMulticastGroups { get; set; } = "500";
        public string SocketBufferSize { get; set; } = "65535";
        public string MaxDhcpTableSize { get; set; } = "2000";

        /// <summary>
        /// The live collection handed out by GetBridges and serialised by TrySave.
        /// </summary>
        private ICollection<Bridge> _bridges = new List<Bridge>();

        public XmlDataStore(string path)
        {
            _path = path;

            // IsLoaded is false when the file cannot be opened or parsed, its root is not
            // SimSocket, or a flag is neither true nor false. Only in that case are the defaults
            // below applied. The limits start at their defaults, which a file that leaves one out
            // keeps; none is read before a failure.
            try
            {
                IsLoaded = TryParseXml(path);
            }
            catch (FormatException)
            {
                IsLoaded = false;
            }

            if (!IsLoaded)
            {
                UseBridge = false;
                // UseBridgeUdpFilter is the only flag that defaults to true.
                UseBridgeUdpFilter = true;
                RunBridgeInBackground = false;
                UseTcpHint = false;
                // The list is replaced rather than cleared, so a collection obtained earlier is
                // not the one used afterwards.
                _bridges = new List<Bridge>();
            }
        }

        private bool TryParseXml(string path)
        {
            XDocument doc = null;
            XElement root = null;

            try
            {
                // Prohibiting DTDs and clearing the resolver keeps any DTD or external entity from
                // being processed. A file containing a DOCTYPE throws and counts as a load
                // failure.
                var settings = new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null };
                using (var reader = XmlReader.Create(path, settings))
                {
                    doc = XDocument.Load(reader);
                }
                root = doc.Element("SimSocket");
            }
            catch
            {
                return false;
            }

            if (root == null)
            {
                return false;
            }

            // Each attribute is optional and is only applied when present. The bool text is
            // matched case-insensitively, so "True" and "false" both parse.
            if (root.Attributes("UseBridge").Count() > 0)
            {
                UseBridge = Convert.ToBoolean(root.Attribute("UseBridge").Value);
            }

            if (root.Attributes("UseBridgeUdpFilter").Count() > 0)
            {
                UseBridgeUdpFilter = Convert.ToBoolean(root.Attribute("UseBridgeUdpFilter").Value);
            }

            if (root.Attributes("RunBridgeInBackground").Count() > 0)
            {
                RunBridgeInBackground = Convert.ToBoolean(root.Attribute("RunBridgeInBackground").Value);
            }

            if (root.Attributes("UseTcpHint").Count() > 0)
            {
                UseTcpHint = Convert.ToBoolean(root.Attribute("UseTcpHint").Value);
            }

            if (root.Attributes("MaxSockets").Count() > 0)
            {
                MaxSockets = root.Attribute("MaxSockets").Value;
            }

            if (root.Attributes("MaxMulticastGroups").Count() > 0)
            {
                MaxMulticastGroups = root.Attribute("MaxMulticastGroups").Value;
            }

            if (root.Attributes("MaxMulticastSockets").Count() > 0)
            {
                MaxMulticastSockets = root.Attribute("MaxMulticastSockets").Value;
            }

            if (root.Attributes("SocketBufferSize").Count() > 0)
            {
                SocketBufferSize = root.Attribute("SocketBufferSize").Value;
            }

            if (root.Attributes("MaxDhcpTableSize").Count() > 0)
            {
                MaxDhcpTableSize = root.Attribute("MaxDhcpTableSize").Value;
            }

            _bridges =   (from bridge in doc.Descendants("Bridge")
                            select new Bridge()
                            {
                                Ip = bridge.Elements("Ip").Count() > 0 ? bridge.Element("Ip").Value : "0.0.0.0",
                                IpNet = bridge.Elements("IpNet").Count() > 0 ? bridge.Element("IpNet").Value : "1",
                                Direction = bridge.Elements("Direction").Count() > 0 ? bridge.Element("Direction").Value : "Both"
                            }).ToList();

            return true;
        }

        /// <summary>
        /// Returns the internal list itself, so edits made through it are what TrySave writes.
        /// </summary>
        public ICollection<Bridge> GetBridges()
        {
            return _bridges;
        }

        public void AddBridge(Bridge bridge)
        {
            _bridges.Add(bridge);
        }

        public void RemoveBridge(Bridge bridge)
        {
            _bridges.Remove(bridge);
        }

        public void RemoveAllBridges()
        {
            _bridges.Clear();
        }

        /// <summary>
        /// Writes all flags, limits and bridges. The bools are serialised as lowercase "true" or
        /// "false", which the load path reads back. Bridges are nested directly under the root
        /// element.
        /// </summary>
        public bool TrySave()
        {
            try
            {
                var xDoc = new XDocument(
                        new XElement("SimSocket",
                            new XAttribute("UseBridge", UseBridge),
                            new XAttribute("UseBridgeUdpFilter", UseBridgeUdpFilter),
                            new XAttribute("RunBridgeInBackground", RunBridgeInBackground),
                            new XAttribute("UseTcpHint", UseTcpHint),
                            new XAttribute("MaxSockets", MaxSockets),
                            new XAttribute("MaxMulticastGroups", MaxMulticastGroups),
                            new XAttribute("MaxMulticastSockets", MaxMulticastSockets),
                            new XAttribute("SocketBufferSize", SocketBufferSize),
                            new XAttribute("MaxDhcpTableSize", MaxDhcpTableSize),
                            _bridges.Select(b => new XElement("Bridge",
                                                new XElement("Ip", b.Ip),
                                                new XElement("IpNet", b.IpNet),
                                                new XElement("Direction", b.Direction)))));

                // Replaces the whole file. Any failure, such as no write access or a missing
                // folder, is reported only as false.
                xDoc.Save(_path);
            }
            catch
            {
                return false;
            }

            return true;
        }
    }
}
