/*
 * Registers the noise figure import and export data-type parameters in a state-sharing table and
 * then applies the table. AddCommonParams adds six fixed entries, adds the uncertainty trace data
 * type only when the new uncertainty calculation flag is set, and then hands the table to
 * StateSharing.Configure.
 */
using System.Collections;
using Agilent.Sa.Framework;
using Agilent.SA.Application;
using Agilent.SA.Application.Data;
using Agilent.SA.Application.Utilities;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
   public class ParameterSharing
   {
      Hashtable m_sharingTable;
      ApplicationBase m_application;

      public ParameterSharing(IApplication theApp, Hashtable sharingTable)
      {
         // Throws InvalidCastException if the application is not an ApplicationBase;
         // AddCommonParams needs its DataDictionary.
         m_application = ((ApplicationBase)theApp);
         m_sharingTable = sharingTable;
      }

      public void AddCommonParams()
      {
         // Hashtable.Add throws on a duplicate key, so calling this twice on the same table, or on
         // a table that already holds any of these names, fails.
         m_sharingTable.Add("ExportDataType", new SharingInfo("", null, true, true));
         m_sharingTable.Add("ExportLossDataType", new SharingInfo("", null, true, true));
         m_sharingTable.Add("ExportENRDataType", new SharingInfo("", null, true, true));
         m_sharingTable.Add("ImportDataType", new SharingInfo("", null, true, true));
         m_sharingTable.Add("ImportLossDataType", new SharingInfo("", null, true, true));
         m_sharingTable.Add("ImportENRDataType", new SharingInfo("", null, true, true));

         IBooleanParameter newCalc = m_application.DataDictionary.SafeGet<IBooleanParameter>(NameStrings.EnableNewUncertCalc);
         // The flag is read once, at this call; changing it later neither adds nor removes the
         // entry.
         if (newCalc.Value)
         {
            m_sharingTable.Add(NameStrings.ExportUncertTraceDataType, new SharingInfo("", null, true, true));
         }

         // Runs after all the Adds so that Configure sees the complete table.
         StateSharing.Configure(m_application, m_sharingTable);
      }
   }
}
