// Stand-in: the instrument framework's service registry and service interfaces.
using System;
using System.Collections.Generic;
using Agilent.SA.AppCommon;
using Agilent.SA.Serialize;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;

namespace Agilent.SA.InstInterfaces
{
    public static class InstrumentServiceProvider
    {
        private static readonly Dictionary<Type, object> s_services = new Dictionary<Type, object>();

        /// <summary>The registered service, or null when none is registered.</summary>
        public static T GetService<T>() where T : class
        {
            lock (s_services)
                return s_services.TryGetValue(typeof(T), out object service) ? (T)service : null;
        }

        public static void AddService<T>(T service) where T : class
        {
            lock (s_services)
                s_services[typeof(T)] = service;
        }

        public static void Clear()
        {
            lock (s_services)
                s_services.Clear();
        }
    }

    public enum SaveRecallPanelType { SaveTrace, RecallTraceData, SaveTraceState }

    public enum PresetType { Mode }

    public interface ISaveRecallService
    {
        void DoExportDataToFile(ref string fileName, DataContainerType type, int n);
        void DoImportDataFromFile(string fileName, DataContainerType type, int n);
        void ExportAsDataToFile(DataContainerType type, int n);
        void ImportDataFromFile(DataContainerType type, int n);
        void SaveAsStateToFile(bool b);
        string ScreenImageTempFilePath { get; }
        void DoSaveScreenImageToFile(ref string fileName, bool b1, bool b2);
        void RegisterSerializer(DataContainerType type, IDataSerializer serializer);
    }

    public interface ISaveRecallUI
    {
        void Register(SaveRecallPanelType type, string appName, SoftPanelActivationInfo info);
        SoftPanelActivationInfo GetRegisteredPanel(SaveRecallPanelType type, string appName);
        /// <summary>Asks for a file name (true = save, false = open); null = cancelled.</summary>
        Func<bool, string> FileNamePrompt { get; set; }
    }

    public interface IStateManager
    {
        void SaveState(string fileName);
        void RecallState(string fileName);
        void Preset(PresetType type);
        void RecallPowerOnPersistents(IDataDictionary dictionary, string path);
    }

    public interface IMessageService
    {
        void PostErrorMsg(ScpiStatusNumber n, string msg);
        string LastMessage { get; }
        event EventHandler MessagePosted;
    }

    public interface ISystemDataService
    {
        IDataDictionary DataDictionary { get; }
        object this[string key] { get; }
    }
}

namespace Agilent.SA.Types
{
    public enum DataFileType { SAVED_TRACE }

    public enum TraceWAll { TRACE1, TRACE2, TRACE3, TRACE4, TRACE5, TRACE6, TRACE_ALL }
}
