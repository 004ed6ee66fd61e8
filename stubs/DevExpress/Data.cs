// Stand-in for the DevExpress WinForms suite: the server-mode list contract, sort order, selection
// event and filter criteria text (DevExpress.Data, DevExpress.Data.Filtering), plus the display
// format of a grid column (DevExpress.Utils.FormatInfo).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using DevExpress.Data.Filtering;

namespace DevExpress.Data
{
    public enum ColumnSortOrder { None, Ascending, Descending }

    public class ListSourceSummaryItem { }

    public class ListSourceGroupInfo { }

    /// <summary>A list whose rows, order, filter and distinct values are worked out by its owner.</summary>
    public interface IListServer : IList
    {
        void ApplySort(ListSortDescriptionCollection sortInfo, int groupCount,
            List<ListSourceSummaryItem> summaryInfo, List<ListSourceSummaryItem> totalSummaryInfo);
        CriteriaOperator FilterCriteria { get; set; }
        object FindKeyByBeginWith(PropertyDescriptor column, string value);
        object FindKeyByValue(PropertyDescriptor column, object value);
        List<ListSourceGroupInfo> GetGroupInfo(ListSourceGroupInfo parentGroup);
        Dictionary<object, object> GetTotalSummary();
        object[] GetUniqueColumnValues(PropertyDescriptor descriptor, int maxCount, bool includeFilteredOut, bool roundDataTime);
        int GetRowIndexByKey(object key);
        object GetRowKey(int index);
    }

    public class SelectionChangedEventArgs : EventArgs { }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace DevExpress.Data.Filtering
{
    /// <summary>A filter expression kept as its text; the list server validates and applies it.</summary>
    public class CriteriaOperator
    {
        private readonly string m_text;

        internal CriteriaOperator(string text) { m_text = text; }

        /// <summary>Null for null or empty text, else the criteria holding the text.</summary>
        public static CriteriaOperator Parse(string text, out OperandValue[] parameters)
        {
            parameters = new OperandValue[0];
            if (string.IsNullOrEmpty(text))
                return null;
            return new CriteriaOperator(text);
        }

        public static string LegacyToString(CriteriaOperator criteria)
        {
            return ReferenceEquals(criteria, null) ? string.Empty : criteria.m_text;
        }

        public override string ToString() { return m_text; }
    }

    /// <summary>A value as criteria text: strings in single quotes (quotes doubled), dates between #, numbers invariant and round-trip.</summary>
    public class OperandValue : CriteriaOperator
    {
        public OperandValue(object value) : base(Literal(value)) { }

        private static string Literal(object value)
        {
            string text = value as string;
            if (text != null)
                return "'" + text.Replace("'", "''") + "'";
            if (value is DateTime)
                return "#" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture) + "#";
            if (value is double)
                return ((double)value).ToString("R", CultureInfo.InvariantCulture);
            if (value is float)
                return ((float)value).ToString("R", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}

namespace DevExpress.Utils
{
    public class FormatInfo
    {
        public FormatType FormatType { get; set; }
        public string FormatString { get; set; }

        /// <summary>The text a cell shows for the value: formatted when a format is set.</summary>
        internal string Format(object value)
        {
            if (value == null || value is DBNull)
                return string.Empty;
            IFormattable formattable = value as IFormattable;
            if (FormatType != FormatType.None && !string.IsNullOrEmpty(FormatString) && formattable != null)
                return formattable.ToString(FormatString, CultureInfo.CurrentCulture);
            return value.ToString();
        }
    }
}
