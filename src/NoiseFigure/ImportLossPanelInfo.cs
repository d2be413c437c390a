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

namespace Agilent.SA.NoiseFigure
{
	/// <summary>
	/// Soft panel to select the loss compensation table that an import loads.
    /// </summary>
	public class ImportLossPanelInfo : SoftPanelInfo 
	{
        #region DataMembers

        /// <summary>
        /// Shared with the other import panels; the keys here set it to CompBeforeDUT or
        /// CompAfterDUT.
        /// </summary>
        private IEnumParameter m_ImportDataType;
        /// <summary>
        /// Holds the last loss table chosen here; changes to it trigger a rehighlight.
        /// </summary>
        private IEnumParameter m_ImportLossDataType ;
        protected IOneOfNSelectionSoftKeyInfo m_LossCompBeforeDUT;
        protected IOneOfNSelectionSoftKeyInfo m_LossCompAfterDUT;

        #endregion

        /// <summary>
		/// Constructor
		/// </summary>
		public ImportLossPanelInfo(IDataDictionary dd) : base(dd)
		{		
			InitializeComponent();

            m_ImportDataType = _dataDictionary.SafeGet<IEnumParameter>("ImportDataType");
            m_ImportLossDataType = _dataDictionary.SafeGet<IEnumParameter>("ImportLossDataType");
            // The handler reads this parameter; every key writes it together with the shared one.
            m_ImportLossDataType.ValueChanged += ImportLossDataType_ValueChanged;

            // Rehighlights on each activation, so the keys follow the loss data type held while
            // this panel was not shown.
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
            #region loss soft keys

            this.m_LossCompBeforeDUT = SoftKeyInfoFactory.CreateInstance(m_LossCompBeforeDUT);
            this.m_LossCompBeforeDUT.Enabled = true;
            this.m_LossCompBeforeDUT.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Selected;
            this.m_LossCompBeforeDUT.Name = "m_lossCompBeforeDUT";
            this.m_LossCompBeforeDUT.Position = 0;
            this.m_LossCompBeforeDUT.ButtonStyle = Agilent.SA.AppCommon.ImmediateActionStyle.UsesOneOfN;
            this.m_LossCompBeforeDUT.SetMultilineLabels(SoftpanelResources.LossCompBeforeDut);
            this.m_LossCompBeforeDUT.UserEnabled = false;
            this.m_LossCompBeforeDUT.Visible = true;
            this.m_LossCompBeforeDUT.InAllPages = true;
            this.m_LossCompBeforeDUT.Click = OnClickBeforeDUT;
            Add(m_LossCompBeforeDUT);

            this.m_LossCompAfterDUT = SoftKeyInfoFactory.CreateInstance(m_LossCompAfterDUT);
            this.m_LossCompAfterDUT.Enabled = true;
            this.m_LossCompAfterDUT.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Enabled;
            this.m_LossCompAfterDUT.Name = "m_lossCompAfterDUT";
            this.m_LossCompAfterDUT.Position = 1;
            this.m_LossCompAfterDUT.ButtonStyle = Agilent.SA.AppCommon.ImmediateActionStyle.UsesOneOfN;
            this.m_LossCompAfterDUT.SetMultilineLabels(SoftpanelResources.LossCompAfterDut);
            this.m_LossCompAfterDUT.UserEnabled = false;
            this.m_LossCompAfterDUT.Visible = true;
            this.m_LossCompAfterDUT.InAllPages = true;
            this.m_LossCompAfterDUT.Click = OnClickAfterDUT;
            Add(m_LossCompAfterDUT);
            #endregion

            this.Title = SoftpanelResources.ImportLossTitle;

            HelpContext = 27389;
		}
        #endregion // InitializeComponent()

        #region Private Event handlers
        private void OnClickBeforeDUT(object sender, EventArgs e)
        {
            // Both parameters are written with the same value: the shared one selects what the
            // import loads, the loss one drives the highlight.
            m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.CompBeforeDUT;
            m_ImportLossDataType.Value = NoiseFigureEnums.ImportExportDataType.CompBeforeDUT;

            var panel = ParentControl as SoftPanelContainer;
            if (panel != null)
            {
                panel.Previous();
            }
        }

        private void OnClickAfterDUT(object sender, EventArgs e)
        {
            m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.CompAfterDUT;
            m_ImportLossDataType.Value = NoiseFigureEnums.ImportExportDataType.CompAfterDUT;

            var panel = ParentControl as SoftPanelContainer;
            if (panel != null)
            {
                panel.Previous();
            }
        }

        private void ImportLossDataType_ValueChanged(object sender, EventArgs e)
        {
            RefreshSelectedButton();
        }

        private void OnActivated(object sender, EventArgs e)
        {
            RefreshSelectedButton();
        }

        /// <summary>
        /// The highlight follows the loss data type, whatever import kind the shared one holds.
        /// </summary>
        private void RefreshSelectedButton()
        {
            switch ((NoiseFigureEnums.ImportExportDataType)m_ImportLossDataType.Value)
            {
                case NoiseFigureEnums.ImportExportDataType.CompBeforeDUT:
                    m_LossCompBeforeDUT.KeyState = SoftKeyStates.Selected;
                    m_LossCompAfterDUT.KeyState = SoftKeyStates.Enabled;
                    break;
                // Every value other than CompBeforeDUT, including limit and ENR types, highlights
                // After DUT.
                default:
                    m_LossCompAfterDUT.KeyState = SoftKeyStates.Selected;
                    m_LossCompBeforeDUT.KeyState = SoftKeyStates.Enabled;
                    break;
            }
        }
        #endregion
    }
}
