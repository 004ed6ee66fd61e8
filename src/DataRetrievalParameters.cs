using API = Agilent.N2X.MeasurementAnalysis.API;
using System;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    /// <summary>
    /// Holds the auto-retrieve setting. In demo mode it is kept locally, otherwise it is read from
    /// the end-of-test control.
    /// </summary>
    public class DataRetrievalParameters
    {
        public DataRetrievalParameters(MeasurementAnalysisModel model)
        {
            m_Model = model;
        }

        /// <summary>
        /// When true, new data will be automatically retrieved after each new measurement.
        /// </summary>
        public bool AutoRetrieveEnabled
        {
            get { return m_AutoRetrieveEnabled; }
            set
            {
                // In demo mode the value is only stored, and the event is raised. Otherwise it is
                // only sent to the test system. The getter keeps its old value until
                // RefreshDataRetrievalParameters reloads it.
                if (m_Model.UseSimulatedData)
                {
                    m_AutoRetrieveEnabled = value;
                    RefreshDataRetrievalParameters();
                }
                else
                {
                    try
                    {
                        if (value)
                            m_Model.AgtMeasurementAnalysisEndOfTestControl.EnableAutoRetrieveData();
                        else
                            m_Model.AgtMeasurementAnalysisEndOfTestControl.DisableAutoRetrieveData();
                    }
                    catch (Exception e)
                    {
                        m_Model.ShowErrorMessage(e);
                    }
                }
            }
        }

        /// <summary>
        /// Raised when properties are changed.
        /// </summary>
        public event EventHandler AutoRetrieveChangedEvent;

        /// <summary>
        /// Should be used to cause the UI to update from the model due to external events.
        /// </summary>
        public void RefreshDataRetrievalParameters()
        {
            // Reload before raising, so handlers read the new value.
            loadModel();

            if (AutoRetrieveChangedEvent != null)
                AutoRetrieveChangedEvent(this, new EventArgs());
        }

        private void loadModel()
        {
            // If in demo mode, do not try to interface to real system.
            if (m_Model.UseSimulatedData)
                return;

            try
            {
                // Any nonzero result means enabled. On an exception the previous value is kept.
                m_AutoRetrieveEnabled = (m_Model.AgtMeasurementAnalysisEndOfTestControl.IsAutoRetrieveDataEnabled() != 0);
            }
            catch (Exception e)
            {
                m_Model.ShowErrorMessage(e);
            }
        }

        private MeasurementAnalysisModel m_Model;
        private bool m_AutoRetrieveEnabled;
    }
}
