/*
 * Checks, with xUnit facts, the rules the measurement pane rests on: the bounded cache, the grid's
 * block-reading data source and its suspended state during long sorts and filters, the model's set
 * and view lists, error filtering, retrieval parameters, the host event sink, status bar texts,
 * the grid context menu and two dialogs. Most facts build a Harness in a using block, then call
 * RetrieveAndWait and NewView before touching the grid. Engine notices and posted work take effect
 * only when Harness.Pump runs the message loop, so many asserts come in pairs around a Pump.
 * Dialog facts register an answer with Harness.Answer before ShowDialog, and that handler clicks a
 * button to close the dialog. Join builds a model on an engine without a pane, used with the
 * engine subclasses at the end that fail or rewrite single calls.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Agilent.N2X.Common;
using Agilent.N2X.ManagedInterop;
using Agilent.N2X.MeasurementAnalysis.API;
using Agilent.N2X.MeasurementAnalysis.Hsw;
using Agilent.N2X.MeasurementAnalysis.UI;
using Agilent.N2X.Utility;
using DevExpress.Data;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using Xunit;
using EngineSort = Agilent.N2X.MeasurementAnalysis.SortOrder;
using EngineSortItem = Agilent.N2X.MeasurementAnalysis.SortItem;

namespace Tests
{
    /// <summary>The rules, branches and error paths that the pane's features rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void LimitedDepthCache_EvictsLeastRecentlyReadOrAdded_RefusesDuplicatesAndNull()
        {
            // Capacity 3: each Add or successful read makes a key the newest, and an Add beyond
            // three evicts the oldest. Trace: after adding 1, 2, 3, reading 1 gives order 2, 3, 1;
            // adding 4 evicts 2 (3, 1, 4); reading 3 gives 1, 4, 3; adding 5 evicts 1, leaving 4,
            // 3, 5.
            LimitedDepthCache<int, string> cache = new LimitedDepthCache<int, string>(3);
            string value;
            cache.Add(1, "a");
            cache.Add(2, "b");
            cache.Add(3, "c");
            Assert.Equal("a", cache[1]);
            cache.Add(4, "d");
            // A miss returns false and leaves the out value null, the default for string.
            Assert.False(cache.TryGetValue(2, out value));
            Assert.Null(value);
            Assert.True(cache.TryGetValue(3, out value));
            cache.Add(5, "e");
            Assert.False(cache.TryGetValue(1, out value));
            Assert.Equal(new[] { "c", "d", "e" }, new[] { cache[3], cache[4], cache[5] });
            // The indexer throws on a missing key instead of returning null, unlike TryGetValue.
            Assert.Throws<KeyNotFoundException>(() => cache[1]);
            Assert.Throws<ArgumentNullException>(() => cache.Add(6, null));

            // Clear empties the cache; afterward a duplicate Add throws ArgumentException and
            // leaves the first value, so Add never overwrites.
            cache.Clear();
            Assert.False(cache.TryGetValue(5, out value));
            cache.Add(5, "f");
            Assert.Throws<ArgumentException>(() => cache.Add(5, "g"));
            Assert.Equal("f", cache[5]);
        }

        [Fact]
        public void GridDataSource_ReadsBlocksOf200_ShortLastBlock_KeepsBlocksUntilTheEngineNotifies()
        {
            // 450 rows are read in blocks of 200: 0–199, 200–399 and a short last block 400–449 of
            // 50 rows.
            using (Harness h = new Harness(rows: 450))
            {
                h.RetrieveAndWait();
                h.NewView();
                IListServer list = h.View.FilterQuery.GridDataSource;
                Func<int, object> stream = i => ((DataRow)list[i])["Stream"];
                Assert.Equal(450, list.Count);
                Assert.Equal(449, stream(449));
                // An index at or past Count, whether inside or beyond the last block, gives null
                // rather than throwing.
                Assert.Null(list[450]);
                Assert.Null(list[600]);
                // A row's key is a long; a missing row gives key -1 and an unknown key gives index
                // -1.
                Assert.Equal(449L, list.GetRowKey(449));
                Assert.Equal(-1L, list.GetRowKey(450));
                Assert.Equal(449, list.GetRowIndexByKey(449L));
                Assert.Equal(-1, list.GetRowIndexByKey(450L));

                // The engine's order changes; until its notice is pumped, blocks already read stay.
                h.Hsw.SetSortOrder(h.View.FilterQuery.Handle, Descending("Stream"));
                // Blocks already read keep their ascending values (index 5 gives 5, index 449
                // gives 449), while block 200–399, first read now, already follows the descending
                // order: index 200 gives 449 - 200 = 249.
                Assert.Equal(new object[] { 5, 199, 249, 449 }, new[] { stream(5), stream(199), stream(200), stream(449) });
                Assert.Equal(new object[] { 449L, 249L }, new[] { list.GetRowKey(449), list.GetRowKey(200) });
                // Until the notice, key 449 and key 0 both map to index 449; only after Pump does
                // each lookup match the new order.
                Assert.Equal(new[] { 449, 449 }, new[] { list.GetRowIndexByKey(449L), list.GetRowIndexByKey(0L) });
                // Pumping delivers the engine's notice, which drops the kept blocks; rereads then
                // give 449 - 5 = 444 at index 5 and 0 at index 449, and key 449 moves to index 0.
                Harness.Pump();
                Assert.Equal(new object[] { 444, 0 }, new[] { stream(5), stream(449) });
                Assert.Equal(0, list.GetRowIndexByKey(449L));
            }
        }

        [Fact]
        public void GridDataSource_AboveHundredThousandRows_SuspendsBehindPleaseWaitWhileSortingAndFiltering()
        {
            // Just above a hundred thousand rows, so each sort or filter change runs in the
            // background behind a wait dialog.
            using (Harness h = new Harness(rows: 100001))
            {
                h.RetrieveAndWait();
                h.NewView();
                IListServer list = h.View.FilterQuery.GridDataSource;
                PropertyDescriptor port = ((ITypedList)list).GetItemProperties(null)["Port"];
                GridView view = ViewOf(h);
                bool waitShown = false;
                // Samples whether a visible wait dialog exists at the moment the pane becomes
                // disabled; the handler runs on every enable change, so only disabling records a
                // value.
                h.Pane.EnabledChanged += delegate
                {
                    if (!h.Pane.Enabled)
                        waitShown = Application.OpenForms.OfType<PleaseWaitDialog>().Any(f => f.Visible);
                };
                // A descending Stream sort, then a Port filter applied on top of it; the second
                // expected first row, 99997, reflects both.
                Action[] changes =
                {
                    () => view.SortInfo.ClearAndAddRange(new[] { new GridColumnSortInfo(view.Columns["Stream"], ColumnSortOrder.Descending) }),
                    () => view.ActiveFilterString = "[Port] = 'B'"
                };
                int[] counts = { 100001, 25000 };
                object[] firstStreams = { 100000, 99997 };
                for (int i = 0; i < changes.Length; i++)
                {
                    waitShown = false;
                    changes[i]();
                    // While the change is in progress every read answers as if the list were
                    // empty: count 0, null rows and keys, index 0 for any key and no unique
                    // values.
                    Assert.Equal(0, list.Count);
                    Assert.Equal(0, h.Grid.RowCount);
                    Assert.Null(list[0]);
                    Assert.Null(list.GetRowKey(0));
                    Assert.Equal(0, list.GetRowIndexByKey(0L));
                    Assert.Empty(list.GetUniqueColumnValues(port, 10, false, false));
                    // Waits up to 30 seconds for the background work: the grid then holds the
                    // expected count and the pane is enabled again.
                    Assert.True(Harness.WaitFor(() => h.Grid.RowCount == counts[i] && h.Pane.Enabled, 30000));
                    Assert.True(waitShown);
                    // By then the wait dialog is closed, not only hidden.
                    Assert.Empty(Application.OpenForms.OfType<PleaseWaitDialog>());
                    Assert.Equal(firstStreams[i], ((DataRow)list[0])["Stream"]);
                    // The wait's pool thread clears its in-progress flag just after the pane is enabled again.
                    Harness.Pump(300);
                }
                // Neither change may raise an error message.
                Assert.Empty(h.Messages);
            }
        }

        [Fact]
        public void GridDataSource_SameSortOrFilterAsksNothing_RefusedFilterShowsErrorAndGridReturnsToEngineFilter()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                FilterQuery query = h.View.FilterQuery;
                GridView view = ViewOf(h);
                int filterNotices = 0, sortNotices = 0;
                // Counts the query's notices to prove a repeated change reaches the engine only
                // once.
                query.FilterQueryFilterChangedEvent += delegate { filterNotices++; };
                query.FilterQuerySortChangedEvent += delegate { sortNotices++; };
                GridColumnSortInfo[] descending = { new GridColumnSortInfo(view.Columns["Stream"], ColumnSortOrder.Descending) };
                // Applying the same filter and sort a second time must send nothing to the engine,
                // so each notice count stays at one.
                for (int i = 0; i < 2; i++)
                {
                    view.ActiveFilterString = "[Port] = 'A'";
                    view.SortInfo.ClearAndAddRange(descending);
                    Harness.Pump();
                    Assert.Equal(1, filterNotices);
                    Assert.Equal(1, sortNotices);
                }
                // With Port A and Stream descending, the first row's Stream text is 8.
                Assert.Equal("8", h.Column("Stream")[0]);

                // A filter naming an unknown column is refused: one message naming the column
                // appears, the engine keeps its last filter, and the grid's filter string is put
                // back to it, so the eight Port A rows stay.
                view.ActiveFilterString = "[Nope] = 1";
                Harness.Pump();
                Assert.Contains("Nope", Assert.Single(h.Messages));
                Assert.Equal("[Port] = 'A'", h.Hsw.GetFilter(query.Handle));
                Assert.Equal("[Port] = 'A'", view.ActiveFilterString);
                Assert.Equal(8, h.Rows().Length);
            }
        }

        [Fact]
        public void Model_KeepsSetsAndViewsByHandle_RemovalsBeforeAdditions_SessionSetMarked()
        {
            using (Harness h = new Harness())
            {
                MeasurementSetCollection sets = h.Model.MeasurementSets;
                MeasurementSet session = sets.SessionMeasurementSet;
                // The session set has handle 1.
                Assert.Equal(1, session.Handle);
                // A set the platform no longer lists (its stand-in closes none): loading it fails on
                // an invalid handle, which is not shown.
                sets.Add(new MeasurementSet(h.Model, 99));
                // Opening a file makes the engine announce a set list change; the model reloads on
                // Pump and then holds only the sets the engine lists, in its order, so handle 99
                // is gone.
                int opened = h.Hsw.OpenFastFindDataSetFile(h.WriteResults(3, "run1.set"));
                Harness.Pump();
                Assert.Equal(new[] { 1, opened }, sets.Select(s => s.Handle));
                Assert.Same(session, sets.GetObject(1));
                Assert.Same(session, sets.SessionMeasurementSet);
                // A set's text is its file name without the extension.
                Assert.Equal("run1", sets.GetObject(opened).ToString());
                Assert.False(sets.GetObject(opened).IsSessionMeasurementSet());
                Assert.Empty(h.Messages);

                List<string> events = new List<string>();
                // Each entry records whether the collection already held the handle when the event
                // fired, which shows the list is updated before the event is raised.
                h.Model.FilterQueryListChangedEvent += (type, query) =>
                    events.Add(type + " " + query.Handle + " " + h.Model.FilterQueries.ContainsHandle(query.Handle));
                FilterQuery first = h.Model.FilterQueries.Single();
                // An add and a remove are queued before one Pump; the model reports the removal
                // first, then the addition.
                int added = h.Hsw.Add();
                h.Hsw.Remove(first.Handle);
                Harness.Pump();
                Assert.Equal(new[] { "FilterQueryRemoved 1 False", "FilterQueryAdded " + added + " True" }, events);
                // Only the remaining view has a tab, titled by set name and measurement type.
                Assert.Equal(new[] { "Session: AGT_MEASUREMENT_TYPE_NONE" }, h.TabTitles);
                FilterQuery kept = h.Model.FilterQueries.Single();
                // A later list change keeps the existing object for a known handle instead of
                // building a new one, and adds a tab for the new handle.
                h.Hsw.Add();
                Harness.Pump();
                Assert.Same(kept, h.Model.FilterQueries.GetObject(added));
                Assert.Equal(2, h.TabTitles.Length);
            }
        }

        [Fact]
        public void MeasurementSet_ReadsPropertiesInTheirOrder_OnlyTrueMarksTheSession()
        {
            OddSetHsw hsw = new OddSetHsw();
            MeasurementAnalysisModel model = Join(hsw);
            // The session mark is the third property value; the lowercase text "true" does not
            // mark the session.
            hsw.Session = "true";
            MeasurementSet set = new MeasurementSet(model, 1);
            Assert.Equal("Session", set.ToString());
            Assert.False(set.IsSessionMeasurementSet());
            // Reloading the list finds no set marked as the session, so SessionMeasurementSet is
            // null.
            model.MeasurementSetListChanged();
            Assert.Null(model.MeasurementSets.SessionMeasurementSet);

            hsw.Session = null;
            // Reversing the first two name/value pairs changes ToString, so properties are read by
            // position rather than looked up by name; the name slot now holds a null value. The
            // third value stays as the engine gives it, which marks the session.
            hsw.Swap = true;
            set = new MeasurementSet(model, 1);
            Assert.Null(set.ToString());
            Assert.True(set.IsSessionMeasurementSet());
        }

        [Fact]
        public void ShowErrorMessage_DropsInvalidHandleErrorsOnly_StatusAfterAnErrorIsError()
        {
            FailingHsw hsw = new FailingHsw();
            MeasurementAnalysisModel model = Join(hsw);
            // Two invalid-handle forms are dropped: the dedicated exception and a COMException
            // carrying the invalid-handle HRESULT. Another COM code, the same code on a non-COM
            // exception, and a plain exception are each shown.
            Exception[] failures =
            {
                new InvalidHandleException(7),
                new COMException("closed", CustomHResultList.InvalidHandleError),
                new COMException("busy", unchecked((int)0x80004005)),
                new IOException("not COM", CustomHResultList.InvalidHandleError),
                new InvalidOperationException("plain")
            };
            using (MessageLog log = new MessageLog())
            {
                foreach (Exception failure in failures)
                {
                    hsw.Failure = failure;
                    AGT_DATA_RETRIEVAL status;
                    string message;
                    int percent;
                    // On each failure the status comes back as error with an empty message and
                    // zero percent, whether or not a box is shown.
                    model.GetDataRetrievalStatus(out status, out message, out percent);
                    Assert.Equal(AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_ERROR, status);
                    Assert.Equal("", message);
                    Assert.Equal(0, percent);
                }
                // Only the three shown messages, in failure order.
                Assert.Equal(new[] { "busy", "not COM", "plain" }, log.Texts);
            }
        }

        [Fact]
        public void DataRetrievalParameters_NormalModeSendsAndRereads_DemoModeKeepsItsOwn()
        {
            AgtHsw hsw = new AgtHsw(null, Path.GetTempPath(), Path.GetTempPath());
            MeasurementAnalysisModel model = Join(hsw);
            int changes = 0;
            model.DataRetrievalParameters.AutoRetrieveChangedEvent += delegate { changes++; };
            // In normal mode the setter only sends the value to the engine; the parameter and its
            // event wait for the engine's change notice.
            model.DataRetrievalParameters.AutoRetrieveEnabled = true;
            Assert.Equal(1, hsw.IsAutoRetrieveDataEnabled());
            Assert.False(model.DataRetrievalParameters.AutoRetrieveEnabled);
            Assert.Equal(0, changes);
            // DataRetrievalParametersChanged rereads the engine, updates the value and raises the
            // event once.
            model.DataRetrievalParametersChanged();
            Assert.True(model.DataRetrievalParameters.AutoRetrieveEnabled);
            Assert.Equal(1, changes);

            AgtHsw demoHsw = new AgtHsw(null, Path.GetTempPath(), Path.GetTempPath());
            // With simulated data the parameters hold their own value: the setter changes it and
            // raises the event at once.
            MeasurementAnalysisModel demo = Join(demoHsw, true);
            changes = 0;
            demo.DataRetrievalParameters.AutoRetrieveChangedEvent += delegate { changes++; };
            demo.DataRetrievalParameters.AutoRetrieveEnabled = true;
            Assert.True(demo.DataRetrievalParameters.AutoRetrieveEnabled);
            Assert.Equal(1, changes);
            // Even with the engine's auto-retrieve on, the change notice leaves the demo's false
            // value in place.
            demoHsw.EnableAutoRetrieveData();
            demo.DataRetrievalParameters.AutoRetrieveEnabled = false;
            demo.DataRetrievalParametersChanged();
            Assert.False(demo.DataRetrievalParameters.AutoRetrieveEnabled);
        }

        [Fact]
        public void HostEventSink_DropsCallsUntilTheMainControlIsSet_ThenPostsThemToItsThread()
        {
            MeasurementAnalysisModel model = Join(new AgtHsw(null, Path.GetTempPath(), Path.GetTempPath()));
            // The pane exists, without a handle, before the sink gets a control, as in the host.
            model.CreateControl("MainControl");
            HostEventSink sink = new HostEventSink(model);
            List<string> done = new List<string>();
            model.DataRetrievalComplete += (sender, args) => done.Add(args.Status + " " + args.Description);
            // Before a main control is set, each sink call is dropped, not queued: pumping runs
            // nothing and both lists stay empty.
            sink.FilterQueryListChanged();
            sink.MeasurementSetListChanged();
            sink.DataRetrievalComplete(AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_DONE, "early", 100);
            Harness.Pump();
            Assert.Empty(done);
            Assert.Empty(model.FilterQueries);
            Assert.Empty(model.MeasurementSets);

            using (Control control = new Control())
            {
                // Reading Handle creates the window, so calls can be posted to its thread.
                Assert.NotEqual(IntPtr.Zero, control.Handle);
                sink.setMainControl(control);
                sink.MeasurementSetListChanged();
                sink.FilterQueryListChanged();
                // Posted calls run only when the message loop is pumped, so nothing has happened
                // yet.
                sink.DataRetrievalComplete(AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_DONE, "late", 100);
                Assert.Empty(done);
                Harness.Pump();
                // After Pump each call has run once: only the late completion reaches the event,
                // and each list reload finds handle 1.
                Assert.Equal(new[] { "AGT_DATA_RETRIEVAL_DONE late" }, done);
                Assert.Equal(1, model.FilterQueries.Single().Handle);
                Assert.Equal(1, model.MeasurementSets.Single().Handle);
            }
        }

        [Fact]
        public void StatusBar_RetrievalTexts_WithAndWithoutDescription_AutoRetrievePrefix()
        {
            using (Harness h = new Harness())
            {
                MeasurementAnalysisModel m = h.Model;
                // A start shows the starting text; an error with an empty description has no
                // colon; a description is appended after a colon; terminated reads as cancelled.
                m.OnDataRetrievalStarted("Stream");
                Assert.Equal("Data retrieval starting...", h.LoadStatus);
                m.OnDataRetrievalComplete(AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_ERROR, "", 0);
                Assert.Equal("Data retrieval error", h.LoadStatus);
                m.OnDataRetrievalComplete(AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_ERROR, "no file", 0);
                Assert.Equal("Data retrieval error: no file", h.LoadStatus);
                m.OnDataRetrievalComplete(AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_TERMINATED, "by user", 40);
                Assert.Equal("Data retrieval cancelled: by user", h.LoadStatus);
                // A completion carrying the in-progress status matches no shown case and clears
                // the text.
                m.OnDataRetrievalComplete(AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_IN_PROGRESS, "odd", 50);
                Assert.Equal("", h.LoadStatus);

                h.Hsw.EnableAutoRetrieveData();
                // Enabling auto-retrieve on the engine reaches the bar only through its notice, so
                // the test waits; the prefix then leads each later text, including progress with
                // the stats name and percent.
                Assert.True(Harness.WaitFor(() => h.LoadStatus == "Auto-retrieve enabled. "), h.LoadStatus);
                m.OnDataRetrievalProgress("Port", 40);
                Assert.Equal("Auto-retrieve enabled. Data retrieval in progress (Port stats): 40%", h.LoadStatus);
                m.OnDataRetrievalComplete(AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_DONE, "", 100);
                Assert.Equal("Auto-retrieve enabled. Data retrieval complete", h.LoadStatus);
            }
        }

        [Fact]
        public void RecordCount_FilteredAgainstTotalWithoutSelection_OnlySelectedTabWrites()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                // Clearing the selection makes the bar show filtered rows against total rows.
                ViewOf(h).ActiveFilterString = "[Port] = 'A'";
                h.Grid.ClearSelection();
                Assert.True(Harness.WaitFor(() => h.RecordCount == "8 Filtered Rows | 30 Total Rows"), h.RecordCount);
                // The first tab's view (type NONE) is told its filter changed; its "No data" stays off the bar.
                h.Hsw.SetFilter(h.Model.FilterQueries[0].Handle, "");
                // The bar keeps the selected tab's counts after pumping.
                Harness.Pump();
                Assert.Equal("8 Filtered Rows | 30 Total Rows", h.RecordCount);
            }
        }

        [Fact]
        public void GridContextMenu_FiltersOnCellValue_QuotesDoubled_NumbersAndDatesInAnyCulture_NoItemsWithoutValue()
        {
            using (Harness h = new Harness())
            {
                // A one-table file with a text, int, nullable double and date column: row 0 has an
                // apostrophe in its text, and row 1 has a null latency.
                DataSet data = new DataSet("Results");
                DataTable table = data.Tables.Add("Stream");
                table.Columns.Add("Port", typeof(string));
                table.Columns.Add("Stream", typeof(int));
                table.Columns.Add("Latency", typeof(double));
                table.Columns.Add("Started", typeof(DateTime));
                table.Rows.Add("O'Neil", 1, 1.5, new DateTime(2026, 12, 1));
                table.Rows.Add("A", 2, DBNull.Value, new DateTime(2026, 12, 2));
                table.Rows.Add("B", 3, 2.25, new DateTime(2026, 12, 3));
                string file = Path.Combine(h.Folder, "quotes.set");
                data.WriteXml(file, XmlWriteMode.WriteSchema);
                h.Hsw.OpenFastFindDataSetFile(file);
                Harness.Pump();
                h.NewView("quotes");
                GridView view = ViewOf(h);

                // For row 0 of Port the menu offers clear, =, < and > with the value quoted and
                // its apostrophe doubled, then Edit; a new group begins at = and at Edit.
                GridContextMenu menu = new GridContextMenu(view, view.Columns["Port"], 0);
                Assert.Equal(new[] { "Clear Filter", "Port = 'O''Neil'", "Port < 'O''Neil'", "Port > 'O''Neil'", "Edit Filter..." },
                    menu.Items.Select(i => i.Caption));
                Assert.Equal(new[] { false, true, false, false, true }, menu.Items.Select(i => i.BeginGroup));
                Click(menu.Items[1]);
                Assert.Equal(new[] { "O'Neil" }, h.Column("Port"));

                menu = new GridContextMenu(view, view.Columns["Stream"], 0);
                // Numbers go unquoted.
                Assert.Equal("Stream < 1", menu.Items[2].Caption);
                // Item 3 is >: Stream > 1 leaves 2 and 3; item 0 then clears the filter.
                Click(menu.Items[3]);
                Assert.Equal(new[] { "2", "3" }, h.Column("Stream"));
                Click(menu.Items[0]);
                Assert.Equal(3, h.Rows().Length);
                // Row 3 lies past the three rows and row 1's latency is null, so neither gets
                // items.
                Assert.Empty(new GridContextMenu(view, view.Columns["Stream"], 3).Items);
                Assert.Empty(new GridContextMenu(view, view.Columns["Latency"], 1).Items);

                // A decimal comma culture does not reach the criteria; a date is a date literal.
                CultureInfo culture = Thread.CurrentThread.CurrentCulture;
                // Under de-DE the double is still written with a point. Each menu filter replaces
                // the previous one, so after Latency = 2.25 leaves only B, row 0 is B's start date
                // and Started < that date gives O'Neil and A.
                Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
                try
                {
                    menu = new GridContextMenu(view, view.Columns["Latency"], 2);
                    Assert.Equal("Latency = 2.25", menu.Items[1].Caption);
                    Click(menu.Items[1]);
                    Assert.Equal(new[] { "B" }, h.Column("Port"));
                    Click(new GridContextMenu(view, view.Columns["Started"], 0).Items[2]);
                    Assert.Equal(new[] { "O'Neil", "A" }, h.Column("Port"));
                }
                finally
                {
                    // Restores the culture so later tests do not run under de-DE.
                    Thread.CurrentThread.CurrentCulture = culture;
                }
                Assert.Empty(h.Messages);
            }
        }

        [Fact]
        public void ColumnChooser_ParentChecksAllAndFollowsChildren_ApplyAndOkSetVisibility_CancelLeavesIt()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                GridView view = ViewOf(h);
                // Header texts of the visible columns, in column order.
                Func<string[]> shown = () => h.Grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Select(c => c.HeaderText).ToArray();
                Harness.Answer<ColumnChooserDialog>(d =>
                {
                    TreeNode parent = Harness.Find<TreeView>(d).Single().Nodes.Cast<TreeNode>().Single();
                    TreeNode[] children = parent.Nodes.Cast<TreeNode>().ToArray();
                    Assert.Equal("Columns", parent.Text);
                    Assert.Equal(new[] { "Port", "Stream", "Tx Frames", "Rx Frames", "Latency" }, children.Select(c => c.Text));
                    Assert.True(parent.Checked);
                    // Checking or clearing the parent sets all children alike.
                    parent.Checked = false;
                    Assert.All(children, c => Assert.False(c.Checked));
                    parent.Checked = true;
                    Assert.All(children, c => Assert.True(c.Checked));
                    parent.Checked = false;
                    Assert.All(children, c => Assert.False(c.Checked));
                    // The parent becomes checked only once every child is, but clearing one child
                    // afterward leaves the parent checked.
                    children[0].Checked = true;
                    Assert.False(parent.Checked);
                    foreach (TreeNode child in children.Skip(1))
                        child.Checked = true;
                    Assert.True(parent.Checked);
                    children[2].Checked = false;
                    Assert.True(parent.Checked);
                    // Apply sets visibility at once, hiding Tx Frames; the later Latency change is
                    // discarded by Cancel.
                    Harness.Button(d, "Apply").PerformClick();
                    children[4].Checked = false;
                    Harness.Button(d, "Cancel").PerformClick();
                });
                new ColumnChooserDialog("Columns", view.Columns).ShowDialog();
                Assert.Equal(new[] { "Port", "Stream", "Rx Frames", "Latency" }, shown());

                Harness.Answer<ColumnChooserDialog>(d =>
                {
                    // The dialog reopens from current visibility: Tx Frames is unchecked, so the
                    // parent is too.
                    TreeNode parent = Harness.Find<TreeView>(d).Single().Nodes[0];
                    Assert.False(parent.Checked);
                    Assert.False(parent.Nodes[2].Checked);
                    parent.Checked = true;
                    Assert.True(parent.Nodes[2].Checked);
                    parent.Nodes[0].Checked = false;
                    // OK applies the choices: Port hidden, the rest visible.
                    Harness.Button(d, "OK").PerformClick();
                });
                Assert.Equal(DialogResult.OK, new ColumnChooserDialog("Columns", view.Columns).ShowDialog());
                Assert.Equal(new[] { "Stream", "Tx Frames", "Rx Frames", "Latency" }, shown());
            }
        }

        [Fact]
        public void FilterQueryPropertiesDialog_OkGivesChosenSetAndType_CancelAndNoMatchKeepTheCallers()
        {
            using (Harness h = new Harness())
            {
                int opened = h.Hsw.OpenFastFindDataSetFile(h.WriteResults(3, "run1.set"));
                Harness.Pump();
                FilterQueryPropertiesDialog dialog = new FilterQueryPropertiesDialog(h.Model, false);
                // Without a chosen set the dialog defaults to handle 1, the session.
                Assert.Equal(1, dialog.MeasurementSetHandle);
                Harness.Answer<FilterQueryPropertiesDialog>(d =>
                {
                    Assert.Equal("Session", Combo(d, "Session").SelectedItem.ToString());
                    Assert.Equal(AGT_MEASUREMENT_TYPE.AGT_MEASUREMENT_TYPE_ALL, Combo(d, "AGT_MEASUREMENT_TYPE_ALL").SelectedItem);
                    Select(Combo(d, "run1"), "run1");
                    Select(Combo(d, "AGT_MEASUREMENT_TYPE_ALL"), "AGT_MEASUREMENT_TYPE_NONE");
                    Harness.Button(d, "OK").PerformClick();
                });
                // OK hands back the chosen set's handle and type.
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal(opened, dialog.MeasurementSetHandle);
                Assert.Equal(AGT_MEASUREMENT_TYPE.AGT_MEASUREMENT_TYPE_NONE, dialog.MeasurementType);

                dialog = new FilterQueryPropertiesDialog(h.Model, false);
                dialog.MeasurementSetHandle = opened;
                dialog.MeasurementType = AGT_MEASUREMENT_TYPE.AGT_MEASUREMENT_TYPE_NONE;
                Harness.Answer<FilterQueryPropertiesDialog>(d =>
                {
                    Assert.Equal("run1", Combo(d, "run1").SelectedItem.ToString());
                    Select(Combo(d, "Session"), "Session");
                    Select(Combo(d, "AGT_MEASUREMENT_TYPE_ALL"), "AGT_MEASUREMENT_TYPE_ALL");
                    // Cancel discards the choices and keeps the values the caller set.
                    Harness.Button(d, "Cancel").PerformClick();
                });
                Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
                Assert.Equal(opened, dialog.MeasurementSetHandle);
                Assert.Equal(AGT_MEASUREMENT_TYPE.AGT_MEASUREMENT_TYPE_NONE, dialog.MeasurementType);

                dialog = new FilterQueryPropertiesDialog(h.Model, false);
                // A handle no set has selects nothing, and OK keeps the caller's 42.
                dialog.MeasurementSetHandle = 42;
                Harness.Answer<FilterQueryPropertiesDialog>(d =>
                {
                    Assert.Null(Combo(d, "Session").SelectedItem);
                    Harness.Button(d, "OK").PerformClick();
                });
                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal(42, dialog.MeasurementSetHandle);
            }
        }

        static GridView ViewOf(Harness h)
        {
            // The grid control inside the view; its main view is the GridView the tests drive.
            return (GridView)Harness.Find<GridControl>(h.View).Single().MainView;
        }

        static byte[] Descending(string column)
        {
            // The sort order marshalled into the byte form that SetSortOrder takes.
            return MarshallingHelper.Marshal(new EngineSort(new[] { new EngineSortItem(column, AGT_SORT_DIRECTION.AGT_DESCENDING) }));
        }

        /// <summary>Clicks the menu item as the shown menu does (the stand-in keeps that call internal).</summary>
        static void Click(DXMenuItem item)
        {
            // OnClick is not public, so it is called by reflection; Pump then runs the resulting
            // filter change.
            typeof(DXMenuItem).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, null);
            Harness.Pump();
        }

        static ComboBoxEdit Combo(Form dialog, string item)
        {
            // Single throws unless exactly one combo lists the text, so the text must identify one
            // combo.
            return Harness.Find<ComboBoxEdit>(dialog).Single(c => c.Properties.Items.Cast<object>().Any(i => i.ToString() == item));
        }

        static void Select(ComboBoxEdit combo, string item)
        {
            // Assigns the list's own item, found by its text, rather than a new object.
            combo.SelectedItem = combo.Properties.Items.Cast<object>().First(i => i.ToString() == item);
        }

        /// <summary>The model joined to an engine as Initialize does it, without a pane.</summary>
        static MeasurementAnalysisModel Join(AgtHsw hsw, bool simulated = false)
        {
            MeasurementAnalysisModel model = new MeasurementAnalysisModel();
            // Set before Initialize so the model is joined in the chosen mode.
            model.UseSimulatedData = simulated;
            model.Initialize(new TestSession(hsw));
            return model;
        }

        /// <summary>
        /// Captures message box texts instead of showing boxes, answering OK; Dispose clears the
        /// hook for later tests.
        /// </summary>
        sealed class MessageLog : IDisposable
        {
            public readonly List<string> Texts = new List<string>();

            public MessageLog()
            {
                XtraMessageBox.ShowHook = (text, caption, buttons, icon) => { Texts.Add(text); return DialogResult.OK; };
            }

            public void Dispose()
            {
                XtraMessageBox.ShowHook = null;
            }
        }

        /// <summary>The engine, with its retrieval status call failing with the given error.</summary>
        sealed class FailingHsw : AgtHsw, IAgtFastFindEndOfTestControl
        {
            /// <summary>
            /// The exception the status call throws.
            /// </summary>
            public Exception Failure;

            public FailingHsw() : base(null, Path.GetTempPath(), Path.GetTempPath()) { }

            /// <summary>
            /// Hiding with new works because the class lists the interface again, so calls through
            /// IAgtFastFindEndOfTestControl reach this method rather than the base one.
            /// </summary>
            public new void GetDataRetrievalStatus(out AGT_DATA_RETRIEVAL status, out string message, out int percentComplete)
            {
                throw Failure;
            }
        }

        /// <summary>The engine, with Name and Filename swapped in its set properties, or another CurrentSession text.</summary>
        sealed class OddSetHsw : AgtHsw, IAgtFastFindDataSet
        {
            public bool Swap;
            public string Session;

            public OddSetHsw() : base(null, Path.GetTempPath(), Path.GetTempPath()) { }

            public new void GetProperties(int dataSet, out string[] names, out string[] values)
            {
                // Calls through IAgtFastFindDataSet reach this method, which starts from the base
                // properties.
                base.GetProperties(dataSet, out names, out values);
                if (Swap)
                {
                    // Reversing the range of length 2 from index 0 swaps the first two entries.
                    Array.Reverse(names, 0, 2);
                    Array.Reverse(values, 0, 2);
                }
                if (Session != null)
                    values[2] = Session;
            }
        }
    }
}
