namespace Xsa.Measurement.Core
{
    /// <summary>Hardware options the application sets before it creates the measurement.</summary>
    public class MeasConfig
    {
        public bool Support_RF2_Input_MXE { get; set; }
        public bool SupportUsbPreamp { get; set; }
    }
}
