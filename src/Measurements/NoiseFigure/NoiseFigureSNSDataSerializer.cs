using System.Collections.Generic;
using Agilent.SA.Serialize;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>
    /// The smart noise source's device data (container 0x10000): its ENR rows, kept in the
    /// measurement's meas ENR table, as a CSV file.
    /// </summary>
    public class NoiseFigureSNSDataSerializer : IDataSerializer
    {
        private readonly string m_ScpiName;
        private readonly IDataDictionary m_Dictionary;

        public NoiseFigureSNSDataSerializer(string scpiName, IDataDictionary dd)
        {
            m_ScpiName = scpiName;
            m_Dictionary = dd;
        }

        private NoiseFigureTable Table
        {
            get { return m_Dictionary.SafeGet<NoiseFigureTable>(NameStrings.EnrMeasTable); }
        }

        public void Export(string fileName)
        {
            NoiseFigureCsv.Write(fileName, m_ScpiName + " Smart Noise Source ENR", Table.Rows);
        }

        public void Import(string fileName)
        {
            List<double[]> rows = NoiseFigureCsv.Read(fileName, 1);
            if (rows != null)
                Table.SetRows(rows);
        }
    }
}
