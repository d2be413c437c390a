using System;
using System.Linq;

namespace Agilent.SA.Measurements.NoiseFigure
{
    public enum FrequencyContext { NoiseFigure, Spectrum, Pulse }

    public static class NoiseFigureFunctions
    {
        /// <summary>True when the WPF presentation (PresentationFramework) is loaded in this process.</summary>
        public static bool IsWpfPresentation()
        {
            return AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name == "PresentationFramework");
        }
    }
}
