using System;
using System.Linq;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>
    /// Computes the measurement's frequency points (the DUT's input frequencies) and the
    /// frequencies the receiver measures at (the DUT's output).
    /// </summary>
    public class NoiseFigureFrequencyResolver
    {
        private readonly NoiseFigureMeasurement m_Meas;

        public NoiseFigureFrequencyResolver(NoiseFigureMeasurement meas)
        {
            m_Meas = meas;
        }

        public double[] Frequencies { get; private set; }

        public double[] ReceiverFrequencies { get; private set; }

        public void Resolve()
        {
            IDataDictionary dd = m_Meas.DataDictionary;
            if ((NoiseFigureEnums.FreqMode)dd.SafeGet<IEnumParameter>("FreqMode").Value == NoiseFigureEnums.FreqMode.List)
            {
                Frequencies = m_Meas.FrequencyListTable.Rows.Select(row => row[0]).ToArray();
            }
            else
            {
                double start = dd.SafeGet<IDoubleParameter>("Start Frequency").Value;
                double stop = dd.SafeGet<IDoubleParameter>("Stop Frequency").Value;
                int points = dd.SafeGet<IIntParameter>("Sweep Points").Value;
                Frequencies = Enumerable.Range(0, points)
                    .Select(i => points == 1 ? start : start + (stop - start) * i / (points - 1)).ToArray();
            }
            ReceiverFrequencies = Frequencies.Select(ReceiverFrequency).ToArray();
        }

        private double ReceiverFrequency(double f)
        {
            IDataDictionary dd = m_Meas.DataDictionary;
            NoiseFigureEnums.DUTType dut = (NoiseFigureEnums.DUTType)dd.SafeGet<IEnumParameter>("DUTType").Value;
            if (dut == NoiseFigureEnums.DUTType.Amplifier)
                return f;
            // A variable LO tracks the input so that the output stays at the fixed IF.
            if ((NoiseFigureEnums.LOMode)dd.SafeGet<IEnumParameter>("LOFreqMode").Value == NoiseFigureEnums.LOMode.Variable)
                return dd.SafeGet<IDoubleParameter>("IFFrequency").Value;
            double lo = dd.SafeGet<IDoubleParameter>("LOFrequency").Value;
            if (dut == NoiseFigureEnums.DUTType.Upconverter)
            {
                // LSB: the output is below the LO; USB and DSB take the upper product.
                NoiseFigureEnums.SideBand up = (NoiseFigureEnums.SideBand)dd.SafeGet<IEnumParameter>("UpConvSideband").Value;
                return up == NoiseFigureEnums.SideBand.LSB ? lo - f : f + lo;
            }
            // The sideband says on which side of the LO the input lies; DSB takes either.
            switch ((NoiseFigureEnums.SideBand)dd.SafeGet<IEnumParameter>("DownconvSideband").Value)
            {
                case NoiseFigureEnums.SideBand.LSB: return lo - f;
                case NoiseFigureEnums.SideBand.USB: return f - lo;
                default: return Math.Abs(f - lo);
            }
        }
    }
}
