/*
 * Builds the soft-key panel that chooses which uncertainty result is exported: User Cal, Int Cal
 * or Uncal. All three keys funnel into ButtonClicked, which writes the chosen value to both the
 * shared export data type and the uncertainty data type, then steps the parent SoftPanelContainer
 * back one panel. The highlight is computed from the uncertainty data type alone, on activation
 * and on each change of that parameter.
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
using Agilent.SA.InstInterfaces;
using Agilent.SA.Instrument.Shared;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
   public class ExportUncertaintyPanelInfo : SoftPanelInfo
   {
      /// <summary>
      /// Shared with the limit export panel, which sets it to Limit; this panel writes it but never
      /// reads it.
      /// </summary>
      private IEnumParameter m_ExportDataType;
      /// <summary>
      /// The only parameter this panel reads; it decides which key is highlighted.
      /// </summary>
      private IEnumParameter m_ExportUncertDataType;
      private IOneOfNSelectionSoftKeyInfo m_UserCal;
      private IOneOfNSelectionSoftKeyInfo m_IntCal;
      private IOneOfNSelectionSoftKeyInfo m_Uncal;

      public ExportUncertaintyPanelInfo(IDataDictionary dic) : base(dic)
      {
         // Keys are created before the ValueChanged subscription because the handler writes the
         // KeyState of all three keys.
         CreateSoftKeys();

         m_ExportDataType = _dataDictionary.SafeGet<IEnumParameter>("ExportDataType");
         // Looked up by a name constant; ParameterSharing adds this name to the sharing table only
         // when the new uncertainty calculation flag is set.
         m_ExportUncertDataType = _dataDictionary.SafeGet<IEnumParameter>(NameStrings.ExportUncertTraceDataType);

         // The handler fires on changes to the uncertainty data type, from which the highlight is
         // read.
         m_ExportUncertDataType.ValueChanged += ExportUncertaintyDataTypeValueChanged;
         ActiveContext = OnActivated;
         HelpContext = 28075;
      }

      private void CreateSoftKeys()
      {
         m_UserCal = SoftKeyInfoFactory.CreateInstance(m_UserCal);
         m_UserCal.Enabled = true;
         // User Cal starts highlighted until the first refresh, which may move the highlight to
         // whatever the parameter actually holds.
         m_UserCal.KeyState = SoftKeyStates.ActiveOutOfRange;
         m_UserCal.Name = nameof(m_UserCal);
         m_UserCal.Position = 0;
         m_UserCal.SetMultilineLabels("User Cal");
         m_UserCal.UserEnabled = true;
         m_UserCal.Visible = true;
         m_UserCal.InAllPages = true;
         m_UserCal.Click = OnClickUserCal;
         m_UserCal.HelpContext = 28075;

         Add(m_UserCal);

         m_IntCal = SoftKeyInfoFactory.CreateInstance(m_IntCal);
         m_IntCal.Enabled = true;
         m_IntCal.KeyState = SoftKeyStates.Inactive;
         m_IntCal.Name = nameof(m_IntCal);
         m_IntCal.Position = 1;
         m_IntCal.SetMultilineLabels("Int Cal");
         m_IntCal.UserEnabled = true;
         m_IntCal.Visible = true;
         m_IntCal.InAllPages = true;
         m_IntCal.Click = OnClickIntCal;
         m_IntCal.HelpContext = 28075;

         Add(m_IntCal);

         m_Uncal = SoftKeyInfoFactory.CreateInstance(m_Uncal);
         m_Uncal.Enabled = true;
         m_Uncal.KeyState = SoftKeyStates.Inactive;
         m_Uncal.Name = nameof(m_Uncal);
         m_Uncal.Position = 2;
         m_Uncal.SetMultilineLabels("Uncal");
         m_Uncal.UserEnabled = true;
         m_Uncal.Visible = true;
         m_Uncal.InAllPages = true;
         m_Uncal.Click = OnClickUncal;
         m_Uncal.HelpContext = 28075;

         Add(m_Uncal);

         Title = "Uncert Results";
      }

      private void OnClickUncal(object sender, EventArgs e)
      {
         ButtonClicked(NoiseFigureEnums.ImportExportDataType.Uncal);
      }

      private void OnClickIntCal(object sender, EventArgs e)
      {
         ButtonClicked(NoiseFigureEnums.ImportExportDataType.IntCal);
      }

      private void OnClickUserCal(object sender, EventArgs e)
      {
         ButtonClicked(NoiseFigureEnums.ImportExportDataType.UserCal);
      }

      private void OnActivated(object sender, EventArgs e)
      {
         RefreshSelectedButton();
      }

      private void ExportUncertaintyDataTypeValueChanged(object sender, EventArgs e)
      {
         RefreshSelectedButton();
      }

      /// <summary>
      /// Every key press passes through here, so after any click both parameters hold the same enum
      /// value.
      /// </summary>
      private void ButtonClicked(NoiseFigureEnums.ImportExportDataType dataType)
      {
         // Written first, so by the time the uncertainty write notifies the highlight handler, the
         // general export type already names this result.
         m_ExportDataType.Value = dataType;
         m_ExportUncertDataType.Value = dataType;

         // Without a SoftPanelContainer parent the values still change, but the panel stays open.
         SoftPanelContainer parent = this.ParentControl as SoftPanelContainer;
         if (parent != null) parent.Previous();
      }

      private void RefreshSelectedButton()
      {
         // The switch reads the uncertainty data type, so a type set on the shared export data type
         // by another panel, such as Limit, does not change the highlight.
         switch ((NoiseFigureEnums.ImportExportDataType)m_ExportUncertDataType.Value)
         {
            case NoiseFigureEnums.ImportExportDataType.UserCal:
               m_UserCal.KeyState = SoftKeyStates.ActiveOutOfRange;
               m_IntCal.KeyState = SoftKeyStates.Inactive;
               m_Uncal.KeyState = SoftKeyStates.Inactive;
               break;
            case NoiseFigureEnums.ImportExportDataType.IntCal:
               m_UserCal.KeyState = SoftKeyStates.Inactive;
               m_IntCal.KeyState = SoftKeyStates.ActiveOutOfRange;
               m_Uncal.KeyState = SoftKeyStates.Inactive;
               break;
            // Uncal shares the default branch, so any value other than UserCal or IntCal, such as
            // Limit, lights Uncal.
            case NoiseFigureEnums.ImportExportDataType.Uncal:
            default:
               m_UserCal.KeyState = SoftKeyStates.Inactive;
               m_IntCal.KeyState = SoftKeyStates.Inactive;
               m_Uncal.KeyState = SoftKeyStates.ActiveOutOfRange;
               break;
         }
      }
   }
}
