/*
 * Mirrors the eight DUT setup parameters into a binary-serialized hashtable file in the system
 * directory. Every change to any of them rewrites the whole file, and LoadPonPersistents writes
 * the stored values back at power on. Saving stays off until that load has run, so start-up values
 * never replace the saved profile.
 */
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Agilent.SA.Serialize;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>
    /// Keeps the DUT setup in a persistent file, written on each change and restored at power on.
    /// </summary>
    public class NoiseFigureDutProfileManager
    {
        private static readonly string[] DutKeys = { "DUTType", "LOFreqMode", "LOFrequency", "IFFrequency",
            "DownconvSideband", "UpConvSideband", "SystDownConvSideband", "SysDownConv" };

        private readonly NoiseFigureMeasurement m_Meas;
        // Changes made before the profile is restored (start-up) must not overwrite it.
        private bool m_Loaded;

        public NoiseFigureDutProfileManager(NoiseFigureMeasurement meas)
        {
            m_Meas = meas;
            foreach (string key in DutKeys)
                ((IParameter)meas.DataDictionary[key]).ValueChanged += (s, e) => { if (m_Loaded) Save(); };
        }

        private static string FileName
        {
            get { return Path.Combine(SaveRecallHelper.SystemDirectory, "NoiseFigureDutProfile.bin"); }
        }

        public void Save()
        {
            Hashtable profile = new Hashtable();
            foreach (string key in DutKeys)
                profile[key] = ((IParameter)m_Meas.DataDictionary[key]).BoxedValue;
            using (FileStream stream = File.Create(FileName))
                new BinaryFormatter().Serialize(stream, profile);
        }

        /// <summary>
        /// Every entry in the file is written back through the data dictionary, whether or not it
        /// is in DutKeys. The ValueChanged events this raises do not save, because m_Loaded is
        /// still false. With no file, the current values stay and saving is enabled anyway.
        /// </summary>
        public void LoadPonPersistents()
        {
            if (File.Exists(FileName))
            {
                Hashtable profile;
                using (FileStream stream = File.OpenRead(FileName))
                    profile = (Hashtable)new BinaryFormatter().Deserialize(stream);
                foreach (DictionaryEntry entry in profile)
                    m_Meas.DataDictionary[(string)entry.Key] = entry.Value;
            }
            m_Loaded = true;
        }
    }
}
