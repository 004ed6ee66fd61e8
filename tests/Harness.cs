/*
 * Builds the plug-in as its host would: the Hsw object over a results file, the model's Initialize
 * with a TestSession, and the main pane in a shown Form. It then gives tests ways to act as a user
 * and read back the screen. Work never leaves the test's thread, so every step that needs posted
 * work, timers or repaints to land calls Pump or WaitFor, which drain the message queue. Answer
 * and AnswerFile answer modal dialogs through timers that fire inside the dialog's own loop, so
 * they must be registered before the click that opens the dialog. Dispose closes every form,
 * clears the message box hook and deletes the per-harness folder.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Agilent.N2X.ManagedInterop;
using Agilent.N2X.MeasurementAnalysis.Hsw;
using Agilent.N2X.MeasurementAnalysis.UI;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Joins the plug-in as the host does: the platform stand-in, the model's Initialize and
    /// CreateControl("MainControl") docked in a shown Form. Everything runs on the test's thread,
    /// whose queue Pump and WaitFor drain.
    /// </summary>
    public sealed class Harness : IDisposable
    {
        /// <summary>
        /// The engine object the model is initialized with. Tests call it directly to set or read a
        /// view's filter and sort order, and to open data sets.
        /// </summary>
        public readonly AgtHsw Hsw;
        public readonly MeasurementAnalysisModel Model;
        public readonly MainPane Pane;
        public readonly Form Form;
        public readonly string Folder;
        /// <summary>
        /// Texts of every XtraMessageBox shown while this harness lives, filled by the hook set in
        /// the constructor.
        /// </summary>
        public readonly List<string> Messages = new List<string>();

        /// <summary>Results: the file Retrieve Data reads, else one of rows rows (WriteResults), else the sample.</summary>
        public Harness(string results = null, bool simulated = false, int rows = 0)
        {
            // A GUID in "N" form gives each harness its own folder, so files written by one test
            // never reach another.
            Folder = Path.Combine(Path.GetTempPath(), "ma-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Folder);
            // The hook is set before the model starts, so early errors are captured too. Returning
            // OK means no message box ever blocks the thread.
            XtraMessageBox.ShowHook = (text, caption, buttons, icon) => { Messages.Add(text); return DialogResult.OK; };
            // A positive row count overrides any results path that was passed.
            if (rows > 0)
                results = WriteResults(rows);
            Hsw = new AgtHsw(results ?? SampleResults, Folder, Folder);
            Model = new MeasurementAnalysisModel();
            Model.UseSimulatedData = simulated;
            Model.Initialize(new TestSession(Hsw));
            // CreateControl returns the pane for this name. The cast throws if it returns anything
            // else.
            Pane = (MainPane)Model.CreateControl("MainControl");
            Pane.Dock = DockStyle.Fill;
            Form = new Form();
            Form.Size = new System.Drawing.Size(1000, 700);
            Form.Controls.Add(Pane);
            // Show, not ShowDialog, so the constructor returns without a message loop of its own
            // running.
            Form.Show();
            // Waits up to the default ten seconds for the first tab. The result is not checked, so
            // a missing tab shows up later when Tabs or View are read.
            WaitFor(() => Tabs.TabPages.Count > 0);
        }

        public static string SampleResults
        {
            // The sample is expected to sit next to the test assembly.
            get { return Path.Combine(Path.GetDirectoryName(typeof(Harness).Assembly.Location), "results.set"); }
        }

        /// <summary>Writes a results file of n rows like the sample's (Port A..D, Stream, TxFrames = 100 * i, RxFrames, Latency).</summary>
        public string WriteResults(int n, string name = "results.set")
        {
            DataSet ds = new DataSet("Results");
            DataTable t = ds.Tables.Add("Stream");
            t.Columns.Add("Port", typeof(string));
            t.Columns.Add("Stream", typeof(int));
            t.Columns.Add("TxFrames", typeof(long));
            t.Columns.Add("RxFrames", typeof(long));
            t.Columns.Add("Latency", typeof(double));
            for (int i = 0; i < n; i++)
                t.Rows.Add("ABCD".Substring(i % 4, 1), i, 100L * i, 100L * i - 1, i / 10.0);
            string file = Path.Combine(Folder, name);
            // WriteSchema stores the column types, so numbers read back as numbers, not strings.
            ds.WriteXml(file, XmlWriteMode.WriteSchema);
            return file;
        }

        public XtraTabControl Tabs
        {
            get { return Find<XtraTabControl>(Pane).First(); }
        }

        public TabViewControl View
        {
            // Throws when no tab page is selected, for example after every view has been removed.
            get { return (TabViewControl)Tabs.SelectedTabPage.Controls[0]; }
        }

        public DataGridView Grid
        {
            get { return Find<DataGridView>(View).First(); }
        }

        public string[] TabTitles
        {
            get { return ((TabControl)Tabs).TabPages.Cast<TabPage>().Select(p => p.Text).ToArray(); }
        }

        public string LoadStatus
        {
            // LoadStatus is the left-aligned status item and RecordCount the right-aligned one.
            // First throws if the status bar has none.
            get { return StatusLabels.First(l => l.Alignment == ToolStripItemAlignment.Left).Text; }
        }

        public string RecordCount
        {
            get { return StatusLabels.First(l => l.Alignment == ToolStripItemAlignment.Right).Text; }
        }

        IEnumerable<ToolStripItem> StatusLabels
        {
            // Every item of every StatusStrip in the pane, in control order.
            get { return Find<StatusStrip>(Pane).SelectMany(s => s.Items.Cast<ToolStripItem>()); }
        }

        /// <summary>Clicks the toolbar button with this caption, as a user does.</summary>
        public void Click(string caption)
        {
            // StatusStrip derives from ToolStrip, so it is excluded explicitly. Single throws when
            // the caption is missing or repeated.
            Find<ToolStrip>(Pane).Where(s => !(s is StatusStrip)).SelectMany(s => s.Items.Cast<ToolStripItem>())
                .Single(i => i.Text == caption).PerformClick();
            Pump();
        }

        /// <summary>The cell texts of the grid of the selected tab, row by row.</summary>
        public string[][] Rows()
        {
            // Pumps first, so updates posted by earlier actions reach the grid before its cells
            // are read.
            Pump();
            DataGridView grid = Grid;
            return Enumerable.Range(0, grid.RowCount).Select(r =>
                Enumerable.Range(0, grid.ColumnCount).Select(c => Convert.ToString(grid[c, r].FormattedValue)).ToArray()).ToArray();
        }

        public string[] Column(string header)
        {
            Pump();
            DataGridView grid = Grid;
            int c = grid.Columns.Cast<DataGridViewColumn>().Single(col => col.HeaderText == header).Index;
            return Enumerable.Range(0, grid.RowCount).Select(r => Convert.ToString(grid[c, r].FormattedValue)).ToArray();
        }

        public void RetrieveAndWait()
        {
            Click("Retrieve Data");
            // EndsWith, because the status may carry a prefix such as "Auto-retrieve enabled. ".
            // The current status is the failure message.
            Assert.True(WaitFor(() => LoadStatus.EndsWith("Data retrieval complete")), LoadStatus);
        }

        /// <summary>Adds a view of type ALL on the set with this name through the New View dialog.</summary>
        public void NewView(string setName = "Session")
        {
            // The properties dialog is modal, so the answer is registered before New View opens
            // it. It picks the combo whose items include the set name, selects that name and
            // confirms.
            Answer<FilterQueryPropertiesDialog>(d =>
            {
                ComboBoxEdit sets = Find<ComboBoxEdit>(d).Single(c => c.Properties.Items.Cast<object>().Any(i => i.ToString() == setName));
                sets.SelectedItem = sets.Properties.Items.Cast<object>().First(i => i.ToString() == setName);
                Button(d, "OK").PerformClick();
            });
            // The tab count is taken before the click so the wait can check for exactly one more
            // tab.
            int count = Tabs.TabPages.Count;
            Click("New View");
            Assert.True(WaitFor(() => Tabs.TabPages.Count == count + 1));
            Pump();
        }

        /// <summary>Runs the action on the first open form of type T once it shows (e.g. inside a modal loop).</summary>
        public static void Answer<T>(Action<T> action) where T : Form
        {
            Answer<T>(f => true, action);
        }

        public static void Answer<T>(Func<T, bool> match, Action<T> action) where T : Form
        {
            // A Windows Forms timer ticks from the thread's message queue, including inside a
            // modal dialog's loop. So the action runs while ShowDialog still blocks the click that
            // opened it. It polls every 50 ms for a visible form of type T that matches.
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer();
            timer.Interval = 50;
            timer.Tick += delegate
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && match(f));
                if (form != null)
                {
                    // The timer is stopped and disposed before the action, so the action runs once
                    // even if it pumps messages itself.
                    timer.Stop();
                    timer.Dispose();
                    action(form);
                }
            };
            timer.Start();
        }

        /// <summary>Presses and releases a mouse button at x pixels into the cell (row -1: the column header) of the grid.</summary>
        public void ClickCell(MouseButtons button, int column, int row, int x = 5)
        {
            DataGridView grid = Grid;
            System.Drawing.Rectangle cell = grid.GetCellDisplayRectangle(column, row, false);
            // x is capped at the cell width minus 2, so the point stays inside the cell. For
            // example, in an 80-pixel header, x = 70 lands at Left + 70, while x = 100 lands at
            // Left + 78. y is the cell's vertical middle.
            MouseEventArgs e = new MouseEventArgs(button, 1, cell.Left + Math.Min(x, cell.Width - 2), cell.Top + cell.Height / 2, 0);
            // Down, click and up are raised in the order real input produces them.
            foreach (string method in new[] { "OnMouseDown", "OnMouseClick", "OnMouseUp" })
                Raise(grid, method, e);
            Pump();
        }

        /// <summary>Calls a control's protected On... handler, as its window would on user input.</summary>
        public static void Raise(Control control, string method, EventArgs e)
        {
            // The lookup needs the exact runtime type of e, so MouseEventArgs finds the OnMouse...
            // overloads. Invoke dispatches virtually, so a control's own override runs.
            typeof(Control).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        /// <summary>The menu or drop-down now open (Mono keeps every tool strip in this list).</summary>
        public static ToolStripDropDown OpenMenu()
        {
            // A private static field read by reflection. It holds weak references, and OfType
            // drops any whose target was collected (null). Last picks the most recently added
            // visible drop-down, and throws if none is visible.
            List<WeakReference> strips = (List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            return strips.Select(w => w.Target).OfType<ToolStripDropDown>().Last(d => d.Visible);
        }

        /// <summary>Answers the next file dialog (Mono draws it as a Form) with this file name.</summary>
        public static void AnswerFile(string file)
        {
            // Ampersands are stripped because they mark mnemonics, as in "&Open".
            Func<Button, bool> isOk = b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save";
            Answer<Form>(f => Find<Button>(f).Any(isOk), f =>
            {
                // The file name is typed into the editable combo of the dialog, then confirmed.
                Find<ComboBox>(f).First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = file;
                Find<Button>(f).First(isOk).PerformClick();
            });
        }

        public static Button Button(Control parent, string text)
        {
            return Find<Button>(parent).First(b => b.Text == text);
        }

        public static IEnumerable<T> Find<T>(Control parent) where T : Control
        {
            // Depth-first and lazy: a match is yielded before its own children, which are searched
            // too.
            foreach (Control c in parent.Controls)
            {
                if (c is T)
                    yield return (T)c;
                foreach (T inner in Find<T>(c))
                    yield return inner;
            }
        }

        public static void Pump(int ms = 100)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            // The do-while runs DoEvents at least once, even for ms = 0. The short sleep keeps the
            // loop from spinning.
            do
            {
                Application.DoEvents();
                Thread.Sleep(5);
            } while (DateTime.Now < end);
        }

        public static bool WaitFor(Func<bool> condition, int ms = 10000)
        {
            DateTime end = DateTime.Now.AddMilliseconds(ms);
            // The condition is checked after each DoEvents, and once more after the deadline, so a
            // condition that became true in the last slice still counts.
            while (DateTime.Now < end)
            {
                Application.DoEvents();
                if (condition())
                    return true;
                Thread.Sleep(10);
            }
            return condition();
        }

        public void Dispose()
        {
            // A snapshot is taken because closing a form changes Application.OpenForms while it is
            // being walked.
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                f.Close();
            Form.Dispose();
            // Pumping lets the closes and disposal run before the hook is cleared, so messages
            // raised during shutdown are still recorded.
            Pump();
            XtraMessageBox.ShowHook = null;
            // An IOException here is swallowed, so a folder still in use is left behind without
            // failing the test.
            try { Directory.Delete(Folder, true); } catch (IOException) { }
        }
    }
}
