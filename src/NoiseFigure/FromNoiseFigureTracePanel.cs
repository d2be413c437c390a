/*
 * Shows three one-of-N soft keys for choosing a trace and keeps at most one of them latched to
 * match a 1-based selected id. A click copies the button's ButtonData into SelectedButtonId, which
 * re-latches the keys and raises ChangedEvent, then steps back to the previous panel.
 * SelectedButtonText reads the chosen key's first label, and Trace1 to Trace3 expose the keys
 * themselves.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using Agilent.SA.AppCommon;
using Keysight.SA.Data;
using Agilent.SA.Utilities;

namespace Agilent.SA.NoiseFigure
{
	public class FromNoiseFigureTracePanel : SoftPanel
	{
		private OneOfNSelectionButton m_button1;
		private OneOfNSelectionButton m_button2;
		private Agilent.SA.AppCommon.OneOfNSelectionButton m_button3;
		private Agilent.SA.AppCommon.OneOfNButtonCollection m_oneOfNList;
		/// <summary>
		/// Starting at 1 means the first key shows latched before any click, and assigning 1 again
		/// raises nothing.
		/// </summary>
		private int m_selectedButton = 1;
		public event System.EventHandler ChangedEvent;
		private System.ComponentModel.Container components;

		public FromNoiseFigureTracePanel()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			// Buttons are added in the same order as their ButtonData ids, so id minus one is each
			// button's index in the list, which SelectedButtonText relies on.
			m_oneOfNList = new OneOfNButtonCollection();
			m_oneOfNList.Add(m_button1);
			m_button1.ButtonData = 1;
			m_oneOfNList.Add(m_button2);
			m_button2.ButtonData = 2;
			m_oneOfNList.Add(m_button3);
			m_button3.ButtonData = 3;
			this.OneOfNButtonList = m_oneOfNList;
			m_oneOfNList.SetOrder(new ValueType[] {1,2,3});
			
			HelpContext = 3505;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FromNoiseFigureTracePanel));
			this.m_button1 = new Agilent.SA.AppCommon.OneOfNSelectionButton();
			this.m_button2 = new Agilent.SA.AppCommon.OneOfNSelectionButton();
			this.m_button3 = new Agilent.SA.AppCommon.OneOfNSelectionButton();
			this.SuspendLayout();
			// 
			// m_button1
			// 
			this.m_button1.AccessibleDescription = resources.GetString("m_button1.AccessibleDescription");
			this.m_button1.AccessibleName = resources.GetString("m_button1.AccessibleName");
			this.m_button1.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_button1.Anchor")));
			this.m_button1.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_button1.BackgroundImage")));
			this.m_button1.BoolEnabled = false;
			this.m_button1.BoolValue = false;
			this.m_button1.DataEnabled = false;
			this.m_button1.DataText = "DataText";
			this.m_button1.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_button1.Dock")));
			this.m_button1.Enabled = ((bool)(resources.GetObject("m_button1.Enabled")));
			this.m_button1.EnumEnabled = false;
			this.m_button1.EnumValue = null;
			this.m_button1.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_button1.FlatStyle")));
			this.m_button1.Font = ((System.Drawing.Font)(resources.GetObject("m_button1.Font")));
			this.m_button1.HelpContext = -1;
			this.m_button1.Hint = "";
			this.m_button1.Image = ((System.Drawing.Image)(resources.GetObject("m_button1.Image")));
			this.m_button1.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_button1.ImageAlign")));
			this.m_button1.ImageIndex = ((int)(resources.GetObject("m_button1.ImageIndex")));
			this.m_button1.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_button1.ImeMode")));
			this.m_button1.KeyState = Agilent.SA.AppCommon.SoftKeyStates.normal;
			this.m_button1.LabelText1 = resources.GetString("m_button1.LabelText1");
			this.m_button1.LabelText2 = resources.GetString("m_button1.LabelText2");
			this.m_button1.LabelText3 = resources.GetString("m_button1.LabelText3");
			this.m_button1.Location = ((System.Drawing.Point)(resources.GetObject("m_button1.Location")));
			this.m_button1.Name = "m_button1";
			this.m_button1.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_button1.RightToLeft")));
			this.m_button1.SelectedBooleanParameter = null;
			this.m_button1.SelectedDataParameter = null;
			this.m_button1.SelectedEnumParameter = null;
			this.m_button1.SelectedKeyState = false;
			this.m_button1.Size = ((System.Drawing.Size)(resources.GetObject("m_button1.Size")));
			this.m_button1.SupplementalText = resources.GetString("m_button1.SupplementalText");
			this.m_button1.SupplementalText2 = resources.GetString("m_button1.SupplementalText2");
			this.m_button1.TabIndex = ((int)(resources.GetObject("m_button1.TabIndex")));
			this.m_button1.Text = resources.GetString("m_button1.Text");
			this.m_button1.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_button1.TextAlign")));
			this.m_button1.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			this.m_button1.UserEnabled = false;
			this.m_button1.Visible = ((bool)(resources.GetObject("m_button1.Visible")));
			this.m_button1.Click += new System.EventHandler(this.OnClickFromTrace);
			// 
			// m_button2
			// 
			this.m_button2.AccessibleDescription = resources.GetString("m_button2.AccessibleDescription");
			this.m_button2.AccessibleName = resources.GetString("m_button2.AccessibleName");
			this.m_button2.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_button2.Anchor")));
			this.m_button2.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(83)), ((System.Byte)(111)), ((System.Byte)(111)));
			this.m_button2.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_button2.BackgroundImage")));
			this.m_button2.BoolEnabled = false;
			this.m_button2.BoolValue = false;
			this.m_button2.DataEnabled = false;
			this.m_button2.DataText = "DataText";
			this.m_button2.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_button2.Dock")));
			this.m_button2.Enabled = ((bool)(resources.GetObject("m_button2.Enabled")));
			this.m_button2.EnumEnabled = false;
			this.m_button2.EnumValue = null;
			this.m_button2.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_button2.FlatStyle")));
			this.m_button2.Font = ((System.Drawing.Font)(resources.GetObject("m_button2.Font")));
			this.m_button2.HelpContext = -1;
			this.m_button2.Hint = "";
			this.m_button2.Image = ((System.Drawing.Image)(resources.GetObject("m_button2.Image")));
			this.m_button2.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_button2.ImageAlign")));
			this.m_button2.ImageIndex = ((int)(resources.GetObject("m_button2.ImageIndex")));
			this.m_button2.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_button2.ImeMode")));
			this.m_button2.KeyState = Agilent.SA.AppCommon.SoftKeyStates.normal;
			this.m_button2.LabelText1 = resources.GetString("m_button2.LabelText1");
			this.m_button2.LabelText2 = resources.GetString("m_button2.LabelText2");
			this.m_button2.LabelText3 = resources.GetString("m_button2.LabelText3");
			this.m_button2.Location = ((System.Drawing.Point)(resources.GetObject("m_button2.Location")));
			this.m_button2.Name = "m_button2";
			this.m_button2.Position = (Agilent.SA.AppCommon.SoftKeyPosition)(1);
			this.m_button2.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_button2.RightToLeft")));
			this.m_button2.SelectedBooleanParameter = null;
			this.m_button2.SelectedDataParameter = null;
			this.m_button2.SelectedEnumParameter = null;
			this.m_button2.SelectedKeyState = false;
			this.m_button2.Size = ((System.Drawing.Size)(resources.GetObject("m_button2.Size")));
			this.m_button2.SupplementalText = resources.GetString("m_button2.SupplementalText");
			this.m_button2.SupplementalText2 = resources.GetString("m_button2.SupplementalText2");
			this.m_button2.TabIndex = ((int)(resources.GetObject("m_button2.TabIndex")));
			this.m_button2.Text = resources.GetString("m_button2.Text");
			this.m_button2.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_button2.TextAlign")));
			this.m_button2.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			this.m_button2.UserEnabled = false;
			this.m_button2.Visible = ((bool)(resources.GetObject("m_button2.Visible")));
			this.m_button2.Click += new System.EventHandler(this.OnClickFromTrace);
			// 
			// m_button3
			// 
			this.m_button3.AccessibleDescription = resources.GetString("m_button7.AccessibleDescription");
			this.m_button3.AccessibleName = resources.GetString("m_button7.AccessibleName");
			this.m_button3.Anchor = ((System.Windows.Forms.AnchorStyles)(resources.GetObject("m_button7.Anchor")));
			this.m_button3.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("m_button7.BackgroundImage")));
			this.m_button3.BoolEnabled = false;
			this.m_button3.BoolValue = false;
			this.m_button3.DataEnabled = false;
			this.m_button3.DataText = "DataText";
			this.m_button3.Dock = ((System.Windows.Forms.DockStyle)(resources.GetObject("m_button7.Dock")));
			this.m_button3.Enabled = ((bool)(resources.GetObject("m_button7.Enabled")));
			this.m_button3.EnumEnabled = false;
			this.m_button3.EnumValue = null;
			this.m_button3.FlatStyle = ((System.Windows.Forms.FlatStyle)(resources.GetObject("m_button7.FlatStyle")));
			this.m_button3.Font = ((System.Drawing.Font)(resources.GetObject("m_button7.Font")));
			this.m_button3.HelpContext = -1;
			this.m_button3.Hint = "";
			this.m_button3.Image = ((System.Drawing.Image)(resources.GetObject("m_button7.Image")));
			this.m_button3.ImageAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_button7.ImageAlign")));
			this.m_button3.ImageIndex = ((int)(resources.GetObject("m_button7.ImageIndex")));
			this.m_button3.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("m_button7.ImeMode")));
			this.m_button3.KeyState = Agilent.SA.AppCommon.SoftKeyStates.normal;
			this.m_button3.LabelText1 = resources.GetString("m_button7.LabelText1");
			this.m_button3.LabelText2 = resources.GetString("m_button7.LabelText2");
			this.m_button3.LabelText3 = resources.GetString("m_button7.LabelText3");
			this.m_button3.Location = ((System.Drawing.Point)(resources.GetObject("m_button7.Location")));
			this.m_button3.Name = "m_button7";
			this.m_button3.Position = (Agilent.SA.AppCommon.SoftKeyPosition)(6);
			this.m_button3.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("m_button7.RightToLeft")));
			this.m_button3.SelectedBooleanParameter = null;
			this.m_button3.SelectedDataParameter = null;
			this.m_button3.SelectedEnumParameter = null;
			this.m_button3.SelectedKeyState = false;
			this.m_button3.Size = ((System.Drawing.Size)(resources.GetObject("m_button7.Size")));
			this.m_button3.SupplementalText = resources.GetString("m_button7.SupplementalText");
			this.m_button3.SupplementalText2 = resources.GetString("m_button7.SupplementalText2");
			this.m_button3.TabIndex = ((int)(resources.GetObject("m_button7.TabIndex")));
			this.m_button3.Text = resources.GetString("m_button7.Text");
			this.m_button3.TextAlign = ((System.Drawing.ContentAlignment)(resources.GetObject("m_button7.TextAlign")));
			this.m_button3.TextAlignment = System.Drawing.ContentAlignment.MiddleRight;
			this.m_button3.UserEnabled = false;
			this.m_button3.Visible = ((bool)(resources.GetObject("m_button7.Visible")));
			this.m_button3.Click += new System.EventHandler(this.OnClickFromTrace);
			// 
			// FromNoiseFigureTracePanel
			// 
			this.AccessibleDescription = resources.GetString("$this.AccessibleDescription");
			this.AccessibleName = resources.GetString("$this.AccessibleName");
			this.AutoScroll = ((bool)(resources.GetObject("$this.AutoScroll")));
			this.AutoScrollMargin = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMargin")));
			this.AutoScrollMinSize = ((System.Drawing.Size)(resources.GetObject("$this.AutoScrollMinSize")));
			this.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("$this.BackgroundImage")));
			this.Controls.Add(this.m_button3);
			this.Controls.Add(this.m_button2);
			this.Controls.Add(this.m_button1);
			this.Enabled = ((bool)(resources.GetObject("$this.Enabled")));
			this.Font = ((System.Drawing.Font)(resources.GetObject("$this.Font")));
			this.ImeMode = ((System.Windows.Forms.ImeMode)(resources.GetObject("$this.ImeMode")));
			this.Location = ((System.Drawing.Point)(resources.GetObject("$this.Location")));
			this.Name = "FromTracePanel";
			this.RightToLeft = ((System.Windows.Forms.RightToLeft)(resources.GetObject("$this.RightToLeft")));
			this.Size = ((System.Drawing.Size)(resources.GetObject("$this.Size")));
			this.Title = resources.GetString("$this.Title");
			this.ResumeLayout(false);

		}
		#endregion
        private void OnClickFromTrace(object sender, System.EventArgs e)
       {
           Agilent.SA.AppCommon.OneOfNSelectionButton option =
               sender as Agilent.SA.AppCommon.OneOfNSelectionButton;

           // Going through the property latches the key and raises ChangedEvent only when the id
           // differs from the current one.
           SelectedButtonId = (int) option.ButtonData;

           // After a choice the panel returns to the previous one when hosted in a
           // SoftPanelContainer; otherwise it stays shown.
           SoftPanelContainer sPanelContainer = ParentControl as SoftPanelContainer ;

           if (sPanelContainer != null)
           {
               sPanelContainer.Previous();
           } 
       }

		public void UpdateButtonState()
		{
			for (int i = 0; i < m_oneOfNList.Count; i++)
			{
				Agilent.SA.AppCommon.OneOfNSelectionButton button = 
					m_oneOfNList[i] as Agilent.SA.AppCommon.OneOfNSelectionButton;
				
				// Every key is reset to normal first, so only the key whose id matches ends up
				// latched.
				button.KeyState = Agilent.SA.AppCommon.SoftKeyStates.normal;
				int id = (int)button.ButtonData;
				if (id == SelectedButtonId)
				{
					button.KeyState = SoftKeyStates.normal |
						SoftKeyStates.latched;
				}
			}
		}

		public int SelectedButtonId
		{
			get { return m_selectedButton; }
			set 
			{ 
				if (value != m_selectedButton)
				{
					m_selectedButton = value;
					UpdateButtonState();
					// Handlers receive the new id, boxed as an int, as the sender rather than the
					// panel.
					if (ChangedEvent != null)
						ChangedEvent(m_selectedButton, System.EventArgs.Empty);
				}
			}
		}

		public string SelectedButtonText
		{
			get
			{
				// For example, id 2 maps to index 1, the second button added.
				int id = SelectedButtonId - 1;
				Agilent.SA.AppCommon.OneOfNSelectionButton button = 
					m_oneOfNList[id] as Agilent.SA.AppCommon.OneOfNSelectionButton;
				return button.LabelText1;
			}
		}

		public Agilent.SA.AppCommon.OneOfNSelectionButton Trace1
		{
			get { return m_button1; }
		}

		public Agilent.SA.AppCommon.OneOfNSelectionButton Trace2
		{
			get { return m_button2; }
		}

		public Agilent.SA.AppCommon.OneOfNSelectionButton Trace3
		{
			get { return m_button3; }
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			// Latch state is reapplied on every paint, so the keys follow SelectedButtonId even if
			// a key's state was changed elsewhere.
			UpdateButtonState();
		}


	}
}
