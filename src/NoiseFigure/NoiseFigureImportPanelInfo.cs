/*
 * Builds the soft-key menu for choosing what kind of noise figure data to import (limits, ENR
 * table, loss compensation or frequency list), plus an Open key that imports a file of that kind.
 * Four enum parameters from the data dictionary drive it. The import data type decides which
 * one-of-N key is highlighted and what Open loads. The loss, ENR and selected-limit parameters
 * only set the supplemental text under their keys. A click writes the import data type,
 * RefreshSelectedButton maps it to a key, and UpdateButtonState paints the key states; changes
 * made elsewhere arrive through ValueChanged handlers and follow the same path.
 */
using System;
using System.Windows;
using Agilent.SA.Application;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.AppCommon;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Measurements.NoiseFigure;
using Agilent.SA.NoiseFigure.Properties;
using Keysight.SA.Data;
using Agilent.SA.Serialize;

namespace Agilent.SA.NoiseFigure
{
    /// <summary>
    /// Summary description for NoiseFigureImportPanelInfo.
    /// </summary>
    public class NoiseFigureImportPanelInfo : SoftPanelInfo
    {
        #region Constructors, Destructors

        /// <summary>
        /// InitializeComponent must run before m_OneOfNList is filled, because it creates the keys
        /// that get added. RefreshSelectedButton needs those keys to exist before it can pick
        /// m_SelectedButton.
        /// </summary>
        public NoiseFigureImportPanelInfo(IDataDictionary dd) : base(dd)
        {
            m_ImportDataType = _dataDictionary.SafeGet<IEnumParameter>("ImportDataType");
            m_ImportLossDataType = _dataDictionary.SafeGet<IEnumParameter>("ImportLossDataType");
            m_ImportENRDataType = _dataDictionary.SafeGet<IEnumParameter>("ImportENRDataType");
            m_ImportSelectedLimit = _dataDictionary.SafeGet<IEnumParameter>("ImportSelectedLimit");
            m_ImportDataType.ValueChanged += new EventHandler(ImportDataTypeValueChanged);
            m_ImportLossDataType.ValueChanged += new EventHandler(ImportLossDataTypeValueChanged);
            m_ImportENRDataType.ValueChanged += new EventHandler(ImportENRDataTypeValueChanged);
            m_ImportSelectedLimit.ValueChanged += new EventHandler(ImportSelectedLimitValueChanged);
           
            InitializeComponent();
            
            // Holds the four choice keys that UpdateButtonState walks. Registering it in
            // OneOfNInfoListCollection hands the same group to the base panel.
            m_OneOfNList = new OneOfNInfoList();
            m_OneOfNList.Add(m_Limits);
            m_OneOfNList.Add(m_ENRTable);
            m_OneOfNList.Add(m_LossComp);
            m_OneOfNList.Add(m_FreqList);
            base.OneOfNInfoListCollection.Add(m_OneOfNList);

            // Only picks the initial selected key here; key states are painted later by
            // UpdateButtonState, which OnActivated calls.
            RefreshSelectedButton();
            
            m_SaveRecallService = InstrumentServiceProvider.GetService<ISaveRecallService>();
            ActiveContext = OnActivated;
            HelpContext = 27386;
        }
        #endregion

        #region Methods

        /// <summary>
        /// Keys take positions 0, 2, 3, 4 and 5. The first three branch to their own import panels
        /// through BranchContext. The frequency list key is a plain one-of-N selection with no
        /// branch, and Open is an immediate action. Each supplemental label set here is a default
        /// that the matching *SupplementalInfo call then replaces with the current parameter value.
        /// </summary>
        void InitializeComponent()
        {

            // m_limits
            m_Limits = SoftKeyInfoFactory.CreateInstance(m_Limits);
            m_Limits.Name = "m_limits";
            m_Limits.ButtonStyle = BranchStyle.OneOfNBranch;
            m_Limits.Position = 0;
            m_Limits.SetMultilineLabels(SoftpanelResources.Limits);
            m_Limits.SetMultilineSupplemental(String.Format(SoftpanelResources.LimitFormat, 1));
            m_Limits.BranchContext = new SoftPanelActivationInfo(typeof(ImportLimitPanelInfo));
            m_Limits.Click += OnClickLimits;
            m_Limits.HelpContext = 27387;
            LimitsSupplementalInfo();
            base.Add(m_Limits);

            // m_ENRTable
            m_ENRTable = SoftKeyInfoFactory.CreateInstance(m_ENRTable);
            m_ENRTable.Name = "m_enrTable";
            m_ENRTable.ButtonStyle = BranchStyle.OneOfNBranch;
            m_ENRTable.Position = 2;
            m_ENRTable.SetMultilineLabels(SoftpanelResources.EnrTable);
            m_ENRTable.SetMultilineSupplemental(SoftpanelResources.MeasCommon);
            m_ENRTable.BranchContext = new SoftPanelActivationInfo(typeof(ImportENRPanelInfo));
            m_ENRTable.Click += OnClickENRTable;
            m_ENRTable.HelpContext = 27388;
            ENRTableSupplementalInfo();
            base.Add(m_ENRTable);

            // m_Loss
            m_LossComp = SoftKeyInfoFactory.CreateInstance(m_LossComp);
            m_LossComp.Name = "m_lossComp";
            m_LossComp.ButtonStyle = BranchStyle.OneOfNBranch;
            m_LossComp.Position = 3;
            m_LossComp.SetMultilineLabels(SoftpanelResources.LossComp);
            m_LossComp.SetMultilineSupplemental(SoftpanelResources.BeforeDut);
            m_LossComp.BranchContext = new SoftPanelActivationInfo(typeof(ImportLossPanelInfo));
            m_LossComp.Click += OnClickLossComp;
            m_LossComp.HelpContext = 27389;
            LossCompSupplementalInfo();
            base.Add(m_LossComp);

            // m_FreqList
            m_FreqList = SoftKeyInfoFactory.CreateInstance(m_FreqList);
            m_FreqList.Enabled = true;
            m_FreqList.KeyState = SoftKeyStates.Normal;
            m_FreqList.Name = "m_FreqList";
            m_FreqList.Position = 4;
            m_FreqList.SetMultilineLabels(SoftpanelResources.FreqList);
            m_FreqList.UserEnabled = false;
            m_FreqList.Visible = true;
            m_FreqList.InAllPages = true;
            m_FreqList.Click += OnClickFreqList;
            m_FreqList.HelpContext = 27390;
            base.Add(m_FreqList);

            // m_open
            m_Open = SoftKeyInfoFactory.CreateInstance(m_Open);
            m_Open.ButtonStyle = ImmediateActionStyle.Immediate;
            m_Open.Name = "m_open";
            m_Open.Position = 5;
            m_Open.SetMultilineLabels(SoftpanelResources.OpenDots);
            m_Open.Click += OnClickOpen;
            m_Open.HelpContext = 27600;
            base.Add(m_Open);

            Title = SoftpanelResources.ImportDataTitle;

            _morePageAuto = false;

        }

      

        /// <summary>
        /// Re-syncs the key states and all three supplemental labels from the current parameter
        /// values each time the panel is activated.
        /// </summary>
        protected void OnActivated(object sender, EventArgs e)
        {
            UpdateButtonState();
            ENRTableSupplementalInfo();
            LossCompSupplementalInfo();
            LimitsSupplementalInfo();
        }

        /// <summary>
        /// Assigning the parameter may also raise ImportDataTypeValueChanged, which repeats the
        /// same two refresh calls.
        /// </summary>
        void OnClickLimits(object sender, System.EventArgs e)
        {
            m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.Limits;
            RefreshSelectedButton();
            UpdateButtonState();

        }
        /// <summary>
        /// Copies the current ENR subtype rather than a fixed value, so Open imports the variant
        /// shown on the key. For example, ImportENRDataType = ENRCalTable sets ImportDataType to
        /// ENRCalTable, and RefreshSelectedButton then selects m_ENRTable.
        /// </summary>
        void OnClickENRTable(object sender, System.EventArgs e)
        {
            m_ImportDataType.Value = m_ImportENRDataType.Value;
            RefreshSelectedButton();
            UpdateButtonState();
        }
        /// <summary>
        /// Same pattern as the ENR key: LossBeforeDut or LossAfterDut is taken from the loss
        /// parameter.
        /// </summary>
        void OnClickLossComp(object sender, System.EventArgs e)
        {
            m_ImportDataType.Value = m_ImportLossDataType.Value ;
            RefreshSelectedButton();
            UpdateButtonState();
        }
        void OnClickFreqList(object sender, System.EventArgs e)
        {
            m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.FrequencyList ;
            RefreshSelectedButton();
            UpdateButtonState();
        }


        /// <summary>
        /// Handles changes to the import type made outside this panel's clicks, keeping the
        /// highlighted key in step with the parameter.
        /// </summary>
        void ImportDataTypeValueChanged(object sender, System.EventArgs e)
        {
            RefreshSelectedButton();
            UpdateButtonState();

        }
        void ImportLossDataTypeValueChanged(object sender, System.EventArgs e)
        {
            LossCompSupplementalInfo();
        }

        void ImportSelectedLimitValueChanged(object sender, System.EventArgs e)
        {
            LimitsSupplementalInfo();
        }

        void ImportENRDataTypeValueChanged(object sender, System.EventArgs e)
        {
            ENRTableSupplementalInfo();
        }


        /// <summary>
        /// Only ENRMeasTable shows the measurement label; every other value, including ENRCalTable,
        /// shows the calibration-table label.
        /// </summary>
        void ENRTableSupplementalInfo()
        {
            NoiseFigureEnums.ImportExportDataType type = (NoiseFigureEnums.ImportExportDataType)m_ImportENRDataType.Value;

            switch(type)
            {
                case NoiseFigureEnums.ImportExportDataType.ENRMeasTable:
                    m_ENRTable.SetMultilineSupplemental(SoftpanelResources.MeasCommon);
                    break;
                default:
                    m_ENRTable.SetMultilineSupplemental(SoftpanelResources.CalTable);
                    break;
            }
        }

        /// <summary>
        /// Only LossBeforeDut shows the before-DUT label; any other value shows after-DUT.
        /// </summary>
        void LossCompSupplementalInfo()
        {
            NoiseFigureEnums.ImportExportDataType type = (NoiseFigureEnums.ImportExportDataType)m_ImportLossDataType.Value;

            switch(type)
            {
                case NoiseFigureEnums.ImportExportDataType.LossBeforeDut:
                    m_LossComp.SetMultilineSupplemental(SoftpanelResources.BeforeDut);
                    break;
                default:
              
                    m_LossComp.SetMultilineSupplemental(SoftpanelResources.AfterDut);
                    break;
            }
        }

        /// <summary>
        /// Limit1 to Limit4 format their number into the label, for example Limit3 gives
        /// LimitFormat with 3. Any other value leaves the previous label unchanged.
        /// </summary>
        void LimitsSupplementalInfo()
        {
            NoiseFigureEnums.LimitEnum type = (NoiseFigureEnums.LimitEnum)m_ImportSelectedLimit.Value;

            switch(type)
            {
                case NoiseFigureEnums.LimitEnum.Limit1:
                    m_Limits.SetMultilineSupplemental(String.Format(SoftpanelResources.LimitFormat, 1));
                    break;
                case NoiseFigureEnums.LimitEnum.Limit2:
                    m_Limits.SetMultilineSupplemental(String.Format(SoftpanelResources.LimitFormat, 2));
                    break;
                case NoiseFigureEnums.LimitEnum.Limit3:
                    m_Limits.SetMultilineSupplemental(String.Format(SoftpanelResources.LimitFormat, 3));
                    break;
                case NoiseFigureEnums.LimitEnum.Limit4:
                    m_Limits.SetMultilineSupplemental(String.Format(SoftpanelResources.LimitFormat, 4));
                    break;
                default:
                    break;
            }
       
        }

        /// <summary>
        /// Does nothing while AppHelpProvider.State is true. Otherwise it maps the import type to a
        /// data container type and always passes 1 as the second argument. A type matching no case
        /// imports nothing, yet the panel still steps back.
        /// </summary>
        protected virtual void OnClickOpen(object sender, EventArgs e)
        {
            if (!AppHelpProvider.State)
            {
                if (m_SaveRecallService != null)
                {
                   switch((NoiseFigureEnums.ImportExportDataType)m_ImportDataType.Value)
                    {
                        case NoiseFigureEnums.ImportExportDataType.Limits:
                            m_SaveRecallService.ImportDataFromFile(m_LimitsDataContainerType, 1);
                            break;
                        case NoiseFigureEnums.ImportExportDataType.ENRMeasTable:
                        case NoiseFigureEnums.ImportExportDataType.ENRCalTable:
                            m_SaveRecallService.ImportDataFromFile(m_ENRDataContainerType, 1);
                            break;
                        case NoiseFigureEnums.ImportExportDataType.LossBeforeDut:
                        case NoiseFigureEnums.ImportExportDataType.LossAfterDut:
                            m_SaveRecallService.ImportDataFromFile(m_LossCompDataContainerType, 1);
                            break;
                        case NoiseFigureEnums.ImportExportDataType.FrequencyList:
                            m_SaveRecallService.ImportDataFromFile(m_FreqListDataContainerType, 1);
                            break;
                    }
                }
       
                // Navigation back runs even when the save/recall service is null and no import
                // happened.
                SoftPanelContainer container = ParentControl as SoftPanelContainer;
                if (container != null)
                {
                    container.Previous();
                }
            }

        }

        /// <summary>
        /// After this runs, exactly one one-of-N key is Active, the one equal to m_SelectedButton,
        /// and all others are Normal. List entries that implement neither selection interface keep
        /// their state.
        /// </summary>
        public virtual void UpdateButtonState() 
        {
            for (int ii = 0; ii < m_OneOfNList.Count; ii++)
            {
                SoftKeyInfo abutton = m_OneOfNList[ii] as SoftKeyInfo;

                if (abutton is IOneOfNSelectionBranchSoftKeyInfo || abutton is IOneOfNSelectionSoftKeyInfo)
                {
                    if (abutton.Equals(m_SelectedButton))
                    {
                        abutton.KeyState = SoftKeyStates.Active;
                    }
                    else
                    {
                        abutton.KeyState = SoftKeyStates.Normal;
                    }
                }
            }
        }
        #endregion

        #region Properties

        public virtual IImmediateActionSoftKeyInfo OpenButton
        {
            get { return m_Open; }
        }
        /// <summary>
        /// The default branch means Limits, and any type not listed, selects the Limits key, so
        /// m_SelectedButton is never left null once this has run.
        /// </summary>
        private void RefreshSelectedButton()
        {
           NoiseFigureEnums.ImportExportDataType type = (NoiseFigureEnums.ImportExportDataType)m_ImportDataType.Value;

           switch (type)
           {
               case NoiseFigureEnums.ImportExportDataType.ENRMeasTable:
                case NoiseFigureEnums.ImportExportDataType.ENRCalTable:
                    m_SelectedButton = m_ENRTable as SoftKeyInfo;
                    break;
                case NoiseFigureEnums.ImportExportDataType.LossBeforeDut:
                case NoiseFigureEnums.ImportExportDataType.LossAfterDut:
                    m_SelectedButton = m_LossComp as SoftKeyInfo; 
                    break;
                case NoiseFigureEnums.ImportExportDataType.FrequencyList:
                    m_SelectedButton = m_FreqList as SoftKeyInfo; 
                    break;
                default:
                    m_SelectedButton = m_Limits as SoftKeyInfo;
                    break;
           }
        }
        #endregion

        #region Fields
        /// <summary>
        /// The value that chooses both the highlighted key and what Open imports. The next two
        /// fields supply the ENR and loss subtypes copied into it on click.
        /// </summary>
        IEnumParameter m_ImportDataType;
        IEnumParameter m_ImportLossDataType;
        IEnumParameter m_ImportENRDataType;
        public IEnumParameter m_ImportSelectedLimit;
        SoftKeyInfo m_SelectedButton;
      
        OneOfNInfoList m_OneOfNList;

        private ISaveRecallService m_SaveRecallService;
        IOneOfNSelectionBranchSoftKeyInfo m_Limits;
        IOneOfNSelectionSoftKeyInfo m_FreqList;
        IOneOfNSelectionBranchSoftKeyInfo m_ENRTable;
        IOneOfNSelectionBranchSoftKeyInfo m_LossComp;
        IImmediateActionSoftKeyInfo m_Open;

        /// <summary>
        /// These container types are public statics shared by every instance, so reassigning one
        /// changes what Open imports in all panels of this class.
        /// </summary>
        public static DataContainerType m_LossCompDataContainerType = DataContainerType.LossTable;
        public static DataContainerType m_ENRDataContainerType = DataContainerType.ENRTable;
        public static DataContainerType m_FreqListDataContainerType = DataContainerType.FreqList;
        public static DataContainerType m_LimitsDataContainerType = DataContainerType.Limit;

      
        #endregion
    }
}
