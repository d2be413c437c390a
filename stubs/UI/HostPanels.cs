// Stand-in: the host's Save and Recall menus.
using System;
using Agilent.SA.InstInterfaces;
using Keysight.SA.Data;

namespace Agilent.SA.AppCommon
{
    /// <summary>Save menu: State, Trace + State, Data.</summary>
    public class SavePanelInfo : SoftPanelInfo
    {
        protected IBranchSoftKeyInfo _saveData;
        private BranchSoftKeyInfo _saveTraceState;

        public SavePanelInfo(IDataDictionary dd) : base(dd)
        {
            AddKey(new ImmediateActionSoftKeyInfo(), "State", 0, OnClickSaveState);
            _saveTraceState = AddKey(new BranchSoftKeyInfo(), "Trace + State", 1, OnClickSaveTraceState);
            _saveData = AddKey(new BranchSoftKeyInfo(), "Data", 2, OnClickSaveData);
            Title = "Save";
            ActiveContext = (s, e) => _saveData.SupplementalText2 = GetSelectedButtonText();
        }

        /// <summary>Runs before the Data key branches; by default it branches to the application's SaveTrace panel.</summary>
        protected virtual void OnClickSaveData(object sender, EventArgs e)
        {
            _saveData.BranchContext = PanelBase.RegisteredPanel(SaveRecallPanelType.SaveTrace);
        }

        /// <summary>The export type shown under the Data key.</summary>
        protected virtual string GetSelectedButtonText() { return ""; }

        private void OnClickSaveTraceState(object sender, EventArgs e)
        {
            _saveTraceState.BranchContext = PanelBase.RegisteredPanel(SaveRecallPanelType.SaveTraceState);
        }

        private void OnClickSaveState(object sender, EventArgs e)
        {
            InstrumentServiceProvider.GetService<ISaveRecallService>()?.SaveAsStateToFile(false);
        }
    }

    /// <summary>Recall menu: State, Import Data, Trace Update.</summary>
    public class RecallPanel : SoftPanelInfo
    {
        public RecallPanel(IDataDictionary dd) : base(dd)
        {
            StateButton = AddKey(new ImmediateActionSoftKeyInfo(), "State", 0, OnClickState);
            ImportDataButton = AddKey(new BranchSoftKeyInfo(), "Import Data", 1, OnClickImportData);
            TraceUpdateButton = AddKey(new ImmediateActionSoftKeyInfo(), "Trace Update", 2, null);
            Title = "Recall";
        }

        public ImmediateActionSoftKeyInfo StateButton { get; }
        public BranchSoftKeyInfo ImportDataButton { get; }
        public ImmediateActionSoftKeyInfo TraceUpdateButton { get; }

        private void OnClickState(object sender, EventArgs e)
        {
            string fileName = PanelBase.SaveRecallUI.FileNamePrompt(false);
            if (fileName != null)
                InstrumentServiceProvider.GetService<IStateManager>().RecallState(fileName);
        }

        private void OnClickImportData(object sender, EventArgs e)
        {
            ImportDataButton.BranchContext = PanelBase.RegisteredPanel(SaveRecallPanelType.RecallTraceData);
        }
    }
}
