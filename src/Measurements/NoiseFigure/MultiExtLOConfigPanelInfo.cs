/*
 * Builds the External LO Setup soft panel: two radio keys that write the LO frequency mode
 * parameter, and a key that opens the external LO form on the view container passed in args[0].
 * Clicks only write the parameter. The selected radio key is recomputed from the parameter's value
 * at construction and on each ValueChanged, so the keys stay in step with changes from any writer.
 */
using System;
using Agilent.SA.AppCommon;
using Agilent.SA.Application.Controls;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>
    /// External LO setup keys: LO mode Fixed or Variable (one of two, writing "LOFreqMode") and a key
    /// that shows the external LO form of the view container given as args[0].
    /// </summary>
    public class MultiExtLOConfigPanelInfo : SoftPanelInfo
    {
        private IEnumParameter m_LOFreqMode;
        private NoiseFigureViewContainer m_MeasView;
        private IOneOfNSelectionSoftKeyInfo m_Fixed;
        private IOneOfNSelectionSoftKeyInfo m_Variable;
        private IImmediateActionSoftKeyInfo m_LOForm;

        public MultiExtLOConfigPanelInfo(IDataDictionary dd, object[] args)
            : base(dd, args)
        {
            // args[0] must be a NoiseFigureViewContainer; otherwise the field is null and the form
            // key has no view to open.
            m_MeasView = args[0] as NoiseFigureViewContainer;
            m_LOFreqMode = _dataDictionary.SafeGet<IEnumParameter>("LOFreqMode");
            m_Fixed = CreateKey(this, m_Fixed, "Fixed", 0, ImmediateActionStyle.RadioButton, OnClickFixed);
            m_Variable = CreateKey(this, m_Variable, "Variable", 1, ImmediateActionStyle.RadioButton, OnClickVariable);
            m_LOForm = CreateKey(this, m_LOForm, "LO Setup\nForm", 2, ImmediateActionStyle.Normal, OnClickLOForm);
            ActiveContext = new EventHandler(OnLOFreqModeChanged);
            Name = "External LO Setup";
            Title = "External LO Setup";
            HelpContext = 27405;
            // Sets the initial radio state before any ValueChanged event has fired.
            RefreshSelectedButton();
        }

        protected override void ConnectEvents()
        {
            // Subscribing to the parameter, not relying on the click handlers, makes the radio
            // state follow the mode whoever changes it.
            AddEventInfo(m_LOFreqMode, new EventHandler(OnLOFreqModeChanged), "ValueChanged", true);
            base.ConnectEvents();
        }

        /// <summary>Adds an enabled, visible immediate-action key to the panel.</summary>
        internal static T CreateKey<T>(SoftPanelInfo panel, T key, string label, int position, ImmediateActionStyle style, EventHandler click)
            where T : class, IImmediateActionSoftKeyInfo
        {
            // Callers must keep the returned key: the factory result, not the argument, is what
            // gets configured and added to the panel.
            key = SoftKeyInfoFactory.CreateInstance(key);
            key.ButtonStyle = style;
            key.Enabled = true;
            key.KeyState = SoftKeyStates.Normal;
            key.SetMultilineLabels(label);
            key.Name = label;
            key.Position = position;
            key.UserEnabled = true;
            key.Visible = true;
            key.Click = click;
            panel.Add(key);
            return key;
        }

        private void OnClickFixed(object sender, EventArgs e)
        {
            // No key state is set here; the write raises ValueChanged, which refreshes both keys.
            m_LOFreqMode.Value = NoiseFigureEnums.LOMode.Fixed;
        }

        private void OnClickVariable(object sender, EventArgs e)
        {
            m_LOFreqMode.Value = NoiseFigureEnums.LOMode.Variable;
        }

        private void OnClickLOForm(object sender, EventArgs e)
        {
            m_MeasView.ShowExtLOSetupView();
        }

        private void OnLOFreqModeChanged(object sender, EventArgs e)
        {
            RefreshSelectedButton();
        }

        private void RefreshSelectedButton()
        {
            // Any mode other than Fixed selects Variable, so exactly one of the two keys is
            // selected.
            bool isFixed = (NoiseFigureEnums.LOMode)m_LOFreqMode.Value == NoiseFigureEnums.LOMode.Fixed;
            m_Fixed.KeyState = isFixed ? SoftKeyStates.Selected : SoftKeyStates.Unselected;
            m_Variable.KeyState = isFixed ? SoftKeyStates.Unselected : SoftKeyStates.Selected;
        }
    }
}
