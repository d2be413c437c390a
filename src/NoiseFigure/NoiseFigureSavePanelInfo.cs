/*
 * Adapts the generic save panel to noise figure data. Clicking Save Data branches to the
 * two-key-set export panel when the new uncertainty calculator is enabled, and to the plain export
 * panel otherwise. The export data type, read from the data dictionary, is turned into a label by
 * GetSelectedButtonText. That label is written to the Save Data key's second supplemental text
 * whenever the panel paints, becomes the active context, or the export type changes. ConnectEvents
 * and DisconnectEvents attach and detach the same three handlers as a pair.
 */
using System;
using System.Windows.Forms;
using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Serialize;
using Agilent.SA.Utility;
using MeasCore;

using Agilent.SA.Measurements;
using Agilent.SA.Measurements.NoiseFigure;
using Keysight.SA.Data;
using MeasCore.Processing;

namespace Agilent.SA.NoiseFigure
{
	public class NoiseFigureSavePanelInfo : SavePanelInfo
	{
        /// <summary>
        /// This is the same "ExportDataType" parameter that the export panels set, so a choice made
        /// there shows up here.
        /// </summary>
        private IEnumParameter m_ExportDataType;
        private IBooleanParameter m_EnableNewUncertCalc;

        public NoiseFigureSavePanelInfo(IDataDictionary dic)
            : base(dic)
        {
            m_ExportDataType = _dataDictionary.SafeGet<IEnumParameter>("ExportDataType");
            m_EnableNewUncertCalc = _dataDictionary.SafeGet<IBooleanParameter>(NameStrings.EnableNewUncertCalc);
        }

        protected override void OnClickSaveData(object sender, EventArgs e)
        {
            // The flag is read at click time, so the target panel follows the flag's current
            // value, not its value at construction.
            if (m_EnableNewUncertCalc.Value)
            {
                _saveData.BranchContext = new SoftPanelActivationInfo(typeof(NoiseFigureExport2FpPanelInfo));
            }
            else
            {
                _saveData.BranchContext = new SoftPanelActivationInfo(typeof(NoiseFigureExportPanelInfo));
            }	            
        }

        protected override string GetSelectedButtonText()
        {
            string selectedbuttontext = "";
            // Any value without its own case, such as the three uncertainty trace types, falls to
            // the default and shows the fixed text "Uncertainty".
            switch ((NoiseFigureEnums.ImportExportDataType)m_ExportDataType.Value)
            {
                case NoiseFigureEnums.ImportExportDataType.Limit:
                    selectedbuttontext = SoftpanelResources.Limits;
                    break;
                case NoiseFigureEnums.ImportExportDataType.NFEnrMeasTable:
                    selectedbuttontext = SoftpanelResources.EnrMeasTable;
                    break;
                case NoiseFigureEnums.ImportExportDataType.NFEnrCalTable:
                    selectedbuttontext = SoftpanelResources.EnrCalTable;
                    break;
                case NoiseFigureEnums.ImportExportDataType.LossCompensationBeforeDut:
                    selectedbuttontext = SoftpanelResources.LossBeforeDut;
                    break;
                case NoiseFigureEnums.ImportExportDataType.LossCompensationAfterDut:
                    selectedbuttontext = SoftpanelResources.LossAfterDut;
                    break;
                case NoiseFigureEnums.ImportExportDataType.FrequencyList:
                    selectedbuttontext = SoftpanelResources.FreqList;
                    break;
                case NoiseFigureEnums.ImportExportDataType.MeasResults:
                    selectedbuttontext = SoftpanelResources.MeasResults;
                    break;
                default:
                    selectedbuttontext = "Uncertainty";
                    break;
            }
            return selectedbuttontext;
        }

        protected override void ConnectEvents()
        {
            base.ConnectEvents();
            // Refreshing on paint and on activation keeps the label right even if the value
            // changed while these handlers were detached.
            this.SoftPanel.Paint += SoftPanelPaint;
            this.SoftPanel.ActiveContext += SoftPanelActiveContext;
            m_ExportDataType.ValueChanged += new EventHandler(ExportDataTypeValueChanged);
        }

        protected override void DisconnectEvents()
        {
            base.DisconnectEvents();
            this.SoftPanel.Paint -= SoftPanelPaint;
            this.SoftPanel.ActiveContext -= SoftPanelActiveContext;
            // A freshly built delegate still unsubscribes the earlier one, because C# delegate
            // equality compares the target and the method.
            m_ExportDataType.ValueChanged -= new EventHandler(ExportDataTypeValueChanged);
        }

        protected virtual void SoftPanelPaint(object sender, PaintEventArgs e)
        {
            _saveData.SupplementalText2 = GetSelectedButtonText();
        }

        protected virtual void SoftPanelActiveContext(object sender, EventArgs e)
        {
            _saveData.SupplementalText2 = GetSelectedButtonText();
        }

        protected void ExportDataTypeValueChanged(object sender, EventArgs e)
        {
            _saveData.SupplementalText2 = GetSelectedButtonText();
        }
	}
}
