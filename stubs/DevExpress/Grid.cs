// Stand-in for the DevExpress WinForms suite: the server-mode grid (DevExpress.XtraGrid and its Columns,
// Views.Base, Views.Grid, Views.Grid.ViewInfo and Drawing namespaces), built on a DataGridView in virtual
// mode that reads only Count, the indexer and the ITypedList descriptors of an IListServer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Drawing;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    /// <summary>
    /// A virtual DataGridView. Mono removes rows one at a time, each removal costing the whole row
    /// count (and Clear and Dispose do that for every row), so a grid that would lose rows is dropped
    /// whole: it gives up its window and is left to the collector without being disposed.
    /// </summary>
    internal class RowGrid : DataGridView
    {
        internal void Discard()
        {
            DestroyHandle();
            GC.SuppressFinalize(this);
        }
    }

    public class GridControlNavigator
    {
        public string Name { get; set; }
    }

    /// <summary>Hosts the rows (a virtual DataGridView) and the filter panel strip below them.</summary>
    public class GridControl : UserControl, ISupportInitialize
    {
        internal readonly Panel FilterPanel = new Panel();
        internal readonly Button FilterCloseButton = new Button();
        internal readonly CheckBox FilterActiveButton = new CheckBox();
        internal readonly Label FilterText = new Label();
        internal readonly Button FilterCustomizeButton = new Button();
        private readonly List<BaseView> m_ViewCollection = new List<BaseView>();
        private readonly GridControlNavigator m_EmbeddedNavigator = new GridControlNavigator();
        private BaseView m_MainView;
        private object m_DataSource;

        public GridControl()
        {
            FilterPanel.Dock = DockStyle.Bottom;
            FilterPanel.Height = 26;
            FilterCloseButton.Text = "X";
            FilterCloseButton.Size = new Size(22, 22);
            FilterCloseButton.Tag = GridHitTest.FilterPanelCloseButton;
            FilterActiveButton.Size = new Size(16, 22);
            FilterActiveButton.Checked = true;
            FilterActiveButton.Tag = GridHitTest.FilterPanelActiveButton;
            FilterText.AutoEllipsis = true;
            FilterText.TextAlign = ContentAlignment.MiddleLeft;
            FilterText.Tag = GridHitTest.FilterPanel;
            FilterCustomizeButton.Text = "Edit Filter";
            FilterCustomizeButton.Size = new Size(80, 22);
            FilterCustomizeButton.Tag = GridHitTest.FilterPanelCustomizeButton;
            FilterPanel.Controls.AddRange(new Control[] { FilterCloseButton, FilterActiveButton, FilterText, FilterCustomizeButton });
            FilterPanel.Resize += delegate { LayoutFilterPanel(); };
            FilterActiveButton.VisibleChanged += delegate { LayoutFilterPanel(); };
            Controls.Add(FilterPanel);
            foreach (Control c in new Control[] { FilterPanel, FilterCloseButton, FilterActiveButton, FilterText, FilterCustomizeButton })
                TrackMouse(c);
        }

        /// <summary>The rows; the view replaces it whenever rows would have to be removed.</summary>
        internal RowGrid Grid { get; private set; }

        internal void SetGrid(RowGrid grid)
        {
            RowGrid old = Grid;
            Grid = grid;
            TrackMouse(grid);
            Controls.Add(grid);
            // Just in front of the strip: docked after it, the rows fill what it leaves, and controls
            // the caller added stay in front.
            Controls.SetChildIndex(grid, Controls.GetChildIndex(FilterPanel));
            if (old != null)
            {
                Controls.Remove(old);
                old.Discard();
            }
        }

        private void TrackMouse(Control c)
        {
            c.MouseMove += OnChildMouseMove;
            c.MouseLeave += OnChildMouseLeave;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Grid != null)
            {
                Controls.Remove(Grid);
                Grid.Discard();
            }
            base.Dispose(disposing);
        }

        public BaseView MainView
        {
            get { return m_MainView; }
            set
            {
                m_MainView = value;
                if (value != null)
                    value.Attach(this);
            }
        }

        public List<BaseView> ViewCollection { get { return m_ViewCollection; } }

        public object DataSource
        {
            get { return m_DataSource; }
            set
            {
                m_DataSource = value;
                if (m_MainView != null)
                    m_MainView.SetDataSource(value);
            }
        }

        public bool ServerMode { get; set; }

        public GridControlNavigator EmbeddedNavigator { get { return m_EmbeddedNavigator; } }

        public ToolTipController ToolTipController { get; set; }

        /// <summary>
        /// The point is not looked at: the main view comes back wherever the point lies, while
        /// DevExpress returns the view under the point.
        /// </summary>
        public BaseView GetViewAt(Point point)
        {
            return m_MainView;
        }

        public void BeginInit() { }

        public void EndInit() { }

        /// <summary>Controls a caller adds (such as a help text) are kept above the rows.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control != Grid && e.Control != FilterPanel)
                e.Control.BringToFront();
        }

        private void LayoutFilterPanel()
        {
            int x = 2;
            FilterCloseButton.Location = new Point(x, 2);
            x += FilterCloseButton.Width + 4;
            if (FilterActiveButton.Visible)
            {
                FilterActiveButton.Location = new Point(x, 2);
                x += FilterActiveButton.Width + 2;
            }
            FilterCustomizeButton.Location = new Point(FilterPanel.ClientSize.Width - FilterCustomizeButton.Width - 2, 2);
            FilterText.Bounds = new Rectangle(x, 0, Math.Max(0, FilterCustomizeButton.Left - x - 4), FilterPanel.ClientSize.Height);
        }

        private void OnChildMouseMove(object sender, MouseEventArgs e)
        {
            if (ToolTipController != null)
                ToolTipController.ShowFor(this, PointToClient(((Control)sender).PointToScreen(e.Location)));
        }

        private void OnChildMouseLeave(object sender, EventArgs e)
        {
            if (ToolTipController != null)
                ToolTipController.ShowFor(this, PointToClient(Control.MousePosition));
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class GridColumn
    {
        private readonly FormatInfo m_DisplayFormat = new FormatInfo();
        private string m_Caption = string.Empty;
        private bool m_Visible = true;
        internal PropertyDescriptor Descriptor;
        internal DataGridViewColumn ViewColumn;
        internal int Width = 100;

        public string FieldName { get; set; }

        public string Caption
        {
            get { return m_Caption; }
            set
            {
                m_Caption = value;
                if (ViewColumn != null)
                    ViewColumn.HeaderText = value;
            }
        }

        public bool Visible
        {
            get { return m_Visible; }
            set
            {
                m_Visible = value;
                if (ViewColumn != null)
                    ViewColumn.Visible = value;
            }
        }

        public Type ColumnType { get; internal set; }

        public FormatInfo DisplayFormat { get { return m_DisplayFormat; } }
    }

    public class GridColumnCollection : IEnumerable
    {
        internal readonly List<GridColumn> Items = new List<GridColumn>();
        private readonly GridView m_View;

        internal GridColumnCollection(GridView view) { m_View = view; }

        public int Count { get { return Items.Count; } }

        public GridColumn this[int index] { get { return Items[index]; } }

        public GridColumn this[string fieldName] { get { return ColumnByFieldName(fieldName); } }

        public GridColumn ColumnByFieldName(string fieldName)
        {
            foreach (GridColumn column in Items)
                if (column.FieldName == fieldName)
                    return column;
            return null;
        }

        public void Clear()
        {
            Items.Clear();
            m_View.OnColumnsChanged();
        }

        public IEnumerator GetEnumerator() { return Items.GetEnumerator(); }
    }

    public class GridColumnSortInfo
    {
        public GridColumnSortInfo(GridColumn column, ColumnSortOrder sortOrder)
        {
            Column = column;
            SortOrder = sortOrder;
        }
        public GridColumn Column { get; private set; }
        public ColumnSortOrder SortOrder { get; private set; }
    }

    /// <summary>The view's sort columns; every change is handed to the list server.</summary>
    public class GridColumnSortInfoCollection
    {
        internal readonly List<GridColumnSortInfo> Items = new List<GridColumnSortInfo>();
        private readonly GridView m_View;

        internal GridColumnSortInfoCollection(GridView view) { m_View = view; }

        public int Count { get { return Items.Count; } }

        public GridColumnSortInfo this[int index] { get { return Items[index]; } }

        public void ClearAndAddRange(GridColumnSortInfo[] sortInfos)
        {
            Items.Clear();
            Items.AddRange(sortInfos);
            m_View.ApplySort();
        }
    }
}

namespace DevExpress.XtraGrid.Drawing
{
    public class GridFilterPanelInfoArgs
    {
        public GridFilterPanelInfoArgs() { ShowActiveButton = true; }
        public bool ShowActiveButton { get; set; }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public enum ShowFilterPanelMode { Default, ShowAlways, Never }

    public abstract class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }

        public GridControl GridControl
        {
            get { return Host; }
            set
            {
                if (value != null)
                    value.MainView = this;
            }
        }

        internal GridControl Host { get; private set; }

        internal virtual void Attach(GridControl control) { Host = control; }

        internal abstract void SetDataSource(object dataSource);

        public virtual void BeginInit() { }

        public virtual void EndInit() { }
    }

    public class GridCell
    {
        public GridCell(int rowHandle, GridColumn column)
        {
            RowHandle = rowHandle;
            Column = column;
        }
        public int RowHandle { get; private set; }
        public GridColumn Column { get; private set; }
    }

    public class CustomDrawObjectEventArgs : EventArgs
    {
        public CustomDrawObjectEventArgs(object info) { Info = info; }
        public object Info { get; private set; }
    }

    public delegate void CustomDrawObjectEventHandler(object sender, CustomDrawObjectEventArgs e);

    public class FilterControlEventArgs : EventArgs
    {
        public FilterControlEventArgs(XtraEditors.XtraForm filterBuilder) { FilterBuilder = filterBuilder; }
        /// <summary>The filter editor form, before it is shown.</summary>
        public XtraEditors.XtraForm FilterBuilder { get; private set; }
    }

    public delegate void FilterControlEventHandler(object sender, FilterControlEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest
    {
        None, RowCell, Column, ColumnFilterButton, FilterPanel,
        /// <summary>
        /// FilterPanelMRUButton is never reported here, because this filter strip has no drop-down
        /// of recent filters, unlike the DevExpress filter panel.
        /// </summary>
        FilterPanelCloseButton, FilterPanelActiveButton, FilterPanelMRUButton, FilterPanelCustomizeButton
    }

    public class GridHitInfo
    {
        /// <summary>
        /// A miss gives -1 here. DevExpress starts it at GridControl.InvalidRowHandle
        /// (int.MinValue), and -1 there is a group row's handle.
        /// </summary>
        public GridHitInfo() { RowHandle = -1; }
        public GridHitTest HitTest { get; internal set; }
        public GridColumn Column { get; internal set; }
        public int RowHandle { get; internal set; }
        public bool InRowCell { get { return HitTest == GridHitTest.RowCell; } }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public enum GridMultiSelectMode { RowSelect, CellSelect }

    public enum GridMenuType { User, Column, Row }

    public class GridMenuEventArgs : EventArgs
    {
        public GridMenuEventArgs(GridMenuType menuType, Menu.GridViewMenu menu)
        {
            MenuType = menuType;
            Menu = menu;
        }
        public GridMenuType MenuType { get; private set; }
        public Menu.GridViewMenu Menu { get; private set; }
    }

    public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);

    public class FilterPopupListBoxEventArgs : EventArgs
    {
        public FilterPopupListBoxEventArgs(GridColumn column, XtraEditors.Repository.RepositoryItemComboBox comboBox)
        {
            Column = column;
            ComboBox = comboBox;
        }
        public GridColumn Column { get; private set; }
        public XtraEditors.Repository.RepositoryItemComboBox ComboBox { get; private set; }
    }

    public delegate void FilterPopupListBoxEventHandler(object sender, FilterPopupListBoxEventArgs e);

    public class GridOptionsView
    {
        private readonly Action m_Changed;
        private bool m_ShowIndicator = true;
        private ShowFilterPanelMode m_ShowFilterPanelMode;

        internal GridOptionsView(Action changed) { m_Changed = changed; }

        /// <summary>
        /// Stored only and false by default. In DevExpress it is true by default and makes the
        /// columns share the view's width; here each column keeps its own width.
        /// </summary>
        public bool ColumnAutoWidth { get; set; }
        /// <summary>
        /// Stored only; this view has no group panel, which DevExpress shows by default.
        /// </summary>
        public bool ShowGroupPanel { get; set; }
        public bool ShowPreviewLines { get; set; }

        public bool ShowIndicator
        {
            get { return m_ShowIndicator; }
            set { m_ShowIndicator = value; m_Changed(); }
        }

        public ShowFilterPanelMode ShowFilterPanelMode
        {
            get { return m_ShowFilterPanelMode; }
            set { m_ShowFilterPanelMode = value; m_Changed(); }
        }
    }

    public class GridOptionsSelection
    {
        private readonly Action m_Changed;
        private bool m_MultiSelect;
        private GridMultiSelectMode m_MultiSelectMode;

        internal GridOptionsSelection(Action changed) { m_Changed = changed; }

        public bool UseIndicatorForSelection { get; set; }

        public bool MultiSelect
        {
            get { return m_MultiSelect; }
            set { m_MultiSelect = value; m_Changed(); }
        }

        public GridMultiSelectMode MultiSelectMode
        {
            get { return m_MultiSelectMode; }
            set { m_MultiSelectMode = value; m_Changed(); }
        }
    }

    public class GridOptionsPrint
    {
        public bool AutoWidth { get; set; }
    }

    public class GridOptionsCustomization
    {
        public bool AllowGroup { get; set; }
    }

    public class GridOptionsNavigation
    {
        public bool AutoMoveRowFocus { get; set; }
    }

    public class GridViewAppearances
    {
        private readonly AppearanceObject m_Empty = new AppearanceObject();
        private readonly AppearanceObject m_FilterPanel = new AppearanceObject();
        /// <summary>
        /// Row is never applied to the cells here, unlike in DevExpress; only Empty and FilterPanel
        /// are read, in ApplyOptions.
        /// </summary>
        private readonly AppearanceObject m_Row = new AppearanceObject();
        public AppearanceObject Empty { get { return m_Empty; } }
        public AppearanceObject FilterPanel { get { return m_FilterPanel; } }
        public AppearanceObject Row { get { return m_Row; } }
    }

    /// <summary>
    /// The grid view in server mode: rows, filter, sort and distinct values come from the IListServer
    /// behind the data source; the DataGridView asks for each shown cell (CellValueNeeded).
    /// </summary>
    public partial class GridView : BaseView
    {
        private const int FilterButtonWidth = 16;
        private const int BestFitRowCount = 50;
        private readonly GridColumnCollection m_Columns;
        private readonly GridColumnSortInfoCollection m_SortInfo;
        private readonly GridOptionsView m_OptionsView;
        private readonly GridOptionsSelection m_OptionsSelection;
        private readonly GridOptionsPrint m_OptionsPrint = new GridOptionsPrint();
        private readonly GridOptionsCustomization m_OptionsCustomization = new GridOptionsCustomization();
        private readonly GridOptionsNavigation m_OptionsNavigation = new GridOptionsNavigation();
        private readonly GridViewAppearances m_Appearance = new GridViewAppearances();
        private IList m_List;
        private IListServer m_Server;
        private IBindingList m_BindingList;
        private PropertyDescriptorCollection m_Descriptors;
        private string m_FilterText = string.Empty;
        private bool m_FilterEnabled = true;

        public GridView()
        {
            m_Columns = new GridColumnCollection(this);
            m_SortInfo = new GridColumnSortInfoCollection(this);
            m_OptionsView = new GridOptionsView(ApplyOptions);
            m_OptionsSelection = new GridOptionsSelection(ApplyOptions);
        }

        public event MouseEventHandler MouseUp;
        public event SelectionChangedEventHandler SelectionChanged;
        public event GridMenuEventHandler ShowGridMenu;
        public event CustomDrawObjectEventHandler CustomDrawFilterPanel;
        public event FilterControlEventHandler FilterEditorCreated;
        public event FilterPopupListBoxEventHandler ShowFilterPopupListBox;

        public GridColumnCollection Columns { get { return m_Columns; } }
        public GridColumnSortInfoCollection SortInfo { get { return m_SortInfo; } }
        public GridOptionsView OptionsView { get { return m_OptionsView; } }
        public GridOptionsSelection OptionsSelection { get { return m_OptionsSelection; } }
        public GridOptionsPrint OptionsPrint { get { return m_OptionsPrint; } }
        public GridOptionsCustomization OptionsCustomization { get { return m_OptionsCustomization; } }
        public GridOptionsNavigation OptionsNavigation { get { return m_OptionsNavigation; } }
        public GridViewAppearances Appearance { get { return m_Appearance; } }

        public int RowCount { get { return Host == null ? 0 : Host.Grid.RowCount; } }

        /// <summary>Set: the list server filters by the text (none for ""), then the rows are read again.</summary>
        public string ActiveFilterString
        {
            get { return m_FilterText; }
            set
            {
                // Stored before the server is told: a refused filter makes the owner set the old one
                // back from inside that call, and that later value must stay.
                m_FilterText = value ?? string.Empty;
                m_FilterEnabled = true;
                ApplyFilter();
            }
        }

        public override void EndInit() { ApplyOptions(); }

        internal override void Attach(GridControl control)
        {
            if (Host == control)
                return;
            base.Attach(control);
            control.FilterCloseButton.Click += delegate { ActiveFilterString = string.Empty; };
            control.FilterCustomizeButton.Click += delegate { ShowFilterEditor(null); };
            control.FilterActiveButton.CheckedChanged += delegate
            {
                if (m_FilterEnabled == control.FilterActiveButton.Checked)
                    return;
                m_FilterEnabled = control.FilterActiveButton.Checked;
                ApplyFilter();
            };
            control.FilterPanel.Paint += OnFilterPanelPaint;
            OnColumnsChanged();
        }

        internal override void SetDataSource(object dataSource)
        {
            if (m_BindingList != null)
                m_BindingList.ListChanged -= OnListChanged;
            IListSource listSource = dataSource as IListSource;
            m_List = listSource != null ? listSource.GetList() : dataSource as IList;
            m_Server = m_List as IListServer;
            m_BindingList = m_List as IBindingList;
            if (m_BindingList != null)
                m_BindingList.ListChanged += OnListChanged;
            ITypedList typedList = m_List as ITypedList;
            // Only an ITypedList gives descriptors, and so columns and cell values. DevExpress
            // also reads a plain list's item type for its properties.
            m_Descriptors = typedList != null ? typedList.GetItemProperties(null) : null;
            if (m_Descriptors != null && m_Columns.Count == 0)
            {
                foreach (PropertyDescriptor descriptor in m_Descriptors)
                {
                    GridColumn column = new GridColumn();
                    column.FieldName = descriptor.Name;
                    column.Caption = descriptor.Name;
                    column.ColumnType = descriptor.PropertyType;
                    m_Columns.Items.Add(column);
                }
            }
            ResolveDescriptors();
            if (m_Server != null)
            {
                // The view's filter and sort hold for the new list as well.
                TellFilter();
                TellSort();
            }
            OnColumnsChanged();
        }

        private void ResolveDescriptors()
        {
            foreach (GridColumn column in m_Columns)
                column.Descriptor = m_Descriptors != null ? m_Descriptors.Find(column.FieldName, false) : null;
        }

        /// <summary>Shows Columns in a new DataGridView, with the rows read again.</summary>
        internal void OnColumnsChanged()
        {
            m_SortInfo.Items.RemoveAll(delegate (GridColumnSortInfo s) { return !m_Columns.Items.Contains(s.Column); });
            if (Host == null)
                return;
            ResolveDescriptors();
            RebuildGrid(ReadCount());
        }

        private void RebuildGrid(int rowCount)
        {
            RowGrid grid = new RowGrid();
            grid.Dock = DockStyle.Fill;
            grid.VirtualMode = true;
            grid.ReadOnly = true;
            grid.AllowUserToAddRows = false;
            grid.AllowUserToDeleteRows = false;
            grid.AllowUserToResizeRows = false;
            grid.BorderStyle = BorderStyle.None;
            grid.BackgroundColor = SystemColors.Window;
            foreach (GridColumn column in m_Columns)
            {
                DataGridViewTextBoxColumn viewColumn = new DataGridViewTextBoxColumn();
                viewColumn.HeaderText = column.Caption;
                viewColumn.SortMode = DataGridViewColumnSortMode.Programmatic;
                viewColumn.Visible = column.Visible;
                viewColumn.Width = column.Width;
                viewColumn.Tag = column;
                column.ViewColumn = viewColumn;
                grid.Columns.Add(viewColumn);
            }
            grid.CellValueNeeded += delegate (object sender, DataGridViewCellValueEventArgs e)
            {
                e.Value = GetDisplayText(e.RowIndex, (GridColumn)grid.Columns[e.ColumnIndex].Tag);
            };
            grid.CellPainting += OnCellPainting;
            grid.ColumnHeaderMouseClick += OnColumnHeaderMouseClick;
            grid.ColumnWidthChanged += delegate (object sender, DataGridViewColumnEventArgs e) { ((GridColumn)e.Column.Tag).Width = e.Column.Width; };
            grid.MouseUp += delegate (object sender, MouseEventArgs e)
            {
                if (MouseUp != null)
                    MouseUp(this, new MouseEventArgs(e.Button, e.Clicks, e.X + grid.Left, e.Y + grid.Top, e.Delta));
            };
            grid.SelectionChanged += delegate
            {
                if (SelectionChanged != null)
                    SelectionChanged(this, new SelectionChangedEventArgs());
            };
            bool focused = Host.Grid != null && Host.Grid.ContainsFocus;
            Host.SetGrid(grid);
            ApplyOptions();
            grid.RowCount = rowCount;
            if (focused)
                grid.Focus();
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            if (Host != null && Host.InvokeRequired)
                Host.BeginInvoke(new MethodInvoker(RefreshData));
            else
                RefreshData();
        }

        /// <summary>Reads Count again; rows are read as they are shown.</summary>
        public void RefreshData()
        {
            if (Host == null)
                return;
            DataGridView grid = Host.Grid;
            int count = ReadCount();
            if (count < grid.RowCount)
            {
                RebuildGrid(count);
                return;
            }
            grid.RowCount = count;
            grid.Invalidate();
        }

        private int ReadCount()
        {
            // A virtual DataGridView adds a column of its own for rows without columns.
            return m_List != null && m_Columns.Count > 0 ? m_List.Count : 0;
        }

        public object GetRowCellValue(int rowHandle, GridColumn column)
        {
            if (m_List == null || column == null || column.Descriptor == null || rowHandle < 0 || rowHandle >= RowCount)
                return null;
            object row = m_List[rowHandle];
            return row == null ? null : column.Descriptor.GetValue(row);
        }

        private string GetDisplayText(int rowHandle, GridColumn column)
        {
            return column.DisplayFormat.Format(GetRowCellValue(rowHandle, column));
        }

        private void ApplyFilter()
        {
            TellFilter();
            RefreshData();
            UpdateFilterPanel();
        }

        private void TellFilter()
        {
            OperandValue[] parameters;
            if (m_Server != null)
                m_Server.FilterCriteria = m_FilterEnabled ? CriteriaOperator.Parse(m_FilterText, out parameters) : null;
        }

        internal void ApplySort()
        {
            TellSort();
            RefreshData();
        }

        /// <summary>Hands the sort columns to the list server, an empty collection for none.</summary>
        private void TellSort()
        {
            if (m_Server != null)
            {
                List<ListSortDescription> sorts = new List<ListSortDescription>();
                foreach (GridColumnSortInfo info in m_SortInfo.Items)
                {
                    if (info.Column.Descriptor != null)
                        sorts.Add(new ListSortDescription(info.Column.Descriptor,
                            info.SortOrder == ColumnSortOrder.Descending ? ListSortDirection.Descending : ListSortDirection.Ascending));
                }
                m_Server.ApplySort(new ListSortDescriptionCollection(sorts.ToArray()), 0,
                    new List<ListSourceSummaryItem>(), new List<ListSourceSummaryItem>());
            }
        }

        public void ClearSorting()
        {
            m_SortInfo.ClearAndAddRange(new GridColumnSortInfo[0]);
        }

        internal ColumnSortOrder GetSortOrder(GridColumn column)
        {
            foreach (GridColumnSortInfo info in m_SortInfo.Items)
                if (info.Column == column)
                    return info.SortOrder;
            return ColumnSortOrder.None;
        }

        internal void SortBy(GridColumn column, ColumnSortOrder order)
        {
            m_SortInfo.ClearAndAddRange(new GridColumnSortInfo[] { new GridColumnSortInfo(column, order) });
        }

        private void ApplyOptions()
        {
            if (Host == null)
                return;
            DataGridView grid = Host.Grid;
            grid.RowHeadersVisible = m_OptionsView.ShowIndicator;
            grid.MultiSelect = m_OptionsSelection.MultiSelect;
            grid.SelectionMode = m_OptionsSelection.MultiSelectMode == GridMultiSelectMode.CellSelect
                ? DataGridViewSelectionMode.CellSelect : DataGridViewSelectionMode.FullRowSelect;
            if (m_Appearance.Empty.Options.UseBackColor)
                grid.BackgroundColor = m_Appearance.Empty.BackColor;
            if (m_Appearance.FilterPanel.Options.UseBackColor)
                Host.FilterPanel.BackColor = m_Appearance.FilterPanel.BackColor;
            if (m_Appearance.FilterPanel.Options.UseForeColor)
                Host.FilterText.ForeColor = m_Appearance.FilterPanel.ForeColor;
            UpdateFilterPanel();
        }

        private void UpdateFilterPanel()
        {
            if (Host == null)
                return;
            ShowFilterPanelMode mode = m_OptionsView.ShowFilterPanelMode;
            Host.FilterPanel.Visible = mode == ShowFilterPanelMode.ShowAlways
                || (mode == ShowFilterPanelMode.Default && m_FilterText.Length > 0);
            Host.FilterText.Text = m_FilterText;
            Host.FilterActiveButton.Checked = m_FilterEnabled;
            Host.FilterPanel.Invalidate();
        }

        private void OnFilterPanelPaint(object sender, PaintEventArgs e)
        {
            GridFilterPanelInfoArgs info = new GridFilterPanelInfoArgs();
            // Handlers get only Info here, and only ShowActiveButton is read back. DevExpress also
            // passes Graphics and Handled, so a handler can draw the panel itself.
            if (CustomDrawFilterPanel != null)
                CustomDrawFilterPanel(this, new CustomDrawObjectEventArgs(info));
            if (Host.FilterActiveButton.Visible != info.ShowActiveButton)
                Host.FilterActiveButton.Visible = info.ShowActiveButton;
        }

        public GridCell[] GetSelectedCells()
        {
            List<GridCell> cells = new List<GridCell>();
            if (Host == null)
                return cells.ToArray();
            DataGridView grid = Host.Grid;
            foreach (DataGridViewCell cell in grid.SelectedCells)
                cells.Add(new GridCell(cell.RowIndex, (GridColumn)grid.Columns[cell.ColumnIndex].Tag));
            cells.Sort(delegate (GridCell a, GridCell b)
            {
                return a.RowHandle != b.RowHandle ? a.RowHandle.CompareTo(b.RowHandle)
                    : a.Column.ViewColumn.DisplayIndex.CompareTo(b.Column.ViewColumn.DisplayIndex);
            });
            return cells.ToArray();
        }

        /// <summary>What lies at the point, given in grid control coordinates.</summary>
        public GridHitInfo CalcHitInfo(Point point)
        {
            GridHitInfo info = new GridHitInfo();
            if (Host == null)
                return info;
            Panel panel = Host.FilterPanel;
            DataGridView grid = Host.Grid;
            if (panel.Visible && panel.Bounds.Contains(point))
            {
                info.HitTest = GridHitTest.FilterPanel;
                Point inPanel = new Point(point.X - panel.Left, point.Y - panel.Top);
                foreach (Control part in panel.Controls)
                    if (part.Visible && part.Bounds.Contains(inPanel))
                        info.HitTest = (GridHitTest)part.Tag;
            }
            else if (grid.Bounds.Contains(point))
            {
                DataGridView.HitTestInfo hit = grid.HitTest(point.X - grid.Left, point.Y - grid.Top);
                if (hit.ColumnIndex >= 0)
                    info.Column = (GridColumn)grid.Columns[hit.ColumnIndex].Tag;
                if (hit.Type == DataGridViewHitTestType.Cell)
                {
                    info.HitTest = GridHitTest.RowCell;
                    info.RowHandle = hit.RowIndex;
                }
                else if (hit.Type == DataGridViewHitTestType.ColumnHeader)
                {
                    Rectangle header = grid.GetCellDisplayRectangle(hit.ColumnIndex, -1, false);
                    info.HitTest = point.X - grid.Left >= header.Right - FilterButtonWidth ? GridHitTest.ColumnFilterButton : GridHitTest.Column;
                }
            }
            return info;
        }

        public void BestFitColumns()
        {
            foreach (GridColumn column in m_Columns)
                BestFit(column);
        }

        /// <summary>Widens the column to its caption and the shown rows' text (at most BestFitRowCount rows are read).</summary>
        internal void BestFit(GridColumn column)
        {
            if (Host == null || column.ViewColumn == null)
                return;
            DataGridView grid = Host.Grid;
            Font headerFont = grid.ColumnHeadersDefaultCellStyle.Font ?? grid.Font;
            int width = TextRenderer.MeasureText(column.Caption, headerFont).Width + FilterButtonWidth + 24;
            int first = Math.Max(0, grid.FirstDisplayedScrollingRowIndex);
            int last = Math.Min(grid.RowCount, first + BestFitRowCount);
            for (int row = first; row < last; row++)
                width = Math.Max(width, TextRenderer.MeasureText(GetDisplayText(row, column), grid.Font).Width + 10);
            column.ViewColumn.Width = column.Width = width;
        }

        /// <summary>Draws the sort glyph and, at the right end, the filter button of each column header.</summary>
        private void OnCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex != -1 || e.ColumnIndex < 0)
                return;
            e.Paint(e.ClipBounds, DataGridViewPaintParts.All);
            Rectangle r = e.CellBounds;
            int x = r.Right - FilterButtonWidth + 4, y = r.Top + r.Height / 2 - 2;
            e.Graphics.FillPolygon(SystemBrushes.ControlDarkDark, new Point[] { new Point(x, y), new Point(x + 8, y), new Point(x + 4, y + 4) });
            ColumnSortOrder order = GetSortOrder((GridColumn)Host.Grid.Columns[e.ColumnIndex].Tag);
            x -= 14;
            if (order == ColumnSortOrder.Ascending)
                e.Graphics.FillPolygon(Brushes.Black, new Point[] { new Point(x, y + 4), new Point(x + 8, y + 4), new Point(x + 4, y - 1) });
            else if (order == ColumnSortOrder.Descending)
                e.Graphics.FillPolygon(Brushes.Black, new Point[] { new Point(x, y - 1), new Point(x + 8, y - 1), new Point(x + 4, y + 4) });
            e.Handled = true;
        }

        private void OnColumnHeaderMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.ColumnIndex < 0)
                return;
            DataGridView grid = Host.Grid;
            GridColumn column = (GridColumn)grid.Columns[e.ColumnIndex].Tag;
            Rectangle header = grid.GetCellDisplayRectangle(e.ColumnIndex, -1, false);
            // A left click sorts by this one column alone, flipping between Ascending and
            // Descending. DevExpress also adds a column to the sort with Shift and clears it with
            // Ctrl.
            if (e.Button == MouseButtons.Right)
                ShowColumnMenu(column);
            else if (e.Button != MouseButtons.Left)
                return;
            else if (e.X >= header.Width - FilterButtonWidth)
                ShowFilterPopup(column, header);
            else
                SortBy(column, GetSortOrder(column) == ColumnSortOrder.Ascending ? ColumnSortOrder.Descending : ColumnSortOrder.Ascending);
        }
    }
}
