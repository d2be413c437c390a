/*
 * Builds the Mode Setup soft-key panel for the noise figure application. The constructor stores
 * the app display and measurement view from its arguments, then InitializeComponent creates five
 * keys, sets each key's style, label, position and help context, and adds it to the panel. The DUT
 * setup, external LO and uncertainty calculator keys forward clicks to the app display. The
 * external LO key also branches to a multi-LO configuration panel that carries the measurement
 * view, and the Advanced key branches to an advanced panel. Restore Mode Defaults asks for
 * confirmation with an OK/Cancel box and presets the mode through the state manager.
 */
using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Application.Controls;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Serialize;
using Agilent.SA.Types;
using MeasCore;
using Keysight.SA.Data;
using Agilent.SA.Utility.Messages;
using System.Windows.Forms;
using Agilent.SA.Utility;
using System;

using Agilent.SA.Measurements;
using Agilent.SA.Measurements.NoiseFigure;

namespace Agilent.SA.NoiseFigure
{
    public class ModeSetupPanelInfo : SoftPanelInfo
    {
        protected IImmediateActionSoftKeyInfo m_DUTSetup;
        protected IBranchSoftKeyInfo m_ExternalLoSetup;
        protected IImmediateActionSoftKeyInfo m_UncertaintyCalculator;
        protected IAlertGreenSoftKeyInfo m_RestoreModeDefaults;
        protected IBranchSoftKeyInfo m_Advanced;
        private NoiseFigureAppDisplay m_AppDisplay;
        private MeasurementViewContainer m_MeasView;

        /// <summary>
        /// Constructor
        /// </summary>
        public ModeSetupPanelInfo(IDataDictionary dd, object[] args) :
            base(dd, args)
        {

            // With null args, both the display and the view stay unset. When args is given,
            // args[0] must be a NoiseFigureAppDisplay and args[1] a MeasurementViewContainer, or
            // the casts throw InvalidCastException.
            if (args != null)
            {
                m_AppDisplay = ((NoiseFigureAppDisplay)args[0]);
                m_MeasView = ((MeasurementViewContainer)args[1]);
            }

            // This call must follow the field assignments, because the external LO key's
            // BranchContext captures m_MeasView at creation time.
            InitializeComponent();

            this.Name = "Mode Setup";
            this.Title = SoftpanelResources.ModeSetupTitle;
            this.HelpContext = 27330;
        }

        protected virtual void InitializeComponent()
        {
            m_DUTSetup = SoftKeyInfoFactory.CreateInstance(m_DUTSetup);
            m_ExternalLoSetup = SoftKeyInfoFactory.CreateInstance(m_ExternalLoSetup);
            m_UncertaintyCalculator = SoftKeyInfoFactory.CreateInstance(m_UncertaintyCalculator);
            m_RestoreModeDefaults = SoftKeyInfoFactory.CreateInstance(m_RestoreModeDefaults);
            m_Advanced = SoftKeyInfoFactory.CreateInstance(m_Advanced);

            #region init m_DUTSetup
            m_DUTSetup.ButtonStyle = ImmediateActionStyle.Normal;
            m_DUTSetup.Enabled = true;
            m_DUTSetup.KeyState = SoftKeyStates.Normal;
            m_DUTSetup.SetMultilineLabels(SoftpanelResources.DutSetup);
            m_DUTSetup.Name = "m_DUTSetup";
            m_DUTSetup.Position = 0;
            m_DUTSetup.UserEnabled = false;
            m_DUTSetup.Visible = true;

            m_DUTSetup.Click = OnClickDUTSetup;
            m_DUTSetup.HelpContext = 27392;
            this.Add(m_DUTSetup);

            #endregion

            #region init m_ExternalLoModeSetup
            m_ExternalLoSetup.ButtonStyle = BranchStyle.Indicator;
            m_ExternalLoSetup.Enabled = true;
            m_ExternalLoSetup.KeyState = SoftKeyStates.Normal;
            m_ExternalLoSetup.SetMultilineLabels(SoftpanelResources.ExtLoSetup);
            m_ExternalLoSetup.Name = "m_ExternalLOSetup";
            m_ExternalLoSetup.Position = 1;
            m_ExternalLoSetup.UserEnabled = false;
            m_ExternalLoSetup.Visible = true;
            m_ExternalLoSetup.HelpContext = 27405;
            m_ExternalLoSetup.BranchContext = new SoftPanelActivationInfo(typeof(MultiExtLOConfigPanelInfo), new object[] { m_MeasView});
            m_ExternalLoSetup.Click += OnClickExtLOSetup;
            this.Add(m_ExternalLoSetup);
            #endregion

            #region init m_UncertaintyCalculator
            m_UncertaintyCalculator.ButtonStyle = ImmediateActionStyle.LoadSave;
            m_UncertaintyCalculator.Enabled = true;
            m_UncertaintyCalculator.KeyState = SoftKeyStates.Normal;
            m_UncertaintyCalculator.SetMultilineLabels(SoftpanelResources.UncertaintyCalculator);
            m_UncertaintyCalculator.Name = "m_UncertaintyCalculator";
            m_UncertaintyCalculator.Position = 2;
            m_UncertaintyCalculator.UserEnabled = false;
            m_UncertaintyCalculator.Visible = true;

            bool enableNewUncert = _dataDictionary.SafeGet<IBooleanParameter>(NameStrings.EnableNewUncertCalc).Value;
            m_UncertaintyCalculator.HelpContext = enableNewUncert ? 57034 : 27331;
            m_UncertaintyCalculator.Click += OnClickUncCalc;
            this.Add(m_UncertaintyCalculator);
            #endregion

            #region init m_RestoreModeDefaults control
            m_RestoreModeDefaults.ButtonStyle = GreenButtonStyle.LoadSave;
            m_RestoreModeDefaults.HelpContext = 27344;
            m_RestoreModeDefaults.KeyState = SoftKeyStates.Normal;
            m_RestoreModeDefaults.SetMultilineLabels(SoftpanelResources.RestoreModeDefaults);
            m_RestoreModeDefaults.MsgBoxButtons = System.Windows.Forms.MessageBoxButtons.OKCancel;
            m_RestoreModeDefaults.MsgBoxCaption = ApplicationResourceHelper.GetMessage(Agilent.SA.Application.ResourceCatalog.files.Common.CommonResources.GREEN_USERS_IMPACTED_MSGCAPTION);
            m_RestoreModeDefaults.MsgBoxIcon = System.Windows.Forms.MessageBoxIcon.Exclamation;
            m_RestoreModeDefaults.MsgBoxMessage = ApplicationResourceHelper.GetMessage(Agilent.SA.Application.ResourceCatalog.files.Common.CommonResources.MODE_RESET_CONF_MSGBODY);
            m_RestoreModeDefaults.Name = "_RestoreModeDefaults";
            m_RestoreModeDefaults.Position = 6;
            m_RestoreModeDefaults.Click += OnRestoreModeDefBtnClick;
            this.Add(m_RestoreModeDefaults);
            #endregion

            #region init m_Advanced control
            m_Advanced.ButtonStyle = BranchStyle.Normal;
            m_Advanced.Enabled = true;
            m_Advanced.KeyState = SoftKeyStates.Normal;
            m_Advanced.SetMultilineLabels(SoftpanelResources.Advanced);
            m_Advanced.Name = "_Advanced";
            m_Advanced.Position = 4;
            m_Advanced.BranchContext = new SoftPanelActivationInfo(typeof(ModeSetupAdvancePanelInfo));
            m_Advanced.UserEnabled = false;
            m_Advanced.Visible = true;
            m_Advanced.HelpContext = 27345;
            this.Add(m_Advanced);
            #endregion
        }

        private void OnClickDUTSetup(object sender, EventArgs e)
        {
            m_AppDisplay.EnterDUTSetupForm();
        }

        private void OnClickUncCalc(object sender, EventArgs e)
        {
            m_AppDisplay.EnterUncertaintyCalcForm();
        }

        private void OnClickExtLOSetup(object sender, EventArgs e)
        {
            m_AppDisplay.EnterExtLOSetupForm();
        }
        private void OnRestoreModeDefBtnClick(object sender, EventArgs e)
        {
            // The preset runs only when an IStateManager service is registered. Without one, the
            // click does nothing.
            IStateManager stateMgr = InstrumentServiceProvider.GetService<IStateManager>();
            if (stateMgr != null)
            {
                stateMgr.Preset(PresetType.Mode);
            }
        }
    }
}
