/*
 * Checks that a host with no licence leaves the strip chart, 2FP and new-uncertainty flags off and
 * has no :MMEMory SCPI node. It then sets the flags and AFPLicense in the platform database on,
 * sends a licence-change notification for NoiseFigure, and expects all of them to be recomputed
 * back to false.
 */
using System.Collections;
using System.Diagnostics;
using System.Threading;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.Measurements.NoiseFigure;
using Keysight.SA.Data;
using Xunit;

public class LicenceTests
{
    private static readonly string[] Flags = { NameStrings.StripChartViewEnabled, NameStrings.NF2FPLicense, NameStrings.EnableNewUncertCalc };

    [Fact]
    public void RefusedLicenceKeepsFeaturesOffAndAChangeNotificationRecomputesThem()
    {
        TestHost.Start();
        try
        {
            IDataDictionary dd = TestHost.App.DataDictionary;
            foreach (string key in Flags)
                Assert.False(dd.SafeGet<IBooleanParameter>(key).Value, key);
            Assert.Null(TestHost.Form.Scpi.FindNode(":MMEMory"));

            // Flags left on (as after a lost licence): the notification must switch them off.
            var platform = dd.SafeGet<Hashtable>("PlatformDatabase");
            platform["AFPLicense"] = true;
            foreach (string key in Flags)
                dd.SafeGet<IBooleanParameter>(key).Value = true;

            LicenseHandlerHelper.NotifyLicenseChanged("NoiseFigure");

            var watch = Stopwatch.StartNew();
            // Polls every 20 ms for up to 5 seconds until the last flag turns off, so a
            // recomputation that finishes after the call still passes. On timeout the assertions
            // below fail.
            while (dd.SafeGet<IBooleanParameter>(NameStrings.EnableNewUncertCalc).Value && watch.ElapsedMilliseconds < 5000)
                Thread.Sleep(20);
            foreach (string key in Flags)
                Assert.False(dd.SafeGet<IBooleanParameter>(key).Value, key);
            Assert.Equal(false, platform["AFPLicense"]);
        }
        finally { TestHost.Stop(); }
    }
}
