// Stand-in: the instrument framework's state manager (state files, mode preset, power-on persistents).
using System.Collections;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using Agilent.SA.Application;
using Agilent.SA.Serialize;
using Keysight.SA.Data;

namespace Agilent.SA.InstInterfaces
{
    public class StateManager : IStateManager
    {
        private readonly ApplicationBase _app;

        public StateManager(ApplicationBase app)
        {
            _app = app;
        }

        /// <summary>Writes Hashtable[app][meas][key] of the State parameters, the TraceSave choice
        /// and the result text of the MeasurementResult serializer, when there is one.</summary>
        public void SaveState(string fileName)
        {
            Hashtable state = _app.GetState(SaveRecallType.State);
            state["TraceSave"] = (InstrumentServiceProvider.GetService<ISystemDataService>()?["TraceSave"] as IParameter)?.BoxedValue;
            var service = InstrumentServiceProvider.GetService<ISaveRecallService>() as SaveRecallService;
            IDataSerializer traces = service?.FindSerializer(DataContainerType.MeasurementResult);
            if (traces != null)
            {
                string tempFile = Path.GetTempFileName();
                traces.Export(tempFile);
                state["Trace"] = File.ReadAllText(tempFile);
                File.Delete(tempFile);
            }
            using (FileStream stream = File.Create(fileName))
                new BinaryFormatter().Serialize(stream, state);
        }

        public void RecallState(string fileName)
        {
            _app.RecallState(_app.DataDictionary, Read(fileName));
            _app.RaiseStateRecalled();
        }

        public void Preset(PresetType type)
        {
            _app.Preset(false);
        }

        public void RecallPowerOnPersistents(IDataDictionary dictionary, string path)
        {
            _app.RecallState(dictionary, Read(path));
        }

        private static Hashtable Read(string fileName)
        {
            using (FileStream stream = File.OpenRead(fileName))
                return (Hashtable)new BinaryFormatter().Deserialize(stream);
        }
    }
}
