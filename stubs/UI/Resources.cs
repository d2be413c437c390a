// Stand-in: the framework's string catalogues (plain English).
using System.Collections.Generic;
using Agilent.SA.Application.ResourceCatalog.files.Common;

namespace Agilent.SA.Application.ResourceCatalog.files.Common
{
    public enum CommonResources { GREEN_USERS_IMPACTED_MSGCAPTION, MODE_RESET_CONF_MSGBODY }
}

namespace Agilent.SA.Application.ResourceCatalog
{
    public static class ApplicationResourceHelper
    {
        private static readonly Dictionary<CommonResources, string> Messages = new Dictionary<CommonResources, string>
        {
            { CommonResources.GREEN_USERS_IMPACTED_MSGCAPTION, "Other Users Impacted" },
            { CommonResources.MODE_RESET_CONF_MSGBODY, "Restore the mode's settings to their defaults?" },
        };

        public static string GetMessage(CommonResources id) { return Messages[id]; }
    }

    public static class SoftpanelResources
    {
        public const string Advanced = "Advanced";
        public const string AfterDut = "After DUT";
        public const string BeforeDut = "Before DUT";
        public const string CalTable = "Cal Table";
        public const string DutSetup = "DUT Setup";
        public const string EnrCalTable = "ENR Cal Table";
        public const string EnrMeasTable = "ENR Meas Table";
        public const string EnrTable = "ENR Table";
        public const string ExportDataTitle = "Export Data";
        public const string ExportEnrTitle = "Export ENR Table";
        public const string ExportLossTitle = "Export Loss Comp";
        public const string ExtLoSetup = "External LO\nSetup";
        public const string FreqList = "Freq List";
        public const string ImportDataTitle = "Import Data";
        public const string ImportEnrTitle = "Import ENR Table";
        public const string ImportLossTitle = "Import Loss Comp";
        public const string LimitFormat = "Limit {0}";
        public const string Limits = "Limits";
        public const string LimitsTitle = "Limits";
        public const string LossAfterDut = "Loss After DUT";
        public const string LossBeforeDut = "Loss Before DUT";
        public const string LossComp = "Loss Comp";
        public const string LossCompAfterDut = "After DUT";
        public const string LossCompBeforeDut = "Before DUT";
        public const string MeasCommon = "Meas Table";
        public const string MeasCommonTable = "Meas Table";
        public const string MeasResults = "Meas Results";
        public const string ModeSetupTitle = "Mode Setup";
        public const string OpenDots = "Open...";
        public const string RestoreModeDefaults = "Restore Mode\nDefaults";
        public const string SaveAs = "Save As...";
        public const string UncertaintyCalculator = "Uncertainty\nCalculator";
    }
}
