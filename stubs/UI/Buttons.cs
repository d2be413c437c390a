// Stand-in: the framework's soft-key button controls used by designer-made soft panels.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Agilent.SA.AppCommon
{
    /// <summary>A soft key shown as a button: label lines, supplemental text and a look for its state.</summary>
    public class SoftKeyButton : Button
    {
        private string _labelText1, _labelText2, _labelText3, _supplementalText, _supplementalText2;
        private SoftKeyStates _keyState;

        public SoftKeyButton() { UseVisualStyleBackColor = false; }

        public string LabelText1 { get => _labelText1; set { _labelText1 = value; ShowText(); } }
        public string LabelText2 { get => _labelText2; set { _labelText2 = value; ShowText(); } }
        public string LabelText3 { get => _labelText3; set { _labelText3 = value; ShowText(); } }
        public string SupplementalText { get => _supplementalText; set { _supplementalText = value; ShowText(); } }
        public string SupplementalText2 { get => _supplementalText2; set { _supplementalText2 = value; ShowText(); } }

        /// <summary>Selected, active and latched keys are highlighted.</summary>
        public SoftKeyStates KeyState
        {
            get => _keyState;
            set
            {
                _keyState = value;
                const SoftKeyStates lit = SoftKeyStates.Selected | SoftKeyStates.Active | SoftKeyStates.ActiveOutOfRange | SoftKeyStates.latched;
                BackColor = (value & lit) != 0 ? Color.Gold : SystemColors.Control;
            }
        }

        /// <summary>The shown text is made from the label and supplemental texts; a set Text is not shown.</summary>
        public override string Text { get => base.Text; set { } }

        public SoftKeyPosition Position { get; set; }
        public int HelpContext { get; set; }
        public bool UserEnabled { get; set; }
        public string Hint { get; set; }
        public ContentAlignment TextAlignment { get; set; }
        public bool BoolEnabled { get; set; }
        public bool BoolValue { get; set; }
        public bool DataEnabled { get; set; }
        public string DataText { get; set; }
        public bool EnumEnabled { get; set; }
        public object EnumValue { get; set; }
        public object SelectedBooleanParameter { get; set; }
        public object SelectedDataParameter { get; set; }
        public object SelectedEnumParameter { get; set; }
        public bool SelectedKeyState { get; set; }

        internal void Show(SoftKeyInfo key)
        {
            LabelText1 = key.Label;
            SupplementalText = key.SupplementalText;
            SupplementalText2 = key.SupplementalText2;
            KeyState = key.KeyState;
            Enabled = key.Enabled;
            Visible = key.Visible;
        }

        private void ShowText()
        {
            string text = string.Join("\n", new[] { _labelText1, _labelText2, _labelText3, _supplementalText, _supplementalText2 }
                .Where(t => !string.IsNullOrEmpty(t)));
            if (base.Text != text) base.Text = text;
        }
    }

    public class ImmediateActionButton : SoftKeyButton { }

    public class OneOfNSelectionButton : SoftKeyButton
    {
        public object ButtonData { get; set; }
    }

    public class BranchButton : SoftKeyButton
    {
        public BranchStyle ButtonStyle { get; set; }
        public string IndirectText { get; set; }
        /// <summary>The SoftPanel opened in the container after the Click handlers ran.</summary>
        public object BranchContext { get; set; }

        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            SoftPanelContainer container = (Parent as SoftPanel)?.ParentControl as SoftPanelContainer;
            SoftPanel panel = BranchContext as SoftPanel;
            if (container != null && panel != null)
                container.SetContext(panel);
        }
    }

    public class OneOfNButtonCollection : List<OneOfNSelectionButton>
    {
        /// <summary>Orders the buttons by their ButtonData as listed.</summary>
        public void SetOrder(ValueType[] order)
        {
            Sort((a, b) => Array.IndexOf(order, a.ButtonData).CompareTo(Array.IndexOf(order, b.ButtonData)));
        }
    }
}
