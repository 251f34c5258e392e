/*
 * Builds the main window and its view model at startup, backed by an XML store in the common
 * application data folder. It checks two things, whether the process runs as administrator and
 * whether SimSocket currently holds its named mutex. Either condition puts the view into read-only
 * mode with a warning. The window is shown before a load failure is reported.
 */
using System;
using System.Threading;
using System.Windows;
using System.Security.Principal;

namespace SimSocketConfigurator
{
    public partial class App : Application
    {
        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);

            var appView = new ApplicationView();

            // The store reads the file in its constructor, so IsLoaded is already known when it is
            // checked after the window appears.
            var dataStore = new XmlDataStore(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\DrasaBex\\CaldaRex\\SimSocket\\SimSocket.xml");
            var viewModel = new ApplicationViewModel(dataStore);
            var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            // Membership is tested against the current token; without elevation an administrator
            // account usually reports false here.
            viewModel.HasAdminRights = principal.IsInRole(WindowsBuiltInRole.Administrator);
            viewModel.IsSimSocketInUse = IsSimSocketInUse();
            appView.DataContext = viewModel;

            // Defaults are only supplied when the view model has none, so handlers assigned
            // earlier by the view model are kept.
            if (viewModel.ExitAction == null)
            {
                viewModel.ExitAction = () => appView.Close();
            }

            if (viewModel.ShowErrorAction == null)
            {
                viewModel.ShowErrorAction = (string message, string caption) => appView.ShowError(message, caption);
            }

            // The combined case must come first; because of the else-if chain only one read-only
            // message is ever shown.
            if (!viewModel.HasAdminRights && viewModel.IsSimSocketInUse)
            {
                viewModel.ShowErrorAction("SimSocket Configurator needs to be run with administrator rights and SimSocket may not be in use " +
                                            "in order to be able to save, the save functionality will be disabled.", "Read-only mode");
                appView.Title = appView.Title + " [Read-only]";
            }
            else if (!viewModel.HasAdminRights)
            {
                viewModel.ShowErrorAction("SimSocket Configurator needs to be run with administrator rights in order to be able to save, the save functionality will be disabled.", "Read-only mode");
                appView.Title = appView.Title + " [Read-only]";
            }
            else if (viewModel.IsSimSocketInUse)
            {
                viewModel.ShowErrorAction("SimSocket Configurator cannot save a configuration if SimSocket is in use, the save functionality" +
                                            " will be disabled.", "Read-only mode");
                appView.Title = appView.Title + " [Read-only]";
            }

            // Shown before the load error so that message appears over a visible main window.
            appView.Show();

            if (!dataStore.IsLoaded)
            {
                viewModel.ShowErrorAction("Failed to load the configuration from a file.", "Load failed");
            }
        }

        /// <summary>
        /// Treats SimSocket as running when a mutex with this name exists. A not-found or other
        /// failure leaves the result false, while an access-denied error counts as existing.
        /// </summary>
        private bool IsSimSocketInUse()
        {
            bool simSocketMutexExists = false;
            try
            {
                using (Mutex.OpenExisting("SIMSOCKETMUTEX"))
                {
                    simSocketMutexExists = true;
                }
            }
            catch (UnauthorizedAccessException)
            {
                // The named mutex exists but we don't have acces, 
                // so assume it exists (we are in trouble anyway if we try save).
                simSocketMutexExists = true;
            }
            catch
            {
                // Any other type of error while opening the named mutex.
            }

            return simSocketMutexExists;
        }
    }
}
