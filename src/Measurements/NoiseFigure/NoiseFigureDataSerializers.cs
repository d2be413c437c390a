/*
 * Connects the noise figure measurement to the save/recall service by giving each data container
 * type a serializer. Each serializer's table or row source is a delegate evaluated when the export
 * or import runs, so the Export and Import selector parameters choose the target at that moment.
 * Tables and results go to CSV files with a header line and invariant-culture numbers. Calibration
 * data goes to a binary file and is loaded through the calibration's Set, which also restarts the
 * measurement. A file that does not parse posts an error message and leaves the target data
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Serialize;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>Registers the measurement's data files with the save/recall service.</summary>
    internal static class NoiseFigureDataSerializers
    {
        public static void Register(NoiseFigureMeasurement m, ISaveRecallService service)
        {
            IDataDictionary dd = m.DataDictionary;
            // Only one enum value picks the alternative table: CalTable selects EnrCalTable and
            // LossAfterDut selects LossAfterTable. Any other value falls back to EnrMeasTable or
            // LossBeforeTable.
            Func<string, bool> isCal = key => Type(dd, key) == NoiseFigureEnums.ImportExportDataType.CalTable;
            Func<string, bool> isAfter = key => Type(dd, key) == NoiseFigureEnums.ImportExportDataType.LossAfterDut;
            // The selected limit enum is cast to int and used as an index into LimitLines, so the
            // enum values must line up with the list positions.
            Func<string, NoiseFigureTable> limit = key => m.LimitLines[(int)(NoiseFigureEnums.LimitEnum)dd.SafeGet<IEnumParameter>(key).Value];

            service.RegisterSerializer(DataContainerType.ENRTable, new TableCsvSerializer(
                () => isCal(NameStrings.ExportENRDataType) ? m.EnrCalTable : m.EnrMeasTable,
                () => isCal(NameStrings.ImportENRDataType) ? m.EnrCalTable : m.EnrMeasTable));
            service.RegisterSerializer(DataContainerType.LossTable, new TableCsvSerializer(
                () => isAfter(NameStrings.ExportLossDataType) ? m.LossAfterTable : m.LossBeforeTable,
                () => isAfter(NameStrings.ImportLossDataType) ? m.LossAfterTable : m.LossBeforeTable));
            service.RegisterSerializer(DataContainerType.FreqList, new TableCsvSerializer(() => m.FrequencyListTable, () => m.FrequencyListTable));
            service.RegisterSerializer(DataContainerType.Limit, new TableCsvSerializer(
                () => limit(NameStrings.ExportSelectedLimit), () => limit(NameStrings.ImportSelectedLimit)));
            service.RegisterSerializer(DataContainerType.CalData, new CalDataSerializer(m.Calibration));
            service.RegisterSerializer(DataContainerType.MeasurementResult, new ResultsCsvSerializer(() => "Measurement Results",
                () => m.Results.Select(r => new[] { r.Frequency, r.NoiseFigureDb, r.GainDb })));
            // The header is the selected uncertainty kind's enum name followed by " Uncertainty".
            service.RegisterSerializer(DataContainerType.TraceData, new ResultsCsvSerializer(
                () => Type(dd, NameStrings.ExportUncertTraceDataType) + " Uncertainty", () => UncertaintyRows(m)));
        }

        // Instrument NF and gain uncertainty (dB) taken for each calibration kind.
        private static readonly Dictionary<NoiseFigureEnums.ImportExportDataType, double[]> s_InstrumentUncertainty =
            new Dictionary<NoiseFigureEnums.ImportExportDataType, double[]> {
                { NoiseFigureEnums.ImportExportDataType.UserCalUncertTrace, new[] { 0.05, 0.17 } },
                { NoiseFigureEnums.ImportExportDataType.ModeCalUncertTrace, new[] { 0.1, 0.25 } },
                { NoiseFigureEnums.ImportExportDataType.UncalUncertTrace, new[] { 0.2, 0.5 } } };

        /// <summary>Per result point: frequency, NF uncertainty dB, gain uncertainty dB.</summary>
        private static IEnumerable<double[]> UncertaintyRows(NoiseFigureMeasurement m)
        {
            IDataDictionary dd = m.DataDictionary;
            // Only the three uncertainty trace kinds have entries, and any other
            // ExportUncertTraceDataType value makes this lookup throw KeyNotFoundException. For
            // ModeCalUncertTrace, instrument is {0.1, 0.25}.
            double[] instrument = s_InstrumentUncertainty[Type(dd, NameStrings.ExportUncertTraceDataType)];
            double enr = dd.SafeGet<IDoubleParameter>(NameStrings.ENRUncertainty).Value;
            double match = dd.SafeGet<IDoubleParameter>(NameStrings.NoiseSourceMatch).Value;
            // Each result is paired with ReceiverNoiseFigureDb at the same index. The gain column
            // is the instrument gain figure itself, so with ModeCalUncertTrace every row's third
            // value is 0.25.
            return m.Results.Select((r, i) => new[] { r.Frequency,
                NoiseFigureUncertainty.Compute(enr, match, r.NoiseFigureDb, r.GainDb, m.ReceiverNoiseFigureDb[i], instrument[0], instrument[1]),
                instrument[1] });
        }

        private static NoiseFigureEnums.ImportExportDataType Type(IDataDictionary dd, string key)
        {
            return (NoiseFigureEnums.ImportExportDataType)dd.SafeGet<IEnumParameter>(key).Value;
        }
    }

    /// <summary>CSV files: a header line naming the table, then one row per point (frequency Hz, values).</summary>
    internal static class NoiseFigureCsv
    {
        public static void Write(string fileName, string header, IEnumerable<double[]> rows)
        {
            // Format "R" with the invariant culture writes each double so it parses back to the
            // same value. It also uses '.' as the decimal point, which keeps commas free to
            // separate fields.
            File.WriteAllLines(fileName, new[] { header }.Concat(
                rows.Select(r => string.Join(",", r.Select(v => v.ToString("R", CultureInfo.InvariantCulture))))));
        }

        /// <summary>The rows of 1 + valueCount numbers; null, with a message posted, when the file does not parse.</summary>
        public static List<double[]> Read(string fileName, int valueCount)
        {
            // Errors opening the file come from here, before the try, and reach the caller without
            // the error message being posted.
            string[] lines = File.ReadAllLines(fileName);
            try
            {
                // The first line is the header and is skipped, as are blank lines; for example,
                // the line "1e9,2.5" becomes {1e9, 2.5}.
                List<double[]> rows = lines.Skip(1).Where(l => l.Trim().Length > 0)
                    .Select(l => l.Split(',').Select(v => double.Parse(v, NumberStyles.Float, CultureInfo.InvariantCulture)).ToArray()).ToList();
                // An empty file fails here, while a header-only file passes and yields zero rows.
                // One row with the wrong number of fields fails the whole file.
                if (lines.Length > 0 && rows.All(r => r.Length == valueCount + 1))
                    return rows;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException)
            {
            }
            PostFileError(fileName);
            return null;
        }

        public static void PostFileError(string fileName)
        {
            InstrumentServiceProvider.GetService<IMessageService>().PostErrorMsg((ScpiStatusNumber)(-250), "File format error: " + Path.GetFileName(fileName));
        }
    }

    /// <summary>A table written from and read into the table its selectors pick at call time.</summary>
    internal class TableCsvSerializer : IDataSerializer
    {
        private readonly Func<NoiseFigureTable> m_ExportTable, m_ImportTable;

        public TableCsvSerializer(Func<NoiseFigureTable> exportTable, Func<NoiseFigureTable> importTable)
        {
            m_ExportTable = exportTable;
            m_ImportTable = importTable;
        }

        public void Export(string fileName)
        {
            NoiseFigureTable table = m_ExportTable();
            NoiseFigureCsv.Write(fileName, table.Name, table.Rows);
        }

        public void Import(string fileName)
        {
            NoiseFigureTable table = m_ImportTable();
            List<double[]> rows = NoiseFigureCsv.Read(fileName, table.ValueCount);
            // On null the table keeps its previous rows.
            if (rows != null)
                table.SetRows(rows);
        }
    }

    /// <summary>Measured traces: written only, they are the measurement's output.</summary>
    internal class ResultsCsvSerializer : IDataSerializer
    {
        private readonly Func<string> m_Header;
        private readonly Func<IEnumerable<double[]>> m_Rows;

        public ResultsCsvSerializer(Func<string> header, Func<IEnumerable<double[]>> rows)
        {
            m_Header = header;
            m_Rows = rows;
        }

        public void Export(string fileName)
        {
            NoiseFigureCsv.Write(fileName, m_Header(), m_Rows());
        }

        /// <summary>
        /// Import does nothing, so result traces can be exported but never loaded.
        /// </summary>
        public void Import(string fileName)
        {
        }
    }

    /// <summary>Cal data, binary: the system downconverter flag, the point count, then frequency, hot and cold power per point.</summary>
    internal class CalDataSerializer : IDataSerializer
    {
        private const string Magic = "NFCAL1";
        private readonly NoiseFigureCalibration m_Cal;

        public CalDataSerializer(NoiseFigureCalibration cal)
        {
            m_Cal = cal;
        }

        public void Export(string fileName)
        {
            double[] f = m_Cal.Frequencies, hot = m_Cal.HotPower, cold = m_Cal.ColdPower;
            using (BinaryWriter w = new BinaryWriter(File.Create(fileName)))
            {
                // BinaryWriter writes the string with a length prefix, which ReadString in Import
                // expects.
                w.Write(Magic);
                w.Write(m_Cal.SysDownConv);
                w.Write(f.Length);
                for (int i = 0; i < f.Length; i++)
                {
                    w.Write(f[i]);
                    w.Write(hot[i]);
                    w.Write(cold[i]);
                }
            }
        }

        public void Import(string fileName)
        {
            double[][] points;
            bool sysDownConv;
            try
            {
                using (BinaryReader r = new BinaryReader(File.OpenRead(fileName)))
                {
                    // Any other leading string is rejected as a format error before any value is
                    // read.
                    if (r.ReadString() != Magic)
                        throw new InvalidDataException();
                    sysDownConv = r.ReadBoolean();
                    // A truncated file throws EndOfStreamException, which is an IOException, and a
                    // negative count makes the array creation throw OverflowException. Both are
                    // caught below.
                    points = new double[r.ReadInt32()][];
                    for (int i = 0; i < points.Length; i++)
                        points[i] = new[] { r.ReadDouble(), r.ReadDouble(), r.ReadDouble() };
                }
            }
            catch (Exception e) when (e is IOException || e is InvalidDataException || e is FormatException || e is OverflowException)
            {
                NoiseFigureCsv.PostFileError(fileName);
                return;
            }
            // Set runs only after the whole file has been read, so a failed import leaves the
            // calibration untouched. On success it stores the arrays, updates the cal point count
            // and restarts the measurement.
            m_Cal.Set(points.Select(p => p[0]).ToArray(), points.Select(p => p[1]).ToArray(), points.Select(p => p[2]).ToArray(), sysDownConv);
        }
    }
}
