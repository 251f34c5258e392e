/*
 * ApplicationViewModel edits these settings by binding to the store, changes the bridge list
 * through AddBridge and RemoveBridge, and turns a false return from TrySave into an error message.
 */
using System.Collections.Generic;

namespace SimSocketConfigurator
{
    /// <summary>
    /// The settings and bridges that ApplicationViewModel edits and saves.
    /// </summary>
    public interface IDataStore
    {
        bool UseBridge { get; set; }
        bool UseBridgeUdpFilter { get; set; }
        bool RunBridgeInBackground { get; set; }
        bool UseTcpHint { get; set; }
        /// <summary>
        /// The limits are strings, so a binding can hold any text the user types.
        /// </summary>
        string MaxSockets { get; set; }
        string MaxMulticastSockets { get; set; }
        string MaxMulticastGroups { get; set; }
        string SocketBufferSize { get; set; }
        string MaxDhcpTableSize { get; set; }

        ICollection<Bridge> GetBridges();
        void AddBridge(Bridge bridge);
        void RemoveBridge(Bridge bridge);
        bool TrySave();
    }
}
