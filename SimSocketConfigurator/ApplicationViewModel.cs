using System;
using System.Collections.ObjectModel;
using System.Linq;

namespace SimSocketConfigurator
{
    /// <summary>
    /// The main window's view model: the store with its settings, its bridges, and the commands of the
    /// window. It uses no WPF type; the window is reached only through ExitAction and ShowErrorAction.
    /// </summary>
    public class ApplicationViewModel : ObservableObject
    {
        private readonly IDataStore _dataStore;
        private bool _hasAdminRights;
        private bool _isSimSocketInUse;
        private BridgeViewModel _selectedBridge;

        public ApplicationViewModel(IDataStore dataStore)
        {
            _dataStore = dataStore;
            AddBridgeCommand = new RelayCommand(AddBridge);
            RemoveBridgeCommand = new RelayCommand(RemoveBridge, () => SelectedBridge != null);
            SaveCommand = new RelayCommand(Save, () => CanSave);
            ExitCommand = new RelayCommand(() => ExitAction?.Invoke());

            Bridges = new ObservableCollection<BridgeViewModel>();
            Bridges.CollectionChanged += (s, e) => RaisePropertyChanged("CanSave");
            foreach (var bridge in _dataStore.GetBridges())
            {
                AddBridgeViewModel(bridge);
            }
        }

        #region Properties

        public Action ExitAction { get; set; }
        public Action<string, string> ShowErrorAction { get; set; }

        public RelayCommand AddBridgeCommand { get; }
        public RelayCommand RemoveBridgeCommand { get; }
        public RelayCommand SaveCommand { get; }
        public RelayCommand ExitCommand { get; }

        public ObservableCollection<BridgeViewModel> Bridges { get; }

        /// <summary>
        /// The settings (UseBridge, MaxSockets and the rest) are bound on the store itself.
        /// </summary>
        public IDataStore DataStore => _dataStore;

        public bool HasAdminRights
        {
            get { return _hasAdminRights; }
            set { _hasAdminRights = value; RaisePropertyChanged("HasAdminRights"); }
        }

        public bool IsSimSocketInUse
        {
            get { return _isSimSocketInUse; }
            set { _isSimSocketInUse = value; RaisePropertyChanged("IsSimSocketInUse"); }
        }

        /// <summary>
        /// Saving needs administrator rights, SimSocket not in use and every bridge valid.
        /// </summary>
        public bool CanSave => HasAdminRights && !IsSimSocketInUse && Bridges.All(b => b.IsValid);

        public BridgeViewModel SelectedBridge
        {
            get { return _selectedBridge; }
            set { _selectedBridge = value; RaisePropertyChanged("SelectedBridge"); }
        }

        #endregion

        /// <summary>
        /// Every change may change what the commands allow, so they are asked again.
        /// </summary>
        protected override void OnPropertyChanged(string propertyName)
        {
            base.OnPropertyChanged(propertyName);
            RemoveBridgeCommand.RaiseCanExecuteChanged();
            SaveCommand.RaiseCanExecuteChanged();
        }

        #region Private Methods

        private BridgeViewModel AddBridgeViewModel(Bridge bridge)
        {
            var bridgeViewModel = new BridgeViewModel(bridge, this, Helper.LocalIPAddresses);
            bridgeViewModel.PropertyChanged += (s, e) => RaisePropertyChanged("CanSave");
            Bridges.Add(bridgeViewModel);
            return bridgeViewModel;
        }

        /// <summary>
        /// A new bridge has no IP and net yet, so it stays invalid until both are entered.
        /// </summary>
        private void AddBridge()
        {
            var bridge = new Bridge { Ip = string.Empty, IpNet = string.Empty, Direction = "Both" };
            _dataStore.AddBridge(bridge);
            SelectedBridge = AddBridgeViewModel(bridge);
        }

        private void RemoveBridge()
        {
            _dataStore.RemoveBridge(SelectedBridge.Bridge);
            Bridges.Remove(SelectedBridge);
            SelectedBridge = null;
        }

        private void Save()
        {
            if (!_dataStore.TrySave())
            {
                ShowErrorAction?.Invoke("Failed to save the configuration to a file.", "Save failed");
            }
        }

        #endregion
    }
}
