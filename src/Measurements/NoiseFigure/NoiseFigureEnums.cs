/*
 * Declares the value sets that the measurement's enum parameters hold; code casts a parameter's
 * Value straight to these types, so each member's position is its stored number.
 */
namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>
    /// The enums of the noise figure measurement. Names that different panels use for the same
    /// data kind are aliases of one value.
    /// </summary>
    public static class NoiseFigureEnums
    {
        public enum ImportExportDataType
        {
            /// <summary>
            /// A name without an initializer takes the previous member plus one, so Limit, which
            /// follows the alias MeasResults (0), becomes 1, MeasTable 2, and so on up to
            /// UncalUncertTrace 9; a switch can name only one member of each alias group.
            /// </summary>
            MeasurementResult, MeasResults = MeasurementResult,
            Limit, LimitFail = Limit, Limits = Limit, CSV_LIMIT_LINE = Limit,
            MeasTable, EnrCold = MeasTable, ENRMeasTable = MeasTable, NFEnrMeasTable = MeasTable, CSV_STANDARD_ENR = MeasTable,
            CalTable, EnrHot = CalTable, ENRCalTable = CalTable, NFEnrCalTable = CalTable, CSV_USER_ENR = CalTable,
            LossBeforeDut, LossCompBeforeDUT = LossBeforeDut, CompBeforeDUT = LossBeforeDut,
            LossCompensationBeforeDut = LossBeforeDut, CSV_BEFORE_LOSS_COMP = LossBeforeDut,
            LossAfterDut, LossCompAfterDUT = LossAfterDut, CompAfterDUT = LossAfterDut,
            LossCompensationAfterDut = LossAfterDut, CSV_AFTER_LOSS_COMP = LossAfterDut,
            FreqList, FrequencyList = FreqList, CSV_FREQ_LIST = FreqList,
            UserCalUncertTrace, UserCal = UserCalUncertTrace,
            ModeCalUncertTrace, IntCal = ModeCalUncertTrace,
            UncalUncertTrace, Uncal = UncalUncertTrace
        }

        public enum LimitEnum { Limit1, Limit2, Limit3, Limit4, LimP1 = Limit1, LimP2 = Limit2, LimP3 = Limit3, LimP4 = Limit4 }

        public enum LossCompType { Before, After }

        /// <summary>Meas is the standard ENR table, User the cal table.</summary>
        public enum ENRTables { Meas, User }

        /// <summary>
        /// Only Amplifier leaves the receiver frequency equal to the input frequency.
        /// </summary>
        public enum DUTType { Amplifier, Downconverter, Upconverter }

        public enum LOMode { Fixed, Variable }

        /// <summary>
        /// For an upconverter, DSB takes the upper product as USB does; for a downconverter, it
        /// takes the absolute difference from the LO.
        /// </summary>
        public enum SideBand { LSB, USB, DSB }

        public enum FreqMode { Sweep, List }

        public enum LossMode { Off, Fixed, Table }
    }
}
