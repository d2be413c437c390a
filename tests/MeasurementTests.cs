/*
 * Tests the measurement end to end on the simulated noise receiver. One test checks that swept
 * results follow the DUT figures set on the receiver and the Y-factor arithmetic with ENR and loss
 * changes. Others round-trip each table through the export and import soft panels and check that
 * malformed files post a message and change nothing. The last two pass smart-noise-source ENR
 * through a data container and check that calibration is kept across a restart in the same
 * directory. Each test starts its own host and stops it in finally.
 */
using System;
using System.IO;
using System.Linq;
using Agilent.SA.AppCommon;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements.NoiseFigure;
using Agilent.SA.NoiseFigure;
using Agilent.SA.Serialize;
using Keysight.SA.Data;
using Xunit;

public class MeasurementTests
{
    private static ISaveRecallService Service => InstrumentServiceProvider.GetService<ISaveRecallService>();

    [Fact]
    public void SweepGivesTheSimulatedDutAndFollowsTheYFactorArithmetic()
    {
        TestHost.Start();
        try
        {
            NoiseFigureMeasurement m = TestHost.Meas;
            NoiseReceiver rx = (NoiseReceiver)m.Receiver;
            // A flat 15 dB ENR over the whole span. With it the results must equal exactly the
            // noise figure and gain set on the receiver.
            m.EnrMeasTable.SetRows(new[] { new[] { 1e6, 15.0 }, new[] { 50e9, 15.0 } });
            rx.DutNoiseFigureDb = 4.5;
            rx.DutGainDb = 17;
            m.AbortAndRestart();
            Assert.All(m.Results, r => { Assert.Equal(4.5, r.NoiseFigureDb, 6); Assert.Equal(17, r.GainDb, 6); });

            // By hand, DUT 3 dB / 20 dB, receiver 12 dB: F_sys = 1.99526 + 14.8489/100 = 2.14375.
            // An ENR table 1 dB high scales F_sys and F_rx by 1.25893:
            // F = 2.69884 - (19.9526 - 1)/100 = 2.50930, i.e. 3.9955 dB; the gain does not change.
            rx.DutNoiseFigureDb = 3;
            rx.DutGainDb = 20;
            m.EnrMeasTable.SetRows(new[] { new[] { 1e6, 16.0 } });
            m.AbortAndRestart();
            Assert.All(m.Results, r => { Assert.Equal(3.9955, r.NoiseFigureDb, 4); Assert.Equal(20, r.GainDb, 6); });

            // A fixed 1 dB loss before the DUT: NF 1 dB lower, gain 1 dB higher.
            m.EnrMeasTable.SetRows(new[] { new[] { 1e6, 15.0 } });
            // The ENR was set back to 15 dB just above, so only the 1 dB fixed loss changes the
            // results from the 3 dB / 20 dB DUT.
            m.DataDictionary[NameStrings.LossCompBefore] = NoiseFigureEnums.LossMode.Fixed;
            m.DataDictionary[NameStrings.LossBeforeDUTFixedValue] = 1.0;
            m.AbortAndRestart();
            Assert.All(m.Results, r => { Assert.Equal(2, r.NoiseFigureDb, 6); Assert.Equal(21, r.GainDb, 6); });
        }
        finally { TestHost.Stop(); }
    }

    [Fact]
    public void EachTableSavedThroughTheExportPanelIsRestoredThroughTheImportPanel()
    {
        TestHost.Start();
        try
        {
            NoiseFigureMeasurement m = TestHost.Meas;
            SoftPanelContainer keys = TestHost.Form.SoftKeys;
            string file = Path.Combine(TestHost.NewDirectory(), "table.csv");
            ((ISaveRecallUI)Service).FileNamePrompt = save => file;
            // Each case gives the top key, the sub-key (null where the frequency list has none)
            // and the table. "Limit 3" is the third entry, LimitLines[2].
            var cases = new[] {
                Tuple.Create(SoftpanelResources.EnrTable, SoftpanelResources.MeasCommonTable, m.EnrMeasTable),
                Tuple.Create(SoftpanelResources.EnrTable, SoftpanelResources.CalTable, m.EnrCalTable),
                Tuple.Create(SoftpanelResources.LossComp, SoftpanelResources.LossCompBeforeDut, m.LossBeforeTable),
                Tuple.Create(SoftpanelResources.LossComp, SoftpanelResources.LossCompAfterDut, m.LossAfterTable),
                Tuple.Create(SoftpanelResources.Limits, string.Format(SoftpanelResources.LimitFormat, 3), m.LimitLines[2]),
                Tuple.Create(SoftpanelResources.FreqList, (string)null, m.FrequencyListTable) };
            foreach (var c in cases)
            {
                NoiseFigureTable table = c.Item3;
                // Each row is cut to ValueCount + 1 columns, so a table with one value column
                // keeps frequency and value. The expected rows are read back from the table, so
                // any reordering it does on SetRows is part of the expectation.
                var rows = new[] { new[] { 2e9, 3.25 }, new[] { 1e9, 2.5 } }.Select(r => r.Take(table.ValueCount + 1).ToArray()).ToList();
                table.SetRows(rows);
                rows = table.Rows;
                Press(keys, typeof(NoiseFigureExportPanelInfo), c.Item1, c.Item2, SoftpanelResources.SaveAs);
                // The table is emptied so that only the import can give the rows back.
                table.SetRows(new double[0][]);
                Press(keys, typeof(NoiseFigureImportPanelInfo), c.Item1, c.Item2, SoftpanelResources.OpenDots);
                Assert.Equal(rows, table.Rows);
            }
        }
        finally { TestHost.Stop(); }
    }

    /// <summary>
    /// Opens the panel type fresh, then presses each non-null label in order. If no visible key has
    /// a label, FindKey gives null and the click throws, which fails the test.
    /// </summary>
    private static void Press(SoftPanelContainer keys, Type panel, params string[] labels)
    {
        keys.SetContext(new SoftPanelActivationInfo(panel));
        foreach (string label in labels.Where(l => l != null))
            keys.FindKey(label.Replace('\n', ' ')).PerformClick();
    }

    [Fact]
    public void AMalformedFilePostsAMessageAndLeavesTheDataAsItWas()
    {
        TestHost.Start();
        try
        {
            NoiseFigureMeasurement m = TestHost.Meas;
            IMessageService messages = InstrumentServiceProvider.GetService<IMessageService>();
            string dir = TestHost.NewDirectory(), csv = Path.Combine(dir, "bad.csv"), bin = Path.Combine(dir, "bad.bin");
            m.EnrMeasTable.SetRows(new[] { new[] { 1e9, 15.0 } });
            // The second field is not a number, so the import fails. The test expects a message
            // naming the file and the one-row table left as it was.
            File.WriteAllLines(csv, new[] { "ENR Meas Table", "2e9,abc" });
            Service.DoImportDataFromFile(csv, DataContainerType.ENRTable, 1);
            Assert.Contains("bad.csv", messages.LastMessage);
            Assert.Equal(new[] { new[] { 1e9, 15.0 } }, m.EnrMeasTable.Rows);

            double[] calFreqs = m.Calibration.Frequencies;
            // Three arbitrary bytes are not readable calibration data. The frequencies and
            // validity must stay as they were before the import.
            File.WriteAllBytes(bin, new byte[] { 1, 2, 3 });
            Service.DoImportDataFromFile(bin, DataContainerType.CalData, 1);
            Assert.Contains("bad.bin", messages.LastMessage);
            Assert.Equal(calFreqs, m.Calibration.Frequencies);
            Assert.True(m.Calibration.IsValid);
        }
        finally { TestHost.Stop(); }
    }

    [Fact]
    public void SmartNoiseSourceEnrGoesThroughTheDeviceDataContainer()
    {
        TestHost.Start();
        try
        {
            NoiseFigureMeasurement m = TestHost.Meas;
            NoiseReceiver rx = (NoiseReceiver)m.Receiver;
            m.SNS.ReadENR();
            string file = Path.Combine(TestHost.NewDirectory(), "sns.csv");
            // Export and import use the same container type and the path export returns through
            // ref. The ENR read from the smart noise source must therefore come back into the
            // measurement ENR table.
            Service.DoExportDataToFile(ref file, (DataContainerType)0x10000, 1);
            m.EnrMeasTable.SetRows(new double[0][]);
            Service.DoImportDataFromFile(file, (DataContainerType)0x10000, 1);
            Assert.Equal(rx.SmartNoiseSourceEnr, m.EnrMeasTable.Rows);
        }
        finally { TestHost.Stop(); }
    }

    [Fact]
    public void CalibrationSurvivesARestart()
    {
        string dir = TestHost.NewDirectory();
        TestHost.Start(dir);
        try
        {
            NoiseFigureMeasurement m = TestHost.Meas;
            // Five calibration points are set before calibrating, so the count checked after the
            // restart shows the calibration was reloaded, not recomputed with defaults.
            m.DataDictionary.SafeGet<IIntParameter>(NameStrings.NoiseFigureCalFreqPoints).Value = 5;
            m.Calibration.Calibrate();
            TestHost.Stop();

            TestHost.Start(dir);
            // Read again after the restart so the assertions look at the new host's measurement.
            m = TestHost.Meas;
            Assert.Equal(5, m.Calibration.Frequencies.Length);
            Assert.True(m.Calibration.IsValid);
        }
        finally { TestHost.Stop(); }
    }
}
