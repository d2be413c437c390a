/*
 * Starts the host and checks that NFIG is the measurement, its view exists, it has swept results,
 * and the window is titled Noise Figure.
 */
using Xunit;

public class StartTests
{
    [Fact]
    public void StartShowsTheNoiseFigureMeasurementWithSweptResults()
    {
        var form = TestHost.Start();
        try
        {
            Assert.Equal("NFIG", TestHost.Meas.Name);
            Assert.NotNull(form.View.ActiveMeasurementView);
            Assert.NotEmpty(TestHost.Meas.Results);
            Assert.Equal("Noise Figure", form.Text);
        }
        finally { TestHost.Stop(); }
    }
}
