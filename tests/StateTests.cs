/*
 * Exercises mode preset, state save and recall, and the persistent .pon file through the state
 * manager and message service. Saved states are BinaryFormatter Hashtables nested by mode, then
 * measurement, then parameter. SaveAndRead and Write let a test strip entries, as in an older or
 * partial file, before recalling it. The persistent tests restart the host on one directory, since
 * the .pon path follows the system directory that Start sets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements.NoiseFigure;
using Agilent.SA.Serialize;
using Keysight.SA.Data;
using Xunit;

public class StateTests
{
    private static IDataDictionary Dd => TestHost.Meas.DataDictionary;
    private static T Param<T>(string key) => (T)Dd[key];
    private static string PonFile => Path.Combine(SaveRecallHelper.SystemDirectory, "NoiseFigure.pon");

    private static Hashtable SaveAndRead(string file)
    {
        InstrumentServiceProvider.GetService<IStateManager>().SaveState(file);
        using (var s = File.OpenRead(file)) return (Hashtable)new BinaryFormatter().Deserialize(s);
    }

    private static void Write(string file, Hashtable state)
    {
        using (var s = File.Create(file)) new BinaryFormatter().Serialize(s, state);
    }

    [Fact]
    public void ModePresetRestoresPresetParametersThenValidates()
    {
        var form = TestHost.Start();
        try
        {
            Dd["Start Frequency"] = 4e9;                           // above the stop frequency
            TestHost.Meas.EnrMeasTable.SetRows(new double[0][]);   // tables are not preset
            var messages = new List<string>();
            var service = InstrumentServiceProvider.GetService<IMessageService>();
            // Each post records LastMessage at that moment, so the list holds every message in
            // order.
            service.MessagePosted += (s, e) => messages.Add(service.LastMessage);

            form.ModePresetKey.PerformClick();

            // Start Frequency comes back as 10e6, and the empty ENR table is the only thing
            // reported, because the check runs on the preset values.
            Assert.Equal(10e6, Param<IDoubleParameter>("Start Frequency").Value);
            Assert.Equal(new[] { "ENR table has no entries" }, messages);
        }
        finally { TestHost.Stop(); }
    }

    [Fact]
    public void RecalledStateRestoresParametersAndRestartsTheMeasurement()
    {
        TestHost.Start();
        try
        {
            string file = Path.Combine(SaveRecallHelper.SystemDirectory, "a.state");
            var states = InstrumentServiceProvider.GetService<IStateManager>();
            // The state is saved while sweep points are 11 and then changed, so the recall has to
            // restore them.
            states.SaveState(file);
            Dd["Sweep Points"] = 21;
            var before = TestHost.Meas.Results;

            states.RecallState(file);

            Assert.Equal(11, Param<IIntParameter>("Sweep Points").Value);
            // After the recall the measurement must have left recalling and built a new result
            // list with one entry per restored sweep point.
            Assert.False(TestHost.Meas.Recalling);
            Assert.NotSame(before, TestHost.Meas.Results);
            Assert.Equal(11, TestHost.Meas.Results.Count);
        }
        finally { TestHost.Stop(); }
    }

    [Fact]
    public void OldStateWithoutAutoPreampTurnsAutoPreampOff()
    {
        TestHost.Start();
        try
        {
            string file = Path.Combine(SaveRecallHelper.SystemDirectory, "old.state");
            // state["NoiseFigure"]["NFIG"] holds the measurement's entries; removing the auto
            // preamp key makes the file lack it, as an older state would.
            Hashtable state = SaveAndRead(file);
            ((Hashtable)((Hashtable)state["NoiseFigure"])["NFIG"]).Remove("Internal Preamp Auto");
            Write(file, state);

            InstrumentServiceProvider.GetService<IStateManager>().RecallState(file);

            // A state without the key must leave auto preamp off.
            Assert.False(Param<IBooleanParameter>("Internal Preamp Auto").Value);
        }
        finally { TestHost.Stop(); }
    }

    [Fact]
    public void StateWithoutCalPointFrequenciesOrNfigTableIsRecalled()
    {
        TestHost.Start();
        try
        {
            string file = Path.Combine(SaveRecallHelper.SystemDirectory, "partial.state");
            Hashtable state = SaveAndRead(file);
            ((Hashtable)((Hashtable)state["NoiseFigure"])["NFIG"]).Remove(NameStrings.NoiseFigureCalPointFreq);
            // With the cal point frequencies removed, the rest still loads, so sweep points return
            // to 11.
            Write(file, state);
            Dd["Sweep Points"] = 21;
            var states = InstrumentServiceProvider.GetService<IStateManager>();

            states.RecallState(file);
            Assert.Equal(11, Param<IIntParameter>("Sweep Points").Value);
            Assert.False(TestHost.Meas.Recalling);

            ((Hashtable)state["NoiseFigure"]).Remove("NFIG");
            // With the whole NFIG entry removed, the recall must still finish and clear Recalling.
            Write(file, state);
            states.RecallState(file);
            Assert.False(TestHost.Meas.Recalling);
        }
        finally { TestHost.Stop(); }
    }

    [Fact]
    public void ChangedPersistentIsSavedAtStopLoadedAtStartAndOldFileMigrated()
    {
        string dir = TestHost.NewDirectory();
        TestHost.Start(dir);
        // Changing a persistent parameter is what makes Stop write the .pon file.
        Dd[NameStrings.NoiseFigureCalFreqPoints] = 5;
        TestHost.Stop();
        Assert.True(File.Exists(PonFile));

        // Restarting on the same directory reads the file back, and the number of cal points must
        // follow the loaded frequency points.
        TestHost.Start(dir);
        Assert.Equal(5, Param<IIntParameter>(NameStrings.NoiseFigureCalFreqPoints).Value);
        Assert.Equal(5, Param<IIntParameter>(NameStrings.NumCalPoints).Value);   // cal points recomputed
        TestHost.Stop();

        // The file is renamed to the older persistent name; the next start must read it, delete it
        // and write the current .pon.
        string old = Path.Combine(dir, SaveRecallHelper.GetBwcPonPersistentFile("NoiseFigure"));
        File.Move(PonFile, old);
        TestHost.Start(dir);
        try
        {
            Assert.Equal(5, Param<IIntParameter>(NameStrings.NoiseFigureCalFreqPoints).Value);
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(PonFile));
        }
        finally { TestHost.Stop(); }
    }

    [Fact]
    public void NothingIsSavedAtStopWhenNoPersistentChanged()
    {
        TestHost.Start();
        // The path is taken while the host runs; with no persistent value changed, Stop must not
        // create the file.
        string file = PonFile;
        TestHost.Stop();
        Assert.False(File.Exists(file));
    }
}
