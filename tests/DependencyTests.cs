/*
 * Tests how the noise-figure measurement's settings depend on each other, driving them through the
 * measurement's data dictionary on a host started for each test. The tests cover enablement that
 * follows the DUT type and system downconverter, coupled adjustments such as forcing the frequency
 * context and clamping a loss value, values reset on recall, deferred resolving, receiver
 * frequencies for a downconverter, and the DUT setup restored at power-on. Run brackets most tests
 * with TestHost.Start and Stop. The power-on test manages its own host so it can restart on one
 * directory.
 */
using System;
using System.IO;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements.NoiseFigure;
using Agilent.SA.Serialize;
using Keysight.SA.Data;
using Xunit;
using DUT = Agilent.SA.Measurements.NoiseFigure.NoiseFigureEnums.DUTType;

public class DependencyTests
{
    /// <summary>
    /// Reads TestHost.Meas on every use, so after a restart it gives the new host's dictionary, not
    /// a stale one.
    /// </summary>
    private static IDataDictionary Dd => TestHost.Meas.DataDictionary;
    /// <summary>
    /// A direct cast: asking for the wrong parameter interface throws InvalidCastException, which
    /// fails the test.
    /// </summary>
    private static T P<T>(string key) => (T)Dd[key];
    private static bool Enabled(string key) => P<IParameter>(key).Enabled;

    /// <summary>
    /// Stop runs in finally, so a failed assertion still shuts the host down before the next test
    /// starts one.
    /// </summary>
    private static void Run(Action test)
    {
        TestHost.Start();
        try { test(); }
        finally { TestHost.Stop(); }
    }

    [Fact]
    public void SidebandSettingIsEnabledOnlyForItsDutKind() => Run(() =>
    {
        // Checks the state before any DUT type is written, so the assertions below see the change
        // each assignment makes.
        Assert.False(Enabled("DownconvSideband"));
        Dd["DUTType"] = DUT.Downconverter;
        Assert.True(Enabled("DownconvSideband"));
        Assert.False(Enabled("UpConvSideband"));
        Dd["DUTType"] = DUT.Upconverter;
        Assert.False(Enabled("DownconvSideband"));
        Assert.True(Enabled("UpConvSideband"));
        Assert.False(Enabled("SystDownConvSideband"));
        // At this point the DUT type is Upconverter. The system-downconverter sideband still turns
        // on, so it follows SysDownConv and not the DUT type.
        Dd["SysDownConv"] = true;
        Assert.True(Enabled("SystDownConvSideband"));
    });

    [Fact]
    public void LOModeIsEnabledOnlyForAConvertingDutOrTheSystemDownconverter() => Run(() =>
    {
        Assert.False(Enabled("LOFreqMode"));
        Dd["SysDownConv"] = true;
        Assert.True(Enabled("LOFreqMode"));
        // Clearing SysDownConv before choosing Upconverter shows that a converting DUT alone
        // enables the LO mode.
        Dd["SysDownConv"] = false;
        Dd["DUTType"] = DUT.Upconverter;
        Assert.True(Enabled("LOFreqMode"));
    });

    [Fact]
    public void ConvertingDutLeavesOnlyTheNoiseFigureContext() => Run(() =>
    {
        IEnumParameter context = P<IEnumParameter>("Context");
        // Spectrum is chosen first, so the assertion below shows that choosing a converting DUT
        // moves the context back to NoiseFigure.
        context.Value = FrequencyContext.Spectrum;
        Dd["DUTType"] = DUT.Downconverter;
        Assert.Equal(FrequencyContext.NoiseFigure, context.Value);
        Assert.False(context.Members[FrequencyContext.Spectrum].Enabled);
        Assert.False(context.Members[FrequencyContext.Pulse].Enabled);
        Dd["DUTType"] = DUT.Amplifier;
        // Going back to Amplifier enables Pulse again, so the disabling depends on the DUT kind
        // and lasts only while it applies.
        Assert.True(context.Members[FrequencyContext.Pulse].Enabled);
    });

    [Fact]
    public void FixedLossIsClampedToItsRangeWhenFixedCompensationIsChosen() => Run(() =>
    {
        IDoubleParameter loss = P<IDoubleParameter>(NameStrings.LossBeforeDUTFixedValue);
        // The value 50 is set before the maximum is lowered to 20. The test then expects 20 once
        // Fixed compensation is chosen.
        loss.Value = 50;
        loss.MaxValue = 20;
        Dd["LossCompBefore"] = NoiseFigureEnums.LossMode.Fixed;
        Assert.Equal(20, loss.Value);
    });

    [Fact]
    public void IclMethodPutsEnrUncertaintyAndSourceMatchBackOnRecall() => Run(() =>
    {
        IDoubleParameter enr = P<IDoubleParameter>("ENRUncertainty"), match = P<IDoubleParameter>("NoiseSourceMatch");
        // Both values are moved 0.3 off their defaults before saving. The test then expects recall
        // to bring back the defaults, not the saved values.
        enr.Value = enr.DefaultValue + 0.3;
        match.Value = match.DefaultValue + 0.3;
        IStateManager states = InstrumentServiceProvider.GetService<IStateManager>();
        string file = Path.Combine(SaveRecallHelper.SystemDirectory, "a.state");
        states.SaveState(file);
        states.RecallState(file);
        Assert.Equal(enr.DefaultValue, enr.Value);
        Assert.Equal(match.DefaultValue, match.Value);
    });

    [Fact]
    public void DeferResolveHoldsAdjustmentsBackUntilResolve() => Run(() =>
    {
        NFDependencyResolver resolver = TestHost.Meas.DependencyResolver;
        // While deferred, the two assignments below leave the sideband and LO mode disabled.
        // Resolve applies all the pending adjustments at once and ends the deferred state.
        resolver.DeferResolve();
        Dd["DUTType"] = DUT.Downconverter;
        Dd["SysDownConv"] = true;
        Assert.False(Enabled("DownconvSideband"));
        Assert.False(Enabled("LOFreqMode"));
        resolver.Resolve();
        Assert.False(resolver.IsDeferResolve);
        Assert.True(Enabled("DownconvSideband"));
        Assert.True(Enabled("LOFreqMode"));
        Assert.True(Enabled("SystDownConvSideband"));
    });

    [Fact]
    public void DownconverterIsMeasuredAtTheIntermediateFrequency() => Run(() =>
    {
        Dd["Start Frequency"] = 1e9;
        Dd["Stop Frequency"] = 2e9;
        // Three points over 1 to 2 GHz give 1, 1.5 and 2 GHz. With the LO at 5 GHz the receiver is
        // tuned to LO minus RF, that is 4, 3.5 and 3 GHz.
        Dd["Sweep Points"] = 3;
        Dd["DUTType"] = DUT.Downconverter;
        Dd["LOFrequency"] = 5e9;
        // Frequencies are checked only after a restart, which recomputes them from the settings
        // written above.
        TestHost.Meas.AbortAndRestart();
        NoiseFigureFrequencyResolver freqs = TestHost.Meas.NoiseFigureFrequencyResolver;
        Assert.Equal(new[] { 1e9, 1.5e9, 2e9 }, freqs.Frequencies);
        Assert.Equal(new[] { 4e9, 3.5e9, 3e9 }, freqs.ReceiverFrequencies);
        // In Variable LO mode every point is received at the same 100 MHz, whatever the RF
        // frequency.
        Dd["LOFreqMode"] = NoiseFigureEnums.LOMode.Variable;
        TestHost.Meas.AbortAndRestart();
        Assert.Equal(new[] { 100e6, 100e6, 100e6 }, freqs.ReceiverFrequencies);
    });

    [Fact]
    public void DutProfileIsRestoredAtPowerOn()
    {
        // A fresh directory keeps files from other tests out of this power-on restore.
        string dir = TestHost.NewDirectory();
        TestHost.Start(dir);
        try
        {
            Dd["DUTType"] = DUT.Downconverter;
            Dd["LOFrequency"] = 7e9;
            // Stop is called inside try so the files on disk can be changed between the two
            // starts. The finally block stops the second host.
            TestHost.Stop();
            // Without the application's power-on file only the DUT profile holds the setup.
            File.Delete(Path.Combine(dir, "NoiseFigure.pon"));
            TestHost.Start(dir);
            Assert.Equal(DUT.Downconverter, P<IEnumParameter>("DUTType").Value);
            Assert.Equal(7e9, P<IDoubleParameter>("LOFrequency").Value);
            Assert.True(Enabled("DownconvSideband"));
        }
        finally { TestHost.Stop(); }
    }
}
