// Stand-in: the framework's program entry and main window (view, soft-key column, hard keys, status line).
using System;
using System.Drawing;
using System.Windows.Forms;
using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Keysight.Ccl.Api.UI.Scpi;

namespace Agilent.Sa.SystemBase
{
    public class ApplicationMainBase
    {
        protected static void DoMain<TMain, TForm>(string[] args) where TForm : Form, new()
        {
            System.Windows.Forms.Application.Run(new TForm());
        }
    }

    public abstract class ApplicationFormBase : Form
    {
        protected ApplicationBase _theApp;
        protected ApplicationView _theAppView;

        public SoftPanelContainer SoftKeys = new SoftPanelContainer { Dock = DockStyle.Right, Width = 170 };
        public Button ModeSetupKey = HardKey("Mode Setup"), SaveKey = HardKey("Save"), RecallKey = HardKey("Recall"),
            ModePresetKey = HardKey("Mode Preset"), ReturnKey = HardKey("Return");
        public Label StatusLine = new Label { Dock = DockStyle.Bottom, Height = 24, BorderStyle = BorderStyle.Fixed3D };
        public ScpiTree Scpi;
        private RecallPanel _recall;

        public ApplicationBase App => _theApp;
        public ApplicationView View => _theAppView;

        protected ApplicationFormBase()
        {
            ModeSetupKey.Click += (s, e) => _theAppView.PressModeSetup();
            SaveKey.Click += (s, e) => _theAppView.ShowSave();
            RecallKey.Click += (s, e) => { SoftKeys.Clear(); SoftKeys.SetContext(_recall.SoftPanel); };
            ModePresetKey.Click += (s, e) => InstrumentServiceProvider.GetService<IStateManager>().Preset(PresetType.Mode);
            ReturnKey.Click += (s, e) => SoftKeys.Previous();
        }

        protected abstract void CreateView();

        /// <summary>Registers the missing services, starts the application named appName and builds the window.</summary>
        protected void Start<T>(string appName) where T : ApplicationBase, new()
        {
            AddMissing<IMessageService>(() => new MessageService());
            AddMissing<ISystemDataService>(() => new SystemDataService());
            AddMissing<ISaveRecallService>(() => new SaveRecallService());
            AddMissing<INoiseReceiver>(() => new NoiseReceiver());
            InstrumentServiceProvider.GetService<IMessageService>().MessagePosted += OnMessagePosted;

            _theApp = new T();
            InstrumentServiceProvider.AddService<IStateManager>(new StateManager(_theApp));
            _theApp.Initialize(new ApplicationInfo("NFIGure"), null);
            Scpi = new ScpiTree();
            _theApp.Start(Scpi);
            _theApp.LoadPonPersistents();
            IMeasurement measurement = _theApp.CurrentMeasurement;
            SoftKeys.DataDictionary = measurement != null ? measurement.DataDictionary : _theApp.DataDictionary;

            PanelBase.Container = SoftKeys;
            PanelBase.AppName = appName;
            _recall = new RecallPanel(SoftKeys.DataDictionary);
            PanelBase.AppPanelProvider = new PanelProvider();
            PanelBase.AppPanelProvider[typeof(RecallPanel)] = _recall;

            CreateView();

            FlowLayoutPanel hardKeys = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 40 };
            hardKeys.Controls.AddRange(new Control[] { ModeSetupKey, SaveKey, RecallKey, ModePresetKey, ReturnKey });
            _theAppView.Dock = DockStyle.Fill;
            // The first control docks last, so the view fills what the others leave.
            Controls.AddRange(new Control[] { _theAppView, SoftKeys, hardKeys, StatusLine });
            ClientSize = new Size(900, 600);
            Text = _theAppView.Text;
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            IMessageService messages = InstrumentServiceProvider.GetService<IMessageService>();
            if (messages != null) messages.MessagePosted -= OnMessagePosted;
            _theApp?.Stop();
            base.OnFormClosed(e);
        }

        private void OnMessagePosted(object sender, EventArgs e)
        {
            string text = ((IMessageService)sender).LastMessage;
            if (InvokeRequired) BeginInvoke((Action)(() => StatusLine.Text = text));
            else StatusLine.Text = text;
        }

        private static void AddMissing<T>(Func<T> create) where T : class
        {
            if (InstrumentServiceProvider.GetService<T>() == null)
                InstrumentServiceProvider.AddService<T>(create());
        }

        private static Button HardKey(string text)
        {
            return new Button { Text = text, Width = 110, Height = 32 };
        }
    }
}
