namespace Dortetia.FragenControls.VocCorrector
{
    public class CorrectionConfig
    {
        /// <summary>
        /// Load and Save find the profile entry by this key, so renaming it hides settings saved
        /// earlier.
        /// </summary>
        public const string key = "VocCorrectionConfigKey";

        public bool UseAlternativen { get; set; }
        public bool IgnoreSymbols { get; set; }
        public bool IgnoreGrossKleinschreibung { get; set; }
        public bool IgnoreSomeone { get; set; }
        public bool IgnoreTippfehler { get; set; }
        public bool IgnoreToBe { get; set; }
    }
}
