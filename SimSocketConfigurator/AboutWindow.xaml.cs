/*
 * Fills an About dialog from the executing assembly's metadata attributes. The constructor sets
 * the window title and three text blocks from read-only properties, and each property looks up one
 * attribute by reflection on every read. The OK button closes the window.
 */
using System.Reflection;
using System.Windows;

namespace SimSocketConfigurator
{
    /// <summary>
    /// Interaction logic for AboutWindow.xaml
    /// </summary>
    public partial class AboutWindow : Window
    {
        public AboutWindow()
        {
            // Must run before the assignments below, because the named text blocks are only
            // created by the XAML load.
            this.InitializeComponent();

            // Set the title
            Title = $"About {AssemblyTitle}";

            // Setup product name, version, and copyright content
            ProductNameTextBlock.Text = AssemblyProduct;
            VersionTextBlock.Text = $"Version {AssemblyVersion}";
            CopyrightTextBlock.Text = AssemblyCopyright;
        }

        #region Assembly Attribute Accessors

        /// <summary>
        /// Returns the assembly title attribute when present and non-empty; otherwise it falls back
        /// to the assembly's file name.
        /// </summary>
        public string AssemblyTitle
        {
            get
            {
                var customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (customAttributes.Length > 0)
                {
                    var titleAttribute = (AssemblyTitleAttribute)customAttributes[0];
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                // Fallback example: a CodeBase ending in ".../SimSocketConfigurator.exe" yields
                // "SimSocketConfigurator".
                return System.IO.Path.GetFileNameWithoutExtension(System.Reflection.Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();

        /// <summary>
        /// This accessor and those below return an empty string, never null, when the attribute is
        /// absent, so callers can assign the result to text directly.
        /// </summary>
        public string AssemblyDescription
        {
            get
            {
                var customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (customAttributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)customAttributes[0]).Description;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                var customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (customAttributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)customAttributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                var customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (customAttributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)customAttributes[0]).Copyright;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                var customAttributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (customAttributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCompanyAttribute)customAttributes[0]).Company;
            }
        }
        #endregion

        #region Event handlers

        /// <summary>
        /// Only closes the window; the dialog has no other state to keep or return.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
        #endregion
    }
}
