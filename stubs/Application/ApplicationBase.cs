// Stand-in: the framework's application base (measurements, data dictionary, preset, state and power-on persistents).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Serialize;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;

namespace Agilent.SA.Application
{
    public interface IApplication
    {
        string Name { get; }
        IDataDictionary DataDictionary { get; }
        IMeasurement GetMeasurement(string name);
    }

    public interface IApplicationInfo
    {
        string ScpiName { get; }
    }

    public class ApplicationInfo : IApplicationInfo
    {
        public ApplicationInfo(string scpiName) { ScpiName = scpiName; }
        public string ScpiName { get; }
    }

    public interface IMeasurement
    {
        string Name { get; }
        IDataDictionary DataDictionary { get; }
    }

    public class ViewAdapter
    {
        public bool SupportsUserViews { get; set; } = true;
    }

    public class ApplicationBase : Component, IApplication
    {
        protected ViewAdapter _viewAdapter = new ViewAdapter();
        protected Hashtable _sharingTable = new Hashtable();
        private readonly List<IMeasurement> _measurements = new List<IMeasurement>();
        private readonly HashSet<IParameter> _watchedPersistents = new HashSet<IParameter>();

        public string ApplicationName { get; protected set; }
        public string Name => ApplicationName;
        public int HelpContext { get; protected set; }
        public IApplicationInfo ApplicationInfo { get; private set; }
        public IDataDictionary DataDictionary { get; private set; }
        protected IBooleanParameter ContinuousMode { get; private set; }
        public IEnumerable<IMeasurement> Measurements => _measurements;
        /// <summary>The measurement chosen at start: the one named at Initialize, else the default.</summary>
        public IMeasurement CurrentMeasurement { get; private set; }

        public event EventHandler StateRecalled;

        protected virtual bool SupportDeviceCopy => false;

        public virtual void Initialize(IApplicationInfo appInfo, string measName)
        {
            ApplicationInfo = appInfo;
            DataDictionary = new DataDictionary();
            ContinuousMode = new BooleanParameter { Key = "ContinuousMode", DefaultValue = true, Value = true };
            DataDictionary.Add(ContinuousMode.Key, ContinuousMode);
            AddSettingFields();
        }

        // Every field of this object (any access, whole hierarchy) that is an ISetting with a Key.
        private void AddSettingFields()
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    ISetting setting = field.GetValue(this) as ISetting;
                    if (setting != null && setting.Key != null && !DataDictionary.Contains(setting.Key))
                        DataDictionary.Add(setting.Key, setting);
                }
            }
        }

        protected void AddMeasurement(IMeasurement measurement)
        {
            _measurements.Add(measurement);
            // Settings created by the derived Initialize after the base one are picked up here.
            AddSettingFields();
            WatchPersistents(DataDictionary);
            WatchPersistents(measurement.DataDictionary);
        }

        private void WatchPersistents(IDataDictionary dictionary)
        {
            foreach (IParameter p in Parameters(dictionary, SaveRecallType.Persistent))
            {
                if (_watchedPersistents.Add(p))
                    p.ValueChanged += OnPonPersistentChanged;
            }
        }

        protected void SetDefaultOrSelectedMeasurement(IMeasurement measurement, string measName)
        {
            CurrentMeasurement = GetMeasurement(measName) ?? measurement;
        }

        public IMeasurement GetMeasurement(string name)
        {
            return _measurements.Find(m => m.Name == name);
        }

        protected void AddDeviceDataSerializer(DeviceDataType deviceType, DataContainerType containerType, IDataSerializer serializer)
        {
            InstrumentServiceProvider.GetService<ISaveRecallService>().RegisterSerializer(containerType, serializer);
        }

        protected virtual void AddScpi(ScpiTree theTree) { }

        protected virtual void DoStop() { }

        protected virtual void OnPonPersistentChanged(object sender, EventArgs ea) { }

        // Host plumbing: the form starts and stops the application, the state manager raises StateRecalled.
        public void Start(ScpiTree theTree) { AddScpi(theTree); }

        public void Stop() { DoStop(); }

        public void RaiseStateRecalled() { StateRecalled?.Invoke(this, EventArgs.Empty); }

        /// <summary>Sets every parameter with the Preset bit back to its default.</summary>
        public virtual void Preset(bool ieee)
        {
            foreach (IDataDictionary dictionary in Dictionaries())
                foreach (IParameter p in Parameters(dictionary, SaveRecallType.Preset))
                    p.SetToDefault();
        }

        /// <summary>The values of the parameters with the given bit, as [appName][key] and [appName][measName][key].</summary>
        public Hashtable GetState(SaveRecallType type)
        {
            Hashtable appState = Values(DataDictionary, type);
            foreach (IMeasurement m in _measurements)
                appState[m.Name] = Values(m.DataDictionary, type);
            Hashtable state = new Hashtable();
            state[ApplicationName] = appState;
            return state;
        }

        private static Hashtable Values(IDataDictionary dictionary, SaveRecallType type)
        {
            Hashtable values = new Hashtable();
            foreach (IParameter p in Parameters(dictionary, type))
                values[p.Key] = p.BoxedValue;
            return values;
        }

        /// <summary>Writes data[appName][key] and data[appName][measName][key] into the parameters.</summary>
        public virtual void RecallState(IDataDictionary dictionary, Hashtable data)
        {
            Hashtable appState = data[ApplicationName] as Hashtable;
            if (appState == null) return;
            Recall(dictionary, appState);
            foreach (IMeasurement m in _measurements)
            {
                Hashtable measState = appState[m.Name] as Hashtable;
                if (measState != null) Recall(m.DataDictionary, measState);
            }
        }

        private static void Recall(IDataDictionary dictionary, Hashtable values)
        {
            foreach (DictionaryEntry entry in values)
            {
                IParameter p = dictionary[(string)entry.Key] as IParameter;
                if (p != null)
                    p.BoxedValue = entry.Value;
            }
        }

        private string PonFile => Path.Combine(SaveRecallHelper.SystemDirectory, ApplicationName + ".pon");

        public virtual void SavePowerOnPersistents()
        {
            using (FileStream stream = File.Create(PonFile))
                new BinaryFormatter().Serialize(stream, GetState(SaveRecallType.Persistent));
        }

        public virtual void LoadPonPersistents()
        {
            if (!File.Exists(PonFile)) return;
            Hashtable data;
            using (FileStream stream = File.OpenRead(PonFile))
                data = (Hashtable)new BinaryFormatter().Deserialize(stream);
            RecallState(DataDictionary, data);
            RaiseStateRecalled();
        }

        private IEnumerable<IDataDictionary> Dictionaries()
        {
            yield return DataDictionary;
            foreach (IMeasurement m in _measurements)
                yield return m.DataDictionary;
        }

        private static IEnumerable<IParameter> Parameters(IDataDictionary dictionary, SaveRecallType type)
        {
            foreach (string key in new List<string>(dictionary.Keys))
            {
                IParameter p = dictionary[key] as IParameter;
                if (p != null && (p.SaveRecallType & type) != 0)
                    yield return p;
            }
        }
    }
}
