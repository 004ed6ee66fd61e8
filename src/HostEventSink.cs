/*
 * Receives measurement-analysis system callbacks and forwards each one to the matching
 * MeasurementAnalysisModel method on the thread of a registered WinForms control. The model comes
 * from the constructor and the control from setMainControl, so both must be set before events are
 * of any use. Every callback first checks that a control is set, then queues a delegate with
 * BeginInvoke, so the caller returns at once and the model runs later on the control's thread.
 * Arguments are captured by the delegates and passed on unchanged.
 */
using System.Windows.Forms;
using System.Reflection;
using Agilent.N2X.MeasurementAnalysis.API;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    /// <summary>
    /// Implements the system events interface; it holds no state of its own apart from the model to
    /// notify and the control used for marshalling.
    /// </summary>
    internal class HostEventSink : IIntMeasurementAnalysisSystemEvents
    {
        /// <summary>
        /// Target of every forwarded event; it is set once in the constructor and never replaced.
        /// </summary>
        private MeasurementAnalysisModel m_MeasurementAnalysisModel;
        /// <summary>
        /// Control whose thread runs the model calls; while it is null every incoming event is
        /// dropped, not queued.
        /// </summary>
        private Control m_MainControl;

        public HostEventSink(MeasurementAnalysisModel model)
        {
            m_MeasurementAnalysisModel = model;
        }

        /// <summary>
        /// Events that arrive before this call are lost, so it should run before the model relies
        /// on notifications.
        /// </summary>
        public void setMainControl(Control mainControl)
        {
            m_MainControl = mainControl;
        }

        #region IIntMeasurementAnalysisSystemEvents Members

        public void MeasurementSetListChanged()
        {
            // Guards against callbacks that arrive before a control is registered; without it
            // BeginInvoke would be called on null.
            if (m_MainControl != null)
            {
                // BeginInvoke queues the delegate and returns without waiting, so the model sees
                // events in the order they were queued, not while the caller is still inside this
                // callback.
                m_MainControl.BeginInvoke((MethodInvoker)delegate()
                {
                    m_MeasurementAnalysisModel.MeasurementSetListChanged();
                });
            }
        }

        public void DataRetrievalStarted(string description)
        {
            if (m_MainControl != null)
            {
                m_MainControl.BeginInvoke((MethodInvoker)delegate()
                {
                    m_MeasurementAnalysisModel.OnDataRetrievalStarted(description);
                });
            }
            
        }

        public void DataRetrievalProgressUpdated(string description, int percent)
        {
            if (m_MainControl != null)
            {
                m_MainControl.BeginInvoke((MethodInvoker)delegate()
                {
                    m_MeasurementAnalysisModel.OnDataRetrievalProgress(description, percent);
                });
            }
        }

        /// <summary>
        /// The status, description and percent are captured by the delegate, so the model gets the
        /// values from the time of the callback even though it runs later.
        /// </summary>
        public void DataRetrievalComplete(AGT_DATA_RETRIEVAL status, string description, int percent)
        {
            if (m_MainControl != null)
            {
                m_MainControl.BeginInvoke((MethodInvoker)delegate()
                {
                    m_MeasurementAnalysisModel.OnDataRetrievalComplete(status, description, percent);
                });
            }
        }

        public void DataRetrievalParametersChanged()
        {
            if (m_MainControl != null)
            {
                m_MainControl.BeginInvoke((MethodInvoker)delegate()
                {
                    m_MeasurementAnalysisModel.DataRetrievalParametersChanged();
                });
            }
        }

        public void NamedFiltersChanged()
        {
            if (m_MainControl != null)
            {
                m_MainControl.BeginInvoke((MethodInvoker)delegate()
                {
                    m_MeasurementAnalysisModel.NamedFiltersChanged();
                });
            }
        }

        /// <summary>
        /// The handle is forwarded as is; the model decides which filter query it names.
        /// </summary>
        public void FilterQueryParametersChanged(int filterQueryHandle)
        {
            if (m_MainControl != null)
            {
                m_MainControl.BeginInvoke((MethodInvoker)delegate()
                {
                    m_MeasurementAnalysisModel.FilterQueryParametersChanged(filterQueryHandle);
                });
            }
        }

        public void FilterQueryFilterChanged(int filterQueryHandle)
        {
            if (m_MainControl != null)
            {
                m_MainControl.BeginInvoke((MethodInvoker)delegate()
                {
                    m_MeasurementAnalysisModel.FilterQueryFilterChanged(filterQueryHandle);
                });
            }
        }

        public void FilterQuerySortChanged(int filterQueryHandle)
        {
            if (m_MainControl != null)
            {
                m_MainControl.BeginInvoke((MethodInvoker)delegate()
                {
                    m_MeasurementAnalysisModel.FilterQuerySortChanged(filterQueryHandle);
                });
            }
        }

        public void FilterQuerySchemaChanged(int filterQueryHandle)
        {
            if (m_MainControl != null)
            {
                m_MainControl.BeginInvoke((MethodInvoker)delegate()
                {
                    m_MeasurementAnalysisModel.FilterQuerySchemaChanged(filterQueryHandle);
                });
            }
        }

        public void FilterQueryDataChanged(int filterQueryHandle)
        {
            if (m_MainControl != null)
            {
                m_MainControl.BeginInvoke((MethodInvoker)delegate()
                {
                    m_MeasurementAnalysisModel.FilterQueryDataChanged(filterQueryHandle);
                });
            }
        }

        public void FilterQueryListChanged()
        {
            if (m_MainControl != null)
            {
                m_MainControl.BeginInvoke((MethodInvoker)delegate()
                {
                    m_MeasurementAnalysisModel.FilterQueryListChanged();
                });
            }
        }

        #endregion
    }
}
