/*
 * Main window of the noise figure program. On load it starts the application registered as
 * NoiseFigure, and when the base asks for a view it builds the noise figure display over that
 * application with the default instrument style.
 */
using System.Windows.Forms;
using Agilent.Sa.Framework;
using Agilent.Sa.Framework.Data;
using Agilent.Sa.Framework.UI;
using Agilent.Sa.SystemBase;
using Agilent.Sa.SystemBase.Licensing;
using Agilent.SA.Application;
using Agilent.SA.Common;
using Agilent.SA.Common.Applications;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Agilent.SA.Measurements.NoiseFigure;

namespace Agilent.SA.NoiseFigure
{
   internal class NoiseFigureMainForm : ApplicationFormBase
   {
      private System.ComponentModel.IContainer components;

      public NoiseFigureMainForm()
      {
         InitializeComponent();
      }

      protected override void OnLoad(System.EventArgs e)
      {
         // Base load handling runs before the application is started.
         base.OnLoad(e);
         Start<NoiseFigureApplication>("NoiseFigure");
      }

      protected override void CreateView()
      {
         _theAppView = new NoiseFigureAppDisplay(default(InstrumentStyle), _theApp);
      }

      protected override void Dispose(bool disposing)
      {
         // The container is disposed only on explicit disposal, not from a finalizer, and only if
         // InitializeComponent created it.
         if (disposing && components != null)
         {
            components.Dispose();
         }
         base.Dispose(disposing);
      }

      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         this.AutoScaleMode = AutoScaleMode.Font;
         this.Text = "NoiseFigureMainForm";
      }
   }
}
