/*
 * Extends the noise figure export panel with an "Uncertainty Results" key that covers three
 * uncertainty-trace data types. It adds the key at position 5, moves Save As to 6, and includes
 * the new key in the one-of-N group. It maps each uncertainty type to trace data. A separate enum
 * parameter holds which uncertainty variant is chosen. Clicking the key copies that variant into
 * the shared export data type, so the generic selection and button-state logic picks it up. The
 * key's supplemental label follows the variant, both on every value change and on each panel
 * activation.
 */
using System;
using System.Windows.Forms;
using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;

using Agilent.SA.Serialize;
using Keysight.SA.Data;
using Agilent.SA.Types;
using Agilent.SA.Measurements.NoiseFigure;

namespace Agilent.SA.NoiseFigure
{
	public class NoiseFigureExport2FpPanelInfo : NoiseFigureExportPanelInfo
	{
        protected IOneOfNSelectionBranchSoftKeyInfo m_UncertTraceKey;
        /// <summary>
        /// Holds the chosen uncertainty variant. It is kept apart from m_ExportDataType, which only
        /// takes this value when the key is clicked.
        /// </summary>
        private IEnumParameter m_ExportUncertTraceDataType;

        public NoiseFigureExport2FpPanelInfo(IDataDictionary dic)
            : base(dic)
		{
            m_ExportUncertTraceDataType = dic.SafeGet<IEnumParameter>(NameStrings.ExportUncertTraceDataType);
		}

		protected override void CreateSoftKeys()
		{
            // The base keys are created first. CreateOneOfNList later groups them together with
            // this key.
            base.CreateSoftKeys();

			#region init m_UncertTraceKey
            m_UncertTraceKey = SoftKeyInfoFactory.CreateInstance(m_UncertTraceKey);
            m_UncertTraceKey.Name = "m_UncertTraceKey";
            m_UncertTraceKey.ButtonStyle = BranchStyle.GroupSelect;
            // Position 5 goes to this key, so AddSaveAsKey moves Save As to 6.
            m_UncertTraceKey.Position = 5;
            m_UncertTraceKey.SetMultilineLabels("Uncertainty\nResults");
            m_UncertTraceKey.SetMultilineSupplemental("User Cal");
            m_UncertTraceKey.BranchContext = new SoftPanelActivationInfo(typeof(ExportUncertaintyPanelInfo));
            m_UncertTraceKey.Click += OnUncertTraceKeyClicked;
            m_UncertTraceKey.HelpContext = 28075;
            this.Add(m_UncertTraceKey);
			#endregion
		}
        protected override void AddSaveAsKey()
        {
            base.AddSaveAsKey();
            m_SaveAs.Position = 6;
        }

        private void OnUncertTraceKeyClicked(object sender, EventArgs e)
        {
            // Copies the variant into the general export type. For example, ModeCalUncertTrace
            // becomes the export type, and the refresh then highlights this key.
            m_ExportDataType.Value = m_ExportUncertTraceDataType.Value;
            RefreshSelectedButton();
            UpdateButtonState();
        }

        protected override void ConnectEvents()
        {
            // This subscription is made before the base wiring. It keeps the supplemental label in
            // step whenever the variant changes elsewhere.
            AddEventInfo(m_ExportUncertTraceDataType, new EventHandler(UncertTraceDataTypeValueChanged), "AfterValueChanged", true); 

            base.ConnectEvents();
        }

        protected override void OnActivated(object sender, EventArgs e)
        {
            base.OnActivated(sender, e);
            // The handler is called with nulls so the label matches the current variant as soon as
            // the panel shows, without waiting for a change event.
            UncertTraceDataTypeValueChanged(null, null);
        }

        private void UncertTraceDataTypeValueChanged(object sender, EventArgs e)
        {
            NoiseFigureEnums.ImportExportDataType dataType = (NoiseFigureEnums.ImportExportDataType)m_ExportUncertTraceDataType.Value;
            // UserCalUncertTrace shows "User Cal" and ModeCalUncertTrace shows "Internal Cal".
            // Every other value, including UncalUncertTrace, falls through to "Uncal".
            if (dataType == NoiseFigureEnums.ImportExportDataType.UserCalUncertTrace)
            {
                m_UncertTraceKey.SetMultilineSupplemental("User Cal");
            }
            else if (dataType == NoiseFigureEnums.ImportExportDataType.ModeCalUncertTrace)
            { 
                m_UncertTraceKey.SetMultilineSupplemental("Internal Cal");
            }
            else
            {
                m_UncertTraceKey.SetMultilineSupplemental("Uncal");
            }
        }

        protected override void CreateOneOfNList()
        {
            // This replaces the base grouping with a new list that also holds the uncertainty key,
            // so only one of these six keys appears selected at a time.
            m_OneOfNList = new OneOfNInfoList();
            m_OneOfNList.Add(m_Limits);
            m_OneOfNList.Add(m_MeasResults);
            m_OneOfNList.Add(m_ENRTable);
            m_OneOfNList.Add(m_LossComp);
            m_OneOfNList.Add(m_FreqList);
            m_OneOfNList.Add(m_UncertTraceKey);
            OneOfNInfoListCollection.Add(m_OneOfNList);
        }

        protected override void InitDataTypeToContainerTypeTable()
        {
            base.InitDataTypeToContainerTypeTable();
            // All three uncertainty variants are saved as trace data, in addition to the base
            // mappings.
            m_DataTypeToContainerTypeTable.Add(NoiseFigureEnums.ImportExportDataType.UserCalUncertTrace, DataContainerType.TraceData);
            m_DataTypeToContainerTypeTable.Add(NoiseFigureEnums.ImportExportDataType.ModeCalUncertTrace, DataContainerType.TraceData);
            m_DataTypeToContainerTypeTable.Add(NoiseFigureEnums.ImportExportDataType.UncalUncertTrace, DataContainerType.TraceData);
        }

        protected override void RefreshSelectedButton()
        {
            base.RefreshSelectedButton();
            NoiseFigureEnums.ImportExportDataType dataType = (NoiseFigureEnums.ImportExportDataType)m_ExportDataType.Value;

            // The base picks a button first. Any of the three uncertainty types then overrides
            // that choice with the uncertainty key.
            if (dataType == NoiseFigureEnums.ImportExportDataType.UserCalUncertTrace
                || dataType == NoiseFigureEnums.ImportExportDataType.ModeCalUncertTrace
                || dataType == NoiseFigureEnums.ImportExportDataType.UncalUncertTrace)
            {
                m_SelectedButton = m_UncertTraceKey as SoftKeyInfo;
            }

        }

    }
}
