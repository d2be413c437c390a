// Stand-in: the framework's soft panels, the soft-key column that shows them, and its menu stack.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Agilent.SA.InstInterfaces;
using Keysight.SA.Data;

namespace Agilent.SA.AppCommon
{
    /// <summary>A panel described by key infos; the host shows it as a SoftPanel.</summary>
    public class SoftPanelInfo
    {
        protected IDataDictionary _dataDictionary;
        protected bool _morePageAuto = true;    // the host has no "more" pages: keys 0..6 fit the column

        private readonly List<Tuple<object, EventHandler, string>> _eventInfos = new List<Tuple<object, EventHandler, string>>();
        private readonly List<Tuple<object, EventHandler, string>> _hooked = new List<Tuple<object, EventHandler, string>>();
        private SoftPanel _softPanel;
        private bool _connected;
        internal readonly List<SoftKeyInfo> Keys = new List<SoftKeyInfo>();

        public SoftPanelInfo(IDataDictionary dd) { _dataDictionary = dd; }
        public SoftPanelInfo(IDataDictionary dd, object[] args) : this(dd) { }

        public string Name { get; set; }
        public string Title { get; set; }
        public int HelpContext { get; set; }
        /// <summary>Invoked each time the panel is shown.</summary>
        public EventHandler ActiveContext { get; set; }
        public Control ParentControl => _softPanel?.Parent;
        public List<OneOfNInfoList> OneOfNInfoListCollection { get; } = new List<OneOfNInfoList>();
        public SoftPanel SoftPanel => _softPanel ?? (_softPanel = new SoftPanel(this));

        public void Add(ISoftKeyInfo key)
        {
            SoftKeyInfo info = (SoftKeyInfo)key;
            info.Owner = this;
            Keys.Add(info);
        }

        internal T AddKey<T>(T key, string label, int position, EventHandler click) where T : SoftKeyInfo
        {
            key.SetMultilineLabels(label);
            key.Position = position;
            key.Click = click;
            Add(key);
            return key;
        }

        /// <summary>Subscribes the handlers given to AddEventInfo to their parameters' events.</summary>
        protected virtual void ConnectEvents()
        {
            foreach (var info in _eventInfos)
            {
                EventOf(info).AddEventHandler(info.Item1, info.Item2);
                _hooked.Add(info);
            }
            _eventInfos.Clear();
        }

        protected virtual void DisconnectEvents()
        {
            foreach (var info in _hooked)
                EventOf(info).RemoveEventHandler(info.Item1, info.Item2);
            _hooked.Clear();
        }

        /// <summary>The handler is subscribed to the named event of the parameter when the panel connects.</summary>
        protected void AddEventInfo(object parameter, EventHandler handler, string eventName, bool autoConnect)
        {
            _eventInfos.Add(Tuple.Create(parameter, handler, eventName));
        }

        private static EventInfo EventOf(Tuple<object, EventHandler, string> info)
        {
            return info.Item1.GetType().GetEvent(info.Item3);
        }

        internal void Connect(bool connect)
        {
            if (connect == _connected) return;
            _connected = connect;
            if (connect) ConnectEvents(); else DisconnectEvents();
        }
    }

    public class SoftPanel : UserControl
    {
        internal readonly SoftPanelInfo Info;

        public SoftPanel() { }

        /// <summary>One button per key of the info, laid out by Position.</summary>
        internal SoftPanel(SoftPanelInfo info)
        {
            Info = info;
            foreach (SoftKeyInfo key in info.Keys)
            {
                SoftKeyInfo pressed = key;
                key.Button = new SoftKeyButton();
                key.Button.Click += (s, e) => pressed.PerformClick();
                key.Button.Show(key);
                Controls.Add(key.Button);
            }
        }

        public string Title { get; set; }
        public int HelpContext { get; set; }
        public OneOfNButtonCollection OneOfNButtonList { get; set; }
        public Control ParentControl => Parent;
        public event EventHandler ActiveContext;

        internal void Activate()
        {
            Info?.ActiveContext?.Invoke(Info, EventArgs.Empty);
            ActiveContext?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if (Info == null) return;   // designer-made panels keep their own layout
            int height = ClientSize.Height / 7;
            foreach (SoftKeyInfo key in Info.Keys)
                key.Button?.SetBounds(2, key.Position * height + 2, ClientSize.Width - 4, height - 4);
        }
    }

    /// <summary>The soft-key column: a stack of panels, the top one shown.</summary>
    public class SoftPanelContainer : Control
    {
        private readonly List<SoftPanel> _stack = new List<SoftPanel>();
        private readonly Label _title = new Label { Dock = DockStyle.Top, Height = 24, TextAlign = ContentAlignment.MiddleCenter };

        public SoftPanelContainer() { Controls.Add(_title); }

        /// <summary>The current measurement's dictionary, given to the info panels it creates.</summary>
        public IDataDictionary DataDictionary { get; set; }

        /// <summary>The SoftPanelInfo, or the SoftPanel when it has none, on top.</summary>
        public object Current => TopPanel == null ? null : (object)TopPanel.Info ?? TopPanel;

        private SoftPanel TopPanel => _stack.Count == 0 ? null : _stack[_stack.Count - 1];

        public void SetContext(SoftPanelActivationInfo info)
        {
            Type type = info.PanelType;
            if (typeof(SoftPanel).IsAssignableFrom(type))
            {
                SetContext((SoftPanel)Activator.CreateInstance(type));
                return;
            }
            object panel = info.Args == null
                ? Activator.CreateInstance(type, DataDictionary)
                : Activator.CreateInstance(type, DataDictionary, info.Args);
            SetContext(((SoftPanelInfo)panel).SoftPanel);
        }

        public void SetContext(SoftPanel panel)
        {
            _stack.Add(panel);
            Show(panel);
        }

        /// <summary>Goes back to the panel below; the bottom one stays.</summary>
        public void Previous()
        {
            if (_stack.Count < 2) return;
            Drop();
            Show(TopPanel);
        }

        /// <summary>Empties the stack: a hard key's menu starts it again.</summary>
        internal void Clear()
        {
            while (_stack.Count > 0) Drop();
        }

        /// <summary>The visible key of the shown info panel whose label (lines joined by spaces) is given.</summary>
        public ISoftKeyInfo FindKey(string label)
        {
            return (Current as SoftPanelInfo)?.Keys.Find(k => k.Visible && k.Label.Replace('\n', ' ') == label);
        }

        private void Drop()
        {
            SoftPanel panel = TopPanel;
            _stack.RemoveAt(_stack.Count - 1);
            Controls.Remove(panel);
            panel.Info?.Connect(false);
        }

        private void Show(SoftPanel panel)
        {
            foreach (SoftPanel other in Controls.OfType<SoftPanel>().ToList())
                if (other != panel) Controls.Remove(other);
            panel.Dock = DockStyle.Fill;
            Controls.Add(panel);
            panel.BringToFront();
            _title.Text = panel.Info != null ? panel.Info.Title : panel.Title;
            panel.Info?.Connect(true);
            panel.Activate();
        }
    }

    public class PanelProvider
    {
        private readonly Dictionary<Type, object> _panels = new Dictionary<Type, object>();

        /// <summary>The host's panel of that type, or null.</summary>
        public object this[Type type]
        {
            get { _panels.TryGetValue(type, out object panel); return panel; }
            internal set { _panels[type] = value; }
        }
    }

    public static class PanelBase
    {
        public static PanelProvider AppPanelProvider { get; set; }
        /// <summary>The main form's soft-key column.</summary>
        public static SoftPanelContainer Container { get; set; }
        internal static string AppName;

        /// <summary>Opens a hard key's menu in the form's column.</summary>
        public static void SetContext(SoftPanelActivationInfo info)
        {
            Container.Clear();
            Container.SetContext(info);
        }

        internal static ISaveRecallUI SaveRecallUI => (ISaveRecallUI)InstrumentServiceProvider.GetService<ISaveRecallService>();

        internal static SoftPanelActivationInfo RegisteredPanel(SaveRecallPanelType type)
        {
            return SaveRecallUI.GetRegisteredPanel(type, AppName);
        }
    }
}
