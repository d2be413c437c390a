// Stand-in: the instrument framework's save/recall service (panel registry, data serializers, file prompts).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Agilent.SA.AppCommon;
using Agilent.SA.Serialize;

namespace Agilent.SA.InstInterfaces
{
    public class SaveRecallService : ISaveRecallService, ISaveRecallUI
    {
        private readonly Dictionary<DataContainerType, IDataSerializer> _serializers = new Dictionary<DataContainerType, IDataSerializer>();
        private readonly Dictionary<(SaveRecallPanelType, string), SoftPanelActivationInfo> _panels =
            new Dictionary<(SaveRecallPanelType, string), SoftPanelActivationInfo>();

        public Func<bool, string> FileNamePrompt { get; set; } = AskFileName;

        public void Register(SaveRecallPanelType type, string appName, SoftPanelActivationInfo info)
        {
            _panels[(type, appName)] = info;
        }

        public SoftPanelActivationInfo GetRegisteredPanel(SaveRecallPanelType type, string appName)
        {
            _panels.TryGetValue((type, appName), out SoftPanelActivationInfo info);
            return info;
        }

        public void RegisterSerializer(DataContainerType type, IDataSerializer serializer)
        {
            _serializers[type] = serializer;
        }

        internal IDataSerializer FindSerializer(DataContainerType type)
        {
            _serializers.TryGetValue(type, out IDataSerializer serializer);
            if (serializer == null)
                InstrumentServiceProvider.GetService<IMessageService>()?.PostErrorMsg(default, "No data of type " + type + " to save or recall");
            return serializer;
        }

        public void DoExportDataToFile(ref string fileName, DataContainerType type, int n)
        {
            FindSerializer(type)?.Export(fileName);
        }

        public void DoImportDataFromFile(string fileName, DataContainerType type, int n)
        {
            FindSerializer(type)?.Import(fileName);
        }

        public void ExportAsDataToFile(DataContainerType type, int n)
        {
            string fileName = FileNamePrompt(true);
            if (fileName != null)
                DoExportDataToFile(ref fileName, type, n);
        }

        public void ImportDataFromFile(DataContainerType type, int n)
        {
            string fileName = FileNamePrompt(false);
            if (fileName != null)
                DoImportDataFromFile(fileName, type, n);
        }

        public void SaveAsStateToFile(bool b)
        {
            string fileName = FileNamePrompt(true);
            if (fileName != null)
                InstrumentServiceProvider.GetService<IStateManager>()?.SaveState(fileName);
        }

        public string ScreenImageTempFilePath
        {
            get { return Path.Combine(Path.GetTempPath(), "ScreenImage.png"); }
        }

        /// <summary>Draws the main form (the active one, else the first open one) into a PNG.</summary>
        public void DoSaveScreenImageToFile(ref string fileName, bool b1, bool b2)
        {
            FormCollection open = System.Windows.Forms.Application.OpenForms;
            Form form = Form.ActiveForm ?? (open.Count > 0 ? open[0] : null);
            if (form == null)
                return;
            using (var bitmap = new Bitmap(form.Width, form.Height))
            {
                form.DrawToBitmap(bitmap, new Rectangle(0, 0, form.Width, form.Height));
                bitmap.Save(fileName, ImageFormat.Png);
            }
        }

        private static string AskFileName(bool save)
        {
            using (FileDialog dialog = save ? (FileDialog)new SaveFileDialog() : new OpenFileDialog())
                return dialog.ShowDialog() == DialogResult.OK ? dialog.FileName : null;
        }
    }
}
