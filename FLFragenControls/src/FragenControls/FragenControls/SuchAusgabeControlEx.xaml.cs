/*
 * A WPF user control that shows a search result catalog in an inner list and turns the user's
 * choice of questions into a question definition. ShowSearchResult binds a catalog to the list,
 * enables the buttons and direction box only for a non-empty catalog, and shows a hit count, while
 * Clear undoes all of that. Both methods, and every selection change reported by the inner list,
 * raise SelectionChanged. IsSelected holds the list's last reported selection state.
 * GetFragendefinition collects the selected questions with mode UNBEANTWORTET and adds a query
 * direction only in vocabulary mode.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using DorteTia.Auswahldefinition;
using DorteTia.Benutzer;
using DorteTia.Datenbank;
using Dortetia.Common.Fragen;
using Dortetia.Common.Helper;
using Dortetia.Common.Media;

namespace Dortetia.FragenControls.FragenControls
{
    /// <summary>
    /// Interaktionslogik für SuchAusgabeControlEx.xaml
    /// </summary>
    public partial class SuchAusgabeControlEx : UserControl
    {
        /// <summary>
        /// Raised with null event args, so subscribers read IsSelected or call GetFragendefinition
        /// rather than inspecting the args.
        /// </summary>
        public event EventHandler SelectionChanged;
        public bool IsSelected { get; private set; }

        public SuchAusgabeControlEx()
        {
            InitializeComponent();
            // In the designer the database singleton and event wiring are skipped, so the control
            // can render without data.
            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                suchListe.KatalogSelectionChanged += OnKatalogSelectionChanged;
                InitControls();
            }
        }

        private void InitControls()
        {
            // Read once here; a later change of the setting does not show or hide the combo box.
            IsVokabelMode = Datenbankverwaltung.GetInstance().IsVokabelEnabled;
            if (IsVokabelMode)
            {
                cbAbfrageRichtung.Visibility = Visibility.Visible;
            }

            // Starts in the empty state: no catalog, disabled buttons, hidden counter label.
            Clear();
        }

        private bool IsVokabelMode { get; set; }

        public void SetSettingsToUserSettings()
        {
            suchListe.SetSettingsToUserSettings();
        }

        private void OnKatalogSelectionChanged(bool selected)
        {
            IsSelected = selected;
            if (SelectionChanged != null)
                SelectionChanged(this, null);
        }

        private eAbfrageRichtung VokabelnAbfrageRichtung
        {
            get
            {
                // Returns VON outside vocabulary mode, or when neither of the two entries is
                // selected.
                eAbfrageRichtung richtung = eAbfrageRichtung.VON;
                if (IsVokabelMode)
                {
                    // Only the index is checked, so the combo box items must stay in the order
                    // VON, NACH.
                    if(cbAbfrageRichtung.SelectedIndex == 0)
                        richtung = eAbfrageRichtung.VON;
                    else if (cbAbfrageRichtung.SelectedIndex == 1)
                        richtung = eAbfrageRichtung.NACH;
                }

                return richtung;
            }
        }

        public Fragendefinition GetFragendefinition()
        {
            var fragendefinition = new Fragendefinition
            {
                AuswahlModus = eAuswahlModus.UNBEANTWORTET,
                Auswahl = suchListe.GetSelectedFragen()
            };

            // Outside vocabulary mode AbfrageRichtung keeps the default that Fragendefinition
            // gives it.
            if (IsVokabelMode)
                fragendefinition.AbfrageRichtung = VokabelnAbfrageRichtung;

            return fragendefinition;
        }

        public void ShowSearchResult(FragenKatalog fragenkatalog)
        {
            suchListe.DataContext = fragenkatalog;
            // The chained assignment keeps all three controls in step; an empty or null catalog
            // disables them together.
            btnClearAll.IsEnabled = btnSelectAll.IsEnabled = cbAbfrageRichtung.IsEnabled = suchListe.IsKatalogNotNullOrEmpty;
            if(suchListe.IsKatalogNotNullOrEmpty)
                sucheCounterLabel.Content = string.Format("Die Suche ergab {0} Treffer", fragenkatalog.AlleFragen.Count);
            else
                sucheCounterLabel.Content = "Die Suche ergab keine Treffer";
            sucheCounterLabel.Visibility = Visibility.Visible;
            if (SelectionChanged != null)
                SelectionChanged(this, null);
        }

        private void btnSelectAll_Click(object sender, RoutedEventArgs e)
        {
            suchListe.SelectOrDeselectAllQuestions();
        }

        private void btnClearAll_Click(object sender, RoutedEventArgs e)
        {
            // This discards the whole search result, not just the current selection.
            Clear();
        }

        public void Clear()
        {
            suchListe.DataContext = null;

            btnClearAll.IsEnabled = btnSelectAll.IsEnabled = cbAbfrageRichtung.IsEnabled = false;
            sucheCounterLabel.Visibility = Visibility.Collapsed;
            if (SelectionChanged != null)
                SelectionChanged(this, null);
        }
    }
}
