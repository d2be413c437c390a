/*
 * Builds the noise figure measurement. It registers its parameters in a data dictionary, each with
 * a save/recall type, and keeps its frequency tables, calibration and helper objects. Every
 * parameter registered before the cal data, and every table, reports changes to Restart. Restart
 * reruns the synchronous Y-factor sweep in AbortAndRestart, but only after
 * ConstructRelationWithMac has bound the receiver and while no recall is in progress. Each sweep
 * resolves frequencies, measures hot and cold noise power per point, corrects for losses and cal
 * data, then swaps in new Results and raises SweepCompleted. ValidateMeasurement checks for
 * conflicting settings on its own, apart from the sweep.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;
using Xsa.Measurement.Core;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>
    /// The noise figure measurement (Y-factor method): its settings, tables, calibration data and
    /// the sweep that measures every frequency point through the receiver.
    /// </summary>
    public class NoiseFigureMeasurement : IMeasurement
    {
        /// <summary>
        /// Save/recall flags used when registering parameters: ordinary settings and the DUT setup
        /// use Settings, and the cal data uses CalSetup.
        /// </summary>
        private const SaveRecallType Settings = SaveRecallType.State | SaveRecallType.Preset;
        // The DUT setup is kept over power cycles by NoiseFigureDutProfileManager.
        private const SaveRecallType DutSetup = Settings;
        private const SaveRecallType CalSetup = SaveRecallType.State | SaveRecallType.Persistent;
        /// <summary>
        /// Status number under which ValidateMeasurement posts each conflict message.
        /// </summary>
        private const ScpiStatusNumber SettingsConflict = (ScpiStatusNumber)(-221);

        /// <summary>
        /// Kept only so that GetInterface can hand it out.
        /// </summary>
        private readonly NoiseFigureDutProfileManager m_ProfileManager;
        /// <summary>
        /// The cal point count parameter, held so SetNumCalPoints can write it directly.
        /// </summary>
        private readonly IIntParameter m_NumCalPoints;
        /// <summary>
        /// True while SetNumCalPoints writes m_NumCalPoints, so the ValueChanged handler does not
        /// resize and invalidate the cal data a second time.
        /// </summary>
        private bool m_SettingCalPoints;

        /// <summary>
        /// Each helper below (Dbl, Int, Enum, Bool, Arr) goes through Add, which sets the default
        /// value before the parameter joins the dictionary. Receiver is still null here, so no
        /// change during construction can start a sweep.
        /// </summary>
        public NoiseFigureMeasurement(IApplication app, MeasConfig cfg)
        {
            DataDictionary = new DataDictionary(app.DataDictionary);
            Results = new List<NoiseFigureResult>();

            // Frequencies are in Hz and limited to 0 to 50e9; the sweep has 1 to 401 points.
            Dbl("Start Frequency", 10e6, 0, 50e9, Settings);
            Dbl("Stop Frequency", 3e9, 0, 50e9, Settings);
            Int("Sweep Points", 11, 1, 401, Settings);
            Enum(NameStrings.FreqMode, NoiseFigureEnums.FreqMode.Sweep, Settings);
            Enum(NameStrings.Context, FrequencyContext.NoiseFigure, Settings);
            Bool(NameStrings.ApplyCal, true, Settings);
            Bool("Internal Preamp Auto", true, Settings);
            Enum(NameStrings.LossCompBefore, NoiseFigureEnums.LossMode.Off, Settings);
            Enum(NameStrings.LossCompAfter, NoiseFigureEnums.LossMode.Off, Settings);
            Dbl(NameStrings.LossBeforeDUTFixedValue, 0, -100, 100, Settings);
            Dbl(NameStrings.LossAfterDUTFixedValue, 0, -100, 100, Settings);
            Dbl(NameStrings.ENRUncertainty, 0.1, 0, 10, Settings);
            Dbl(NameStrings.NoiseSourceMatch, 1.1, 1, 10, Settings);
            // Saved with no save/recall type, so it is never stored with a state.
            Bool(NameStrings.SuppressStatusMessages, false, SaveRecallType.None);
            // Writing it resolves the frequencies; the application drops it from recalled states.
            Bool(NameStrings.ResolveFrequency, false, SaveRecallType.State).ValueChanged += (s, e) => NoiseFigureFrequencyResolver.Resolve();

            Enum(NameStrings.DUTType, NoiseFigureEnums.DUTType.Amplifier, DutSetup);
            Enum(NameStrings.LOFreqMode, NoiseFigureEnums.LOMode.Fixed, DutSetup);
            Dbl(NameStrings.LOFrequency, 5e9, 0, 50e9, DutSetup);
            Dbl(NameStrings.IFFrequency, 100e6, 0, 50e9, DutSetup);
            Enum(NameStrings.DownconvSideband, NoiseFigureEnums.SideBand.LSB, DutSetup);
            Enum(NameStrings.UpConvSideband, NoiseFigureEnums.SideBand.USB, DutSetup);
            Enum(NameStrings.SystDownConvSideband, NoiseFigureEnums.SideBand.LSB, DutSetup);
            Bool(NameStrings.SysDownConv, false, DutSetup);
            Dbl(NameStrings.ExtLOPower, 0, -30, 20, DutSetup);
            // The sweep follows the settings and the DUT setup above.
            foreach (string key in DataDictionary.Keys.ToList())
                ((IParameter)DataDictionary[key]).AfterValueChanged += Restart;

            // These cal parameters are registered after the AfterValueChanged loop, so changing
            // them does not call Restart.
            Arr(NameStrings.NoiseFigureCalPointFreq, CalSetup);
            Arr(NameStrings.NoiseFigureCalHotPower, CalSetup);
            Arr(NameStrings.NoiseFigureCalColdPower, CalSetup);
            Bool(NameStrings.NoiseFigureCalSystDownConv, false, CalSetup);
            Int(NameStrings.NoiseFigureCalFreqPoints, 11, 1, 1001, CalSetup);
            Int(NameStrings.NoiseFigureCalAttenSteps, 1, 1, 10, CalSetup);
            // The returned parameter is kept so its ValueChanged can be hooked and SetNumCalPoints
            // can write it.
            m_NumCalPoints = Int(NameStrings.NumCalPoints, 11, 0, 10010, CalSetup);
            // A new cal point count invalidates the cal data.
            m_NumCalPoints.ValueChanged += (s, e) => { if (!m_SettingCalPoints) Calibration.Resize(m_NumCalPoints.Value, true); };

            Enum(NameStrings.ExportDataType, NoiseFigureEnums.ImportExportDataType.MeasurementResult, Settings);
            Enum(NameStrings.ExportLossDataType, NoiseFigureEnums.ImportExportDataType.LossBeforeDut, Settings);
            Enum(NameStrings.ExportENRDataType, NoiseFigureEnums.ImportExportDataType.MeasTable, Settings);
            Enum(NameStrings.ExportSelectedLimit, NoiseFigureEnums.LimitEnum.Limit1, Settings);
            Enum(NameStrings.ExportUncertTraceDataType, NoiseFigureEnums.ImportExportDataType.UserCalUncertTrace, Settings);
            Enum(NameStrings.ImportDataType, NoiseFigureEnums.ImportExportDataType.Limits, Settings);
            Enum(NameStrings.ImportLossDataType, NoiseFigureEnums.ImportExportDataType.LossBeforeDut, Settings);
            Enum(NameStrings.ImportENRDataType, NoiseFigureEnums.ImportExportDataType.MeasTable, Settings);
            Enum(NameStrings.ImportSelectedLimit, NoiseFigureEnums.LimitEnum.Limit1, Settings);

            // ENR, loss and limit tables carry one value column after frequency, so Interpolate
            // reads column 1.
            EnrMeasTable = new NoiseFigureTable("ENR Meas Table", 1);
            EnrCalTable = new NoiseFigureTable("ENR Cal Table", 1);
            LossBeforeTable = new NoiseFigureTable("Loss Before DUT", 1);
            LossAfterTable = new NoiseFigureTable("Loss After DUT", 1);
            // Zero value columns: each row holds only a frequency.
            FrequencyListTable = new NoiseFigureTable("Frequency List", 0);
            LimitLines = Enumerable.Range(1, 4).Select(i => new NoiseFigureTable("Limit Line " + i, 1)).ToArray();
            // Any SetRows on any of these nine tables restarts the sweep.
            foreach (NoiseFigureTable table in LimitLines.Concat(new[] { EnrMeasTable, EnrCalTable, LossBeforeTable, LossAfterTable, FrequencyListTable }))
                table.Changed += Restart;
            // The smart noise source serializer reaches the meas ENR table through the dictionary.
            DataDictionary.Add(NameStrings.EnrMeasTable, EnrMeasTable);

            // These helpers receive the finished measurement, so they are created after all
            // parameters and tables exist.
            Calibration = new NoiseFigureCalibration(this);
            SNS = new NoiseFigureSNS(this);
            MarkerDataHandler = new NoiseFigureMarkerDataHandler(this);
            NoiseFigureFrequencyResolver = new NoiseFigureFrequencyResolver(this);
            DependencyResolver = new NFDependencyResolver(this);
            m_ProfileManager = new NoiseFigureDutProfileManager(this);
            NoiseFigureDataSerializers.Register(this, InstrumentServiceProvider.GetService<ISaveRecallService>());
        }

        public string Name { get { return "NFIG"; } }
        public IDataDictionary DataDictionary { get; private set; }
        /// <summary>
        /// Null until ConstructRelationWithMac; Restart checks it so that no sweep runs before
        /// then.
        /// </summary>
        public INoiseReceiver Receiver { get; private set; }
        public string ReceiverVersion { get; private set; }
        /// <summary>
        /// While true, Restart ignores changes, so recalling many values does not sweep once per
        /// value.
        /// </summary>
        public bool Recalling { get; set; }
        public bool PonPersistentChange { get; set; }

        public NoiseFigureTable EnrMeasTable { get; private set; }
        public NoiseFigureTable EnrCalTable { get; private set; }
        public NoiseFigureTable LossBeforeTable { get; private set; }
        public NoiseFigureTable LossAfterTable { get; private set; }
        public NoiseFigureTable FrequencyListTable { get; private set; }
        public NoiseFigureTable[] LimitLines { get; private set; }

        /// <summary>
        /// Each sweep assigns a new list instead of editing this one, so readers holding the old
        /// list see it unchanged.
        /// </summary>
        public IList<NoiseFigureResult> Results { get; private set; }
        /// <summary>The receiver's own noise figure per result point, from the cal data (NaN without it).</summary>
        internal double[] ReceiverNoiseFigureDb { get; private set; }
        public event EventHandler SweepCompleted;

        public NoiseFigureCalibration Calibration { get; private set; }
        public NoiseFigureSNS SNS { get; private set; }
        public NoiseFigureMarkerDataHandler MarkerDataHandler { get; private set; }
        public NFDependencyResolver DependencyResolver { get; private set; }
        public NoiseFigureFrequencyResolver NoiseFigureFrequencyResolver { get; private set; }

        /// <summary>The ENR table of the calibration: the cal table once it has rows, else the meas table.</summary>
        public NoiseFigureTable CalEnrTable
        {
            // With an empty cal ENR table, the meas ENR table serves both the sweep and the
            // calibration.
            get { return EnrCalTable.Rows.Count > 0 ? EnrCalTable : EnrMeasTable; }
        }

        public T GetInterface<T>() where T : class
        {
            // Returns the first of these four parts that implements T, in this order; null when
            // none does.
            foreach (object part in new object[] { m_ProfileManager, DependencyResolver, NoiseFigureFrequencyResolver, Calibration })
            {
                if (part is T) return (T)part;
            }
            return null;
        }

        /// <summary>Binds the measurement to the receiver and calibrates it, which runs the first sweep.</summary>
        public void ConstructRelationWithMac(string version)
        {
            // After this assignment, Restart starts sweeping on changes.
            Receiver = InstrumentServiceProvider.GetService<INoiseReceiver>();
            ReceiverVersion = Receiver.Version;
            Calibration.Calibrate();
        }

        public void ResizeCalData(int n, bool invalidate)
        {
            // The calibration is resized first, with the caller's invalidate flag. The count is
            // then written under the guard, so the parameter's own handler does not resize again
            // with invalidate forced to true.
            Calibration.Resize(n, invalidate);
            SetNumCalPoints(n);
        }

        internal void SetNumCalPoints(int n)
        {
            // Set and cleared around the write so only this path skips the ValueChanged handler.
            m_SettingCalPoints = true;
            m_NumCalPoints.Value = n;
            m_SettingCalPoints = false;
        }

        /// <summary>
        /// One synchronous sweep: Y = Nhot/Ncold and F = ENR/(Y-1) per point; the gain and the
        /// receiver's noise figure come from the cal data; the second stage and the losses are
        /// removed per Friis: F_dut = F/L_before - (L_after*F_rx - 1)/G_dut.
        /// </summary>
        public void AbortAndRestart()
        {
            // Resolving first makes f and rf match the current settings. rf[i] is the receiver
            // frequency paired with the DUT frequency f[i], and the loop reads both with the same
            // index.
            NoiseFigureFrequencyResolver.Resolve();
            double[] f = NoiseFigureFrequencyResolver.Frequencies;
            double[] rf = NoiseFigureFrequencyResolver.ReceiverFrequencies;
            NoiseFigureTable enr = EnrMeasTable, calEnr = CalEnrTable;
            // Receiver gain and noise figure come only from valid cal data. Apply also needs
            // ApplyCal, so a stale calibration is never subtracted.
            bool cal = Calibration.IsValid;
            bool apply = cal && Value<bool>(NameStrings.ApplyCal);
            List<NoiseFigureResult> results = new List<NoiseFigureResult>();
            double[] rxNf = new double[f.Length];
            // The DUT is put in the path before any point is measured.
            Receiver.DutInPath = true;
            for (int i = 0; i < f.Length; i++)
            {
                // The second argument selects the source state: true for hot, false for cold.
                double hot = Receiver.MeasureNoisePower(rf[i], true);
                double cold = Receiver.MeasureNoisePower(rf[i], false);
                // Y-factor: for example hot 4, cold 1 and ENR 15 dB (31.62 linear) give Y = 4 and
                // fSys = 31.62/3 = 10.54, which is 10.23 dB.
                double fSys = Linear(enr.Interpolate(f[i])) / (hot / cold - 1);
                // Loss before the DUT is looked up at the DUT frequency, and loss after at the
                // receiver frequency. Off gives 0 dB, so the factor is 1.
                double lb = Linear(LossDb(NameStrings.LossCompBefore, NameStrings.LossBeforeDUTFixedValue, LossBeforeTable, f[i]));
                double la = Linear(LossDb(NameStrings.LossCompAfter, NameStrings.LossAfterDUTFixedValue, LossAfterTable, rf[i]));
                // They stay NaN without valid cal data, so the gain column and the receiver noise
                // figure come out NaN.
                double gDut = double.NaN, fRx = double.NaN;
                if (cal)
                {
                    double calHot, calCold;
                    Calibration.Lookup(rf[i], out calHot, out calCold);
                    // The source's excess noise is ENR(f) through the DUT and ENR(rf) at the calibration.
                    gDut = (hot - cold) / (calHot - calCold) * Linear(calEnr.Interpolate(rf[i])) / Linear(enr.Interpolate(f[i])) * lb * la;
                    // The receiver's own noise factor, by the same Y-factor formula applied to the
                    // cal powers.
                    fRx = Linear(calEnr.Interpolate(rf[i])) / (calHot / calCold - 1);
                }
                // Input loss divides the system factor: 1 dB of loss (1.259) turns 10.54 into
                // 8.37.
                double fDut = fSys / lb;
                if (apply)
                    fDut -= (la * fRx - 1) / gDut;
                rxNf[i] = Db(fRx);
                results.Add(new NoiseFigureResult { Frequency = f[i], NoiseFigureDb = Db(fDut), GainDb = Db(gDut) });
            }
            // Both arrays are replaced only after every point is measured, so listeners invoked by
            // SweepCompleted see a complete, matching set.
            Results = results;
            ReceiverNoiseFigureDb = rxNf;
            SweepCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>Posts a message for each setting that contradicts another.</summary>
        public void ValidateMeasurement()
        {
            List<string> messages = new List<string>();
            // Messages are collected first; the suppression setting is read only afterwards, so it
            // decides whether they are posted, not whether they are found.
            double start = Value<double>("Start Frequency"), stop = Value<double>("Stop Frequency");
            bool list = Value<NoiseFigureEnums.FreqMode>(NameStrings.FreqMode) == NoiseFigureEnums.FreqMode.List;
            // In list mode an empty frequency list is the conflict; start and stop are checked
            // only in sweep mode.
            if (list && FrequencyListTable.Rows.Count == 0)
                messages.Add("Frequency list is empty");
            if (!list && start >= stop)
                messages.Add("Start frequency is not below stop frequency");
            double lo = Value<double>(NameStrings.LOFrequency);
            // Only a non-amplifier DUT with a fixed LO is checked. The band test is inclusive, so
            // an LO equal to start or stop is flagged.
            if (Value<NoiseFigureEnums.DUTType>(NameStrings.DUTType) != NoiseFigureEnums.DUTType.Amplifier
                && Value<NoiseFigureEnums.LOMode>(NameStrings.LOFreqMode) == NoiseFigureEnums.LOMode.Fixed && lo >= start && lo <= stop)
                messages.Add("LO frequency lies inside the measured band");
            if (EnrMeasTable.Rows.Count == 0)
                messages.Add("ENR table has no entries");
            if (Value<bool>(NameStrings.SuppressStatusMessages))
                return;
            IMessageService messageService = InstrumentServiceProvider.GetService<IMessageService>();
            foreach (string message in messages)
                messageService.PostErrorMsg(SettingsConflict, message);
        }

        private double LossDb(string modeKey, string fixedKey, NoiseFigureTable table, double freq)
        {
            // Fixed returns the fixed value in dB and Table interpolates the table. Any other mode
            // counts as no loss.
            switch (Value<NoiseFigureEnums.LossMode>(modeKey))
            {
                case NoiseFigureEnums.LossMode.Fixed: return Value<double>(fixedKey);
                case NoiseFigureEnums.LossMode.Table: return table.Interpolate(freq);
                default: return 0;
            }
        }

        private T Value<T>(string key)
        {
            // The stored value is unboxed to T, so T must match the parameter's value type or the
            // cast throws.
            return (T)((IParameter)DataDictionary[key]).BoxedValue;
        }

        private static double Linear(double db)
        {
            // Decibels to a power ratio: 10 dB gives 10, 3 dB about 2.
            return Math.Pow(10, db / 10);
        }

        private static double Db(double linear)
        {
            // Power ratio to decibels: 0 gives negative infinity, and negative or NaN input gives
            // NaN.
            return 10 * Math.Log10(linear);
        }

        private T Add<T>(T p, string key, SaveRecallType type) where T : IParameter
        {
            // Key, save type and default are set before the parameter enters the dictionary. The
            // parameter is returned so the caller can hook its events.
            p.Key = key;
            p.SaveRecallType = type;
            p.SetToDefault();
            DataDictionary.Add(key, p);
            return p;
        }

        /// <summary>A changed setting, table or cal data restarts the sweep once the receiver is bound.</summary>
        internal void Restart(object sender, EventArgs e)
        {
            // Ignores changes before the receiver is bound and during a recall; otherwise each
            // change runs a full synchronous sweep.
            if (Receiver != null && !Recalling)
                AbortAndRestart();
        }

        private IEnumParameter Enum(string key, object def, SaveRecallType type)
        {
            // The enum type is taken from the default value, so the default must be a value of the
            // intended enum.
            return Add<IEnumParameter>(new EnumParameter(def.GetType(), def), key, type);
        }

        private IBooleanParameter Bool(string key, bool def, SaveRecallType type)
        {
            return Add<IBooleanParameter>(new BooleanParameter { DefaultValue = def }, key, type);
        }

        private IIntParameter Int(string key, int def, int min, int max, SaveRecallType type)
        {
            return Add<IIntParameter>(new IntParameter { MinValue = min, MaxValue = max, DefaultValue = def }, key, type);
        }

        private IDoubleParameter Dbl(string key, double def, double min, double max, SaveRecallType type)
        {
            return Add<IDoubleParameter>(new DoubleParameter { MinValue = min, MaxValue = max, DefaultValue = def }, key, type);
        }

        private IArrayParameter Arr(string key, SaveRecallType type)
        {
            return Add<IArrayParameter>(new ArrayParameter(), key, type);
        }
    }
}
