/*
 * Lets the user pick questions in one of four modes and turns that choice, plus the filter
 * controls, into a Fragendefinition. The host calls SetData with the topic model, the exam sheets
 * and the question-number range. It may call SetFragenSelectionByNumbers to add the direct mode,
 * and it reads the result with GetFragendefinition whenever SelectionChanged fires. Every source
 * of change (the topic model, the mode radio buttons, a data reload) ends in Auswahl_Changed,
 * which raises SelectionChanged only once the control is initialized.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DorteTia.Auswahldefinition;

namespace Dortetia.FragenControls.Auswahl
{
    /// <summary>
    /// Auswahl der Fragen nach Themengebieten, Fragennummern (von - bis) oder Prüfungsbögen, mit den
    /// Filtern Kenntnisstand, letzte Abfrage, Reihenfolge und (bei Vokabeln) Abfragerichtung.
    /// </summary>
    public partial class AuswahlControl : UserControl
    {
        /// <summary>
        /// Current topic model, null until the first SetData; while it is null, GetFragendefinition
        /// yields an empty topic list.
        /// </summary>
        private ThemaContainerModel _themen;
        /// <summary>
        /// Question numbers for the direct mode; empty until SetFragenSelectionByNumbers is called.
        /// </summary>
        private int[] _direkteAuswahl = new int[0];
        /// <summary>
        /// Rows shown in lbPruefungen; their IsChecked flags are the exam-sheet selection and are
        /// carried into the next SetData.
        /// </summary>
        private List<PruefungsEintrag> _pruefungen = new List<PruefungsEintrag>();

        /// <summary>
        /// Jede Änderung der Auswahl oder eines Filters.
        /// </summary>
        public event EventHandler SelectionChanged;

        public AuswahlControl()
        {
            InitializeComponent();
        }

        public bool IsVokabelnEnabled
        {
            set { cbRichtung.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Called again after each run with fresh data; the selection made so far is kept and counted again.
        /// </summary>
        public void SetData(ThemaContainerModel themen, Dictionary<int, string[]> pruefungen, int minFragenNr, int maxFragenNr)
        {
            // On a reload the old model is unhooked so it no longer raises changes, and its
            // selected topic IDs are copied into the new model before the new model replaces it.
            if (_themen != null)
            {
                _themen.SelectionChanged -= Auswahl_Changed;
                themen.AusgewaehlteThemenIds = _themen.AusgewaehlteThemenIds;
            }
            _themen = themen;
            _themen.SelectionChanged += Auswahl_Changed;
            tvThemen.ItemsSource = themen.Themen;
            // The ticks are read before the list is rebuilt, so a sheet stays ticked only if its
            // ID is still present; e.g. ticked {3, 5} and new IDs {3, 4} leave only 3 ticked.
            // Value[0] of each entry is taken as its name, so every array needs at least one
            // element.
            int[] angekreuzt = _pruefungen.Where(p => p.IsChecked).Select(p => p.Id).ToArray();
            _pruefungen = pruefungen.Select(p => new PruefungsEintrag { Id = p.Key, Name = p.Value[0], IsChecked = angekreuzt.Contains(p.Key) }).ToList();
            lbPruefungen.ItemsSource = _pruefungen;
            // The range fields are filled only while Von is empty, so numbers the user typed
            // survive a reload.
            if (txtVon.Text.Length == 0)
            {
                txtVon.Text = minFragenNr.ToString();
                txtBis.Text = maxFragenNr.ToString();
            }
            // Raised once after every load so listeners recount the kept selection against the new
            // data.
            Auswahl_Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// Wählt die Fragen mit diesen Nummern direkt aus.
        /// </summary>
        public void SetFragenSelectionByNumbers(IEnumerable<int> nummern)
        {
            // The numbers are taken into an array and listed with their count, e.g. 3 Fragen
            // direkt ausgewählt: 4, 9, 12.
            _direkteAuswahl = nummern.ToArray();
            tbDirekt.Text = string.Format("{0} Fragen direkt ausgewählt: {1}", _direkteAuswahl.Length, string.Join(", ", _direkteAuswahl));
            rbDirekt.Visibility = Visibility.Visible;
            // Setting IsChecked to the value it already has raises no Checked event, so in that
            // case the change is reported here directly.
            if (rbDirekt.IsChecked == true)
                Auswahl_Changed(this, EventArgs.Empty);
            else
                rbDirekt.IsChecked = true;
        }

        public Fragendefinition GetFragendefinition()
        {
            Fragendefinition def = new Fragendefinition();
            // The mode follows whichever radio button is checked; if none of the first three is,
            // the direct mode is used.
            if (rbThemen.IsChecked == true)
            {
                def.AuswahlModus = eAuswahlModus.Themengebiete;
                def.Auswahl = _themen == null ? new int[0] : _themen.AusgewaehlteThemenIds;
            }
            else if (rbVonBis.IsChecked == true)
            {
                def.AuswahlModus = eAuswahlModus.Von_Bis;
                // Von and Bis go in that order; text that is not a whole number counts as 0.
                def.Auswahl = new[] { Zahl(txtVon.Text), Zahl(txtBis.Text) };
            }
            else if (rbPruefungen.IsChecked == true)
            {
                def.AuswahlModus = eAuswahlModus.Pruefung;
                def.Auswahl = _pruefungen.Where(p => p.IsChecked).Select(p => p.Id).ToArray();
            }
            else
            {
                def.AuswahlModus = eAuswahlModus.FragenNr;
                def.Auswahl = _direkteAuswahl;
            }

            // Kenntnisstand is a flag set that starts at Keiner; each ticked box adds its flag, so
            // ticking Gut and Ungenuegend gives Gut | Ungenuegend.
            def.Kenntnisstand = eKenntnisstandAuswahl.Keiner;
            if (chkGut.IsChecked == true) def.Kenntnisstand |= eKenntnisstandAuswahl.Gut;
            if (chkMittelmaessig.IsChecked == true) def.Kenntnisstand |= eKenntnisstandAuswahl.Mittelmaessig;
            if (chkUngenuegend.IsChecked == true) def.Kenntnisstand |= eKenntnisstandAuswahl.Ungenuegend;
            if (chkUnbekannt.IsChecked == true) def.Kenntnisstand |= eKenntnisstandAuswahl.Unbekannt;
            // An empty or invalid day count becomes 0.
            def.LetzterZugriffVorTagen = Zahl(txtTage.Text);
            // Both combo boxes are mapped by position, so their item order must match these
            // arrays, and each needs a selected item for the index to be in range.
            def.Reihenfolge = new[] { eReihenfolge.normal, eReihenfolge.umgekehrt, eReihenfolge.random }[cbReihenfolge.SelectedIndex];
            def.AbfrageRichtung = new[] { eAbfrageRichtung.GermanEnglish, eAbfrageRichtung.NACH, eAbfrageRichtung.RandomPerVocabel }[cbRichtung.SelectedIndex];
            return def;
        }

        /// <summary>
        /// Parses a whole number and returns 0 for empty or invalid text, e.g. "12" gives 12 and
        /// "abc" gives 0.
        /// </summary>
        private static int Zahl(string text)
        {
            int zahl;
            return int.TryParse(text, out zahl) ? zahl : 0;
        }

        /// <summary>
        /// Row of the exam-sheet list: ID, display name and tick state.
        /// </summary>
        private class PruefungsEintrag
        {
            public int Id { get; set; }
            public string Name { get; set; }
            public bool IsChecked { get; set; }
        }

        /// <summary>
        /// Returns while tvThemen is not yet assigned, for Checked events that arrive during
        /// InitializeComponent; afterwards only the input panel of the checked mode is visible.
        /// </summary>
        private void Modus_Checked(object sender, RoutedEventArgs e)
        {
            if (tvThemen == null)
                return;
            tvThemen.Visibility = rbThemen.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            panelVonBis.Visibility = rbVonBis.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            lbPruefungen.Visibility = rbPruefungen.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            tbDirekt.Visibility = rbDirekt.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
            Auswahl_Changed(sender, e);
        }

        /// <summary>
        /// IsInitialized is false while the control is still being built, so changes raised during
        /// construction are not passed on.
        /// </summary>
        private void Auswahl_Changed(object sender, EventArgs e)
        {
            if (IsInitialized)
                SelectionChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
