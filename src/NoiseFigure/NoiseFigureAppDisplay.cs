/*
 * Provides the noise figure mode's application view on top of ApplicationView. The full
 * constructor runs four setup steps in order: designer initialization, registering this mode's
 * save and recall soft panels with the save/recall service, adding a NoiseFigureViewContainer for
 * the "NFIG" measurement, and adjusting buttons on the shared recall panel. Later event methods
 * route mode setup and save requests through PanelBase.SetContext. The form-switching methods cast
 * the active measurement view to NoiseFigureViewContainer to change which form it shows.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Agilent.SA.AppCommon;
using Agilent.SA.Measurements.NoiseFigure;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Application;
using Agilent.SA.Application.Controls;
using Keysight.SA.Core;

namespace Agilent.SA.NoiseFigure
{
	/// <summary>
	/// Application view of the noise figure mode.
	/// </summary>
	public class NoiseFigureAppDisplay : ApplicationView
	{
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Runs only designer initialization, so no save/recall panels, measurement view or recall
		/// panel changes are set up through this constructor.
		/// </summary>
		public NoiseFigureAppDisplay()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
		}

        public NoiseFigureAppDisplay(InstrumentStyle theStyle, IApplication theApp) : 
                                                                 base(theStyle, theApp)
        {
            // Each later step relies on the instance already being built, so designer
            // initialization comes first.
            InitializeComponent();
            CreateImportExportPanel();
            CreateMeasurementDisplay();
            InitializeRecallSoftPanel();
        }

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Designer components are released only on an explicit dispose; base.Dispose runs in
			// both cases.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.ClientSize = new System.Drawing.Size(292, 266);
			this.Name = "NoiseFigureAppDisplay";
			this.Text = "Noise Figure";
		}
		#endregion

        #region "Save Recall setup"
        private void CreateImportExportPanel()
        {
            ISaveRecallUI saveRecallServ = 
                (ISaveRecallUI)InstrumentServiceProvider.GetService<ISaveRecallService>();

            // The flag is read once during construction, so it decides which export panel is
            // registered for SaveTrace; changing the flag afterwards does not swap the registered
            // panel.
            Keysight.SA.Data.IBooleanParameter enableNewUncertCalc = DataDictionary.SafeGet<Keysight.SA.Data.IBooleanParameter>(NameStrings.EnableNewUncertCalc);

            if (enableNewUncertCalc.Value)
            {
                saveRecallServ.Register
                                    (
                                        SaveRecallPanelType.SaveTrace,
                                        _application.Name,
                                        new SoftPanelActivationInfo(typeof(NoiseFigureExport2FpPanelInfo))
                                    );
            }
            else
            {
                saveRecallServ.Register
                                    (
                                        SaveRecallPanelType.SaveTrace,
                                        _application.Name,
                                        new SoftPanelActivationInfo(typeof(NoiseFigureExportPanelInfo))
                                    );
            }

            // Trace-data recall and trace-state save panels are registered whatever the flag says;
            // all registrations are keyed by the application name.
            saveRecallServ.Register
                                (
                                    SaveRecallPanelType.RecallTraceData,
                                    _application.Name,
                                    new SoftPanelActivationInfo(typeof(NoiseFigureImportPanelInfo))
                                );
            saveRecallServ.Register(SaveRecallPanelType.SaveTraceState, _application.Name, new SoftPanelActivationInfo(typeof(NoiseFigureSaveTracePanelInfo)));

        }
        #endregion

        #region "Measurement Graphics"
        private void CreateMeasurementDisplay()
		{
            if (this.Application != null) 
            {
                // A view is added only when the application returns an "NFIG" measurement; without
                // one this mode gets no measurement view from this method.
                IMeasurement nfMeas = Application.GetMeasurement("NFIG");

                if (nfMeas != null)
                {
                    AddView(nfMeas, typeof(NoiseFigureViewContainer), null);
                }

                // ActiveMeasurementView is assigned only when _currentMeasView is non-null;
                // otherwise it is left unchanged.
                if (_currentMeasView != null)
                {
                    ActiveMeasurementView = _currentMeasView;
                }
            }
		}
        #endregion

        #region Recall softpanel setup

        private void InitializeRecallSoftPanel()
        {
            // The "as" cast yields null when the provider has no RecallPanel, and then every
            // button change below is skipped.
            RecallPanel recallpanel = PanelBase.AppPanelProvider[typeof(RecallPanel)] as RecallPanel;
            if (recallpanel != null)
            {
                // The trace update button is hidden, disabled and given help context -1 for this
                // mode.
                recallpanel.TraceUpdateButton.Visible = false;
                recallpanel.TraceUpdateButton.Enabled = false;
                recallpanel.TraceUpdateButton.HelpContext = -1;

                // The state button's supplemental text is emptied, and the import data button gets
                // its own help context.
                recallpanel.StateButton.SupplementalText = "";
                recallpanel.ImportDataButton.HelpContext = 27386;
            }
        }
        #endregion

        #region EventMethods
        protected override void ProcessModeSetup()
        {
            // The mode setup panel receives this view, the active measurement view and the "NFIG"
            // measurement as its activation arguments.
            PanelBase.SetContext(new SoftPanelActivationInfo
                                        (typeof(ModeSetupPanelInfo),
                                                    new object[] {this, ActiveMeasurementView, this.Application.GetMeasurement("NFIG") }));
        }

        public override void ShowSave()
        {
            ISaveRecallService saveRecallSvc = InstrumentServiceProvider.GetService<ISaveRecallService>();
            //Set icon defaults (for Save file data dialog box)
            string saveFileFullPath = saveRecallSvc.ScreenImageTempFilePath;
            // A screen image is written to the temporary path before the save panel opens; the
            // path is passed by ref, so the call may replace it.
            saveRecallSvc.DoSaveScreenImageToFile(ref saveFileFullPath, true, false);
            //Show the Save - Tab Data SP
            PanelBase.SetContext(new SoftPanelActivationInfo(typeof(NoiseFigureSavePanelInfo)));
        }

        public void ExitForm()
        {
            // Returns the active measurement view to its default view, leaving any setup or
            // calculation form.
            ActiveMeasurementView.ActiveView(ActiveMeasurementView.DefaultView);
        }

        /// <summary>
        /// The cast throws if the active measurement view is not a NoiseFigureViewContainer; the
        /// same precondition applies to the two methods below.
        /// </summary>
        public void EnterDUTSetupForm()
        {
            ((NoiseFigureViewContainer)ActiveMeasurementView).ShowDUTSetup();
        }

        public void EnterUncertaintyCalcForm()
        {
            ((NoiseFigureViewContainer)ActiveMeasurementView).ShowUncertaintyCalc();
        }

        public void EnterExtLOSetupForm()
        {
            ((NoiseFigureViewContainer)ActiveMeasurementView).ShowExtLOSetupView();
        }
        #endregion
	}
}
