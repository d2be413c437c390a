/*
 * Shows the noise figure measurement as a three-column results list, refilled from Results after
 * every sweep. It also shows three form views created on first request and reused after that.
 * SweepCompleted may be raised off the UI thread, so the refresh is marshalled with BeginInvoke
 * when needed, and the handler is removed on dispose. The uncertainty form pairs two
 * parameter-bound inputs with local ones and recomputes its result whenever any input changes or
 * the form is refreshed.
 */
using System;
using System.Windows.Forms;
using Agilent.SA.Application;
using Agilent.SA.Application.Controls;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
    /// <summary>
    /// The noise figure measurement's views: the results table (default), the DUT setup form,
    /// the uncertainty calculator and the external LO form.
    /// </summary>
    public class NoiseFigureViewContainer : MeasurementViewContainer
    {
        /// <summary>
        /// The form views stay null until their Show method first builds them.
        /// </summary>
        private NoiseFigureMeasurement m_Meas;
        private ListView m_Results;
        private NoiseFigureFormView m_DutSetup;
        private NoiseFigureFormView m_UncertCalc;
        private NoiseFigureFormView m_ExtLOSetup;

        public NoiseFigureViewContainer(IMeasurement measurement)
        {
            m_Meas = (NoiseFigureMeasurement)measurement;
            m_Results = new ListView();
            m_Results.View = View.Details;
            m_Results.FullRowSelect = true;
            m_Results.Columns.Add("Frequency (MHz)", 140);
            m_Results.Columns.Add("Noise Figure (dB)", 140);
            m_Results.Columns.Add("Gain (dB)", 140);
            // The results list is both the default view and the first view shown.
            DefaultView = m_Results;
            ActiveView(m_Results);
            m_Meas.SweepCompleted += new EventHandler(OnSweepCompleted);
            // Fills the list at once; before the first sweep Results is empty, so no rows appear.
            UpdateResults();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Removal works with a new delegate because delegates compare equal by target and
                // method.
                m_Meas.SweepCompleted -= new EventHandler(OnSweepCompleted);
            }
            base.Dispose(disposing);
        }

        private void OnSweepCompleted(object sender, EventArgs e)
        {
            // A sweep may end on another thread (the licence update runs on a worker task).
            if (InvokeRequired)
                BeginInvoke(new MethodInvoker(UpdateResults));
            else
                UpdateResults();
        }

        private void UpdateResults()
        {
            m_Results.BeginUpdate();
            m_Results.Items.Clear();
            // Reads whichever Results list the last sweep assigned, rebuilding every row each
            // time.
            foreach (NoiseFigureResult r in m_Meas.Results)
            {
                // Frequency goes from Hz to MHz with three decimals (1.5e9 becomes 1500.000);
                // noise figure and gain get two decimals, and NaN gain shows as NaN.
                m_Results.Items.Add(new ListViewItem(new string[] {
                    (r.Frequency / 1e6).ToString("F3"), r.NoiseFigureDb.ToString("F2"), r.GainDb.ToString("F2") }));
            }
            m_Results.EndUpdate();
        }

        public void ShowDUTSetup()
        {
            if (m_DutSetup == null)
            {
                m_DutSetup = new NoiseFigureFormView("DUT Setup");
                m_DutSetup.AddEnum("DUT", Param<IEnumParameter>("DUTType"));
                m_DutSetup.AddBool("System Downconverter", Param<IBooleanParameter>("SysDownConv"));
                m_DutSetup.AddEnum("LO Mode", Param<IEnumParameter>("LOFreqMode"));
                // Zero decimals gives this Hz editor 1e6 steps.
                m_DutSetup.AddNumber("LO Frequency (Hz)", Param<IDoubleParameter>("LOFrequency"), 0, 0);
                m_DutSetup.AddNumber("IF Frequency (Hz)", Param<IDoubleParameter>("IFFrequency"), 0, 0);
                m_DutSetup.AddEnum("Downconverter Sideband", Param<IEnumParameter>("DownconvSideband"));
                m_DutSetup.AddEnum("Upconverter Sideband", Param<IEnumParameter>("UpConvSideband"));
                m_DutSetup.AddEnum("System Downconverter Sideband", Param<IEnumParameter>("SystDownConvSideband"));
            }
            Show(m_DutSetup);
        }

        public void ShowUncertaintyCalc()
        {
            if (m_UncertCalc == null)
            {
                NoiseFigureFormView v = new NoiseFigureFormView("Uncertainty Calculator");
                // Only these two inputs write measurement parameters; the five after them are
                // local values with their own starting numbers.
                NumericUpDown enr = v.AddNumber("ENR Uncertainty (dB)", Param<IDoubleParameter>("ENRUncertainty"), 0, 2);
                NumericUpDown match = v.AddNumber("Noise Source Match (VSWR)", Param<IDoubleParameter>("NoiseSourceMatch"), 0, 2);
                NumericUpDown dutNf = v.AddNumber("DUT Noise Figure (dB)", null, 3, 2);
                NumericUpDown dutGain = v.AddNumber("DUT Gain (dB)", null, 20, 2);
                NumericUpDown instNf = v.AddNumber("Instrument Noise Figure (dB)", null, 10, 2);
                NumericUpDown instNfUnc = v.AddNumber("Instrument NF Uncertainty (dB)", null, 0.05m, 2);
                NumericUpDown instGainUnc = v.AddNumber("Instrument Gain Uncertainty (dB)", null, 0.17m, 2);
                Label result = v.AddResult("NF Uncertainty");
                // Runs after every editor change and every refresh, so the shown result always
                // follows the current inputs.
                v.InputChanged += delegate
                {
                    double u = NoiseFigureUncertainty.Compute((double)enr.Value, (double)match.Value, (double)dutNf.Value,
                        (double)dutGain.Value, (double)instNf.Value, (double)instNfUnc.Value, (double)instGainUnc.Value);
                    // Shown as plus-or-minus the uncertainty in dB with two decimals.
                    result.Text = "\u00B1" + u.ToString("F2") + " dB";
                };
                m_UncertCalc = v;
            }
            Show(m_UncertCalc);
        }

        public void ShowExtLOSetupView()
        {
            if (m_ExtLOSetup == null)
            {
                m_ExtLOSetup = new NoiseFigureFormView("External LO Setup");
                m_ExtLOSetup.AddEnum("LO Mode", Param<IEnumParameter>("LOFreqMode"));
                m_ExtLOSetup.AddNumber("LO Frequency (Hz)", Param<IDoubleParameter>("LOFrequency"), 0, 0);
                m_ExtLOSetup.AddNumber("External LO Power (dBm)", Param<IDoubleParameter>("ExtLOPower"), 0, 2);
            }
            Show(m_ExtLOSetup);
        }

        private T Param<T>(string key) where T : class
        {
            // Returns the dictionary entry under key, typed as T.
            return m_Meas.DataDictionary.SafeGet<T>(key);
        }

        private void Show(NoiseFigureFormView view)
        {
            // Values and enabled states may have changed while the form was hidden.
            view.RefreshValues();
            // Refreshed values are shown before the view is activated.
            ActiveView(view);
        }
    }
}
