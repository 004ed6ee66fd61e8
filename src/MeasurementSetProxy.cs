/*
 * Pairs a measurement set's display name with its handle; ToString returns the name so anything
 * that displays the object shows the name.
 */
using System.Windows.Forms;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    // provides abstraction for Measurement Sets
    internal class MeasurementSetProxy
    {
        private string m_Name;
        private int m_Handle;

        public int Handle
        {
            get { return m_Handle; }
        }

        public MeasurementSetProxy(string name, int handle)
        {
            m_Name = name;
            m_Handle = handle;
        }

        #region object members
        public override string ToString()
        {
            return m_Name;
        }
        #endregion
    }
}
