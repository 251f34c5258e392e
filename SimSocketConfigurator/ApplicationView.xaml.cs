/*
 * The main window's code-behind: ShowError shows a modal error box owned by the window, with the
 * same (message, caption) shape as ApplicationViewModel's ShowErrorAction, and the About menu item
 * opens AboutWindow as a dialog.
 */
using System.Windows;

namespace SimSocketConfigurator
{
    /// <summary>
    /// Interaction logic for ApplicationView.xaml. Its DataContext is an ApplicationViewModel.
    /// </summary>
    public partial class ApplicationView : Window
    {
        public ApplicationView()
        {
            this.InitializeComponent();
        }

        public void ShowError(string message, string caption)
        {
            MessageBox.Show(this, message, caption, MessageBoxButton.OK, MessageBoxImage.Error);
        }

        private void AboutMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // Setting Owner keeps the dialog above this window.
            new AboutWindow { Owner = this }.ShowDialog();
        }
    }
}
