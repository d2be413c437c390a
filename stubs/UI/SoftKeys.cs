// Stand-in: the framework's soft-key model (key infos, their factory, styles and states).
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Agilent.SA.AppCommon
{
    [Flags]
    public enum SoftKeyStates
    {
        normal = 0, Normal = 1, Enabled = 2, Inactive = 4, Unselected = 8,
        Selected = 16, Active = 32, ActiveOutOfRange = 64, latched = 128
    }

    public enum ImmediateActionStyle { Normal, Immediate, Radio, RadioButton, ReplacingPanel, Software, Toggle, UsesOneOfN, LoadSave }
    public enum BranchStyle { Normal, Check, GroupSelect, Indicator, OneOfNBranch, B_STATE_PREVIEW }
    public enum GreenButtonStyle { LoadSave }
    /// <summary>Values 0..6 are the key slots of the column; Keyboard is a key off the column.</summary>
    public enum SoftKeyPosition { Keyboard = 7 }

    public interface ISoftKeyInfo
    {
        bool Enabled { get; set; }
        SoftKeyStates KeyState { get; set; }
        string Name { get; set; }
        int Position { get; set; }
        bool UserEnabled { get; set; }
        bool Visible { get; set; }
        bool InAllPages { get; set; }
        int HelpContext { get; set; }
        EventHandler Click { get; set; }
        void SetMultilineLabels(string labels);
        string Label { get; }
        string SupplementalText { get; }
        /// <summary>Runs Click, then a branch key opens its branch.</summary>
        void PerformClick();
    }

    public interface IImmediateActionSoftKeyInfo : ISoftKeyInfo { ImmediateActionStyle ButtonStyle { get; set; } }
    public interface IOneOfNSelectionSoftKeyInfo : IImmediateActionSoftKeyInfo { }

    public interface IBranchSoftKeyInfo : ISoftKeyInfo
    {
        BranchStyle ButtonStyle { get; set; }
        SoftPanelActivationInfo BranchContext { get; set; }
        string SupplementalText2 { get; set; }
        void SetMultilineSupplemental(string text);
    }

    public interface IOneOfNSelectionBranchSoftKeyInfo : IBranchSoftKeyInfo { }

    public interface IAlertGreenSoftKeyInfo : ISoftKeyInfo
    {
        GreenButtonStyle ButtonStyle { get; set; }
        MessageBoxButtons MsgBoxButtons { get; set; }
        string MsgBoxCaption { get; set; }
        MessageBoxIcon MsgBoxIcon { get; set; }
        string MsgBoxMessage { get; set; }
    }

    public class SoftKeyInfo : ISoftKeyInfo
    {
        /// <summary>Asks (caption, message); true means OK. Alert keys use it before their Click.</summary>
        public static Func<string, string, bool> ConfirmPrompt { get; set; } = (caption, message) =>
            MessageBox.Show(message, caption, MessageBoxButtons.OKCancel, MessageBoxIcon.Exclamation) == DialogResult.OK;

        private bool _enabled = true, _visible = true;
        private SoftKeyStates _keyState;
        private int _position;
        private string _label = "", _supplementalText = "", _supplementalText2 = "";

        internal SoftPanelInfo Owner;     // the panel the key was added to
        internal SoftKeyButton Button;    // the button showing the key, once the panel is built

        public bool Enabled { get => _enabled; set { _enabled = value; Sync(); } }
        public bool Visible { get => _visible; set { _visible = value; Sync(); } }
        public SoftKeyStates KeyState { get => _keyState; set { _keyState = value; Sync(); } }
        public int Position { get => _position; set { _position = value; Button?.Parent?.PerformLayout(); } }
        public string SupplementalText { get => _supplementalText; set { _supplementalText = value; Sync(); } }
        public string SupplementalText2 { get => _supplementalText2; set { _supplementalText2 = value; Sync(); } }
        public string Label => _label;
        public string Name { get; set; }
        public bool UserEnabled { get; set; }
        public bool InAllPages { get; set; }
        public int HelpContext { get; set; }
        public EventHandler Click { get; set; }

        public void SetMultilineLabels(string labels) { _label = labels; Sync(); }
        public void SetMultilineSupplemental(string text) { SupplementalText = text; }

        public virtual void PerformClick() { Click?.Invoke(this, EventArgs.Empty); }

        private void Sync() { Button?.Show(this); }
    }

    public class ImmediateActionSoftKeyInfo : SoftKeyInfo, IImmediateActionSoftKeyInfo
    {
        public ImmediateActionStyle ButtonStyle { get; set; }
    }

    public class OneOfNSelectionSoftKeyInfo : ImmediateActionSoftKeyInfo, IOneOfNSelectionSoftKeyInfo { }

    public class BranchSoftKeyInfo : SoftKeyInfo, IBranchSoftKeyInfo
    {
        public BranchStyle ButtonStyle { get; set; }
        public SoftPanelActivationInfo BranchContext { get; set; }

        /// <summary>The branch opens after Click, so a Click handler may still choose it.</summary>
        public override void PerformClick()
        {
            base.PerformClick();
            SoftPanelContainer container = Owner?.ParentControl as SoftPanelContainer;
            if (container != null && BranchContext != null)
                container.SetContext(BranchContext);
        }
    }

    public class OneOfNSelectionBranchSoftKeyInfo : BranchSoftKeyInfo, IOneOfNSelectionBranchSoftKeyInfo { }

    public class AlertGreenSoftKeyInfo : SoftKeyInfo, IAlertGreenSoftKeyInfo
    {
        public GreenButtonStyle ButtonStyle { get; set; }
        public MessageBoxButtons MsgBoxButtons { get; set; }
        public string MsgBoxCaption { get; set; }
        public MessageBoxIcon MsgBoxIcon { get; set; }
        public string MsgBoxMessage { get; set; }

        public override void PerformClick()
        {
            if (ConfirmPrompt(MsgBoxCaption, MsgBoxMessage))
                base.PerformClick();
        }
    }

    public static class SoftKeyInfoFactory
    {
        private static readonly Dictionary<Type, Type> Concrete = new Dictionary<Type, Type>
        {
            { typeof(IImmediateActionSoftKeyInfo), typeof(ImmediateActionSoftKeyInfo) },
            { typeof(IOneOfNSelectionSoftKeyInfo), typeof(OneOfNSelectionSoftKeyInfo) },
            { typeof(IBranchSoftKeyInfo), typeof(BranchSoftKeyInfo) },
            { typeof(IOneOfNSelectionBranchSoftKeyInfo), typeof(OneOfNSelectionBranchSoftKeyInfo) },
            { typeof(IAlertGreenSoftKeyInfo), typeof(AlertGreenSoftKeyInfo) },
        };

        /// <summary>The argument is the still-null field; only its type is used.</summary>
        public static T CreateInstance<T>(T prototype) where T : class
        {
            return (T)Activator.CreateInstance(Concrete[typeof(T)]);
        }
    }

    public class OneOfNInfoList : List<ISoftKeyInfo> { }

    public class SoftPanelActivationInfo
    {
        public SoftPanelActivationInfo(Type panelType) : this(panelType, null) { }
        public SoftPanelActivationInfo(Type panelType, object[] args) { PanelType = panelType; Args = args; }
        public Type PanelType { get; }
        public object[] Args { get; }
    }

    /// <summary>No help mode in this host.</summary>
    public static class AppHelpProvider
    {
        public static bool State => false;
    }
}
