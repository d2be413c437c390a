// Stand-in: the framework's application view and measurement view container.
using System;
using System.Windows.Forms;
using Agilent.SA.Application.Controls;
using Agilent.SA.InstInterfaces;
using Keysight.SA.Data;

namespace Agilent.SA.InstInterfaces
{
    public enum InstrumentStyle { Default }
}

namespace Agilent.SA.Application
{
    /// <summary>The mode's display area: the measurement view containers.</summary>
    public class ApplicationView : UserControl
    {
        protected IApplication _application;
        protected MeasurementViewContainer _currentMeasView;
        private MeasurementViewContainer _activeMeasurementView;

        public ApplicationView() { }

        public ApplicationView(InstrumentStyle style, IApplication application)
        {
            _application = application;
        }

        public IApplication Application => _application;
        public IDataDictionary DataDictionary => _application.DataDictionary;

        /// <summary>Setting it brings that container to the front.</summary>
        public MeasurementViewContainer ActiveMeasurementView
        {
            get => _activeMeasurementView;
            set { _activeMeasurementView = value; value.BringToFront(); }
        }

        /// <summary>Creates the measurement's view container (ctor taking the measurement) and adds it.</summary>
        public void AddView(IMeasurement measurement, Type containerType, object args)
        {
            MeasurementViewContainer view = (MeasurementViewContainer)Activator.CreateInstance(containerType, measurement);
            view.Dock = DockStyle.Fill;
            Controls.Add(view);
            _currentMeasView = view;
        }

        protected virtual void ProcessModeSetup() { }
        public virtual void ShowSave() { }

        internal void PressModeSetup() { ProcessModeSetup(); }
    }
}

namespace Agilent.SA.Application.Controls
{
    /// <summary>Holds a measurement's views, one shown at a time.</summary>
    public class MeasurementViewContainer : UserControl
    {
        public Control DefaultView { get; protected set; }
        public Control CurrentView { get; private set; }

        /// <summary>Shows the view docked to fill, hiding the others.</summary>
        public void ActiveView(Control view)
        {
            if (!Controls.Contains(view))
            {
                view.Dock = DockStyle.Fill;
                Controls.Add(view);
            }
            foreach (Control c in Controls)
                c.Visible = c == view;
            CurrentView = view;
        }
    }
}
