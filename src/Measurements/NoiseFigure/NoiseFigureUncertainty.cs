using System;

namespace Agilent.SA.Measurements.NoiseFigure
{
    public static class NoiseFigureUncertainty
    {
        /// <summary>
        /// The DUT noise figure uncertainty in dB: the root sum of squares of each input's
        /// uncertainty times the sensitivity of the second-stage corrected noise figure to it.
        /// </summary>
        public static double Compute(double enrUncertaintyDb, double sourceMatchVswr, double dutNoiseFigureDb, double dutGainDb,
            double instrumentNoiseFigureDb, double instrumentNfUncertaintyDb, double instrumentGainUncertaintyDb)
        {
            double f1 = Linear(dutNoiseFigureDb), g1 = Linear(dutGainDb), f2 = Linear(instrumentNoiseFigureDb);
            double f12 = f1 + (f2 - 1) / g1;
            // Source mismatch, against an input matched as well as the source, adds to the ENR uncertainty.
            double gamma = (sourceMatchVswr - 1) / (sourceMatchVswr + 1);
            double mismatchDb = 20 * Math.Log10(1 + gamma * gamma);
            double enrDb = Math.Sqrt(enrUncertaintyDb * enrUncertaintyDb + mismatchDb * mismatchDb);
            double system = f12 / f1 * instrumentNfUncertaintyDb;
            double receiver = f2 / (f1 * g1) * instrumentNfUncertaintyDb;
            double gain = (f2 - 1) / (f1 * g1) * instrumentGainUncertaintyDb;
            double enr = (f12 / f1 - f2 / (f1 * g1)) * enrDb;
            return Math.Sqrt(system * system + receiver * receiver + gain * gain + enr * enr);
        }

        private static double Linear(double db)
        {
            return Math.Pow(10, db / 10);
        }
    }
}
