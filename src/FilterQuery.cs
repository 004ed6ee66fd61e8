/*
 * Wraps one fast-find view, identified by a handle into the model's filter-query API. It caches
 * what the model reports for that view: its measurement set, its measurement type, whether data is
 * available and the unfiltered row count. The internal notifications from the model reload these
 * values and then raise the matching public event or update the GridDataSource built over this
 * view. Each call into the model is wrapped so that a failure is shown through the model's error
 * message, and the cached values keep their previous contents.
 */
using API = Agilent.N2X.MeasurementAnalysis.API;
using System;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    public class FilterQuery : Common.UI.HandleObject
    {
        public delegate void FilterQueryParametersChangedEventHandler();

        /// <summary>
        /// The handle is set before the GridDataSource is created and before SchemaChanged runs,
        /// because loadModel reads Handle and SchemaChanged rebuilds that source's schema.
        /// </summary>
        public FilterQuery(MeasurementAnalysisModel model, int handle)
        {
            m_Model = model;
            m_SimulatedRowCount = 1000;
            SetHandle(handle);

            m_ListSource = new GridDataSource(m_Model, this);
            SchemaChanged();
        }

        public MeasurementSet MeasurementSet
        {
            get { return m_MeasurementSet; }
        }
        public API.AGT_MEASUREMENT_TYPE MeasurementType
        {
            get { return m_MeasurementType; }
        }
        public String Name
        {
            // Joins the measurement set's string form and the enum name with ": ".
            get { return m_MeasurementSet + ": " + m_MeasurementType; }
        }
        public GridDataSource GridDataSource
        {
            get { return m_ListSource; }
        }
        public bool ValidDataSource
        {
            get { return m_ValidDataSource; }
        }
        /// <summary>
        /// Starts at 1000; this class only stores it for callers.
        /// </summary>
        public int SimulatedRowCount
        {
            get { return m_SimulatedRowCount; }
            set { m_SimulatedRowCount = value; }
        }
        public int UnfilteredRowCount
        {
            get { return m_UnfilteredRowCount; }
        }

        /// <summary>
        /// Should be used to cause the UI to update from the model due to external events.
        /// </summary>
        private void loadModel()
        {
            try
            {
                // Both values are fetched and the set is resolved before either field is stored,
                // so a failing call leaves the old set and type still paired.
                int measurementSetHandle = m_Model.AgtFilterQuery.GetFastFindDataSet(Handle);
                API.AGT_MEASUREMENT_TYPE measurementType = m_Model.AgtFilterQuery.GetMeasurementType(Handle);

                m_MeasurementSet = m_Model.MeasurementSets.GetObject(measurementSetHandle);
                m_MeasurementType = measurementType;

                // Validation must come first, because UpdateUnfilteredRowCount counts only when
                // the data source is valid.
                ValidateDataSource();
                UpdateUnfilteredRowCount();
            }
            catch (Exception e)
            {
                m_Model.ShowErrorMessage(e);
            }
        }

        /// <summary>
        /// Retrieve new data.
        /// </summary>
        public void RetrieveData()
        {
            if (m_Model.UseSimulatedData)
                return;

            try
            {
                m_Model.AgtMeasurementAnalysisEndOfTestControl.RetrieveData();
            }
            catch (Exception e)
            {
                m_Model.ShowErrorMessage(e);
            }
        }

        /// <summary>
        /// Change set that this view is based on.
        /// </summary>
        public void SetDataSource(int measurementSetHandle, API.AGT_MEASUREMENT_TYPE type)
        {
            try
            {
                // The model is asked to change only when the set handle or the type differs. The
                // cached fields are not touched here; they change only when loadModel next runs.
                if (m_MeasurementSet.Handle != measurementSetHandle || m_MeasurementType != type)
                    m_Model.SetFilterQueryDataSource(Handle, measurementSetHandle, type);
            }
            catch (Exception e)
            {
                m_Model.ShowErrorMessage(e);
            }
        }

        /// <summary>
        /// Check to see if there is data available on this view.
        /// </summary>
        public void ValidateDataSource()
        {
            try
            {
                m_ValidDataSource = m_Model.AgtIntMeasurementAnalysisSystem.DataSourceAvailable(Handle);
            }
            catch (Exception e)
            {
                m_Model.ShowErrorMessage(e);
            }
        }

        /// <summary>
        /// Raised when properties are changed.
        /// </summary>
        public event FilterQueryParametersChangedEventHandler FilterQueryParametersChangedEvent;

        internal void ParametersChanged()
        {
            loadModel();

            if (FilterQueryParametersChangedEvent != null)
                FilterQueryParametersChangedEvent();
        }

        /// <summary>
        /// Runs at construction and on schema changes. It reloads the cached parameters before the
        /// grid source rebuilds its schema, and raises no parameters-changed event.
        /// </summary>
        internal void SchemaChanged()
        {
            loadModel();
            m_ListSource.RebuildSchema();
        }

        internal void DataChanged()
        {
            ValidateDataSource();
            UpdateUnfilteredRowCount();
            m_ListSource.NotifyDataChanged();
        }

        /// <summary>
        /// Raised when the query filter has been changed.
        /// </summary>
        public event EventHandler FilterQueryFilterChangedEvent;

        internal void FilterChanged()
        {
            if (FilterQueryFilterChangedEvent != null)
                FilterQueryFilterChangedEvent(this, new EventArgs());
        }

        /// <summary>
        /// Raised when the query sort order has been changed.
        /// </summary>
        public event EventHandler FilterQuerySortChangedEvent;

        internal void SortChanged()
        {
            if (this.FilterQuerySortChangedEvent != null)
                FilterQuerySortChangedEvent(this, new EventArgs());
        }

        /// <summary>
        /// Count the number of unfiltered rows for this view.
        /// </summary>
        private void UpdateUnfilteredRowCount()
        {
            // When the source is invalid, the previous count is kept rather than reset to zero.
            if (m_ValidDataSource)
                m_UnfilteredRowCount = m_Model.FilterQueryNumberOfUnfilteredRows(this);
        }

        private API.AGT_MEASUREMENT_TYPE m_MeasurementType;
        private MeasurementSet m_MeasurementSet;
        private GridDataSource m_ListSource;
        private bool m_ValidDataSource;
        private int m_SimulatedRowCount;
        private int m_UnfilteredRowCount;
        private MeasurementAnalysisModel m_Model;
    }
}
