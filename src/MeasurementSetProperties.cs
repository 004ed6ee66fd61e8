namespace Agilent.N2X.MeasurementAnalysis.UI
{
    /// <summary>
    /// The properties of a measurement set as the platform reports them. A struct, so a
    /// MeasurementSet can fill its fields without creating it first.
    /// </summary>
    public struct MeasurementSetProperties
    {
        public string Name;
        public string Filename;
        public bool IsSessionMeasurementSet;
    }
}
