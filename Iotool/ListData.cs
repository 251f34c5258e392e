namespace Iotool {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Briberix.CaldaRex;

    /// <summary>
    /// The model behind the signal grids: every port in the SimIO table with its handle, size, last
    /// read value, its row in the main grid and what the optional columns track. Grids have the
    /// columns 0 override checkbox, 1 override value, 2 port name, 3 value; rows are found by name.
    /// </summary>
    public class ListData {
        private class Signal {
            public IOHandle Handle;
            public int Size;
            public int Row;
            public byte[] Bytes;
            public long Value;
            public long? Min;
            public long? Max;
            public List<string> History = new List<string>();
        }

        private readonly SimIoPort m_simIoPort = new SimIoPort();
        private readonly Dictionary<string, Signal> m_byName = new Dictionary<string, Signal>();
        private readonly Dictionary<int, Signal> m_byHandle = new Dictionary<int, Signal>();
        // How many entries of the SimIO table have been listed.
        private int m_tableEntries;

        public int Count {
            get { return m_byName.Count; }
        }

        /// <summary>
        /// The main grid row of the port with this handle.
        /// </summary>
        public int this[int handle] {
            get { return m_byHandle[handle].Row; }
        }

        /// <summary>
        /// Records the main grid row a port moved to, after the grid was sorted.
        /// </summary>
        public void NewIndex(string name, int row) {
            Signal signal;
            if (m_byName.TryGetValue(name, out signal)) {
                signal.Row = row;
            }
        }

        internal bool Contains(string name) {
            return m_byName.ContainsKey(name);
        }

        /// <summary>
        /// Adds a row for each port added to the SimIO table since the last call (for all of them
        /// when init is set, after clearing the grid) and refreshes the value column of every row.
        /// Returns false when the table can't be read or holds fewer ports than were listed: the
        /// rows are then cleared and the ports listed anew on the next call.
        /// </summary>
        public bool Basic(ref CustomDataGridView grid, bool init) {
            int entries = m_simIoPort.IoGetNumEntries();
            bool lost = entries < m_tableEntries;
            if (init || lost) {
                grid.Rows.Clear();
                m_byName.Clear();
                m_byHandle.Clear();
                m_tableEntries = 0;
            }
            if (lost) {
                return false;
            }
            for (; m_tableEntries < entries; m_tableEntries++) {
                IoInfo info = new IoInfo();
                m_simIoPort.IoGetInfo(m_tableEntries, ref info);
                if (string.IsNullOrEmpty(info.name) || m_byName.ContainsKey(info.name)) {
                    continue;
                }
                Signal signal = new Signal();
                signal.Handle = m_simIoPort.IoConnect(info.name, info.size);
                signal.Size = info.size;
                signal.Bytes = new byte[info.size];
                signal.Row = grid.Rows.Add(false, "", info.name, "");
                m_byName[info.name] = signal;
                m_byHandle[signal.Handle.Value] = signal;
            }
            foreach (Signal signal in m_byName.Values) {
                Read(signal);
                SetCell(grid, signal.Row, 3, signal.Value.ToString());
            }
            return true;
        }

        /// <summary>
        /// Shows each value's bytes in binary, most significant byte first.
        /// </summary>
        public void Binary(ref CustomDataGridView grid, int column) {
            foreach (Signal signal in m_byName.Values) {
                string[] bits = new string[signal.Size];
                for (int i = 0; i < signal.Size; i++) {
                    bits[i] = Convert.ToString(signal.Bytes[signal.Size - 1 - i], 2).PadLeft(8, '0');
                }
                SetCell(grid, signal.Row, column, string.Join(" ", bits));
            }
        }

        /// <summary>
        /// Shows each value's bytes in hex, most significant byte first.
        /// </summary>
        public void Hex(ref CustomDataGridView grid, int column) {
            foreach (Signal signal in m_byName.Values) {
                byte[] bytes = (byte[])signal.Bytes.Clone();
                Array.Reverse(bytes);
                SetCell(grid, signal.Row, column, "0x" + BitConverter.ToString(bytes).Replace("-", ""));
            }
        }

        /// <summary>
        /// Shows the smallest value seen since first was last set.
        /// </summary>
        public void Min(ref CustomDataGridView grid, int column, bool first) {
            foreach (Signal signal in m_byName.Values) {
                signal.Min = first || signal.Min == null ? signal.Value : Math.Min(signal.Min.Value, signal.Value);
                SetCell(grid, signal.Row, column, signal.Min.ToString());
            }
        }

        /// <summary>
        /// Shows the largest value seen since first was last set.
        /// </summary>
        public void Max(ref CustomDataGridView grid, int column, bool first) {
            foreach (Signal signal in m_byName.Values) {
                signal.Max = first || signal.Max == null ? signal.Value : Math.Max(signal.Max.Value, signal.Value);
                SetCell(grid, signal.Row, column, signal.Max.ToString());
            }
        }

        /// <summary>
        /// Fills each combo box cell with the values seen while the column was shown, newest first,
        /// as many as the column's drop-down shows, and selects the newest.
        /// </summary>
        public void History(ref CustomDataGridView grid, int column) {
            int maxEntries = ((DataGridViewComboBoxColumn)grid.Columns[column]).MaxDropDownItems;
            foreach (Signal signal in m_byName.Values) {
                string value = signal.Value.ToString();
                DataGridViewComboBoxCell cell = (DataGridViewComboBoxCell)grid.Rows[signal.Row].Cells[column];
                if (signal.History.Count > 0 && signal.History[0] == value && value.Equals(cell.Value)) {
                    continue;
                }
                if (signal.History.Count == 0 || signal.History[0] != value) {
                    signal.History.Insert(0, value);
                }
                if (signal.History.Count > maxEntries) {
                    signal.History.RemoveRange(maxEntries, signal.History.Count - maxEntries);
                }
                cell.Items.Clear();
                cell.Items.AddRange(signal.History.ToArray());
                cell.Value = value;
            }
        }

        /// <summary>
        /// Gives every program reading the row's port the value in column 1 while column 0 is
        /// checked (a value that is no whole number leaves it as it was), and the written value
        /// again when unchecked or when release is set.
        /// </summary>
        public void ApplyOverrides(DataGridView grid, int row, bool release) {
            Signal signal = SignalAt(grid, row);
            if (signal == null) {
                return;
            }
            if (!release && Convert.ToBoolean(grid.Rows[row].Cells[0].Value)) {
                long value;
                if (long.TryParse(Convert.ToString(grid.Rows[row].Cells[1].Value), out value)) {
                    byte[] bytes = new byte[signal.Size];
                    Array.Copy(BitConverter.GetBytes(value), bytes, Math.Min(signal.Size, 8));
                    m_simIoPort.IoToolMasterOverrideSetValue(signal.Handle, bytes, signal.Size);
                    m_simIoPort.IoToolMasterOverrideEnable(signal.Handle);
                }
            } else {
                m_simIoPort.IoToolMasterOverrideDisable(signal.Handle);
            }
        }

        /// <summary>
        /// Reads the row's port at once and shows its value.
        /// </summary>
        public void UpdateRow(ref CustomDataGridView grid, int row) {
            Signal signal = SignalAt(grid, row);
            if (signal != null) {
                Read(signal);
                SetCell(grid, row, 3, signal.Value.ToString());
            }
        }

        /// <summary>
        /// Unchecks every row of the grid, releases its port's override and empties the value cell.
        /// </summary>
        public void ClearOverrides(DataGridView grid) {
            for (int row = 0; row < grid.Rows.Count; row++) {
                grid.Rows[row].Cells[0].Value = false;
                ApplyOverrides(grid, row, true);
                grid.Rows[row].Cells[1].Value = "";
            }
        }

        private Signal SignalAt(DataGridView grid, int row) {
            Signal signal;
            m_byName.TryGetValue(Convert.ToString(grid.Rows[row].Cells[2].Value), out signal);
            return signal;
        }

        /// <summary>
        /// Reads the value programs now get. The bytes are little endian; 4-byte ports are shown as
        /// signed ints (the size SimIO users write ints with), others as unsigned up to 8 bytes.
        /// </summary>
        private void Read(Signal signal) {
            m_simIoPort.IoRead(signal.Handle, ref signal.Bytes, signal.Size);
            long value = 0;
            for (int i = Math.Min(signal.Size, 8) - 1; i >= 0; i--) {
                value = (value << 8) | signal.Bytes[i];
            }
            signal.Value = signal.Size == 4 ? (int)value : value;
        }

        private static void SetCell(DataGridView grid, int row, int column, string text) {
            DataGridViewCell cell = grid.Rows[row].Cells[column];
            if (!text.Equals(cell.Value)) {
                cell.Value = text;
            }
        }
    }
}
