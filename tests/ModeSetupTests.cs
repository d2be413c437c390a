/*
 * Drives the noise figure main form through its Mode Setup, Save and soft keys, and checks the
 * forms, parameters and saved files that each key leads to. xUnit builds a new instance for every
 * test, so the field initializer starts a fresh host each time and Dispose stops it. The helpers
 * find soft keys by label, form controls by name and parameters in the measurement's data
 * dictionary.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Agilent.SA.AppCommon;
using Agilent.SA.Application.Controls;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements.NoiseFigure;
using Agilent.SA.NoiseFigure;
using Agilent.SA.Types;
using Keysight.SA.Data;
using Xunit;

public class ModeSetupTests : IDisposable
{
    private readonly NoiseFigureMainForm m_Form = TestHost.Start();

    public void Dispose() { TestHost.Stop(); }

    /// <summary>
    /// Soft key labels may hold line breaks for two-line keys, so they are flattened to spaces
    /// before the lookup; "A\nB" is looked up as "A B".
    /// </summary>
    private ISoftKeyInfo Key(string label) { return m_Form.SoftKeys.FindKey(label.Replace('\n', ' ')); }

    /// <summary>
    /// The named key is looked up among the keys that the Mode Setup press puts on screen, so that
    /// press has to come first.
    /// </summary>
    private void ModeSetup(string key)
    {
        m_Form.ModeSetupKey.PerformClick();
        Key(key).PerformClick();
    }

    private MeasurementViewContainer View { get { return m_Form.View.ActiveMeasurementView; } }

    /// <summary>
    /// Searches every descendant and takes the first match; with no match the indexing throws, so
    /// the test fails at the lookup.
    /// </summary>
    private static T Find<T>(Control parent, string name) where T : Control
    {
        return (T)parent.Controls.Find(name, true)[0];
    }

    private static IParameter Param(string key) { return (IParameter)TestHost.Meas.DataDictionary[key]; }

    [Fact]
    public void DutSetupFormWritesTheDutAndDoneReturnsToTheResults()
    {
        ModeSetup(SoftpanelResources.DutSetup);
        Assert.Equal("DUT Setup", View.CurrentView.Name);
        ComboBox sideband = Find<ComboBox>(View.CurrentView, "Downconverter Sideband");
        // The sideband choice starts disabled, and picking Downconverter in the DUT box must both
        // write DUTType and enable it.
        Assert.False(sideband.Enabled);
        Find<ComboBox>(View.CurrentView, "DUT").SelectedItem = NoiseFigureEnums.DUTType.Downconverter;
        Assert.Equal(NoiseFigureEnums.DUTType.Downconverter, Param("DUTType").BoxedValue);
        Assert.True(sideband.Enabled);
        // Done leaves the form and shows the measurement's default view again.
        Find<Button>(View.CurrentView, "Done").PerformClick();
        Assert.Same(View.DefaultView, View.CurrentView);
    }

    [Fact]
    public void ExternalLoSetupShowsTheLoFormAndKeysThatSetTheLoMode()
    {
        ModeSetup(SoftpanelResources.ExtLoSetup);
        Assert.IsType<MultiExtLOConfigPanelInfo>(m_Form.SoftKeys.Current);
        Assert.Equal("External LO Setup", View.CurrentView.Name);
        // After one press, the soft key, the LOFreqMode parameter and the form's LO Mode box must
        // all agree.
        Key("Variable").PerformClick();
        Assert.Equal(NoiseFigureEnums.LOMode.Variable, Param("LOFreqMode").BoxedValue);
        Assert.Equal(SoftKeyStates.Selected, Key("Variable").KeyState);
        Assert.Equal(NoiseFigureEnums.LOMode.Variable, Find<ComboBox>(View.CurrentView, "LO Mode").SelectedItem);
        // After Done closes the form, the LO Setup Form key must reopen it.
        Find<Button>(View.CurrentView, "Done").PerformClick();
        Key("LO Setup Form").PerformClick();
        Assert.Equal("External LO Setup", View.CurrentView.Name);
    }

    [Fact]
    public void UncertaintyCalculatorRecomputesWhenAnInputChanges()
    {
        ModeSetup(SoftpanelResources.UncertaintyCalculator);
        Label result = Find<Label>(View.CurrentView, "NF Uncertainty");
        string before = result.Text;
        // Setting the gain must redraw the label. The expected text is rebuilt from the live ENR
        // uncertainty and source match with that gain of 5, formatted to two decimals between a
        // plus-minus sign and " dB".
        Find<NumericUpDown>(View.CurrentView, "DUT Gain (dB)").Value = 5;
        double enr = (double)Param("ENRUncertainty").BoxedValue, match = (double)Param("NoiseSourceMatch").BoxedValue;
        Assert.Equal("\u00B1" + NoiseFigureUncertainty.Compute(enr, match, 3, 5, 10, 0.05, 0.17).ToString("F2") + " dB", result.Text);
        Assert.NotEqual(before, result.Text);
    }

    [Fact]
    public void AdvancedStepsThePeriodicTimerOffsetWithinTenSeconds()
    {
        ModeSetup(SoftpanelResources.Advanced);
        ITimeParameter offset = (ITimeParameter)TestHost.App.DataDictionary["Periodic Timer Offset MUI Save"];
        // The up key's label shows the current offset, so it is rebuilt from offset.Value before
        // each press. Ending at 10 after eleven presses shows the offset is held at 10 s: from a
        // start at 0, the tenth press reaches 10 and the eleventh changes nothing.
        for (int i = 0; i < 11; i++)
            Key("Offset Up " + offset.Value + " s").PerformClick();
        Assert.Equal(10, offset.Value);
        Key("Offset Down 10 s").PerformClick();
        Assert.Equal(9, offset.Value);
        Key("Offset Reset").PerformClick();
        Assert.Equal(0, offset.Value);
    }

    [Fact]
    public void ModeSetupPanelIsBuiltWithoutArguments()
    {
        // The panel must still build its soft panel when the second argument is null.
        var panel = new ModeSetupPanelInfo(TestHost.Meas.DataDictionary, null);
        Assert.NotNull(panel.SoftPanel);
    }

    [Fact]
    public void RestoreModeDefaultsPresetsOnlyWhenConfirmed()
    {
        // ConfirmPrompt is static and shared by all keys, so the original delegate is kept and put
        // back in finally, even when an assertion fails.
        Func<string, string, bool> ask = SoftKeyInfo.ConfirmPrompt;
        IParameter dut = Param("DUTType");
        try
        {
            dut.BoxedValue = NoiseFigureEnums.DUTType.Upconverter;
            m_Form.ModeSetupKey.PerformClick();
            SoftKeyInfo.ConfirmPrompt = (caption, message) => false;
            // With the prompt declined, the preset must not run and the Upconverter set above
            // stays.
            Key(SoftpanelResources.RestoreModeDefaults).PerformClick();
            Assert.Equal(NoiseFigureEnums.DUTType.Upconverter, dut.BoxedValue);
            SoftKeyInfo.ConfirmPrompt = (caption, message) => true;
            // Once the prompt is confirmed, the mode defaults apply and DUTType returns to
            // Amplifier.
            Key(SoftpanelResources.RestoreModeDefaults).PerformClick();
            Assert.Equal(NoiseFigureEnums.DUTType.Amplifier, dut.BoxedValue);
        }
        finally { SoftKeyInfo.ConfirmPrompt = ask; }
    }

    [Fact]
    public void SaveTraceStateFromTraceAllSavesTheStateWithAllTraces()
    {
        // The file name prompt is replaced so that Save As writes to this temporary path without a
        // dialog.
        string file = Path.Combine(TestHost.NewDirectory(), "trace.state");
        ((ISaveRecallUI)InstrumentServiceProvider.GetService<ISaveRecallService>()).FileNamePrompt = save => file;
        m_Form.SaveKey.PerformClick();
        Key("Trace + State").PerformClick();
        NoiseFigureSaveTracePanelInfo panel = (NoiseFigureSaveTracePanelInfo)m_Form.SoftKeys.Current;
        BranchButton fromTrace = Find<BranchButton>(panel, "m_fromTrace");
        // The From Trace branch opens a panel offering Trace 1, Trace 2 and All.
        fromTrace.PerformClick();
        FromNoiseFigureTracePanel traces = (FromNoiseFigureTracePanel)m_Form.SoftKeys.Current;
        Assert.Equal(new[] { "Trace 1", "Trace 2", "All" }, new[] { traces.Trace1.LabelText1, traces.Trace2.LabelText1, traces.Trace3.LabelText1 });
        // Choosing All goes back to the same save panel and shows All under the branch key.
        traces.Trace3.PerformClick();
        Assert.Same(panel, m_Form.SoftKeys.Current);
        Assert.Equal("All", fromTrace.SupplementalText);
        Find<Button>(panel, "m_saveAs").PerformClick();
        // The saved state is a BinaryFormatter-serialized Hashtable whose TraceSave entry must
        // hold TRACE_ALL.
        using (FileStream stream = File.OpenRead(file))
            Assert.Equal(TraceWAll.TRACE_ALL, ((Hashtable)new BinaryFormatter().Deserialize(stream))["TraceSave"]);
    }
}
