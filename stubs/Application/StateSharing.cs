// Stand-in: the framework's parameter sharing between a measurement and its application.
using System.Collections;

namespace Agilent.SA.Application.Data
{
    public class SharingInfo
    {
        // The sharing options are not used by this stand-in: every shared key is the same object in both dictionaries.
        public SharingInfo(string name, object value, bool shareState, bool shareValue) { }
    }
}

namespace Agilent.SA.Application.Utilities
{
    public static class StateSharing
    {
        /// <summary>Puts the measurement's parameter object for each key of the table into the application's dictionary.</summary>
        public static void Configure(ApplicationBase app, Hashtable table)
        {
            foreach (string key in table.Keys)
                foreach (IMeasurement m in app.Measurements)
                    if (m.DataDictionary.Contains(key))
                        app.DataDictionary.Add(key, m.DataDictionary[key]);
        }
    }
}
