// Stand-in: the analyzer's noise receiver with a noise source and a simulated DUT (kTB arithmetic).
using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.SA.InstInterfaces
{
    public interface INoiseReceiver
    {
        string Version { get; }
        /// <summary>Noise power in watts at the receiver, noise source on (hot) or off (cold).</summary>
        double MeasureNoisePower(double frequencyHz, bool sourceOn);
        /// <summary>False while calibrating (the receiver alone).</summary>
        bool DutInPath { get; set; }
        bool SmartNoiseSourceAttached { get; }
        /// <summary>The attached source's ENR table, rows {freqHz, enrDb}.</summary>
        IList<double[]> SmartNoiseSourceEnr { get; }
    }

    public class NoiseReceiver : INoiseReceiver
    {
        private const double Boltzmann = 1.380649e-23;

        public string Version => "Receiver stand-in 1.0";
        public bool DutInPath { get; set; } = true;
        private const double ReceiverNoiseFigureDb = 12, ReceiverGainDb = 0, BandwidthHz = 4e6, T0 = 290;
        /// <summary>The source's true ENR, flat over frequency.</summary>
        private const double SourceEnrDb = 15;

        /// <summary>A smart noise source is connected.</summary>
        public bool SmartNoiseSourceAttached => true;
        public double DutGainDb { get; set; } = 20;
        public double DutNoiseFigureDb { get; set; } = 3;

        public IList<double[]> SmartNoiseSourceEnr =>
            new[] { 10e6, 1e9, 2e9, 3e9 }.Select(f => new[] { f, SourceEnrDb }).ToList();

        public double MeasureNoisePower(double frequencyHz, bool sourceOn)
        {
            double tSource = sourceOn ? T0 * (1 + Linear(SourceEnrDb)) : T0;
            double gRx = Linear(ReceiverGainDb);
            double tRx = T0 * (Linear(ReceiverNoiseFigureDb) - 1);
            if (!DutInPath)
                return Boltzmann * BandwidthHz * gRx * (tSource + tRx);
            double gDut = Linear(DutGainDb);
            double tDut = T0 * (Linear(DutNoiseFigureDb) - 1);
            return Boltzmann * BandwidthHz * gDut * gRx * (tSource + tDut + tRx / gDut);
        }

        private static double Linear(double db)
        {
            return Math.Pow(10, db / 10);
        }
    }
}
