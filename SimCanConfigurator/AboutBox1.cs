/*
 * A fixed-size about box is built in code. It shows the program name and the executing assembly's
 * version, and has an OK button docked at the bottom.
 */
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace SimCanConfigurator
{
    /// <summary>
    /// About box: the program's name and its assembly version, with an OK button.
    /// </summary>
    public class AboutBox1 : Form
    {
        public AboutBox1()
        {
            AssemblyName assembly = Assembly.GetExecutingAssembly().GetName();

            Label label = new Label();
            label.Dock = DockStyle.Fill;
            label.TextAlign = ContentAlignment.MiddleCenter;
            label.Text = "SimCan Configurator\r\nVersion " + assembly.Version.ToString();

            Button okButton = new Button();
            okButton.Text = "OK";
            okButton.Dock = DockStyle.Bottom;
            // The button sets no DialogResult, so this handler is what closes the form.
            // AcceptButton below makes Enter click it as well.
            okButton.Click += delegate { Close(); };

            Controls.Add(label);
            Controls.Add(okButton);
            AcceptButton = okButton;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ClientSize = new Size(280, 120);
            // The title uses the assembly's simple name, while the label text is fixed.
            Text = "About " + assembly.Name;
        }
    }
}
