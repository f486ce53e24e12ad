/*
 * Shows the user's correction options as six checkboxes and writes them back. Load reads the
 * stored CorrectionConfig from the current user's data into the boxes. Save builds a new config
 * from the boxes and stores it under the same key. SetToDefault refills the boxes from a fresh
 * CorrectionConfig.
 */
using System.Windows;
using System.Windows.Controls;
using DorteTia.Benutzer;

namespace Dortetia.FragenControls.VocCorrector
{
    /// <summary>
    /// Interaktionslogik für CorrectionConfigControl.xaml
    /// </summary>
    public partial class CorrectionConfigControl : System.Windows.Controls.UserControl
    {
        public CorrectionConfigControl()
        {
            InitializeComponent();
        }

        private void SetCorrectionConfig(CorrectionConfig a_config)
        {
            chkUseAlternativen.IsChecked = a_config.UseAlternativen;
            chkIgnoreSymbols .IsChecked= a_config.IgnoreSymbols;
            chkUseGrossKleinschreibung.IsChecked = a_config.IgnoreGrossKleinschreibung;
            chkIgnoreSomeone.IsChecked = a_config.IgnoreSomeone;
            chkIgnoreTippfehler.IsChecked = a_config.IgnoreTippfehler;
            chkIgnoreToBe.IsChecked = a_config.IgnoreToBe;
        }

        /// <summary>
        /// Reads each box through IsChecked.Value, so a box left in the null (indeterminate) state
        /// throws InvalidOperationException here instead of yielding a config.
        /// </summary>
        private CorrectionConfig GetCorrectionConfig()
        {
            return new CorrectionConfig
            {
                UseAlternativen = chkUseAlternativen.IsChecked.Value,
                IgnoreSymbols = chkIgnoreSymbols.IsChecked.Value,
                IgnoreGrossKleinschreibung = chkUseGrossKleinschreibung.IsChecked.Value,
                IgnoreSomeone = chkIgnoreSomeone.IsChecked.Value,
                IgnoreTippfehler = chkIgnoreTippfehler.IsChecked.Value,
                IgnoreToBe = chkIgnoreToBe.IsChecked.Value
            };
        }

        public void Load()
        {
            Benutzerdaten userData = Benutzerverwaltung.Instance.Benutzerdaten;
            // With no entry stored under the key, the fallback shows the default options.
            var config = userData.GetDaten<CorrectionConfig>(CorrectionConfig.Key, new CorrectionConfig());

            SetCorrectionConfig(config);
        }

        public void Save()
        {
            var config = GetCorrectionConfig();
            // Stored under the key Load reads, so the next Load shows exactly these values.
            DorteTia.Benutzer.Benutzerverwaltung.Instance.Benutzerdaten.SaveDaten(CorrectionConfig.Key, config);
        }

        public void SetToDefault()
        {
            // Only the boxes change; the stored data keeps its old values until Save is called.
            SetCorrectionConfig(new CorrectionConfig());
        }
    }
}
