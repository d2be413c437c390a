/*
 * Shows a soft-key panel with two toggle keys that choose whether the loss compensation data
 * exported comes from before or after the DUT. Both enum parameters are looked up once from the
 * data dictionary. A click writes the choice to both parameters and then steps the parent
 * container back one panel. The key highlight follows the loss data type parameter, and it is
 * redrawn when that value changes and each time the panel is activated.
 */
using System;
using System.Windows.Forms;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Application;
using Agilent.SA.AppCommon;
using Agilent.SA.Messaging;
using Keysight.SA.Data;
using Agilent.SA.AppFramework;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Measurements.NoiseFigure;
using Keysight.SA.Framework.Logging.DataObjects;
using Keysight.SA.Framework.Logging;
using Keysight.SA.Utilities.UI;
namespace Agilent.SA.NoiseFigure
{
    public class ExportLossPanelInfo : SoftPanelInfo
    {

        /// <summary>
        /// Shared export type, which the click handlers write but this panel never reads.
        /// </summary>
        private IEnumParameter m_ExportDataType;
        /// <summary>
        /// Loss-specific export type, which drives the highlight.
        /// </summary>
        private IEnumParameter m_ExportLossDataType;

        protected IOneOfNSelectionSoftKeyInfo m_LossCompBeforeDUT;
        protected IOneOfNSelectionSoftKeyInfo m_LossCompAfterDUT;

        public ExportLossPanelInfo(IDataDictionary dd)
            : base(dd)
        {
            // Creates the keys before the ValueChanged subscription, since RefreshSelectedButton
            // dereferences them.
            InitializeComponent();
            m_ExportDataType = _dataDictionary.SafeGet<IEnumParameter>("ExportDataType");
            m_ExportLossDataType = _dataDictionary.SafeGet<IEnumParameter>("ExportLossDataType");
            // Only ExportLossDataType changes trigger a refresh.
            m_ExportLossDataType.ValueChanged += new EventHandler(ExportLossDataTypeValueChanged);
            // The constructor never refreshes, so until activation the keys keep the designer
            // states (before-DUT selected).
            this.ActiveContext = new EventHandler(OnActivated);
        }
        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.m_LossCompBeforeDUT = SoftKeyInfoFactory.CreateInstance(this.m_LossCompBeforeDUT);
            this.m_LossCompBeforeDUT.Enabled = true;
            this.m_LossCompBeforeDUT.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Selected;
            this.m_LossCompBeforeDUT.Name = "m_lossCompBeforeDUT";
            this.m_LossCompBeforeDUT.Position = 0;
            this.m_LossCompBeforeDUT.ButtonStyle = Agilent.SA.AppCommon.ImmediateActionStyle.Toggle;
            this.m_LossCompBeforeDUT.SetMultilineLabels(SoftpanelResources.LossCompBeforeDut);
            this.m_LossCompBeforeDUT.UserEnabled = false;
            this.m_LossCompBeforeDUT.Visible = true;
            this.m_LossCompBeforeDUT.InAllPages = true;
            this.m_LossCompBeforeDUT.Click = new EventHandler(OnClickBeforeDUT);
            this.Add(this.m_LossCompBeforeDUT);

            this.m_LossCompAfterDUT = SoftKeyInfoFactory.CreateInstance(this.m_LossCompAfterDUT);
            this.m_LossCompAfterDUT.Enabled = true;
            this.m_LossCompAfterDUT.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Unselected;
            this.m_LossCompAfterDUT.Name = "m_lossCompAfterDUT";
            this.m_LossCompAfterDUT.Position = 1;
            this.m_LossCompAfterDUT.ButtonStyle = Agilent.SA.AppCommon.ImmediateActionStyle.Toggle;
            this.m_LossCompAfterDUT.SetMultilineLabels(SoftpanelResources.LossCompAfterDut);
            this.m_LossCompAfterDUT.UserEnabled = false;
            this.m_LossCompAfterDUT.Visible = true;
            this.m_LossCompAfterDUT.InAllPages = true;
            this.m_LossCompAfterDUT.Click = new EventHandler(OnClickAfterDUT);
            this.Add(this.m_LossCompAfterDUT);

            this.Title = SoftpanelResources.ExportLossTitle;
            this.HelpContext = 27384;

        }
        #endregion

        void OnClickBeforeDUT(object sender, System.EventArgs e)
		{
			// The shared type selects what the export writes; the next line's ValueChanged
			// refreshes the keys.
			m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.LossCompBeforeDUT;
            m_ExportLossDataType.Value = NoiseFigureEnums.ImportExportDataType.LossCompBeforeDUT;
            // If the parent is not a SoftPanelContainer, the choice is still stored but the panel
            // stays open.
            SoftPanelContainer container = this.ParentControl as SoftPanelContainer;
            if (container != null) container.Previous();
		}

        void OnClickAfterDUT(object sender, System.EventArgs e)
		{
			// Same order as the before-DUT handler: the shared type is written first, and the loss
			// type's change then redraws the keys.
			m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.LossCompAfterDUT;
            m_ExportLossDataType.Value = NoiseFigureEnums.ImportExportDataType.LossCompAfterDUT;
			SoftPanelContainer container = this.ParentControl as SoftPanelContainer;
			if (container != null) container.Previous();
		}

        void ExportLossDataTypeValueChanged(object sender, System.EventArgs e)
		{
			RefreshSelectedButton();
		}

		void OnActivated(object sender, System.EventArgs e)
		{
			RefreshSelectedButton();
		}

		/// <summary>
		/// Sets exactly one key to Selected and the other to Unselected, whatever the value.
		/// </summary>
		void RefreshSelectedButton()
		{
            // Reads the loss data type, so a value set on the shared one by the ENR panel does not
            // change the highlight.
            NoiseFigureEnums.ImportExportDataType exportDataType = (NoiseFigureEnums.ImportExportDataType)m_ExportLossDataType.Value;
			switch (exportDataType)
			{
				case NoiseFigureEnums.ImportExportDataType.LossCompBeforeDUT: 
					m_LossCompBeforeDUT.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Selected;
                    m_LossCompAfterDUT.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Unselected;
					break;
                case NoiseFigureEnums.ImportExportDataType.LossCompAfterDUT: 
					m_LossCompAfterDUT.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Selected;
                    m_LossCompBeforeDUT.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Unselected;
					break;
				// Any value other than the two loss types is shown as after-DUT.
				default:
                    m_LossCompAfterDUT.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Selected;
                    m_LossCompBeforeDUT.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Unselected;
					break;
			}
		}
	}
}
