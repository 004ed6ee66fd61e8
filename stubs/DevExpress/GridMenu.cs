// Stand-in for the DevExpress WinForms suite: the grid's menus (DevExpress.XtraGrid.Menu,
// DevExpress.Utils.Menu.DXMenuItemCollection), its filter editor and its column filter drop-down,
// built on ContextMenuStrip, Form and ToolStripDropDown.
using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Data.Filtering;
using DevExpress.Utils.Menu;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Views.Base;

namespace DevExpress.Utils.Menu
{
    /// <summary>
    /// Imitates the grid's column menu, filter editor and column filter drop-down with WinForms
    /// controls. The column menu builds captioned items that sort, clear sorting, best-fit or open
    /// the filter editor, then raises ShowGridMenu before showing them in a ContextMenuStrip. The
    /// filter editor and the drop-down raise FilterEditorCreated and ShowFilterPopupListBox, then
    /// set ActiveFilterString from typed text or a picked value.
    /// </summary>
    public class DXMenuItemCollection : Collection<DXMenuItem> { }
}

namespace DevExpress.XtraGrid.Menu
{
    /// <summary>A menu of DXMenuItems shown over the view's grid control.</summary>
    public class GridViewMenu
    {
        private readonly Views.Grid.GridView m_View;
        private readonly DXMenuItemCollection m_Items = new DXMenuItemCollection();

        public GridViewMenu(Views.Grid.GridView view) { m_View = view; }

        public DXMenuItemCollection Items { get { return m_Items; } }

        /// <summary>Shows the visible items at the point, in grid control coordinates.</summary>
        public void Show(Point point)
        {
            ContextMenuStrip strip = new ContextMenuStrip();
            foreach (DXMenuItem item in m_Items)
            {
                if (!item.Visible)
                    continue;
                if (item.BeginGroup && strip.Items.Count > 0)
                    strip.Items.Add(new ToolStripSeparator());
                DXMenuItem clicked = item;
                strip.Items.Add(item.Caption, null, delegate { clicked.OnClick(); });
            }
            strip.Show(m_View.GridControl, point);
        }
    }

    public class GridViewColumnMenu : GridViewMenu
    {
        /// <summary>
        /// Only these five items are added, unlike the DevExpress column menu, which also offers
        /// items for grouping, hiding columns and the column chooser.
        /// </summary>
        internal GridViewColumnMenu(Views.Grid.GridView view, GridColumn column) : base(view)
        {
            Items.Add(new DXMenuItem("Sort Ascending", delegate { view.SortBy(column, ColumnSortOrder.Ascending); }));
            Items.Add(new DXMenuItem("Sort Descending", delegate { view.SortBy(column, ColumnSortOrder.Descending); }));
            Items.Add(new DXMenuItem("Clear Sorting", delegate
            {
                view.SortInfo.ClearAndAddRange(view.SortInfo.Items.FindAll(delegate (GridColumnSortInfo s) { return s.Column != column; }).ToArray());
            }));
            Items.Add(new DXMenuItem("Best Fit", delegate { view.BestFit(column); }));
            DXMenuItem filterEditor = new DXMenuItem("Filter Editor", delegate { view.ShowFilterEditor(column); });
            filterEditor.BeginGroup = true;
            Items.Add(filterEditor);
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public partial class GridView
    {
        private const int FilterPopupMaxCount = 1000;
        private const string FilterAll = "(All)";
        private const string FilterCustom = "(Custom)";

        private void ShowColumnMenu(GridColumn column)
        {
            GridViewColumnMenu menu = new GridViewColumnMenu(this, column);
            if (ShowGridMenu != null)
                ShowGridMenu(this, new GridMenuEventArgs(GridMenuType.Column, menu));
            menu.Show(Host.PointToClient(System.Windows.Forms.Control.MousePosition));
        }

        /// <summary>
        /// A form with the filter text and OK, Cancel, Apply at the bottom right. The buttons are added
        /// right to left, so a caller that moves each one a slot left can put its own button in the first's place.
        /// </summary>
        public void ShowFilterEditor(GridColumn column)
        {
            // The editor is a form with a plain text box holding the criteria string, unlike
            // DevExpress, whose filter editor builds the criteria as a tree of conditions.
            XtraForm form = new XtraForm();
            form.Text = "Filter Editor";
            form.ClientSize = new Size(460, 160);
            form.FormBorderStyle = FormBorderStyle.Sizable;
            form.MinimizeBox = false;
            form.MaximizeBox = false;
            form.ShowInTaskbar = false;
            form.StartPosition = FormStartPosition.CenterParent;
            TextBox text = new TextBox();
            text.Multiline = true;
            text.ScrollBars = ScrollBars.Vertical;
            text.Dock = DockStyle.Fill;
            text.Text = m_FilterText.Length > 0 || column == null ? m_FilterText : "[" + column.FieldName + "] = ";
            PanelControl panel = new PanelControl();
            panel.Dock = DockStyle.Bottom;
            panel.Size = new Size(form.ClientSize.Width, 38);
            SimpleButton apply = AddEditorButton(panel, "Apply");
            SimpleButton cancel = AddEditorButton(panel, "Cancel");
            SimpleButton ok = AddEditorButton(panel, "OK");
            ok.DialogResult = DialogResult.OK;
            cancel.DialogResult = DialogResult.Cancel;
            ok.Click += delegate { ActiveFilterString = text.Text; };
            apply.Click += delegate { ActiveFilterString = text.Text; };
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            form.Controls.Add(text);
            form.Controls.Add(panel);
            form.Shown += delegate { text.Select(text.Text.Length, 0); };
            if (FilterEditorCreated != null)
                FilterEditorCreated(this, new FilterControlEventArgs(form));
            form.ShowDialog(Host != null ? Host.FindForm() : null);
            form.Dispose();
        }

        private static SimpleButton AddEditorButton(PanelControl panel, string text)
        {
            SimpleButton button = new SimpleButton();
            button.Text = text;
            button.Size = new Size(75, 25);
            int right = panel.Controls.Count > 0 ? panel.Controls[panel.Controls.Count - 1].Left - 6 : panel.Width - 8;
            button.Location = new Point(right - button.Width, 7);
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            panel.Controls.Add(button);
            return button;
        }

        /// <summary>The column's distinct values (from the list server) under "(All)" and "(Custom)"; a pick filters.</summary>
        private void ShowFilterPopup(GridColumn column, Rectangle header)
        {
            RepositoryItemComboBox comboBox = new RepositoryItemComboBox();
            comboBox.Items.Add(FilterAll);
            comboBox.Items.Add(FilterCustom);
            if (m_Server != null && column.Descriptor != null)
                foreach (object value in m_Server.GetUniqueColumnValues(column.Descriptor, FilterPopupMaxCount, false, false))
                    comboBox.Items.Add(value);
            if (ShowFilterPopupListBox != null)
                ShowFilterPopupListBox(this, new FilterPopupListBoxEventArgs(column, comboBox));

            ListBox list = new ListBox();
            ToolStripControlHost host = new ToolStripControlHost(list);
            list.Font = Host.Grid.Font;
            list.BorderStyle = BorderStyle.None;
            list.IntegralHeight = false;
            if (comboBox.AppearanceDropDown.BackColor != Color.Empty)
                list.BackColor = comboBox.AppearanceDropDown.BackColor;
            foreach (object item in comboBox.Items)
                list.Items.Add(new FilterPopupItem(item, item is string ? (string)item : column.DisplayFormat.Format(item)));
            host.Margin = Padding.Empty;
            host.Padding = Padding.Empty;
            host.AutoSize = false;
            host.ControlAlign = ContentAlignment.TopLeft;
            host.Size = new Size(Math.Max(header.Width, 120), Math.Min(300, list.ItemHeight * list.Items.Count + 4));
            ToolStripDropDown dropDown = new ToolStripDropDown();
            dropDown.Padding = Padding.Empty;
            dropDown.Items.Add(host);
            MethodInvoker pick = delegate
            {
                FilterPopupItem chosen = list.SelectedItem as FilterPopupItem;
                dropDown.Close();
                if (chosen != null)
                    OnFilterPopupPick(column, chosen.Value);
            };
            list.MouseClick += delegate { pick(); };
            list.KeyDown += delegate (object sender, KeyEventArgs e) { if (e.KeyCode == Keys.Enter) pick(); };
            dropDown.Show(Host.Grid, new Point(header.Left, header.Bottom));
            list.Focus();
        }

        private void OnFilterPopupPick(GridColumn column, object value)
        {
            if (FilterAll.Equals(value))
                ActiveFilterString = string.Empty;
            else if (FilterCustom.Equals(value))
                ShowFilterEditor(column);
            else
                ActiveFilterString = "[" + column.FieldName + "] = " + new OperandValue(value);
        }

        private class FilterPopupItem
        {
            public FilterPopupItem(object value, string text)
            {
                Value = value;
                m_Text = text;
            }
            private readonly string m_Text;
            public object Value { get; private set; }
            public override string ToString() { return m_Text; }
        }
    }
}
