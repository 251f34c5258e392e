/*
 * Runs the installer window for a WiX Burn bootstrapper by reacting to the engine's detect, plan
 * and apply events, which the constructor subscribes to. DetectBegin sets the first State and adds
 * the welcome page. The per-package and related-package handlers record install status, upgrades
 * and downgrades. DetectComplete reads the command line, appends the remaining pages for the
 * display mode and may plan at once. Plans start from a command or automatically; PlanComplete
 * saves PreApplyState, sets Applying and calls Apply. ApplyComplete then sets Applied or Failed,
 * and either steps a page forward or closes. CancelCommand, ExecuteError and ExecuteFilesInUse
 * share lock(this) so cancellation and error answers do not interleave.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;

namespace DrasaBex.CaldaRex
{
    /// <summary>
    /// Holds the wizard state the view binds to; every change to a notifying property raises
    /// OnPropertyChanged only when the new value differs from the stored one.
    /// </summary>
    public class RootViewModel : ObservableObject, IViewModel
    {
        /// <summary>
        /// Must be an element of PageViewModels for ChangePage to move from it; it stays null until
        /// DetectBegin adds the first page.
        /// </summary>
        private BasePageViewModel _currentPageViewModel;
        /// <summary>
        /// Set when a related CaldaRex MSI is reported as a major upgrade or minor update of a
        /// package in Packages.
        /// </summary>
        private bool _performAutoUpgrade;
        private bool _isCancelled;
        private bool _isInstalled;
        /// <summary>
        /// Set by a downgrade from either the related-bundle or the related-MSI handler. In
        /// DetectComplete it forces State to DetectedNewer and blocks the automatic non-interactive
        /// plan.
        /// </summary>
        private bool _performDowngrade;

        /// <summary>
        /// Called with the error message, the caption, the engine's UI hint and its default result;
        /// the returned Result goes back to the engine.
        /// </summary>
        private readonly Func<string, string, int, Result, Result> _alertError;
        /// <summary>
        /// Returns true to cancel the apply and false to retry it.
        /// </summary>
        private readonly Func<string, string, bool> _alertFilesInUse;
        /// <summary>
        /// Both confirmation callbacks return true when the user agrees.
        /// </summary>
        private readonly Func<string, string, bool> _confirmCancel;
        private readonly Func<string, string, bool> _confirmExit;

        /// <summary>
        /// Each command is created on the first read of its property and then reused, so every
        /// binding gets the same instance.
        /// </summary>
        private ICommand _backCommand;
        private ICommand _cancelCommand;
        private ICommand _exitCommand;
        private ICommand _installCommand;
        private ICommand _minimizeCommand;
        private ICommand _nextCommand;
        private ICommand _repairCommand;
        private ICommand _uninstallCommand;

        private InstallationState _state;

        private LaunchAction _setupAction;

        private List<BasePageViewModel> _pageViewModels;

        private string _message;
        private string _name;
        /// <summary>
        /// Holds text in the form "CaldaRex major.minor.build", built from the version a related
        /// MSI reports.
        /// </summary>
        private string _newerCaldaRexDetected;
        private string _oldCaldaRexDetected;

        public BasePageViewModel CurrentPageViewModel
        {
            get { return _currentPageViewModel; }
            set
            {
                if (_currentPageViewModel != value)
                {
                    _currentPageViewModel = value;
                    OnPropertyChanged("CurrentPageViewModel");
                }
            }
        }

        /// <summary>
        /// False on the first page so Back never reaches index -1; otherwise the current page
        /// decides.
        /// </summary>
        public bool CanGoBack { get { return this.CurrentPageViewModel != this.PageViewModels[0] && this.CurrentPageViewModel.CanGoBack; } }

        /// <summary>
        /// False on the last page so Next never indexes past the end of PageViewModels; otherwise
        /// the current page decides.
        /// </summary>
        public bool CanGoForward { get { return this.CurrentPageViewModel != this.PageViewModels[this.PageViewModels.Count - 1] && this.CurrentPageViewModel.CanGoForward; } }

        /// <summary>
        /// Written by CancelCommand under the lock; once true, ExecuteError answers Cancel to every
        /// later error.
        /// </summary>
        public bool IsCancelled
        {
            get { return _isCancelled; }
            set
            {
                if (_isCancelled != value)
                {
                    _isCancelled = value;
                    OnPropertyChanged("IsCancelled");
                }
            }
        }

        public bool IsInstalled
        {
            get { return _isInstalled; }
            set
            {
                if (_isInstalled != value)
                {
                    _isInstalled = value;
                    OnPropertyChanged("IsInstalled");
                }
            }
        }

        /// <summary>
        /// True only after ParseCommandLine has read an InstallFolder= argument.
        /// </summary>
        public bool IsInstallFolderArgPresent { get; set; }

        /// <summary>
        /// Set from whether the reported CaldaRex package id contains "64", and passed to
        /// LocationViewModel.
        /// </summary>
        public bool IsX64CaldaRex { get; set; }

        public ObservableCollection<BundlePackage> Packages { get; set; }

        public bool PerformAutoUpgrade
        {
            get { return _performAutoUpgrade; }
            set
            {
                if (_performAutoUpgrade != value)
                {
                    _performAutoUpgrade = value;
                    OnPropertyChanged("PerformAutoUpgrade");
                }
            }
        }

        public bool PerformDowngrade
        {
            get { return _performDowngrade; }
            set
            {
                if (_performDowngrade != value)
                {
                    _performDowngrade = value;
                    OnPropertyChanged("PerformDowngrade");
                }
            }
        }

        /// <summary>
        /// Steps one page back; enabled only while CanGoBack holds.
        /// </summary>
        public ICommand BackCommand { get { return _backCommand ?? (_backCommand = new RelayCommand(param => ChangePage(NavigationDirection.Back), param => CanGoBack)); } }

        /// <summary>
        /// The parameter must be a CommandBehavior, or the cast throws. The command is enabled only
        /// while Applying and not yet cancelled. DontVerify cancels without asking. The lock keeps
        /// IsCancelled from changing while ExecuteError is deciding its answer.
        /// </summary>
        public ICommand CancelCommand { get { return _cancelCommand ?? (_cancelCommand = new RelayCommand(param => { lock (this) { this.IsCancelled = this.Cancel((CommandBehavior)param); } }, param => State == InstallationState.Applying && !this.IsCancelled)); } }

        /// <summary>
        /// Exit is blocked during Applying only for CommandBehavior.Default; any other behavior may
        /// exit at any time.
        /// </summary>
        public ICommand ExitCommand { get { return _exitCommand ?? (_exitCommand = new RelayCommand(param => Exit((CommandBehavior)param), param => CanPerformExit((CommandBehavior)param))); } }

        /// <summary>
        /// Each of Install, Repair and Uninstall stores the action and plans it before moving
        /// forward. Install needs DetectedAbsent; Repair and Uninstall need DetectedPresent.
        /// </summary>
        public ICommand InstallCommand { get { return _installCommand ?? (_installCommand = new RelayCommand(param => ChangePage(NavigationDirection.Forward, LaunchAction.Install), param => State == InstallationState.DetectedAbsent)); } }

        public ICommand MinimizeCommand { get { return _minimizeCommand ?? (_minimizeCommand = new RelayCommand(param => Minimize())); } }

        public ICommand NextCommand { get { return _nextCommand ?? (_nextCommand = new RelayCommand(param => ChangePage(NavigationDirection.Forward), param => CanGoForward)); } }

        public ICommand RepairCommand { get { return _repairCommand ?? (_repairCommand = new RelayCommand(param => ChangePage(NavigationDirection.Forward, LaunchAction.Repair), param => State == InstallationState.DetectedPresent)); } }

        public ICommand UninstallCommand { get { return _uninstallCommand ?? (_uninstallCommand = new RelayCommand(param => ChangePage(NavigationDirection.Forward, LaunchAction.Uninstall), param => State == InstallationState.DetectedPresent)); } }

        /// <summary>
        /// State as PlanComplete found it just before switching to Applying. ExecuteError restores
        /// it and ApplyComplete compares against it.
        /// </summary>
        public InstallationState PreApplyState { get; set; }

        public InstallationState State
        {
            get { return _state; }
            set
            {
                if (_state != value)
                {
                    _state = value;
                    OnPropertyChanged("State");
                }
            }
        }

        public LaunchAction SetupAction
        {
            get { return _setupAction; }
            set
            {
                if (_setupAction != value)
                {
                    _setupAction = value;
                    OnPropertyChanged("SetupAction");
                }
            }
        }

        /// <summary>
        /// Window handle that PlanComplete passes to Engine.Apply.
        /// </summary>
        public IntPtr ViewWindowHandle { get; set; }

        /// <summary>
        /// Has no backing field: it reads and writes CaldaRexBA.Model.InstallDirectory, so a change
        /// made directly on the model raises no notification here.
        /// </summary>
        public string InstallDirectory
        {
            get { return CaldaRexBA.Model.InstallDirectory; }
            set
            {
                if (CaldaRexBA.Model.InstallDirectory != value)
                {
                    CaldaRexBA.Model.InstallDirectory = value;
                    OnPropertyChanged("InstallDirectory");
                }
            }
        }

        /// <summary>
        /// Last error message reported through ExecuteError.
        /// </summary>
        public string Message
        {
            get { return _message; }
            set
            {
                if (_message != value)
                {
                    _message = value;
                    OnPropertyChanged("Message");
                }
            }
        }

        public string NewerCaldaRexDetected
        {
            get { return _newerCaldaRexDetected; }
            set
            {
                if (_newerCaldaRexDetected != value)
                {
                    _newerCaldaRexDetected = value;
                    OnPropertyChanged("NewerCaldaRexDetected");
                }
            }
        }

        public string OldCaldaRexDetected
        {
            get { return _oldCaldaRexDetected; }
            set
            {
                if (_oldCaldaRexDetected != value)
                {
                    _oldCaldaRexDetected = value;
                    OnPropertyChanged("OldCaldaRexDetected");
                }
            }
        }

        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Product code of the last related bundle reported as a major upgrade or minor update.
        /// </summary>
        public string RelatedBundle { get; set; }

        /// <summary>
        /// Set once in the constructor, with no change notification.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Name and Title are built from this value. "2.19.0" gives the Name "CaldaRex 2.19.0" and
        /// the Title "CALDAREX 2.19.0".
        /// </summary>
        public string Version { get { return "2.19.0"; } }

        /// <summary>
        /// Pages are appended in order by DetectBegin and DetectComplete, and that order is the
        /// navigation order. For example, a fresh Full-mode install gives Welcome, Location,
        /// Overview, Progress, Result.
        /// </summary>
        public List<BasePageViewModel> PageViewModels 
        {
            get { return _pageViewModels ?? (_pageViewModels = new List<BasePageViewModel>()); }
        }

        /// <summary>
        /// Each value is the index offset ChangePage adds: Back moves by -1, Forward by +1.
        /// </summary>
        private enum NavigationDirection
        {
            Back = -1,
            Forward = 1
        }

        /// <summary>
        /// The engine handlers are attached only here, so this object must exist before the engine
        /// raises its detect events, or those events go unhandled.
        /// </summary>
        public RootViewModel(Func<string, string, int, Result, Result> alertError, Func<string, string, bool> alertFilesInUse, Func<string, string, bool> confirmCancel, Func<string, string, bool> confirmExit)
        {
            _alertError = alertError;
            _alertFilesInUse = alertFilesInUse;
            _confirmCancel = confirmCancel;
            _confirmExit = confirmExit;
            IsInstallFolderArgPresent = false;
            IsX64CaldaRex = false;
            // Name must be set before ParseBundlePackages, because the two CaldaRex packages take
            // it as their display name.
            Name = "CaldaRex " + Version;
            Title = Name.ToUpper();

            // Packages must be built before DetectPackageComplete and DetectRelatedMsiPackage run,
            // because both look packages up in it by id.
            ParseBundlePackages();

            CaldaRexBA.Model.Bootstrapper.ApplyBegin += ApplyBegin;
            CaldaRexBA.Model.Bootstrapper.ApplyComplete += ApplyComplete;

            CaldaRexBA.Model.Bootstrapper.DetectBegin += DetectBegin;
            CaldaRexBA.Model.Bootstrapper.DetectComplete += DetectComplete;
            CaldaRexBA.Model.Bootstrapper.DetectPackageComplete += DetectPackageComplete;
            CaldaRexBA.Model.Bootstrapper.DetectRelatedMsiPackage += DetectRelatedMsiPackage;
            CaldaRexBA.Model.Bootstrapper.DetectRelatedBundle += DetectedRelatedBundle;

            // Every engine error during the run is routed to ExecuteError.
            CaldaRexBA.Model.Bootstrapper.Error += ExecuteError;
            CaldaRexBA.Model.Bootstrapper.ExecuteFilesInUse += ExecuteFilesInUse;

            CaldaRexBA.Model.Bootstrapper.PlanComplete += PlanComplete;
            CaldaRexBA.Model.Bootstrapper.PlanPackageBegin += PlanPackageBegin;
        }

        private void ApplyBegin(object sender, ApplyBeginEventArgs e)
        {
        }

        /// <summary>
        /// Stores the apply status on the model. In Passive mode it closes the view on the
        /// dispatcher, or shuts the dispatcher down if there is no view. In any other non-Full mode
        /// it shuts the dispatcher down at once.
        /// </summary>
        private void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            CaldaRexBA.Model.Result = e.Status;
            if (CaldaRexBA.Model.Command.Display != Display.Full)
            {
                if (CaldaRexBA.Model.Command.Display == Display.Passive)
                {
                    CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "Automatically closing the window for non-interactive install.");

                    CaldaRexBA.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        if (CaldaRexBA.View != null)
                        {
                            CaldaRexBA.View.Close();
                        }
                        else
                        {
                            CaldaRexBA.Dispatcher.InvokeShutdown();
                        }
                    }));
                }
                else
                {
                    CaldaRexBA.Dispatcher.InvokeShutdown();
                }
            }

            // State equals PreApplyState only when ExecuteError restored it after error 1223, and
            // then it is kept. Otherwise a status of 0 gives Applied and a negative status gives
            // Failed.
            if (this.State != this.PreApplyState)
            {
                this.State = (e.Status >= 0) ? InstallationState.Applied : InstallationState.Failed;
            }

            CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "[ ApplyComplete ] " + this.State + " " + e.Status);

            // In Full and Passive modes it moves one page forward after the apply.
            if (CaldaRexBA.Model.Command.Display == Display.Full || CaldaRexBA.Model.Command.Display == Display.Passive)
            {
                this.ChangePage(NavigationDirection.Forward);
            }
        }

        /// <summary>
        /// Returns without changing pages when the current page is not in the list, such as before
        /// DetectBegin. For example, index 2 with Back selects index 1. The commands' CanGoBack and
        /// CanGoForward keep the new index inside the list.
        /// </summary>
        private void ChangePage(NavigationDirection navigationDirection)
        {
            int index = this.PageViewModels.IndexOf(this.CurrentPageViewModel);
            if (index == -1)
            {
                return;
            }

            this.PageViewModels[index].IsActive = false;
            this.CurrentPageViewModel = this.PageViewModels[index + (int)navigationDirection];
            this.CurrentPageViewModel.IsActive = true;
        }

        /// <summary>
        /// SetupAction is stored before Plan, so the plan and the pages shown next see the chosen
        /// action.
        /// </summary>
        private void ChangePage(NavigationDirection navigationDirection, LaunchAction action)
        {
            this.SetupAction = action;
            CaldaRexBA.Plan(this.SetupAction);
            this.ChangePage(navigationDirection);
        }

        /// <summary>
        /// Sets State and IsInstalled from the engine's installed flag, and resets the model's
        /// PlannedAction to Unknown. It then adds the welcome page and makes it the active first
        /// page.
        /// </summary>
        private void DetectBegin(object sender, DetectBeginEventArgs e)
        {
            CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "[ DetectBegin ] " + e.Installed);

            this.State = e.Installed ? InstallationState.DetectedPresent : InstallationState.DetectedAbsent;

            this.IsInstalled = e.Installed;

            CaldaRexBA.Model.PlannedAction = LaunchAction.Unknown;

            this.PageViewModels.Add(new WelcomeViewModel(this));

            this.CurrentPageViewModel = this.PageViewModels[0];

            this.CurrentPageViewModel.IsActive = true;
        }

        private void DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "[ DetectComplete ] " + e.Status);

            // The command line is read first, so an InstallFolder= value is in InstallDirectory
            // before the pages below are created and before any automatic plan.
            ParseCommandLine();

            // The event is signalled on every path, successful or not, because it comes before any
            // return.
            CaldaRexBA.DetectCompleteEvent.Set();

            // Automatically invoke plan if uninstall is passed in by the command-line.
            if (CaldaRexBA.Model.Command.Action == LaunchAction.Uninstall)
            {
                CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "Invoking automatic plan for uninstall.");

                this.SetupAction = LaunchAction.Uninstall;
                CaldaRexBA.Plan(this.SetupAction);

                if (CaldaRexBA.Model.Command.Display == Display.Passive || CaldaRexBA.Model.Command.Display == Display.Full)
                {
                    // In Full or Passive uninstall the pages become Welcome, Progress, Result, and
                    // the forward step shows Progress. In other modes no pages are added and the
                    // plan runs with no page change.
                    this.PageViewModels.Add(new ProgressViewModel(this));
                    this.PageViewModels.Add(new ResultViewModel(this));
                    this.ChangePage(NavigationDirection.Forward);

                }

                return;
            }

            // A non-negative status means detection succeeded.
            if (e.Status >= 0)
            {
                // Saves State before a downgrade overrides it, so the page choice below still
                // knows whether the product was absent.
                InstallationState preApplyState = this.State;

                // A downgrade makes the run behave like a newer-version case: no further pages are
                // added, and a non-Full run shuts down.
                if (this.PerformDowngrade)
                {
                    this.State = InstallationState.DetectedNewer;
                }

                if (this.State != InstallationState.DetectedNewer)
                {
                    if (CaldaRexBA.Model.Command.Display == Display.Passive || CaldaRexBA.Model.Command.Display == Display.Full)
                    {
                        // Only a fresh install in Full mode gets the Location and Overview pages.
                        // An installed product in Full mode, or any Passive run, gets Welcome,
                        // Progress, Result.
                        if (preApplyState == InstallationState.DetectedAbsent && CaldaRexBA.Model.Command.Display == Display.Full)
                        {
                            this.PageViewModels.Add(new LocationViewModel(this, this.IsX64CaldaRex));
                            this.PageViewModels.Add(new OverviewViewModel(this));
                        }

                        this.PageViewModels.Add(new ProgressViewModel(this));
                        this.PageViewModels.Add(new ResultViewModel(this));
                    }
                }
                else if (CaldaRexBA.Model.Command.Display != Display.Full)
                {
                    CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "Never version detected, automatically closing the window for non-interactive install.");
                    CaldaRexBA.Dispatcher.InvokeShutdown();
                }

                // Automatically invoke plan for layout if requested on command-line.
                if (CaldaRexBA.Model.Command.Action == LaunchAction.Layout)
                {
                    CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "Invoking plan for layout.");

                    CaldaRexBA.PlanLayout();
                }
                else if ((CaldaRexBA.Model.Command.Display != Display.Full) && !this.PerformDowngrade)
                {
                    CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "Invoking automatic plan for non-interactive mode.");

                    this.SetupAction = CaldaRexBA.Model.Command.Action;
                    CaldaRexBA.Plan(this.SetupAction);

                    if (CaldaRexBA.Model.Command.Display == Display.Passive)
                    {
                        this.ChangePage(NavigationDirection.Forward);
                    }
                }
            }
            else
            {
                // After a failed detection only the welcome page exists, and State becomes Failed.
                this.State = InstallationState.Failed;
            }
        }

        private void DetectPackageComplete(object sender, DetectPackageCompleteEventArgs e)
        {
            CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "[ DetectPackageComplete ] " + e.PackageId + ": " + e.State);
            // The id must match exactly; reports for ids not in Packages are only logged.
            BundlePackage package = this.Packages.FirstOrDefault(pkg => pkg.Id == e.PackageId);
            if (package != null)
            {
                package.State = e.State;

                // Both "CaldaRex" and "CaldaRex64" match here, so whichever of the two is reported
                // last decides IsX64CaldaRex and Name.
                if (package.Id.Contains("CaldaRex"))
                {
                    if (package.Id.Contains("64"))
                    {
                        IsX64CaldaRex = true;
                    }
                    else
                    {
                        IsX64CaldaRex = false;
                    }
                    // The package display name becomes Name, for example "CaldaRex 2.19.0 (x64)"
                    // for CaldaRex64, which then appears in dialog captions.
                    Name = package.Name;

                    // IsInstalled only changes from false to true here. Once DetectBegin or either
                    // CaldaRex package has reported it installed, it stays true.
                    if (!IsInstalled)
                    {
                        IsInstalled = package.State == PackageState.Present;
                    }
                    
                    CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "[ DetectPackageComplete ] CaldaRex package status: " + (package.State == PackageState.Present));
                }
            }
        }

        /// <summary>
        /// A downgrade only sets PerformDowngrade and leaves NewerCaldaRexDetected unset. Upgrades
        /// and minor updates record the product code, and any other operation is only logged.
        /// </summary>
        private void DetectedRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            if (e.Operation == RelatedOperation.Downgrade)
            {
                this.PerformDowngrade = true;
            }

            if (e.Operation == RelatedOperation.MajorUpgrade || e.Operation == RelatedOperation.MinorUpdate)
            {
                this.RelatedBundle = e.ProductCode;
            }

            CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "[ DetectedRelatedBundle ] " + e.Operation + " " + e.ProductCode + " " + e.RelationType + " " + e.Version + " " + e.Result);
        }

        private void DetectRelatedMsiPackage(object sender, DetectRelatedMsiPackageEventArgs e)
        {
            CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "[ DetectRelatedMsiPackage ] " + e.Operation + " " + e.ProductCode + " " + e.PackageId + " " + e.Version + " " + e.Result);

            // Only package ids containing "CaldaRex" are handled; all others are only logged.
            if (e.PackageId.Contains("CaldaRex"))
            {
                if (e.Operation == RelatedOperation.MajorUpgrade || e.Operation == RelatedOperation.MinorUpdate)
                {
                    BundlePackage package = this.Packages.FirstOrDefault(pkg => pkg.Id == e.PackageId);
                    if (package != null)
                    {
                        OldCaldaRexDetected = "CaldaRex " + e.Version.Major + "." + e.Version.Minor + "." + e.Version.Build;

                        package.DetailedText = package.DetailedText + " (remove " + OldCaldaRexDetected + ")";

                        this.PerformAutoUpgrade = true;
                    }
                }
                else if (e.Operation == RelatedOperation.Downgrade)
                {
                    // Unlike the upgrade case, this needs no matching entry in Packages.
                    this.NewerCaldaRexDetected = "CaldaRex " + e.Version.Major + "." + e.Version.Minor + "." + e.Version.Build;
                    this.PerformDowngrade = true;
                }
            }
        }

        /// <summary>
        /// Runs under the shared lock. Once cancelled it answers Cancel without logging. During
        /// Applying, error 1223 restores PreApplyState and leaves e.Result as the engine set it.
        /// Other errors store Message; in Full mode HTTP server and proxy authentication errors get
        /// TryAgain without a dialog, and the rest go to _alertError. Outside Full mode e.Result is
        /// left unchanged.
        /// </summary>
        private void ExecuteError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            lock (this)
            {
                if (!this.IsCancelled)
                {
                    CaldaRexBA.Model.Engine.Log(LogLevel.Verbose, "[ ExecuteError ] " + e.ErrorCode + " " + e.ErrorMessage + " "  + e.ErrorType);

                    if (State == InstallationState.Applying && e.ErrorCode == 1223)
                    {
                        State = PreApplyState;
                    }
                    else
                    {
                        Message = e.ErrorMessage;

                        if (CaldaRexBA.Model.Command.Display == Display.Full)
                        {
                            if (e.ErrorType == ErrorType.HttpServerAuthentication || e.ErrorType == ErrorType.HttpProxyAuthentication)
                            {
                                e.Result = Result.TryAgain;
                            }
                            else
                            {
                                e.Result = _alertError(e.ErrorMessage, Name, e.UIHint, e.Result);
                            }
                        }
                    }
                }
                else
                {
                    e.Result = Result.Cancel;
                }
            }
        }

        /// <summary>
        /// Outside Full mode it answers Cancel without listing files. In Full mode it builds a list
        /// of the files and processes for the user and asks whether to cancel or retry.
        /// </summary>
        private void ExecuteFilesInUse(object sender, ExecuteFilesInUseEventArgs e)
        {
            lock (this)
            {
                if(CaldaRexBA.Model.Command.Display == Display.Full)
                {
                    var sb = new StringBuilder("The following files are in use. Please close the applications that are using them.\n");
                    // The engine reports files in pairs. A non-empty all-digit first entry is read
                    // as a process id, and otherwise the second entry is shown; for example, "1234"
                    // resolves to that process's name, or to the second entry once the process has
                    // exited. The i + 1 < Count test skips an unpaired last entry.
                    for (int i = 0; i + 1 < e.Files.Count; i += 2)
                    {
                        bool isProcess = e.Files[i].Length > 0 && e.Files[i].All(c => c >= '0' && c <= '9');
                        if (isProcess)
                        {
                            try
                            {
                                // An id with no running process makes GetProcessById throw
                                // ArgumentException. A digit string too large for int makes
                                // int.Parse throw OverflowException. Both are SystemExceptions, so
                                // either one falls back to the second entry.
                                var p = Process.GetProcessById(int.Parse(e.Files[i]));
                                sb.AppendLine(" - " + p.ProcessName + " (Process Id: " + p.Id + ")");
                            }
                            catch (SystemException)
                            {
                                sb.AppendLine(" - " + e.Files[i + 1]);
                            }
                        }
                        else
                        {
                            sb.AppendLine(" - " + e.Files[i + 1]);
                        }
                    }

                    // Invoke blocks until the dialog is answered, so e.Result is set before this
                    // handler returns to the engine. The lock is let go meanwhile: a Cancel click
                    // waiting for it on the UI thread would keep the dialog from ever running.
                    System.Threading.Monitor.Exit(this);
                    try
                    {
                        CaldaRexBA.View.Dispatcher.Invoke(new Action(() =>
                        {
                            // A true answer cancels the apply; false asks the engine to retry.
                            if (_alertFilesInUse(sb.ToString(), "Files in use"))
                            {
                                e.Result = Result.Cancel;
                            }
                            else
                            {
                                e.Result = Result.Retry;
                            }
                        }));
                    }
                    finally
                    {
                        // Taking the lock back in finally keeps it balanced for the lock
                        // statement's own release, even when the dialog throws.
                        System.Threading.Monitor.Enter(this);
                    }
                }
                else
                {
                    e.Result = Result.Cancel;
                }
            }
        }

        /// <summary>
        /// DontVerify returns true without asking; otherwise the user's answer becomes IsCancelled.
        /// </summary>
        private bool Cancel(CommandBehavior behavior)
        {
            return (behavior == CommandBehavior.DontVerify) || _confirmCancel("Are you sure you want to cancel?", "Cancel " + Name + " installation");
        }

        private bool CanPerformExit(CommandBehavior behavior)
        {
            if (behavior == CommandBehavior.Default && State == InstallationState.Applying)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// DontVerify closes the view at once; otherwise the view closes only if the user confirms.
        /// </summary>
        private void Exit(CommandBehavior behavior)
        {
            // Just close the view if we don't need to verify.
            if (behavior == CommandBehavior.DontVerify)
            {
                CaldaRexBA.View.Close();
            }
            else if (_confirmExit("Are you sure you want to exit?", "Exit " + Name + " Setup"))
            {
                CaldaRexBA.View.Close();
            }
        }

        private void Minimize()
        {
            CaldaRexBA.View.WindowState = WindowState.Minimized;
        }

        /// <summary>
        /// Replaces Packages with six fixed entries on each call; only the constructor calls it.
        /// </summary>
        private void ParseBundlePackages()
        {
            this.Packages = new ObservableCollection<BundlePackage>();

            this.Packages.Add(new BundlePackage("Vc2010Sp1x86", "Microsoft Visual C++ 2010 Redistributable SP1 (x86)"));
            this.Packages.Add(new BundlePackage("Vc2010Sp1x64", "Microsoft Visual C++ 2010 Redistributable SP1 (x64)"));
            this.Packages.Add(new BundlePackage("Netfx35Sp1", "Microsoft .NET Framework 3.5 SP1", "Microsoft .NET Framework 3.5 SP1 (may require an Internet connection)"));
            this.Packages.Add(new BundlePackage("Netfx4Full", "Microsoft .NET Framework 4"));
            // The Ids must match the bundle's package ids, or DetectPackageComplete will not find
            // them. At this point Name is still "CaldaRex " plus Version.
            this.Packages.Add(new BundlePackage("CaldaRex", Name));
            this.Packages.Add(new BundlePackage("CaldaRex64", Name + " (x64)"));
        }

        /// <summary>
        /// The prefix match ignores case, so "installfolder=Tools" is read too.
        /// </summary>
        private void ParseCommandLine()
        {
            var args = CaldaRexBA.Model.Command.GetCommandLineArgs();

            for (int i = 0; i < args.Length; i++)
            {
                if (args[i].StartsWith("InstallFolder=", StringComparison.InvariantCultureIgnoreCase))
                {
                    // The limit of 2 keeps any later '=' inside the folder value. A relative value
                    // is resolved against the current directory: "Tools" under D:\Work gives
                    // D:\Work\Tools\CaldaRex. An absolute value replaces it, and the last
                    // InstallFolder= argument wins.
                    string[] split = args[i].Split(new char[] { '=' }, 2);
                    // Once the prefix has matched, the '=' is always present, so this split always
                    // gives two parts.
                    if (split.Length >= 2)
                    {
                        InstallDirectory = Path.Combine(Environment.CurrentDirectory, split[1], "CaldaRex");
                        IsInstallFolderArgPresent = true;
                    }
                }
            }
        }

        /// <summary>
        /// A failed plan leaves State unchanged and does not start Apply. PreApplyState is saved
        /// before State becomes Applying, so the error and completion handlers can compare against
        /// it.
        /// </summary>
        private void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            if (e.Status >= 0)
            {
                this.PreApplyState = this.State;
                this.State = InstallationState.Applying;
                CaldaRexBA.Model.Engine.Apply(this.ViewWindowHandle);
            }
        }

        /// <summary>
        /// When the engine defines the string variable MbaNetfxPackageId, the package whose id
        /// equals it exactly (case-sensitive) is requested as None, so the plan takes no action on
        /// it.
        /// </summary>
        private void PlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            if (CaldaRexBA.Model.Engine.StringVariables.Contains("MbaNetfxPackageId") && e.PackageId.Equals(CaldaRexBA.Model.Engine.StringVariables["MbaNetfxPackageId"], StringComparison.Ordinal))
            {
                e.State = RequestState.None;
            }
        }
    }
}
