/*
 * A HandleObjectCollection specialised to FilterQuery, adding no members.
 */
using Agilent.N2X.Common.UI;

namespace Agilent.N2X.MeasurementAnalysis.UI
{
    public class FilterQueryCollection : HandleObjectCollection<FilterQuery>
    {
        public FilterQueryCollection()
        {
        }
    }
}
