using System;
using System.Collections.Generic;
using System.Linq;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>A frequency table: each row is {frequency Hz, values...}, kept in frequency order.</summary>
    public class NoiseFigureTable
    {
        public NoiseFigureTable(string name, int valueCount)
        {
            Name = name;
            ValueCount = valueCount;
            Rows = new List<double[]>();
        }

        public string Name { get; private set; }
        public int ValueCount { get; private set; }
        public List<double[]> Rows { get; private set; }
        public event EventHandler Changed;

        public void SetRows(IEnumerable<double[]> rows)
        {
            Rows = rows.OrderBy(r => r[0]).ToList();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>The first value at a frequency, linear between rows and held past the ends; NaN when empty.</summary>
        public double Interpolate(double freq)
        {
            if (Rows.Count == 0) return double.NaN;
            int i = Rows.FindIndex(r => r[0] >= freq);
            if (i < 0) return Rows[Rows.Count - 1][1];
            if (i == 0 || Rows[i][0] == freq) return Rows[i][1];
            double[] a = Rows[i - 1], b = Rows[i];
            return a[1] + (b[1] - a[1]) * (freq - a[0]) / (b[0] - a[0]);
        }
    }

    public class NoiseFigureResult
    {
        public double Frequency { get; set; }
        public double NoiseFigureDb { get; set; }
        public double GainDb { get; set; }
    }
}
