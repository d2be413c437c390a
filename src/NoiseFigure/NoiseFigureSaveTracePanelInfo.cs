/*
 * A soft-key panel for saving traces, with two keys. One key opens a trace-selection subpanel and
 * shows that subpanel's current choice as its supplemental text. The other key turns that text
 * into a trace value, stores it in the "TraceSave" system parameter, and asks the save/recall
 * service to save state to a file. The label text is the only link between the selection and the
 * save, so it must match a name that GetWhichTrace recognises. After saving, the container steps
 * back to the previous panel.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.SA.InstInterfaces;
using Agilent.SA.AppCommon;
using Agilent.SA.Types;
using Keysight.SA.Data;

namespace Agilent.SA.NoiseFigure
{
    /// <summary>
    /// トレースを保存するためのソフトパネルです。
    /// </summary>
    public class NoiseFigureSaveTracePanelInfo : SoftPanel
    {
        #region メンバ変数

        /// <summary>
        /// ソフトキー
        /// </summary>
        private BranchButton m_fromTrace;
        private ImmediateActionButton m_saveAs;
        private FromNoiseFigureTracePanel m_fromTracePanel;

        /// <summary>
        /// システムサービスへの参照を保持するメンバー変数です。
        /// </summary>
        private ISaveRecallService m_saveRecallService;
        /// <summary>
        /// 設定するタイプを保持するメンバー変数です。
        /// </summary>
        protected DataFileType m_dataFileType;
        private System.ComponentModel.Container components;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタです。
        /// </summary>
        public NoiseFigureSaveTracePanelInfo()
        {
            // この呼び出しは、Windows.Forms フォーム デザイナで必要です。
            InitializeComponent();
            // The service may come back null, so OnClickSaveAs checks it before use.
            m_saveRecallService = InstrumentServiceProvider.GetService<ISaveRecallService>();
            m_fromTracePanel = new FromNoiseFigureTracePanel();
            // Keeps the From Trace label in step with the subpanel whenever its selection changes.
            m_fromTracePanel.ChangedEvent += new EventHandler(this.OnChangedValueOfTrace);
            m_dataFileType = DataFileType.SAVED_TRACE;

            this.HelpContext = 3486;
            m_fromTrace.HelpContext = 3505;
            m_saveAs.HelpContext = 3506;
            // Ties the branch key to the subpanel that it opens.
            this.m_fromTrace.BranchContext = m_fromTracePanel;
        }
        #endregion

        #region リソース後処理
        /// <summary>
        /// 使用されているリソースに後処理を実行します。
        /// </summary>
        /// <param name="disposing">
        /// マネージ リソースが破棄される場合 true、破棄されない場合は false です。
        /// </param>
        protected override void Dispose( bool disposing )
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                // The subpanel is created in the constructor rather than by the designer, so it is
                // not in components and must be disposed here.
                if (m_fromTracePanel != null)
                {
                    m_fromTracePanel.Dispose();
                }
            }
            base.Dispose( disposing );
        }
        #endregion

        #region InitializeComponent
        /// <summary>
        /// コンストラクタのサポートに必要なメソッドです。この内容を変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(NoiseFigureSaveTracePanelInfo));
            this.m_fromTrace = new Agilent.SA.AppCommon.BranchButton();
            this.m_saveAs = new Agilent.SA.AppCommon.ImmediateActionButton();
            this.SuspendLayout();
            // 
            // m_fromTrace
            // 
            this.m_fromTrace.AccessibleDescription = resources.GetString("m_fromTrace.AccessibleDescription");
            this.m_fromTrace.AccessibleName = resources.GetString("m_fromTrace.AccessibleName");
            this.m_fromTrace.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_fromTrace.Anchor")));
            this.m_fromTrace.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_fromTrace.BackgroundImage")));
            this.m_fromTrace.BoolEnabled = false;
            this.m_fromTrace.BoolValue = false;
            this.m_fromTrace.ButtonStyle = Agilent.SA.AppCommon.BranchStyle.B_STATE_PREVIEW;
            this.m_fromTrace.DataEnabled = false;
            this.m_fromTrace.DataText = "DataText";
            this.m_fromTrace.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_fromTrace.Dock")));
            this.m_fromTrace.Enabled = ((bool)(resources.GetObject("m_fromTrace.Enabled")));
            this.m_fromTrace.EnumEnabled = false;
            this.m_fromTrace.EnumValue = null;
            this.m_fromTrace.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_fromTrace.FlatStyle")));
            this.m_fromTrace.Font = ((System.Drawing.Font)(resources.GetObject("m_fromTrace.Font")));
            this.m_fromTrace.HelpContext = -1;
            this.m_fromTrace.Hint = "";
            this.m_fromTrace.Image = ((System.Drawing.Image)(resources.GetObject("m_fromTrace.Image")));
            this.m_fromTrace.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_fromTrace.ImageAlign")));
            this.m_fromTrace.ImageIndex = ((int)(resources.GetObject("m_fromTrace.ImageIndex")));
            this.m_fromTrace.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_fromTrace.ImeMode")));
            this.m_fromTrace.IndirectText = resources.GetString("m_fromTrace.IndirectText");
            this.m_fromTrace.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Normal;
            this.m_fromTrace.LabelText1 = resources.GetString("m_fromTrace.LabelText1");
            this.m_fromTrace.LabelText2 = resources.GetString("m_fromTrace.LabelText2");
            this.m_fromTrace.LabelText3 = resources.GetString("m_fromTrace.LabelText3");
            this.m_fromTrace.Location = ((System.Drawing.Point)(resources.GetObject("m_fromTrace.Location")));
            this.m_fromTrace.Name = "m_fromTrace";
            this.m_fromTrace.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_fromTrace.RightToLeft")));
            this.m_fromTrace.SelectedBooleanParameter = null;
            this.m_fromTrace.SelectedDataParameter = null;
            this.m_fromTrace.SelectedEnumParameter = null;
            this.m_fromTrace.SelectedKeyState = false;
            this.m_fromTrace.Size = ((System.Drawing.Size)(resources.GetObject("m_fromTrace.Size")));
            this.m_fromTrace.SupplementalText = resources.GetString("m_fromTrace.SupplementalText");
            this.m_fromTrace.SupplementalText2 = resources.GetString("m_fromTrace.SupplementalText2");
            this.m_fromTrace.TabIndex = ((int)(resources.GetObject("m_fromTrace.TabIndex")));
            this.m_fromTrace.Text = resources.GetString("m_fromTrace.Text");
            this.m_fromTrace.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_fromTrace.TextAlign")));
            this.m_fromTrace.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            this.m_fromTrace.UserEnabled = false;
            this.m_fromTrace.Visible = ((bool)(resources.GetObject("m_fromTrace.Visible")));
            this.m_fromTrace.Click += new System.EventHandler(this.OnClickFromTrace);
            // 
            // m_saveAs
            // 
            this.m_saveAs.AccessibleDescription = resources.GetString("m_saveAs.AccessibleDescription");
            this.m_saveAs.AccessibleName = resources.GetString("m_saveAs.AccessibleName");
            this.m_saveAs.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_saveAs.Anchor")));
            this.m_saveAs.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_saveAs.BackgroundImage")));
            this.m_saveAs.BoolEnabled = false;
            this.m_saveAs.BoolValue = false;
            this.m_saveAs.DataEnabled = false;
            this.m_saveAs.DataText = "DataText";
            this.m_saveAs.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_saveAs.Dock")));
            this.m_saveAs.Enabled = ((bool)(resources.GetObject("m_saveAs.Enabled")));
            this.m_saveAs.EnumEnabled = false;
            this.m_saveAs.EnumValue = null;
            this.m_saveAs.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_saveAs.FlatStyle")));
            this.m_saveAs.Font = ((System.Drawing.Font)(resources.GetObject("m_saveAs.Font")));
            this.m_saveAs.HelpContext = -1;
            this.m_saveAs.Hint = "";
            this.m_saveAs.Image = ((System.Drawing.Image)(resources.GetObject("m_saveAs.Image")));
            this.m_saveAs.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_saveAs.ImageAlign")));
            this.m_saveAs.ImageIndex = ((int)(resources.GetObject("m_saveAs.ImageIndex")));
            this.m_saveAs.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_saveAs.ImeMode")));
            this.m_saveAs.KeyState = Agilent.SA.AppCommon.SoftKeyStates.Normal;
            this.m_saveAs.LabelText1 = resources.GetString("m_saveAs.LabelText1");
            this.m_saveAs.LabelText2 = resources.GetString("m_saveAs.LabelText2");
            this.m_saveAs.LabelText3 = resources.GetString("m_saveAs.LabelText3");
            this.m_saveAs.Location = ((System.Drawing.Point)(resources.GetObject("m_saveAs.Location")));
            this.m_saveAs.Name = "m_saveAs";
            this.m_saveAs.Position = Agilent.SA.AppCommon.SoftKeyPosition.Keyboard;
            this.m_saveAs.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_saveAs.RightToLeft")));
            this.m_saveAs.SelectedBooleanParameter = null;
            this.m_saveAs.SelectedDataParameter = null;
            this.m_saveAs.SelectedEnumParameter = null;
            this.m_saveAs.SelectedKeyState = false;
            this.m_saveAs.Size = ((System.Drawing.Size)(resources.GetObject("m_saveAs.Size")));
            this.m_saveAs.SupplementalText = resources.GetString("m_saveAs.SupplementalText");
            this.m_saveAs.SupplementalText2 = resources.GetString("m_saveAs.SupplementalText2");
            this.m_saveAs.TabIndex = ((int)(resources.GetObject("m_saveAs.TabIndex")));
            this.m_saveAs.Text = resources.GetString("m_saveAs.Text");
            this.m_saveAs.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_saveAs.TextAlign")));
            this.m_saveAs.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
            this.m_saveAs.UserEnabled = false;
            this.m_saveAs.Visible = ((bool)(resources.GetObject("m_saveAs.Visible")));
            this.m_saveAs.Click += new System.EventHandler(this.OnClickSaveAs);
            // 
            // $this
            // 
            this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
            this.AccessibleName = resources.GetString("$this.AccessibleName");
            this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
            this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
            this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
            this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
            this.Controls.Add(this.m_saveAs);
            this.Controls.Add(this.m_fromTrace);
            this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
            this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
            this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
            this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
            this.Name = "SaveTracePanel";
            this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
            this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
            this.Title = resources.GetString("$this.Title");
            this.ResumeLayout(false);

        }
        #endregion

        #region イベントハンドラ
        private void OnClickFromTrace(object sender, EventArgs e)
        {
            // Switches the container to show the trace-selection subpanel.
            SoftPanelContainer parentControl = this.ParentControl as SoftPanelContainer;
            parentControl.SetContext(m_fromTracePanel);
        }

        public void OnChangedValueOfTrace(object sender, EventArgs e)
        {
            m_fromTrace.SupplementalText = m_fromTracePanel.SelectedButtonText;
        }
        /// <summary>
        /// Maps label text to a trace value, for example "Trace 3" to TRACE3 and "All" to
        /// TRACE_ALL. Any other text, including an empty string or "Trace 7", falls back to TRACE1.
        /// </summary>
        private TraceWAll GetWhichTrace(string traceName)
        {
            switch (traceName)
            {
                case "Trace 1":
                    return TraceWAll.TRACE1;
                case "Trace 2":
                    return TraceWAll.TRACE2;
                case "Trace 3":
                    return TraceWAll.TRACE3;
                case "Trace 4":
                    return TraceWAll.TRACE4;
                case "Trace 5":
                    return TraceWAll.TRACE5;
                case "Trace 6":
                    return TraceWAll.TRACE6;
                case "All":
                    return TraceWAll.TRACE_ALL;
                default:
                    return TraceWAll.TRACE1;
            }
        }
        // Save As needs to save the trace as well
        protected virtual void OnClickSaveAs(object sender, EventArgs e)
        {
            // While AppHelpProvider.State is true, a click does nothing, so no parameter is set
            // and nothing is saved.
            if (!AppHelpProvider.State)
            {
                ISystemDataService systemDataService = InstrumentServiceProvider.GetService<ISystemDataService>();
                if (systemDataService != null)
                {
                    IEnumParameter traceDataParam = systemDataService["TraceSave"] as IEnumParameter;
                    // The trace is read back from the key's label text, not from the subpanel
                    // directly.
                    TraceWAll traceWAll = GetWhichTrace(m_fromTrace.SupplementalText);
                    // This is set before SaveAsStateToFile runs, so the chosen trace is already in
                    // the system data when the save is requested.
                    traceDataParam.Value = traceWAll;
                }
                if (m_saveRecallService != null)
                {
                    m_saveRecallService.SaveAsStateToFile(false);
                }
                SoftPanelContainer parentControl = this.ParentControl as SoftPanelContainer;
                if (parentControl != null)
                {
                    // Leaves this panel once the save has been requested; this is skipped when the
                    // panel has no SoftPanelContainer parent.
                    parentControl.Previous();
                }
            }
        }
        #endregion

        #region 関数
        /// <summary>
        /// Paints window in response to Windows message.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // Refreshes the label on every paint, so a selection made before this panel was shown
            // also appears.
            m_fromTrace.SupplementalText = m_fromTracePanel.SelectedButtonText;
        }
        #endregion
    }
}
