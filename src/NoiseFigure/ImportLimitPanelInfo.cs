/*
 * Presents four soft keys that pick which limit line an import loads. Each key's click writes the
 * import kind Limit to the shared ImportDataType parameter and its own limit to
 * ImportSelectedLimit, then steps the parent container back to its previous panel when there is
 * one. The highlight is derived only from ImportSelectedLimit. It is recomputed whenever that
 * parameter changes and whenever the panel is activated, so a value set elsewhere is shown on
 * return. The keys are created in InitializeComponent before the parameters are fetched and the
 * handler is attached, because the refresh writes to all four keys.
 */
using System;
using Agilent.SA.App;
using Agilent.SA.AppControls;
using Agilent.SA.Application;
using Agilent.SA.Measurements.NoiseFigure;
using Agilent.SA.InstInterfaces;
using Agilent.SA.AppCommon;
using Keysight.SA.Data;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Types;
using Agilent.Mimbo.Services;

using Agilent.SA.PowerMeter;
using NF = Agilent.SA.Measurements.NoiseFigure;

using Keysight.Ccl.Api.UI.Scpi;

namespace Agilent.SA.NoiseFigure
{
	/// <summary>
	/// Soft panel to select the limit line that an import loads.
    /// </summary>
	public class ImportLimitPanelInfo : SoftPanelInfo
	{
        #region DataMembers

        private IEnumParameter m_ImportDataType;
        /// <summary>
        /// Holds which of the four limits is chosen, and it is the only value the highlight reads.
        /// </summary>
        private IEnumParameter m_ImportSelectedLimit;
        /// <summary>
        /// Keys 1 to 4 sit at positions 0 to 3, and each label is LimitFormat filled with the key's
        /// number.
        /// </summary>
        private IOneOfNSelectionSoftKeyInfo m_Limit1;
        private IOneOfNSelectionSoftKeyInfo m_Limit2;
        private IOneOfNSelectionSoftKeyInfo m_Limit3;
        private IOneOfNSelectionSoftKeyInfo m_Limit4;
        #endregion

        /// <summary>
		/// Constructor
		/// </summary>
        public ImportLimitPanelInfo(IDataDictionary dd) : base(dd)
		{		
			// This must run before the handler is attached below, because RefreshSelectedButton
			// sets the state of all four keys and the fields are unset until this call.
			InitializeComponent();

            m_ImportDataType = _dataDictionary.SafeGet<IEnumParameter>("ImportDataType");
            m_ImportSelectedLimit = _dataDictionary.SafeGet<IEnumParameter>("ImportSelectedLimit");
            m_ImportSelectedLimit.ValueChanged += ImportSelectedLimitValueChanged;

            // Recomputes the highlight on every activation, since all four keys are built in the
            // Selected state and only the refresh leaves a single one selected.
            ActiveContext = OnActivated;
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// This method contains the Windows Form Designer generated code for 
        /// creating the Information contained within this SoftPanel.
        /// NOTES: Soft keys should have names that coorelate with checker check
		/// </summary>
		private void InitializeComponent()
        {
            #region Setup buttons - ImportLimit1

            m_Limit1 = SoftKeyInfoFactory.CreateInstance(m_Limit1);

            this.m_Limit1.Enabled = true;
            this.m_Limit1.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Selected;
            this.m_Limit1.Name = "m_limit1";
            this.m_Limit1.Position = 0;
            this.m_Limit1.ButtonStyle = Agilent.SA.AppCommon.ImmediateActionStyle.ReplacingPanel;
            this.m_Limit1.SetMultilineLabels(string.Format(SoftpanelResources.LimitFormat, 1));
            this.m_Limit1.UserEnabled = true;
            this.m_Limit1.Visible = true;
            this.m_Limit1.InAllPages = true;
            this.m_Limit1.Click = OnClickLimit1;

            Add(m_Limit1);
            #endregion

            #region Setup buttons - ImportLimit2
            m_Limit2 = SoftKeyInfoFactory.CreateInstance(m_Limit2);

            this.m_Limit2.Enabled = true;
            this.m_Limit2.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Selected;
            this.m_Limit2.Name = "m_limit2";
            this.m_Limit2.Position = 1;
            this.m_Limit2.ButtonStyle = Agilent.SA.AppCommon.ImmediateActionStyle.ReplacingPanel;
            this.m_Limit2.SetMultilineLabels(string.Format(SoftpanelResources.LimitFormat, 2));
            this.m_Limit2.UserEnabled = true;
            this.m_Limit2.Visible = true;
            this.m_Limit2.InAllPages = true;
            this.m_Limit2.Click = OnClickLimit2;

            Add(m_Limit2);
            #endregion

            #region Setup buttons - ImportLimit3
            m_Limit3 = SoftKeyInfoFactory.CreateInstance(m_Limit3);

            this.m_Limit3.Enabled = true;
            this.m_Limit3.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Selected;
            this.m_Limit3.Name = "m_limit3";
            this.m_Limit3.Position = 2;
            this.m_Limit3.ButtonStyle = Agilent.SA.AppCommon.ImmediateActionStyle.ReplacingPanel;
            this.m_Limit3.SetMultilineLabels(string.Format(SoftpanelResources.LimitFormat, 3));
            this.m_Limit3.UserEnabled = true;
            this.m_Limit3.Visible = true;
            this.m_Limit3.InAllPages = true;
            this.m_Limit3.Click = OnClickLimit3;

            Add(m_Limit3);
            #endregion

            #region Setup buttons - ImportLimit4
            m_Limit4 = SoftKeyInfoFactory.CreateInstance(m_Limit4);

            this.m_Limit4.Enabled = true;
            this.m_Limit4.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Selected;
            this.m_Limit4.Name = "m_limit4";
            this.m_Limit4.Position = 3;
            this.m_Limit4.ButtonStyle = Agilent.SA.AppCommon.ImmediateActionStyle.ReplacingPanel;
            this.m_Limit4.SetMultilineLabels(string.Format(SoftpanelResources.LimitFormat, 4));
            this.m_Limit4.UserEnabled = true;
            this.m_Limit4.Visible = true;
            this.m_Limit4.InAllPages = true;
            this.m_Limit4.Click = OnClickLimit4;

            Add(m_Limit4);
            #endregion

            #region misc soft panel settings
			this.Title = SoftpanelResources.LimitsTitle;

            HelpContext = 27387;
            this._morePageAuto = false;

			#endregion
		}
        #endregion // InitializeComponent()

        #region Private Event handlers

        /// <summary>
        /// Limit2 to Limit4 repeat these steps with their own enum value. The import kind and the
        /// limit are always written together, so the shared parameter holds Limit whenever a limit
        /// is picked here.
        /// </summary>
        private void OnClickLimit1(object sender, EventArgs e)
        {
            m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.Limit;
            m_ImportSelectedLimit.Value = NoiseFigureEnums.LimitEnum.Limit1;

            // If the parent is not a SoftPanelContainer, both values still change but this panel
            // stays shown.
            var panel = ParentControl as SoftPanelContainer;
            if (panel != null)
            {
                panel.Previous();
            }
        }

        private void OnClickLimit2(object sender, EventArgs e)
        {
            m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.Limit;
            m_ImportSelectedLimit.Value = NoiseFigureEnums.LimitEnum.Limit2;

            var panel = ParentControl as SoftPanelContainer;
            if (panel != null)
            {
                panel.Previous();
            }
        }
        
        private void OnClickLimit3(object sender, EventArgs e)
        {
            m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.Limit;
            m_ImportSelectedLimit.Value = NoiseFigureEnums.LimitEnum.Limit3;

            var panel = ParentControl as SoftPanelContainer;
            if (panel != null)
            {
                panel.Previous();
            }
        }

        private void OnClickLimit4(object sender, EventArgs e)
        {
            m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.Limit;
            m_ImportSelectedLimit.Value = NoiseFigureEnums.LimitEnum.Limit4;

            var panel = ParentControl as SoftPanelContainer;
            if (panel != null)
            {
                panel.Previous();
            }
        }

        private void ImportSelectedLimitValueChanged(object sender, EventArgs e)
        {
            RefreshSelectedButton();
        }

        private void OnActivated(object sender, EventArgs e)
        {
            RefreshSelectedButton();
        }

        /// <summary>
        /// Selects exactly one key and sets the other three to Enabled. For example, Limit3 selects
        /// the third key. A value outside the four limits falls to default and selects the first
        /// key, the same as Limit1.
        /// </summary>
        private void RefreshSelectedButton()
        {
            switch ((NoiseFigureEnums.LimitEnum)m_ImportSelectedLimit.Value)
            {
                case NoiseFigureEnums.LimitEnum.Limit1:
                default:
                    m_Limit1.KeyState = SoftKeyStates.Selected;
                    m_Limit2.KeyState = SoftKeyStates.Enabled;
                    m_Limit3.KeyState = SoftKeyStates.Enabled;
                    m_Limit4.KeyState = SoftKeyStates.Enabled;
                    break;
                case NoiseFigureEnums.LimitEnum.Limit2:
                    m_Limit1.KeyState = SoftKeyStates.Enabled;
                    m_Limit2.KeyState = SoftKeyStates.Selected;
                    m_Limit3.KeyState = SoftKeyStates.Enabled;
                    m_Limit4.KeyState = SoftKeyStates.Enabled;
                    break;
                case NoiseFigureEnums.LimitEnum.Limit3:
                    m_Limit1.KeyState = SoftKeyStates.Enabled;
                    m_Limit2.KeyState = SoftKeyStates.Enabled;
                    m_Limit3.KeyState = SoftKeyStates.Selected;
                    m_Limit4.KeyState = SoftKeyStates.Enabled;
                    break;
                case NoiseFigureEnums.LimitEnum.Limit4:
                    m_Limit1.KeyState = SoftKeyStates.Enabled;
                    m_Limit2.KeyState = SoftKeyStates.Enabled;
                    m_Limit3.KeyState = SoftKeyStates.Enabled;
                    m_Limit4.KeyState = SoftKeyStates.Selected;
                    break;
            }
        }
        #endregion
    }
}
