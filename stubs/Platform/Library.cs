// Stand-in for the instrument platform: the library types the plug-in uses (handles, model base,
// test session and controller, marshalling, the analysis API contract, sort order, measurement
// descriptors). The analysis engine itself is in Engine.cs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace Agilent.N2X.Common.UI
{
    public class HandleObject
    {
        private int m_Handle;

        public int Handle
        {
            get { return m_Handle; }
        }

        protected void SetHandle(int handle)
        {
            m_Handle = handle;
        }
    }

    public class HandleObjectCollection<T> : List<T> where T : HandleObject
    {
        public bool ContainsHandle(int handle)
        {
            return GetObject(handle) != null;
        }

        /// <summary>The object with this handle, or null when absent.</summary>
        public T GetObject(int handle)
        {
            return Find(delegate(T item) { return item.Handle == handle; });
        }
    }
}

namespace Agilent.N2X.Common
{
    using Agilent.N2X.ManagedInterop;

    public static class CustomHResultList
    {
        /// <summary>HRESULT of a call on a handle that does not exist (or no longer exists).</summary>
        public const int InvalidHandleError = unchecked((int)0x80040201);
    }

    public class InvalidHandleException : Exception
    {
        public InvalidHandleException(int handle) : base("Invalid handle: " + handle)
        {
            HResult = CustomHResultList.InvalidHandleError;
        }
    }

    public class ModelBase
    {
        private ITestSession m_TestSession;

        public virtual void Initialize(ITestSession testSession)
        {
            m_TestSession = testSession;
        }

        public virtual Control CreateControl(string controlName)
        {
            return null;
        }

        /// <summary>The session's platform object that implements T (null when there is none).</summary>
        protected T AgtSystem<T>() where T : class
        {
            return m_TestSession == null ? null : m_TestSession.GetSystem(typeof(T)) as T;
        }
    }
}

namespace Agilent.N2X.ManagedInterop
{
    using Agilent.N2X.Interop.AgtSession;
    using Agilent.N2X.Interop.Platform.SessionPlatform;

    public interface IManagedSubsystem
    {
        void Initialize(ITestSession testSession);
        Control CreateControl(string controlName);
        void Close();
    }

    public interface ITestSession
    {
        /// <summary>The platform object of this session that implements the given interface, or null.</summary>
        object GetSystem(Type type);
    }

    public static class InteropUtililty
    {
        /// <summary>There are no COM type libraries on this platform: always null.</summary>
        public static System.Runtime.InteropServices.ComTypes.ITypeLib LoadTypeLibForAssembly(string assemblyName)
        {
            return null;
        }
    }

    /// <summary>The test session: answers from its own state and hands out the systems it was given.</summary>
    public class TestSession : ITestSession, IAgtTestSession, IAgtTestController, IAgtPortSelector
    {
        private object[] m_Systems;
        private DateTime m_Started = DateTime.UtcNow;

        public TestSession(params object[] systems)
        {
            m_Systems = systems;
        }

        public object GetSystem(Type type)
        {
            if (type.IsInstanceOfType(this))
                return this;
            return Array.Find(m_Systems, delegate(object s) { return type.IsInstanceOfType(s); });
        }

        public string GetVersion()
        {
            return GetType().Assembly.GetName().Version.ToString(2);
        }

        public string GetBuildNumber()
        {
            return GetType().Assembly.GetName().Version.Build.ToString();
        }

        public int GetHandle()
        {
            return 1;
        }

        public string GetSessionLabel(int handle)
        {
            return "Session " + handle;
        }

        public string GetLastLoadedConfigFilename()
        {
            return "";
        }

        public int GetNumPorts()
        {
            return 0;
        }

        public long GetStartTime()
        {
            return (long)(m_Started - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        public int GetElapsedTime()
        {
            return (int)(DateTime.UtcNow - m_Started).TotalSeconds;
        }
    }
}

namespace Agilent.N2X.Interop.Platform.SessionPlatform
{
    public interface IAgtTestSession
    {
        string GetVersion();
        string GetBuildNumber();
        int GetHandle();
        string GetSessionLabel(int handle);
        string GetLastLoadedConfigFilename();
        int GetNumPorts();
    }

    public interface IAgtPortSelector
    {
    }
}

namespace Agilent.N2X.Interop.AgtSession
{
    public interface IAgtTestController
    {
        /// <summary>Unix seconds; 0 when no test has started.</summary>
        long GetStartTime();
        /// <summary>Seconds.</summary>
        int GetElapsedTime();
    }
}

namespace Agilent.N2X.Utility
{
    public static class MarshallingHelper
    {
        public static byte[] Marshal(object value)
        {
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, value);
                return stream.ToArray();
            }
        }

        public static T UnMarshal<T>(byte[] bytes)
        {
            if (bytes == null)
                return default(T);
            using (MemoryStream stream = new MemoryStream(bytes))
            {
                return (T)new BinaryFormatter().Deserialize(stream);
            }
        }
    }
}

namespace Agilent.N2X.MeasurementAnalysis
{
    using Agilent.N2X.MeasurementAnalysis.API;

    [Serializable]
    public class SortItem
    {
        public SortItem(string column, AGT_SORT_DIRECTION direction)
        {
            Column = column;
            Direction = direction;
        }

        public string Column { get; private set; }
        public AGT_SORT_DIRECTION Direction { get; private set; }
    }

    /// <summary>An ordered list of sort columns, compared by value.</summary>
    [Serializable]
    public class SortOrder
    {
        public SortOrder() : this(new SortItem[0])
        {
        }

        public SortOrder(SortItem[] items)
        {
            Items = items;
        }

        public SortItem[] Items { get; private set; }

        public static bool operator ==(SortOrder a, SortOrder b)
        {
            if (ReferenceEquals(a, b))
                return true;
            if (ReferenceEquals(a, null) || ReferenceEquals(b, null) || a.Items.Length != b.Items.Length)
                return false;
            for (int i = 0; i < a.Items.Length; i++)
            {
                if (a.Items[i].Column != b.Items[i].Column || a.Items[i].Direction != b.Items[i].Direction)
                    return false;
            }
            return true;
        }

        public static bool operator !=(SortOrder a, SortOrder b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return this == obj as SortOrder;
        }

        public override int GetHashCode()
        {
            int hash = Items.Length;
            foreach (SortItem item in Items)
                hash = hash * 31 + item.Column.GetHashCode() + (int)item.Direction;
            return hash;
        }
    }
}

namespace Agilent.N2X.MeasurementAnalysis.API
{
    public enum AGT_DATA_RETRIEVAL
    {
        AGT_DATA_RETRIEVAL_IN_PROGRESS,
        AGT_DATA_RETRIEVAL_DONE,
        AGT_DATA_RETRIEVAL_ERROR,
        AGT_DATA_RETRIEVAL_TERMINATED
    }

    public enum AGT_MEASUREMENT_TYPE
    {
        AGT_MEASUREMENT_TYPE_NONE,
        AGT_MEASUREMENT_TYPE_ALL
    }

    public enum AGT_EXPORT_FORMAT
    {
        AGT_EXPORT_FORMAT_CSV
    }

    public enum AGT_SORT_DIRECTION
    {
        AGT_ASCENDING,
        AGT_DESCENDING
    }

    public enum EventType
    {
        FilterQueryAdded,
        FilterQueryRemoved
    }

    /// <summary>A view of the engine (the plug-in only takes this type's assembly).</summary>
    public class AgtFilterQuery
    {
    }

    public class DataRetrievalEventArgs : EventArgs
    {
        public DataRetrievalEventArgs(AGT_DATA_RETRIEVAL status, string description, int percentComplete)
        {
            Status = status;
            Description = description;
            PercentComplete = percentComplete;
        }

        public AGT_DATA_RETRIEVAL Status { get; private set; }
        public string Description { get; private set; }
        public int PercentComplete { get; private set; }
    }

    [Serializable]
    public class ColumnInfo
    {
        public ColumnInfo(string name, Type type)
        {
            Name = name;
            Type = type;
        }

        public string Name { get; private set; }
        public Type Type { get; private set; }
    }

    [Serializable]
    public class ColumnInfoCollection : List<ColumnInfo>
    {
    }

    /// <summary>The columns of a view, in order.</summary>
    [Serializable]
    public class TableInfo
    {
        private ColumnInfoCollection m_Columns = new ColumnInfoCollection();

        public ColumnInfoCollection Columns
        {
            get { return m_Columns; }
        }
    }

    public interface IIntMeasurementAnalysisSystemEvents
    {
        void MeasurementSetListChanged();
        void DataRetrievalStarted(string description);
        void DataRetrievalProgressUpdated(string description, int percent);
        void DataRetrievalComplete(AGT_DATA_RETRIEVAL status, string description, int percent);
        void DataRetrievalParametersChanged();
        void NamedFiltersChanged();
        void FilterQueryParametersChanged(int filterQueryHandle);
        void FilterQueryFilterChanged(int filterQueryHandle);
        void FilterQuerySortChanged(int filterQueryHandle);
        void FilterQuerySchemaChanged(int filterQueryHandle);
        void FilterQueryDataChanged(int filterQueryHandle);
        void FilterQueryListChanged();
    }

    public interface IIntMeasurementAnalysisSystem
    {
        bool DataSourceAvailable(int view);
        string GetHelpDirectory();
        int[] GetRowIndicesByKey(int view, long firstKey, int count);
        long[] GetRowKeys(int view, int start, int count);
        byte[] GetRows(int view, int start, int count);
        byte[] GetSortOrder(int view);
        void SetSortOrder(int view, byte[] sortOrder);
        byte[] GetTableProperties(int view);
        object[] GetUniqueColumnValues(int view, string column, int maxCount, bool includeFilteredOut, bool round);
        void Subscribe(IIntMeasurementAnalysisSystemEvents sink);
        void Unsubscribe(IIntMeasurementAnalysisSystemEvents sink);
    }

    public interface IAgtFastFindViewList
    {
        int Add();
        void Remove(int view);
        int[] ListHandles();
    }

    public interface IAgtFastFindView
    {
        void ClearFilter(int view);
        void ClearSort(int view);
        void Export(int view, AGT_EXPORT_FORMAT format, string filename);
        int GetFastFindDataSet(int view);
        string GetFilter(int view);
        AGT_MEASUREMENT_TYPE GetMeasurementType(int view);
        int GetNumberOfRows(int view);
        void GetSortOrder(int view, ref string[] columns, ref string[] directions);
        int GetUnfilteredNumberOfRows(int view);
        void SetFastFindDataSet(int view, int dataSet);
        void SetFilter(int view, string filter);
        void SetMeasurementType(int view, AGT_MEASUREMENT_TYPE type);
    }

    public interface IAgtFastFindDataSetList
    {
        int[] ListHandles();
        int OpenFastFindDataSetFile(string filename);
    }

    public interface IAgtFastFindDataSet
    {
        string GetDefaultDirectory();
        void GetProperties(int dataSet, out string[] names, out string[] values);
        void Save(int dataSet, string filename);
    }

    public interface IAgtFastFindEndOfTestControl
    {
        void RetrieveData();
        void CancelDataRetrieval();
        void GetDataRetrievalStatus(out AGT_DATA_RETRIEVAL status, out string message, out int percentComplete);
        void EnableAutoRetrieveData();
        void DisableAutoRetrieveData();
        int IsAutoRetrieveDataEnabled();
    }

    public interface IAgtFastFindControl
    {
    }
}

namespace Agilent.N2X.MeasurementAnalysisSystem.Utility
{
    /// <summary>
    /// Display name and precision of each measurement, read from MeasurementDescriptors.txt beside
    /// this assembly (one "name, display name, precision" per line) and cached until cleared.
    /// </summary>
    public class MeasurementDescriptors
    {
        public class MeasurementInfo
        {
            public string DisplayName;
            /// <summary>Decimal places; -1 for none.</summary>
            public int Precision;

            public string FormatString
            {
                get { return "N" + Precision; }
            }
        }

        private Dictionary<string, MeasurementInfo> m_Cache;

        public MeasurementInfo GetMeasurementInfo(string name)
        {
            if (m_Cache == null)
            {
                m_Cache = new Dictionary<string, MeasurementInfo>();
                string file = Path.Combine(Path.GetDirectoryName(typeof(MeasurementDescriptors).Assembly.Location), "MeasurementDescriptors.txt");
                foreach (string line in File.ReadAllLines(file))
                {
                    string[] parts = line.Split(',');
                    if (parts.Length == 3)
                    {
                        MeasurementInfo info = new MeasurementInfo();
                        info.DisplayName = parts[1].Trim();
                        info.Precision = int.Parse(parts[2].Trim());
                        m_Cache[parts[0].Trim()] = info;
                    }
                }
            }
            MeasurementInfo result;
            return m_Cache.TryGetValue(name, out result) ? result : null;
        }

        public void ClearMeasurementInfoCache()
        {
            m_Cache = null;
        }
    }
}
