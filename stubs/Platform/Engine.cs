// Stand-in for the instrument platform: its measurement analysis engine. Data sets are System.Data
// DataSets (*.set files: DataSet XML with schema), a view's rows are the set's table filtered and
// sorted by DataTable.Select, and end-of-test retrieval reads the host's results file on a
// background thread.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Agilent.N2X.Common;
using Agilent.N2X.MeasurementAnalysis.API;
using Agilent.N2X.Utility;

namespace Agilent.N2X.MeasurementAnalysis.Hsw
{
    public class AgtHsw : IIntMeasurementAnalysisSystem, IAgtFastFindViewList, IAgtFastFindView, IAgtFastFindDataSetList,
        IAgtFastFindDataSet, IAgtFastFindEndOfTestControl, IAgtFastFindControl
    {
        private const int SessionSet = 1;
        private const int RetrievalSteps = 5;

        private class MeasurementSet
        {
            public string Name;
            public string Filename;
            public DataSet Data;
            public DataTable Table;
            /// <summary>Row key (index in Table) of each row.</summary>
            public Dictionary<DataRow, int> Keys = new Dictionary<DataRow, int>();

            public void SetData(DataSet data)
            {
                Data = data;
                Table = data.Tables.Count > 0 ? data.Tables[0] : null;
                Keys.Clear();
                if (Table != null)
                {
                    for (int i = 0; i < Table.Rows.Count; i++)
                        Keys[Table.Rows[i]] = i;
                }
            }
        }

        private class View
        {
            public int Set = SessionSet;
            public AGT_MEASUREMENT_TYPE Type = AGT_MEASUREMENT_TYPE.AGT_MEASUREMENT_TYPE_NONE;
            public string Filter = "";
            public SortOrder Sort = new SortOrder();
            /// <summary>Keys of the filtered, sorted rows, and each key's position (-1: filtered out); null until worked out.</summary>
            public int[] Keys;
            public int[] Positions;
        }

        private readonly object m_Lock = new object();
        private readonly string m_ResultsFile;
        private readonly string m_DataDirectory;
        private readonly string m_HelpDirectory;
        private SortedDictionary<int, MeasurementSet> m_Sets = new SortedDictionary<int, MeasurementSet>();
        private SortedDictionary<int, View> m_Views = new SortedDictionary<int, View>();
        private List<IIntMeasurementAnalysisSystemEvents> m_Subscribers = new List<IIntMeasurementAnalysisSystemEvents>();
        private int m_NextSet = SessionSet + 1;
        private int m_NextView = 2;
        private bool m_AutoRetrieve;
        private AGT_DATA_RETRIEVAL m_Status = AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_DONE;
        private string m_StatusMessage = "";
        private int m_Percent;
        private bool m_Cancel;

        public AgtHsw(string resultsFile, string dataDirectory, string helpDirectory)
        {
            m_ResultsFile = resultsFile;
            m_DataDirectory = dataDirectory;
            m_HelpDirectory = helpDirectory;
            MeasurementSet session = new MeasurementSet();
            session.Name = "Session";
            session.Filename = "";
            session.SetData(new DataSet("Session"));
            m_Sets.Add(SessionSet, session);
            m_Views.Add(1, new View());
        }

        #region state helpers (call under m_Lock)

        private View GetView(int handle)
        {
            View view;
            if (!m_Views.TryGetValue(handle, out view))
                throw new InvalidHandleException(handle);
            return view;
        }

        private MeasurementSet GetSet(int handle)
        {
            MeasurementSet set;
            if (!m_Sets.TryGetValue(handle, out set))
                throw new InvalidHandleException(handle);
            return set;
        }

        /// <summary>The view's table, or null for type NONE or a set without data.</summary>
        private DataTable TableOf(View view)
        {
            return view.Type == AGT_MEASUREMENT_TYPE.AGT_MEASUREMENT_TYPE_NONE ? null : m_Sets[view.Set].Table;
        }

        /// <summary>Works out the view's rows for this filter and sort (DataTable's exception when it refuses them) and keeps them.</summary>
        private void Select(View view, string filter, SortOrder sort)
        {
            DataTable table = TableOf(view);
            int[] keys = new int[0];
            int[] positions = new int[0];
            if (table != null)
            {
                string sortText = string.Join(", ", sort.Items.Select(item =>
                    "[" + item.Column + "] " + (item.Direction == AGT_SORT_DIRECTION.AGT_ASCENDING ? "ASC" : "DESC")).ToArray());
                DataRow[] rows = table.Select(filter, sortText);
                Dictionary<DataRow, int> rowKeys = m_Sets[view.Set].Keys;
                // With no sort, Mono can return the rows in the order of an index built for an earlier
                // sort: the engine's order is the table's.
                if (sort.Items.Length == 0)
                    Array.Sort(rows, delegate(DataRow a, DataRow b) { return rowKeys[a].CompareTo(rowKeys[b]); });
                keys = new int[rows.Length];
                positions = Enumerable.Repeat(-1, table.Rows.Count).ToArray();
                for (int i = 0; i < rows.Length; i++)
                {
                    keys[i] = rowKeys[rows[i]];
                    positions[keys[i]] = i;
                }
            }
            view.Filter = filter;
            view.Sort = sort;
            view.Keys = keys;
            view.Positions = positions;
        }

        private View Selected(int handle)
        {
            View view = GetView(handle);
            if (view.Keys == null)
                Select(view, view.Filter, view.Sort);
            return view;
        }

        private void Raise(Action<IIntMeasurementAnalysisSystemEvents> notify)
        {
            IIntMeasurementAnalysisSystemEvents[] subscribers;
            lock (m_Lock)
                subscribers = m_Subscribers.ToArray();
            foreach (IIntMeasurementAnalysisSystemEvents subscriber in subscribers)
                notify(subscriber);
        }

        #endregion

        #region IIntMeasurementAnalysisSystem

        public bool DataSourceAvailable(int view)
        {
            lock (m_Lock)
                return TableOf(GetView(view)) != null;
        }

        public string GetHelpDirectory()
        {
            return m_HelpDirectory;
        }

        public int[] GetRowIndicesByKey(int view, long firstKey, int count)
        {
            lock (m_Lock)
            {
                int[] positions = Selected(view).Positions;
                long end = Math.Min(firstKey + count, positions.Length);
                List<int> result = new List<int>();
                for (long key = firstKey; key < end; key++)
                    result.Add(positions[key]);
                return result.ToArray();
            }
        }

        public long[] GetRowKeys(int view, int start, int count)
        {
            lock (m_Lock)
                return Selected(view).Keys.Skip(start).Take(count).Select(key => (long)key).ToArray();
        }

        public byte[] GetRows(int view, int start, int count)
        {
            lock (m_Lock)
            {
                View v = Selected(view);
                DataTable table = TableOf(v);
                DataTable block = table == null ? new DataTable("Rows") : table.Clone();
                foreach (int key in v.Keys.Skip(start).Take(count))
                    block.ImportRow(table.Rows[key]);
                return MarshallingHelper.Marshal(block);
            }
        }

        public byte[] GetSortOrder(int view)
        {
            lock (m_Lock)
                return MarshallingHelper.Marshal(GetView(view).Sort);
        }

        public void SetSortOrder(int view, byte[] sortOrder)
        {
            lock (m_Lock)
            {
                View v = GetView(view);
                Select(v, v.Filter, MarshallingHelper.UnMarshal<SortOrder>(sortOrder));
            }
            Raise(s => s.FilterQuerySortChanged(view));
        }

        /// <summary>The view's columns (none for type NONE or a set without data).</summary>
        public byte[] GetTableProperties(int view)
        {
            lock (m_Lock)
            {
                TableInfo info = new TableInfo();
                DataTable table = TableOf(GetView(view));
                if (table != null)
                {
                    foreach (DataColumn column in table.Columns)
                        info.Columns.Add(new ColumnInfo(column.ColumnName, column.DataType));
                }
                return MarshallingHelper.Marshal(info);
            }
        }

        /// <summary>Distinct non-null values of the column, sorted, at most maxCount (all when negative).</summary>
        public object[] GetUniqueColumnValues(int view, string column, int maxCount, bool includeFilteredOut, bool round)
        {
            lock (m_Lock)
            {
                View v = Selected(view);
                DataTable table = TableOf(v);
                if (table == null)
                    return new object[0];
                IEnumerable<DataRow> rows = includeFilteredOut ? table.Rows.Cast<DataRow>() : v.Keys.Select(key => table.Rows[key]);
                HashSet<object> seen = new HashSet<object>();
                List<object> values = new List<object>();
                foreach (DataRow row in rows)
                {
                    object value = row[column];
                    if (round && value is DateTime)
                        value = ((DateTime)value).Date;
                    if (value != DBNull.Value && seen.Add(value))
                        values.Add(value);
                }
                values.Sort(Comparer<object>.Default.Compare);
                if (maxCount >= 0 && values.Count > maxCount)
                    values.RemoveRange(maxCount, values.Count - maxCount);
                return values.ToArray();
            }
        }

        public void Subscribe(IIntMeasurementAnalysisSystemEvents sink)
        {
            lock (m_Lock)
                m_Subscribers.Add(sink);
        }

        public void Unsubscribe(IIntMeasurementAnalysisSystemEvents sink)
        {
            lock (m_Lock)
                m_Subscribers.Remove(sink);
        }

        #endregion

        #region IAgtFastFindViewList

        /// <summary>A new view on the session set, type NONE.</summary>
        public int Add()
        {
            int handle;
            lock (m_Lock)
            {
                handle = m_NextView++;
                m_Views.Add(handle, new View());
            }
            Raise(s => s.FilterQueryListChanged());
            return handle;
        }

        public void Remove(int view)
        {
            lock (m_Lock)
            {
                GetView(view);
                m_Views.Remove(view);
            }
            Raise(s => s.FilterQueryListChanged());
        }

        int[] IAgtFastFindViewList.ListHandles()
        {
            lock (m_Lock)
                return m_Views.Keys.ToArray();
        }

        #endregion

        #region IAgtFastFindView

        public void ClearFilter(int view)
        {
            SetFilter(view, "");
        }

        public void ClearSort(int view)
        {
            SetSortOrder(view, MarshallingHelper.Marshal(new SortOrder()));
        }

        /// <summary>CSV: a header line of column names, then the filtered, sorted rows.</summary>
        public void Export(int view, AGT_EXPORT_FORMAT format, string filename)
        {
            lock (m_Lock)
            {
                View v = Selected(view);
                DataTable table = TableOf(v);
                StringBuilder text = new StringBuilder();
                if (table != null)
                {
                    text.AppendLine(string.Join(",", table.Columns.Cast<DataColumn>().Select(c => CsvField(c.ColumnName)).ToArray()));
                    foreach (int key in v.Keys)
                        text.AppendLine(string.Join(",", table.Rows[key].ItemArray.Select(value => CsvField(Convert.ToString(value, CultureInfo.InvariantCulture))).ToArray()));
                }
                File.WriteAllText(filename, text.ToString());
            }
        }

        private static string CsvField(string value)
        {
            if (value.IndexOfAny(new char[] { ',', '"', '\r', '\n' }) < 0)
                return value;
            return "\"" + value.Replace("\"", "\"\"") + "\"";
        }

        public int GetFastFindDataSet(int view)
        {
            lock (m_Lock)
                return GetView(view).Set;
        }

        public string GetFilter(int view)
        {
            lock (m_Lock)
                return GetView(view).Filter;
        }

        public AGT_MEASUREMENT_TYPE GetMeasurementType(int view)
        {
            lock (m_Lock)
                return GetView(view).Type;
        }

        public int GetNumberOfRows(int view)
        {
            lock (m_Lock)
                return Selected(view).Keys.Length;
        }

        public void GetSortOrder(int view, ref string[] columns, ref string[] directions)
        {
            lock (m_Lock)
            {
                SortItem[] items = GetView(view).Sort.Items;
                columns = items.Select(item => item.Column).ToArray();
                directions = items.Select(item => item.Direction == AGT_SORT_DIRECTION.AGT_ASCENDING
                    ? "AGT_SORT_DIRECTION_ASCENDING" : "AGT_SORT_DIRECTION_DESCENDING").ToArray();
            }
        }

        public int GetUnfilteredNumberOfRows(int view)
        {
            lock (m_Lock)
            {
                DataTable table = TableOf(GetView(view));
                return table == null ? 0 : table.Rows.Count;
            }
        }

        public void SetFastFindDataSet(int view, int dataSet)
        {
            ChangeSource(view, dataSet, null);
        }

        /// <summary>Stores the filter when the view's table accepts it; else throws DataTable's exception.</summary>
        public void SetFilter(int view, string filter)
        {
            lock (m_Lock)
            {
                View v = GetView(view);
                Select(v, filter, v.Sort);
            }
            Raise(s => s.FilterQueryFilterChanged(view));
        }

        public void SetMeasurementType(int view, AGT_MEASUREMENT_TYPE type)
        {
            ChangeSource(view, -1, type);
        }

        /// <summary>A change of set or type clears the view's filter and sort.</summary>
        private void ChangeSource(int view, int dataSet, AGT_MEASUREMENT_TYPE? type)
        {
            lock (m_Lock)
            {
                View v = GetView(view);
                if (dataSet != -1)
                    GetSet(dataSet);
                if ((dataSet == -1 || dataSet == v.Set) && (type == null || type == v.Type))
                    return;
                if (dataSet != -1)
                    v.Set = dataSet;
                if (type != null)
                    v.Type = type.Value;
                Select(v, "", new SortOrder());
            }
            Raise(s => s.FilterQuerySchemaChanged(view));
            Raise(s => s.FilterQueryParametersChanged(view));
            Raise(s => s.FilterQueryDataChanged(view));
        }

        #endregion

        #region IAgtFastFindDataSetList, IAgtFastFindDataSet

        int[] IAgtFastFindDataSetList.ListHandles()
        {
            lock (m_Lock)
                return m_Sets.Keys.ToArray();
        }

        /// <summary>Reads the file into a new data set and returns its handle; throws when it can't be read.</summary>
        public int OpenFastFindDataSetFile(string filename)
        {
            MeasurementSet set = new MeasurementSet();
            DataSet data = new DataSet();
            data.ReadXml(filename);
            set.SetData(data);
            set.Name = Path.GetFileNameWithoutExtension(filename);
            set.Filename = filename;
            int handle;
            lock (m_Lock)
            {
                handle = m_NextSet++;
                m_Sets.Add(handle, set);
            }
            Raise(s => s.MeasurementSetListChanged());
            return handle;
        }

        public string GetDefaultDirectory()
        {
            return m_DataDirectory;
        }

        public void GetProperties(int dataSet, out string[] names, out string[] values)
        {
            lock (m_Lock)
            {
                MeasurementSet set = GetSet(dataSet);
                names = new string[] { "Name", "Filename", "CurrentSession" };
                values = new string[] { set.Name, set.Filename, dataSet == SessionSet ? "True" : "False" };
            }
        }

        public void Save(int dataSet, string filename)
        {
            lock (m_Lock)
                GetSet(dataSet).Data.WriteXml(filename, XmlWriteMode.WriteSchema);
        }

        #endregion

        #region IAgtFastFindEndOfTestControl

        /// <summary>Starts reading the results file into the session set on a background thread (ignored while one runs).</summary>
        public void RetrieveData()
        {
            lock (m_Lock)
            {
                if (m_Status == AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_IN_PROGRESS)
                    return;
                m_Status = AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_IN_PROGRESS;
                m_StatusMessage = "";
                m_Percent = 0;
                m_Cancel = false;
            }
            Thread thread = new Thread(Retrieve);
            thread.IsBackground = true;
            thread.Start();
        }

        private void Retrieve()
        {
            Raise(s => s.DataRetrievalStarted(""));
            DataSet data = new DataSet();
            try
            {
                if (string.IsNullOrEmpty(m_ResultsFile))
                    throw new FileNotFoundException("No results file is set");
                data.ReadXml(m_ResultsFile);
                if (data.Tables.Count == 0)
                    throw new InvalidDataException("No measurement table in " + m_ResultsFile);
            }
            catch (Exception e)
            {
                Finish(AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_ERROR, e.Message, 0);
                return;
            }
            string description = data.Tables[0].TableName;
            for (int step = 1; step <= RetrievalSteps; step++)
            {
                Thread.Sleep(100);
                int percent = step * 100 / RetrievalSteps;
                if (Cancelled())
                    return;
                lock (m_Lock)
                    m_Percent = percent;
                Raise(s => s.DataRetrievalProgressUpdated(description, percent));
            }
            List<int> views = null;
            lock (m_Lock)
            {
                if (!m_Cancel)
                {
                    // From here on a cancel is too late: it finds the retrieval done.
                    m_Status = AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_DONE;
                    m_Sets[SessionSet].SetData(data);
                    views = m_Views.Where(v => v.Value.Set == SessionSet).Select(v => v.Key).ToList();
                    foreach (int view in views)
                        m_Views[view].Keys = null;
                }
            }
            if (views == null)
            {
                Cancelled();
                return;
            }
            Finish(AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_DONE, "", 100);
            foreach (int view in views)
            {
                Raise(s => s.FilterQuerySchemaChanged(view));
                Raise(s => s.FilterQueryDataChanged(view));
            }
        }

        /// <summary>When a cancel was asked, ends the retrieval as TERMINATED (the session set as it was).</summary>
        private bool Cancelled()
        {
            int percent;
            lock (m_Lock)
            {
                if (!m_Cancel)
                    return false;
                percent = m_Percent;
            }
            Finish(AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_TERMINATED, "", percent);
            return true;
        }

        private void Finish(AGT_DATA_RETRIEVAL status, string message, int percent)
        {
            lock (m_Lock)
            {
                m_Status = status;
                m_StatusMessage = message;
                m_Percent = percent;
            }
            Raise(s => s.DataRetrievalComplete(status, message, percent));
        }

        public void CancelDataRetrieval()
        {
            lock (m_Lock)
            {
                if (m_Status == AGT_DATA_RETRIEVAL.AGT_DATA_RETRIEVAL_IN_PROGRESS)
                    m_Cancel = true;
            }
        }

        public void GetDataRetrievalStatus(out AGT_DATA_RETRIEVAL status, out string message, out int percentComplete)
        {
            lock (m_Lock)
            {
                status = m_Status;
                message = m_StatusMessage;
                percentComplete = m_Percent;
            }
        }

        public void EnableAutoRetrieveData()
        {
            SetAutoRetrieve(true);
        }

        public void DisableAutoRetrieveData()
        {
            SetAutoRetrieve(false);
        }

        private void SetAutoRetrieve(bool enabled)
        {
            lock (m_Lock)
                m_AutoRetrieve = enabled;
            Raise(s => s.DataRetrievalParametersChanged());
        }

        public int IsAutoRetrieveDataEnabled()
        {
            lock (m_Lock)
                return m_AutoRetrieve ? 1 : 0;
        }

        #endregion
    }
}
