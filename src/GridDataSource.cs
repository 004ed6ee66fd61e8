/*
 * Presents the rows of one engine-side filter query, addressed by its handle, to a bound grid as a
 * read-only list that supports server-side sorting and filtering. The grid reads row count, rows
 * and row keys through the nested GridDataCache, which fetches them from the engine in blocks of
 * 200 and keeps each block until the cache is cleared. RebuildSchema turns the engine's table
 * properties into one property descriptor per column, and the grid sees no columns until it has
 * run. Sort and filter changes go straight to the engine. When the query's unfiltered row count is
 * above 100000, grid reads are answered empty while a thread-pool wait loads the new data, then
 * turned back on before RefreshAsyncEvent is raised.
 */
using System;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Agilent.N2X.Utility;
using DevExpress.Data;
using DevExpress.Data.Filtering;

using Agilent.N2X.MeasurementAnalysis.UI;
using Agilent.N2X.MeasurementAnalysis.API;
using System.Windows.Forms;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    public class GridDataSource : IListSource, IBindingList, ITypedList, IListServer
    {
        /// <summary>
        /// Uses a strict comparison: 100001 unfiltered rows takes the asynchronous path, while
        /// 100000 stays synchronous.
        /// </summary>
        private const int m_RowCountThreshold = 100000;

        // Synchronization
        private bool m_PassToHsw = true;
        /// <summary>
        /// Set by DoStartLongSortOrFilter and cleared in the finally block of WaitForHswCallAsync,
        /// so a second wait cannot start while one is still running.
        /// </summary>
        private bool m_HswAsyncInProgress = false;
        /// <summary>
        /// When false, Count returns 0, the indexer and GetRowKey return null, GetRowIndexByKey
        /// returns 0 and unique values are empty, so the grid sees an empty list without calling
        /// the engine. Reads and writes take m_Lock because the background wait writes it from
        /// another thread.
        /// </summary>
        private bool PassToHsw
        {
            get
            {
                lock (m_Lock)
                {
                    return m_PassToHsw;
                }
            }
                
            set
            {
                lock (m_Lock)
                {
                    m_PassToHsw = value;
                }
            }
        }
        /// <summary>
        /// Guards only m_PassToHsw. GridDataCache has a lock of its own.
        /// </summary>
        private object m_Lock = new object();

        /// <summary>
        /// Only ever turns passing off. Turning it back on is left to WaitForHswCallAsync, so this
        /// call must always be followed by DoStartLongSortOrFilter, which applies the same
        /// threshold test.
        /// </summary>
        private void CheckStartLongSortOrFilter()
        {
            if (PassToHsw && m_FilterQuery.UnfilteredRowCount > m_RowCountThreshold)
            {
                PassToHsw = false;
            }
        }

        /// <summary>
        /// Runs WaitForHswCallAsync on a thread-pool thread through the delegate's BeginInvoke,
        /// with no callback. Below the threshold nothing starts, and nothing needs to, because
        /// CheckStartLongSortOrFilter did not turn passing off.
        /// </summary>
        private void DoStartLongSortOrFilter()
        {
            if (!m_HswAsyncInProgress && m_FilterQuery.UnfilteredRowCount > m_RowCountThreshold)
            {
                m_HswAsyncInProgress = true;
                MethodInvoker DelegateMethod = new MethodInvoker(WaitForHswCallAsync);
                DelegateMethod.BeginInvoke(null, null);
            }
        }

        /// <summary>
        /// Starts with an empty delegate, so it can be raised without a null check. It is raised on
        /// the thread-pool thread, so handlers that touch WinForms controls must marshal to the UI
        /// thread themselves.
        /// </summary>
        public event EventHandler RefreshAsyncEvent = delegate { };

        /// <summary>
        /// Blocks on the engine through the cache while the wait dialog is shown. It reads the row
        /// count and the key of the middle row, then that key's index. With 1000 rows it asks for
        /// index 500, which is block 2 at offset 100. With 0 rows GetRowKey(0) finds an empty block
        /// and returns -1, so the index lookup is skipped.
        /// </summary>
        private void WaitForHswCallAsync()
        {
            try
            {
                m_Model.ShowPleaseWaitDialog(true);
                int count = m_DataSourceCache.GetNumberOfRows();
                long key = m_DataSourceCache.GetRowKey(count / 2);
                if (key != -1)
                {
                    m_DataSourceCache.GetRowIndexByKey(key);
                }
                // Passing is turned back on before the event is raised, so handlers that reread
                // Count get the real value and not 0.
                PassToHsw = true;
                RefreshAsyncEvent(this, new EventArgs());
            }
            catch (Exception e)
            {
                m_Model.ShowErrorMessage(e);
            }
            finally
            {
                // Runs even after an error, so the grid does not stay empty. The in-progress flag
                // is cleared last.
                PassToHsw = true;
                m_Model.ShowPleaseWaitDialog(false);
                m_HswAsyncInProgress = false;
            }
        }
        
        /// <summary>
        /// Provides the Handle that identifies the query in every engine call, and the
        /// UnfilteredRowCount used for the threshold test.
        /// </summary>
        private FilterQuery m_FilterQuery;
        private MeasurementAnalysisModel m_Model;
        private GridDataCache m_DataSourceCache; // cache all
        
        // ITypedList Member Fields
        private PropertyDescriptorCollection m_PropertyDescriptorCollection;
        /// <summary>
        /// Null until RebuildSchema succeeds. It is also null if the engine's properties did not
        /// unmarshal, and it is exposed through ModelTableInfo.
        /// </summary>
        private TableInfo m_TableInfo;

        /// <summary>
        /// Backing field for the ListChanged event. Subscriptions are combined under lock(this).
        /// </summary>
        private ListChangedEventHandler ListChangedHandler;

        /// <summary>
        /// Builds no schema here. GetItemProperties returns an empty collection until RebuildSchema
        /// is called.
        /// </summary>
        public GridDataSource(MeasurementAnalysisModel model, FilterQuery filterQuery)
        {
            m_Model = model;
            m_FilterQuery = filterQuery;
            m_DataSourceCache = new GridDataCache(model, m_FilterQuery.Handle);
        }

        public TableInfo ModelTableInfo
        {
            get { return m_TableInfo; }
        }

        public void ReportDebugInstrumentation()
        {
            m_DataSourceCache.ReportDebugInstrumentation();
        }

        /// <summary>
        /// Drops cached rows and descriptors first, then builds one DataRowPropertyDescriptor per
        /// column in the engine's column order. SchemaChanged is still raised when the table info
        /// is null, which leaves no columns. If an exception is thrown, the message is shown and
        /// SchemaChanged is not raised.
        /// </summary>
        public void RebuildSchema()
        {
            try
            {
                ClearSchema();
            
                m_TableInfo = MarshallingHelper.UnMarshal<TableInfo>(
                    m_Model.AgtIntMeasurementAnalysisSystem.GetTableProperties(m_FilterQuery.Handle));

                // m_TableInfo == null if something went wrong with column names
                if (m_TableInfo != null)
                {
                    List<PropertyDescriptor> propertyDescriptors = new List<PropertyDescriptor>();
                    foreach (ColumnInfo ci in m_TableInfo.Columns)
                    {
                        propertyDescriptors.Add(new DataRowPropertyDescriptor(ci));
                    }

                    m_PropertyDescriptorCollection = new PropertyDescriptorCollection(propertyDescriptors.ToArray());
                }
                notifySchemaChanged();
            }
            catch (Exception e)
            {
                m_Model.ShowErrorMessage(e);
            }
        }

        /// <summary>
        /// Clears the cached blocks and the row count so the next read goes back to the engine. The
        /// Reset notification makes the bound grid reread everything.
        /// </summary>
        internal void NotifyDataChanged()
        {
            m_DataSourceCache.ClearCache();
            if (ListChangedHandler != null)
                ListChangedHandler(this, new ListChangedEventArgs(ListChangedType.Reset, 0));
        }
        
        #region IListSource Members

        private void notifySchemaChanged()
        {
            if (SchemaChanged != null)
                SchemaChanged(this, new EventArgs());
        }

        public event EventHandler SchemaChanged;

        /// <summary>
        /// Clears only the cached data. The property descriptors are kept.
        /// </summary>
        public void ClearData()
        {
            m_DataSourceCache.ClearCache();
        }

        public void ClearSchema()
        {
            ClearData();
            m_PropertyDescriptorCollection = null;
        }

        public bool ContainsListCollection
        {
            get { return false; }
        }

        /// <summary>
        /// Returns this object, so binding goes through its own IList, ITypedList and IListServer
        /// members.
        /// </summary>
        public IList GetList()
        {
            return this;
        }

        #endregion

        #region IBindingList Members

        /// <summary>
        /// Editing, adding, local sorting and searching are not supported. The Allow members return
        /// false, and these members throw. Sorting goes through IListServer.ApplySort.
        /// </summary>
        void IBindingList.AddIndex(PropertyDescriptor property)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        object IBindingList.AddNew()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool IBindingList.AllowEdit
        {
            get { return false; }
        }

        bool IBindingList.AllowNew
        {
            get { return false; }
        }

        bool IBindingList.AllowRemove
        {
            get { return false; }
        }

        void IBindingList.ApplySort(PropertyDescriptor property, ListSortDirection direction)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int IBindingList.Find(PropertyDescriptor property, object key)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool IBindingList.IsSorted
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public event ListChangedEventHandler ListChanged
        {
            add
            {
                lock(this)
                {
                    ListChangedHandler += value;
                }
            }
            remove
            {
                lock(this)
                {
                    ListChangedHandler -= value;
                }
            }
        }

        void IBindingList.RemoveIndex(PropertyDescriptor property)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void IBindingList.RemoveSort()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        ListSortDirection IBindingList.SortDirection
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        PropertyDescriptor IBindingList.SortProperty
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// True because NotifyDataChanged raises ListChanged with Reset.
        /// </summary>
        bool IBindingList.SupportsChangeNotification
        {
            get { return true; }
        }

        bool IBindingList.SupportsSearching
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        bool IBindingList.SupportsSorting
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion

        #region IList Members

        int IList.Add(object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void IList.Clear()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool IList.Contains(object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        int IList.IndexOf(object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void IList.Insert(int index, object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        bool IList.IsFixedSize
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        bool IList.IsReadOnly
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        void IList.Remove(object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        void IList.RemoveAt(int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Returns a DataRow from the cached 200-row block holding the index. It returns null while
        /// passing is off, after an error whose message has been shown, or when the index is past
        /// the rows the engine returned.
        /// </summary>
        object IList.this[int index]
        {
            get
            {
                object result;
                if (PassToHsw)
                {
                    try { result = m_DataSourceCache.GetRow(index); }
                    catch (Exception e) { m_Model.ShowErrorMessage(e); result = null; }
                }
                else return null;
                return result;
            }
            set { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion

        #region ICollection Members

        void ICollection.CopyTo(Array array, int index)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Uses the cached row count, fetched once per clear. It returns 0 while passing is off or
        /// after an error.
        /// </summary>
        int ICollection.Count
        {
            get
            {
                if (PassToHsw)
                {
                    try
                    {
                        return m_DataSourceCache.GetNumberOfRows();
                    }
                   catch (Exception e) { m_Model.ShowErrorMessage(e); return 0; }
                }   
                return 0;
            }
        }

        bool ICollection.IsSynchronized
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        object ICollection.SyncRoot
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region ITypedList Members

        /// <summary>
        /// Ignores listAccessors. It returns an empty collection before RebuildSchema, after
        /// ClearSchema, or when the table info was null.
        /// </summary>
        PropertyDescriptorCollection ITypedList.GetItemProperties(PropertyDescriptor[] listAccessors)
        {
            if (m_PropertyDescriptorCollection != null)
                return m_PropertyDescriptorCollection;
            return new PropertyDescriptorCollection(new PropertyDescriptor[] {});
        }

        string ITypedList.GetListName(PropertyDescriptor[] listAccessors)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        #endregion

        #region IListServer Members

        /// <summary>
        /// Maps each sort description to the column name and the engine's ascending or descending
        /// value. A null sortInfo gives the default SortOrder. groupCount and the summary lists are
        /// ignored. The engine is changed only when the new order differs, by !=, from the one it
        /// already holds.
        /// </summary>
        void IListServer.ApplySort(
            ListSortDescriptionCollection sortInfo,
            int groupCount,
            List<ListSourceSummaryItem> summaryInfo,
            List<ListSourceSummaryItem> totalSummaryInfo)
        {
            try
            {
                SortOrder newSortOrder = new SortOrder();
                if (sortInfo != null)
                {
                    List<SortItem> sortItems = new List<SortItem>();
                    foreach (ListSortDescription sd in sortInfo)
                    {
                        sortItems.Add(new SortItem(
                            sd.PropertyDescriptor.Name,
                            ((sd.SortDirection == ListSortDirection.Ascending) ? AGT_SORT_DIRECTION.AGT_ASCENDING : AGT_SORT_DIRECTION.AGT_DESCENDING)
                            ));
                    }
                    newSortOrder = new SortOrder(sortItems.ToArray());
                }

                byte[] sortOrderBytes = m_Model.AgtIntMeasurementAnalysisSystem.GetSortOrder(m_FilterQuery.Handle);
                SortOrder sortOrder = MarshallingHelper.UnMarshal<SortOrder>(sortOrderBytes);
                if (newSortOrder != sortOrder)
                {
                    // Passing is turned off before the cache is cleared and the engine is
                    // re-sorted. The wait starts only afterwards, so its engine reads see the new
                    // order.
                    CheckStartLongSortOrFilter();
                    ClearData();
                    byte[] newSortOrderBytes = MarshallingHelper.Marshal(newSortOrder);
                    m_Model.AgtIntMeasurementAnalysisSystem.SetSortOrder(m_FilterQuery.Handle, newSortOrderBytes);
                    DoStartLongSortOrFilter();
                }
            }
            catch (Exception e)
            {
                // On failure the message is shown and the model's FilterQuerySortChanged is called
                // with this query's handle.
                m_Model.ShowErrorMessage(e);
                m_Model.FilterQuerySortChanged(m_FilterQuery.Handle);
            }
        }

        CriteriaOperator IListServer.FilterCriteria
        {
            get
            {
                try
                {
                    // Parses the engine's stored filter string back into criteria. A parse or
                    // engine error is shown, and null is returned.
                    string filterString = m_Model.AgtFilterQuery.GetFilter(m_FilterQuery.Handle);
                    OperandValue[] operandValues;
                    return CriteriaOperator.Parse(filterString, out operandValues);
                }
                catch (Exception e)
                {
                    m_Model.ShowErrorMessage(e);
                    return null;
                }
            }
            set
            {
                try
                {
                    // A null criterion becomes the empty string, so clearing the filter is
                    // compared as text against the engine's current string. Equal strings leave
                    // the cache and engine untouched.
                    string newFilterString = ReferenceEquals(value, null) ? string.Empty : CriteriaOperator.LegacyToString(value);
                    string filterString = m_Model.AgtFilterQuery.GetFilter(m_FilterQuery.Handle);
                    if (newFilterString != filterString)
                    {
                        // Uses the same order as ApplySort: turn passing off, clear, set the new
                        // value in the engine, then start the wait.
                        CheckStartLongSortOrFilter();
                        ClearData();
                        m_Model.AgtFilterQuery.SetFilter(m_FilterQuery.Handle, newFilterString);
                        DoStartLongSortOrFilter();
                    }
                }
                catch (Exception e)
                {
                    m_Model.ShowErrorMessage(e);
                    // On failure the message is shown and the model's FilterQueryFilterChanged is
                    // called with the handle.
                    m_Model.FilterQueryFilterChanged(m_FilterQuery.Handle);
                }
            }
        }

        object IListServer.FindKeyByBeginWith(PropertyDescriptor column, string value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        object IListServer.FindKeyByValue(PropertyDescriptor column, object value)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        List<ListSourceGroupInfo> IListServer.GetGroupInfo(ListSourceGroupInfo parentGroup)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// Block cache over the engine, keyed by block number. Every lookup runs under m_Lock,
        /// because the background wait reads through it as well.
        /// </summary>
        private class GridDataCache
        {
            /// <summary>
            /// Index 450 falls in block 2 at offset 50. A miss asks the engine for 200 entries
            /// starting at 400.
            /// </summary>
            private const int m_DataTableSize = 200;

            /// <summary>
            /// Each cache is keyed by block number. This one holds the row indices for a block of
            /// keys, the next holds the row keys for a block of indices, and the third holds
            /// unmarshalled DataTables.
            /// </summary>
            private LimitedDepthCache<long, int[]> m_KeyIndexCache = new LimitedDepthCache<long, int[]>();
            private LimitedDepthCache<int, long[]> m_IndexKeyCache = new LimitedDepthCache<int, long[]>();
            private LimitedDepthCache<int, DataTable> m_DataTableCache = new LimitedDepthCache<int, DataTable>();
            private int m_FilterQueryHandle;
            /// <summary>
            /// -1 means the count has not been fetched since the last ClearCache.
            /// </summary>
            private int m_NumberOfRows = -1;
            private MeasurementAnalysisModel m_MeasurementAnalysisModel;
            private object m_Lock = new object();

            /// <summary>
            /// Marks the hit and miss counters. Each lookup increments one of its pair under
            /// m_Lock.
            /// </summary>
            [AttributeUsage(AttributeTargets.Field)] class InstrumentationAttribute : Attribute { public InstrumentationAttribute() { } }
            [Instrumentation]
            private int cacheHitGetRowIndexByKey;
            [Instrumentation]
            private int cacheMissGetRowIndexByKey;
            [Instrumentation]
            private int cacheHitGetRowKey;
            [Instrumentation]
            private int cacheMissGetRowKey;
            [Instrumentation]
            private int cacheHitDataTable;
            [Instrumentation]
            private int cacheMissDataTable;

            public GridDataCache(MeasurementAnalysisModel measurementAnalysisModel, int filterQueryHandle)
            {
                lock (m_Lock)
                {
                    m_MeasurementAnalysisModel = measurementAnalysisModel;
                    m_FilterQueryHandle = filterQueryHandle;
                }
            }

            public void ReportDebugInstrumentation()
            {
                // Walks the instance's non-public fields by reflection, testing each one for
                // InstrumentationAttribute.
                FieldInfo[] fieldInfos = this.GetType().GetFields(BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (FieldInfo fieldInfo in fieldInfos)
                {
                    bool hasAttribute = Attribute.IsDefined(fieldInfo, typeof(InstrumentationAttribute));
                }
            }

            /// <summary>
            /// Clears all three caches and the count together, so indices, keys and rows always
            /// come from the same sort and filter state.
            /// </summary>
            public void ClearCache()
            {
                lock (m_Lock)
                {
                    m_KeyIndexCache.Clear();
                    m_IndexKeyCache.Clear();
                    m_DataTableCache.Clear();
                    m_NumberOfRows = -1;
                }
            }

            internal int GetNumberOfRows()
            {
                lock (m_Lock)
                {
                    // Fetched from the engine only on the first call after a clear. Later calls
                    // return the stored count.
                    if (m_NumberOfRows == -1)
                    {
                        m_NumberOfRows = m_MeasurementAnalysisModel.AgtFilterQuery.GetNumberOfRows(m_FilterQueryHandle);
                    }
                    return m_NumberOfRows;
                }
            }

            // Returns -1 if filtered out
            public int GetRowIndexByKey(long key)
            {
                lock (m_Lock)
                {
                    // Key 1234 gives block 6 at offset 34. A miss asks for the indices of the 200
                    // keys starting at 1200 and caches the whole array. An offset past the
                    // returned array yields -1.
                    long blockNumber = key / m_DataTableSize;
                    long blockOffset = key % m_DataTableSize;

                    // Replace entire block of 200
                    int[] data;
                    if (!m_KeyIndexCache.TryGetValue(blockNumber, out data))
                    {
                        data = m_MeasurementAnalysisModel.AgtIntMeasurementAnalysisSystem.GetRowIndicesByKey(m_FilterQueryHandle, blockNumber * m_DataTableSize, m_DataTableSize);
                        m_KeyIndexCache.Add(blockNumber, data);

                        cacheMissGetRowIndexByKey++;
                    }
                    else
                    {
                        cacheHitGetRowIndexByKey++;
                    }

                    if (blockOffset < data.Length)
                    {
                        return data[blockOffset];
                    }
                }
                return -1;
            }

            public long GetRowKey(int index)
            {
                lock (m_Lock)
                {
                    // Index 615 gives block 3 at offset 15, and a miss asks for the keys of rows
                    // 600 to 799. An offset past the returned array gives -1, which
                    // WaitForHswCallAsync tests for.
                    int blockNumber = index / m_DataTableSize;
                    int blockOffset = index % m_DataTableSize;

                    long[] data;
                    if (!m_IndexKeyCache.TryGetValue(blockNumber, out data))
                    {
                        data = m_MeasurementAnalysisModel.AgtIntMeasurementAnalysisSystem.GetRowKeys(m_FilterQueryHandle, blockNumber * m_DataTableSize, m_DataTableSize);
                        m_IndexKeyCache.Add(blockNumber, data);

                        cacheMissGetRowKey++;
                    }
                    else
                    {
                        cacheHitGetRowKey++;
                    }

                    if (blockOffset < data.Length)
                    {
                        return data[blockOffset];
                    }
                }
                return -1;
            }
            
            public object GetRow(int index)
            {
                lock (m_Lock)
                {
                    int blockNumber = index / m_DataTableSize;
                    int blockOffset = index % m_DataTableSize;

                    DataTable dt;
                    if (!m_DataTableCache.TryGetValue(blockNumber, out dt))
                    {
                        // Block rows come back as a marshalled DataTable, and the whole table is
                        // cached. An offset past its row count gives null.
                        dt = MarshallingHelper.UnMarshal<DataTable>(
                            m_MeasurementAnalysisModel.AgtIntMeasurementAnalysisSystem.GetRows(m_FilterQueryHandle, blockNumber * m_DataTableSize, m_DataTableSize)
                            );
                        m_DataTableCache.Add(blockNumber, dt);

                        cacheMissDataTable++;
                    }
                    else
                    {
                        cacheHitDataTable++;
                    }

                    if (blockOffset < dt.Rows.Count)
                    {
                        return dt.Rows[blockOffset];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Reports no total summaries. The dictionary is always empty.
        /// </summary>
        Dictionary<object, object> IListServer.GetTotalSummary()
        {
            return new Dictionary<object, object>();
        }

        /// <summary>
        /// Passes the column name and the options straight to the engine without caching. It
        /// returns an empty array while passing is off or after an error.
        /// </summary>
        object[] IListServer.GetUniqueColumnValues(PropertyDescriptor descriptor, int maxCount, bool includeFilteredOut, bool roundDataTime)
        {
            if (PassToHsw)
            {
                try
                {
                    return m_Model.AgtIntMeasurementAnalysisSystem.GetUniqueColumnValues(m_FilterQuery.Handle, descriptor.Name, maxCount, includeFilteredOut, roundDataTime);
                }
                catch (Exception e) { m_Model.ShowErrorMessage(e); return new object[] { }; }
            }
            else return new object[] { };
        }

        int IListServer.GetRowIndexByKey(object key)
        {
            if (PassToHsw)
            {
                // The key must be a boxed long, as returned by GetRowKey. It returns 0 while
                // passing is off or after an error.
                try { return m_DataSourceCache.GetRowIndexByKey((long)key); }
                catch (Exception e) { m_Model.ShowErrorMessage(e); return 0; }
            }   
            return 0;
        }

        object IListServer.GetRowKey(int index)
        {
            object result;
            if (PassToHsw)
            {
                // Returns the boxed long key, which is -1 past the last returned row, or null
                // while passing is off or after an error.
                try { result = m_DataSourceCache.GetRowKey(index); }
                catch (Exception e) { m_Model.ShowErrorMessage(e); result = null; }
            }
            else return null;
            return result;
        }

        #endregion
        
        /// <summary>
        /// A read-only accessor for one column of the DataRows returned by the indexer. Values are
        /// looked up by column name, and the declared type comes from ColumnInfo.Type.
        /// </summary>
        private class DataRowPropertyDescriptor : PropertyDescriptor
        {
            private ColumnInfo m_ColumnInfo;
            
            public DataRowPropertyDescriptor(ColumnInfo column) : base(column.Name, new Attribute[] {})
            {
                m_ColumnInfo = column;
            }

            public override bool CanResetValue(object component)
            {
                return false;
            }

            public override Type ComponentType
            {
                get { return typeof(object); }
            }

            /// <summary>
            /// Returns null for a null component, or when the row's table has no column with this
            /// name. A component that is not a DataRow fails the cast.
            /// </summary>
            public override object GetValue(object component)
            {
                object value = null;
                if (component != null)
                {
                    DataRow row = (DataRow)component;
                    if (row.Table.Columns.Contains(m_ColumnInfo.Name))
                    {
                        value = row[m_ColumnInfo.Name];
                    }
                }
                return value;
            }

            public override bool IsReadOnly
            {
                get { return true; }
            }

            public override Type PropertyType
            {
                get { return m_ColumnInfo.Type; }
            }

            /// <summary>
            /// Does nothing, since the descriptor is read-only, and the same holds for SetValue.
            /// </summary>
            public override void ResetValue(object component)
            {
            }

            public override void SetValue(object component, object value)
            {
            }

            public override bool ShouldSerializeValue(object component)
            {
                return false;
            }
        }
    }
}
