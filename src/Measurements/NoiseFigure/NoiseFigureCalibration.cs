using System;
using System.Linq;
using Agilent.SA.InstInterfaces;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>
    /// The calibration data: per cal point the receiver frequency and the receiver's hot and cold
    /// noise power with the DUT out of the path. It lives in array parameters, so state files and
    /// power-on persistents carry it.
    /// </summary>
    public class NoiseFigureCalibration
    {
        private readonly NoiseFigureMeasurement m_Meas;
        private readonly IArrayParameter m_Freqs, m_Hot, m_Cold;
        private readonly IBooleanParameter m_SysDownConv;

        public NoiseFigureCalibration(NoiseFigureMeasurement meas)
        {
            m_Meas = meas;
            IDataDictionary dd = meas.DataDictionary;
            m_Freqs = dd.SafeGet<IArrayParameter>(NameStrings.NoiseFigureCalPointFreq);
            m_Hot = dd.SafeGet<IArrayParameter>(NameStrings.NoiseFigureCalHotPower);
            m_Cold = dd.SafeGet<IArrayParameter>(NameStrings.NoiseFigureCalColdPower);
            m_SysDownConv = dd.SafeGet<IBooleanParameter>(NameStrings.NoiseFigureCalSystDownConv);
            IsSysDownconvParamsSaved = true;
        }

        /// <summary>False for cal data from an old state that did not record the system downconverter.</summary>
        public bool IsSysDownconvParamsSaved { get; set; }

        public double[] Frequencies { get { return Values(m_Freqs); } }
        public double[] HotPower { get { return Values(m_Hot); } }
        public double[] ColdPower { get { return Values(m_Cold); } }
        public bool SysDownConv { get { return m_SysDownConv.Value; } }

        /// <summary>Complete, measured, and taken with the current system downconverter setting.</summary>
        public bool IsValid
        {
            get
            {
                int n = m_Freqs.Value.Length;
                return n > 0 && m_Hot.Value.Length == n && m_Cold.Value.Length == n
                    && Frequencies.Concat(HotPower).Concat(ColdPower).All(v => !double.IsNaN(v))
                    && (!IsSysDownconvParamsSaved || SysDownConv == m_Meas.DataDictionary.SafeGet<IBooleanParameter>(NameStrings.SysDownConv).Value);
            }
        }

        /// <summary>Measures the receiver alone over the receiver frequency range.</summary>
        public void Calibrate()
        {
            INoiseReceiver rx = m_Meas.Receiver;
            m_Meas.NoiseFigureFrequencyResolver.Resolve();
            double[] rf = m_Meas.NoiseFigureFrequencyResolver.ReceiverFrequencies;
            int points = m_Meas.DataDictionary.SafeGet<IIntParameter>(NameStrings.NoiseFigureCalFreqPoints).Value;
            int steps = m_Meas.DataDictionary.SafeGet<IIntParameter>(NameStrings.NoiseFigureCalAttenSteps).Value;
            double lo = rf.Min(), hi = rf.Max();
            // The receiver has no attenuator to step, so each step repeats the frequency points.
            double[] freqs = Enumerable.Range(0, points * steps)
                .Select(i => points == 1 ? lo : lo + (hi - lo) * (i % points) / (points - 1)).ToArray();
            rx.DutInPath = false;
            double[] hot = freqs.Select(f => rx.MeasureNoisePower(f, true)).ToArray();
            double[] cold = freqs.Select(f => rx.MeasureNoisePower(f, false)).ToArray();
            rx.DutInPath = true;
            Set(freqs, hot, cold, m_Meas.DataDictionary.SafeGet<IBooleanParameter>(NameStrings.SysDownConv).Value);
        }

        public void Set(double[] freqs, double[] hot, double[] cold, bool sysDownConv)
        {
            m_SysDownConv.Value = sysDownConv;
            IsSysDownconvParamsSaved = true;
            m_Freqs.Value = freqs.Cast<object>().ToArray();
            m_Hot.Value = hot.Cast<object>().ToArray();
            m_Cold.Value = cold.Cast<object>().ToArray();
            m_Meas.SetNumCalPoints(freqs.Length);
            m_Meas.Restart(this, EventArgs.Empty);
        }

        /// <summary>n points, keeping the existing ones unless invalidate; new points are NaN (not measured).</summary>
        public void Resize(int n, bool invalidate)
        {
            foreach (IArrayParameter p in new[] { m_Freqs, m_Hot, m_Cold })
            {
                object[] old = p.Value;
                p.Value = Enumerable.Range(0, n).Select(i => !invalidate && i < old.Length ? old[i] : (object)double.NaN).ToArray();
            }
        }

        /// <summary>The receiver's hot and cold power at a frequency, interpolated between cal points.</summary>
        public void Lookup(double freq, out double hot, out double cold)
        {
            double[] f = Frequencies;
            hot = Table(f, HotPower).Interpolate(freq);
            cold = Table(f, ColdPower).Interpolate(freq);
        }

        private static NoiseFigureTable Table(double[] f, double[] v)
        {
            NoiseFigureTable t = new NoiseFigureTable("", 1);
            t.SetRows(f.Select((x, i) => new[] { x, v[i] }));
            return t;
        }

        private static double[] Values(IArrayParameter p)
        {
            return p.Value.Select(v => Convert.ToDouble(v)).ToArray();
        }
    }
}
