// ------------------------------------------------------------------------
// PURPOSE:
//   The MMEMory STORe/LOAD grammar of the noise figure application: limit
//   lines, ENR tables, loss tables, the frequency list and the cal data.
//
// ------------------------------------------------------------------------
using System;
using System.Linq;
using Agilent.SA.Measurements.NoiseFigure;
using Keysight.Ccl.Api.UI.Scpi;

namespace Agilent.SA.NoiseFigure {
    public partial class NoiseFigureApplication {
        // Argument mnemonics. ENR: MEASurement is the meas table (ENRTables.Meas), CALibration
        // the cal table (ENRTables.User).
        private static readonly string[] s_LimitNames = { "LLINE1", "LLINE2", "LLINE3", "LLINE4" };
        /// <summary>
        /// Each values array is parallel to the names array declared just before it: Choose returns
        /// values[i] for the i-th mnemonic, so both arrays must keep the same length and order.
        /// </summary>
        private static readonly NoiseFigureEnums.LimitEnum[] s_Limits = { NoiseFigureEnums.LimitEnum.Limit1,
            NoiseFigureEnums.LimitEnum.Limit2, NoiseFigureEnums.LimitEnum.Limit3, NoiseFigureEnums.LimitEnum.Limit4 };
        private static readonly string[] s_EnrNames = { "MEASurement", "CALibration" };
        private static readonly NoiseFigureEnums.ENRTables[] s_EnrTables = { NoiseFigureEnums.ENRTables.Meas, NoiseFigureEnums.ENRTables.User };
        /// <summary>
        /// For LOSS, BEFore selects LossCompType.Before and AFTer selects After, and the short
        /// forms accepted are BEF and AFT.
        /// </summary>
        private static readonly string[] s_LossNames = { "BEFore", "AFTer" };
        private static readonly NoiseFigureEnums.LossCompType[] s_LossComps = { NoiseFigureEnums.LossCompType.Before, NoiseFigureEnums.LossCompType.After };

        /// <summary>
        /// :MMEMory:STORe:LIMit|ENR|LOSS|FREQuency and :MMEMory:NFIGure:STORe:CALibration.
        /// </summary>
        internal void CreateSaveDataGrammar ( ScpiTree tree ) {
            // Each handler is wrapped once here and captured by the command lambdas below, so
            // every later SCPI call goes through these delegate instances.
            SaveLimitLineDelegate saveLimit = new SaveLimitLineDelegate( SaveLimitLine );
            SaveENRDataDelegate saveEnr = new SaveENRDataDelegate( SaveENRData );
            SaveLossCompDelegate saveLoss = new SaveLossCompDelegate( SaveLossComp );
            SaveFreqListDelegate saveFreq = new SaveFreqListDelegate( SaveFreqList );
            SaveCalDataDelegate saveCal = new SaveCalDataDelegate( SaveCalData );

            ScpiNode store = FetchOrCreateStoreNode( tree, false );
            // For LIMit, ENR and LOSS, args[0] is the table mnemonic resolved by Choose and
            // args[1] is passed on unchanged; FREQuency and CALibration read only args[0].
            AddCommand( store, "LIMit", args => saveLimit( Choose( args[0], s_LimitNames, s_Limits ), args[1] ) );
            AddCommand( store, "ENR", args => saveEnr( Choose( args[0], s_EnrNames, s_EnrTables ), args[1] ) );
            AddCommand( store, "LOSS", args => saveLoss( Choose( args[0], s_LossNames, s_LossComps ), args[1] ) );
            AddCommand( store, "FREQuency", args => saveFreq( args[0] ) );
            // Only CALibration hangs off the node fetched with true, which is the
            // :MMEMory:NFIGure:STORe branch named in the summary.
            AddCommand( FetchOrCreateStoreNode( tree, true ), "CALibration", args => saveCal( args[0] ) );
        }

        /// <summary>
        /// :MMEMory:LOAD:LIMit|ENR|LOSS|FREQuency and :MMEMory:NFIGure:LOAD:CALibration.
        /// </summary>
        internal void CreateRecallDataGrammar ( ScpiTree tree ) {
            RecallLimitLineDelegate recallLimit = new RecallLimitLineDelegate( RecallLimitLine );
            RecallENRDataDelegate recallEnr = new RecallENRDataDelegate( RecallENRData );
            RecallLossCompDelegate recallLoss = new RecallLossCompDelegate( RecallLossComp );
            RecallFreqListDelegate recallFreq = new RecallFreqListDelegate( RecallFreqList );
            RecallCalDataDelegate recallCal = new RecallCalDataDelegate( RecallCalData );

            // The load grammar uses the same argument tables as the store grammar, so any mnemonic
            // accepted by a STORe command is accepted by the matching LOAD command.
            ScpiNode load = FetchOrCreateLoadNode( tree, false );
            AddCommand( load, "LIMit", args => recallLimit( Choose( args[0], s_LimitNames, s_Limits ), args[1] ) );
            AddCommand( load, "ENR", args => recallEnr( Choose( args[0], s_EnrNames, s_EnrTables ), args[1] ) );
            AddCommand( load, "LOSS", args => recallLoss( Choose( args[0], s_LossNames, s_LossComps ), args[1] ) );
            AddCommand( load, "FREQuency", args => recallFreq( args[0] ) );
            AddCommand( FetchOrCreateLoadNode( tree, true ), "CALibration", args => recallCal( args[0] ) );
        }

        // A node already present is kept, so building the grammar twice adds no duplicate.
        private static void AddCommand ( ScpiNode parent, string name, Action<string[]> command ) {
            // The lookup is by name only, so a later call for an existing name keeps the first
            // handler and drops the new one.
            if ( parent.FindChild( name ) == null ) {
                parent.AddChild( new ScpiNode( name, command, null ) );
            }
        }

        // The value whose mnemonic the argument gives, in long or short form, case-blind.
        private static T Choose<T> ( string arg, string[] names, T[] values ) {
            // Both sides are upper-cased with the invariant culture, so "meas", "Meas" and "MEAS"
            // all compare equal; a null argument throws here before any comparison.
            string upper = arg.ToUpperInvariant();
            for ( int i = 0; i < names.Length; i++ ) {
                // The short form keeps only the characters that are not lowercase: "MEASurement"
                // gives "MEAS", "BEFore" gives "BEF", and "LLINE3" stays whole. An abbreviation
                // such as "MEASU" therefore matches neither form.
                if ( upper == names[i].ToUpperInvariant() || upper == new string( names[i].Where( c => !char.IsLower( c ) ).ToArray() ) ) {
                    return values[i];
                }
            }
            // No mnemonic matched, and the exception leaves the command lambda before the save or
            // recall delegate runs.
            throw new ArgumentException( "Illegal parameter value: " + arg );
        }
    }
}
