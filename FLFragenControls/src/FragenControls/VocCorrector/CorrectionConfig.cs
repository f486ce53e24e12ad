using System;
using System.Diagnostics.CodeAnalysis;

namespace Dortetia.FragenControls.VocCorrector
{
    /// <summary>
    /// class to store the config options for the correction
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2240:ImplementISerializableCorrectly")]
    [Serializable]
    public class CorrectionConfig
    {
        /// <summary>
        /// Schlüssel zum Speichern. Load and Save find the profile entry by this key, so renaming
        /// it hides settings saved earlier.
        /// </summary>
        public const string Key = "VocCorrectionConfigKey";

        public bool UseAlternativen { get; set; }
        public bool IgnoreGrossKleinschreibung { get; set; }
        public bool IgnoreToBe { get; set; }
        public bool IgnoreSomeone { get; set; }
        public bool IgnoreTippfehler { get; set; }
        public bool IgnoreSymbols { get; set; }

        /// <summary>
        /// A new instance always starts with the SetToDefault values: alternatives used, case and
        /// typos counted, "to be", "someone" and symbols ignored.
        /// </summary>
        public CorrectionConfig()
        {
            SetToDefault();
        }

        /// <summary>
        /// Sets all settings to default
        /// </summary>
        public void SetToDefault()
        {
            UseAlternativen = true;
            IgnoreGrossKleinschreibung = false;
            IgnoreToBe = true;
            IgnoreSomeone = true;
            IgnoreTippfehler = false;
            IgnoreSymbols = true;
        }
    }
}
