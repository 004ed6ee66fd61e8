using System;

using DevExpress.Utils;
using DevExpress.Data.Filtering;
using DevExpress.XtraGrid.Menu;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.Utils.Menu;
using DevExpress.XtraGrid.Views.Base;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    /// <summary>
    /// Context menu bound to one column and the value of the clicked row at construction time.
    /// </summary>
    public class GridContextMenu : GridViewMenu
    {
        GridView m_GridView;
        GridColumn m_Column;
        object m_Value;

        public GridContextMenu(GridView view, GridColumn column, int rowHandle) : base(view)
        {
            m_GridView = view;
            m_Column = column;
            // The value is read once here, so later edits to the row do not change the menu items.
            m_Value = m_GridView.GetRowCellValue(rowHandle, column);

            // Add custom filter menu items:
            addFilterItems();
        }


        private void addFilterItems()
        {
            // With a null or database null cell value no items are added at all, so the menu
            // keeps only what the base GridViewMenu supplies.
            if (m_Value != null && !(m_Value is DBNull))
            {
                // The criteria writes the value as its literal: a string quoted with embedded
                // quotes doubled (O'Neil becomes 'O''Neil'), numbers and dates in its own
                // culture-independent form.
                string filterStr = new OperandValue(m_Value).ToString();

                Items.Add(new DXMenuItem("Clear Filter", new System.EventHandler(OnClearFilterClick)));

                string opStr = " = " + filterStr;
                DXMenuItem equalItem = new DXMenuItem(m_Column.Caption + opStr, new System.EventHandler(OnFilterRowValueClick));
                // The Tag holds the operator and operand, which the click handler appends to the
                // bracketed field name.
                equalItem.Tag = opStr;
                equalItem.BeginGroup = true;
                Items.Add(equalItem);

                opStr = " < " + filterStr;
                DXMenuItem lessItem = new DXMenuItem(m_Column.Caption + opStr, new System.EventHandler(OnFilterRowValueClick));
                lessItem.Tag = opStr;
                Items.Add(lessItem);

                opStr = " > " + filterStr;
                DXMenuItem greaterItem = new DXMenuItem(m_Column.Caption + opStr, new System.EventHandler(OnFilterRowValueClick));
                greaterItem.Tag = opStr;
                Items.Add(greaterItem);

                DXMenuItem editFilterItem = new DXMenuItem("Edit Filter...", new System.EventHandler(OnEditFilterClick));

                editFilterItem.BeginGroup = true;
                Items.Add(editFilterItem);
            }
        }


        void OnFilterRowValueClick(object sender, System.EventArgs e)
        {
            DXMenuItem item = sender as DXMenuItem;
            string opStr = item.Tag as string;
            string fieldName = m_Column.FieldName;

            // Build the filter string
            string newFilter = "[" + fieldName + "]" + opStr;

            // Execute the filter
            m_GridView.ActiveFilterString = newFilter;
        }


        void OnEditFilterClick(object sender, System.EventArgs e)
        {
            m_GridView.ShowFilterEditor(m_Column);
        }


        void OnClearFilterClick(object sender, System.EventArgs e)
        {
            // Clear the filter
            m_GridView.ActiveFilterString = "";
        }
    }
}
