/*
 * Tests the grid of a view as a user works it: the Edit Filter dialog, sorting by header click,
 * the cell and column menus, the header filter drop-down and the filter panel tooltips. Each test
 * builds a Harness, retrieves data and adds an ALL view with NewView. It then drives the grid
 * through mouse events and dialogs. Finally it checks both what the grid shows and what the Hsw
 * object reports for the view's filter or sort order, through the view's FilterQuery handle.
 */
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraGrid;
using Xunit;

namespace Tests
{
    /// <summary>What the user does on the grid of a view, through the plug-in as the host joins it.</summary>
    public class GridTests
    {
        /// <summary>
        /// Finds a grid column's position from its header text. Single throws when no column, or
        /// more than one, has that header, so a renamed or duplicated header fails the test here
        /// rather than later.
        /// </summary>
        static int ColumnIndex(Harness h, string header)
        {
            return h.Grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == header).Index;
        }

        [Fact]
        public void Filter_EditFilterDialogWithHelpFiltersThroughEngine_InvalidFilterShowsErrorAndKeepsEngineFilter()
        {
            // Passing rows: 40 makes the harness write a generated results file in place of the
            // sample, so the counts below follow from WriteResults: Port is 'A' on every fourth
            // row and TxFrames is 100 times the row number.
            using (Harness h = new Harness(rows: 40))
            {
                h.RetrieveAndWait();
                h.NewView();
                // The dialog is modal, so its answer is registered before the Filter click opens
                // it, and the timer then runs inside the dialog's own loop. The button captions
                // are sorted before comparing, so their order on screen does not matter.
                Harness.Answer<XtraForm>(f => f.Text == "Edit Filter", f =>
                {
                    PanelControl buttons = Harness.Find<PanelControl>(f).Single();
                    Assert.Equal(new[] { "Apply", "Cancel", "Help", "OK" }, buttons.Controls.Cast<Control>().Select(c => c.Text).OrderBy(t => t));
                    Assert.Equal("[Port] = ", Harness.Find<TextBox>(f).Single().Text);
                    Harness.Find<TextBox>(f).Single().Text = "[TxFrames] > 1000 AND [Port] = 'A'";
                    Harness.Button(f, "OK").PerformClick();
                });
                h.Click("Filter");
                // Rows i with i % 4 == 0 and 100 * i > 1000: 12, 16, ..., 36.
                Assert.True(Harness.WaitFor(() => h.Rows().Length == 7));
                // Splitting on "Index | " and taking the last piece drops any leading
                // selected-index part, which depends on where the current cell is. When that part
                // is absent, the whole text is kept.
                Assert.Equal("7 Filtered Rows | 40 Total Rows", h.RecordCount.Split(new[] { "Index | " }, System.StringSplitOptions.None).Last());
                Harness.Answer<XtraForm>(f => f.Text == "Edit Filter", f =>
                {
                    // An incomplete expression, so that the engine rejects it.
                    Harness.Find<TextBox>(f).Single().Text = "[TxFrames] >";
                    Harness.Button(f, "OK").PerformClick();
                });
                h.Click("Filter");
                // The harness hook records message boxes instead of showing them, so exactly one
                // recorded message means the bad filter was reported once. The next two asserts
                // show that the grid and the engine both keep the earlier filter.
                Assert.True(Harness.WaitFor(() => h.Messages.Count == 1));
                Assert.Equal(7, h.Rows().Length);
                Assert.Equal("[TxFrames] > 1000 AND [Port] = 'A'", h.Hsw.GetFilter(h.View.FilterQuery.Handle));
            }
        }

        [Fact]
        public void Sort_HeaderClickSortsThroughEngine_AscendingThenDescending()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                int latency = ColumnIndex(h, "Latency");
                // Row -1 addresses the column header, so each click toggles the sort on Latency.
                // Values are parsed as doubles so that the order check is numeric, not textual.
                h.ClickCell(MouseButtons.Left, latency, -1);
                double[] values = h.Column("Latency").Select(double.Parse).ToArray();
                Assert.Equal(values.OrderBy(v => v), values);
                h.ClickCell(MouseButtons.Left, latency, -1);
                values = h.Column("Latency").Select(double.Parse).ToArray();
                Assert.Equal(values.OrderByDescending(v => v), values);
                string[] names = new string[0], directions = new string[0];
                // GetSortOrder fills both arrays through ref. Names and directions line up index
                // by index, one entry per sorted column.
                h.Hsw.GetSortOrder(h.View.FilterQuery.Handle, ref names, ref directions);
                Assert.Equal(new[] { "Latency" }, names);
                Assert.Equal(new[] { "AGT_SORT_DIRECTION_DESCENDING" }, directions);
            }
        }

        [Fact]
        public void CellMenu_OffersClearFilterComparisonsAndEditFilter_EachFilters()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                // Right-click on the Port cell of row 2. The comparison items in the menu carry
                // that cell's value, which the expected list shows as 'C'.
                h.ClickCell(MouseButtons.Right, ColumnIndex(h, "Port"), 2);
                ToolStripDropDown menu = Harness.OpenMenu();
                // Separators are dropped, so only the command texts are compared, in menu order.
                Assert.Equal(new[] { "Clear Filter", "Port = 'C'", "Port < 'C'", "Port > 'C'", "Edit Filter..." },
                    menu.Items.Cast<ToolStripItem>().Where(i => !(i is ToolStripSeparator)).Select(i => i.Text));
                menu.Items.Cast<ToolStripItem>().Single(i => i.Text == "Port > 'C'").PerformClick();
                // "Port > 'C'" leaves only rows whose port is D. Distinct collapses them to that
                // one value.
                Assert.True(Harness.WaitFor(() => h.Column("Port").Distinct().SequenceEqual(new[] { "D" })));
                h.ClickCell(MouseButtons.Right, 0, 0);
                Harness.OpenMenu().Items.Cast<ToolStripItem>().Single(i => i.Text == "Clear Filter").PerformClick();
                // Thirty is the full row count of the sample results, so this shows the filter is
                // gone.
                Assert.True(Harness.WaitFor(() => h.Rows().Length == 30));
                h.ClickCell(MouseButtons.Right, 0, 0);
                // Registered before the menu item that opens the modal dialog. The dialog is
                // closed without applying, so only its prefilled text is checked.
                Harness.Answer<XtraForm>(f => f.Text == "Edit Filter", f =>
                {
                    Assert.Equal("[Port] = ", Harness.Find<TextBox>(f).Single().Text);
                    f.Close();
                });
                Harness.OpenMenu().Items.Cast<ToolStripItem>().Single(i => i.Text == "Edit Filter...").PerformClick();
            }
        }

        [Fact]
        public void ColumnMenu_ChooseColumnsHidesColumnsOnOk_CancelLeavesThem()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                // Right-clicking the first column's header (row -1) opens the column menu rather
                // than the cell menu.
                h.ClickCell(MouseButtons.Right, 0, -1);
                string[] items = Harness.OpenMenu().Items.Cast<ToolStripItem>().Select(i => i.Text).ToArray();
                Assert.Contains("Edit Filter...", items);
                Assert.Contains("Sort Ascending", items);
                Harness.Answer<Agilent.N2X.MeasurementAnalysis.UI.ColumnChooserDialog>(d =>
                {
                    // In the column chooser, the tree's first root node holds one child per
                    // column. Unchecking Stream and pressing OK should hide only that column.
                    Harness.Find<TreeView>(d).Single().Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Stream").Checked = false;
                    Harness.Button(d, "OK").PerformClick();
                });
                Harness.OpenMenu().Items.Cast<ToolStripItem>().Single(i => i.Text == "Choose Columns...").PerformClick();
                // Waited on because the hide may land only after more of the queue is drained.
                Assert.True(Harness.WaitFor(() => !h.Grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "Stream").Visible));
                h.ClickCell(MouseButtons.Right, 0, -1);
                Harness.Answer<Agilent.N2X.MeasurementAnalysis.UI.ColumnChooserDialog>(d =>
                {
                    // The same change is made but dismissed with Cancel. Port is checked right
                    // away, since nothing is expected to change.
                    Harness.Find<TreeView>(d).Single().Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Port").Checked = false;
                    Harness.Button(d, "Cancel").PerformClick();
                });
                Harness.OpenMenu().Items.Cast<ToolStripItem>().Single(i => i.Text == "Choose Columns...").PerformClick();
                Assert.True(h.Grid.Columns.Cast<DataGridViewColumn>().Single(c => c.HeaderText == "Port").Visible);
            }
        }

        [Fact]
        public void FilterDropDown_ListsEngineValuesWithoutCustom_PickFilters()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                int port = ColumnIndex(h, "Port");
                // Clicking 10 pixels from the header's right edge hits the filter drop-down area
                // instead of the sort area. ClickCell also keeps the offset inside the cell.
                h.ClickCell(MouseButtons.Left, port, -1, h.Grid.Columns[port].Width - 10);
                ListBox list = Harness.Find<ListBox>(Harness.OpenMenu()).Single();
                // The list holds "(All)" and the distinct engine values, with no custom-filter
                // entry.
                Assert.Equal(new[] { "(All)", "A", "B", "C", "D" }, list.Items.Cast<object>().Select(i => i.ToString()));
                // Index 2 selects "B", past "(All)" and "A". Selecting alone does not filter; the
                // raised mouse click applies it.
                list.SelectedIndex = 2;
                Harness.Raise(list, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 2, 2, 0));
                Assert.True(Harness.WaitFor(() => h.Rows().Length == 8 && h.Column("Port").All(p => p == "B")));
                Assert.Equal("[Port] = 'B'", h.Hsw.GetFilter(h.View.FilterQuery.Handle));
            }
        }

        [Fact]
        public void FilterPanelButtons_HaveTooltips()
        {
            using (Harness h = new Harness())
            {
                h.RetrieveAndWait();
                h.NewView();
                GridControl grid = Harness.Find<GridControl>(h.View).Single();
                string tip = null;
                // Records the text the grid's tooltip controller would show for each lookup, or
                // null when the lookup returns no info.
                grid.ToolTipController.GetActiveObjectInfo += (s, e) => tip = e.Info == null ? null : e.Info.Text;
                Button close = Harness.Find<Button>(grid).Single(b => b.Text == "X");
                // Moving the mouse over a button makes the controller look up that button's tip.
                Harness.Raise(close, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 3, 3, 0));
                Assert.Equal("Clear filter", tip);
                Button customize = Harness.Find<Button>(grid).Single(b => b.Text == "Edit Filter");
                Harness.Raise(customize, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 3, 3, 0));
                Assert.Equal("Open the Edit Filter dialog", tip);
                // A move over a plain point of the data grid must leave the last lookup with no
                // info, so the tip reads null again.
                Harness.Raise(h.Grid, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 30, 40, 0));
                Assert.Null(tip);
            }
        }
    }
}
