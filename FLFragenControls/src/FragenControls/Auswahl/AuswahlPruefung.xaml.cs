/*
 * Lists the exam sheets with name, description and the current user's last result, and reports
 * each change of the chosen sheet through SelectionChanged. The host fills the list with SetData,
 * checks IsSelected, and then reads the chosen ID with GetSelectedThemaNr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using Dortetia.Common.Auswertung;
using DorteTia.Benutzer;

namespace Dortetia.FragenControls.Auswahl
{
    /// <summary>
    /// Liste der Prüfungsbögen mit dem Ergebnis der letzten Prüfung; einer ist auswählbar.
    /// </summary>
    public partial class AuswahlPruefung : UserControl
    {
        public event EventHandler SelectionChanged;

        public AuswahlPruefung()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Die Bögen nach ID, je mit Name und Kurzbeschreibung.
        /// </summary>
        public void SetData(Dictionary<int, string[]> pruefungen)
        {
            // Each sheet's result comes from the current user's stored data. Value[0] is the name
            // and Value[1] the description, so every array needs at least two entries.
            Benutzerdaten benutzer = Benutzerverwaltung.Instance.Benutzerdaten;
            lbPruefungen.ItemsSource = pruefungen.Select(p => new PruefungsEintrag
            {
                Id = p.Key,
                Name = p.Value[0],
                Beschreibung = p.Value[1],
                Ergebnis = ErgebnisText(benutzer.GetPruefungsInfo(p.Key))
            }).ToList();
        }

        private static string ErgebnisText(FragenInfo info)
        {
            // int.MaxValue from GetLetzteAbfrageInTagen marks a sheet that was never taken;
            // otherwise the last knowledge level is shown as text.
            return info.GetLetzteAbfrageInTagen() == int.MaxValue ? "Noch nicht geprüft" : "Letztes Ergebnis: " + info.LetzterKenntnisstand.AsString();
        }

        public bool IsSelected
        {
            get { return lbPruefungen.SelectedItem != null; }
        }

        /// <summary>
        /// Die ID des gewählten Prüfungsbogens.
        /// </summary>
        public int GetSelectedThemaNr()
        {
            // The cast yields null when nothing is selected, so this must only be called while
            // IsSelected is true.
            return ((PruefungsEintrag)lbPruefungen.SelectedItem).Id;
        }

        private class PruefungsEintrag
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public string Beschreibung { get; set; }
            public string Ergebnis { get; set; }
        }

        private void lbPruefungen_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
