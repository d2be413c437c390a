/*
 * Executes MMEMory store and load commands and marker queries against a SCPI tree that each test
 * instance fills from the application's save and recall grammars. Table commands are checked as
 * round trips: the tables are filled, written to files, changed or cleared, then read back and
 * compared. Other tests check a load refused on its file extension, a cal data round trip, a
 * second grammar build and marker answers.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements.NoiseFigure;
using Agilent.SA.Serialize;
using Keysight.Ccl.Api.UI.Scpi;
using Xunit;

// The MMEMory grammar and the marker shim sit behind the disk-access licence, which the stand-in
// refuses; these tests build a tree and call them directly.
public class ScpiTests : IDisposable
{
    readonly ScpiTree tree = new ScpiTree();

    public ScpiTests()
    {
        TestHost.Start();
        TestHost.App.CreateSaveDataGrammar(tree);
        TestHost.App.CreateRecallDataGrammar(tree);
    }

    public void Dispose() => TestHost.Stop();

    /// <summary>
    /// Files go into the system directory set by Start, which is a new temporary folder for each
    /// test.
    /// </summary>
    static string PathOf(string name) => Path.Combine(SaveRecallHelper.SystemDirectory, name);

    // Two rows whose frequency and values both depend on k, so every table gets its own content.
    static List<double[]> Rows(NoiseFigureTable t, int k) => new[] { 1, 2 }.Select(i =>
        new[] { i * 1e9 + k * 1e6 }.Concat(Enumerable.Repeat(k + i / 4.0, t.ValueCount)).ToArray()).ToList();

    [Fact]
    public void StoreThenLoadRoundTripsEachTableThroughItsArguments()
    {
        var m = TestHost.Meas;
        var cases = new (NoiseFigureTable table, string header)[] {
            (m.LimitLines[2], "LIM LLINE3,"), (m.EnrMeasTable, "ENR MEAS,"), (m.EnrCalTable, "ENR CALibration,"),
            (m.LossBeforeTable, "LOSS BEF,"), (m.LossAfterTable, "LOSS AFTer,"), (m.FrequencyListTable, "FREQ ") };
        // Every limit line joins the listed tables, and Distinct drops the repeated third one. The
        // final check therefore also proves that storing and loading limit 3 leaves the other
        // limit lines untouched.
        var all = cases.Select(c => c.table).Concat(m.LimitLines).Distinct().ToList();
        // Table k gets Rows(k); for k = 2 that gives frequencies 1.002e9 and 2.002e9, with every
        // value 2.25 and 2.5 respectively.
        for (int k = 0; k < all.Count; k++) all[k].SetRows(Rows(all[k], k));
        // Each row is copied with ToArray, so the snapshot keeps the values as they are before any
        // file is written.
        var before = all.Select(t => t.Rows.Select(r => r.ToArray()).ToList()).ToList();

        for (int k = 0; k < cases.Length; k++)
            tree.Execute(":MMEM:STOR:" + cases[k].header + "\"" + PathOf("t" + k + ".csv") + "\"");
        // Only the listed tables are cleared, so the other limit lines keep their rows and must
        // still match.
        foreach (var c in cases) c.table.SetRows(new List<double[]>());
        for (int k = 0; k < cases.Length; k++)
            tree.Execute(":MMEMory:LOAD:" + cases[k].header + "\"" + PathOf("t" + k + ".csv") + "\"");

        for (int k = 0; k < all.Count; k++) Assert.Equal(before[k], all[k].Rows);
    }

    [Fact]
    public void LoadRefusesAFileWithTheWrongExtension()
    {
        var after = TestHost.Meas.LossAfterTable;
        after.SetRows(Rows(after, 1));
        tree.Execute(":MMEM:STOR:LOSS AFT,\"" + PathOf("y.csv") + "\"");
        // The copy has the content of a valid save but a .txt name.
        File.Copy(PathOf("y.csv"), PathOf("y.txt"));
        after.SetRows(Rows(after, 2));

        // The load must be refused on the extension: a message is posted and the rows set just
        // before are kept.
        tree.Execute(":MMEM:LOAD:LOSS AFT,\"" + PathOf("y.txt") + "\"");

        Assert.Equal("Wrong File Extension", InstrumentServiceProvider.GetService<IMessageService>().LastMessage);
        Assert.Equal(Rows(after, 2), after.Rows);
    }

    [Fact]
    public void CalDataRoundTripsThroughABinFile()
    {
        var cal = TestHost.Meas.Calibration;
        var stored = cal.HotPower;
        tree.Execute(":MMEM:NFIG:STOR:CAL \"" + PathOf("c.bin") + "\"");
        // The calibration is overwritten with a one-point set, so the load has something to
        // restore.
        cal.Set(new[] { 1e9 }, new[] { 1.0 }, new[] { 2.0 }, false);

        tree.Execute(":MMEMory:NFIGure:LOAD:CALibration \"" + PathOf("c.bin") + "\"");
        Assert.Equal(stored, cal.HotPower);
    }

    [Fact]
    public void BuildingTheGrammarTwiceAddsNoDuplicateNode()
    {
        // The constructor has already built both grammars, so these counts must equal those of a
        // single build.
        TestHost.App.CreateSaveDataGrammar(tree);
        TestHost.App.CreateRecallDataGrammar(tree);

        Assert.Equal(3, tree.FindNode(":MMEMory").Children.Count);
        Assert.Equal(4, tree.FindNode(":MMEMory:STORe").Children.Count);
        Assert.Equal(4, tree.FindNode(":MMEMory:LOAD").Children.Count);
        Assert.Single(tree.FindNode(":MMEMory:NFIGure:STORe").Children);
        Assert.Single(tree.FindNode(":MMEMory:NFIGure:LOAD").Children);
    }

    [Fact]
    public void MarkerYAnswersTheNoiseFigureAtTheMarkerFrequency()
    {
        var m = TestHost.Meas;
        new NoiseFigureMarkerScpiShim(m.DataDictionary, m.MarkerDataHandler).ConnectSpidermanStandard(tree);
        var r = m.Results[1];

        // The frequency is written in the round-trip format with the invariant culture, so the
        // parsed answer can be compared exactly.
        tree.Execute(":CALC:NFIG:MARK:X " + r.Frequency.ToString("R", CultureInfo.InvariantCulture));

        Assert.Equal(r.Frequency, double.Parse(tree.Execute(":CALCulate:NFIGure:MARKer:X?"), CultureInfo.InvariantCulture));
        Assert.Equal(r.NoiseFigureDb, double.Parse(tree.Execute(":CALC:NFIG:MARK:Y?"), CultureInfo.InvariantCulture));
    }
}
