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
	/// Soft panel to select the ENR table that an import loads.
    /// </summary>
	public class ImportENRPanelInfo : SoftPanelInfo
	{
        #region DataMembers

        /// <summary>
        /// Groups the two table keys so only one of them shows as chosen.
        /// </summary>
        private OneOfNInfoList m_OneOfNList = null;
        private IEnumParameter m_ImportDataType;
        private IEnumParameter m_ImportENRDataType;
        private IOneOfNSelectionSoftKeyInfo m_MeasTable;
        private IOneOfNSelectionSoftKeyInfo m_CalTable;
        #endregion

        /// <summary>
		/// Constructor
		/// </summary>
        public ImportENRPanelInfo(IDataDictionary dd) : base(dd)
		{		
			InitializeComponent();
            // Built after InitializeComponent, because before that the two keys are still null and
            // would be added as null.
            m_OneOfNList = new OneOfNInfoList();

            m_OneOfNList.Add(m_MeasTable);

            m_OneOfNList.Add(m_CalTable);

            // Registering the group with the panel is what makes its one-of-N behaviour take
            // effect.
            OneOfNInfoListCollection.Add(m_OneOfNList);

            m_ImportDataType = _dataDictionary.SafeGet<IEnumParameter>("ImportDataType");
            m_ImportENRDataType = _dataDictionary.SafeGet<IEnumParameter>("ImportENRDataType");
            // Only this parameter raises the rehighlight, and the highlight reads it too.
            m_ImportENRDataType.ValueChanged += ImportENRDataTypeValueChanged; 
            
            // Rehighlights on each activation, so the keys follow the ENR data type held while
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

            #region Setup Buttons - Table Measured ENR

            m_MeasTable = SoftKeyInfoFactory.CreateInstance(m_MeasTable);

            this.m_MeasTable.Enabled = true;
            this.m_MeasTable.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Selected;
            this.m_MeasTable.Name = "m_measTable";
            this.m_MeasTable.Position = 0;
            this.m_MeasTable.ButtonStyle = Agilent.SA.AppCommon.ImmediateActionStyle.UsesOneOfN;
            this.m_MeasTable.SetMultilineLabels(SoftpanelResources.MeasCommonTable);
            this.m_MeasTable.UserEnabled = true;
            this.m_MeasTable.Visible = true;
            this.m_MeasTable.InAllPages = true;
            this.m_MeasTable.Click = OnClickMeasTable;

            Add(m_MeasTable);
            #endregion

            #region Setup Buttons - Table Calibrated ENR

            m_CalTable = SoftKeyInfoFactory.CreateInstance(m_CalTable);

            this.m_CalTable.Enabled = true;
            this.m_CalTable.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Enabled;
            this.m_CalTable.Name = "m_calTable";
            this.m_CalTable.Position = 1;
            this.m_CalTable.ButtonStyle = Agilent.SA.AppCommon.ImmediateActionStyle.UsesOneOfN;
            this.m_CalTable.SetMultilineLabels(SoftpanelResources.CalTable);
            this.m_CalTable.UserEnabled = true;
            this.m_CalTable.Visible = true;
            this.m_CalTable.InAllPages = true;
            this.m_CalTable.Click = OnClickCalTable;

            Add(m_CalTable);
            #endregion

            #region misc soft panel settings

			this.Title = SoftpanelResources.ImportEnrTitle;

            HelpContext = 27388;
			#endregion
		}
        #endregion // InitializeComponent()

        #region Private Event handlers

        private void OnClickCalTable(object sender, EventArgs e)
        {
            // The same value is written to both parameters; the shared one selects what the import
            // loads, the ENR one drives the highlight.
            m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.CalTable;
            m_ImportENRDataType.Value = NoiseFigureEnums.ImportExportDataType.CalTable;

            var panel = ParentControl as SoftPanelContainer;
            if (panel != null)
            {
                panel.Previous();
            }
        }

        private void OnClickMeasTable(object sender, EventArgs e)
        {
            m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.MeasTable;
            m_ImportENRDataType.Value = NoiseFigureEnums.ImportExportDataType.MeasTable;

            var panel = ParentControl as SoftPanelContainer;
            if (panel != null)
            {
                panel.Previous();
            }
        }

        private void ImportENRDataTypeValueChanged(object sender, EventArgs e)
        {
            RefreshSelectedButton();
        }

        private void OnActivated(object sender, EventArgs e)
        {
            RefreshSelectedButton();
        }

        /// <summary>
        /// Highlights the table held by the ENR data type, whatever the shared data type holds.
        /// </summary>
        private void RefreshSelectedButton()
        {
            switch ((NoiseFigureEnums.ImportExportDataType)m_ImportENRDataType.Value)
            {
                case NoiseFigureEnums.ImportExportDataType.MeasTable:
                    m_MeasTable.KeyState = SoftKeyStates.Selected;
                    m_CalTable.KeyState = SoftKeyStates.Enabled;
                    break;
                case NoiseFigureEnums.ImportExportDataType.CalTable:
                    m_CalTable.KeyState = SoftKeyStates.Selected;
                    m_MeasTable.KeyState = SoftKeyStates.Enabled;
                    break;
                // Any type other than the two ENR tables falls back to the measured table, which
                // matches how the keys are built.
                default:
                    m_MeasTable.KeyState = SoftKeyStates.Selected;
                    m_CalTable.KeyState = SoftKeyStates.Enabled;
                    break;
            }
        }
        #endregion
    }
}
