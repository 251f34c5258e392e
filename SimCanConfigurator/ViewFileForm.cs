/*
 * Loads the file's whole text once, in the constructor, into a single docked text box, so edits
 * made to the file after the window opens are not shown.
 */
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace SimCanConfigurator
{
    /// <summary>
    /// Shows, read-only, the configuration that Form1 has just written to tempFile.xml in the
    /// program's start-up folder.
    /// </summary>
    public class ViewFileForm : Form
    {
        private TextBox fileTextBox;

        public ViewFileForm()
        {
            fileTextBox = new TextBox();
            fileTextBox.Name = "fileTextBox";
            fileTextBox.Multiline = true;
            fileTextBox.ReadOnly = true;
            fileTextBox.ScrollBars = ScrollBars.Both;
            // Without wrapping, each line of the file stays on one row and the horizontal scroll
            // bar is used for long lines.
            fileTextBox.WordWrap = false;
            fileTextBox.Dock = DockStyle.Fill;
            fileTextBox.Font = new Font(FontFamily.GenericMonospace, 9F);
            // If the file is missing, ReadAllText throws and the form is never created.
            fileTextBox.Text = File.ReadAllText(Application.StartupPath + "/tempFile.xml");
            Controls.Add(fileTextBox);

            ClientSize = new Size(600, 500);
            Text = "SimCan Configurator - View file";
        }
    }
}
