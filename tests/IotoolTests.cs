/*
 * Tests reach MainForm's private fields and handlers by reflection and drive its menus, grid and
 * file dialogs the way a person would. They read and write ports through their own SimIoPort,
 * which shows what other readers of a port see. Pump runs the message loop wherever the form
 * updates on its own, and Tick forces one update when a test needs it at once. Dispose closes
 * every form a test opened and deletes the temporary settings file.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Briberix.CaldaRex;
using Iotool;
using Xunit;

namespace Tests
{
    // Drives Iotool's MainForm (under Xvfb) as its menus and controls do, against the shared port
    // table. Each test writes its own ports first; other ports in the table are left alone. The
    // settings file is pointed at a temporary file. Only the script test meets message boxes, and answers them.
    public class IotoolTests : IDisposable
    {
        /// <summary>
        /// Covers private instance and static members, so Get, Set and Tick find the form's
        /// non-public fields and handlers.
        /// </summary>
        private const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static;
        private readonly SimIoPort io = new SimIoPort();
        /// <summary>
        /// A new name for each test instance, so tests never read settings that another test saved.
        /// </summary>
        private readonly string settings = Path.Combine(Path.GetTempPath(), "iotool-tests-" + Guid.NewGuid() + ".xml");
        private readonly List<Form> forms = new List<Form>();

        public void Dispose()
        {
            forms.ForEach(f => f.Dispose());
            // File.Delete raises no error when a test never made the file.
            File.Delete(settings);
        }

        /// <summary>
        /// The settings path is set before Show, so whatever the form loads or saves there goes to
        /// this test's file; the form is recorded for disposal.
        /// </summary>
        private MainForm Open()
        {
            MainForm form = new MainForm();
            Set(form, "m_initFilePath", settings);
            forms.Add(form);
            form.Show();
            return form;
        }

        /// <summary>
        /// GetField returns null for a wrong name, so a misspelt field fails here with a
        /// NullReferenceException.
        /// </summary>
        internal static T Get<T>(object o, string field) => (T)o.GetType().GetField(field, Private).GetValue(o);

        private static void Set(object o, string field, object value) => o.GetType().GetField(field, Private).SetValue(o, value);

        /// <summary>
        /// Calls the form's update handler directly with a null sender, so one refresh happens at
        /// once instead of on the timer interval.
        /// </summary>
        private static void Tick(MainForm form) => typeof(MainForm).GetMethod("updateTimer_Tick", Private).Invoke(form, new object[] { null, EventArgs.Empty });

        /// <summary>
        /// Polls every 10 ms while processing window messages and gives up after 10 s without
        /// failing; callers assert the condition again afterwards, so a timeout shows up as a
        /// failed assertion.
        /// </summary>
        internal static void Pump(Func<bool> done)
        {
            for (DateTime end = DateTime.Now.AddSeconds(10); !done() && DateTime.Now < end; Thread.Sleep(10))
            {
                Application.DoEvents();
            }
        }

        /// <summary>
        /// Connects the named port as 4 bytes, turns off the tool's master override for it, and
        /// writes the value in the machine's byte order that Read uses too.
        /// </summary>
        private IOHandle Port(string name, int value)
        {
            IOHandle h = io.IoConnect(name, 4);
            io.IoToolMasterOverrideDisable(h);
            io.IoWrite(h, BitConverter.GetBytes(value), 4);
            return h;
        }

        private int Read(IOHandle h)
        {
            byte[] data = new byte[4];
            io.IoRead(h, ref data, 4);
            return BitConverter.ToInt32(data, 0);
        }

        // Makes the form the active one (the grid's handlers act only then), puts the current cell
        // on the row's check box and ticks or unticks it there, as a click does.
        private static void Check(DataGridView grid, DataGridViewRow row, bool value)
        {
            Form form = grid.FindForm();
            form.Activate();
            // Activate does not take effect at once, so the loop pumps messages until the form is
            // the active one.
            Pump(() => Form.ActiveForm == form);
            grid.CurrentCell = row.Cells[0];
            grid.BeginEdit(false);
            ((DataGridViewCheckBoxCell)row.Cells[0]).EditingCellFormattedValue = value;
        }

        // Runs the action while answering the file dialog it opens as a person does: the folder,
        // then the file typed into its file name box, each followed by Open (the folder the dialog
        // starts in may not exist here). A dialog or box still open 5 s later is answered with its
        // first button, so that the test fails instead of hanging.
        internal static void Opening(string path, Action action)
        {
            // Two answers in order: first the folder, then the full path.
            Queue<string> typed = new Queue<string>(new[] { Path.GetDirectoryName(path), path });
            // Counts ticks with a dialog open and nothing left to type; at 100 ms a tick, 50 ticks
            // make the 5 s limit.
            int ticks = 0;
            var timer = new System.Windows.Forms.Timer { Interval = 100 };
            timer.Tick += delegate
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                // The file name box is taken to be the dialog's combo box that allows typing.
                ComboBox name = dialog?.Controls.OfType<ComboBox>().FirstOrDefault(c => c.DropDownStyle == ComboBoxStyle.DropDown);
                if (name != null && typed.Count > 0)
                {
                    name.Text = typed.Dequeue();
                    // The click is posted with BeginInvoke, so it runs after this Tick handler has
                    // returned.
                    dialog.BeginInvoke((MethodInvoker)dialog.Controls.OfType<Button>().First(b => b.Text == "Open").PerformClick);
                }
                else if (dialog != null && ++ticks > 50)
                    dialog.Controls.OfType<Button>().First().PerformClick();
            };
            // The Windows Forms timer ticks inside the message loop of whatever modal dialog the
            // action opens, so it can answer that dialog while action is still blocked.
            timer.Start();
            // Disposing the timer in finally stops it from answering dialogs of later steps, even
            // when the action throws.
            try { action(); }
            finally { timer.Dispose(); }
        }

        // Types text into the current cell and leaves the edit.
        private static void Type(DataGridView grid, string text)
        {
            // EditingControl exists only while an edit is in progress, so the edit must begin
            // first; EndEdit then commits the text.
            grid.BeginEdit(true);
            grid.EditingControl.Text = text;
            grid.EndEdit();
        }

        /// <summary>
        /// Column 2 holds the port name, and Single fails the test if the name is on no row or on
        /// several.
        /// </summary>
        private static DataGridViewRow Row(DataGridView grid, string name) =>
            grid.Rows.Cast<DataGridViewRow>().Single(r => name.Equals(r.Cells[2].Value));

        [Fact]
        public void ListsEveryPortAndRefreshesIt()
        {
            IOHandle h = Port("tests.iotool.list", 7);
            MainForm form = Open();
            CustomDataGridView grid = Get<CustomDataGridView>(form, "mainDataGridView");
            // The main grid has one row for each entry in the port table.
            Assert.Equal(io.IoGetNumEntries(), grid.Rows.Count);
            Assert.Equal("7", Row(grid, "tests.iotool.list").Cells[3].Value);

            io.IoWrite(h, BitConverter.GetBytes(-8), 4);
            // Here the form refreshes on its own timer, so the test pumps messages until the new
            // value appears.
            Pump(() => "-8".Equals(Row(grid, "tests.iotool.list").Cells[3].Value));
            Assert.Equal("-8", Row(grid, "tests.iotool.list").Cells[3].Value);

            // Edit > Update > 500 ms
            Get<ToolStripMenuItem>(form, "toolStripMenuItem13").PerformClick();
            // The menu item sets the refresh interval to 500 ms and shows it in the window title.
            Assert.Equal(500, Get<System.Windows.Forms.Timer>(form, "updateTimer").Interval);
            Assert.Contains("500", form.Text);
        }

        [Fact]
        public void OverrideFromTheGridReachesEveryReaderUntilReleased()
        {
            IOHandle h = Port("tests.iotool.override", 5);
            MainForm form = Open();
            CustomDataGridView grid = Get<CustomDataGridView>(form, "mainDataGridView");
            DataGridViewRow row = Row(grid, "tests.iotool.override");

            // Tick column 0 and leave it: the current cell moves to column 1, seeded with the value.
            Check(grid, row, true);
            // Moving the current cell away from the check box ends that edit, and the override
            // cell is then seeded with the port's value 5.
            grid.CurrentCell = row.Cells[1];
            Assert.Same(row.Cells[1], grid.CurrentCell);
            Assert.Equal("5", row.Cells[1].Value);
            Type(grid, "77");
            // A write through the test's own handle is held off by the override, and a new
            // connection to the port reads 77, so every reader sees the override.
            io.IoWrite(h, BitConverter.GetBytes(6), 4);
            Assert.Equal(77, Read(io.IoConnect("tests.iotool.override", 4)));
            // The grid shows 77 only after a refresh.
            Tick(form);
            Assert.Equal("77", row.Cells[3].Value);

            // Unticking releases the port: it reads the 6 written during the override, and the
            // override cell is emptied.
            Check(grid, row, false);
            grid.EndEdit();
            Assert.Equal(6, Read(h));
            Assert.Equal("", row.Cells[1].Value);

            Check(grid, row, true);
            grid.EndEdit();
            Type(grid, "88");
            // Once the box is ticked again, typing 88 takes effect at once.
            Assert.Equal(88, Read(h));
            // Clearing all overrides brings back 6 and unticks and empties the row.
            Get<ToolStripMenuItem>(form, "clearAllOverridesToolStripMenuItem").PerformClick();
            Assert.Equal(6, Read(h));
            Assert.False(Convert.ToBoolean(row.Cells[0].Value));
            Assert.Equal("", row.Cells[1].Value);
        }

        [Fact]
        public void CheckedColumnsShowBinaryHexMinMaxAndHistory()
        {
            IOHandle h = Port("tests.iotool.columns", 3);
            MainForm form = Open();
            CheckedListBox options = Get<CheckedListBox>(form, "checkedListBox1");
            for (int i = 0; i < options.Items.Count; i++)
            {
                // Each option is selected and then checked, in the order a click would do both.
                options.SelectedIndex = i;
                options.SetItemChecked(i, true);
            }
            foreach (int value in new[] { 3, 9, 5 })
            {
                io.IoWrite(h, BitConverter.GetBytes(value), 4);
                // A refresh after each write makes each value one history sample, so min 3 and max
                // 9 come from the samples.
                Tick(form);
            }
            CustomDataGridView grid = Get<CustomDataGridView>(form, "mainDataGridView");
            DataGridViewRow row = Row(grid, "tests.iotool.columns");
            // The 32 bits are shown in four groups of 8 and the hex value as 8 digits; history
            // lists the newest value first.
            Assert.Equal("00000000 00000000 00000000 00000101", row.Cells["Binary Value"].Value);
            Assert.Equal("0x00000005", row.Cells["Hex Value"].Value);
            Assert.Equal("3", row.Cells["Min Value"].Value);
            Assert.Equal("9", row.Cells["Max Value"].Value);
            DataGridViewComboBoxCell history = (DataGridViewComboBoxCell)row.Cells["History"];
            Assert.Equal(new object[] { "5", "9", "3" }, history.Items.Cast<object>());
            Assert.Equal("5", history.Value);
        }

        [Fact]
        public void FilterOnStringShowsThoseSignalsAndClearAllReleasesTheirOverrides()
        {
            IOHandle a = Port("tests.iotool.filter.a", 1);
            Port("tests.iotool.filter.b", 2);
            Port("tests.iotool.unfiltered", 3);
            MainForm form = Open();
            // The upper-case filter matches the lower-case names, and the unfiltered port, which
            // lacks that text, is not listed.
            Get<TextBox>(form, "filterStringTextBox").Text = "IOTOOL.FILTER";
            Get<Button>(form, "filterStringBtn").PerformClick();

            // One click creates exactly one filter view.
            FilterView view = Assert.Single(Get<List<FilterView>>(form, "m_filterViewList"));
            DataGridView grid = view.GetFilterListView();
            Assert.Equal(new[] { "tests.iotool.filter.a", "tests.iotool.filter.b" },
                grid.Rows.Cast<DataGridViewRow>().Select(r => (string)r.Cells[2].Value).OrderBy(n => n));
            io.IoWrite(a, BitConverter.GetBytes(11), 4);
            Pump(() => "11".Equals(Row(grid, "tests.iotool.filter.a").Cells[3].Value));
            Assert.Equal("11", Row(grid, "tests.iotool.filter.a").Cells[3].Value);

            // Ticking a row in the filter view holds the port at its shown value.
            Row(grid, "tests.iotool.filter.a").Cells[0].Value = true;
            // The write through the test's handle is held off at the shown 11 by the filter view's
            // override.
            io.IoWrite(a, BitConverter.GetBytes(12), 4);
            Assert.Equal(11, Read(a));
            // Clearing all overrides in the main form also releases the override made in the
            // filter view.
            Get<ToolStripMenuItem>(form, "clearAllOverridesToolStripMenuItem").PerformClick();
            Assert.Equal(12, Read(a));
        }

        [Fact]
        public void SavedScriptLoadsAndOverridesItsSignalForItsTime()
        {
            IOHandle h = Port("tests.iotool.script", 5);
            // The script file sits next to the settings file and is deleted once loaded, so
            // running the script does not depend on it.
            string file = settings + ".script.xml";
            ScriptView editor = new ScriptView();
            forms.Add(editor);
            editor.Show();
            ((DataTable)editor.GetScriptList().DataSource).Rows.Add("tests.iotool.script", "42", "3", "5");
            editor.SetFileName(file);
            ((Button)editor.Controls.Find("saveBtn", true)[0]).PerformClick();

            // Load Script, its file dialog answered with the saved file.
            MainForm form = Open();
            Opening(file, Get<ToolStripMenuItem>(form, "toolStripMenuItem17").PerformClick);
            File.Delete(file);
            // Loading leaves a ScriptView in the form; IsType checks that it is there, and it is
            // recorded for disposal.
            forms.Add(Assert.IsType<ScriptView>(Get<ScriptView>(form, "m_scriptView")));

            Button start = Get<Button>(form, "scriptBtn");
            start.PerformClick();
            Assert.StartsWith("Script running", start.Text);
            List<int> seen = new List<int>();
            // Samples the port every 10 ms until the button text returns. The first sample, 5,
            // shows that the override does not start at once, 42 shows that it took effect, and
            // the final 5 shows that it was released.
            Pump(() => { seen.Add(Read(h)); return start.Text == "Start Script"; });
            Assert.Equal("Start Script", start.Text);
            Assert.Equal(5, seen[0]);
            Assert.Contains(42, seen);
            Assert.Equal(5, Read(h));
        }

        [Fact]
        public void ScriptThatCannotRunEndsAndReleasesItsSignal()
        {
            IOHandle h = Port("tests.iotool.script.fail", 5);
            string file = settings + ".script.xml";
            // The XML is cut off in the middle, so it cannot be parsed.
            File.WriteAllText(file, "<DocumentElement><ToXml><SignalName>x</Sig");
            MainForm form = Open();
            ToolStripMenuItem load = Get<ToolStripMenuItem>(form, "toolStripMenuItem17");
            // Load Script on a file that is no script XML: its error is shown, nothing is loaded.
            Opening(file, () => SimCanConfiguratorTests.Answering(load.PerformClick, "OK"));
            // A failed load leaves no ScriptView in the form.
            Assert.Null(Get<ScriptView>(form, "m_scriptView"));

            // Scripts of one row each: a signal that isn't there, an override time that the worker
            // thread cannot wait.
            Button start = Get<Button>(form, "scriptBtn");
            // Each row holds a port name, an override value and an override time, separated by a
            // vertical bar; the second row's time is -1.
            foreach (string row in new[] { "tests.iotool.no.such.port|1|1", "tests.iotool.script.fail|42|-1" })
            {
                string[] cells = row.Split('|');
                File.WriteAllText(file, string.Format("<DocumentElement><ToXml><SignalName>{0}</SignalName><OverrideValue>{1}</OverrideValue>" +
                    "<OverrideTime>{2}</OverrideTime><StartTimeOffset>0</StartTimeOffset></ToXml></DocumentElement>", cells[0], cells[1], cells[2]));
                Opening(file, load.PerformClick);
                forms.Add(Get<ScriptView>(form, "m_scriptView"));
                // Any message box raised while the script starts or runs is answered with OK, and
                // messages are pumped until the button text returns.
                SimCanConfiguratorTests.Answering(() => { start.PerformClick(); Pump(() => start.Text == "Start Script"); }, "OK");
                Assert.Equal("Start Script", start.Text);
                // After a failed run the script is not marked as running, the port reads its own 5
                // again, and its check box in the main grid is left unticked.
                Assert.False(Get<bool>(form, "m_scriptRunning"));
                Assert.Equal(5, Read(h));
                Assert.False(Convert.ToBoolean(Row(Get<CustomDataGridView>(form, "mainDataGridView"), "tests.iotool.script.fail").Cells[0].Value));
            }
            File.Delete(file);
        }

        [Fact]
        public void SettingsAreSavedOnCloseAndRestoredAtStart()
        {
            MainForm form = Open();
            // isAdmin is set on the form before it is closed.
            Set(form, "isAdmin", true);
            form.Bounds = new Rectangle(20, 30, 490, 470);
            CheckedListBox options = Get<CheckedListBox>(form, "checkedListBox1");
            options.SelectedIndex = 1;
            options.SetItemChecked(1, true);
            // Closing saves the bounds and the checked option to the temporary settings file.
            form.Close();

            MainForm again = Open();
            Assert.Equal(new Rectangle(20, 30, 490, 470), again.Bounds);
            Assert.True(Get<CheckedListBox>(again, "checkedListBox1").GetItemChecked(1));
            // Option 1 is the hex column, so restoring its check also brings back the Hex Value
            // column.
            Assert.True(Get<CustomDataGridView>(again, "mainDataGridView").Columns.Contains("Hex Value"));
        }
    }
}
