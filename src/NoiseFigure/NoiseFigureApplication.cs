// ------------------------------------------------------------------------
// PURPOSE:
//   This file defines the top-level class for this application. It is
//   instantiated by the main program to get the application running.
//
// ------------------------------------------------------------------------
using System;
using System.Collections;
using System.IO;
using Agilent.SA.Application;
using Agilent.SA.InstInterfaces;
using Agilent.SA.LicenseHandlerInterfaces;
using Agilent.SA.LogicalLicenseInterfaces;
using Agilent.SA.Measurements.NoiseFigure;
using Agilent.SA.Serialize;
using Agilent.SA.Types;
using Agilent.SA.Utils;
using Keysight.Ccl.Api;
using Keysight.Ccl.Api.UI;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;
using Xsa.Measurement.Core;

namespace Agilent.SA.NoiseFigure {
    public partial class NoiseFigureApplication : Application.ApplicationBase {
        /// <summary>
        /// These container types select which noise figure data the save/recall service imports
        /// or exports.
        /// </summary>
        public static DataContainerType m_LossCompDataContainerType = DataContainerType.LossTable;
        public static DataContainerType m_ENRDataContainerType = DataContainerType.ENRTable;
        public static DataContainerType m_FreqListDataContainerType = DataContainerType.FreqList;
        public static DataContainerType m_LimitsDataContainerType = DataContainerType.Limit;

        private delegate void RecallCalDataDelegate( string filename );
        private delegate void RecallENRDataDelegate( NoiseFigureEnums.ENRTables enrTable, string filename );
        private delegate void RecallFreqListDelegate( string filename );
        private delegate void RecallLimitLineDelegate( NoiseFigureEnums.LimitEnum limit, string filename );
        private delegate void RecallLossCompDelegate( NoiseFigureEnums.LossCompType lossComp, string filename );
        private delegate void SaveCalDataDelegate( string filename );
        private delegate void SaveENRDataDelegate( NoiseFigureEnums.ENRTables enrTable, string filename );
        private delegate void SaveFreqListDelegate( string filename );
        private delegate void SaveLimitLineDelegate( NoiseFigureEnums.LimitEnum limit, string filename );
        private delegate void SaveLossCompDelegate( NoiseFigureEnums.LossCompType lossComp, string filename );

        private ParameterSharing m_ParameterSharing;
        private Hashtable m_PlatformDb;
        private IBooleanParameter m_StripChartViewEnabled;
        private IBooleanParameter m_2FPLicensed;
        private IBooleanParameter m_EnableNewUncertCalc;
        private NoiseFigureMeasurement m_NoiseFigMeasurement;
        protected ITimeParameter m_PeriodicTimerOffsetMuiSave;
        private IEnumParameter m_ExportDataType;
        private IEnumParameter m_ExportLossDataType;
        private IEnumParameter m_ExportENRDataType;
        private IEnumParameter m_ImportDataType;
        private IEnumParameter m_ImportLossDataType;
        private IEnumParameter m_ImportENRDataType;
        private ISaveRecallService m_SaveRecallService;
        private IMessageService m_MessageService;

        /// <summary>
        /// Returning true opts this application into the base class's device copy support.
        /// </summary>
        protected override bool SupportDeviceCopy {
            get { return true; }
        }

        /// <summary>
        /// The constructor sets up the licence flags, takes the message service that CheckFilePath
        /// reports through, and hooks state recall; measurement creation waits until Initialize.
        /// </summary>
        public NoiseFigureApplication () {
            ApplicationName = "NoiseFigure";
            // HelpContext Assignment
            HelpContext = 0xDC8;

            InitializeComponent();

            m_MessageService = InstrumentServiceProvider.GetService<IMessageService>();

            // The handler runs the dependency adjustments after a state recall; Dispose removes it
            // again.
            StateRecalled += new EventHandler( OnStateRecalled );

            //CR#652507 The NF does not support User Views
            _viewAdapter.SupportsUserViews = false;
        }

        protected override void Dispose ( bool disposing ) {
            if ( disposing ) {
                // Removing a newly built delegate works because delegate equality compares target
                // and method, so this detaches the handler added in the constructor.
                StateRecalled -= new EventHandler(OnStateRecalled);
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent () {
            // The three licence-driven flags all start false and stay false until CheckLicenses or
            // the licence change handler sets them.
            m_StripChartViewEnabled = new BooleanParameter();
            m_StripChartViewEnabled.DefaultValue = false;
            m_StripChartViewEnabled.Value = m_StripChartViewEnabled.DefaultValue;
            m_StripChartViewEnabled.Key = NameStrings.StripChartViewEnabled;
            // SaveRecallType.None is used for these licence-derived flags, since their values are
            // recomputed from the installed licence.
            m_StripChartViewEnabled.SaveRecallType = SaveRecallType.None;
            m_2FPLicensed = new BooleanParameter();
            m_2FPLicensed.DefaultValue = false;
            m_2FPLicensed.Value = m_2FPLicensed.DefaultValue;
            m_2FPLicensed.Key = NameStrings.NF2FPLicense;
            m_2FPLicensed.SaveRecallType = SaveRecallType.None;
            m_EnableNewUncertCalc = new BooleanParameter();
            m_EnableNewUncertCalc.DefaultValue = false;
            m_EnableNewUncertCalc.Value = m_EnableNewUncertCalc.DefaultValue;
            m_EnableNewUncertCalc.Key = NameStrings.EnableNewUncertCalc;
            m_EnableNewUncertCalc.SaveRecallType = SaveRecallType.None;
        }

        /// <summary>
        /// Order matters here: licences are read first, then the measurement is built and
        /// registered, and only after that are parameter sharing and the import/export enum lookups
        /// done, which the Save and Recall helpers need.
        /// </summary>
        public override void Initialize ( IApplicationInfo appInfo, string measName ) {
            base.Initialize( appInfo, measName );

            AssemblySettings assemblySettings = new AssemblySettings();
            string assmVer = assemblySettings["ApplicationVersion"];

            m_PlatformDb = DataDictionary.SafeGet<Hashtable>( "PlatformDatabase" );

            // This replaces m_PlatformDb with a clone taken from the system data service and may
            // set AFPLicense and the licence flags.
            GetPlatformInformation();

            InitializeDataObjects();

            MeasConfig measConfig = new MeasConfig();
            measConfig.Support_RF2_Input_MXE = false;
            measConfig.SupportUsbPreamp = true;
            m_NoiseFigMeasurement = new NoiseFigureMeasurement( this, measConfig );

            // The version string passed to the measurement is the assembly's ApplicationVersion
            // with the prefix "NFIG.", so a version of 1.0 gives "NFIG.1.0".
            string appVersion = "NFIG." + assmVer;
            m_NoiseFigMeasurement.ConstructRelationWithMac( appVersion );

            AddMeasurement( m_NoiseFigMeasurement );
            SetDefaultOrSelectedMeasurement( m_NoiseFigMeasurement, measName );

            IBooleanParameter suppressStatusMessages = (IBooleanParameter)m_NoiseFigMeasurement.DataDictionary[NameStrings.SuppressStatusMessages];
            if ( suppressStatusMessages != null ) {
                suppressStatusMessages.Value = true;
            }
            if ( suppressStatusMessages != null ) {
                suppressStatusMessages.Value = false;
            }

            // The parameter sharing table is built only after the measurement has been added,
            // since it is created with this application instance.
            InitializeParameterSharing();

            InitializeDataObjectByMode();

            NoiseFigureSNSDataSerializer noiseFigureSNSDataSerializer = new NoiseFigureSNSDataSerializer( base.ApplicationInfo.ScpiName, m_NoiseFigMeasurement.DataDictionary );
            // The noise source serializer is registered for the NoiseSource device data type and
            // reads the measurement's data dictionary under the application's SCPI name.
            AddDeviceDataSerializer( DeviceDataType.NoiseSource, (DataContainerType)0x10000, noiseFigureSNSDataSerializer );
        }


        private void GetPlatformInformation() {
            ISystemDataService service = InstrumentServiceProvider.GetService<ISystemDataService>();
            Hashtable platformDatabase = service.DataDictionary.SafeGet<Hashtable>( "PlatformDatabase" );
            m_PlatformDb = (Hashtable)platformDatabase.Clone();

            ILicenseHandler licenseHandler = LicenseHandlerHelper.GetLicenseHandler();

            // With no licence handler, the flags keep their false defaults and no change events
            // are received.
            if ( licenseHandler != null ) {
                ILogicalLicenseInfo licenseInfo = licenseHandler.GetLicenseInfo( "NoiseFigure" );
                // A licence that is present but has a false State adds nothing to the database;
                // the subscription below still lets a later change enable it.
                if ( (licenseInfo != null) && licenseInfo.State ) {
                    m_PlatformDb["NoiseFigureLicense"] = licenseInfo;
                    CheckLicenses( licenseInfo );
                }

                licenseHandler.Subscribe( "NoiseFigure", new EventHandler( OnNoiseFigureLicenseStateChanged ) );
            }

            DataDictionary["PlatformDatabase"] = m_PlatformDb;
        }

        /// <summary>
        /// The update runs on a thread pool task, so this handler returns at once and the flags
        /// change after the licence event has been raised.
        /// </summary>
        private void OnNoiseFigureLicenseStateChanged ( object sender, EventArgs e ) {
            System.Threading.Tasks.Task.Factory.StartNew( () => {
                DoNoiseFigureLicenseStateUpdate();
            } );
        }

        /// <summary>
        /// This reads the licence again through LicenseUtil; when it is missing or inactive,
        /// AFPLicense and both flags are cleared, which CheckLicenses itself never does.
        /// </summary>
        private void DoNoiseFigureLicenseStateUpdate () {
            ILogicalLicenseInfo licenseInfo = Agilent.SA.Utils.LicenseUtil.GetLicenseInfo( "NoiseFigure" );

            if ( licenseInfo != null && licenseInfo.State ) {
                CheckLicenses( licenseInfo );
            }
            else {
                m_PlatformDb["AFPLicense"] = false;
                m_StripChartViewEnabled.Value = false;
                m_2FPLicensed.Value = false;
            }
            // The new uncertainty calculation is on when the WPF presentation is active or the 2FP
            // option is licensed, whichever branch ran above.
            m_EnableNewUncertCalc.Value = NoiseFigureFunctions.IsWpfPresentation() || m_2FPLicensed.Value;
        }

        private void CheckLicenses ( ILogicalLicenseInfo info ) {
            // A null info, or a property that is not a NoiseFigureType licence property, falls
            // back to NoiseFigureType.None.
            var value = info?.Property as ILogicalLicenseProperty<NoiseFigureType>;
            var noiseFigureProp = value == null ? NoiseFigureType.None : value.Value;
            // Only the AFP, Mixer and Measurement2FP bits of the licence value are tested; when
            // the masked value differs from the comparison value, AFP licensing and the strip
            // chart view are switched on.
            if ( (((NoiseFigureType)noiseFigureProp) & (((NoiseFigureType.AFP | NoiseFigureType.Mixer) | NoiseFigureType.Measurement2FP)))
                != (NoiseFigureType.Mixer &
                NoiseFigureType.None) ) {
                m_PlatformDb["AFPLicense"] = true;
                m_StripChartViewEnabled.Value = true;
            }
            // 2FP counts as licensed only when every bit of Measurement2FP is present in the
            // licence value; other bits do not affect the result.
            m_2FPLicensed.Value = (((NoiseFigureType)noiseFigureProp) &
                (NoiseFigureType.Measurement2FP)) ==
                (NoiseFigureType.Measurement2FP);

            m_EnableNewUncertCalc.Value = NoiseFigureFunctions.IsWpfPresentation() || m_2FPLicensed.Value;
        }

        /// <summary>
        /// ContinuousMode is saved and restored with state and persistents, and also reset on
        /// preset, as the flags in SaveRecallType show.
        /// </summary>
        private void InitializeDataObjects () {
            //sets value in data object
            ContinuousMode.Value = true;
            //specifies which save recall types set invokes reader/writer for this data object
            ContinuousMode.SaveRecallType = SaveRecallType.State | SaveRecallType.Persistent | SaveRecallType.Preset;
            // The timer offset runs from -10 to 10 seconds, defaults to 0, rejects NaN and is
            // shown with seven fixed digits and a trailing "s".
            m_PeriodicTimerOffsetMuiSave = new TimeParameter();
            m_PeriodicTimerOffsetMuiSave.Accuracy = AccuracyFactory.Fixed( 7 );
            m_PeriodicTimerOffsetMuiSave.AllowReentrantCalls = false;
            m_PeriodicTimerOffsetMuiSave.CustomerVisible = true;
            m_PeriodicTimerOffsetMuiSave.DefaultValue = 0;
            m_PeriodicTimerOffsetMuiSave.DisabledErrorMessage = "";
            m_PeriodicTimerOffsetMuiSave.DisplayName = "Offset";
            m_PeriodicTimerOffsetMuiSave.DynamicMax = null;
            m_PeriodicTimerOffsetMuiSave.DynamicMin = null;
            m_PeriodicTimerOffsetMuiSave.EntryQuantizer = null;
            m_PeriodicTimerOffsetMuiSave.FormatString = "{0:A7}s";
            m_PeriodicTimerOffsetMuiSave.MinValue = -10;
            m_PeriodicTimerOffsetMuiSave.MaxValue = 10;
            m_PeriodicTimerOffsetMuiSave.Key = "Periodic Timer Offset MUI Save";
            m_PeriodicTimerOffsetMuiSave.NanAllowed = false;
            m_PeriodicTimerOffsetMuiSave.Value = m_PeriodicTimerOffsetMuiSave.DefaultValue;
        }

        /// <summary>
        /// These enum parameters are looked up by name in the application data dictionary; the Save
        /// and Recall helpers below write to them before each export or import call.
        /// </summary>
        private void InitializeDataObjectByMode () {
            m_ExportDataType = DataDictionary.SafeGet<IEnumParameter>( "ExportDataType" );
            m_ExportLossDataType = DataDictionary.SafeGet<IEnumParameter>( "ExportLossDataType" );
            m_ExportENRDataType = DataDictionary.SafeGet<IEnumParameter>( "ExportENRDataType" );
            m_ImportDataType = DataDictionary.SafeGet<IEnumParameter>( "ImportDataType" );
            m_ImportLossDataType = DataDictionary.SafeGet<IEnumParameter>( "ImportLossDataType" );
            m_ImportENRDataType = DataDictionary.SafeGet<IEnumParameter>( "ImportENRDataType" );
        }

        protected override void AddScpi ( ScpiTree theTree ) {
            base.AddScpi( theTree );

            // When disk access is not allowed, no save or recall data commands and no marker shim
            // are added to the tree.
            if ( LicenseUtil.IsDiskAccessAllowed ) {
                CreateSaveDataGrammar( theTree );
                CreateRecallDataGrammar( theTree );

                NoiseFigureMarkerScpiShim scpiShim = new NoiseFigureMarkerScpiShim( m_NoiseFigMeasurement.DataDictionary, m_NoiseFigMeasurement.MarkerDataHandler );
                scpiShim.ConnectSpidermanStandard( theTree );
            }
        }

        /// <summary>
        /// The node is built as :MMEMory:NFIGure:STORe when withNFIG is true and as :MMEMory:STORe
        /// otherwise; any level that already exists is reused, so repeated calls return the same
        /// node.
        /// </summary>
        private ScpiNode FetchOrCreateStoreNode ( ScpiTree tree, bool withNFIG ) {
            ScpiNode node;
            ScpiNode parent;
            ScpiNode mmemory;
            ScpiNode nfigure;

            if ( withNFIG ) {
                node = tree.FindNode( @":MMEMory:NFIGure:STORe" );
            }
            else {
                node = tree.FindNode( @":MMEMory:STORe" );
            }
            // A full path match skips building; otherwise the tree is built from the root down,
            // one missing level at a time.
            if ( node != null ) {
                return node;
            }

            mmemory = tree.FindNode( @":MMEMory" );
            if ( mmemory == null ) {
                mmemory = tree.AddNodeToRoot( @":MMEMory", null, null );
            }

            if ( withNFIG ) {
                nfigure = mmemory.FindChild( "NFIGure" );
                if ( nfigure == null ) {

                    // The NFIGure level is created with no handlers, so it acts only as a path
                    // segment for the STORe child.
                    nfigure = mmemory.AddChild( new ScpiNode( "NFIGure", null, null ) );
                }
                parent = nfigure;
                node = nfigure.FindChild( "STORe" );
            }
            else {
                parent = mmemory;
                node = mmemory.FindChild( "STORe" );
            }
            if ( node == null ) {
                node = parent.AddChild( new ScpiNode( "STORe", null, null ) );
            }

            return node;
        }

        /// <summary>
        /// This mirrors FetchOrCreateStoreNode with LOAD as the leaf, giving :MMEMory:NFIGure:LOAD
        /// or :MMEMory:LOAD, and creates only the levels that are missing.
        /// </summary>
        private ScpiNode FetchOrCreateLoadNode ( ScpiTree tree, bool withNFIG ) {
            ScpiNode node;
            ScpiNode parent;
            ScpiNode mmemory;
            ScpiNode nfigure;

            if ( withNFIG ) {
                node = tree.FindNode( @":MMEMory:NFIGure:LOAD" );
            }
            else {
                node = tree.FindNode( @":MMEMory:LOAD" );
            }
            if ( node != null ) {
                return node;
            }

            mmemory = tree.FindNode( @":MMEMory" );
            if ( mmemory == null ) {
                mmemory = tree.AddNodeToRoot( @":MMEMory", null, null );
            }

            if ( withNFIG ) {
                nfigure = mmemory.FindChild( "NFIGure" );
                if ( nfigure == null ) {
                    nfigure = mmemory.AddChild( new ScpiNode( "NFIGure", null, null ) );
                }
                parent = nfigure;
                node = nfigure.FindChild( "LOAD" );
            }
            else {
                parent = mmemory;
                node = mmemory.FindChild( "LOAD" );
            }
            if ( node == null ) {
                node = parent.AddChild( new ScpiNode( "LOAD", null, null ) );
            }

            return node;
        }

        /// <summary>
        /// The export type and the selected limit are set before the export call, because
        /// DoExportDataToFile gets no more than the file name, the container type and a count of 1.
        /// </summary>
        private void SaveLimitLine ( NoiseFigureEnums.LimitEnum limit, string filename ) {
            m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_LIMIT_LINE;
            m_NoiseFigMeasurement.DataDictionary["ExportSelectedLimit"] = limit;
            // filename is passed by ref, so the service may change it, but the changed name stays
            // local and is not returned to the caller.
            SaveRecallService.DoExportDataToFile( ref filename, m_LimitsDataContainerType, 1 );
        }

        /// <summary>
        /// User picks the user ENR table; every other ENRTables value exports the standard table.
        /// The shared export type and the ENR export type are both set to the same value.
        /// </summary>
        private void SaveENRData ( NoiseFigureEnums.ENRTables enrTable, string filename ) {
            //proper table selection
            if ( enrTable == NoiseFigureEnums.ENRTables.User ) {
                m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_USER_ENR;
                m_ExportENRDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_USER_ENR;
            }
            else {
                m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_STANDARD_ENR;
                m_ExportENRDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_STANDARD_ENR;
            }
            SaveRecallService.DoExportDataToFile( ref filename, m_ENRDataContainerType, 1 );
        }

        /// <summary>
        /// After picks the after-DUT loss table; any other LossCompType value exports the
        /// before-DUT table.
        /// </summary>
        private void SaveLossComp ( NoiseFigureEnums.LossCompType lossComp, string filename ) {
            if ( lossComp == NoiseFigureEnums.LossCompType.After ) {
                m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_AFTER_LOSS_COMP;
                m_ExportLossDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_AFTER_LOSS_COMP;
            }
            else {
                m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_BEFORE_LOSS_COMP;
                m_ExportLossDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_BEFORE_LOSS_COMP;
            }
            SaveRecallService.DoExportDataToFile( ref filename, m_LossCompDataContainerType, 1 );
        }

        private void SaveFreqList ( string filename ) {
            m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_FREQ_LIST;
            SaveRecallService.DoExportDataToFile( ref filename, m_FreqListDataContainerType, 1 );
        }

        /// <summary>
        /// Cal data is exported straight to the CalData container, with no export type parameter
        /// set first.
        /// </summary>
        private void SaveCalData ( string filename ) {
            SaveRecallService.DoExportDataToFile( ref filename, DataContainerType.CalData, 1 );
        }

        /// <summary>
        /// The import type and the selected limit are set even when the extension check fails and
        /// no import takes place.
        /// </summary>
        private void RecallLimitLine ( NoiseFigureEnums.LimitEnum limit, string filename ) {
            m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_LIMIT_LINE;
            m_NoiseFigMeasurement.DataDictionary["ImportSelectedLimit"] = limit;
            //Ticket:548767
            // filePath specified incorrectly - will fail for all scpi requests.
            if ( CheckFilePath( filename, ".csv" ) ) {
                SaveRecallService.DoImportDataFromFile( filename, m_LimitsDataContainerType, 1 );
            }
        }

        /// <summary>
        /// ENR import sets both the shared import type and the ENR import type, User or standard,
        /// then calls the service without an extension check.
        /// </summary>
        private void RecallENRData ( NoiseFigureEnums.ENRTables enrTable, string filename ) {
            //proper table selection
            if ( enrTable == NoiseFigureEnums.ENRTables.User ) {
                m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_USER_ENR;
                m_ImportENRDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_USER_ENR;
            }
            else {
                m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_STANDARD_ENR;
                m_ImportENRDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_STANDARD_ENR;
            }
            SaveRecallService.DoImportDataFromFile( filename, m_ENRDataContainerType, 1 );
        }

        /// <summary>
        /// After selects the after-DUT loss table and any other value selects the before-DUT table;
        /// the import is then gated on a .csv extension.
        /// </summary>
        private void RecallLossComp ( NoiseFigureEnums.LossCompType lossComp, string filename ) {
            if ( lossComp == NoiseFigureEnums.LossCompType.After ) {
                m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_AFTER_LOSS_COMP;
                m_ImportLossDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_AFTER_LOSS_COMP;
            }
            else {
                m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_BEFORE_LOSS_COMP;
                m_ImportLossDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_BEFORE_LOSS_COMP;
            }
            //Ticket:548767
            // filePath specified incorrectly - will fail for all scpi requests.
            if ( CheckFilePath( filename, ".csv" ) ) {
                SaveRecallService.DoImportDataFromFile( filename, m_LossCompDataContainerType, 1 );
            }
        }

        private void RecallFreqList ( string filename ) {
            m_ImportDataType.Value = NoiseFigureEnums.ImportExportDataType.CSV_FREQ_LIST;
            //Ticket:548767
            // filePath specified incorrectly - will fail for all scpi requests.
            if ( CheckFilePath( filename, ".csv" ) ) {
                SaveRecallService.DoImportDataFromFile( filename, m_FreqListDataContainerType, 1 );
            }
        }

        /// <summary>
        /// Cal data is the only recall that expects a .bin extension; no import type parameter is
        /// set for it.
        /// </summary>
        private void RecallCalData ( string filename ) {
            //Ticket:548767
            // filePath specified incorrectly - will fail for all scpi requests.
            if ( CheckFilePath( filename, ".bin" ) ) {
                SaveRecallService.DoImportDataFromFile( filename, DataContainerType.CalData, 1 );
            }
        }

        /// <summary>
        /// Override to support applications which do not want to power ON/OFF
        /// when the state persistents PON/POFF.
        /// </summary>
        protected override void DoStop () {
            // Persistents are written before the base stop runs; SavePowerOnPersistents writes
            // only if a change has been flagged.
            SavePowerOnPersistents();

            base.DoStop();
        }

        /// <summary>
        /// The save/recall service is fetched on first use and cached; while the provider returns
        /// null, each access asks again.
        /// </summary>
        private ISaveRecallService SaveRecallService {
            get {
                if ( m_SaveRecallService == null ) {
                    m_SaveRecallService = InstrumentServiceProvider.GetService<ISaveRecallService>();
                }
                return m_SaveRecallService;
            }
        }

        /// <summary>
        /// Method invoked by LoadPonPersistents(); recalls power on persistents,
        /// and updates measurement derived data automatically
        /// </summary>
        /// <param name="dictionary">Application Data Dictionary</param>
        /// <param name="data">Hashtable containing persistents</param>
        public override void RecallState ( IDataDictionary dictionary, Hashtable data ) {
            // Recalling stays true through the base recall and is cleared at the end of
            // OnStateRecalled, after the dependency adjustments.
            m_NoiseFigMeasurement.Recalling = true;
            ((IScpiFactoryObject)m_NoiseFigMeasurement.DataDictionary["SysDownConv"]).Enabled = true;
            ((IScpiFactoryObject)m_NoiseFigMeasurement.DataDictionary["SystDownConvSideband"]).Enabled = true;
            ((IScpiFactoryObject)m_NoiseFigMeasurement.DataDictionary["UpConvSideband"]).Enabled = true;
            ((IScpiFactoryObject)m_NoiseFigMeasurement.DataDictionary["DownconvSideband"]).Enabled = true;
            ((IScpiFactoryObject)m_NoiseFigMeasurement.DataDictionary["LOFreqMode"]).Enabled = true;
            ((IScpiFactoryObject)m_NoiseFigMeasurement.DataDictionary["Context"]).Enabled = true;
            ((IEnumParameter)m_NoiseFigMeasurement.DataDictionary["Context"]).Members[FrequencyContext.NoiseFigure].Enabled = true;
            ((IEnumParameter)m_NoiseFigMeasurement.DataDictionary["Context"]).Members[FrequencyContext.Spectrum].Enabled = true;
            ((IEnumParameter)m_NoiseFigMeasurement.DataDictionary["Context"]).Members[FrequencyContext.Pulse].Enabled = true;
            ((IScpiFactoryObject)m_NoiseFigMeasurement.DataDictionary[NameStrings.LossBeforeDUTFixedValue]).Enabled = true;
            ((IScpiFactoryObject)m_NoiseFigMeasurement.DataDictionary[NameStrings.LossAfterDUTFixedValue]).Enabled = true; 
            ((IScpiFactoryObject)m_NoiseFigMeasurement.DataDictionary["Sweep Points"]).Enabled = true;
            ((IScpiFactoryObject)m_NoiseFigMeasurement.DataDictionary["ApplyCal"]).Enabled = true;

            // The cal state sits under the NoiseFigure and NFIG keys; with no NFIG table, the cal
            // resize and preamp handling below are skipped.
            Hashtable state = (Hashtable)data["NoiseFigure"];
            Hashtable nfigState = (Hashtable)state["NFIG"];
            object[] calPointFreqs = (nfigState != null) ? (object[])nfigState[NameStrings.NoiseFigureCalPointFreq] : null;
            // The cal point count comes from the length of the saved cal frequency array. The cal
            // data is resized to that length before the base recall fills it; without the array
            // both are left as they are.
            if ( calPointFreqs != null ) {
                // A saved cal frequency array of 11 entries sets NumCalPoints to 11 here and
                // resizes the cal data to 11 at the ResizeCalData call below.
                dictionary[NameStrings.NumCalPoints] = calPointFreqs.Length;
            }
            if ((nfigState != null) && (nfigState.Contains( NameStrings.ResolveFrequency ))) {
                // ResolveFrequency is removed from the caller's state table, so the base recall
                // never restores it.
                nfigState.Remove( NameStrings.ResolveFrequency );
            }

            // SCR 29-Nov 3.2 : Get the autopreamp. status from state file ("Autopreamp") which the old software 
            // was using and update it as per the new noisefigure. If internal preamp is enabled and preamp control is
            // none or manual mode(which is valid older version), set auto preamp false
            if ( (nfigState != null) && (!nfigState.Contains( "Internal Preamp Auto" )) ) {
                // A state without the Internal Preamp Auto key forces the current auto preamp
                // setting to false when it is on; a state that has the key leaves it to the base
                // recall.
                IBooleanParameter parameter = m_NoiseFigMeasurement.DataDictionary["Internal Preamp Auto"] as IBooleanParameter;
                if ( (parameter != null) && parameter.Value ) {
                    parameter.Value = false;
                }
            }

            // The calibration records whether the saved state held the system downconverter cal
            // entry, read from the NFIG table before the base recall.
            m_NoiseFigMeasurement.Calibration.IsSysDownconvParamsSaved = (nfigState != null) && nfigState.ContainsKey( NameStrings.NoiseFigureCalSystDownConv );
            if ( calPointFreqs != null ) {
                m_NoiseFigMeasurement.ResizeCalData( calPointFreqs.Length, true );
            }
            // The base recall runs only after the cal data is resized and the listed parameters
            // are enabled, and the measurement restarts only after it.
            base.RecallState( dictionary, data );

            m_NoiseFigMeasurement.AbortAndRestart();
        }

        /// <summary>
        /// This method is called when the state has been recalled.
        /// Some resolver's resolve methods need to be invoked after
        /// the state has been recalled.
        /// </summary>
        private void OnStateRecalled ( object sender, EventArgs e ) {
            // The LO mode, frequency context and sideband dependencies are adjusted first, in this
            // order, before the frequency resolver runs.
            m_NoiseFigMeasurement.DependencyResolver.GetDependencyInfo( typeof( LOModeDepInfo ) ).Adjust();
            m_NoiseFigMeasurement.DependencyResolver.GetDependencyInfo( typeof( FrequencyContextDepInfo ) ).Adjust();
            m_NoiseFigMeasurement.DependencyResolver.GetDependencyInfo( typeof( DownconvSideBandDepInfo ) ).Adjust();
            m_NoiseFigMeasurement.DependencyResolver.GetDependencyInfo( typeof( UpconvSideBandDepInfo ) ).Adjust();
            m_NoiseFigMeasurement.DependencyResolver.GetDependencyInfo( typeof( SysDownconvSideBandDepInfo ) ).Adjust();

            // Deferral is started here only when nothing else has started it; a deferral owned by
            // the caller is left for the caller to resolve.
            bool deferConfigured = !m_NoiseFigMeasurement.DependencyResolver.IsDeferResolve;

            if ( deferConfigured )
                m_NoiseFigMeasurement.DependencyResolver.DeferResolve();

            // With deferral on, changes made by the frequency resolver queue up and are resolved
            // together in the one Resolve call that follows.
            m_NoiseFigMeasurement.NoiseFigureFrequencyResolver.Resolve();

            if ( deferConfigured )
                m_NoiseFigMeasurement.DependencyResolver.Resolve();

            // The fixed loss values are adjusted after the frequency resolution.
            m_NoiseFigMeasurement.DependencyResolver.GetDependencyInfo( typeof( LossCompBeforeFixedValueDepInfo ) ).Adjust();
            m_NoiseFigMeasurement.DependencyResolver.GetDependencyInfo( typeof( LossCompAfterFixedValueDepInfo ) ).Adjust();

            //Ticket:555064
            // If we changed to "Uncertainty Calc Method = ICL", we should call the resolvers to update (change) both "ENR Uncertainty" and "Noise Source Match"
            if ( !m_EnableNewUncertCalc.Value ) {
                m_NoiseFigMeasurement.DependencyResolver.GetDependencyInfo( typeof( ENRUncertaintyDepInfo ) ).Adjust();
                m_NoiseFigMeasurement.DependencyResolver.GetDependencyInfo( typeof( NoiseSourceMatchDepInfo ) ).Adjust();
            }

            // Clearing Recalling here ends the recall window opened in RecallState.
            m_NoiseFigMeasurement.Recalling = false;
        }

        private void InitializeParameterSharing () {
            // _sharingTable comes from the base class; AddCommonParams fills in the shared
            // parameters.
            m_ParameterSharing = new ParameterSharing( this, _sharingTable);
            m_ParameterSharing.AddCommonParams();
        }

        protected override void OnPonPersistentChanged ( Object sender, EventArgs ea ) {
            // Only a flag is set here; the file is written later by SavePowerOnPersistents, for
            // example from DoStop.
            m_NoiseFigMeasurement.PonPersistentChange = true;
        }

        public override void SavePowerOnPersistents () {
            if ( m_NoiseFigMeasurement.PonPersistentChange ) {
                // The flag is cleared only after the base save returns, so a failed save keeps the
                // change pending.
                base.SavePowerOnPersistents();
                m_NoiseFigMeasurement.PonPersistentChange = false;
            }
        }

        /// <summary>
        /// Any file left at the older location is read first, saved again in the current location
        /// and deleted, before the normal persistent load.
        /// </summary>
        public override void LoadPonPersistents () {
            //Note:32428
            //load up the per instrument on/off data
            //check to see if the power switch state is where this file exists.  If it is, migrate the file over
            //to the bwc location.
            string bwcPonFile = Path.Combine( SaveRecallHelper.SystemDirectory, SaveRecallHelper.GetBwcPonPersistentFile( base.ApplicationName ) );
            if ( File.Exists( bwcPonFile ) ) {
                IStateManager service = InstrumentServiceProvider.GetService<IStateManager>();
                if ( service != null ) {
                    service.RecallPowerOnPersistents( base.DataDictionary, bwcPonFile );
                }

                //save a migrated copy
                base.SavePowerOnPersistents();

                //now remove the old file
                File.Delete( bwcPonFile );
            }

            base.LoadPonPersistents();

            // Once persist are loaded, update the data objects based on freq plan etc.
            // NFIG's frequency resolver are registered in NFDependencyResolver.cs. The resolvers gets called
            // when there is a change & gets synced with BWC display
            int numCalFreqPts = m_NoiseFigMeasurement.DataDictionary.SafeGet<IIntParameter>( NameStrings.NoiseFigureCalFreqPoints ).Value;
            int numCalAttenSteps = m_NoiseFigMeasurement.DataDictionary.SafeGet<IIntParameter>( NameStrings.NoiseFigureCalAttenSteps ).Value;
            int numCalPts = m_NoiseFigMeasurement.DataDictionary.SafeGet<IIntParameter>( NameStrings.NumCalPoints ).Value;

            //The cal points are inconsistent since numCalFreqPts changed. Recalculate them.
            if ( numCalPts != numCalFreqPts * numCalAttenSteps ) {
                numCalPts = numCalFreqPts * numCalAttenSteps;
                ((IIntParameter)m_NoiseFigMeasurement.DataDictionary[NameStrings.NumCalPoints]).Value = numCalPts;//trigger cal
                m_NoiseFigMeasurement.ResizeCalData( numCalPts, true );
            }

            // ENR data is read from the smart noise source only when one is attached at load time.
            if ( m_NoiseFigMeasurement.SNS.SNSAttached ) {
                m_NoiseFigMeasurement.SNS.ReadENR();
            }

            NoiseFigureDutProfileManager profileManager = m_NoiseFigMeasurement.GetInterface<NoiseFigureDutProfileManager>();
            // The DUT profile manager loads its own persistents last, and only when the
            // measurement provides one.
            if ( profileManager != null ) {
                profileManager.LoadPonPersistents();
            }
        }

        /// <summary>
        /// Invokes base preset, then performs analyzer specific preset operations
        /// </summary>
        public override void Preset ( bool ieee ) {
            base.Preset( ieee );

            // The measurement is validated against the values just preset.
            m_NoiseFigMeasurement.ValidateMeasurement();
        }

        /// <summary>
        /// The extension is lowercased before an exact match, so expExt must be lowercase with its
        /// dot; "limit.CSV" passes ".csv", but "limit.txt" or a name with no extension posts a
        /// wrong-extension error and returns false.
        /// </summary>
        private bool CheckFilePath ( string path, string expExt ) {
            string fileExt = Path.GetExtension( path ).ToLower();
            if ( !(fileExt.Equals( expExt )) ) {
                m_MessageService.PostErrorMsg( ScpiStatusNumber.SCPI_WRONG_FILE_EXTENSION, "Wrong File Extension" );
                return false;
            }
			return true;
        }
    }
}
