using System;
using System.Globalization;
using Keysight.Ccl.Api.UI.Scpi;
using Keysight.SA.Data;

namespace Agilent.SA.Measurements.NoiseFigure
{
   /// <summary>
   /// The marker SCPI commands of the noise figure measurement: :CALCulate:NFIGure:MARKer:X
   /// (set and query, Hz) and :CALCulate:NFIGure:MARKer:Y? (the noise figure in dB at the marker).
   /// </summary>
   public class NoiseFigureMarkerScpiShim
   {
      NoiseFigureMarkerDataHandler m_handler;

      // The dictionary is the measurement's; the marker commands need only the handler.
      public NoiseFigureMarkerScpiShim(IDataDictionary dd, NoiseFigureMarkerDataHandler handler)
      {
         m_handler = handler;
      }

      public void ConnectSpidermanStandard(ScpiTree tree)
      {
         ScpiNode calc = tree.FindNode(":CALCulate") ?? tree.AddNodeToRoot(":CALCulate", null, null);
         ScpiNode marker = Child(Child(calc, "NFIGure", null, null), "MARKer", null, null);
         Child(marker, "X", args => m_handler.Frequency = double.Parse(args[0], CultureInfo.InvariantCulture),
            args => m_handler.Frequency.ToString("R", CultureInfo.InvariantCulture));
         Child(marker, "Y", null, args => m_handler.ResultAtMarker.NoiseFigureDb.ToString("R", CultureInfo.InvariantCulture));
      }

      // The existing child of that name, or a new one.
      static ScpiNode Child(ScpiNode parent, string name, Action<string[]> command, Func<string[], string> query)
      {
         return parent.FindChild(name) ?? parent.AddChild(new ScpiNode(name, command, query));
      }
   }
}
