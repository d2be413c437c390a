using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements.NoiseFigure;
using Agilent.SA.Serialize;
using Keysight.SA.Data;

namespace Agilent.SA.NoiseFigure
{
    /// <summary>
    /// Noise Figure Export Panel Info class
    /// </summary>
    public class NoiseFigureExportPanelInfo : SoftPanelInfo
    {
        /// <summary>
        /// ExportDataType tag
        /// </summary>
        protected IEnumParameter m_ExportDataType;
        /// <summary>
        /// LossDataType tag
        /// </summary>
        protected IEnumParameter m_ExportLossDataType;
        /// <summary>
        /// ExportENRDataType tag
        /// </summary>
        protected IEnumParameter m_ExportENRDataType;
        /// <summary>
        /// ExportSelectedLimit tag
        /// </summary>
        protected IEnumParameter m_ExportSelectedLimit;
        /// <summary>
        /// Selected Button
        /// </summary>
        protected SoftKeyInfo m_SelectedButton;
        /// <summary>
        /// Collection of buttons for Export OneOfN list
        /// </summary>
        protected OneOfNInfoList m_OneOfNList;
        /// <summary>
        /// Meas Results button
        /// </summary>
        protected IOneOfNSelectionSoftKeyInfo m_MeasResults;
        /// <summary>
        /// Freq List button
        /// </summary>
        protected IOneOfNSelectionSoftKeyInfo m_FreqList;
        /// <summary>
        /// Enr Table button
        /// </summary>
        protected IOneOfNSelectionBranchSoftKeyInfo m_ENRTable;
        /// <summary>
        /// Loss Comp button
        /// </summary>
        protected IOneOfNSelectionBranchSoftKeyInfo m_LossComp;
        /// <summary>
        /// Limits button
        /// </summary>
        protected IOneOfNSelectionBranchSoftKeyInfo m_Limits;
        /// <summary>
        /// Save As button
        /// </summary>
        protected IImmediateActionSoftKeyInfo m_SaveAs;
        /// <summary>
        /// Save Recall service
        /// </summary>
        protected ISaveRecallService m_SaveRecallService;

        /// <summary>
        /// This dictionary is used to store the corrolation between a data export type and a data container type
        /// </summary>
        protected Dictionary<NoiseFigureEnums.ImportExportDataType, DataContainerType> m_DataTypeToContainerTypeTable =
            new Dictionary
                <NoiseFigureEnums.ImportExportDataType, DataContainerType>();

        /// <summary>
        /// Default Constructor
        /// </summary>
        /// <param name="dd">The data dictionary used by the softkey that will use this panel</param>
        public NoiseFigureExportPanelInfo(IDataDictionary dd)
            : base(dd)
        {
            // Add buttons
            m_ExportDataType = _dataDictionary.SafeGet<IEnumParameter>("ExportDataType");
            // The four export parameters must be fetched before CreateSoftKeys and
            // RefreshSelectedButton run, since RefreshSelectedButton reads m_ExportDataType.Value
            // to pick the highlighted key.
            m_ExportLossDataType = _dataDictionary.SafeGet<IEnumParameter>("ExportLossDataType");
            m_ExportENRDataType = _dataDictionary.SafeGet<IEnumParameter>("ExportENRDataType");
            m_ExportSelectedLimit = _dataDictionary.SafeGet<IEnumParameter>("ExportSelectedLimit");
            CreateSoftKeys();
            // The table must be filled before any Save As click; a data type missing from it makes
            // Save As export nothing and only return to the previous panel.
            InitDataTypeToContainerTypeTable();
            // CreateSoftKeys must run first so the list holds the created key objects rather than
            // null fields.
            CreateOneOfNList();
            // Picks the initially highlighted key from the stored export type so the panel opens
            // showing the current choice.
            RefreshSelectedButton();
            m_SaveRecallService = InstrumentServiceProvider.GetService<ISaveRecallService>();
            ActiveContext = OnActivated;
            HelpContext = 27380;
        }

        /// <summary>
        /// Initialize the dictionary to be used for corrolation between a data export type and a data container type
        /// </summary>
        protected virtual void InitDataTypeToContainerTypeTable()
        {
            m_DataTypeToContainerTypeTable.Add(NoiseFigureEnums.ImportExportDataType.LossAfterDut,
                                               DataContainerType.TwoPortNetwork);
            m_DataTypeToContainerTypeTable.Add(NoiseFigureEnums.ImportExportDataType.LossBeforeDut,
                                               DataContainerType.TwoPortNetwork);
            m_DataTypeToContainerTypeTable.Add(NoiseFigureEnums.ImportExportDataType.EnrHot,
                                               DataContainerType.EnrTable);
            m_DataTypeToContainerTypeTable.Add(NoiseFigureEnums.ImportExportDataType.EnrCold,
                                               DataContainerType.EnrTable);
            m_DataTypeToContainerTypeTable.Add(NoiseFigureEnums.ImportExportDataType.FreqList,
                                               DataContainerType.FrequencyList);
            m_DataTypeToContainerTypeTable.Add(NoiseFigureEnums.ImportExportDataType.LimitFail,
                                               DataContainerType.LimitLine);
            m_DataTypeToContainerTypeTable.Add(NoiseFigureEnums.ImportExportDataType.MeasurementResult,
                                               DataContainerType.MeasurementResult);
        }

        /// <summary>
        /// Create OneOfNList
        /// </summary>
        protected virtual void CreateOneOfNList()
        {
            // Grouping the five keys as one-of-N lets UpdateButtonState mark exactly one of them
            // Selected; Save As is kept out so it is never highlighted.
            m_OneOfNList = new OneOfNInfoList();

            //Add softkeys into OneOfN list
            m_OneOfNList.Add(m_Limits);
            m_OneOfNList.Add(m_MeasResults);
            m_OneOfNList.Add(m_ENRTable);
            m_OneOfNList.Add(m_LossComp);
            m_OneOfNList.Add(m_FreqList);
            OneOfNInfoListCollection.Add(m_OneOfNList);
        }

        /// <summary>
        /// Create Export SoftKeys and add them to collection.  Careful to also update HelpContext;
        /// </summary>
        protected virtual void CreateSoftKeys()
        {
            // The factory call receives the still-null field and supplies the concrete key
            // instance for that interface type.
            m_Limits = SoftKeyInfoFactory.CreateInstance(m_Limits);
            m_Limits.Name = "m_limits";
            m_Limits.ButtonStyle = BranchStyle.Check;
            m_Limits.Position = 0;
            m_Limits.SetMultilineLabels(SoftpanelResources.Limits);
            // Starts with limit 1 shown; LimitsSupplementalInfo replaces it with the real
            // selection on activation or change.
            m_Limits.SetMultilineSupplemental(string.Format(SoftpanelResources.LimitFormat, 1));
            // Pressing the key also branches to the limit sub-panel, where the limit number is
            // chosen.
            m_Limits.BranchContext = new SoftPanelActivationInfo(typeof (ExportLimitPanelInfo));
            m_Limits.Click += OnClickLimits;
            m_Limits.HelpContext = 27381;
            Add(m_Limits);

            m_MeasResults = SoftKeyInfoFactory.CreateInstance(m_MeasResults);
            m_MeasResults.Enabled = true;
            m_MeasResults.KeyState = SoftKeyStates.Inactive;
            m_MeasResults.Name = "m_MeasResults";
            m_MeasResults.Position = 1;
            m_MeasResults.SetMultilineLabels(SoftpanelResources.MeasResults);
            m_MeasResults.UserEnabled = false;
            m_MeasResults.Visible = true;
            m_MeasResults.InAllPages = true;
            m_MeasResults.Click += OnClickMeasResults;
            m_MeasResults.HelpContext = 27382;
            Add(m_MeasResults);

            m_ENRTable = SoftKeyInfoFactory.CreateInstance(m_ENRTable);
            m_ENRTable.Name = "m_enrTable";
            m_ENRTable.ButtonStyle = BranchStyle.Check;
            m_ENRTable.Position = 2;
            m_ENRTable.SetMultilineLabels(SoftpanelResources.EnrTable);
            // Initial text only; ENRTableSupplementalInfo corrects it from ExportENRDataType on
            // activation.
            m_ENRTable.SetMultilineSupplemental(SoftpanelResources.MeasCommon);
            m_ENRTable.BranchContext = new SoftPanelActivationInfo(typeof (ExportENRPanelInfo));
            m_ENRTable.Click += OnClickENRTable;
            m_ENRTable.HelpContext = 27383;
            Add(m_ENRTable);

            m_LossComp = SoftKeyInfoFactory.CreateInstance(m_LossComp);
            m_LossComp.Name = "m_lossComp";
            m_LossComp.ButtonStyle = BranchStyle.Check;
            m_LossComp.Position = 3;
            m_LossComp.SetMultilineLabels(SoftpanelResources.LossComp);
            // Initial text only; LossCompSupplementalInfo corrects it from ExportLossDataType on
            // activation.
            m_LossComp.SetMultilineSupplemental(SoftpanelResources.BeforeDut);
            m_LossComp.BranchContext = new SoftPanelActivationInfo(typeof (ExportLossPanelInfo));
            m_LossComp.Click += OnClickLossComp;
            m_LossComp.HelpContext = 27384;
            Add(m_LossComp);

            m_FreqList = SoftKeyInfoFactory.CreateInstance(m_FreqList);
            m_FreqList.Enabled = true;
            m_FreqList.KeyState = SoftKeyStates.Inactive;
            m_FreqList.Name = "m_FreqList";
            m_FreqList.Position = 4;
            m_FreqList.SetMultilineLabels(SoftpanelResources.FreqList);
            m_FreqList.UserEnabled = false;
            m_FreqList.Visible = true;
            m_FreqList.InAllPages = true;
            m_FreqList.Click += OnClickFreqList;
            m_FreqList.HelpContext = 27385;
            Add(m_FreqList);

            AddSaveAsKey();

            Title = SoftpanelResources.ExportDataTitle;
            // Automatic "more" paging is turned off so the keys keep their fixed positions 0 to 5
            // on one page.
            _morePageAuto = false;
        }

        /// <summary>
        /// This method is used to add the Save As key to the softpanel.
        /// It is virtual so it can be overridden
        /// </summary>
        protected virtual void AddSaveAsKey()
        {
            m_SaveAs = SoftKeyInfoFactory.CreateInstance(m_SaveAs);
            m_SaveAs.ButtonStyle = ImmediateActionStyle.Software;
            m_SaveAs.Name = "m_saveAs";
            // Position 5 follows the five export keys at positions 0 to 4; an override of this
            // method should keep the slot free of clashes.
            m_SaveAs.Position = 5;
            m_SaveAs.SetMultilineLabels(SoftpanelResources.SaveAs);
            m_SaveAs.HelpContext = 27599;
            m_SaveAs.Click += OnClickSaveAs;
            Add(m_SaveAs);
        }

        /// <summary>
        /// Add the event info to be hooked up so that the buttons and supplemental text are updated
        /// when one of the export parameters changes
        /// </summary>
        protected override void ConnectEvents()
        {
            // Each handler keeps the panel in step when a parameter changes from outside this
            // panel, such as from a sub-panel or a remote command.
            AddEventInfo(m_ExportDataType, ExportDataTypeValueChanged, "AfterValueChanged", true);
            AddEventInfo(m_ExportLossDataType, ExportLossDataTypeValueChanged, "AfterValueChanged", true);
            AddEventInfo(m_ExportENRDataType, ExportENRDataTypeValueChanged, "AfterValueChanged", true);
            AddEventInfo(m_ExportSelectedLimit, ExportSelectedLimitValueChanged, "AfterValueChanged", true);
            base.ConnectEvents();
        }

        /// <summary>
        /// The panel has been activated. So lets update the buttons and supplemental text
        /// for Export Localization
        /// </summary>     
        protected virtual void OnActivated(object sender, EventArgs e)
        {
            // Supplemental labels are recomputed on every activation because the sub-selections
            // may have changed while the panel was hidden.
            UpdateButtonState();
            ENRTableSupplementalInfo();
            LossCompSupplementalInfo();
            LimitsSupplementalInfo();
        }

        #region Handlers
        /// <summary>
        /// OnClickLimits event handler
        /// </summary>
        private void OnClickLimits(object sender, EventArgs e)
        {
            m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.LimitFail;
            // The refresh order matters here too: the selected key is recomputed from the new
            // value before key states are redrawn.
            RefreshSelectedButton();
            UpdateButtonState();
        }

        /// <summary>
        /// OnClickMeasResults event handler
        /// </summary>
        private void OnClickMeasResults(object sender, EventArgs e)
        {
            m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.MeasurementResult;
            RefreshSelectedButton();
            UpdateButtonState();
        }

        /// <summary>
        /// OnClickENRTable event handler
        /// </summary>
        private void OnClickENRTable(object sender, EventArgs e)
        {
            // The ENR key exports whichever ENR variant (hot or cold) is currently chosen in the
            // ENR sub-panel rather than a fixed type.
            m_ExportDataType.Value = m_ExportENRDataType.Value;
            RefreshSelectedButton();
            UpdateButtonState();
        }

        /// <summary>
        /// OnClickLossComp event handler
        /// </summary>
        private void OnClickLossComp(object sender, EventArgs e)
        {
            // The loss key likewise exports the loss variant chosen in its sub-panel, before or
            // after the DUT.
            m_ExportDataType.Value = m_ExportLossDataType.Value;
            RefreshSelectedButton();
            UpdateButtonState();
        }

        /// <summary>
        /// OnClickFreqList event handler
        /// </summary>
        private void OnClickFreqList(object sender, EventArgs e)
        {
            m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.FreqList;
            RefreshSelectedButton();
            UpdateButtonState();
        }

        /// <summary>
        /// Handles updating of button states when ExportDataType changes
        /// </summary>
        private void ExportDataTypeValueChanged(object sender, EventArgs e)
        {
            // RefreshSelectedButton must run before UpdateButtonState, since the latter highlights
            // whatever m_SelectedButton holds.
            RefreshSelectedButton();
            UpdateButtonState();
        }

        /// <summary>
        /// Handles updating of button states when ExportENRDataType changes
        /// </summary>
        private void ExportENRDataTypeValueChanged(object sender, EventArgs e)
        {
            ENRTableSupplementalInfo();
        }

        /// <summary>
        /// Handles updating of button states when ExportLossDataType changes
        /// </summary>
        private void ExportLossDataTypeValueChanged(object sender, EventArgs e)
        {
            LossCompSupplementalInfo();
        }

        /// <summary>
        /// Handles updating of button states when ExportSelectedLimit changes
        /// </summary>
        private void ExportSelectedLimitValueChanged(object sender, EventArgs e)
        {
            LimitsSupplementalInfo();
        }
        #endregion

        #region Supplemental Info
        /// <summary>
        /// Updates the Supplemental information in the ENR Table button
        /// </summary>
        private void ENRTableSupplementalInfo()
        {
            NoiseFigureEnums.ImportExportDataType exportENRDataType =
                (NoiseFigureEnums.ImportExportDataType)m_ExportENRDataType.Value;

            // Any value other than EnrCold shows the cal-table text, so an unexpected ENR type is
            // labelled as the cal table.
            if (exportENRDataType == NoiseFigureEnums.ImportExportDataType.EnrCold)
                m_ENRTable.SetMultilineSupplemental(SoftpanelResources.MeasCommon);
            else
                m_ENRTable.SetMultilineSupplemental(SoftpanelResources.CalTable);
        }

        /// <summary>
        /// Updates the Supplemental information in the Loss Comp button
        /// </summary>
        private void LossCompSupplementalInfo()
        {
            NoiseFigureEnums.ImportExportDataType exportLossDataType =
                (NoiseFigureEnums.ImportExportDataType)m_ExportLossDataType.Value;

            // Any value other than LossBeforeDut is labelled as after the DUT.
            if (exportLossDataType == NoiseFigureEnums.ImportExportDataType.LossBeforeDut)
                m_LossComp.SetMultilineSupplemental(SoftpanelResources.BeforeDut);
            else
                m_LossComp.SetMultilineSupplemental(SoftpanelResources.AfterDut);
        }

        /// <summary>
        /// Updates the Supplemental information in the limits button
        /// </summary>
        private void LimitsSupplementalInfo()
        {
            // Only the four listed limits update the text; any other value leaves the previous
            // supplemental label unchanged. For example LimP3 shows LimitFormat formatted with 3.
            switch ((NoiseFigureEnums.LimitEnum)m_ExportSelectedLimit.Value)
            {
                case NoiseFigureEnums.LimitEnum.LimP1:
                    m_Limits.SetMultilineSupplemental(string.Format(SoftpanelResources.LimitFormat, 1));
                    break;
                case NoiseFigureEnums.LimitEnum.LimP2:
                    m_Limits.SetMultilineSupplemental(string.Format(SoftpanelResources.LimitFormat, 2));
                    break;
                case NoiseFigureEnums.LimitEnum.LimP3:
                    m_Limits.SetMultilineSupplemental(string.Format(SoftpanelResources.LimitFormat, 3));
                    break;
                case NoiseFigureEnums.LimitEnum.LimP4:
                    m_Limits.SetMultilineSupplemental(string.Format(SoftpanelResources.LimitFormat, 4));
                    break;
            }
        }

        #endregion

        #region SaveAs page methods
        /// <summary>
        /// OnClickSaveAs Handler
        ///     - show the export as dialog
        ///     - go back to measure status
        /// </summary>
        protected virtual void OnClickSaveAs(object sender, EventArgs e)
        {            
            // While the help provider state is set, a press of Save As does nothing, not even
            // navigating back.
            if (AppHelpProvider.State)
            {
                return;
            }

            if (m_SaveRecallService != null)
            {
                // Export As Data Type dialog
                NoiseFigureEnums.ImportExportDataType exportDataType = (NoiseFigureEnums.ImportExportDataType) m_ExportDataType.Value;
                if (m_DataTypeToContainerTypeTable.ContainsKey(exportDataType))
                {
                    // ExportDataType values with no entry in the table are skipped here instead of
                    // throwing KeyNotFoundException.
                    DataContainerType containerTypeToExport = m_DataTypeToContainerTypeTable[exportDataType];
                    // The same export types share a container: both ENR kinds export as an
                    // EnrTable and both loss kinds as a TwoPortNetwork, so the container alone
                    // does not say which of the pair is written.
                    m_SaveRecallService.ExportAsDataToFile(containerTypeToExport, 1);
                }
            }

            // The panel returns to its previous page whether or not an export was attempted,
            // including when the save/recall service is absent.
            SoftPanelContainer parent = ParentControl as SoftPanelContainer;
            if (parent != null)
            {
                parent.Previous();
            }
        }

        /// <summary>
        /// Depress the Export buttons according to the selection
        /// </summary>
        public virtual void UpdateButtonState()
        {
            for (int i = 0; i < m_OneOfNList.Count; i++)
            {
                SoftKeyInfo branch = m_OneOfNList[i] as SoftKeyInfo;
                // Only one-of-N selection keys are touched; the cast yields null for anything
                // else, and a null fails both type tests so it is skipped.
                if ((branch is IOneOfNSelectionBranchSoftKeyInfo) || (branch is IOneOfNSelectionSoftKeyInfo))
                {
                    // Exactly the key chosen by RefreshSelectedButton becomes Selected and every
                    // other key in the list is set Inactive.
                    if (branch.Equals(m_SelectedButton))
                    {
                        branch.KeyState = SoftKeyStates.Selected;
                    }
                    else
                    {
                        branch.KeyState = SoftKeyStates.Inactive;
                    }
                }
            }
        }

        /// <summary>
        /// Will set the appropriate softkey amended to the Export Panel to the m_SelectedButton
        /// variable based on the ExportDataType parameter
        /// </summary>
        protected virtual void RefreshSelectedButton()
        {
            // Several export types map onto one key: EnrCold and EnrHot both select the ENR key,
            // and both loss types select the loss key. Any value not listed, including
            // MeasurementResult, falls to the results key.
            switch ((NoiseFigureEnums.ImportExportDataType)m_ExportDataType.Value)
            {
                case NoiseFigureEnums.ImportExportDataType.LimitFail:
                    m_SelectedButton = m_Limits as SoftKeyInfo;
                    break;
                case NoiseFigureEnums.ImportExportDataType.EnrCold:
                    m_SelectedButton = m_ENRTable as SoftKeyInfo;
                    break;
                case NoiseFigureEnums.ImportExportDataType.EnrHot:
                    m_SelectedButton = m_ENRTable as SoftKeyInfo;
                    break;
                case NoiseFigureEnums.ImportExportDataType.LossBeforeDut:
                    m_SelectedButton = m_LossComp as SoftKeyInfo;
                    break;
                case NoiseFigureEnums.ImportExportDataType.LossAfterDut:
                    m_SelectedButton = m_LossComp as SoftKeyInfo;
                    break;
                case NoiseFigureEnums.ImportExportDataType.FreqList:
                    m_SelectedButton = m_FreqList as SoftKeyInfo;
                    break;
                default:
                    m_SelectedButton = m_MeasResults as SoftKeyInfo;
                    break;
            }
        }
        #endregion
    }
}
