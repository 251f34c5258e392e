/*
 * Shows the signals of a simulated I/O port in a grid and lets the user override their values,
 * either by hand or by timed scripts. A UI timer refreshes the grid through the shared ListData
 * (m_data), which also maps signal names and handles to grid rows. Settings such as window bounds,
 * extra columns, the signal limit and the trace target are read from an XML file when the form
 * loads and written back on close, but only for administrators. Script rows each run on their own
 * worker thread, which overrides one signal for a time and hands every grid change back to the UI
 * thread with Invoke. Filter windows show subsets of the rows and are tracked in a list so that
 * they can be cleared or closed together.
 */
namespace Iotool {
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Windows.Forms;
    using Briberix.CaldaRex;
    using System.Security.Principal;

    public class MainForm : Form {

        /// <summary>
        /// Stored in the settings file as its integer value (0 to 3), so the order of the members
        /// must stay fixed.
        /// </summary>
        private enum TraceTarget {
            Off = 0,
            ConsoleWindow,
            MessageBox,
            All
        }

        /// <summary>
        /// Used as MaxDropDownItems of the History combo box column.
        /// </summary>
        const int m_maxNumberOfHistoryEntries = 30;
        /// <summary>
        /// Upper limit for the max entries setting, and the value used when no settings file exists
        /// or an entry is outside 1 to this limit.
        /// </summary>
        const int m_maxNumberOfIoSignals = 100000;

        private IContainer components;
        private ToolStripMenuItem fileToolStripMenuItem;
        private ToolStripMenuItem editToolStripMenuItem;
        private ToolStripMenuItem viewToolStripMenuItem;
        private ToolStripMenuItem helpToolStripMenuItem;
        private MenuStrip mainMenu;
        private ContextMenuStrip saveSignals;
        private ToolStripMenuItem toolStripMenuItem3;
        private SaveFileDialog saveFileDialog1;
        private OpenFileDialog scriptOpenFileDialog;
        private OpenFileDialog openFileDialog2;
        private ToolStripMenuItem toolStripMenuItem4;
        private ToolStripMenuItem toolStripMenuItem5;
        private ToolStripMenuItem toolStripMenuItem6;
        private ToolStripMenuItem toolStripMenuItem7;
        private ToolStripMenuItem toolStripMenuItem8;
        private ToolStripMenuItem toolStripMenuItem9;
        private ToolStripMenuItem toolStripMenuItem10;
        private ToolStripMenuItem toolStripMenuItem11;
        private ToolStripMenuItem toolStripMenuItem12;
        private ToolStripMenuItem toolStripMenuItem13;
        private ToolStripMenuItem toolStripMenuItem14;
        private ToolStripMenuItem toolStripMenuItem15;
        private ToolStripMenuItem toolStripMenuItem16;
        private ContextMenuStrip scriptList;
        private ToolStripMenuItem toolStripMenuItem17;
        private ToolStripMenuItem toolStripMenuItem18;
        private System.Windows.Forms.Timer updateTimer;
        private ContextMenuStrip inputMode;
        private ToolStripMenuItem toolStripMenuItem19;
        private ToolStripMenuItem toolStripMenuItem20;
        private ToolStripMenuItem toolStripMenuItem21;
        private Button scriptBtn;
        private CheckedListBox checkedListBox1;
        private Button filterBtn;
        private CustomDataGridView mainDataGridView;
        private PictureBox pictureBox1;
        private ToolStripMenuItem clearAllOverridesToolStripMenuItem;
        private ToolStripMenuItem disconnectAllSignalToolStripMenuItem;
        private GroupBox filterGroupBox;
        private Button filterStringBtn;
        private TextBox filterStringTextBox;
        private GroupBox miscGroupBox;
        private ToolStripMenuItem filterToolStripMenuItem;
        private ToolStripMenuItem filterBasedOnSelectionToolStripMenuItem;
        private ToolStripMenuItem filterBasedOnStringToolStripMenuItem;
        private DataGridViewCheckBoxColumn dataGridViewTextBoxColumn1;
        private DataGridViewTextBoxColumn Column3;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
        private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
        private ToolStripMenuItem maxNumberOfIOEntriesToolStripMenuItem;
        private ToolStripComboBox maxEntriesComboBox1;
        private ToolStripMenuItem traceTargetToolStripMenuItem;
        private ToolStripMenuItem traceTargetOffToolStripMenuItem;
        private ToolStripMenuItem traceTargetOnlyConsoleWindowToolStripMenuItem;
        private ToolStripMenuItem traceTargetOnlyMessageBoxToolStripMenuItem;
        private ToolStripMenuItem traceTargetAllToolStripMenuItem;

        /// <summary>
        /// One slot per script row. A slot stays null when no port signal has the row's name, and
        /// only non-null slots get a thread.
        /// </summary>
        private ScriptHolder[] m_scriptHold;
        private ScriptView m_scriptView;
        private DataGridView m_scriptList;
        /// <summary>
        /// Number of script threads started in the current run. Each worker compares its exit count
        /// with this value to find out which thread finishes last.
        /// </summary>
        private int m_scriptThreadsNum;
        /// <summary>
        /// Incremented with Interlocked by each worker thread as it ends, whether it failed or not.
        /// </summary>
        private int m_scriptThreadsExitNum;
        /// <summary>
        /// True from the start of a script run until OnScriptDoneEvent or the error path clears it.
        /// While it is true, the timer animates the button and a ticked override box does not jump
        /// into editing.
        /// </summary>
        private bool m_scriptRunning;
        /// <summary>
        /// True until the first Min Value update after the column is added. It is reset whenever
        /// that column is unchecked, so a re-added column starts a fresh pass.
        /// </summary>
        private bool m_firstMin;
        private bool m_firstMax;
        /// <summary>
        /// Non-admins neither see the max entries menu nor save settings on close.
        /// </summary>
        private bool isAdmin;
        private SimIoPort m_simIoPort;
        /// <summary>
        /// The max entries value in force; it is persisted on close. m_tmpMaxEntries holds the text
        /// being typed in the combo box until the dropdown closes.
        /// </summary>
        private int m_maxEntries;
        private int m_tmpMaxEntries;
        private TraceTarget m_traceTarget;
        private ListData m_data;
        /// <summary>
        /// Open filter windows. Each one removes itself on FormClosed, so iterating this list while
        /// closing windows needs a copy.
        /// </summary>
        private List<FilterView> m_filterViewList;
        private string m_initFilePath;

        /// <summary>
        /// Standard designer disposal of the components container, which owns the context menus and
        /// the timer.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout and event wiring. The grid's first four columns are fixed by position
        /// and other code indexes cells by them: 0 override check box (stored as the strings
        /// "true"/"false"), 1 override value, 2 port name, 3 value. Optional columns are appended
        /// after index 3. The update menu items all use CheckOnClick, and their handlers uncheck
        /// the siblings.
        /// </summary>
        private void InitializeComponent() {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(MainForm));
            DataGridViewCellStyle columnHeaderStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle cellStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle rowHeaderStyle = new DataGridViewCellStyle();
            inputMode = new ContextMenuStrip(components);
            toolStripMenuItem19 = new ToolStripMenuItem();
            toolStripMenuItem20 = new ToolStripMenuItem();
            toolStripMenuItem21 = new ToolStripMenuItem();
            fileToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem4 = new ToolStripMenuItem();
            editToolStripMenuItem = new ToolStripMenuItem();
            maxNumberOfIOEntriesToolStripMenuItem = new ToolStripMenuItem();
            maxEntriesComboBox1 = new ToolStripComboBox();
            traceTargetToolStripMenuItem = new ToolStripMenuItem();
            traceTargetOffToolStripMenuItem = new ToolStripMenuItem();
            traceTargetOnlyConsoleWindowToolStripMenuItem = new ToolStripMenuItem();
            traceTargetOnlyMessageBoxToolStripMenuItem = new ToolStripMenuItem();
            traceTargetAllToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem5 = new ToolStripMenuItem();
            toolStripMenuItem6 = new ToolStripMenuItem();
            toolStripMenuItem7 = new ToolStripMenuItem();
            toolStripMenuItem8 = new ToolStripMenuItem();
            toolStripMenuItem9 = new ToolStripMenuItem();
            toolStripMenuItem10 = new ToolStripMenuItem();
            toolStripMenuItem11 = new ToolStripMenuItem();
            toolStripMenuItem12 = new ToolStripMenuItem();
            toolStripMenuItem13 = new ToolStripMenuItem();
            toolStripMenuItem14 = new ToolStripMenuItem();
            clearAllOverridesToolStripMenuItem = new ToolStripMenuItem();
            disconnectAllSignalToolStripMenuItem = new ToolStripMenuItem();
            viewToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem15 = new ToolStripMenuItem();
            helpToolStripMenuItem = new ToolStripMenuItem();
            toolStripMenuItem16 = new ToolStripMenuItem();
            mainMenu = new MenuStrip();
            filterToolStripMenuItem = new ToolStripMenuItem();
            filterBasedOnSelectionToolStripMenuItem = new ToolStripMenuItem();
            filterBasedOnStringToolStripMenuItem = new ToolStripMenuItem();
            saveSignals = new ContextMenuStrip(components);
            toolStripMenuItem3 = new ToolStripMenuItem();
            saveFileDialog1 = new SaveFileDialog();
            scriptOpenFileDialog = new OpenFileDialog();
            openFileDialog2 = new OpenFileDialog();
            scriptList = new ContextMenuStrip(components);
            toolStripMenuItem17 = new ToolStripMenuItem();
            toolStripMenuItem18 = new ToolStripMenuItem();
            updateTimer = new System.Windows.Forms.Timer(components);
            scriptBtn = new Button();
            checkedListBox1 = new CheckedListBox();
            filterBtn = new Button();
            pictureBox1 = new PictureBox();
            filterGroupBox = new GroupBox();
            filterStringTextBox = new TextBox();
            filterStringBtn = new Button();
            miscGroupBox = new GroupBox();
            mainDataGridView = new CustomDataGridView();
            dataGridViewTextBoxColumn1 = new DataGridViewCheckBoxColumn();
            Column3 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn2 = new DataGridViewTextBoxColumn();
            dataGridViewTextBoxColumn3 = new DataGridViewTextBoxColumn();
            inputMode.SuspendLayout();
            mainMenu.SuspendLayout();
            saveSignals.SuspendLayout();
            scriptList.SuspendLayout();
            ((ISupportInitialize)pictureBox1).BeginInit();
            filterGroupBox.SuspendLayout();
            miscGroupBox.SuspendLayout();
            ((ISupportInitialize)mainDataGridView).BeginInit();
            SuspendLayout();
            // inputMode
            inputMode.Items.AddRange(new ToolStripItem[] {
                toolStripMenuItem19,
                toolStripMenuItem20,
                toolStripMenuItem21});
            inputMode.Name = "inputMode";
            inputMode.Size = new Size(166, 70);
            // toolStripMenuItem19
            toolStripMenuItem19.Name = "toolStripMenuItem19";
            toolStripMenuItem19.Size = new Size(165, 22);
            toolStripMenuItem19.Text = "Hexa";
            // toolStripMenuItem20
            toolStripMenuItem20.Name = "toolStripMenuItem20";
            toolStripMenuItem20.Size = new Size(165, 22);
            toolStripMenuItem20.Text = "Binary";
            // toolStripMenuItem21
            toolStripMenuItem21.Name = "toolStripMenuItem21";
            toolStripMenuItem21.Size = new Size(165, 22);
            toolStripMenuItem21.Text = "Decimal (default)";
            // fileToolStripMenuItem
            fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                toolStripMenuItem4});
            fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            fileToolStripMenuItem.Size = new Size(37, 20);
            fileToolStripMenuItem.Text = "File";
            // toolStripMenuItem4
            toolStripMenuItem4.Name = "toolStripMenuItem4";
            toolStripMenuItem4.Size = new Size(103, 22);
            toolStripMenuItem4.Text = "Close";
            toolStripMenuItem4.Click += new EventHandler(toolStripMenuItem4_Click);
            // editToolStripMenuItem
            editToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                maxNumberOfIOEntriesToolStripMenuItem,
                traceTargetToolStripMenuItem,
                toolStripMenuItem5,
                clearAllOverridesToolStripMenuItem,
                disconnectAllSignalToolStripMenuItem});
            editToolStripMenuItem.Name = "editToolStripMenuItem";
            editToolStripMenuItem.Size = new Size(39, 20);
            editToolStripMenuItem.Text = "Edit";
            // maxNumberOfIOEntriesToolStripMenuItem
            maxNumberOfIOEntriesToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                maxEntriesComboBox1});
            maxNumberOfIOEntriesToolStripMenuItem.Name = "maxNumberOfIOEntriesToolStripMenuItem";
            maxNumberOfIOEntriesToolStripMenuItem.Size = new Size(217, 22);
            maxNumberOfIOEntriesToolStripMenuItem.Text = "Max Number of I/O Signals";
            maxNumberOfIOEntriesToolStripMenuItem.DropDownClosed += new EventHandler(maxNumberOfIOEntriesToolStripMenuItem_DropDownClosed);
            // maxEntriesComboBox1
            maxEntriesComboBox1.Items.AddRange(new object[] {
                "10000",
                "20000",
                "30000",
                "40000",
                "50000",
                "60000",
                "70000",
                "80000",
                "90000",
                "100000"});
            maxEntriesComboBox1.Name = "maxEntriesComboBox1";
            maxEntriesComboBox1.Size = new Size(121, 23);
            maxEntriesComboBox1.TextChanged += new EventHandler(maxEntriesComboBox1_TextChanged);
            // traceTargetToolStripMenuItem
            traceTargetToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                traceTargetOffToolStripMenuItem,
                traceTargetOnlyConsoleWindowToolStripMenuItem,
                traceTargetOnlyMessageBoxToolStripMenuItem,
                traceTargetAllToolStripMenuItem});
            traceTargetToolStripMenuItem.Name = "traceTargetToolStripMenuItem";
            traceTargetToolStripMenuItem.Size = new Size(217, 22);
            traceTargetToolStripMenuItem.Text = "Trace Target";
            // traceTargetOffToolStripMenuItem
            traceTargetOffToolStripMenuItem.CheckOnClick = true;
            traceTargetOffToolStripMenuItem.Name = "traceTargetOffToolStripMenuItem";
            traceTargetOffToolStripMenuItem.Size = new Size(192, 22);
            traceTargetOffToolStripMenuItem.Text = "Off";
            traceTargetOffToolStripMenuItem.Click += new EventHandler(traceTarget_Click);
            // traceTargetOnlyConsoleWindowToolStripMenuItem
            traceTargetOnlyConsoleWindowToolStripMenuItem.CheckOnClick = true;
            traceTargetOnlyConsoleWindowToolStripMenuItem.Name = "traceTargetOnlyConsoleWindowToolStripMenuItem";
            traceTargetOnlyConsoleWindowToolStripMenuItem.Size = new Size(192, 22);
            traceTargetOnlyConsoleWindowToolStripMenuItem.Text = "Only Console Window";
            traceTargetOnlyConsoleWindowToolStripMenuItem.Click += new EventHandler(traceTarget_Click);
            // traceTargetOnlyMessageBoxToolStripMenuItem
            traceTargetOnlyMessageBoxToolStripMenuItem.CheckOnClick = true;
            traceTargetOnlyMessageBoxToolStripMenuItem.Name = "traceTargetOnlyMessageBoxToolStripMenuItem";
            traceTargetOnlyMessageBoxToolStripMenuItem.Size = new Size(192, 22);
            traceTargetOnlyMessageBoxToolStripMenuItem.Text = "Only Message Box";
            traceTargetOnlyMessageBoxToolStripMenuItem.Click += new EventHandler(traceTarget_Click);
            // traceTargetAllToolStripMenuItem
            traceTargetAllToolStripMenuItem.CheckOnClick = true;
            traceTargetAllToolStripMenuItem.Name = "traceTargetAllToolStripMenuItem";
            traceTargetAllToolStripMenuItem.Size = new Size(192, 22);
            traceTargetAllToolStripMenuItem.Text = "All";
            traceTargetAllToolStripMenuItem.Click += new EventHandler(traceTarget_Click);
            // toolStripMenuItem5
            toolStripMenuItem5.DropDownItems.AddRange(new ToolStripItem[] {
                toolStripMenuItem6,
                toolStripMenuItem7,
                toolStripMenuItem8,
                toolStripMenuItem9,
                toolStripMenuItem10,
                toolStripMenuItem11,
                toolStripMenuItem12,
                toolStripMenuItem13,
                toolStripMenuItem14});
            toolStripMenuItem5.Name = "toolStripMenuItem5";
            toolStripMenuItem5.Size = new Size(217, 22);
            toolStripMenuItem5.Text = "Update";
            // toolStripMenuItem6
            toolStripMenuItem6.CheckOnClick = true;
            toolStripMenuItem6.Name = "toolStripMenuItem6";
            toolStripMenuItem6.Size = new Size(152, 22);
            toolStripMenuItem6.Text = "10  [ms]";
            toolStripMenuItem6.Click += new EventHandler(toolStripMenuItem6_Click);
            // toolStripMenuItem7
            toolStripMenuItem7.CheckOnClick = true;
            toolStripMenuItem7.Name = "toolStripMenuItem7";
            toolStripMenuItem7.Size = new Size(152, 22);
            toolStripMenuItem7.Text = "20  [ms]";
            toolStripMenuItem7.Click += new EventHandler(toolStripMenuItem7_Click);
            // toolStripMenuItem8
            toolStripMenuItem8.CheckOnClick = true;
            toolStripMenuItem8.Name = "toolStripMenuItem8";
            toolStripMenuItem8.Size = new Size(152, 22);
            toolStripMenuItem8.Text = "30  [ms]";
            toolStripMenuItem8.Click += new EventHandler(toolStripMenuItem8_Click);
            // toolStripMenuItem9
            toolStripMenuItem9.CheckOnClick = true;
            toolStripMenuItem9.Name = "toolStripMenuItem9";
            toolStripMenuItem9.Size = new Size(152, 22);
            toolStripMenuItem9.Text = "40  [ms]";
            toolStripMenuItem9.Click += new EventHandler(toolStripMenuItem9_Click);
            // toolStripMenuItem10
            toolStripMenuItem10.CheckOnClick = true;
            toolStripMenuItem10.Name = "toolStripMenuItem10";
            toolStripMenuItem10.Size = new Size(152, 22);
            toolStripMenuItem10.Text = "50  [ms]";
            toolStripMenuItem10.Click += new EventHandler(toolStripMenuItem10_Click);
            // toolStripMenuItem11
            toolStripMenuItem11.CheckOnClick = true;
            toolStripMenuItem11.Name = "toolStripMenuItem11";
            toolStripMenuItem11.Size = new Size(152, 22);
            toolStripMenuItem11.Text = "100  [ms]";
            toolStripMenuItem11.Click += new EventHandler(toolStripMenuItem11_Click);
            // toolStripMenuItem12
            toolStripMenuItem12.CheckOnClick = true;
            toolStripMenuItem12.Name = "toolStripMenuItem12";
            toolStripMenuItem12.Size = new Size(152, 22);
            toolStripMenuItem12.Text = "200  [ms]";
            toolStripMenuItem12.Click += new EventHandler(toolStripMenuItem12_Click);
            // toolStripMenuItem13
            toolStripMenuItem13.CheckOnClick = true;
            toolStripMenuItem13.Name = "toolStripMenuItem13";
            toolStripMenuItem13.Size = new Size(152, 22);
            toolStripMenuItem13.Text = "500  [ms]";
            toolStripMenuItem13.Click += new EventHandler(toolStripMenuItem13_Click);
            // toolStripMenuItem14
            toolStripMenuItem14.CheckOnClick = true;
            toolStripMenuItem14.Name = "toolStripMenuItem14";
            toolStripMenuItem14.Size = new Size(152, 22);
            toolStripMenuItem14.Text = "1000  [ms]";
            toolStripMenuItem14.Click += new EventHandler(toolStripMenuItem14_Click);
            // clearAllOverridesToolStripMenuItem
            clearAllOverridesToolStripMenuItem.Name = "clearAllOverridesToolStripMenuItem";
            clearAllOverridesToolStripMenuItem.Size = new Size(217, 22);
            clearAllOverridesToolStripMenuItem.Text = "Clear All Overrides";
            clearAllOverridesToolStripMenuItem.Click += new EventHandler(clearAllOverridesToolStripMenuItem_Click);
            // disconnectAllSignalToolStripMenuItem
            disconnectAllSignalToolStripMenuItem.Name = "disconnectAllSignalToolStripMenuItem";
            disconnectAllSignalToolStripMenuItem.Size = new Size(217, 22);
            disconnectAllSignalToolStripMenuItem.Text = "Disconnect All Signals";
            disconnectAllSignalToolStripMenuItem.Click += new EventHandler(disconnectAllSignalToolStripMenuItem_Click);
            // viewToolStripMenuItem
            viewToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                toolStripMenuItem15});
            viewToolStripMenuItem.Name = "viewToolStripMenuItem";
            viewToolStripMenuItem.Size = new Size(44, 20);
            viewToolStripMenuItem.Text = "View";
            viewToolStripMenuItem.Visible = false;
            // toolStripMenuItem15
            toolStripMenuItem15.Name = "toolStripMenuItem15";
            toolStripMenuItem15.Size = new Size(152, 22);
            toolStripMenuItem15.Text = "Graphical View";
            toolStripMenuItem15.Click += new EventHandler(toolStripMenuItem15_Click);
            // helpToolStripMenuItem
            helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                toolStripMenuItem16});
            helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            helpToolStripMenuItem.Size = new Size(44, 20);
            helpToolStripMenuItem.Text = "Help";
            // toolStripMenuItem16
            toolStripMenuItem16.Name = "toolStripMenuItem16";
            toolStripMenuItem16.Size = new Size(107, 22);
            toolStripMenuItem16.Text = "About";
            toolStripMenuItem16.Click += new EventHandler(toolStripMenuItem16_Click);
            // mainMenu
            mainMenu.Items.AddRange(new ToolStripItem[] {
                fileToolStripMenuItem,
                editToolStripMenuItem,
                filterToolStripMenuItem,
                viewToolStripMenuItem,
                helpToolStripMenuItem});
            mainMenu.Location = new Point(0, 0);
            mainMenu.Name = "mainMenu";
            mainMenu.Size = new Size(468, 24);
            mainMenu.TabIndex = 0;
            mainMenu.Text = "menuStrip1";
            // filterToolStripMenuItem
            filterToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] {
                filterBasedOnSelectionToolStripMenuItem,
                filterBasedOnStringToolStripMenuItem});
            filterToolStripMenuItem.Name = "filterToolStripMenuItem";
            filterToolStripMenuItem.Size = new Size(45, 20);
            filterToolStripMenuItem.Text = "Filter";
            // filterBasedOnSelectionToolStripMenuItem
            filterBasedOnSelectionToolStripMenuItem.Name = "filterBasedOnSelectionToolStripMenuItem";
            filterBasedOnSelectionToolStripMenuItem.Size = new Size(173, 22);
            filterBasedOnSelectionToolStripMenuItem.Text = "Based on Selection";
            filterBasedOnSelectionToolStripMenuItem.Click += new EventHandler(FilterBtnClick);
            // filterBasedOnStringToolStripMenuItem
            filterBasedOnStringToolStripMenuItem.Name = "filterBasedOnStringToolStripMenuItem";
            filterBasedOnStringToolStripMenuItem.Size = new Size(173, 22);
            filterBasedOnStringToolStripMenuItem.Text = "Based on String";
            filterBasedOnStringToolStripMenuItem.Click += new EventHandler(filterStringBtn_Click);
            // saveSignals
            saveSignals.Items.AddRange(new ToolStripItem[] {
                toolStripMenuItem3});
            saveSignals.Name = "saveSignals";
            saveSignals.Size = new Size(151, 26);
            // toolStripMenuItem3
            toolStripMenuItem3.Name = "toolStripMenuItem3";
            toolStripMenuItem3.Size = new Size(150, 22);
            toolStripMenuItem3.Text = "Select save file";
            toolStripMenuItem3.Click += new EventHandler(toolStripMenuItem3_Click);
            // openFileDialog2
            openFileDialog2.FileName = "openFileDialog2";
            // scriptList
            scriptList.Items.AddRange(new ToolStripItem[] {
                toolStripMenuItem17,
                toolStripMenuItem18});
            scriptList.Name = "scriptList";
            scriptList.Size = new Size(142, 48);
            // toolStripMenuItem17
            toolStripMenuItem17.Name = "toolStripMenuItem17";
            toolStripMenuItem17.Size = new Size(141, 22);
            toolStripMenuItem17.Text = "Load Script";
            toolStripMenuItem17.Click += new EventHandler(toolStripMenuItem17_Click);
            // toolStripMenuItem18
            toolStripMenuItem18.Name = "toolStripMenuItem18";
            toolStripMenuItem18.Size = new Size(141, 22);
            toolStripMenuItem18.Text = "Create Script";
            toolStripMenuItem18.Click += new EventHandler(toolStripMenuItem18_Click);
            // updateTimer
            updateTimer.Tick += new EventHandler(updateTimer_Tick);
            // scriptBtn
            scriptBtn.Location = new Point(6, 19);
            scriptBtn.Name = "scriptBtn";
            scriptBtn.Size = new Size(107, 23);
            scriptBtn.TabIndex = 3;
            scriptBtn.Text = "Start Script";
            scriptBtn.UseVisualStyleBackColor = true;
            scriptBtn.Click += new EventHandler(ScriptBtnClick);
            // checkedListBox1
            checkedListBox1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            checkedListBox1.CheckOnClick = true;
            checkedListBox1.FormattingEnabled = true;
            checkedListBox1.Items.AddRange(new object[] {
                "Binary Value",
                "Hex Value",
                "Max Value",
                "Min Value",
                "History"});
            checkedListBox1.Location = new Point(119, 20);
            checkedListBox1.Name = "checkedListBox1";
            checkedListBox1.Size = new Size(328, 64);
            checkedListBox1.TabIndex = 4;
            checkedListBox1.ThreeDCheckBoxes = true;
            checkedListBox1.ItemCheck += new ItemCheckEventHandler(CheckedListBox1ItemCheck);
            // filterBtn
            filterBtn.ForeColor = Color.Black;
            filterBtn.Location = new Point(6, 19);
            filterBtn.Name = "filterBtn";
            filterBtn.Size = new Size(107, 23);
            filterBtn.TabIndex = 2;
            filterBtn.Text = "Based on Selection";
            filterBtn.UseVisualStyleBackColor = true;
            filterBtn.Click += new EventHandler(FilterBtnClick);
            // pictureBox1
            pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new Point(6, 53);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(69, 30);
            pictureBox1.TabIndex = 20;
            pictureBox1.TabStop = false;
            // filterGroupBox
            filterGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            filterGroupBox.Controls.Add(filterStringTextBox);
            filterGroupBox.Controls.Add(filterStringBtn);
            filterGroupBox.Controls.Add(filterBtn);
            filterGroupBox.Location = new Point(7, 375);
            filterGroupBox.Name = "filterGroupBox";
            filterGroupBox.Size = new Size(454, 48);
            filterGroupBox.TabIndex = 21;
            filterGroupBox.TabStop = false;
            filterGroupBox.Text = "Filter";
            // filterStringTextBox
            filterStringTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            filterStringTextBox.Location = new Point(232, 21);
            filterStringTextBox.Name = "filterStringTextBox";
            filterStringTextBox.Size = new Size(215, 20);
            filterStringTextBox.TabIndex = 4;
            filterStringTextBox.KeyDown += new KeyEventHandler(filterStringTextBox_KeyDown);
            // filterStringBtn
            filterStringBtn.Location = new Point(119, 19);
            filterStringBtn.Name = "filterStringBtn";
            filterStringBtn.Size = new Size(107, 23);
            filterStringBtn.TabIndex = 3;
            filterStringBtn.Text = "Based on String";
            filterStringBtn.UseVisualStyleBackColor = true;
            filterStringBtn.Click += new EventHandler(filterStringBtn_Click);
            // miscGroupBox
            miscGroupBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            miscGroupBox.Controls.Add(scriptBtn);
            miscGroupBox.Controls.Add(pictureBox1);
            miscGroupBox.Controls.Add(checkedListBox1);
            miscGroupBox.Location = new Point(7, 430);
            miscGroupBox.Name = "miscGroupBox";
            miscGroupBox.Size = new Size(454, 91);
            miscGroupBox.TabIndex = 22;
            miscGroupBox.TabStop = false;
            // mainDataGridView
            mainDataGridView.AllowDrop = true;
            mainDataGridView.AllowUserToAddRows = false;
            mainDataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            mainDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            mainDataGridView.BackgroundColor = SystemColors.Control;
            columnHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            columnHeaderStyle.BackColor = SystemColors.Control;
            columnHeaderStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            columnHeaderStyle.ForeColor = SystemColors.WindowText;
            columnHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            columnHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            columnHeaderStyle.WrapMode = DataGridViewTriState.True;
            mainDataGridView.ColumnHeadersDefaultCellStyle = columnHeaderStyle;
            mainDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            mainDataGridView.Columns.AddRange(new DataGridViewColumn[] {
                dataGridViewTextBoxColumn1,
                Column3,
                dataGridViewTextBoxColumn2,
                dataGridViewTextBoxColumn3});
            cellStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            cellStyle.BackColor = SystemColors.Window;
            cellStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            cellStyle.ForeColor = SystemColors.ControlText;
            cellStyle.SelectionBackColor = SystemColors.Highlight;
            cellStyle.SelectionForeColor = SystemColors.HighlightText;
            cellStyle.WrapMode = DataGridViewTriState.False;
            mainDataGridView.DefaultCellStyle = cellStyle;
            mainDataGridView.Location = new Point(7, 33);
            mainDataGridView.Name = "mainDataGridView";
            rowHeaderStyle.Alignment = DataGridViewContentAlignment.MiddleLeft;
            rowHeaderStyle.BackColor = SystemColors.Control;
            rowHeaderStyle.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            rowHeaderStyle.ForeColor = SystemColors.WindowText;
            rowHeaderStyle.SelectionBackColor = SystemColors.Highlight;
            rowHeaderStyle.SelectionForeColor = SystemColors.HighlightText;
            rowHeaderStyle.WrapMode = DataGridViewTriState.True;
            mainDataGridView.RowHeadersDefaultCellStyle = rowHeaderStyle;
            mainDataGridView.ScrollBars = ScrollBars.Vertical;
            mainDataGridView.Size = new Size(454, 336);
            mainDataGridView.TabIndex = 14;
            mainDataGridView.CellEndEdit += new DataGridViewCellEventHandler(mainDataGridView_CellEndEdit);
            mainDataGridView.CellValueChanged += new DataGridViewCellEventHandler(mainDataGridView_CellValueChanged);
            mainDataGridView.ColumnHeaderMouseClick += new DataGridViewCellMouseEventHandler(AdvancedViewDataGridViewColumnHeaderMouseClick);
            mainDataGridView.CurrentCellDirtyStateChanged += new EventHandler(AdvancedViewDataGridViewCurrentCellDirtyStateChanged);
            mainDataGridView.DataError += new DataGridViewDataErrorEventHandler(mainDataGridView_DataError);
            mainDataGridView.KeyDown += new KeyEventHandler(mainDataGridView_KeyDown);
            mainDataGridView.MouseClick += new MouseEventHandler(mainDataGridView_MouseClick);
            // dataGridViewTextBoxColumn1
            dataGridViewTextBoxColumn1.FalseValue = "false";
            dataGridViewTextBoxColumn1.FillWeight = 10F;
            dataGridViewTextBoxColumn1.HeaderText = "";
            dataGridViewTextBoxColumn1.IndeterminateValue = "";
            dataGridViewTextBoxColumn1.MinimumWidth = 21;
            dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
            dataGridViewTextBoxColumn1.TrueValue = "true";
            // Column3
            Column3.FillWeight = 74.22101F;
            Column3.HeaderText = "Override Value";
            Column3.Name = "Column3";
            Column3.SortMode = DataGridViewColumnSortMode.NotSortable;
            // dataGridViewTextBoxColumn2
            dataGridViewTextBoxColumn2.FillWeight = 92.77626F;
            dataGridViewTextBoxColumn2.HeaderText = "Port Name";
            dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
            dataGridViewTextBoxColumn2.ReadOnly = true;
            // dataGridViewTextBoxColumn3
            dataGridViewTextBoxColumn3.FillWeight = 74.22101F;
            dataGridViewTextBoxColumn3.HeaderText = "Value";
            dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
            // MainForm
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(468, 528);
            Controls.Add(filterGroupBox);
            Controls.Add(miscGroupBox);
            Controls.Add(mainDataGridView);
            Controls.Add(mainMenu);
            Icon = (Icon)resources.GetObject("$this.Icon");
            MainMenuStrip = mainMenu;
            MinimumSize = new Size(482, 467);
            Name = "MainForm";
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "IoTool";
            FormClosing += new FormClosingEventHandler(MainForm_FormClosing);
            Load += new EventHandler(MainForm_Load);
            inputMode.ResumeLayout(false);
            mainMenu.ResumeLayout(false);
            mainMenu.PerformLayout();
            saveSignals.ResumeLayout(false);
            scriptList.ResumeLayout(false);
            ((ISupportInitialize)pictureBox1).EndInit();
            filterGroupBox.ResumeLayout(false);
            filterGroupBox.PerformLayout();
            miscGroupBox.ResumeLayout(false);
            ((ISupportInitialize)mainDataGridView).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Fields are set before InitializeComponent. The settings path is fixed under the
        /// machine-wide application data folder.
        /// </summary>
        public MainForm() {
            m_firstMin = true;
            m_firstMax = true;
            m_simIoPort = new SimIoPort();
            m_data = new ListData();
            m_filterViewList = new List<FilterView>();
            // Create the path to init file
            m_initFilePath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) +
                "\\DrasaBex\\CaldaRex\\IoTool\\IoTool.xml";
            InitializeComponent();
            // Admin rights decide both the visibility of the max entries menu and, in
            // MainForm_FormClosing, whether settings are saved.
            WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
            isAdmin = principal.IsInRole(WindowsBuiltInRole.Administrator);
            if (!isAdmin) {
                maxNumberOfIOEntriesToolStripMenuItem.Visible = false;
            }
            // DoubleBuffered is protected on DataGridView, so it is set through reflection with
            // NonPublic | SetProperty; this reduces redraw flicker on a grid that is refreshed
            // every tick.
            typeof(DataGridView).InvokeMember("DoubleBuffered", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetProperty, null, mainDataGridView, new object[] { true });
        }

        // MainForm onLoad
        private void MainForm_Load(object sender, EventArgs e) {
            // Write version info in title
            UpdateApplicationHeaderText();
            // Restores bounds, columns and settings before the timer's first tick refreshes the
            // grid.
            InitFromXml();
            scriptBtn.ContextMenuStrip = scriptList;
            // Defaults to 100 ms and checks the matching "100 [ms]" item; the interval is not read
            // from the settings file.
            updateTimer.Interval = 100;
            toolStripMenuItem11.Checked = true;
            updateTimer.Start();
        }

        // Return true if the rectangle is visible (more then the specified percentage) on any screen
        private bool IsOnScreen(Rectangle Rec) { 
            // Sums the area of the rectangle that falls in each screen's working area and compares
            // it with half the rectangle's area. Example: a 400x300 window has 120000 px², needs
            // 60000 visible, and passes if a 200x300 strip lies on one screen.
            double minPercentage = 0.5; //Minimum visible percentage
            double visibleArea = 0.0;
            foreach (Screen screen in Screen.AllScreens) {
                Rectangle VisibleRectangle = Rectangle.Intersect(Rec, screen.WorkingArea);
                if (VisibleRectangle.Width > 0 & VisibleRectangle.Height > 0) {
                    visibleArea += VisibleRectangle.Width * VisibleRectangle.Height;
                }
            }
            double totalArea = (Rec.Width * Rec.Height * minPercentage);
            return visibleArea >= totalArea;
        }

        /// <summary>
        /// Reads the settings row and applies it to the form, the menus, the combo box and the grid
        /// columns. A missing file is reported by ReadXml as FileNotFoundException and handled
        /// below, after the defaults for max entries and trace target have been set. Only that
        /// exception and DllNotFoundException are caught here.
        /// </summary>
        private void InitFromXml() {
            DataSet ds = new DataSet();
            try {
                // Create directory structure
                DirectoryInfo directoryInfo = new DirectoryInfo(Path.GetDirectoryName(m_initFilePath));
                FileInfo fileInfo = new FileInfo(m_initFilePath);
                // The folder is created even on first use so that MainForm_FormClosing can later
                // write the file there.
                if (!directoryInfo.Exists) {
                    directoryInfo.Create();
                }

                if (!fileInfo.Exists) {
                    m_maxEntries = m_tmpMaxEntries = m_maxNumberOfIoSignals;
                    m_traceTarget = TraceTarget.Off;
                }

                ds.ReadXml(m_initFilePath);
                // Single settings row, laid out as in CreateDefaultInitXml.
                DataRow dr = ds.Tables[0].Rows[0];
                // Mono centres a CenterScreen form after Load; the stored position must stay.
                StartPosition = FormStartPosition.Manual;
                Location = new System.Drawing.Point(int.Parse(dr["Left"].ToString()), int.Parse(dr["Top"].ToString()));
                Size = new System.Drawing.Size(int.Parse(dr["Width"].ToString()), int.Parse(dr["Height"].ToString()));
                m_maxEntries = int.Parse(dr["MaxEntries"].ToString());
                m_tmpMaxEntries = m_maxEntries;
                // An undefined stored number leaves m_traceTarget unchanged. Example: a stored 7
                // keeps Off, the field's default, and the Off item is checked below.
                int traceValue = int.Parse(dr["TraceTarget"].ToString());
                if (Enum.IsDefined(typeof(TraceTarget), traceValue)) {
                    m_traceTarget = (TraceTarget) traceValue;
                }
                switch(m_traceTarget) {
                case TraceTarget.Off:
                    traceTargetOffToolStripMenuItem.Checked = true;
                    break;
                case TraceTarget.ConsoleWindow:
                    traceTargetOnlyConsoleWindowToolStripMenuItem.Checked = true;
                    break;
                case TraceTarget.MessageBox:
                    traceTargetOnlyMessageBoxToolStripMenuItem.Checked = true;
                    break;
                case TraceTarget.All:
                    traceTargetAllToolStripMenuItem.Checked = true;
                    break;
                }
                // Setting Text raises TextChanged, which keeps m_tmpMaxEntries in step. Set on the
                // combo box itself: under Mono the item's Text raises it first with the old, empty text.
                maxEntriesComboBox1.ComboBox.Text = m_maxEntries.ToString();

                // If the window is not visible on any screen, then move the window to the origin
                if (!IsOnScreen(new Rectangle(Location, Size))) { 
                    this.Top = 50;
                    this.Left = 50;
                }

                // The grid's rows are filled here with true; the timer later calls Basic with
                // false.
                m_data.Basic(ref mainDataGridView, true);

                // Add option to checkedListBox1 that are checked in XML
                string checkRows = dr["Checked"].ToString();
                string[] checkRowsArr = checkRows.Split(',');
                for (int i = 0; i < checkRowsArr.Length; i++) {
                    if (checkRowsArr[i] != string.Empty) {
                        checkedListBox1.SetItemChecked(Convert.ToInt32(checkRowsArr[i]), true);
                    }
                }
                // Add options to DataGridView thas in XML
                for (int i = 0; i < checkedListBox1.CheckedItems.Count; i++) {
                    if (checkedListBox1.CheckedItems[i].ToString() == "History") {
                        AddComboBoxColumn();
                    } else {
                        mainDataGridView.Columns.Add(checkedListBox1.CheckedItems[i].ToString(), checkedListBox1.CheckedItems[i].ToString());
                    }
                }
            } catch (FileNotFoundException) {
                // Init file was not found, this is OK the first time this program is used
                m_data.Basic(ref mainDataGridView, true);
            } catch (DllNotFoundException e) {
                // The user is missing a Dll, IoTool can not run
                MessageBox.Show(string.Format("Can't find DLL\n\n{0}", e.Message));
            }
        }

        /// <summary>
        /// The column's Name must be "History" for updateTimer_Tick and for removal in
        /// CheckedListBox1ItemCheck.
        /// </summary>
        private void AddComboBoxColumn() {
            DataGridViewComboBoxColumn column = CreateComboBoxColumn();
            column.HeaderText = "History";
            column.Name = "History";
            mainDataGridView.Columns.Add(column);
        }

        private DataGridViewComboBoxColumn CreateComboBoxColumn() {
            DataGridViewComboBoxColumn column = new DataGridViewComboBoxColumn();
            column.DataPropertyName = "History";
            column.HeaderText = "History";
            column.DropDownWidth = 120;
            column.Width = 109;
            column.MinimumWidth = 120;
            column.MaxDropDownItems = m_maxNumberOfHistoryEntries;
            return column;
        }

        private void toolStripMenuItem3_Click(object sender, EventArgs e) {
            saveFileDialog1.ShowDialog();
        }

        /// <summary>
        /// ItemCheck fires before the check state changes, so e.NewValue gives the new state. The
        /// toggled item is taken from SelectedItem, which CheckOnClick sets on a click. Checking
        /// adds a column named after the item. Unchecking resets the matching first-pass flag and
        /// removes the column by that name.
        /// </summary>
        private void CheckedListBox1ItemCheck(object sender, ItemCheckEventArgs e) {
            if (checkedListBox1.SelectedItem == null) {
                return;
            }
            string selectedItem = checkedListBox1.SelectedItem.ToString();
            if (e.NewValue == CheckState.Checked) {
                if (selectedItem == "History") {
                    AddComboBoxColumn();
                } else {
                    mainDataGridView.Columns.Add(selectedItem, selectedItem);
                }
            } else {
                if (selectedItem == "Min Value") {
                    m_firstMin = true;
                }
                if (selectedItem == "Max Value") {
                    m_firstMax = true;
                }
                Console.WriteLine("Remove start {0}", selectedItem);
                mainDataGridView.Columns.Remove(selectedItem);
                Console.WriteLine("Remove end {0}", selectedItem);
            }
        }

        /// <summary>
        /// Runs on a worker thread, one per matched script row. Offset and Time count in 100 ms
        /// steps. Example: Offset 5 and Time 20 wait 500 ms, enable the override, hold it for 2000
        /// ms, then disable it. The grid belongs to the UI thread, so every change to it goes
        /// through Invoke.
        /// </summary>
        private void ScriptController(object data) {
            ScriptHolder scripter = (ScriptHolder) data;
            try {
                Thread.Sleep(scripter.Offset * 100);
                ScriptSignalStartEvent startEvent = new ScriptSignalStartEvent(OnScriptSignalStartEvent);
                // The row is marked in the grid before the port override starts.
                Invoke(startEvent, data, scripter.Handle);
                IOHandle handle = new IOHandle(scripter.Handle);
                m_simIoPort.IoToolMasterOverrideEnable(handle);
                // GetBytes of an int always gives 4 bytes in machine byte order; scripter.Size,
                // taken from the port, is passed along with them.
                byte[] value = System.BitConverter.GetBytes(scripter.Value);
                m_simIoPort.IoToolMasterOverrideSetValue(handle, value, scripter.Size);
                Thread.Sleep(scripter.Time * 100);
                m_simIoPort.IoToolMasterOverrideDisable(handle);
                ScriptSignalStopEvent stopEvent = new ScriptSignalStopEvent(OnScriptSignalStopEvent);
                Invoke(stopEvent, data, scripter.Handle);
            } catch {
                MessageBox.Show(Iotool.Properties.Resources.ErrorActiveScript, Iotool.Properties.Resources.ScriptError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                // A failed row releases its signal and clears its grid row all the same.
                m_simIoPort.IoToolMasterOverrideDisable(new IOHandle(scripter.Handle));
                // Invoke needs a window handle; after the form is gone, the grid update is
                // skipped.
                if (IsHandleCreated) {
                    Invoke(new ScriptSignalStopEvent(OnScriptSignalStopEvent), data, scripter.Handle);
                }
            }
            // Every thread counts as exited, failed or not. The one whose exit count reaches the
            // number of started threads reports completion, which resets the button and
            // m_scriptRunning, unless the form is already gone.
            if (Interlocked.Increment(ref m_scriptThreadsExitNum) == m_scriptThreadsNum && IsHandleCreated) {
                ScriptDoneEvent done = new ScriptDoneEvent(OnScriptDoneEvent);
                Invoke(done, data, 0);
            }
        }

        /// <summary>
        /// Signatures used with Invoke. Although named rowIndex, the int passed by ScriptController
        /// is the signal handle, which m_data's indexer turns into a grid row.
        /// </summary>
        private delegate void ScriptSignalStartEvent(object sender, int rowIndex);
        private delegate void ScriptSignalStopEvent(object sender, int rowIndex);
        private delegate void ScriptDoneEvent(object sender, int e);

        /// <summary>
        /// The check box is set before the value. A CellValueChanged run caused by the tick may
        /// copy the current value into the override cell, and the script's value written second
        /// replaces it.
        /// </summary>
        void OnScriptSignalStartEvent(object sender, int rowIndex) {
            ScriptHolder holder = (ScriptHolder) sender;
            mainDataGridView.Rows[m_data[rowIndex]].Cells[0].Value = true;
            mainDataGridView.Rows[m_data[rowIndex]].Cells[1].Value = holder.Value;
        }

        /// <summary>
        /// Unticks the row and empties its override cell once the override time has passed.
        /// </summary>
        void OnScriptSignalStopEvent(object sender, int rowIndex) {
            mainDataGridView.Rows[m_data[rowIndex]].Cells[0].Value = false;
            mainDataGridView.Rows[m_data[rowIndex]].Cells[1].Value = "";            
        }

        /// <summary>
        /// Restores the start look of the button, and clearing m_scriptRunning stops the dot
        /// animation in updateTimer_Tick.
        /// </summary>
        void OnScriptDoneEvent(object sender, int e) {
            scriptBtn.TextAlign = ContentAlignment.MiddleCenter;
            scriptBtn.Text = Iotool.Properties.Resources.StartScript;
            scriptBtn.ForeColor = Color.Empty;
            m_scriptRunning = false;
        }

        /// <summary>
        /// The button text tells which state the run is in. When the text equals StartScript, a run
        /// is started; any other text is restored to the start look. Parse errors in script cells,
        /// and other failures, end in the catch, which resets the button and the flag.
        /// </summary>
        private void ScriptBtnClick(object sender, EventArgs e) {
            try {
                if (m_scriptView == null) {
                    MessageBox.Show(Iotool.Properties.Resources.PleaseLoadScript);
                    return;
                }
                m_scriptView.RemoveFocusFromGridView();
                if (scriptBtn.Text.Equals(Iotool.Properties.Resources.StartScript)) {
                    m_scriptList = m_scriptView.GetScriptList();
                    // The script grid's last row does not count, so fewer than two rows means no
                    // script rows. Example: three grid rows give two holders and at most two
                    // threads.
                    if (m_scriptList.RowCount < 2) {
                        MessageBox.Show(Iotool.Properties.Resources.PleaseLoadScript);
                        return;
                    }
                    SetScriptRunningBtn();                    
                    m_scriptRunning = true;
                    m_scriptHold = new ScriptHolder[m_scriptList.RowCount - 1];
                    int rowCount = m_scriptList.RowCount;
                    for (int i = 0; i < m_scriptList.RowCount - 1; i++) {
                        bool matched = false;
                        string signalName = m_scriptList.Rows[i].Cells[0].Value.ToString();
                        // Searches the port's signal indexes for the script name. For each index
                        // it asks for the name length and allocates one extra character of buffer
                        // for the name's terminator. A match connects the signal and fills the
                        // holder from the script cells, read in the order GetDefaultScript builds:
                        // 1 value, 2 time, 3 offset.
                        for (int j = 0; j < mainDataGridView.RowCount; j++) {
                            uint len = m_simIoPort.IoGetNameLength(j);
                            StringBuilder name = new StringBuilder((int)(len + 1));
                            int size = 0;
                            bool inUse = false;
                            m_simIoPort.IoGetInformation(j, name, (uint)name.Capacity, ref size, ref inUse);
                            string ioname = name.ToString();
                            if (ioname.Equals(signalName)) {
                                IOHandle handle = m_simIoPort.IoConnect(ioname, size);
                                if (m_scriptHold[i] == null) {
                                    m_scriptHold[i] = new ScriptHolder();
                                }
                                m_scriptHold[i].Handle = handle.Value;
                                m_scriptHold[i].Offset = int.Parse(m_scriptList.Rows[i].Cells[3].Value.ToString());
                                m_scriptHold[i].Time = int.Parse(m_scriptList.Rows[i].Cells[2].Value.ToString());
                                m_scriptHold[i].Value = int.Parse(m_scriptList.Rows[i].Cells[1].Value.ToString());
                                m_scriptHold[i].Size = size;
                                matched = true;
                            }
                        }
                        // An unmatched row keeps a null slot, gets no thread, and is reported with
                        // a 1-based row number.
                        if (!matched) {
                            MessageBox.Show(String.Format(Iotool.Properties.Resources.SignalNameNotAvailable, signalName, i + 1),
                                            Iotool.Properties.Resources.ScriptNotification, MessageBoxButtons.OK, MessageBoxIcon.Information);
                        }
                    }
                    // Both counters are reset before any thread starts, since each worker compares
                    // the two counters when it ends.
                    m_scriptThreadsNum = 0;
                    m_scriptThreadsExitNum = 0;
                    for (int i = 0; i < rowCount - 1; i++) {
                        Thread thread = new Thread(ScriptController);
                        if (m_scriptHold[i] != null) {
                            m_scriptThreadsNum++;
                            thread.Start(m_scriptHold[i]);
                        }
                    }
                    // With no row matched, no thread is left to report completion.
                    if (m_scriptThreadsNum == 0) {
                        OnScriptDoneEvent(this, 0);
                    }
                } else {
                    SetStartScriptBtn();
                }
            } catch {
                MessageBox.Show(Iotool.Properties.Resources.InvalidScriptValue);
                SetStartScriptBtn();
                m_scriptRunning = false;
            }
        }

        /// <summary>
        /// UpdateButtonText recognises this exact text, so the two must use the same resource
        /// string.
        /// </summary>
        private void SetScriptRunningBtn() {
            scriptBtn.TextAlign = ContentAlignment.MiddleLeft;
            scriptBtn.Text = Iotool.Properties.Resources.ScriptRunning;
            scriptBtn.ForeColor = Color.DarkGreen;
        }

        private void SetStartScriptBtn() {
            scriptBtn.TextAlign = ContentAlignment.MiddleCenter;
            scriptBtn.Text = Iotool.Properties.Resources.StartScript;
            scriptBtn.ForeColor = Color.Empty;
        }

        /// <summary>
        /// Closing runs MainForm_FormClosing, which saves settings for administrators.
        /// </summary>
        private void toolStripMenuItem4_Click(object sender, EventArgs e) {
            Close();
        }

        private void toolStripMenuItem16_Click(object sender, EventArgs e) {
            using (AboutBox aboutBox = new AboutBox()) {
                aboutBox.ShowDialog(this);
            }
        }

        /// <summary>
        /// For administrators only, this reads the existing settings, or creates a default file
        /// when none is found, then overwrites every field and writes the file. Example: with
        /// Binary Value and History checked, "Checked" is saved as "0,4,".
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e) {
            // Save the size and location of the form
            if (isAdmin) {
                DataSet ds = new DataSet("Settings");
                try {
                    ds.ReadXml(m_initFilePath);
                } catch (FileNotFoundException) {
                    CreateDefaultInitXml(ds);
                }
                ds.Tables[0].Rows[0]["Left"] = Left;
                ds.Tables[0].Rows[0]["Top"] = Top;
                ds.Tables[0].Rows[0]["Width"] = Width;
                ds.Tables[0].Rows[0]["Height"] = Height;
                ds.Tables[0].Rows[0]["View"] = 0;
                ds.Tables[0].Rows[0]["MaxEntries"] = m_maxEntries;
                ds.Tables[0].Rows[0]["TraceTarget"] = (int)m_traceTarget;
                string checkRows = "";
                for (int i = 0; i < checkedListBox1.Items.Count; i++) {
                    if (checkedListBox1.GetItemChecked(i)) {
                        checkRows += i.ToString();
                        checkRows += ",";
                    }
                }
                ds.Tables[0].Rows[0]["Checked"] = checkRows;
                ds.WriteXml(m_initFilePath);
            }
        }

        /// <summary>
        /// Builds a single-row table "Root" with every settings column. The row is added before the
        /// columns, which are then filled with the current bounds, no checked items, the signal
        /// limit and Off. The file is written at once, and the caller writes it again after
        /// updating the fields.
        /// </summary>
        private void CreateDefaultInitXml(DataSet ds) {
            ds.Tables.Add("Root");
            ds.Tables[0].Rows.Add(new object[] {});
            ds.Tables[0].Rows[0].Table.Columns.Add("Left");
            ds.Tables[0].Rows[0].Table.Columns.Add("Top");
            ds.Tables[0].Rows[0].Table.Columns.Add("Width");
            ds.Tables[0].Rows[0].Table.Columns.Add("Height");
            ds.Tables[0].Rows[0].Table.Columns.Add("View");
            ds.Tables[0].Rows[0].Table.Columns.Add("TabIndex");
            ds.Tables[0].Rows[0].Table.Columns.Add("Checked");
            ds.Tables[0].Rows[0].Table.Columns.Add("MaxEntries");
            ds.Tables[0].Rows[0].Table.Columns.Add("TraceTarget");
            ds.Tables[0].Rows[0]["Left"] = Left;
            ds.Tables[0].Rows[0]["Top"] = Top;
            ds.Tables[0].Rows[0]["Width"] = Width;
            ds.Tables[0].Rows[0]["Height"] = Height;
            ds.Tables[0].Rows[0]["View"] = 0;
            ds.Tables[0].Rows[0]["Checked"] = "";
            ds.Tables[0].Rows[0]["MaxEntries"] = m_maxNumberOfIoSignals;
            ds.Tables[0].Rows[0]["TraceTarget"] = (int) TraceTarget.Off;
            ds.WriteXml(m_initFilePath);
        }

        /// <summary>
        /// Opens a filter window for the rows holding selected cells. Several selected cells can
        /// share a row, so the dictionary (whose values are unused) makes each row count once,
        /// keyed by grid row index. AddRowIndex decides per signal name whether the row is taken,
        /// and only taken rows are counted toward Commit. A window that is not committed is closed
        /// instead of shown.
        /// </summary>
        private void FilterBtnClick(object sender, EventArgs e) {
            int selectedCount = mainDataGridView.GetCellCount(DataGridViewElementStates.Selected);
            if (selectedCount == 0) {
                // No rows selected, input must be a bad string
                MessageBox.Show("Please select some rows for filtering", "Filter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            FilterView filterView = new FilterView(this);
            filterView.ClearList();
            Dictionary<int, int> rowIndexes = new Dictionary<int, int>();
            int passedCells = 0;
            for (int i = selectedCount - 1; i >= 0; i--) {
                int rowIndex = mainDataGridView.SelectedCells[i].RowIndex;

                // Remove signal name indices
                if (!rowIndexes.ContainsKey(rowIndex) && filterView.AddRowIndex(mainDataGridView.Rows[rowIndex].Cells[2].Value.ToString(), ref m_data)) {
                    rowIndexes[rowIndex] = 0;
                    passedCells++;
                }
            }
            if (passedCells > 0) {
                if (filterView.Commit(passedCells, ref m_data)) {
                    m_filterViewList.Add(filterView);
                    // The window leaves m_filterViewList when closed, so the timer and the
                    // clear-overrides menu only touch open windows.
                    filterView.FormClosed += delegate { m_filterViewList.Remove(filterView); };
                    filterView.Visible = true;
                    filterView.UpdateGrid();
                    // Gives focus back to the main form after the filter window is shown.
                    this.Focus();                    
                } else {
                    filterView.Close();
                }
            } else {
                // No rows selected, input must be a bad string
                MessageBox.Show("No signals could be filtered.", "Filter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                filterView.Close();
            }
        }

        /// <summary>
        /// Runs on the UI thread every updateTimer interval. When Basic returns false, every filter
        /// window is closed and no column is updated this tick. Closing raises FormClosed, which
        /// removes the window from the list, so a copy is iterated.
        /// </summary>
        private void updateTimer_Tick(object sender, EventArgs e) {
            if (m_scriptRunning) {
                UpdateButtonText();
            }
            if (m_data.Basic(ref mainDataGridView, false) == false) {  // No new signal names, update other columns
                foreach (FilterView filterView in m_filterViewList.ToArray()) {
                    filterView.Close();
                }
                return;
            }
            // Filtering is offered only while the grid has signals.
            filterGroupBox.Enabled = (m_data.Count > 0);
            filterToolStripMenuItem.Enabled = filterGroupBox.Enabled;
            // Optional columns start at index 4 and are updated by their name. Min and Max get
            // their first-pass flag once, and it is then cleared.
            if (mainDataGridView.Columns.Count > 3) {
                for (int i = 4; i < mainDataGridView.Columns.Count; i++) {
                    switch (mainDataGridView.Columns[i].Name) {
                        case "Binary Value":
                            m_data.Binary(ref mainDataGridView, i);
                            break;
                        case "Hex Value":
                            m_data.Hex(ref mainDataGridView, i);
                            break;
                        case "Min Value":
                            m_data.Min(ref mainDataGridView, i, m_firstMin);
                            m_firstMin = false;
                            break;
                        case "Max Value":
                            m_data.Max(ref mainDataGridView, i, m_firstMax);
                            m_firstMax = false;
                            break;
                        case "History":
                            m_data.History(ref mainDataGridView, i);
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Moves the button through zero to three trailing dots, one step per tick, so at 100 ms a
        /// full cycle takes 400 ms. Text that matches none of the four forms is left unchanged.
        /// </summary>
        private void UpdateButtonText() {
            string btnTxt = scriptBtn.Text;
            if (btnTxt == Iotool.Properties.Resources.ScriptRunning) {
                scriptBtn.Text = Iotool.Properties.Resources.ScriptRunning + ".";
            } else if (btnTxt == Iotool.Properties.Resources.ScriptRunning + ".") {
                scriptBtn.Text = Iotool.Properties.Resources.ScriptRunning + "..";
            } else if (btnTxt == Iotool.Properties.Resources.ScriptRunning + "..") {
                scriptBtn.Text = Iotool.Properties.Resources.ScriptRunning + "...";
            } else if (btnTxt == Iotool.Properties.Resources.ScriptRunning + "...") {
                scriptBtn.Text = Iotool.Properties.Resources.ScriptRunning;
            }
        }

        /// <summary>
        /// The title's format string receives the current timer interval in milliseconds.
        /// </summary>
        private void UpdateApplicationHeaderText() {
            this.Text = string.Format(Iotool.Properties.Resources.ApplicationHeaderText, updateTimer.Interval);
        }

        /// <summary>
        /// Makes the update menu behave like radio items. CheckOnClick has already toggled the
        /// clicked item, so only its siblings are unchecked here.
        /// </summary>
        private void UpdateTimerIntervalCheckedItem(object sender) {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem == null) { return; }
            foreach (ToolStripMenuItem item in menuItem.Owner.Items) {
                if (item != menuItem) {
                    item.Checked = false;
                }
            }
        }

        /// <summary>
        /// Each interval handler sets the value shown in its menu text, then refreshes the title
        /// and the menu checks.
        /// </summary>
        private void toolStripMenuItem6_Click(object sender, EventArgs e) {
            updateTimer.Interval = 10;
            UpdateApplicationHeaderText();
            UpdateTimerIntervalCheckedItem(sender);
        }

        private void toolStripMenuItem7_Click(object sender, EventArgs e) {
            updateTimer.Interval = 20;
            UpdateApplicationHeaderText();
            UpdateTimerIntervalCheckedItem(sender);
        }

        private void toolStripMenuItem8_Click(object sender, EventArgs e) {
            updateTimer.Interval = 30;
            UpdateApplicationHeaderText();
            UpdateTimerIntervalCheckedItem(sender);
        }

        private void toolStripMenuItem9_Click(object sender, EventArgs e) {
            updateTimer.Interval = 40;
            UpdateApplicationHeaderText();
            UpdateTimerIntervalCheckedItem(sender);
        }

        private void toolStripMenuItem10_Click(object sender, EventArgs e) {
            updateTimer.Interval = 50;
            UpdateApplicationHeaderText();
            UpdateTimerIntervalCheckedItem(sender);
        }

        private void toolStripMenuItem11_Click(object sender, EventArgs e) {
            updateTimer.Interval = 100;
            UpdateApplicationHeaderText();
            UpdateTimerIntervalCheckedItem(sender);
        }

        private void toolStripMenuItem12_Click(object sender, EventArgs e) {
            updateTimer.Interval = 200;
            UpdateApplicationHeaderText();
            UpdateTimerIntervalCheckedItem(sender);
        }

        private void toolStripMenuItem13_Click(object sender, EventArgs e) {
            updateTimer.Interval = 500;
            UpdateApplicationHeaderText();
            UpdateTimerIntervalCheckedItem(sender);
        }

        private void toolStripMenuItem14_Click(object sender, EventArgs e) {
            updateTimer.Interval = 1000;
            UpdateApplicationHeaderText();
            UpdateTimerIntervalCheckedItem(sender);
        }

        /// <summary>
        /// After a header click, this records each row's current position under its signal name
        /// with NewIndex, so m_data's name-to-row lookups follow the displayed order. The override
        /// column is skipped because it is not sortable. A row with no name stops the pass.
        /// </summary>
        private void AdvancedViewDataGridViewColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e) {
            if (e.ColumnIndex == 1) { // Disable sort if click is in override column
                return;
            }
            for (int i = 0; i < mainDataGridView.Rows.Count; i++) {
                if (mainDataGridView != null) {
                    if (mainDataGridView.Rows[i].Cells[2].Value == null) {
                        return;  // No rows are stored, no sort is needed
                    }
                    m_data.NewIndex(mainDataGridView.Rows[i].Cells[2].Value.ToString(), i);
                }
            }
        }

        /// <summary>
        /// Reuses an open script editor, reset to an empty script with the default columns, or
        /// creates one if there is none or it was disposed.
        /// </summary>
        private void toolStripMenuItem18_Click(object sender, EventArgs e) {
            if (m_scriptView == null || m_scriptView.IsDisposed) {
                m_scriptView = new ScriptView();
            } else {
                DataTable dt = GetDefaultScript();
                m_scriptView.Clear(dt);
            }
            m_scriptView.Show();
        }

        /// <summary>
        /// Reads a script file into a table with the default columns. A read error leaves the
        /// current script untouched. An empty script drops m_scriptView, so Start Script asks for a
        /// script again. Otherwise the script goes into the existing editor or a new one, which
        /// gets the file name and the title and is shown before FixScript runs.
        /// </summary>
        private void toolStripMenuItem17_Click(object sender, EventArgs e) {
            DataTable dt = GetDefaultScript();
            scriptOpenFileDialog.DefaultExt = Iotool.Properties.Resources.XMLExt;
            scriptOpenFileDialog.Filter = Iotool.Properties.Resources.XMLFilter;
            if (scriptOpenFileDialog.ShowDialog() == DialogResult.OK) {
                try {
                    dt.ReadXml(scriptOpenFileDialog.FileName);
                } catch (Exception ex) {
                    // A file that is no script leaves the loaded script as it was.
                    MessageBox.Show(ex.Message, Iotool.Properties.Resources.ScriptError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                if (dt.Rows.Count == 0) {
                    MessageBox.Show(Iotool.Properties.Resources.ScriptEmpty);
                    m_scriptView = null;
                    return;
                }
                if (m_scriptView == null || m_scriptView.IsDisposed) {
                    m_scriptView = new ScriptView(dt);
                } else {
                    m_scriptView.SetScript(dt);
                }
                m_scriptView.SetFileName(scriptOpenFileDialog.FileName);
                m_scriptView.Text = string.Format(Iotool.Properties.Resources.ScriptEditorHeaderText, scriptOpenFileDialog.SafeFileName);
                m_scriptView.Show();
                m_scriptView.FixScript();
            }
        }
        /// <summary>
        /// Column order sets the cell indexes used by ScriptBtnClick: 0 signal name, 1 override
        /// value, 2 override time, 3 start time offset.
        /// </summary>
        private static DataTable GetDefaultScript() {
            DataTable dt = new DataTable("ToXml");
            dt.Columns.Add(Iotool.Properties.Resources.InitXMLSignalName);
            dt.Columns.Add(Iotool.Properties.Resources.InitXMLOverrideValue);
            dt.Columns.Add(Iotool.Properties.Resources.InitXMLOverrideTime);
            dt.Columns.Add(Iotool.Properties.Resources.InitXMLStartTimeOffset);
            return dt;
        }

        /// <summary>
        /// Commits a check box change at once, so CellValueChanged fires on the click rather than
        /// when the cell is left.
        /// </summary>
        private void AdvancedViewDataGridViewCurrentCellDirtyStateChanged(object sender, EventArgs e) {
            if (mainDataGridView.IsCurrentCellDirty) {
                mainDataGridView.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        /// <summary>
        /// Ticking seeds the override cell with the live value from column 3. Unticking empties it
        /// and passes the row to ApplyOverrides with false.
        /// </summary>
        private void UpdateOverrideValueCell(ref CustomDataGridView gridView, int rowIndex) {
            if (Convert.ToBoolean(gridView.Rows[rowIndex].Cells[0].Value)) {
                gridView.Rows[rowIndex].Cells[1].Value = gridView.Rows[rowIndex].Cells[3].Value;
            } else {
                gridView.Rows[rowIndex].Cells[1].Value = "";
                m_data.ApplyOverrides(mainDataGridView, rowIndex, false);        
            }
        }

        private void toolStripMenuItem15_Click(object sender, EventArgs e) {
            
        }

        /// <summary>
        /// A header click ends any edit and switches to keystroke/F2 editing, so the click does not
        /// open a cell. Clicks elsewhere go back to editing on entering a cell.
        /// </summary>
        private void mainDataGridView_MouseClick(object sender, MouseEventArgs e) {
            var dataGridView = ((DataGridView)sender);
            var hit = dataGridView.HitTest(e.X, e.Y);
            if (hit.Type == DataGridViewHitTestType.ColumnHeader) {
                dataGridView.EditMode = DataGridViewEditMode.EditOnKeystrokeOrF2;
                dataGridView.EndEdit();
            } else {
                dataGridView.EditMode = DataGridViewEditMode.EditOnEnter;
            }
        }

        /// <summary>
        /// A finished edit of the override value (column 1) in a real row is applied through
        /// m_data, but only while this form is the active one.
        /// </summary>
        private void mainDataGridView_CellEndEdit(object sender, DataGridViewCellEventArgs e) {
            if (e.ColumnIndex == 1 && e.RowIndex >= 0 && Form.ActiveForm == this) {
                m_data.ApplyOverrides(mainDataGridView, e.RowIndex, false);
            }
        }

        /// <summary>
        /// Acts only on the check box column while this form is active, so changes made while
        /// another window is active are not handled here.
        /// </summary>
        private void mainDataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e) {
            // Either update or clear the value cell, reorder the list
            if (e.ColumnIndex == 0 && e.RowIndex >= 0 && Form.ActiveForm == this) {
                UpdateOverrideValueCell(ref mainDataGridView, e.RowIndex);
                m_data.UpdateRow(ref mainDataGridView, e.RowIndex);
                // Outside a script run, ticking moves the user straight into editing the override
                // value of that row.
                if (Convert.ToBoolean(mainDataGridView.Rows[e.RowIndex].Cells[0].Value) && !m_scriptRunning) {
                    // The tick is committed already; leaving the check box by ending its edit would
                    // commit it again and raise this event anew, so its edit is cancelled first.
                    mainDataGridView.CancelEdit();
                    mainDataGridView.CurrentCell = mainDataGridView[1, e.RowIndex];
                    mainDataGridView.BeginEdit(false);
                }
            }
        }
        /// <summary>
        /// The context must equal Formatting | PreferredSize exactly; for any other context the
        /// grid keeps its default exception behaviour.
        /// </summary>
        private void mainDataGridView_DataError(object sender, DataGridViewDataErrorEventArgs e) {
            if (e.Context == (DataGridViewDataErrorContexts.Formatting | DataGridViewDataErrorContexts.PreferredSize)) {
                e.ThrowException = false;
            }            
        }

        /// <summary>
        /// Clears overrides in the main grid and in the grid of each open filter window.
        /// </summary>
        private void clearAllOverridesToolStripMenuItem_Click(object sender, EventArgs e) {
            m_data.ClearOverrides(mainDataGridView);    
            foreach (FilterView filterView in m_filterViewList) {
                m_data.ClearOverrides(filterView.GetFilterListView());    
            }
        }

        /// <summary>
        /// Asks for confirmation first, since, as the prompt says, the disconnect affects every
        /// application using SimIO.
        /// </summary>
        private void disconnectAllSignalToolStripMenuItem_Click(object sender, EventArgs e) {
            if (MessageBox.Show("Do you want to disconnect all Io signals?\nThis action will affect all applications using SimIO.", "IoTool", MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes) {
                m_simIoPort.IoDisconnectAll();   
            }
        }

        /// <summary>
        /// Marks Enter as handled so the grid does not move to the next row.
        /// </summary>
        private void mainDataGridView_KeyDown(object sender, KeyEventArgs e) {
            // Override ENTER key behavior
            if (e.KeyData == Keys.Enter) {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Takes the rows whose port name contains the text, ignoring case; for example "door"
        /// matches "Door_Open". As in FilterBtnClick, AddRowIndex may refuse a row, and only rows
        /// it accepts are counted.
        /// </summary>
        private void filterStringBtn_Click(object sender, EventArgs e) {
            if (string.IsNullOrEmpty(filterStringTextBox.Text)) {
                MessageBox.Show("Please input a string to filter on.", "Filter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            FilterView filterView = new FilterView(this);
            filterView.ClearList();
            int passedCells = 0;
            foreach (DataGridViewRow row in mainDataGridView.Rows) {
                string signalName = row.Cells[2].Value.ToString();
                if (signalName.IndexOf(filterStringTextBox.Text, StringComparison.OrdinalIgnoreCase) >= 0 && 
                    filterView.AddRowIndex(signalName, ref m_data)) {
                        passedCells++;
                    }
            }
            if (passedCells > 0) {
                if (filterView.Commit(passedCells, ref m_data)) {
                    m_filterViewList.Add(filterView);
                    filterView.FormClosed += delegate { m_filterViewList.Remove(filterView); };
                    filterView.Visible = true;
                    filterView.UpdateGrid();
                    this.Focus();                    
                } else {
                    filterView.Close();
                }
            } else {
                // No rows selected, input must be a bad string                
                MessageBox.Show("No signal name matched the filter string.", "Filter", MessageBoxButtons.OK, MessageBoxIcon.Information);
                filterView.Close();
            }
        }

        /// <summary>
        /// Enter runs the string filter, and SuppressKeyPress keeps the key from also reaching the
        /// text box.
        /// </summary>
        private void filterStringTextBox_KeyDown(object sender, KeyEventArgs e) {
            if (e.KeyCode == Keys.Enter) {       
                filterStringBtn.PerformClick();         
                e.SuppressKeyPress = true;
            }
        }

        /// <summary>
        /// Keeps the latest integer typed as pending; it is checked and committed when the dropdown
        /// closes. Empty text is ignored silently, and other non-numeric text brings up a message.
        /// </summary>
        private void maxEntriesComboBox1_TextChanged(object sender, EventArgs e) {
            int entries;
            if (Int32.TryParse(maxEntriesComboBox1.Text, out entries)) {
                m_tmpMaxEntries = entries;
            } else if (maxEntriesComboBox1.Text.Length > 0) {
                MessageBox.Show("Change is not accepted! Input is not an Integer.", "Invalid input");
            }                   
        }

        /// <summary>
        /// Commits the pending value when the menu closes. Example: 0 or 150000 is replaced by
        /// 100000, and setting the combo text raises TextChanged, which sets the pending value to
        /// 100000 too. A valid new value is taken and the user is told it applies only after a
        /// restart. An unchanged value shows nothing.
        /// </summary>
        private void maxNumberOfIOEntriesToolStripMenuItem_DropDownClosed(object sender, EventArgs e) {
            if (m_tmpMaxEntries <= 0 || m_tmpMaxEntries > m_maxNumberOfIoSignals) {
                // Set value to max
                m_maxEntries = m_maxNumberOfIoSignals;
                maxEntriesComboBox1.Text = m_maxEntries.ToString();
                MessageBox.Show("Max I/O signals must be set to a value in the interval of 1 - " + m_maxNumberOfIoSignals + ", " + m_maxEntries + " was set instead.", "Invalid input");
            } else {
                if (m_tmpMaxEntries != m_maxEntries) {
                    m_maxEntries = m_tmpMaxEntries;
                    MessageBox.Show("The new value will not take effect until IoTool and all applications using SimIO have been closed. " +
                        "Until then all current and newly started applications will continue to use the old max value.", "Max number of I/O signals changed");
                }
            }
        }

        /// <summary>
        /// Same radio pattern as the update menu: siblings are unchecked and the clicked item picks
        /// the trace target, which is saved on close.
        /// </summary>
        private void traceTarget_Click(object sender, EventArgs e) {
            ToolStripMenuItem menuItem = sender as ToolStripMenuItem;
            if (menuItem == null) { return; }
            foreach (ToolStripMenuItem item in menuItem.Owner.Items) {
                if (item != menuItem) {
                    item.Checked = false;
                }
            }
            if (menuItem == traceTargetOffToolStripMenuItem) {
                m_traceTarget = TraceTarget.Off;
            } else if (menuItem == traceTargetOnlyConsoleWindowToolStripMenuItem) {
                m_traceTarget = TraceTarget.ConsoleWindow;
            } else if (menuItem == traceTargetOnlyMessageBoxToolStripMenuItem) {
                m_traceTarget = TraceTarget.MessageBox;
            } else if (menuItem == traceTargetAllToolStripMenuItem) {
                m_traceTarget = TraceTarget.All;
            }
        }
    }
}
