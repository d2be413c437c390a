// Stand-in: the instrument framework's save/recall data types and system file locations.
using System;
using System.IO;

namespace Agilent.SA.Serialize
{
    [Flags]
    public enum DataContainerType
    {
        CalData = 4,
        LossTable = 0x100,
        TwoPortNetwork = 0x100,
        ENRTable = 0x200,
        EnrTable = 0x200,
        FreqList = 0x400,
        FrequencyList = 0x400,
        Limit = 0x800,
        LimitLine = 0x800,
        TraceData = 0x1000,
        MeasurementResult = 0x2000
    }

    public enum DeviceDataType
    {
        NoiseSource = 0
    }

    /// <summary>Writes or reads one kind of data file. A bad file: post a message, change nothing.</summary>
    public interface IDataSerializer
    {
        void Export(string fileName);
        void Import(string fileName);
    }

    public static class SaveRecallHelper
    {
        private static string s_systemDirectory =
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "InstrumentHost");

        /// <summary>The folder of the system files (created on first use).</summary>
        public static string SystemDirectory
        {
            get { Directory.CreateDirectory(s_systemDirectory); return s_systemDirectory; }
            set { s_systemDirectory = value; }
        }

        /// <summary>The older per-instrument power-on file name of an application.</summary>
        public static string GetBwcPonPersistentFile(string appName)
        {
            return appName + ".bwc.pon";
        }
    }
}
