/*
 * Tests what a user does on the main pane: the toolbar commands for views, data retrieval, saving,
 * filtering, sorting, reports and help. It also checks the status bar texts, the empty-view help,
 * and how the pane handles notifications from the engine and its errors. Each test builds its own
 * Harness, which ends by closing all forms. Some tests change engine state directly through Hsw
 * and then wait for the pane to follow. Others call the model directly, as the host would.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Agilent.N2X.MeasurementAnalysis.API;
using Agilent.N2X.MeasurementAnalysis.UI;
using DevExpress.XtraEditors;
using Xunit;

namespace Tests
{
    /// <summary>What the user does on the pane, one test each, through the plug-in as the host joins it.</summary>
    public class PaneTests
    {
        [Fact]
        public void Start_ShowsToolbarTabAndStatusBar_HandleDestroyedUnsubscribes()
        {
            using (Harness h = new Harness())
            {
                // Before any retrieval, there is one view on the session with type NONE, and it
                // shows "No data".
                Assert.Equal(new[] { "Session: AGT_MEASUREMENT_TYPE_NONE" }, h.TabTitles);
                Assert.Equal("No data", h.RecordCount);
                Assert.Null(h.Model.CreateControl("Other"));
                // The pane is removed and disposed while the harness keeps its Form, so the Add
                // below runs with no pane handle alive.
                h.Form.Controls.Remove(h.Pane);
                h.Pane.Dispose();
                // With the sink still subscribed, the list change would post to a control with no handle and throw.
                h.Hsw.Add();
            }
        }

        [Fact]
        public void NewView_AddsTabTitledBySetAndType_ShowingTheData()
        {
            using (Harness h = new Harness())
            {
                // The sample results hold 30 rows, so an ALL view on the session shows all of
                // them.
                h.RetrieveAndWait();
                h.NewView();
                Assert.Equal(new[] { "Session: AGT_MEASUREMENT_TYPE_NONE", "Session: AGT_MEASUREMENT_TYPE_ALL" }, h.TabTitles);
                Assert.Equal(1, h.Tabs.SelectedTabPageIndex);
                Assert.Equal(30, h.Rows().Length);
                // Each new view becomes the selected tab, so a second one moves the selection to
                // index 2.
                h.NewView();
                Assert.Equal(2, h.Tabs.SelectedTabPageIndex);
            }
        }

        [Fact]
        public void OpenDataSet_ListsAndSelectsIt_ViewShowsItsRows()
        {
            using (Harness h = new Harness())
            {
                string file = h.WriteResults(7, "run1.set");
                // Inside the New View dialog, the file dialog answer is registered first, because
                // "Open..." opens it modally. When it returns, the set combo, found by its
                // "Session" item, selects the opened set by its file name without extension.
                Harness.Answer<FilterQueryPropertiesDialog>(d =>
                {
                    Harness.AnswerFile(file);
                    Harness.Button(d, "Open...").PerformClick();
                    ComboBoxEdit sets = Harness.Find<ComboBoxEdit>(d).Single(c => c.Properties.Items.Cast<object>().Any(i => i.ToString() == "Session"));
                    Assert.Equal("run1", sets.SelectedItem.ToString());
                    Harness.Button(d, "OK").PerformClick();
                });
                h.Click("New View");
                Assert.True(Harness.WaitFor(() => h.TabTitles.Length == 2));
                Assert.Equal("run1: AGT_MEASUREMENT_TYPE_ALL", h.TabTitles[1]);
                Assert.Equal(7, h.Rows().Length);
            }
        }

        [Fact]
        public void RetrieveData_ReportsProgressThenComplete_UnreadableResultsEndInError()
        {
            using (Harness h = new Harness())
            {
                h.NewView();
                // A new view before any retrieval shows no rows.
                Assert.Empty(h.Rows());
                h.Click("Retrieve Data");
                // The status equals the progress text exactly, since no auto-retrieve prefix is
                // set here.
                Assert.True(Harness.WaitFor(() => h.LoadStatus == "Data retrieval in progress (Stream stats): 20%"), h.LoadStatus);
                Assert.True(Harness.WaitFor(() => h.LoadStatus == "Data retrieval complete"), h.LoadStatus);
                Assert.Equal(30, h.Rows().Length);
            }
            // A results path that does not exist, so retrieval must end in the error status.
            using (Harness h = new Harness(Path.Combine(Path.GetTempPath(), "missing.set")))
            {
                h.Click("Retrieve Data");
                Assert.True(Harness.WaitFor(() => h.LoadStatus.StartsWith("Data retrieval error: ")), h.LoadStatus);
            }
        }

        [Fact]
        public void CancelRetrieveData_ReportsCancelled_SessionDataUnchanged()
        {
            using (Harness h = new Harness())
            {
                h.Click("Retrieve Data");
                h.Click("Cancel Retrieve Data");
                Assert.True(Harness.WaitFor(() => h.LoadStatus == "Data retrieval cancelled"), h.LoadStatus);
                // Extra pumping gives any work still in flight time to land before the count is
                // read.
                Harness.Pump(600);
                Assert.Equal("No data", h.RecordCount);
            }
        }

        [Fact]
        public void RetrieveDataProperties_SendsAutoRetrieve_StatusCarriesPrefix()
        {
            using (Harness h = new Harness())
            {
                // Enabling auto-retrieve should reach the engine and prefix the status text.
                Harness.Answer<DataRetrievalPropertiesDialog>(d => { d.AutoRetrieveEnabled = true; Harness.Button(d, "OK").PerformClick(); });
                h.Click("Retrieve Data Properties");
                Assert.True(Harness.WaitFor(() => h.LoadStatus == "Auto-retrieve enabled. "), h.LoadStatus);
                Assert.Equal(1, h.Hsw.IsAutoRetrieveDataEnabled());
                // Reopening the dialog shows the saved setting. Turning it off empties the status.
                Harness.Answer<DataRetrievalPropertiesDialog>(d => { Assert.True(d.AutoRetrieveEnabled); d.AutoRetrieveEnabled = false; Harness.Button(d, "OK").PerformClick(); });
                h.Click("Retrieve Data Properties");
                Assert.True(Harness.WaitFor(() => h.LoadStatus == ""), h.LoadStatus);
            }
        }

        [Fact]
        public void SaveSessionDataSet_WritesFileBehindPleaseWait_ThatOpensToSameRows()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                string file = Path.Combine(h.Folder, "saved.set");
                bool waitShown = false;
                // Records whether the pane was ever disabled while a visible PleaseWaitDialog was
                // open. The |= keeps it true once seen.
                h.Pane.EnabledChanged += delegate { waitShown |= !h.Pane.Enabled && Application.OpenForms.OfType<PleaseWaitDialog>().Any(f => f.Visible); };
                // The save dialog is modal, so its answer is registered before the click.
                Harness.AnswerFile(file);
                h.Click("Save Session Data Set");
                Assert.True(Harness.WaitFor(() => File.Exists(file) && h.Pane.Enabled && waitShown));
                h.NewView();
                string[][] session = h.Rows();
                // Opened through the engine directly. The view below names the set "saved", after
                // the file name.
                h.Hsw.OpenFastFindDataSetFile(file);
                Harness.Pump();
                h.NewView("saved");
                Assert.Equal("saved: AGT_MEASUREMENT_TYPE_ALL", h.Tabs.SelectedTabPage.Text);
                // A view on the saved file must show the same rows, in the same order, as a view
                // on the session data.
                Assert.Equal(session, h.Rows());
            }
        }
    
        [Fact]
        public void ClearFilter_ShowsAllRowsAgain()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                // The filter is set on the engine directly, and the grid must follow. Eight of the
                // 30 sample rows have port A.
                h.Hsw.SetFilter(h.View.FilterQuery.Handle, "[Port] = 'A'");
                Assert.True(Harness.WaitFor(() => h.Rows().Length == 8));
                h.Click("Clear Filter");
                Assert.True(Harness.WaitFor(() => h.Rows().Length == 30));
                Assert.Equal("", h.Hsw.GetFilter(h.View.FilterQuery.Handle));
            }
        }

        [Fact]
        public void ClearSort_ReturnsToEngineOrder_AsDoesRetrievalThatClearsFilterAndSort()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                string[][] engineOrder = h.Rows();
                // Clicks the header of the fifth column to sort by it, so the order must move away
                // from the engine's order.
                h.ClickCell(MouseButtons.Left, 4, -1);
                Assert.True(Harness.WaitFor(() => !h.Rows().SequenceEqual(engineOrder, new RowComparer())));
                h.Click("Clear Sort");
                Assert.True(Harness.WaitFor(() => h.Rows().SequenceEqual(engineOrder, new RowComparer())));
                h.ClickCell(MouseButtons.Left, 4, -1);
                h.Hsw.SetFilter(h.View.FilterQuery.Handle, "[Port] = 'A'");
                Assert.True(Harness.WaitFor(() => h.Rows().Length == 8));
                // A new retrieval clears both the sort and the filter. The full 30 rows come back
                // in engine order.
                h.RetrieveAndWait();
                Assert.True(Harness.WaitFor(() => h.Rows().SequenceEqual(engineOrder, new RowComparer())));
            }
        }

        /// <summary>
        /// Compares rows cell by cell, since arrays are otherwise equal only by reference.
        /// SequenceEqual calls only Equals, so the constant hash code is not used.
        /// </summary>
        class RowComparer : System.Collections.Generic.IEqualityComparer<string[]>
        {
            public bool Equals(string[] a, string[] b) { return a.SequenceEqual(b); }
            public int GetHashCode(string[] row) { return 0; }
        }

        [Fact]
        public void ViewProperties_ChangesTypeOfSelectedView_TitleAndGridFollow()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                Harness.Answer<FilterQueryPropertiesDialog>(d =>
                {
                    // The type combo is the one holding measurement type values. It starts at ALL
                    // for a view made by NewView.
                    ComboBoxEdit types = Harness.Find<ComboBoxEdit>(d).Single(c => c.Properties.Items.Cast<object>().Any(i => i is AGT_MEASUREMENT_TYPE));
                    Assert.Equal(AGT_MEASUREMENT_TYPE.AGT_MEASUREMENT_TYPE_ALL, types.SelectedItem);
                    types.SelectedItem = AGT_MEASUREMENT_TYPE.AGT_MEASUREMENT_TYPE_NONE;
                    Harness.Button(d, "OK").PerformClick();
                });
                h.Click("View Properties");
                Assert.True(Harness.WaitFor(() => h.Tabs.SelectedTabPage.Text == "Session: AGT_MEASUREMENT_TYPE_NONE"));
                // A NONE view shows no rows and "No data".
                Assert.Empty(h.Rows());
                Assert.Equal("No data", h.RecordCount);
            }
        }

        [Fact]
        public void RemoveView_RemovesViewAndTab()
        {
            using (Harness h = new Harness())
            {
                h.NewView();
                // Removes the selected view, leaving one tab and one handle in the engine's view
                // list.
                h.Click("Remove View");
                Assert.True(Harness.WaitFor(() => h.TabTitles.Length == 1));
                Assert.Single(((IAgtFastFindViewList)h.Hsw).ListHandles());
                h.Click("Remove View");
                Assert.True(Harness.WaitFor(() => h.TabTitles.Length == 0));
                // With no view left, the record count is empty, not "No data".
                Assert.Equal("", h.RecordCount);
            }
        }

        [Fact]
        public void CreateReport_PreviewsOnePageRowPerDataRow()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                h.Click("Create Report");
                // The preview is found right after the click, which pumps. The label shows 30 rows
                // taking two pages.
                Form preview = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Print Preview");
                Assert.Contains(Harness.Find<Label>(preview), l => l.Text == "Page 1 of 2");
                preview.Close();
                // With 8 rows, the report fits one page. This second preview is closed by the
                // harness Dispose.
                h.Hsw.SetFilter(h.View.FilterQuery.Handle, "[Port] = 'A'");
                Assert.True(Harness.WaitFor(() => h.Rows().Length == 8));
                h.Click("Create Report");
                preview = Application.OpenForms.Cast<Form>().Single(f => f.Text == "Print Preview");
                Assert.Contains(Harness.Find<Label>(preview), l => l.Text == "Page 1 of 1");
            }
        }

        [Fact]
        public void RecordCount_FollowsSelectionAndSelectedTab()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                // Setting the current cell to row 4 makes the count start with "4 Selected Index".
                h.Grid.CurrentCell = h.Grid[0, 4];
                Assert.True(Harness.WaitFor(() => h.RecordCount == "4 Selected Index | 30 Filtered Rows | 30 Total Rows"), h.RecordCount);
                // Tab 0 is the NONE view, which shows "No data".
                h.Tabs.SelectedTabPageIndex = 0;
                Assert.True(Harness.WaitFor(() => h.RecordCount == "No data"), h.RecordCount);
            }
        }

        [Fact]
        public void EmptyViewHelp_ShowsOnSessionNoneView_LinksRunRetrieveAndProperties()
        {
            using (Harness h = new Harness())
            {
                EmptyPaneHelpControl help = Harness.Find<EmptyPaneHelpControl>(h.View).Single();
                Assert.True(help.Visible);
                bool propertiesShown = false;
                // Registered before the links are clicked, since one of them opens this modal
                // dialog.
                Harness.Answer<DataRetrievalPropertiesDialog>(d => { propertiesShown = true; d.Close(); });
                // Every link is clicked through its protected handler. Between them, the links
                // open the properties dialog and start a retrieval, which the next two asserts
                // check.
                foreach (LinkLabel link in Harness.Find<LinkLabel>(help))
                    typeof(LinkLabel).GetMethod("OnLinkClicked", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                        .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
                Assert.True(propertiesShown);
                Assert.True(Harness.WaitFor(() => h.LoadStatus == "Data retrieval complete"), h.LoadStatus);
                h.NewView();
                // A view of type ALL does not show the empty-view help.
                Assert.False(Harness.Find<EmptyPaneHelpControl>(h.View).Single().Visible);
            }
        }

        [Fact]
        public void PlatformNotifications_FromOtherThreads_AreAppliedOnUiThread()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                // The handle is read on the test's thread, since reading View touches controls.
                int view = h.View.FilterQuery.Handle;
                // The engine is called from another thread. The pane must carry both changes onto
                // its own thread, and WaitFor's pumping lets them be applied.
                Thread thread = new Thread(() => { h.Hsw.SetFilter(view, "[Port] = 'B'"); h.Hsw.Add(); });
                thread.Start();
                thread.Join();
                Assert.True(Harness.WaitFor(() => h.TabTitles.Length == 3));
                // Tab 1 is the view filtered to 'B', which has 8 of the sample rows.
                h.Tabs.SelectedTabPageIndex = 1;
                Assert.True(Harness.WaitFor(() => h.Rows().Length == 8));
            }
        }

        [Fact]
        public void PlatformErrors_ShownInMessageBox_InvalidHandleDropped()
        {
            using (Harness h = new Harness())
            {
                string file = Path.Combine(h.Folder, "bad.set");
                File.WriteAllText(file, "not a data set");
                // Opening a file that is not a data set returns -1 and shows one message.
                Assert.Equal(-1, h.Model.Open(file));
                Assert.Single(h.Messages);
                // An unknown handle is ignored without a further message, so the count stays at
                // one.
                h.Model.SetFilterQueryDataSource(999, 1, AGT_MEASUREMENT_TYPE.AGT_MEASUREMENT_TYPE_ALL);
                Assert.Single(h.Messages);
            }
        }

        [Fact]
        public void DemoMode_AsksNoRetrieval_KeepsAutoRetrieveLocally()
        {
            // The second argument turns on simulated data.
            using (Harness h = new Harness(null, true))
            {
                h.Click("Retrieve Data");
                Harness.Pump(700);
                // No retrieval status is shown, yet the model reports retrieval done at 100
                // percent.
                Assert.Equal("", h.LoadStatus);
                AGT_DATA_RETRIEVAL status; string message; int percent;
                h.Model.GetDataRetrievalStatus(out status, out message, out percent);
                Assert.Equal(AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_DONE, status);
                Assert.Equal(100, percent);
                Harness.Answer<DataRetrievalPropertiesDialog>(d => { d.AutoRetrieveEnabled = true; Harness.Button(d, "OK").PerformClick(); });
                h.Click("Retrieve Data Properties");
                // Read without waiting because Click already pumps. Auto-retrieve stays local: the
                // engine still reports it off.
                Assert.Equal("Auto-retrieve enabled. ", h.LoadStatus);
                Assert.Equal(0, h.Hsw.IsAutoRetrieveDataEnabled());
            }
        }

        [Fact]
        public void HelpButtons_AskHelpViewerForTheirTopics()
        {
            using (Harness h = new Harness())
            {
                string log = Path.Combine(h.Folder, "help.log");
                string viewer = Path.Combine(h.Folder, "viewer.sh");
                // A shell script that appends its arguments to a log, so each help request leaves
                // one line.
                File.WriteAllText(viewer, "#!/bin/sh\necho \"$@\" >> " + log + "\n");
                System.Diagnostics.Process.Start("chmod", "+x " + viewer).WaitForExit();
                string previous = Environment.GetEnvironmentVariable("MONO_HELP_VIEWER");
                // The previous value is kept and restored in the finally block, so later tests see
                // the environment unchanged.
                Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", viewer);
                try
                {
                    Harness.Answer<FilterQueryPropertiesDialog>(d => { Harness.Button(d, "Help").PerformClick(); d.Close(); });
                    h.Click("New View");
                    Harness.Answer<DataRetrievalPropertiesDialog>(d => { Harness.Button(d, "Help").PerformClick(); d.Close(); });
                    h.Click("Retrieve Data Properties");
                    // The save file dialog is matched by its Save button. Help is pressed, then
                    // Cancel, so nothing is saved.
                    Harness.Answer<Form>(f => Harness.Find<Button>(f).Any(b => b.Text.Replace("&", "") == "Save"), f =>
                    {
                        Harness.Button(f, "Help").PerformClick();
                        Harness.Button(f, "Cancel").PerformClick();
                    });
                    h.Click("Save Session Data Set");
                    h.RetrieveAndWait();
                    h.NewView();
                    Harness.Answer<XtraForm>(f => f.Text == "Edit Filter", f => { Harness.Button(f, "Help").PerformClick(); f.Close(); });
                    h.Click("Filter");
                    // Four help requests were made, one per dialog, so the log must reach four
                    // lines.
                    Assert.True(Harness.WaitFor(() => File.Exists(log) && File.ReadAllLines(log).Length == 4));
                    string[] lines = File.ReadAllLines(log);
                    Assert.Contains("RT900Master.chm", lines[0]);
                    // The last 9 characters of each line hold the topic file, in the order the
                    // dialogs were opened.
                    Assert.Equal(new[] { "22101.htm", "22102.htm", "22104.htm", "22103.htm" }, lines.Select(l => l.Substring(l.Length - 9)));
                }
                finally
                {
                    Environment.SetEnvironmentVariable("MONO_HELP_VIEWER", previous);
                }
            }
        }

        [Fact]
        public void ExportFilterQuery_WritesViewRowsAsCsv()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                // The filter is set on the engine and then pumped, so the view holds only port C
                // rows before the export.
                h.Hsw.SetFilter(h.View.FilterQuery.Handle, "[Port] = 'C'");
                Harness.Pump();
                string file = Path.Combine(h.Folder, "out.csv");
                h.Model.ExportFilterQuery(h.View.FilterQuery, AGT_EXPORT_FORMAT.AGT_EXPORT_FORMAT_CSV, file);
                string[] lines = File.ReadAllLines(file);
                // The first line is the header, with the columns in grid order. The remaining
                // lines are the 7 port C rows.
                Assert.Equal("Port,Stream,TxFrames,RxFrames,Latency", lines[0]);
                Assert.Equal(7, lines.Length - 1);
                Assert.All(lines.Skip(1), l => Assert.StartsWith("C,", l));
            }
        }
    }
}
