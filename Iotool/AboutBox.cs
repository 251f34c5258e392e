/*
 * A fixed-size dialog shows the tool's description and Application.ProductVersion, and its OK
 * button closes it.
 */
namespace Iotool {
    using System.Drawing;
    using System.Windows.Forms;

    public class AboutBox : Form {
        public AboutBox() {
            Label label = new Label();
            label.Text = "IoTool\n\nShows, overrides, filters and scripts the IO signals of the programs using SimIO.\n\nVersion " + Application.ProductVersion;
            label.Location = new Point(12, 12);
            label.Size = new Size(300, 90);
            Button okBtn = new Button();
            okBtn.Text = "OK";
            // With DialogResult set, clicking the button closes the dialog when it is shown
            // modally and returns OK, so no click handler is needed.
            okBtn.DialogResult = DialogResult.OK;
            okBtn.Location = new Point(237, 110);
            Controls.Add(label);
            Controls.Add(okBtn);
            AcceptButton = okBtn;
            ClientSize = new Size(324, 145);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            // CenterParent centers the box on its owner when it is opened with ShowDialog.
            StartPosition = FormStartPosition.CenterParent;
            Text = "About IoTool";
        }
    }
}
