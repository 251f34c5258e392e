namespace Iotool {
    using System;
    using System.Data;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// The script editor. Each row: signal name, override value, override time and start offset
    /// (both in 100 ms). Save writes the script as the XML that Load Script reads.
    /// </summary>
    public class ScriptView : Form {
        private readonly DataGridView m_scriptGridView = new DataGridView();
        private readonly Button m_saveBtn = new Button();
        private string m_fileName;

        public ScriptView() : this(null) {
        }

        public ScriptView(DataTable script) {
            Text = "Script Editor";
            ClientSize = new Size(450, 260);
            m_scriptGridView.Dock = DockStyle.Fill;
            m_scriptGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            m_saveBtn.Name = "saveBtn";
            m_saveBtn.Text = "Save";
            m_saveBtn.Dock = DockStyle.Bottom;
            m_saveBtn.Click += SaveBtnClick;
            Controls.Add(m_scriptGridView);
            Controls.Add(m_saveBtn);
            if (script == null) {
                script = new DataTable("ToXml");
                script.Columns.Add(Iotool.Properties.Resources.InitXMLSignalName);
                script.Columns.Add(Iotool.Properties.Resources.InitXMLOverrideValue);
                script.Columns.Add(Iotool.Properties.Resources.InitXMLOverrideTime);
                script.Columns.Add(Iotool.Properties.Resources.InitXMLStartTimeOffset);
            }
            SetScript(script);
        }

        /// <summary>
        /// Ends an edit in progress, so the value typed last is in the script.
        /// </summary>
        public void RemoveFocusFromGridView() {
            m_scriptGridView.EndEdit();
            m_scriptGridView.CurrentCell = null;
        }

        public DataGridView GetScriptList() {
            return m_scriptGridView;
        }

        /// <summary>
        /// Starts a new script in the given empty table; Save asks for a file again.
        /// </summary>
        public void Clear(DataTable script) {
            SetScript(script);
            SetFileName(null);
            Text = "Script Editor";
        }

        public void SetScript(DataTable script) {
            m_scriptGridView.DataSource = script;
        }

        public void SetFileName(string fileName) {
            m_fileName = fileName;
        }

        /// <summary>
        /// Fits the columns to the loaded script.
        /// </summary>
        public void FixScript() {
            m_scriptGridView.AutoResizeColumns(DataGridViewAutoSizeColumnsMode.AllCells);
        }

        private void SaveBtnClick(object sender, EventArgs e) {
            RemoveFocusFromGridView();
            if (string.IsNullOrEmpty(m_fileName)) {
                using (SaveFileDialog dialog = new SaveFileDialog()) {
                    dialog.DefaultExt = Iotool.Properties.Resources.XMLExt;
                    dialog.Filter = Iotool.Properties.Resources.XMLFilter;
                    if (dialog.ShowDialog(this) != DialogResult.OK) {
                        return;
                    }
                    m_fileName = dialog.FileName;
                }
            }
            ((DataTable)m_scriptGridView.DataSource).WriteXml(m_fileName);
        }
    }
}
