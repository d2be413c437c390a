/*
 * A form view for the noise figure container, built as a two-column table of label and editor rows
 * plus a Done button. Each row bound to a parameter stores an update action that copies the
 * parameter's value and enabled state into its editor, and subscribes to the parameter's changes.
 * Editing an editor writes the parameter and then refreshes every row. The m_Refreshing flag keeps
 * editor events fired during a refresh from writing back, and InputChanged tells the owner that
 * inputs may have changed. Done walks up the parent chain to the display that leaves the form.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Agilent.SA.NoiseFigure;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>
    /// A form view of the noise figure container: one row per setting (label and editor, each editor
    /// named after its label), bound to the measurement's parameters, and a Done button that returns
    /// the container to its default view.
    /// </summary>
    internal class NoiseFigureFormView : UserControl
    {
        private TableLayoutPanel m_Table;
        /// <summary>
        /// One action per bound row: pushes the parameter's value into the editor, then its enabled
        /// state.
        /// </summary>
        private List<Action> m_Updates = new List<Action>();
        /// <summary>
        /// Bound parameters, kept so Dispose can unsubscribe from each.
        /// </summary>
        private List<IParameter> m_Params = new List<IParameter>();
        /// <summary>
        /// True during RefreshValues; Write and OnParameterChanged check it so a refresh cannot
        /// trigger itself.
        /// </summary>
        private bool m_Refreshing;

        /// <summary>Raised after any editor changes and after every refresh.</summary>
        public event EventHandler InputChanged;

        public NoiseFigureFormView(string title)
        {
            Name = title;
            m_Table = new TableLayoutPanel();
            m_Table.ColumnCount = 2;
            m_Table.AutoSize = true;
            m_Table.Dock = DockStyle.Top;
            Label caption = new Label();
            caption.Text = title;
            caption.AutoSize = true;
            caption.Font = new Font(Font, FontStyle.Bold);
            m_Table.Controls.Add(caption);
            // The caption spans both columns, so the label and editor rows start on the next row.
            m_Table.SetColumnSpan(caption, 2);
            Button done = new Button();
            done.Name = done.Text = "Done";
            done.Dock = DockStyle.Bottom;
            done.Click += new EventHandler(OnClickDone);
            // The table docks at the top and the Done button at the bottom.
            Controls.Add(m_Table);
            Controls.Add(done);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Unsubscribing with a new delegate works because delegates compare equal by
                // target and method.
                foreach (IParameter p in m_Params)
                {
                    p.AfterValueChanged -= new EventHandler(OnParameterChanged);
                }
            }
            base.Dispose(disposing);
        }

        public void AddEnum(string label, IEnumParameter p)
        {
            ComboBox box = new ComboBox();
            box.DropDownStyle = ComboBoxStyle.DropDownList;
            // The items are the enum values themselves, so selecting p.Value finds the matching
            // item by equality.
            foreach (object v in Enum.GetValues(p.EnumType))
            {
                box.Items.Add(v);
            }
            AddRow(label, box, p, delegate { box.SelectedItem = p.Value; });
            // Hooked after AddRow's first update, so the initial selection does not write the
            // parameter back.
            box.SelectedIndexChanged += delegate { Write(p, box.SelectedItem); };
        }

        public void AddBool(string label, IBooleanParameter p)
        {
            CheckBox box = new CheckBox();
            AddRow(label, box, p, delegate { box.Checked = p.Value; });
            box.CheckedChanged += delegate { Write(p, box.Checked); };
        }

        /// <summary>A number editor bound to p, or, when p is null, a local input starting at value.</summary>
        public NumericUpDown AddNumber(string label, IDoubleParameter p, decimal value, int decimals)
        {
            NumericUpDown box = new NumericUpDown();
            // A wide range keeps value assignment in bounds, since NumericUpDown throws when Value
            // lies outside Minimum and Maximum.
            box.Minimum = -1e15m;
            box.Maximum = 1e15m;
            box.DecimalPlaces = decimals;
            // Zero decimals are used for Hz fields, which step by 1e6; others step by 0.1.
            box.Increment = decimals == 0 ? 1e6m : 0.1m;
            box.Value = value;
            // An unbound editor gets no update action and is never refreshed from a parameter.
            AddRow(label, box, p, p == null ? (Action)null : delegate { box.Value = (decimal)p.Value; });
            // With p null, Write still refreshes, which raises InputChanged for local inputs.
            box.ValueChanged += delegate { Write(p, (double)box.Value); };
            return box;
        }

        public Label AddResult(string label)
        {
            Label result = new Label();
            result.AutoSize = true;
            // Result rows are display only: no parameter and no update.
            AddRow(label, result, null, null);
            return result;
        }

        /// <summary>Shows the parameters' values and enabled states, then raises InputChanged.</summary>
        public void RefreshValues()
        {
            m_Refreshing = true;
            foreach (Action update in m_Updates)
            {
                update();
            }
            m_Refreshing = false;
            // Raised after the flag is cleared, so handlers may change editors and write
            // parameters.
            if (InputChanged != null)
            {
                InputChanged(this, EventArgs.Empty);
            }
        }

        private void AddRow(string label, Control editor, IParameter p, Action update)
        {
            Label text = new Label();
            text.Text = label;
            text.AutoSize = true;
            text.Anchor = AnchorStyles.Left;
            // The editor gets the label as its name, which makes rows findable by label text.
            editor.Name = label;
            editor.Width = 180;
            m_Table.Controls.Add(text);
            m_Table.Controls.Add(editor);
            // Only bound rows are registered. The first update runs at once, so the editor shows
            // the current value before any event is hooked.
            if (p != null)
            {
                m_Params.Add(p);
                m_Updates.Add(delegate { update(); editor.Enabled = p.Enabled; });
                p.AfterValueChanged += new EventHandler(OnParameterChanged);
                update();
            }
        }

        private void Write(IParameter p, object value)
        {
            if (m_Refreshing)
            {
                return;
            }
            // Local inputs have no parameter to write and only trigger the refresh.
            if (p != null)
            {
                p.BoxedValue = value;
            }
            // The parameter may have clamped the value or changed others' enabled states.
            RefreshValues();
        }

        /// <summary>
        /// Catches changes made elsewhere, such as SCPI or other forms.
        /// </summary>
        private void OnParameterChanged(object sender, EventArgs e)
        {
            if (!m_Refreshing)
            {
                RefreshValues();
            }
        }

        private void OnClickDone(object sender, EventArgs e)
        {
            // Walks up the parent chain to the first NoiseFigureAppDisplay; nothing happens when
            // there is none.
            for (Control c = Parent; c != null; c = c.Parent)
            {
                NoiseFigureAppDisplay display = c as NoiseFigureAppDisplay;
                if (display != null)
                {
                    display.ExitForm();
                    return;
                }
            }
        }
    }
}
