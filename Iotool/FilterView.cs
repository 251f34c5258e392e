namespace Iotool {
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A window showing only the signals chosen in the main window, with their values kept current
    /// and their overrides set like in the main grid.
    /// </summary>
    public class FilterView : Form {
        private readonly CustomDataGridView m_grid = new CustomDataGridView();
        private readonly Timer m_timer = new Timer();
        private readonly List<string> m_names = new List<string>();
        private ListData m_data;

        public FilterView(Form owner) {
            Owner = owner;
            Text = "IoTool Filter";
            ClientSize = new Size(400, 250);
            m_grid.Dock = DockStyle.Fill;
            m_grid.AllowUserToAddRows = false;
            m_grid.AllowUserToDeleteRows = false;
            m_grid.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            m_grid.Columns.Add(new DataGridViewCheckBoxColumn());
            m_grid.Columns.Add("Override", "Override Value");
            m_grid.Columns.Add("Name", "Port Name");
            m_grid.Columns.Add("Value", "Value");
            m_grid.Columns[0].FillWeight = 10F;
            m_grid.Columns[2].ReadOnly = true;
            m_grid.Columns[3].ReadOnly = true;
            m_grid.CurrentCellDirtyStateChanged += delegate {
                if (m_grid.IsCurrentCellDirty) {
                    m_grid.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            };
            m_grid.CellValueChanged += GridCellValueChanged;
            m_grid.CellEndEdit += delegate(object sender, DataGridViewCellEventArgs e) {
                if (e.ColumnIndex == 1 && e.RowIndex >= 0) {
                    m_data.ApplyOverrides(m_grid, e.RowIndex, false);
                }
            };
            Controls.Add(m_grid);
            m_timer.Interval = 100;
            m_timer.Tick += delegate { UpdateGrid(); };
            FormClosed += delegate { m_timer.Dispose(); };
        }

        public void ClearList() {
            m_names.Clear();
            m_grid.Rows.Clear();
        }

        /// <summary>
        /// Chooses a signal the model lists. Returns false for an unknown or already chosen name.
        /// </summary>
        public bool AddRowIndex(string name, ref ListData data) {
            if (m_names.Contains(name) || !data.Contains(name)) {
                return false;
            }
            m_names.Add(name);
            return true;
        }

        /// <summary>
        /// Shows the count chosen signals and starts keeping them current. Returns false when the
        /// chosen signals are not count many.
        /// </summary>
        public bool Commit(int count, ref ListData data) {
            if (count == 0 || count != m_names.Count) {
                return false;
            }
            m_data = data;
            foreach (string name in m_names) {
                m_grid.Rows.Add(false, "", name, "");
            }
            Text = string.Format("IoTool Filter - {0} signals", count);
            m_timer.Start();
            return true;
        }

        public void UpdateGrid() {
            CustomDataGridView grid = m_grid;
            for (int row = 0; row < grid.Rows.Count; row++) {
                m_data.UpdateRow(ref grid, row);
            }
        }

        public DataGridView GetFilterListView() {
            return m_grid;
        }

        /// <summary>
        /// As in the main grid: checking seeds the override value with the current value and
        /// applies it, unchecking clears it and releases the override.
        /// </summary>
        private void GridCellValueChanged(object sender, DataGridViewCellEventArgs e) {
            if (e.ColumnIndex != 0 || e.RowIndex < 0 || m_data == null) {
                return;
            }
            DataGridViewRow row = m_grid.Rows[e.RowIndex];
            row.Cells[1].Value = Convert.ToBoolean(row.Cells[0].Value) ? row.Cells[3].Value : "";
            m_data.ApplyOverrides(m_grid, e.RowIndex, false);
        }
    }
}
