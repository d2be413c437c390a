/*
 * Defines the string keys the measurement uses to look up parameters in its data dictionary and to
 * name saved state, each value equal to the constant's own name. Other classes also spell several
 * of these keys as literals, such as "DUTType" and "FreqMode". Changing a value here alone would
 * make those classes refer to different parameters.
 */
namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>Data dictionary and saved-state keys; each value is the constant's name.</summary>
    public static class NameStrings
    {
        public const string StripChartViewEnabled = "StripChartViewEnabled";
        public const string NF2FPLicense = "NF2FPLicense";
        /// <summary>
        /// When false, the dependency resolver resets ENRUncertainty and NoiseSourceMatch to their
        /// defaults.
        /// </summary>
        public const string EnableNewUncertCalc = "EnableNewUncertCalc";
        public const string SuppressStatusMessages = "SuppressStatusMessages";
        /// <summary>
        /// Written back through the parameter whenever LossCompBefore or LossCompAfter changes, so
        /// the value is held to its range.
        /// </summary>
        public const string LossBeforeDUTFixedValue = "LossBeforeDUTFixedValue";
        public const string LossAfterDUTFixedValue = "LossAfterDUTFixedValue";
        /// <summary>
        /// The three cal arrays must have equal, non-zero length and contain no NaN for the
        /// calibration to count as valid.
        /// </summary>
        public const string NoiseFigureCalPointFreq = "NoiseFigureCalPointFreq";
        public const string NoiseFigureCalHotPower = "NoiseFigureCalHotPower";
        public const string NoiseFigureCalColdPower = "NoiseFigureCalColdPower";
        public const string NumCalPoints = "NumCalPoints";
        public const string ResolveFrequency = "ResolveFrequency";
        /// <summary>
        /// The system downconverter setting recorded with the cal; it must equal SysDownConv for
        /// the cal to be valid.
        /// </summary>
        public const string NoiseFigureCalSystDownConv = "NoiseFigureCalSystDownConv";
        public const string NoiseFigureCalFreqPoints = "NoiseFigureCalFreqPoints";
        public const string NoiseFigureCalAttenSteps = "NoiseFigureCalAttenSteps";
        /// <summary>
        /// The Export and Import selectors are read at the moment of each file operation to pick
        /// the table or trace kind.
        /// </summary>
        public const string ExportUncertTraceDataType = "ExportUncertTraceDataType";
        public const string ExportDataType = "ExportDataType";
        public const string ExportLossDataType = "ExportLossDataType";
        public const string ExportENRDataType = "ExportENRDataType";
        public const string ExportSelectedLimit = "ExportSelectedLimit";
        public const string ImportDataType = "ImportDataType";
        public const string ImportLossDataType = "ImportLossDataType";
        public const string ImportENRDataType = "ImportENRDataType";
        public const string ImportSelectedLimit = "ImportSelectedLimit";
        /// <summary>
        /// DUTType through SysDownConv form the DUT profile kept in its own persistent file.
        /// </summary>
        public const string DUTType = "DUTType";
        public const string LOFreqMode = "LOFreqMode";
        public const string LOFrequency = "LOFrequency";
        public const string IFFrequency = "IFFrequency";
        public const string DownconvSideband = "DownconvSideband";
        public const string UpConvSideband = "UpConvSideband";
        public const string SystDownConvSideband = "SystDownConvSideband";
        public const string SysDownConv = "SysDownConv";
        public const string ExtLOPower = "ExtLOPower";
        public const string ENRUncertainty = "ENRUncertainty";
        public const string NoiseSourceMatch = "NoiseSourceMatch";
        public const string FreqMode = "FreqMode";
        public const string Context = "Context";
        public const string ApplyCal = "ApplyCal";
        public const string LossCompBefore = "LossCompBefore";
        public const string LossCompAfter = "LossCompAfter";
        public const string EnrMeasTable = "EnrMeasTable";
    }
}
