/*
 * Builds the soft-key panel that picks which of four limits the noise figure export writes. Each
 * of the four radio-style keys, when pressed, sets the shared export data type to Limit, stores
 * its limit number in the selected-limit parameter, and steps the parent container back to the
 * previous panel. The highlight is recomputed from the selected-limit parameter both when that
 * value changes and when the panel is activated, so it also follows changes made elsewhere.
 */
using System;
using Agilent.Sa.Framework;
using Agilent.Sa.Framework.Data;
using Agilent.Sa.Framework.UI;
using Agilent.SA.AppCommon;
using Agilent.SA.Application;
using Agilent.SA.Application.ResourceCatalog;
using Agilent.SA.Application.Utilities;
using Agilent.SA.Common;
using Agilent.SA.Common.UI.ApplicationFramework;
using Agilent.SA.Data;
using Agilent.SA.Helper.DictionaryHelper;
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
   public class ExportLimitPanelInfo : SoftPanelInfo
   {
      /// <summary>
      /// Shared with the uncertainty export panel, which writes other result types into it; this
      /// panel only writes Limit into it and never reads it.
      /// </summary>
      private IEnumParameter m_ExportDataType;
      /// <summary>
      /// Holds the selected limit and drives the highlight: its ValueChanged event and panel
      /// activation both call RefreshSelectedButton.
      /// </summary>
      private IEnumParameter m_ExportSelectedLimit;
      private IOneOfNSelectionSoftKeyInfo m_Limit1;
      private IOneOfNSelectionSoftKeyInfo m_Limit2;
      private IOneOfNSelectionSoftKeyInfo m_Limit3;
      private IOneOfNSelectionSoftKeyInfo m_Limit4;

      //-------------------------------------------------------------------------------

      public ExportLimitPanelInfo(IDataDictionary dd)
         : base(dd)
      {
         // The keys must exist before the ValueChanged subscription below, because the handler
         // writes the KeyState of all four keys and would hit null fields if it fired first.
         InitializeComponent();

         m_ExportDataType = _dataDictionary.SafeGet<IEnumParameter>("ExportDataType");
         m_ExportSelectedLimit = _dataDictionary.SafeGet<IEnumParameter>("ExportSelectedLimit");
         m_ExportSelectedLimit.ValueChanged += new EventHandler(ExportSelectedLimitValueChanged);

         // At construction all four keys are ActiveOutOfRange; activation runs a refresh that
         // leaves exactly one of them in that state.
         ActiveContext = new EventHandler(OnActivated);
      }
      //-------------------------------------------------------------------------------

      private void InitializeComponent()
      {
         // m_Limit1

         this.m_Limit1 = SoftKeyInfoFactory.CreateInstance(m_Limit1);
         this.m_Limit1.Enabled = true;
         this.m_Limit1.KeyState = SoftKeyStates.ActiveOutOfRange;
         this.m_Limit1.Name = "m_limit1";
         this.m_Limit1.Position = 0;
         this.m_Limit1.ButtonStyle = ImmediateActionStyle.RadioButton;
         this.m_Limit1.SetMultilineLabels(string.Format(SoftpanelResources.LimitFormat, 1));
         this.m_Limit1.UserEnabled = true;
         this.m_Limit1.Visible = true;
         this.m_Limit1.InAllPages = true;
         this.m_Limit1.Click = new EventHandler(this.OnClickLimit1);
         this.Add(m_Limit1);

         // m_Limit2

         this.m_Limit2 = SoftKeyInfoFactory.CreateInstance(m_Limit2);
         this.m_Limit2.Enabled = true;
         this.m_Limit2.KeyState = SoftKeyStates.ActiveOutOfRange;
         this.m_Limit2.Name = "m_limit2";
         this.m_Limit2.Position = 1;
         this.m_Limit2.ButtonStyle = ImmediateActionStyle.RadioButton;
         this.m_Limit2.SetMultilineLabels(string.Format(SoftpanelResources.LimitFormat, 2));
         this.m_Limit2.UserEnabled = true;
         this.m_Limit2.Visible = true;
         this.m_Limit2.InAllPages = true;
         this.m_Limit2.Click = new EventHandler(this.OnClickLimit2);
         this.Add(m_Limit2);

         // m_Limit3

         this.m_Limit3 = SoftKeyInfoFactory.CreateInstance(m_Limit3);
         this.m_Limit3.Enabled = true;
         this.m_Limit3.KeyState = SoftKeyStates.ActiveOutOfRange;
         this.m_Limit3.Name = "m_limit3";
         this.m_Limit3.Position = 2;
         this.m_Limit3.ButtonStyle = ImmediateActionStyle.RadioButton;
         this.m_Limit3.SetMultilineLabels(string.Format(SoftpanelResources.LimitFormat, 3));
         this.m_Limit3.UserEnabled = true;
         this.m_Limit3.Visible = true;
         this.m_Limit3.InAllPages = true;
         this.m_Limit3.Click = new EventHandler(this.OnClickLimit3);
         this.Add(m_Limit3);

         // m_Limit4

         this.m_Limit4 = SoftKeyInfoFactory.CreateInstance(m_Limit4);
         this.m_Limit4.Enabled = true;
         this.m_Limit4.KeyState = SoftKeyStates.ActiveOutOfRange;
         this.m_Limit4.Name = "m_limit4";
         this.m_Limit4.Position = 3;
         this.m_Limit4.ButtonStyle = ImmediateActionStyle.RadioButton;
         this.m_Limit4.SetMultilineLabels(string.Format(SoftpanelResources.LimitFormat, 4));
         this.m_Limit4.UserEnabled = true;
         this.m_Limit4.Visible = true;
         this.m_Limit4.InAllPages = true;
         this.m_Limit4.Click = new EventHandler(this.OnClickLimit4);
         this.Add(m_Limit4);

         //this
         this.Title = SoftpanelResources.LimitsTitle;
         this.HelpContext = 27381;

         _morePageAuto = false;
      }

      //-------------------------------------------------------------------------------

      private void OnClickLimit1(object sender, EventArgs e)
      {
         // The export type is written before the limit, and the limit write is what ValueChanged
         // reports to move the highlight onto this key.
         m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.Limit;
         m_ExportSelectedLimit.Value = NoiseFigureEnums.LimitEnum.Limit1;

         // Only a SoftPanelContainer parent is stepped back; with any other parent, or none, the
         // values are still written but this panel stays shown.
         SoftPanelContainer parent = this.ParentControl as SoftPanelContainer;
         if (parent != null) parent.Previous();
      }

      //-------------------------------------------------------------------------------

      private void OnClickLimit2(object sender, EventArgs e)
      {
         // Same steps as the Limit 1 handler, with Limit2 as the stored limit.
         m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.Limit;
         m_ExportSelectedLimit.Value = NoiseFigureEnums.LimitEnum.Limit2;
         SoftPanelContainer parent = this.ParentControl as SoftPanelContainer;
         if (parent != null) parent.Previous();
      }

      //-------------------------------------------------------------------------------

      private void OnClickLimit3(object sender, EventArgs e)
      {
         // Same steps as the Limit 1 handler, with Limit3 as the stored limit.
         m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.Limit;
         m_ExportSelectedLimit.Value = NoiseFigureEnums.LimitEnum.Limit3;
         SoftPanelContainer parent = this.ParentControl as SoftPanelContainer;
         if (parent != null) parent.Previous();
      }
      //-------------------------------------------------------------------------------

      private void OnClickLimit4(object sender, EventArgs e)
      {
         // Same steps as the Limit 1 handler, with Limit4 as the stored limit.
         m_ExportDataType.Value = NoiseFigureEnums.ImportExportDataType.Limit;
         m_ExportSelectedLimit.Value = NoiseFigureEnums.LimitEnum.Limit4;
         SoftPanelContainer parent = this.ParentControl as SoftPanelContainer;
         if (parent != null) parent.Previous();
      }

      //-------------------------------------------------------------------------------

      private void ExportSelectedLimitValueChanged(object sender, EventArgs e)
      {
         RefreshSelectedButton();
      }

      //-------------------------------------------------------------------------------

      private void OnActivated(object sender, EventArgs e)
      {
         RefreshSelectedButton();
      }

      //-------------------------------------------------------------------------------

      private void RefreshSelectedButton()
      {
         // Exactly one key ends up ActiveOutOfRange and the other three Inactive. For example, a
         // value of Limit3 lights m_Limit3 only, and any value outside Limit1 to Limit4 falls to
         // the default branch and lights Limit 1.
         switch ((NoiseFigureEnums.LimitEnum)m_ExportSelectedLimit.Value)
         {
            case NoiseFigureEnums.LimitEnum.Limit1:
            default:
               m_Limit1.KeyState = SoftKeyStates.ActiveOutOfRange;
               m_Limit2.KeyState = SoftKeyStates.Inactive;
               m_Limit3.KeyState = SoftKeyStates.Inactive;
               m_Limit4.KeyState = SoftKeyStates.Inactive;
               break;
            case NoiseFigureEnums.LimitEnum.Limit2:
               m_Limit1.KeyState = SoftKeyStates.Inactive;
               m_Limit2.KeyState = SoftKeyStates.ActiveOutOfRange;
               m_Limit3.KeyState = SoftKeyStates.Inactive;
               m_Limit4.KeyState = SoftKeyStates.Inactive;
               break;
            case NoiseFigureEnums.LimitEnum.Limit3:
               m_Limit1.KeyState = SoftKeyStates.Inactive;
               m_Limit2.KeyState = SoftKeyStates.Inactive;
               m_Limit3.KeyState = SoftKeyStates.ActiveOutOfRange;
               m_Limit4.KeyState = SoftKeyStates.Inactive;
               break;
            case NoiseFigureEnums.LimitEnum.Limit4:
               m_Limit1.KeyState = SoftKeyStates.Inactive;
               m_Limit2.KeyState = SoftKeyStates.Inactive;
               m_Limit3.KeyState = SoftKeyStates.Inactive;
               m_Limit4.KeyState = SoftKeyStates.ActiveOutOfRange;
               break;
         }
      }
   }
}
