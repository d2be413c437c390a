using System.Linq;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>The smart noise source on the receiver: whether one is attached, and its ENR table.</summary>
    public class NoiseFigureSNS
    {
        private readonly NoiseFigureMeasurement m_Meas;

        public NoiseFigureSNS(NoiseFigureMeasurement meas)
        {
            m_Meas = meas;
        }

        public bool SNSAttached
        {
            get { return m_Meas.Receiver.SmartNoiseSourceAttached; }
        }

        /// <summary>Copies the attached source's ENR rows into the meas ENR table.</summary>
        public void ReadENR()
        {
            m_Meas.EnrMeasTable.SetRows(m_Meas.Receiver.SmartNoiseSourceEnr.Select(r => (double[])r.Clone()));
        }
    }
}
