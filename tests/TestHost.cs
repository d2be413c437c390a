using System;
using System.IO;
using System.Windows.Forms;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements.NoiseFigure;
using Agilent.SA.NoiseFigure;
using Agilent.SA.Serialize;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the noise figure mode the way the program does: its main form, shown.</summary>
internal static class TestHost
{
    public static NoiseFigureMainForm Form { get; private set; }
    public static NoiseFigureApplication App => (NoiseFigureApplication)Form.App;
    public static NoiseFigureMeasurement Meas => (NoiseFigureMeasurement)App.GetMeasurement("NFIG");

    /// <summary>Opens the window with fresh services; a null directory means a new temporary one.</summary>
    public static NoiseFigureMainForm Start(string systemDirectory = null)
    {
        Stop();
        InstrumentServiceProvider.Clear();
        SaveRecallHelper.SystemDirectory = systemDirectory ?? NewDirectory();
        Form = new NoiseFigureMainForm();
        Form.Show();
        Application.DoEvents();
        return Form;
    }

    public static string NewDirectory()
    {
        string dir = Path.Combine(Path.GetTempPath(), "nf-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    public static void Stop()
    {
        if (Form == null) return;
        Form.Close();
        Form.Dispose();
        Form = null;
    }
}
