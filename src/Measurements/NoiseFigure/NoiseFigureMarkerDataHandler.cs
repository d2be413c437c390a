using System;
using System.Linq;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>The measurement's marker: its frequency and the result at it.</summary>
    public class NoiseFigureMarkerDataHandler
    {
        private readonly NoiseFigureMeasurement m_Meas;

        public NoiseFigureMarkerDataHandler(NoiseFigureMeasurement meas)
        {
            m_Meas = meas;
        }

        public double Frequency { get; set; }

        /// <summary>The result at the point nearest the marker frequency; null before a sweep.</summary>
        public NoiseFigureResult ResultAtMarker
        {
            get { return m_Meas.Results.OrderBy(r => Math.Abs(r.Frequency - Frequency)).FirstOrDefault(); }
        }
    }
}
