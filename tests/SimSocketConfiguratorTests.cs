/*
 * Tests XmlDataStore, which loads and saves the SimSocket settings file, and ApplicationViewModel,
 * which shows the bridges with per-field validation and provides commands to add, remove and save
 * them. Each test gets a fresh temporary directory, deleted on Dispose, and most write a
 * SimSocket.xml there before building a store or view model on it. When the file is missing or a
 * flag is malformed, the store uses default values and IsLoaded is false. Saves are checked by
 * reading the file back through a new store.
 */
using System;
using System.IO;
using System.Linq;
using SimSocketConfigurator;
using Xunit;

namespace Tests
{
    // The view model and store of the WPF SimSocket Configurator; none of these touch a WPF type.
    public class SimSocketConfiguratorTests : IDisposable
    {
        /// <summary>
        /// A GUID in the directory name gives each test instance its own directory and file.
        /// </summary>
        readonly string _dir = Path.Combine(Path.GetTempPath(), "simsocketcfg-" + Guid.NewGuid().ToString("N"));
        string FilePath => Path.Combine(_dir, "SimSocket.xml");

        public SimSocketConfiguratorTests() { Directory.CreateDirectory(_dir); }
        public void Dispose() { Directory.Delete(_dir, true); }

        /// <summary>
        /// Writes a root element with every flag and limit except RunBridgeInBackground and
        /// UseTcpHint, wrapped around the given Bridge elements. UseBridge is true, so a later read
        /// can tell the file's value from the default false.
        /// </summary>
        void WriteFile(string bridges) =>
            File.WriteAllText(FilePath, "<SimSocket UseBridge=\"true\" UseBridgeUdpFilter=\"false\" MaxSockets=\"42\" MaxMulticastSockets=\"1\" " +
                "MaxMulticastGroups=\"1\" SocketBufferSize=\"1\" MaxDhcpTableSize=\"1\">" + bridges + "</SimSocket>");

        ApplicationViewModel Start(bool admin = true, bool inUse = false)
        {
            // Admin rights and the in-use flag are set as properties. The helper then requires
            // every loaded bridge to be valid and reports a bridge's Error text if it is not.
            var vm = new ApplicationViewModel(new XmlDataStore(FilePath)) { HasAdminRights = admin, IsSimSocketInUse = inUse };
            vm.Bridges.ToList().ForEach(b => Assert.True(b.IsValid, b.Error));
            return vm;
        }

        [Fact]
        public void MissingFileGivesDefaults()
        {
            var store = new XmlDataStore(FilePath);
            Assert.False(store.IsLoaded);
            // Defaults: UseBridge false, UseBridgeUdpFilter true, RunBridgeInBackground and
            // UseTcpHint false, and the five limits as strings, with MaxSockets at 1000.
            Assert.Equal(new object[] { false, true, false, false, "1000", "500", "500", "65535", "2000" },
                new object[] { store.UseBridge, store.UseBridgeUdpFilter, store.RunBridgeInBackground, store.UseTcpHint, store.MaxSockets,
                    store.MaxMulticastSockets, store.MaxMulticastGroups, store.SocketBufferSize, store.MaxDhcpTableSize });
            Assert.Empty(store.GetBridges());
        }

        [Fact]
        public void AFlagThatIsNotTrueOrFalseGivesDefaults()
        {
            // UseTcpHint="1" is neither true nor false, so the whole file is rejected: IsLoaded is
            // false and UseBridge falls back to false even though the file says true.
            File.WriteAllText(FilePath, "<SimSocket UseBridge=\"true\" UseTcpHint=\"1\" />");
            var store = new XmlDataStore(FilePath);
            Assert.False(store.IsLoaded);
            Assert.False(store.UseBridge);
            Assert.Equal("1000", store.MaxSockets);
        }

        [Fact]
        public void AFileWithoutALimitLoadsTheDefaultAndSaves()
        {
            // Only UseBridge and MaxSockets are present. The file still counts as loaded, and the
            // absent MaxDhcpTableSize takes its default of 2000, both before and after the save.
            File.WriteAllText(FilePath, "<SimSocket UseBridge=\"true\" MaxSockets=\"42\" />");
            var store = new XmlDataStore(FilePath);
            Assert.True(store.IsLoaded);
            Assert.True(store.TrySave());
            Assert.Equal(new[] { "42", "2000" }, new[] { store.MaxSockets, store.MaxDhcpTableSize });
        }

        [Fact]
        public void SaveAndLoadRoundTrip()
        {
            var store = new XmlDataStore(FilePath);
            store.UseBridge = true; store.UseBridgeUdpFilter = false; store.RunBridgeInBackground = true; store.UseTcpHint = true;
            store.MaxSockets = "1"; store.MaxMulticastSockets = "2"; store.MaxMulticastGroups = "3"; store.SocketBufferSize = "4"; store.MaxDhcpTableSize = "5";
            // A bridge added to the store is written by TrySave along with the flags and limits
            // set above.
            store.AddBridge(new Bridge { Ip = "10.0.0.1", IpNet = "7", Direction = "In" });
            Assert.True(store.TrySave());

            var read = new XmlDataStore(FilePath);
            Assert.True(read.IsLoaded);
            Assert.Equal(new object[] { true, false, true, true, "1", "2", "3", "4", "5" },
                new object[] { read.UseBridge, read.UseBridgeUdpFilter, read.RunBridgeInBackground, read.UseTcpHint, read.MaxSockets,
                    read.MaxMulticastSockets, read.MaxMulticastGroups, read.SocketBufferSize, read.MaxDhcpTableSize });
            var bridge = read.GetBridges().Single();
            Assert.Equal(new[] { "10.0.0.1", "7", "In" }, new[] { bridge.Ip, bridge.IpNet, bridge.Direction });
        }

        [Fact]
        public void BridgeValidationRefusesEachFaultWithItsMessage()
        {
            WriteFile("<Bridge><Ip>10.0.0.1</Ip><IpNet>1</IpNet></Bridge><Bridge><Ip>10.0.0.2</Ip><IpNet>2</IpNet></Bridge>");
            var vm = Start();
            // The second bridge is the one edited. The first keeps net 1, so setting net 1 here
            // duplicates it.
            var bridge = vm.Bridges[1];

            bridge.Ip = "not an ip";
            Assert.StartsWith("Please enter a valid IP address", bridge["Ip"]);
            Assert.False(bridge.IsValid);
            bridge.Ip = "10.0.0.2";

            // Each bad value gets its own message through the indexer keyed by property name. "x"
            // fails the integer check, 1 is taken by the other bridge, and 256 is out of range.
            bridge.IpNet = "x";
            Assert.StartsWith("Please enter an integer", bridge["IpNet"]);
            bridge.IpNet = "1";
            Assert.StartsWith("Please enter an IP net not used by another bridge", bridge["IpNet"]);
            bridge.IpNet = "256";
            Assert.StartsWith("Please enter an IP net between 0 and 255", bridge["IpNet"]);

            // 255 is the top of the accepted range 0 to 255 and differs from net 1, so the bridge
            // becomes valid and Error is null.
            bridge.IpNet = "255";
            Assert.True(bridge.IsValid);
            Assert.Null(bridge.Error);
        }

        [Fact]
        public void AddEditRemoveAndSaveWriteTheFile()
        {
            WriteFile("<Bridge><Ip>10.0.0.1</Ip><IpNet>1</IpNet></Bridge>");
            var vm = Start();
            var canSaveChanged = 0;
            // Counts CanExecuteChanged events, to show that editing a bridge tells the UI to
            // recheck whether saving is allowed.
            vm.SaveCommand.CanExecuteChanged += (s, e) => canSaveChanged++;

            vm.AddBridgeCommand.Execute(null);
            var added = vm.SelectedBridge;
            Assert.Equal(2, vm.Bridges.Count);
            Assert.False(vm.SaveCommand.CanExecute(null));   // the new bridge has no IP and net yet
            // The counter is reset so it counts only the events caused by filling in the new
            // bridge.
            canSaveChanged = 0;
            added.Ip = "10.0.0.9";
            added.IpNet = "9";
            Assert.True(canSaveChanged > 0);
            Assert.True(vm.SaveCommand.CanExecute(null));
            vm.SaveCommand.Execute(null);
            // Reading the file back shows both bridges in order, the loaded one first.
            Assert.Equal(new[] { "1", "9" }, new XmlDataStore(FilePath).GetBridges().Select(b => b.IpNet));

            vm.SelectedBridge = vm.Bridges[0];
            vm.RemoveBridgeCommand.Execute(null);
            Assert.Same(added, vm.Bridges.Single());
            Assert.False(vm.RemoveBridgeCommand.CanExecute(null));
            vm.SaveCommand.Execute(null);
            Assert.Equal("9", new XmlDataStore(FilePath).GetBridges().Single().IpNet);
        }

        /// <summary>
        /// With neither admin rights nor SimSocket in use, the view model is read-only. SaveCommand
        /// reports that it cannot execute, and executing it anyway leaves the file's UseBridge
        /// true.
        /// </summary>
        [Theory]
        [InlineData(false, false)]
        public void SaveIsRefusedInReadOnlyMode(bool admin, bool inUse)
        {
            WriteFile("");
            var vm = Start(admin, inUse);
            vm.DataStore.UseBridge = false;
            Assert.False(vm.SaveCommand.CanExecute(null));
            vm.SaveCommand.Execute(null);
            Assert.True(new XmlDataStore(FilePath).UseBridge);
        }

        [Fact]
        public void FailedSaveShowsAnError()
        {
            // The store points into a directory that does not exist, so the save fails. The view
            // model reports this through ShowErrorAction with the caption Save failed, and Execute
            // returns without throwing.
            var vm = new ApplicationViewModel(new XmlDataStore(Path.Combine(_dir, "missing", "SimSocket.xml"))) { HasAdminRights = true };
            string caption = null;
            vm.ShowErrorAction = (message, c) => caption = c;
            vm.SaveCommand.Execute(null);
            Assert.Equal("Save failed", caption);
        }
    }
}
