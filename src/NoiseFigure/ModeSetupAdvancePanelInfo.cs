using System;
using Agilent.SA.AppCommon;
using Agilent.SA.Measurements.NoiseFigure;
using Keysight.SA.Data;

namespace Agilent.SA.NoiseFigure
{
    /// <summary>
    /// Mode Setup, Advanced: the periodic timer offset of the mode (an application setting, found
    /// through the measurement dictionary's parent), stepped by 1 s within its ±10 s or reset. The
    /// step keys show the current offset on their second line.
    /// </summary>
    public class ModeSetupAdvancePanelInfo : SoftPanelInfo
    {
        private ITimeParameter m_Offset;
        private IImmediateActionSoftKeyInfo m_Up;
        private IImmediateActionSoftKeyInfo m_Down;
        private IImmediateActionSoftKeyInfo m_Reset;

        public ModeSetupAdvancePanelInfo(IDataDictionary dd)
            : base(dd)
        {
            // The indexer falls back to the parent (application) dictionary.
            m_Offset = (ITimeParameter)_dataDictionary["Periodic Timer Offset MUI Save"];
            m_Up = CreateKey(m_Up, "Offset Up", 0, delegate { m_Offset.Value += 1; });
            m_Down = CreateKey(m_Down, "Offset Down", 1, delegate { m_Offset.Value -= 1; });
            m_Reset = CreateKey(m_Reset, "Offset Reset", 2, delegate { m_Offset.SetToDefault(); });
            ActiveContext = new EventHandler(OnOffsetChanged);
            Name = "Advanced";
            Title = "Advanced";
            HelpContext = 27345;
            OnOffsetChanged(this, EventArgs.Empty);
        }

        protected override void ConnectEvents()
        {
            AddEventInfo(m_Offset, new EventHandler(OnOffsetChanged), "ValueChanged", true);
            base.ConnectEvents();
        }

        private IImmediateActionSoftKeyInfo CreateKey(IImmediateActionSoftKeyInfo key, string label, int position, EventHandler click)
        {
            return MultiExtLOConfigPanelInfo.CreateKey(this, key, label, position, ImmediateActionStyle.Normal, click);
        }

        private void OnOffsetChanged(object sender, EventArgs e)
        {
            string value = "\n" + m_Offset.Value.ToString("0.#######") + " s";
            m_Up.SetMultilineLabels("Offset Up" + value);
            m_Down.SetMultilineLabels("Offset Down" + value);
        }
    }
}
