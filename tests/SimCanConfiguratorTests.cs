/*
 * Drives the configurator's main window and its command-line options end to end. Each test starts
 * in a fresh temporary folder holding copies of the SimCan.xml and _simcan.xsd found beside the
 * tests. It works buttons, tree and fields through their control names, answers the boxes they
 * raise, and then reads back the XML file the window saved. Helpers turn the tree, the fields and
 * the saved file into short strings, so one assertion compares a whole state. Dispose closes the
 * forms, restores the working directory and the variable, and deletes the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using SimCanConfigurator;
using Xunit;

namespace Tests
{
    // SimCanConfigurator's Form1 as Program builds it, on a copy of the shipped files in a temporary
    // folder that the shell32 stand-in gives as the system folder and that is the working directory.
    public class SimCanConfiguratorTests : IDisposable
    {
        /// <summary>
        /// The file's elements are qualified by this default namespace, so every LINQ to XML lookup
        /// of CAN, DEVICE or ATTRIBUTE must include it.
        /// </summary>
        private static readonly XNamespace Ns = "http://www.w3schools.com";
        /// <summary>
        /// Two nets: net 1 in standard mode with the simulated interface dll, and net 2 in extended
        /// mode with a second interface dll whose name, callback and baudrate attributes the tests
        /// read back.
        /// </summary>
        private const string TwoNets = "<SIMCAN xmlns=\"http://www.w3schools.com\">"
            + "<CAN net=\"1\" mode=\"standard\"><DEVICE dll=\"SimCanInterface.dll\"><ATTRIBUTE name=\"name\" value=\"SIM\" type=\"string\" /></DEVICE></CAN>"
            + "<CAN net=\"2\" mode=\"extended\"><DEVICE dll=\"BELRILORCanInterface.dll\"><ATTRIBUTE name=\"name\" value=\"7\" type=\"string\" />"
            + "<ATTRIBUTE name=\"callback\" value=\"periodic\" type=\"string\" /><ATTRIBUTE name=\"baudrate\" value=\"500000\" type=\"int\" /></DEVICE></CAN></SIMCAN>";

        /// <summary>
        /// xUnit builds a new class instance for each test, so each test gets its own folder and no
        /// files are shared.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "simcanconf-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Captured before the constructor changes the working directory, so Dispose can put it
        /// back.
        /// </summary>
        private readonly string oldDir = Directory.GetCurrentDirectory();
        private readonly string file;
        private readonly List<Form> forms = new List<Form>();

        public SimCanConfiguratorTests()
        {
            Directory.CreateDirectory(dir);
            string bin = AppDomain.CurrentDomain.BaseDirectory;
            File.Copy(Path.Combine(bin, "SimCan.xml"), Path.Combine(dir, "SimCan.xml"));
            File.Copy(Path.Combine(bin, "_simcan.xsd"), Path.Combine(dir, "_simcan.xsd"));
            file = Path.Combine(dir, "SimCan.xml");
            // Both the system folder variable and the working directory point at the copy, so the
            // form reads and writes SimCan.xml there.
            Environment.SetEnvironmentVariable("SHELL32_SYSTEM_DIR", dir);
            Directory.SetCurrentDirectory(dir);
        }

        public void Dispose()
        {
            // ViewFileForm windows are opened by the form itself and are not kept in forms, so
            // they are found through Application.OpenForms. ToList copies the set first, because
            // disposing a form removes it from OpenForms during the loop.
            foreach (Form form in Application.OpenForms.OfType<ViewFileForm>().Concat(forms).ToList())
                form.Dispose();
            Directory.SetCurrentDirectory(oldDir);
            Environment.SetEnvironmentVariable("SHELL32_SYSTEM_DIR", null);
            // Runs after the working directory is restored, since removing the folder can fail
            // while it is the process's current directory.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Keeps the form for Dispose and shows it, so its Load code runs and PerformClick works on
        /// its buttons, which needs them to be visible.
        /// </summary>
        private Form1 Start()
        {
            Form1 form = new Form1();
            forms.Add(form);
            form.Show();
            return form;
        }

        private static T Get<T>(Form form, string name) where T : Control
        {
            // Searches all nested containers and takes the first match. A missing name throws
            // IndexOutOfRangeException and a control of the wrong type throws
            // InvalidCastException.
            return (T)form.Controls.Find(name, true)[0];
        }

        // Runs the action while answering each modal box or file dialog it opens with the first
        // button whose text is in answers, as a person would. The click is posted, so that a box it
        // opens in turn is answered too; a box left unanswered for 5 s is closed, so that the test
        // fails instead of hanging. Returns the number of boxes answered.
        internal static int Answering(Action action, params string[] answers)
        {
            // Boxes already clicked, so a box that is still closing is not clicked twice; their
            // count is the return value.
            HashSet<Form> answered = new HashSet<Form>();
            int ticks = 0;
            // A Windows Forms timer ticks on this thread's message loop, which a modal box's own
            // loop keeps pumping while the action blocks in ShowDialog.
            Timer timer = new Timer();
            timer.Interval = 100;
            timer.Tick += delegate
            {
                // The last modal form in OpenForms is taken as the innermost box.
                Form box = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal);
                Button button = box == null ? null : box.Controls.OfType<Button>().FirstOrDefault(b => answers.Contains(b.Text));
                // Add is false for a box already clicked, so such a box falls to the timeout
                // branch. ticks is never reset and counts every tick that finds a box without
                // clicking it, so 50 ticks at 100 ms close a box after 5 s in all.
                if (box != null && button != null && answered.Add(box))
                    box.BeginInvoke((MethodInvoker)button.PerformClick);
                else if (box != null && ++ticks > 50)
                    box.Close();
            };
            // The action runs on this thread, so it stays blocked in any box it opens until that
            // box is answered. The finally disposes the timer even when the action throws.
            timer.Start();
            try { action(); }
            finally { timer.Dispose(); }
            return answered.Count;
        }

        private static void Click(Form form, string button, params string[] answers)
        {
            Answering(() => Get<Button>(form, button).PerformClick(), answers);
        }

        // The tree as text: each net with its configurations, e.g. "CAN 1[Simulated Net]".
        private static string Tree(Form form)
        {
            // Nodes[0] is the root; its children are the nets and their children are the
            // configurations.
            return string.Join(" ", Get<TreeView>(form, "treeView1").Nodes[0].Nodes.Cast<TreeNode>()
                .Select(n => n.Text + "[" + string.Join(",", n.Nodes.Cast<TreeNode>().Select(c => c.Text)) + "]"));
        }

        // The written file's nets as text, e.g. "1 standard[SimCanInterface.dll]".
        private static string Nets(string path)
        {
            // Casting a missing attribute to string gives null, which string concatenation treats
            // as empty, so an absent mode shows as an empty part instead of throwing.
            return string.Join(" ", XDocument.Load(path).Root.Elements(Ns + "CAN")
                .Select(c => (string)c.Attribute("net") + " " + (string)c.Attribute("mode") + "["
                    + string.Join(",", c.Elements(Ns + "DEVICE").Select(d => (string)d.Attribute("dll"))) + "]"));
        }

        private static string Attribute(string path, string dll, string name)
        {
            // Returns the value of the first matching ATTRIBUTE under any DEVICE with that dll, or
            // null when none exists.
            return XDocument.Load(path).Descendants(Ns + "DEVICE").Where(d => (string)d.Attribute("dll") == dll)
                .SelectMany(d => d.Elements(Ns + "ATTRIBUTE")).Where(a => (string)a.Attribute("name") == name)
                .Select(a => (string)a.Attribute("value")).FirstOrDefault();
        }

        // The shown net, interface, mode, name, callback and baudrate, e.g. "CAN 2|VCI2 BELRILOR Hardware|extended|7|periodic|500000".
        private static string Fields(Form form)
        {
            return string.Join("|", new[] { "CanNetTextBox", "DeviceComboBox", "ModeComboBox", "deviceNameTextbox", "CallbackComboBox", "BaudrateComboBox" }
                .Select(name => Get<Control>(form, name).Text));
        }

        /// <summary>
        /// The path indexes from the root, so Select(form, 1) picks the second net and Select(form,
        /// 1, 0) picks its first configuration. Setting SelectedNode raises the tree's AfterSelect
        /// event, as a click would.
        /// </summary>
        private static void Select(Form form, params int[] path)
        {
            TreeView tree = Get<TreeView>(form, "treeView1");
            TreeNode node = tree.Nodes[0];
            foreach (int i in path)
                node = node.Nodes[i];
            tree.SelectedNode = node;
        }

        [Fact]
        public void StartShowsTheNetsAndSelectingAConfigurationFillsTheFields()
        {
            File.WriteAllText(file, TwoNets);
            Form1 form = Start();

            // Before any selection, the fields show net 1's first configuration. The file holds no
            // callback or baudrate for it, yet sporadic and 125000 are shown.
            Assert.Equal("CAN 1|Simulated Net|standard|SIM|sporadic|125000", Fields(form));
            Assert.Equal("CAN 1[Simulated Net] CAN 2[VCI2 BELRILOR Hardware]", Tree(form));
            Select(form, 1, 0);
            Assert.Equal("CAN 2", Get<TextBox>(form, "CanNetTextBox").Text);
            Assert.Equal("VCI2 BELRILOR Hardware", Get<ComboBox>(form, "DeviceComboBox").Text);
            Assert.Equal("extended", Get<ComboBox>(form, "ModeComboBox").Text);
            Assert.Equal("7", Get<TextBox>(form, "deviceNameTextbox").Text);
            Assert.Equal("periodic", Get<ComboBox>(form, "CallbackComboBox").Text);
            Assert.Equal("500000", Get<ComboBox>(form, "BaudrateComboBox").Text);
        }

        [Fact]
        public void OpenViewAndSaveGoThroughTheFile()
        {
            // The file is written after the form has loaded, so only the Open click brings in the
            // two nets; "Open" confirms the file dialog.
            Form1 form = Start();
            File.WriteAllText(file, TwoNets);
            Click(form, "OpenFileButton", "Open");
            Assert.Equal("CAN 1[Simulated Net] CAN 2[VCI2 BELRILOR Hardware]", Tree(form));

            Click(form, "ViewFileButton");
            TextBox view = Get<TextBox>(Application.OpenForms.OfType<ViewFileForm>().Single(), "fileTextBox");
            Assert.Contains("BELRILORCanInterface.dll", view.Text);
            // Deletes the tempFile.xml the view may leave in the program's folder, which the
            // removal of the temporary folder in Dispose would not reach.
            File.Delete(Application.StartupPath + "/tempFile.xml");

            // Deleting the file first shows that Save writes it anew from the window's state.
            File.Delete(file);
            Click(form, "saveButton", "Save");
            Assert.Equal("1 standard[SimCanInterface.dll] 2 extended[BELRILORCanInterface.dll]", Nets(file));
        }

        [Fact]
        public void DefaultConfigWithoutBoardWritesSimulatedNets()
        {
            File.WriteAllText(file, TwoNets);
            Form1 form = Start();
            // "Yes" confirms the default configuration. With no adapter attached, the label is
            // expected to say so and the saved file to hold only simulated nets.
            Click(form, "AutoConfigButton", "Yes");
            // "Save" confirms the save dialog and "OK" answers any box that follows it.
            Click(form, "saveButton", "Save", "OK");

            Assert.Equal("BELRILOR CAN adapter not installed", Get<Label>(form, "AttachedDongle").Text);
            Assert.StartsWith("1 standard[SimCanInterface.dll]", Nets(file));
            Assert.DoesNotContain("BELRILOR", Nets(file));
        }

        [Fact]
        public void AddApplyAndRemoveNetsAndConfigurations()
        {
            Form1 form = Start();
            // The new net becomes net 2, and the chosen interface is stored only when
            // modifyConfigButton applies it.
            Click(form, "AddNetButton");
            Get<ComboBox>(form, "DeviceComboBox").SelectedItem = "Trace Interface";
            Click(form, "modifyConfigButton");
            Select(form, 1);
            Click(form, "AddConfigButton");
            Get<ComboBox>(form, "DeviceComboBox").SelectedItem = "CCCan Interface";
            Click(form, "modifyConfigButton");
            Select(form, 1, 0);
            // The first configuration of net 2 is the Trace one, so the periodic callback is
            // expected on TraceCanInterface.dll.
            Get<ComboBox>(form, "CallbackComboBox").Text = "periodic";
            Click(form, "modifyConfigButton");
            Click(form, "saveButton", "Save", "OK");

            Assert.Equal("1 standard[SimCanInterface.dll] 2 standard[TraceCanInterface.dll,CCCanInterface.dll]", Nets(file));
            Assert.Equal("periodic", Attribute(file, "TraceCanInterface.dll", "callback"));
            // No name was entered for the added configuration, so the name CAN2 is expected to
            // come from its net's number.
            Assert.Equal("CAN2", Attribute(file, "CCCanInterface.dll", "name"));
            // A second window started on the saved file is expected to show the same tree, so the
            // file holds the whole state.
            Assert.Equal("CAN 1[Simulated Net] CAN 2[Trace Interface,CCCan Interface]", Tree(Start()));

            Select(form, 1, 0);
            Click(form, "RemoveConfigButton");
            Select(form, 0);
            // Removing net 1 and the Trace configuration is expected to leave net 2 with its
            // number unchanged, not renumbered to 1.
            Click(form, "RemoveNetButton");
            Click(form, "saveButton", "Save", "OK");
            Assert.Equal("2 standard[CCCanInterface.dll]", Nets(file));
        }

        [Fact]
        public void AfterTheFirstNetIsRemovedEachNetShowsAndAppliesItsOwnSettings()
        {
            // Adds a net 3 with a combined mode, so nets 2 and 3 remain once net 1 is removed.
            File.WriteAllText(file, TwoNets.Replace("</SIMCAN>", "<CAN net=\"3\" mode=\"standard, extended\"><DEVICE dll=\"CCCanInterface.dll\">"
                + "<ATTRIBUTE name=\"name\" value=\"CAN3\" type=\"string\" /><ATTRIBUTE name=\"callback\" value=\"sporadic\" type=\"string\" /></DEVICE></CAN></SIMCAN>"));
            Form1 form = Start();
            Select(form, 0);
            Click(form, "RemoveNetButton");

            // After the removal, tree index 1 is net 3 and index 0 is net 2. The fields must come
            // from the node selected now, not from the net that held that position before.
            Select(form, 1, 0);
            Assert.Equal("CAN 3|CCCan Interface|standard, extended|CAN3|sporadic|125000", Fields(form));
            Get<ComboBox>(form, "CallbackComboBox").Text = "periodic";
            Click(form, "modifyConfigButton");
            Select(form, 0, 0);
            Assert.Equal("CAN 2|VCI2 BELRILOR Hardware|extended|7|periodic|500000", Fields(form));
            // Applying on net 2 must keep its own values and leave the selection under net 2.
            Click(form, "modifyConfigButton");
            Assert.Equal("CAN 2", Get<TreeView>(form, "treeView1").SelectedNode.Parent.Text);
            Click(form, "saveButton", "Save", "OK");

            Assert.Equal("2 extended[BELRILORCanInterface.dll] 3 standard, extended[CCCanInterface.dll]", Nets(file));
            Assert.Equal("periodic", Attribute(file, "CCCanInterface.dll", "callback"));
        }

        [Fact]
        public void NetAddedToAFileWithAGapInItsNetNumbersGetsAFreeNumber()
        {
            // Nets 1 and 3 leave a gap. The added net is expected to get 4, one above the highest
            // number, and not the missing 2.
            File.WriteAllText(file, TwoNets.Replace("net=\"2\"", "net=\"3\""));
            Form1 form = Start();
            Click(form, "AddNetButton");
            Click(form, "modifyConfigButton");
            Click(form, "saveButton", "Save", "OK");
            Assert.Equal("1 standard[SimCanInterface.dll] 3 extended[BELRILORCanInterface.dll] 4 standard[SimCanInterface.dll]", Nets(file));
        }

        [Fact]
        public void ApplyAddsEachFilledFieldThatTheConfigurationLacks()
        {
            // With net 2's name attribute removed, entering a name and applying is expected to add
            // it. The saved device is also expected to gain a timeout of 250, which the test never
            // entered.
            File.WriteAllText(file, TwoNets.Replace("<ATTRIBUTE name=\"name\" value=\"7\" type=\"string\" />", ""));
            Form1 form = Start();
            Select(form, 1, 0);
            Get<TextBox>(form, "deviceNameTextbox").Text = "5";
            Click(form, "modifyConfigButton");
            Click(form, "saveButton", "Save", "OK");
            Assert.Equal("5", Attribute(file, "BELRILORCanInterface.dll", "name"));
            Assert.Equal("250", Attribute(file, "BELRILORCanInterface.dll", "timeout"));
        }

        [Fact]
        public void ApplyWithANonNumericBaudrateSaysSoAndKeepsTheConfiguration()
        {
            File.WriteAllText(file, TwoNets);
            Form1 form = Start();
            Select(form, 1, 0);
            Get<ComboBox>(form, "CallbackComboBox").Text = "sporadic";
            Get<ComboBox>(form, "BaudrateComboBox").Text = "fast";
            // Exactly one box is answered, the one about the baudrate. The callback change made in
            // the same Apply is expected to be dropped too, so the file keeps periodic and 500000.
            Assert.Equal(1, Answering(() => Get<Button>(form, "modifyConfigButton").PerformClick(), "OK"));
            Click(form, "saveButton", "Save", "OK");
            Assert.Equal("periodic", Attribute(file, "BELRILORCanInterface.dll", "callback"));
            Assert.Equal("500000", Attribute(file, "BELRILORCanInterface.dll", "baudrate"));
        }

        [Fact]
        public void NetAddedAfterAFailedOpenTakesItsTablesFromTheSchema()
        {
            Form1 form = Start();
            // Written after the form loaded, so Open reads text that is not XML and "OK" dismisses
            // the error. A net added afterwards must still be saved as net 1 with the simulated
            // interface.
            File.WriteAllText(file, "not xml");
            Click(form, "OpenFileButton", "Open", "OK");
            Click(form, "AddNetButton");
            Click(form, "modifyConfigButton");
            Click(form, "saveButton", "Save", "OK");
            Assert.Equal("1 standard[SimCanInterface.dll]", Nets(file));
        }

        [Fact]
        public void InterfaceComboShowsTheFieldsOfTheChosenInterface()
        {
            Form1 form = Start();
            Click(form, "AddNetButton");
            ComboBox device = Get<ComboBox>(form, "DeviceComboBox");
            ComboBox baudrate = Get<ComboBox>(form, "BaudrateComboBox");
            ComboBox board = Get<ComboBox>(form, "BoardComboBox");
            Label note = Get<Label>(form, "labelNote");

            // Each interface shows its own fields: for the hardware one, an enabled baudrate and a
            // visible but disabled board list; for CCCan, a disabled baudrate and the note without
            // a board list; for the simulated net, none of them.
            device.SelectedItem = "VCI2 BELRILOR Hardware";
            Assert.True(baudrate.Visible && baudrate.Enabled && board.Visible);
            Assert.False(board.Enabled || note.Visible);
            device.SelectedItem = "CCCan Interface";
            Assert.True(baudrate.Visible && note.Visible);
            Assert.False(baudrate.Enabled || board.Visible);
            device.SelectedItem = "Simulated Net";
            Assert.False(baudrate.Visible || board.Visible || note.Visible);
        }

        [Fact]
        public void ProfileOptionWritesOnlyTheProfilesNets()
        {
            File.WriteAllText(Path.Combine(dir, "SimCan3.xml"), TwoNets);
            // The options are handled in the constructor, without Show. "-profile 3" is expected
            // to read SimCan3.xml and write its nets to SimCan.xml.
            forms.Add(new Form1(new[] { "-profile", "3" }));
            Assert.Equal("1 standard[SimCanInterface.dll] 2 extended[BELRILORCanInterface.dll]", Nets(file));
        }

        [Fact]
        public void AutoOptionWritesTheDefaultConfiguration()
        {
            File.WriteAllText(file, TwoNets);
            // The constructor itself asks the question, so it runs inside Answering.
            Answering(() => forms.Add(new Form1(new[] { "-auto" })), "Yes");
            Assert.StartsWith("1 standard[SimCanInterface.dll]", Nets(file));
            Assert.DoesNotContain("BELRILOR", Nets(file));
        }

        [Fact]
        public void HelpOptionPrintsUsageAndVersion()
        {
            StringWriter text = new StringWriter();
            TextWriter console = Console.Out;
            // Console output is redirected only for the constructor and is restored even if it
            // throws.
            Console.SetOut(text);
            try { forms.Add(new Form1(new[] { "-help" })); }
            finally { Console.SetOut(console); }
            Assert.Contains("usage: -help, -auto, -profile n", text.ToString());
            // The printed version is expected to match the assembly that holds Form1.
            Assert.Contains("Version: " + typeof(Form1).Assembly.GetName().Version, text.ToString());
        }
    }
}
