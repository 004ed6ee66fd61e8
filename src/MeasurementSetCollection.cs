using Agilent.N2X.Common.UI;
using System.Collections.Generic;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    /// <summary>
    ///   collection of <see cref="MeasurementSet" /> objects
    ///   </summary>
    public class MeasurementSetCollection : HandleObjectCollection<MeasurementSet>
    {
        private MeasurementSet m_SessionMeasurementSet;
        /// <summary>
        /// Stays null until a set whose properties mark it as the current session is added here.
        /// </summary>
        public MeasurementSet SessionMeasurementSet
        {
            get { return m_SessionMeasurementSet; }
        }
        #region add method
        /// <summary>
        /// add method
        /// allows special logic to be attached
        /// default behavior is to call base method
        /// </summary>
        /// <param name="measurementSet">MeasurementSet</param>

        public void Add(MeasurementSet measurementSet)
        {
            // When several session sets are added, the last one added wins; sets added through
            // other paths never update this field.
            if (measurementSet.IsSessionMeasurementSet())
            {
                m_SessionMeasurementSet = measurementSet;
            }
            ((List<MeasurementSet>)this).Add(measurementSet);

        }
        #endregion add method
    }
}
