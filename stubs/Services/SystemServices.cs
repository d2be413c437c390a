// Stand-in: the instrument's message line and system data (platform facts, trace save choice).
using System;
using System.Collections;
using Agilent.SA.Types;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;

namespace Agilent.SA.InstInterfaces
{
    public class MessageService : IMessageService
    {
        public string LastMessage { get; private set; }

        /// <summary>Raised for each posted message (the host shows it on its status line).</summary>
        public event EventHandler MessagePosted;

        public void PostErrorMsg(ScpiStatusNumber n, string msg)
        {
            LastMessage = msg;
            MessagePosted?.Invoke(this, EventArgs.Empty);
        }
    }

    public class SystemDataService : ISystemDataService
    {
        public SystemDataService()
        {
            var platform = new Hashtable();
            platform["Model"] = "Signal analyzer stand-in";
            platform["AFPLicense"] = false;
            DataDictionary.Add("PlatformDatabase", platform);

            var traceSave = new EnumParameter(typeof(TraceWAll), TraceWAll.TRACE1);
            traceSave.Key = "TraceSave";
            traceSave.SaveRecallType = SaveRecallType.None;
            DataDictionary.Add("TraceSave", traceSave);
        }

        public IDataDictionary DataDictionary { get; } = new DataDictionary();

        public object this[string key]
        {
            get { return DataDictionary[key]; }
        }
    }
}
