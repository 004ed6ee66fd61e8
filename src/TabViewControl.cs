/*
 * Shows one filter query's results in a DevExpress grid on a tab page, and keeps the grid, the tab
 * title and the pane's record count text in step with that query. The constructor binds the grid
 * to the query's GridDataSource and then subscribes to query, data source and grid events. Schema
 * changes rebuild the columns and captions. Filter and sort changes read the query's settings
 * through the model and push them into the grid, clearing the data source's data first when they
 * differ. List changes, selection changes and async refreshes update the count text through the
 * main pane. Other handlers trim and relabel the stock grid menus and filter dialogs, and
 * ShowExportDialog builds a print preview report from the visible columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using System.Net;
using Agilent.N2X.MeasurementAnalysis.API;
using Agilent.N2X.MeasurementAnalysisSystem.Utility;


namespace Agilent.N2X.MeasurementAnalysis.UI
{
    /// <summary>The Tab View Control
    /// 
    /// This control is in charge of displaying tab results; each tab will have a TabViewControl that handles all display operations
    /// </summary>
    public class TabViewControl : DevExpress.XtraEditors.XtraUserControl
    {
        #region Member Variables
        /// <summary>
        /// Model used for filter and sort lookups, export, help paths, error display and test
        /// session details for the report.
        /// </summary>
        private MeasurementAnalysisModel            m_Model;
        /// <summary>
        /// Owning pane; it receives the record count text for this control's page through
        /// SetRecordCountText.
        /// </summary>
        private MainPane                            m_MainPane;
        /// <summary>
        /// Tab page that hosts this control; its Text is kept equal to the filter query's name.
        /// </summary>
        private DevExpress.XtraTab.XtraTabPage      m_Page;
        private System.ComponentModel.IContainer    components;
        private DevExpress.XtraBars.BarManager      m_TabViewBarManager;
        private DevExpress.XtraBars.BarButtonItem   m_TabViewToolbarButtonExport;
        private DevExpress.XtraBars.BarDockControl  barDockControlTop;
        private DevExpress.XtraBars.BarDockControl  barDockControlBottom;
        private DevExpress.XtraBars.BarDockControl  barDockControlLeft;
        private DevExpress.XtraBars.BarDockControl  barDockControlRight;
        private DevExpress.XtraBars.BarButtonItem   m_TabViewToolbarButtonClear;
        private DevExpress.XtraBars.BarButtonItem   m_TabViewToolBarButtonClose;
        private DevExpress.XtraGrid.GridControl     m_GridControl;
        private DevExpress.XtraGrid.Views.Grid.GridView m_GridView;
        private DevExpress.XtraBars.BarStaticItem m_TabViewStatusBarCount;
        /// <summary>
        /// Holds the per-measurement captions and number formats; its cache is cleared on every
        /// schema change, so renamed or changed columns are looked up again.
        /// </summary>
        private Agilent.N2X.MeasurementAnalysisSystem.Utility.MeasurementDescriptors m_MeasurementDescriptor;
        private DevExpress.Utils.ToolTipController m_ToolTipController;
        /// <summary>
        /// Help panel laid over the grid; it is shown only while the grid is empty for the session
        /// measurement set with no measurement type.
        /// </summary>
        EmptyPaneHelpControl                        m_EmptyPaneHelpControl;
        private FilterQuery                         m_FilterQuery;
        /// <summary>
        /// Target file for ShowExportDialogAsync; that method clears it whether or not the export
        /// succeeds, so each value is used at most once.
        /// </summary>
        private string                              m_Filename;
        #endregion

        /// <summary>
        /// InitializeComponent must run first, because every later step uses the grid it creates.
        /// The help panel is created before the schema handler runs, because that handler sets the
        /// panel's Visible flag. The handler is then called directly to bind the current data, and
        /// the event handlers are attached last, so none of them fire during construction.
        /// </summary>
        public TabViewControl(MeasurementAnalysisModel model, MainPane pane, DevExpress.XtraTab.XtraTabPage page, FilterQuery filterQuery)
        {
            m_Model = model;
            m_MainPane = pane;
            m_Page = page;
            m_FilterQuery = filterQuery;
            m_MeasurementDescriptor = new Agilent.N2X.MeasurementAnalysisSystem.Utility.MeasurementDescriptors();
            InitializeComponent();

            // Set the ServerMode flag to true
            m_GridControl.ServerMode = true;

            // Create the Empty Help Text
            createEmptyPaneHelpText();

            // Fill in the rest of grid
            onGridDataSource_SchemaChanged(this, new System.EventArgs());

            // show all the columns when printing
            m_GridView.OptionsPrint.AutoWidth = false;

            // Update the tab headings
            UpdateTabName();

            // Update the rows shown on the status bar
            UpdateRowCountOnStatusBar();

            // Register events
            m_FilterQuery.FilterQueryFilterChangedEvent += new System.EventHandler(filterQueryFilterChangedEvent);
            // Sort and filter settings live on the query; these two handlers copy them into the
            // grid whenever the query raises a change.
            m_FilterQuery.FilterQuerySortChangedEvent += new System.EventHandler(filterQuerySortChangedEvent);
            m_FilterQuery.FilterQueryParametersChangedEvent += new FilterQuery.FilterQueryParametersChangedEventHandler(onFilterQueryParametersChangedEvent);
            // A schema change rebuilds every column, while a list change only refreshes the count
            // text.
            m_FilterQuery.GridDataSource.SchemaChanged += new System.EventHandler(onGridDataSource_SchemaChanged);
            m_FilterQuery.GridDataSource.ListChanged += new ListChangedEventHandler(gridDataSource_ListChanged);
            // This event is forwarded through BeginInvoke in gridDataSource_RefreshAsyncEvent, so
            // the grid work runs on the control's thread.
            m_FilterQuery.GridDataSource.RefreshAsyncEvent += new EventHandler(gridDataSource_RefreshAsyncEvent);
            // These grid handlers adjust the stock DevExpress UI: the filter panel drawing, the
            // column menu, the cell context menu, the filter editor and the filter popup list.
            m_GridView.CustomDrawFilterPanel += new DevExpress.XtraGrid.Views.Base.CustomDrawObjectEventHandler(m_GridView_CustomDrawFilterPanel);
            m_GridView.SelectionChanged += new DevExpress.Data.SelectionChangedEventHandler(gridView_SelectionChanged);
            m_GridView.ShowGridMenu += new DevExpress.XtraGrid.Views.Grid.GridMenuEventHandler(gridView_ShowGridMenu);
            m_GridView.MouseUp += new System.Windows.Forms.MouseEventHandler(gridView_MouseUp);
            m_GridView.FilterEditorCreated += new DevExpress.XtraGrid.Views.Base.FilterControlEventHandler(gridView_FilterEditorCreated);
            m_GridView.ShowFilterPopupListBox += new DevExpress.XtraGrid.Views.Grid.FilterPopupListBoxEventHandler(gridView_ShowFilterPopupListBox);
        }

        // Hides the Filter Active Button
        private void m_GridView_CustomDrawFilterPanel(object sender, DevExpress.XtraGrid.Views.Base.CustomDrawObjectEventArgs e)
        {
            // Runs on every filter panel draw, so the active filter toggle button stays hidden
            // even after the panel is repainted.
            if (e.Info is DevExpress.XtraGrid.Drawing.GridFilterPanelInfoArgs)
            {
                DevExpress.XtraGrid.Drawing.GridFilterPanelInfoArgs args = (DevExpress.XtraGrid.Drawing.GridFilterPanelInfoArgs)e.Info;
                args.ShowActiveButton=false;
            }
        }

        private void createEmptyPaneHelpText()
        {
            m_EmptyPaneHelpControl = new EmptyPaneHelpControl(m_MainPane);
            m_GridControl.Controls.Add(m_EmptyPaneHelpControl);
            m_EmptyPaneHelpControl.Location = new System.Drawing.Point(10, 30);
        }


        /// <summary>
        /// Sets a white drop-down and removes the first item whose text is exactly "(Custom)", if
        /// there is one, leaving the other filter choices in place.
        /// </summary>
        private void gridView_ShowFilterPopupListBox(object sender, DevExpress.XtraGrid.Views.Grid.FilterPopupListBoxEventArgs e)
        {
            e.ComboBox.AppearanceDropDown.BackColor = System.Drawing.Color.White;

            // Disable the "(Custom..)" selection, we don't want it

            object itemToRemove = null;
            foreach (object item in e.ComboBox.Items)
            {
                // The match is by display text, so a column value that prints the same text would
                // also be taken out.
                if (item.ToString() == "(Custom)")
                {
                    itemToRemove = item;                   
                    break;
                }
            }

            if(itemToRemove != null)
            {
                e.ComboBox.Items.Remove(itemToRemove);
            }
        }

        /// <summary>
        /// Retitles the filter builder and adds a Help button to each PanelControl found among its
        /// controls, placing it at the spot of that panel's first button.
        /// </summary>
        private void gridView_FilterEditorCreated(object sender, DevExpress.XtraGrid.Views.Base.FilterControlEventArgs e)
        {
            // Format the filter editor
            e.FilterBuilder.Text = "Edit Filter";
            DevExpress.XtraEditors.SimpleButton helpButton = new DevExpress.XtraEditors.SimpleButton();
            helpButton.Text = "Help";
            
            helpButton.Click += new EventHandler(filterBuilderHelpButton_Click);

            foreach (Control ctrl in e.FilterBuilder.Controls)
            {
                if (ctrl is DevExpress.XtraEditors.PanelControl)
                {
                    DevExpress.XtraEditors.PanelControl panel = (DevExpress.XtraEditors.PanelControl)ctrl;
                    // The first control in the panel is taken as the anchor button, and its width,
                    // anchor and position are given to the new Help button.
                    DevExpress.XtraEditors.SimpleButton button = (DevExpress.XtraEditors.SimpleButton)panel.Controls[0];
                    helpButton.Width = button.Width;
                    helpButton.Anchor = button.Anchor;
                    helpButton.Location = new System.Drawing.Point(button.Location.X, button.Location.Y);
                    int vertPos = button.Location.Y;
                    int padding = 6;
                    // Each existing button moves left by its own width plus 6 pixels, which frees
                    // the slot for Help. For example, a 75 pixel wide button at X 300 moves to X
                    // 219.
                    foreach (DevExpress.XtraEditors.SimpleButton existingButton in panel.Controls)
                    {
                        existingButton.Location = new System.Drawing.Point(existingButton.Location.X - (existingButton.Width + padding), vertPos);
                    }
                    panel.Controls.Add(helpButton);

                }
            }
        }

        /// <summary>
        /// Opens the help file in the model's help directory at the topic for the Edit Filter
        /// dialog.
        /// </summary>
        void filterBuilderHelpButton_Click(object sender, EventArgs e)
        {
            String chm = m_Model.HelpDirectory + "\\" + "RT900Master.chm";
            Help.ShowHelp(this, chm, "22103.htm"); //open help for 'Edit Filter' dialog
        }

        /// <summary>
        /// BeginInvoke queues refreshGridData on the thread that owns this control and returns at
        /// once, so the event can be raised from any thread.
        /// </summary>
        private void gridDataSource_RefreshAsyncEvent(object sender, System.EventArgs e)
        {
            BeginInvoke(new MethodInvoker(refreshGridData));
        }

        // Method to refresh the grid
        private void refreshGridData()
        {
            m_GridView.RefreshData();
            UpdateRowCountOnStatusBar();
        }

        private void gridView_SelectionChanged(object sender, DevExpress.Data.SelectionChangedEventArgs e)
        {
            UpdateRowCountOnStatusBar();
        }

        /// <summary>
        /// A right button release over a data cell opens the custom GridContextMenu for that cell's
        /// column and row at the mouse point. Releases elsewhere, such as on headers or empty
        /// space, do nothing here.
        /// </summary>
        private void gridView_MouseUp(object sender, MouseEventArgs e)
        {
            DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hitInfo = m_GridView.CalcHitInfo(e.Location);

            if (e.Button == MouseButtons.Right && hitInfo.InRowCell)
            {
                GridContextMenu menu = new GridContextMenu(m_GridView, hitInfo.Column, hitInfo.RowHandle);
                menu.Show(e.Location);
            }
        }

        /// <summary>
        /// For column header menus only: hides both grouping entries and the built-in column
        /// chooser, starts a new menu group at Best Fit, renames the filter editor entry, and
        /// appends a Choose Columns item. Items are matched by their English captions.
        /// </summary>
        private void gridView_ShowGridMenu(object sender, DevExpress.XtraGrid.Views.Grid.GridMenuEventArgs e)
        {
            if (e.MenuType == DevExpress.XtraGrid.Views.Grid.GridMenuType.Column)
            {
                // The as cast yields null if the menu is not a GridViewColumnMenu; the loop below
                // assumes that it is one.
                DevExpress.XtraGrid.Menu.GridViewColumnMenu columnMenu = e.Menu as DevExpress.XtraGrid.Menu.GridViewColumnMenu;
                foreach (DevExpress.Utils.Menu.DXMenuItem item in columnMenu.Items)
                {
                    if (item.Caption == "Group By This Column")
                        item.Visible = false;
                    else if (item.Caption == "Group By Box")
                        item.Visible = false;
                    else if (item.Caption == "Best Fit")
                        item.BeginGroup = true;
                    else if (item.Caption=="Filter Editor")
                    {
                        item.Caption = "Edit Filter...";
                    }
                    else if (item.Caption == "Column Chooser")
                        item.Visible = false;
                }

                // Add the Choose Columns option
                columnMenu.Items.Add(new DevExpress.Utils.Menu.DXMenuItem("Choose Columns...", new EventHandler(gridView_ColumnChooserClick)));
            }
        }

        /// <summary>
        /// Opens the column chooser modally, titled from the tab text and working on the live
        /// column collection, then disposes it after it closes.
        /// </summary>
        private void gridView_ColumnChooserClick(object sender, EventArgs e)
        {
            ColumnChooserDialog dlg = new ColumnChooserDialog(m_Page.Text, m_GridView.Columns);
            dlg.ShowDialog();
            dlg.Dispose();
        }

        /// <summary>
        /// Called at construction and whenever the query parameters change, so a renamed query is
        /// shown at once on its tab.
        /// </summary>
        private void UpdateTabName()
        {
            m_Page.Text = m_FilterQuery.Name;
        }


        private void onFilterQueryParametersChangedEvent()
        {
            UpdateTabName();
        }

        /// <summary>
        /// Rebuilds the grid for a new schema. It unbinds the data and clears the columns, cache,
        /// filter and sort first, so none of the old settings refer to columns that may no longer
        /// exist. Then it rebinds the data, applies captions and number formats, fits the column
        /// widths, and decides whether to show the help panel.
        /// </summary>
        private void onGridDataSource_SchemaChanged(object sender, System.EventArgs e)
        {
            // Remove the existing schema
            m_GridControl.DataSource = null;

            m_GridView.Columns.Clear();

            // Columns are cached; just in case they're changed.
            m_MeasurementDescriptor.ClearMeasurementInfoCache();

            // Clear the editor filter control
            m_GridView.ActiveFilterString = String.Empty;

            // Clear the column sorting control
            m_GridView.ClearSorting();

            // Setup the new grid
            GridDataSource gridDataSource = m_FilterQuery.GridDataSource;
            // Binding creates the grid's columns from the data source, so the caption loop below
            // works on the new columns.
            m_GridControl.DataSource = gridDataSource;

            // Set the decimal precision and column names based on the .agd information
            TableInfo tableInfo = gridDataSource.ModelTableInfo;
            // With no table info the columns keep their default captions and formats.
            if ( tableInfo != null )
            {
                ColumnInfoCollection colInfoColl = tableInfo.Columns;
                int columnNum = 0;
                foreach (DevExpress.XtraGrid.Columns.GridColumn col in m_GridView.Columns)
                {
                    // Grid columns are matched to the table's column info by position, so the Nth
                    // grid column takes its measurement name from the Nth ColumnInfo.
                    ColumnInfo colInfo = colInfoColl[columnNum];
                    String measName = colInfo.Name;
                    MeasurementDescriptors.MeasurementInfo measInfo = m_MeasurementDescriptor.GetMeasurementInfo(measName);
                    if ( measInfo != null )
                    {
                        col.Caption = measInfo.DisplayName;
                        // A precision of -1 leaves the column unformatted; any other value applies
                        // the descriptor's numeric format string.
                        if ( measInfo.Precision != -1 )
                        {
                            col.DisplayFormat.FormatType = DevExpress.Utils.FormatType.Numeric;
                            col.DisplayFormat.FormatString = measInfo.FormatString;
                        }
                    }
                    columnNum += 1;
                }
            }

            // Size the columns to fit their content

            m_GridView.BestFitColumns();

            UpdateRowCountOnStatusBar();

            // The help panel appears only when all three conditions hold: no columns, a
            // measurement type of NONE, and the query using the session measurement set. Any other
            // case hides it.
            if (m_GridView.Columns.Count == 0  && m_FilterQuery.MeasurementType == AGT_MEASUREMENT_TYPE.AGT_MEASUREMENT_TYPE_NONE &&
                m_FilterQuery.MeasurementSet == m_Model.MeasurementSets.SessionMeasurementSet)
            {
                m_EmptyPaneHelpControl.Visible = true;
            }
            else
            {
                m_EmptyPaneHelpControl.Visible = false;
            }
        }

        private void gridDataSource_ListChanged(object sender, System.ComponentModel.ListChangedEventArgs e)
        {
            UpdateRowCountOnStatusBar();
        }

        /// <summary>
        /// Pulls the filter string stored for this query's handle and applies it to the grid. If
        /// the lookup throws, the error is shown and filter stays empty, so the grid's filter is
        /// then cleared unless it was already empty.
        /// </summary>
        private void filterQueryFilterChangedEvent(object sender, System.EventArgs eventArgs)
        {
            string filter = "";
            try
            {
                // Retrieve the filter that was associated with this filterquery
                filter = m_Model.AgtFilterQuery.GetFilter(m_FilterQuery.Handle);
            }
            catch (Exception exc)
            {
                m_Model.ShowErrorMessage(exc);
            }

            // An unchanged filter only refreshes the count, which keeps the data source's data
            // from being cleared.
            if (m_GridView.ActiveFilterString == filter)
            {
                UpdateRowCountOnStatusBar();
                return;
            }

            // The data source's data is cleared before the new filter string is set, so the grid's
            // reload starts from empty data.
            m_FilterQuery.GridDataSource.ClearData();

            // Sets the grid (as represented by this TabViewControl) to use the new filter
            m_GridView.ActiveFilterString = filter;
            UpdateRowCountOnStatusBar();
        }

        /// <summary>
        /// Pulls the query's sort columns and directions, turns them into grid sort orders, and
        /// applies them only when they differ from the grid's current sort. An empty result clears
        /// the grid's sorting.
        /// </summary>
        private void filterQuerySortChangedEvent(object sender, System.EventArgs eventArgs)
        {
            string[] sortByColumn = new string[0];
            string[] sortOrder = new string[0];
            DevExpress.Data.ColumnSortOrder[] gridSortOrder = null;
            
            try
            {
                // Retrieve the sort information that was associated with this filterquery
                m_Model.AgtFilterQuery.GetSortOrder(m_FilterQuery.Handle, ref sortByColumn, ref sortOrder);
            }
            catch (Exception exc)
            {
                m_Model.ShowErrorMessage(exc);
            }

            // Each direction string maps to Ascending only on an exact match with the ascending
            // constant; any other string becomes Descending. For example,
            // {"AGT_SORT_DIRECTION_ASCENDING", "X"} gives Ascending, Descending.
            if (sortOrder != null)
            {
                gridSortOrder = new DevExpress.Data.ColumnSortOrder[sortOrder.Length];
                for (int n = 0; n < sortOrder.Length; n++)
                {
                    if (sortOrder[n] == "AGT_SORT_DIRECTION_ASCENDING")
                    {
                        gridSortOrder[n] = DevExpress.Data.ColumnSortOrder.Ascending;
                    }
                    else
                    {
                        gridSortOrder[n] = DevExpress.Data.ColumnSortOrder.Descending;
                    }
                }
            }

            // Don't invalidate rows if sorting hasn't changed..
            bool sortInfoStatus = false;
            // The sort counts as unchanged only when the grid has the same number of sort entries,
            // with matching field names and directions at every position.
            if ((gridSortOrder != null) && (m_GridView.SortInfo.Count == gridSortOrder.Length))
            {
                sortInfoStatus = true;
                for (int n = 0; n < gridSortOrder.Length; n++)
                {
                    DevExpress.XtraGrid.Columns.GridColumnSortInfo curGridSortInfo = m_GridView.SortInfo[n];
                    if (curGridSortInfo.Column.FieldName != sortByColumn[n])
                    {
                        sortInfoStatus = false;
                        break;
                    }

                    if (curGridSortInfo.SortOrder != gridSortOrder[n])
                    {
                        sortInfoStatus = false;
                        break;
                    }
                }
            }

            if (sortInfoStatus)
            {
                return;
            }

            // A missing or empty column or direction list means no sorting: the data is cleared
            // and the grid's sort is removed.
            if ((sortByColumn == null) || (gridSortOrder == null) || (sortByColumn.Length == 0) || (gridSortOrder.Length == 0))
            {
                // Clear the old schema
                m_FilterQuery.GridDataSource.ClearData();

                // Reset to "no grid sorting"
                m_GridView.ClearSorting();
                return;
            }
            DevExpress.XtraGrid.Columns.GridColumnSortInfo[] sortInfo = new DevExpress.XtraGrid.Columns.GridColumnSortInfo[gridSortOrder.Length];
            for (int n = 0; n < gridSortOrder.Length; n++)
            {
                // Columns are looked up by field name, and sortByColumn is indexed up to the
                // length of the direction list.
                sortInfo[n] = new DevExpress.XtraGrid.Columns.GridColumnSortInfo(m_GridView.Columns[sortByColumn[n]], gridSortOrder[n]);
            }

            // The data is cleared before the sort is replaced, in the same order as the filter
            // handler.
            m_FilterQuery.GridDataSource.ClearData();

            // Sets the grid (as represented by this TabViewControl) to use the new sort order
            m_GridView.SortInfo.ClearAndAddRange(sortInfo);
        }

        /// <summary>
        /// Builds the pane's record count text from the query's counts and the first selected cell.
        /// For example, a valid source with 120 filtered rows, 500 total rows and a selected row
        /// handle of 7 gives "7 Selected Index | 120 Filtered Rows | 500 Total Rows". Without a
        /// valid source the text is "No data".
        /// </summary>
        public void UpdateRowCountOnStatusBar()
        {
            string statistics = "No data";

            // Update the status footer with current state and statistics
            if (m_FilterQuery.ValidDataSource)
            {
                statistics = "";

                int unfilteredRowCount = m_FilterQuery.UnfilteredRowCount;
                // The filtered count comes from the data source as an ICollection, while the total
                // count comes from the query.
                int rowCount = ((System.Collections.ICollection)m_FilterQuery.GridDataSource).Count;

                if (rowCount > 0) 
                {
                    int selectedRow = GetSelectedRowIndex();
                    // GetSelectedRowIndex returns -1 when no cell is selected, and then the
                    // selection part is left out of the text.
                    if (selectedRow >= 0)
                    {
                        statistics = selectedRow + " Selected Index | ";
                    }
                }

                statistics = statistics + (rowCount + " Filtered Rows | " + unfilteredRowCount + " Total Rows");
            }
            m_MainPane.SetRecordCountText(m_Page,statistics);
        }

        /// <summary>Builds a report of the columns shown in this TabViewControl, headed by session and test information, and shows its print preview
        /// </summary>

        public void ShowExportDialog()
        {

            // If the bitmap cannot be loaded, for example because the file is absent, logoImage
            // stays null and the report is built without a logo.
            Image logoImage = null;
            // The logo is loaded from a bitmap next to the executable.
            try
            {
                string apppath;
                apppath = System.IO.Path.GetDirectoryName(Application.ExecutablePath);
                apppath = apppath + "\\image3.bmp";
                logoImage = new Bitmap(apppath);
            }
			catch
			{
                logoImage = null;
			}

	         string product_string = "Agilent N2X Packets and Protocols";
                    string release = "6.12 System Release";
            // The release text is the session's version followed by its build number in
            // parentheses.
            release = m_Model.AgtTestSession.GetVersion() + " (" + m_Model.AgtTestSession.GetBuildNumber() + ")";

            DateTime time = DateTime.Now;
            String sessDate = time.ToString("f");
            int sessID = 36;
            sessID = m_Model.AgtTestSession.GetHandle();
            String sessLabel = "CPOC Traffic Test" ;
            sessLabel = m_Model.AgtTestSession.GetSessionLabel(sessID);
            String userName = System.Environment.UserName;
            String pcName = Dns.GetHostName();
            // Only the first address returned for the host name goes into the report header.
            IPHostEntry ipHost = Dns.GetHostByName(pcName);
            IPAddress[] ipAddress = ipHost.AddressList; // Gets the ip address array of the current host
            String ipNumber = ipAddress[0].ToString(); // Convert the first ip address to a string

            String cfg = "C:\\Program Files\\Agilent\\N2X\\RouterTester900\\UserData\\config\\6.11 System Release\\test.xml";
            cfg = m_Model.AgtTestSession.GetLastLoadedConfigFilename();
            // An empty config file name is shown as "[none]".
            if (cfg.Length <= 0)
            {
                cfg = "[none]";
            }
            string numPorts = "4";
            int port_num = m_Model.AgtTestSession.GetNumPorts();
            numPorts = port_num.ToString();
            string testStart = "[test not started]";
            long iTime = m_Model.AgtTestController.GetStartTime();
            // A start time of zero or less counts as not started. Otherwise it is taken as seconds
            // after 1970 UTC: the seconds become ticks in dt, which are added to the 1970 base.
            // For example, 86400 gives one day after the base, which is then converted to local
            // time and written in the "r" pattern.
            if (iTime > 0)
            {
                DateTime dt = new DateTime(0, DateTimeKind.Utc);
                dt = dt.AddSeconds(iTime);
                DateTime baseDt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
                long longTime = baseDt.Ticks + dt.Ticks;
                DateTime finalDt = new DateTime(longTime, DateTimeKind.Utc);
                DateTime epochTime = finalDt.ToLocalTime();
                testStart = epochTime.ToString("r");
            }
            // The elapsed time is shown as a plain number of seconds.
            int elTime = m_Model.AgtTestController.GetElapsedTime();
            string elapsedTime = elTime.ToString();

            String info = sessDate + "\n\n" +
                "Product Info:\n" + product_string + "\n" + release + "\n\n" +
                "Configuration Info:\n" +
                "Session " + sessID.ToString() + ", " + sessLabel + ", created by " + userName + " on controller " + pcName + " (" + ipNumber + ").\n" +
                "Last restored config file " + cfg + ".\n\n" +
                "Test Info:\n" +
                "Test started on " + testStart + " with elapsed time of " + elapsedTime + " secs.\n" + numPorts + " ports selected.";
            // rowHeight is the height of the page header and of every header and data row, so the
            // column captions fill the band exactly.
            int rowHeight = 23;
            // Width of the info label and of the header and data tables, in report units.
            int width = 651;
            DevExpress.XtraReports.UI.XtraReport report= new DevExpress.XtraReports.UI.XtraReport();
            GridDataSource dataSource = m_FilterQuery.GridDataSource;
            // Both the report and each data cell binding use this same data source, so the detail
            // band prints one row per data source row.
            report.DataSource = dataSource;

            // All four page margins are set to 50.
            report.Margins.Top = 50;
            report.Margins.Bottom = 50;
            report.Margins.Left = 50;
            report.Margins.Right = 50;

            // Header band contains labels and logo
            DevExpress.XtraReports.UI.ReportHeaderBand reportHeader = new DevExpress.XtraReports.UI.ReportHeaderBand();
            // The header band is tall enough for the 200 high info label at Y 20 and the logo
            // placed at Y 225, and it prints once, before the table.
            reportHeader.Height = 790;
            reportHeader.ParentStyleUsing.UseBackColor = false;

            // Make a label that holds the misc info text in it
            DevExpress.XtraReports.UI.XRLabel lbl = new DevExpress.XtraReports.UI.XRLabel();
            lbl.Text = info;
            lbl.Multiline = true;
            lbl.Font = new System.Drawing.Font("Tahoma", 8.25F);
            lbl.Size = new System.Drawing.Size(width, 200);
            lbl.Location = new System.Drawing.Point(20, 20);
            lbl.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);

            reportHeader.Controls.Add(lbl);

            if (logoImage != null)
			{
                DevExpress.XtraReports.UI.XRPictureBox agilentlogo = new DevExpress.XtraReports.UI.XRPictureBox();
                // The picture box gets its own copy of the loaded bitmap, so the loaded one is
                // disposed at once and its file is not kept locked.
                agilentlogo.Image = new Bitmap(logoImage);
                logoImage.Dispose();

                agilentlogo.Location = new System.Drawing.Point(50, 225);
                agilentlogo.Sizing = DevExpress.XtraPrinting.ImageSizeMode.AutoSize;
                reportHeader.Controls.Add(agilentlogo);

            }
            // Setup page header so that it is visible on every page 

            DevExpress.XtraReports.UI.PageHeaderBand tableHeader = new DevExpress.XtraReports.UI.PageHeaderBand();
            // A PageHeaderBand repeats on every page, so the column captions head each printed
            // page.
            tableHeader.Height = rowHeight; // height scrolling band header. Value is empirical.
            tableHeader.BackColor = System.Drawing.Color.Beige;
            tableHeader.ParentStyleUsing.UseBackColor = false;

            DevExpress.XtraReports.UI.XRTable headerTable = new DevExpress.XtraReports.UI.XRTable();
            // Docked to the bottom of the band, the caption table sits right above the first data
            // row.
            headerTable.Dock = DevExpress.XtraReports.UI.XRDockStyle.Bottom;
            headerTable.Size = new System.Drawing.Size(width, rowHeight);
            tableHeader.Controls.Add(headerTable);
            
            // Setup header rows so that it uses the same visual style as the TabViewControl display
            // (COlors were generated by eyeballing so they're pretty close)

            DevExpress.XtraReports.UI.XRTableRow headerRow = new DevExpress.XtraReports.UI.XRTableRow();
            // The header row takes the bold white on orange look, with white borders on the left,
            // top and bottom.
            headerRow.BackColor = System.Drawing.Color.FromArgb(0xFF, 0xA7, 0x49);
            headerRow.BorderColor = System.Drawing.Color.White;
            headerRow.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Top | DevExpress.XtraPrinting.BorderSide.Bottom;
            headerRow.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold);
            headerRow.ForeColor = System.Drawing.Color.White;
            headerRow.ParentStyleUsing.UseBackColor = false;
            headerRow.ParentStyleUsing.UseBorderColor = false;
            headerRow.ParentStyleUsing.UseBorders = false;
            headerRow.ParentStyleUsing.UseFont = false;
            headerRow.ParentStyleUsing.UseForeColor = false;
            headerRow.Size = new System.Drawing.Size(width, rowHeight);

            // Setup grid row so that it uses the same visual style as the TabViewControl display
            // This band must come after the PageHeaderBand that we generated above since it only displays when scrolling

            DevExpress.XtraReports.UI.DetailBand detailDS = new DevExpress.XtraReports.UI.DetailBand();
            // The detail band repeats once per data row and holds one table row of bound cells.
            detailDS.Height = rowHeight;
            DevExpress.XtraReports.UI.XRTable tableDS = new DevExpress.XtraReports.UI.XRTable();
            tableDS.Dock = DevExpress.XtraReports.UI.XRDockStyle.Fill;
            tableDS.Location = new System.Drawing.Point(0, 224);
            tableDS.Size = new System.Drawing.Size(width, rowHeight);
            detailDS.Controls.Add(tableDS);

            DevExpress.XtraReports.UI.XRTableRow dataRow = new DevExpress.XtraReports.UI.XRTableRow();
            // Data rows are light grey with white left and bottom borders and right aligned text.
            dataRow.BackColor = System.Drawing.Color.FromArgb(0xEE, 0xEE, 0xEE);
            dataRow.BorderColor = System.Drawing.Color.White;
            dataRow.Borders = DevExpress.XtraPrinting.BorderSide.Left | DevExpress.XtraPrinting.BorderSide.Bottom;
            dataRow.Font = new System.Drawing.Font("Tahoma", 8.25F);
            dataRow.ParentStyleUsing.UseBackColor = false;
            dataRow.ParentStyleUsing.UseBorderColor = false;
            dataRow.ParentStyleUsing.UseBorders = false;
            dataRow.ParentStyleUsing.UseBorderWidth = false;
            dataRow.ParentStyleUsing.UseFont = false;
            dataRow.Size = new System.Drawing.Size(width, rowHeight);

            // Generate table cells (one for the column header caption, one for the column data) for each column currently being displayed in TabViewControl

            int xPos = 0;
            // Only visible grid columns are printed, in the order of the column collection. Each
            // one adds a caption cell and a data cell bound by FieldName, and the X position
            // advances 61 per column, so the third visible column's cells are placed at X 122.
            foreach (DevExpress.XtraGrid.Columns.GridColumn col in m_GridView.Columns)
            {
                if (col.Visible == true)
                {
                    DevExpress.XtraReports.UI.XRTableCell headerCell = new DevExpress.XtraReports.UI.XRTableCell();
                    headerCell.Location = new System.Drawing.Point(xPos, 0);
                    headerCell.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
                    headerCell.Size = new System.Drawing.Size(80, rowHeight);
                    headerCell.Text = col.Caption;
                    headerCell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleCenter;
                    headerRow.Cells.Add(headerCell);


                    DevExpress.XtraReports.UI.XRTableCell dataCell = new DevExpress.XtraReports.UI.XRTableCell();
                    dataCell.BorderColor = System.Drawing.Color.White;
                    // This binding fills the cell's Text from the column's field for each data
                    // source row.
                    dataCell.DataBindings.Add("Text", dataSource, col.FieldName);
                    dataCell.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 6, 0, 0);
                    dataCell.Location = new System.Drawing.Point(xPos, 0);
                    dataCell.Size = new System.Drawing.Size(80, rowHeight);
                    dataCell.TextAlignment = DevExpress.XtraPrinting.TextAlignment.MiddleRight;
                    dataRow.Cells.Add(dataCell);

                    xPos += 61;

                }
                 
            }
            // Insert data rows and column headers into report (bottom up)
            tableDS.Rows.Add(dataRow);
            // The rows are added only after all the cells have been built.
            headerTable.Rows.Add(headerRow);

            // Add bands to the report. Note that ordering is important for CanShrink, CanGrow and PageBreaks to work correctly

            report.Bands.Add(reportHeader);
            // The bands are added in this order: report header, then page header, then detail.
            report.Bands.Add(tableHeader);
            report.Bands.Add(detailDS);
            report.ShowPreview();
        }


        /// <summary>
        /// Opens the help file at the topic for the export dialog.
        /// </summary>
        private void saveDialog_HelpRequest(object sender, EventArgs e)
        {
            String chm = m_Model.HelpDirectory + "\\" + "RT900Master.chm";
            Help.ShowHelp(this, chm, "22105.htm"); //open help for 'Export dialog' dialog
        }

        /// <summary>
        /// Exports the query to m_Filename as CSV when the name ends in ".csv"; other names export
        /// nothing. The wait dialog is shown for the whole attempt, errors are reported through the
        /// model, and the finally block always hides the dialog and clears m_Filename.
        /// </summary>
        private void ShowExportDialogAsync()
        {
            if ( m_Filename == null )
                return;

            string filename = m_Filename;
            try
            {
                
                m_Model.ShowPleaseWaitDialog(true);

                // Save as CSV
                if (filename.EndsWith(".csv"))
                    m_Model.ExportFilterQuery(m_FilterQuery, AGT_EXPORT_FORMAT.AGT_EXPORT_FORMAT_CSV, filename);
            }
            catch (Exception exc)
            {
                m_Model.ShowErrorMessage(exc);
            }
            finally
            {
               
                m_Filename = null;
                m_Model.ShowPleaseWaitDialog(false);
            }
        }

        /// <summary>
        /// Opens the filter editor for the selected column, or for the first column when nothing is
        /// selected. Nothing happens when the grid has no columns.
        /// </summary>
        public void ShowFilterDialog()
        {
            DevExpress.XtraGrid.Columns.GridColumn column = GetSelectedColumn();
            if (column==null)
                return;

            m_GridView.ShowFilterEditor(column);
        }


        /// <summary>Retrieves the column object corresponding to the column the user has currently selected
        /// </summary>
        private DevExpress.XtraGrid.Columns.GridColumn GetSelectedColumn()
        {
            // Returns null only when the grid has no columns. Otherwise it returns the first
            // selected cell's column, or column 0 when no cell is selected.
            DevExpress.XtraGrid.Columns.GridColumn column= null;
            if (m_GridView.Columns.Count > 0)
            {
                column = m_GridView.Columns[0];
                DevExpress.XtraGrid.Views.Base.GridCell[] selectedCells = m_GridView.GetSelectedCells();
                if (selectedCells.Length > 0)
                {
                    column = selectedCells[0].Column;
                }
            }
            return column;
        }

        /// <summary> Retrieves the row index corresponding to the row the user has currently selected
        /// </summary>
        private int GetSelectedRowIndex()
        {
            // Returns the row handle of the first selected cell, or -1 when the grid has no rows
            // or no cell is selected.
            int row = -1;
            if (m_GridView.RowCount > 0)
            {
                DevExpress.XtraGrid.Views.Base.GridCell[] selectedCells = m_GridView.GetSelectedCells();
                if (selectedCells.Length > 0)
                {
                    row = selectedCells[0].RowHandle;
                }
            }
            return row;
        }

        /// <summary>
        /// Exposes the query this tab displays, as passed to the constructor.
        /// </summary>
        public FilterQuery FilterQuery
        {
            get
            {
                return m_FilterQuery;
            }
        }

        // Supplies tips for objects that have mouse hover support
        // Must be done through code this way so that icons/buttons on grab bar can support tool tips
        private void toolTipController_GetActiveObjectInfo(object sender, DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Supplies tips only for the grid control, and only over the four filter panel
            // buttons. Any other spot sets e.Info to null, so no tip is shown there.
            if (e.SelectedControl != m_GridControl) return;

            DevExpress.Utils.ToolTipControlInfo info = null;

            //Get the view at the current mouse position
            DevExpress.XtraGrid.Views.Grid.GridView view = m_GridControl.GetViewAt(e.ControlMousePosition) as DevExpress.XtraGrid.Views.Grid.GridView;
            if (view == null) return;

            //Get the view's element information that resides at the current position
            DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitInfo hi = view.CalcHitInfo(e.ControlMousePosition);
            //Display hints for the filter panel buttons

            if (hi.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.FilterPanelActiveButton)
            {
                // The hit test name serves as the tip's object key, so the tip stays in place
                // while the mouse moves within the same button.
                object o = hi.HitTest.ToString();
                string text = "Enable or disable current filter";
                info = new DevExpress.Utils.ToolTipControlInfo(o, text);
            }
            else if (hi.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.FilterPanelCloseButton)
            {
                object o = hi.HitTest.ToString();
                string text = "Clear filter";
                info = new DevExpress.Utils.ToolTipControlInfo(o, text);
            }
            else if (hi.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.FilterPanelMRUButton)
            {
                object o = hi.HitTest.ToString();
                string text = "Most recently used filters";
                info = new DevExpress.Utils.ToolTipControlInfo(o, text);
            }
            else if (hi.HitTest == DevExpress.XtraGrid.Views.Grid.ViewInfo.GridHitTest.FilterPanelCustomizeButton)
            {
                object o = hi.HitTest.ToString();
                string text = "Open the Edit Filter dialog";
                info = new DevExpress.Utils.ToolTipControlInfo(o, text);
            }

            e.Info = info;
        }

        /// <summary>
        /// Disposes the container that holds the bar manager and tooltip controller before the base
        /// control disposes itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Designer layout: grid and dock controls fill the control, with multi-cell selection, no
        /// grouping, no indicator column, an always visible filter panel and fixed column widths.
        /// The tooltip controller's GetActiveObjectInfo handler is attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.m_TabViewBarManager = new DevExpress.XtraBars.BarManager(this.components);
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.m_TabViewToolbarButtonExport = new DevExpress.XtraBars.BarButtonItem();
            this.m_TabViewToolbarButtonClear = new DevExpress.XtraBars.BarButtonItem();
            this.m_TabViewToolBarButtonClose = new DevExpress.XtraBars.BarButtonItem();
            this.m_TabViewStatusBarCount = new DevExpress.XtraBars.BarStaticItem();
            this.m_GridControl = new DevExpress.XtraGrid.GridControl();
            this.m_GridView = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.m_ToolTipController = new DevExpress.Utils.ToolTipController(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_TabViewBarManager)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_GridControl)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_GridView)).BeginInit();
            this.SuspendLayout();
            // 
            // m_TabViewBarManager
            // 
            this.m_TabViewBarManager.DockControls.Add(this.barDockControlTop);
            this.m_TabViewBarManager.DockControls.Add(this.barDockControlBottom);
            this.m_TabViewBarManager.DockControls.Add(this.barDockControlLeft);
            this.m_TabViewBarManager.DockControls.Add(this.barDockControlRight);
            this.m_TabViewBarManager.Form = this;
            this.m_TabViewBarManager.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.m_TabViewToolbarButtonExport,
            this.m_TabViewToolbarButtonClear,
            this.m_TabViewToolBarButtonClose,
            this.m_TabViewStatusBarCount});
            this.m_TabViewBarManager.MaxItemId = 5;
            this.m_ToolTipController.SetSuperTip(this.barDockControlTop, null);
            this.m_ToolTipController.SetSuperTip(this.barDockControlBottom, null);
            this.m_ToolTipController.SetSuperTip(this.barDockControlLeft, null);
            this.m_ToolTipController.SetSuperTip(this.barDockControlRight, null);
            // 
            // m_TabViewToolbarButtonExport
            // 
            this.m_TabViewToolbarButtonExport.Caption = "Export";
            this.m_TabViewToolbarButtonExport.Id = 1;
            this.m_TabViewToolbarButtonExport.Name = "m_TabViewToolbarButtonExport";
            // 
            // m_TabViewToolbarButtonClear
            // 
            this.m_TabViewToolbarButtonClear.Caption = "Clear";
            this.m_TabViewToolbarButtonClear.Id = 2;
            this.m_TabViewToolbarButtonClear.Name = "m_TabViewToolbarButtonClear";
            // 
            // m_TabViewToolBarButtonClose
            // 
            this.m_TabViewToolBarButtonClose.Caption = "Close";
            this.m_TabViewToolBarButtonClose.Id = 3;
            this.m_TabViewToolBarButtonClose.Name = "m_TabViewToolBarButtonClose";
            // 
            // m_TabViewStatusBarCount
            // 
            this.m_TabViewStatusBarCount.Id = 4;
            this.m_TabViewStatusBarCount.Name = "m_TabViewStatusBarCount";
            this.m_TabViewStatusBarCount.TextAlignment = System.Drawing.StringAlignment.Near;
            // 
            // m_GridControl
            // 
            this.m_GridControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_GridControl.EmbeddedNavigator.Name = "";
            this.m_GridControl.Location = new System.Drawing.Point(0, 0);
            this.m_GridControl.MainView = this.m_GridView;
            this.m_GridControl.Name = "m_GridControl";
            this.m_GridControl.Size = new System.Drawing.Size(558, 447);
            this.m_GridControl.TabIndex = 4;
            this.m_GridControl.ToolTipController = this.m_ToolTipController;
            this.m_GridControl.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.m_GridView});
            // 
            // m_GridView
            // 
            this.m_GridView.Appearance.Empty.BackColor = System.Drawing.Color.White;
            this.m_GridView.Appearance.Empty.Options.UseBackColor = true;
            this.m_GridView.Appearance.FilterPanel.BackColor = System.Drawing.Color.LightGray;
            this.m_GridView.Appearance.FilterPanel.ForeColor = System.Drawing.Color.Black;
            this.m_GridView.Appearance.FilterPanel.Options.UseBackColor = true;
            this.m_GridView.Appearance.FilterPanel.Options.UseForeColor = true;
            this.m_GridView.Appearance.Row.BackColor = System.Drawing.Color.Transparent;
            this.m_GridView.Appearance.Row.Options.UseBackColor = true;
            this.m_GridView.GridControl = this.m_GridControl;
            this.m_GridView.Name = "m_GridView";
            this.m_GridView.OptionsCustomization.AllowGroup = false;
            this.m_GridView.OptionsNavigation.AutoMoveRowFocus = false;
            this.m_GridView.OptionsSelection.MultiSelect = true;
            this.m_GridView.OptionsSelection.MultiSelectMode = DevExpress.XtraGrid.Views.Grid.GridMultiSelectMode.CellSelect;
            this.m_GridView.OptionsSelection.UseIndicatorForSelection = false;
            this.m_GridView.OptionsView.ColumnAutoWidth = false;
            this.m_GridView.OptionsView.ShowFilterPanelMode = DevExpress.XtraGrid.Views.Base.ShowFilterPanelMode.ShowAlways;
            this.m_GridView.OptionsView.ShowGroupPanel = false;
            this.m_GridView.OptionsView.ShowIndicator = false;
            this.m_GridView.OptionsView.ShowPreviewLines = false;
            // 
            // m_ToolTipController
            // 
            this.m_ToolTipController.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipController_GetActiveObjectInfo);
            // 
            // TabViewControl
            // 
            this.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.Appearance.Options.UseBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.m_GridControl);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Name = "TabViewControl";
            this.Size = new System.Drawing.Size(558, 447);
            this.m_ToolTipController.SetSuperTip(this, null);
            ((System.ComponentModel.ISupportInitialize)(this.m_TabViewBarManager)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_GridControl)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_GridView)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
