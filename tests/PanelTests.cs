/*
 * Walks the Save and Recall soft-key menus for data export and import. After each choice it checks
 * which panel is current, which key is selected and what supplemental text a key carries. Each
 * test starts the host itself and stops it in finally, and reaches the key panels through the
 * host's static form. Press asserts that the label exists before clicking, so a missing key fails
 * with an assertion rather than a null dereference.
 */
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Agilent.SA.AppCommon;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements.NoiseFigure;
using Agilent.SA.NoiseFigure;
using Xunit;

/// <summary>The save/recall data panels driven through the host's keys.</summary>
public class PanelTests
{
    private static SoftPanelContainer Keys => TestHost.Form.SoftKeys;

    private static ISoftKeyInfo Press(string label)
    {
        ISoftKeyInfo key = Keys.FindKey(label);
        Assert.NotNull(key);
        key.PerformClick();
        return key;
    }

    [Fact]
    public void SaveDataLimit3ReturnsToExportPanelAndLabelsTheSaveMenu()
    {
        var form = TestHost.Start();
        try
        {
            form.SaveKey.PerformClick();
            Press("Data");
            Assert.IsType<NoiseFigureExportPanelInfo>(Keys.Current);
            Press("Limits");
            Assert.IsType<ExportLimitPanelInfo>(Keys.Current);
            // Picking a limit closes the limit panel and lands back on the export panel, where the
            // Limits key must be marked and must name the chosen limit.
            Press("Limit 3");

            Assert.IsType<NoiseFigureExportPanelInfo>(Keys.Current);
            ISoftKeyInfo limits = Keys.FindKey("Limits");
            Assert.Equal(SoftKeyStates.Selected, limits.KeyState);
            Assert.Equal("Limit 3", limits.SupplementalText);

            // Return steps up one level to the save panel, whose Data key now carries the chosen
            // category as its second supplemental text.
            form.ReturnKey.PerformClick();
            Assert.IsType<NoiseFigureSavePanelInfo>(Keys.Current);
            Assert.Equal("Limits", ((IBranchSoftKeyInfo)Keys.FindKey("Data")).SupplementalText2);
            // Single requires exactly one soft panel on screen, and the button drawn for Data must
            // show the label and the choice on two lines.
            Button shown = Keys.Controls.OfType<SoftPanel>().Single().Controls.OfType<Button>().First(b => b.Text.StartsWith("Data"));
            Assert.Equal("Data\nLimits", shown.Text);
        }
        finally { TestHost.Stop(); }
    }

    [Fact]
    public void RecallImportDataOpensTheImportPanelAndHidesTraceUpdate()
    {
        var form = TestHost.Start();
        try
        {
            form.RecallKey.PerformClick();
            Assert.IsType<RecallPanel>(Keys.Current);
            // The recall panel must not offer Trace Update.
            Assert.Null(Keys.FindKey("Trace Update"));
            Press("Import Data");
            Assert.IsType<NoiseFigureImportPanelInfo>(Keys.Current);
        }
        finally { TestHost.Stop(); }
    }

    [Fact]
    public void TablePanelsShownAgainAfterALimitWasPickedHighlightTheirOwnChoice()
    {
        var form = TestHost.Start();
        try
        {
            // The same sequence runs through Import Data and then Save Data, so both sides have
            // Cal Table and then Limit 2 picked.
            form.RecallKey.PerformClick();
            Press("Import Data");
            Press("ENR Table");
            Press("Cal Table");
            Press("Limits");
            Press("Limit 2");
            form.SaveKey.PerformClick();
            Press("Data");
            Press("ENR Table");
            Press("Cal Table");
            Press("Limits");
            Press("Limit 2");

            // Shown again by activation alone, without the branch key's click.
            Keys.SetContext(new ExportENRPanelInfo(Keys.DataDictionary).SoftPanel);
            // These are fresh panel instances, so a highlighted Cal Table cannot come from the
            // panels that were clicked, and picking a limit afterwards must not have cleared it.
            Assert.Equal(SoftKeyStates.Selected, Keys.FindKey("Cal Table").KeyState);
            Keys.SetContext(new ImportENRPanelInfo(Keys.DataDictionary).SoftPanel);
            Assert.Equal(SoftKeyStates.Selected, Keys.FindKey("Cal Table").KeyState);
            Keys.SetContext(new ImportLossPanelInfo(Keys.DataDictionary).SoftPanel);
            // No loss choice was made here, and the loss panel is expected to highlight Before
            // DUT.
            Assert.Equal(SoftKeyStates.Selected, Keys.FindKey("Before DUT").KeyState);
        }
        finally { TestHost.Stop(); }
    }

    [Fact]
    public void Export2FpUncertaintyKeyIsSelectedLabelledAndSavesTraceData()
    {
        var form = TestHost.Start();
        try
        {
            string file = Path.Combine(TestHost.NewDirectory(), "uncert.csv");
            // asked stays null unless the prompt runs, and Assert.True below needs the prompt to
            // have been called with save set to true.
            bool? asked = null;
            ((ISaveRecallUI)InstrumentServiceProvider.GetService<ISaveRecallService>()).FileNamePrompt = save => { asked = save; return file; };
            // Behind the 2FP licence check: the panel is built as the Save menu would build it.
            var panel = new NoiseFigureExport2FpPanelInfo(TestHost.Meas.DataDictionary);
            Keys.SetContext(panel.SoftPanel);

            Press("Uncertainty Results");
            Assert.IsType<ExportUncertaintyPanelInfo>(Keys.Current);
            Press("Int Cal");

            // Choosing Int Cal must return to the very panel instance set above, with Uncertainty
            // Results marked and naming Internal Cal.
            Assert.Same(panel, Keys.Current);
            ISoftKeyInfo uncert = Keys.FindKey("Uncertainty Results");
            Assert.Equal(SoftKeyStates.Selected, uncert.KeyState);
            Assert.Equal("Internal Cal", uncert.SupplementalText);

            Press("Save As...");
            Assert.True(asked);
            Assert.True(File.Exists(file));
        }
        finally { TestHost.Stop(); }
    }
}
