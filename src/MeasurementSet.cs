/*
 * Wraps one measurement set identified by a handle and reads its name, filename and session flag
 * from the model as soon as it is constructed. MeasurementSetCollection.Add uses the session flag
 * to remember the session set.
 */
using System;
using Agilent.N2X.Common.UI;
using Agilent.N2X.MeasurementAnalysis.API;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    public class MeasurementSet : HandleObject
    {
        private MeasurementAnalysisModel m_Model;

        private MeasurementSetProperties m_MeasurementSetProperties;

        public MeasurementSet(MeasurementAnalysisModel model, int handle)
        {
            m_Model = model;
            SetHandle(handle);
            // The handle must be set first because loadModel reads it.
            loadModel();
        }

        #region HandleObject
        /// <summary>
        /// ToString override returns the name
        /// </summary>
        public override string ToString()
        {
            return m_MeasurementSetProperties.Name;
        }
        #endregion

        protected void loadModel()
        {
            try
            {
                // load model
                string[] propertyNames;
                string[] propertyValues;

                // The names and values arrays are parallel, and each property is read only from
                // its expected position.
                m_Model.AgtMeasurementSet.GetProperties(this.Handle, out propertyNames, out propertyValues);

                // A property is copied only when its name matches at that position; otherwise it
                // is left unchanged.
                if (propertyNames[0] == "Name")
                {
                    this.m_MeasurementSetProperties.Name = propertyValues[0];
                }
                if (propertyNames[1] == "Filename")
                {
                    this.m_MeasurementSetProperties.Filename = propertyValues[1];
                }
                if (propertyNames[2] == "CurrentSession")
                {
                   // Only the exact string "True" counts as a session set; any other text gives
                   // false.
                   this.m_MeasurementSetProperties.IsSessionMeasurementSet = propertyValues[2] == "True";
                }
            }
            catch (Exception e)
            {
                // Any failure, including arrays with fewer than three entries, is reported and
                // swallowed, so construction still finishes with partly loaded properties.
                m_Model.ShowErrorMessage(e);
            }
        }

        public bool IsSessionMeasurementSet()
        {
            return m_MeasurementSetProperties.IsSessionMeasurementSet;
        }
    }
}
