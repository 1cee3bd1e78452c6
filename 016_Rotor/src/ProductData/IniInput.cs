namespace Rotor.ProductData
{
    /// <summary>
    /// Raw input strings, not yet parsed.
    /// </summary>
    public class IniInput
    {
        public string ID { get; set; } //sk Type
        public string FO { get; set; } // sk flow 
        public string MO { get; set; } // sk Drive
        public string PO { get; set; } // sk casing
        public string RS { get; set; } // sk rotor Size
        public string CasingWidth { get; set; } // sk casing Size
        public string CasingHeight { get; set; } // sk casing Size
        /// <summary>
        /// Passed as text, "0" or "1".
        /// </summary>
        public string ExpertMode { get; set; } // sk has expert mode enabled 0/1

        public string PU { get; set; } // optional Purge
        public string SealingType { get; set; } // optional casing sealing
    }
}
