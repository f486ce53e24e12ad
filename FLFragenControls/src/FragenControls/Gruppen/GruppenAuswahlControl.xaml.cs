using System.Collections.ObjectModel;
using System.Data;
using System.Windows.Controls;
using Dortetia.Common.Helper;
using DorteTia.Datenbank;

namespace Dortetia.FragenControls.Gruppen
{
    /// <summary>
    /// Interaction logic for GruppenAuswahlControl.xaml
    /// </summary>
    public partial class GruppenAuswahlControl : UserControl
    {
        private const int ALLE_FRAGEN_ID = 0;

        public GruppenAuswahlControl()
        {
            InitializeComponent();
            Init();
            lvGruppen.Focus();
        }

        /// <summary>
        /// Initialisiere die List der Elemente
        /// </summary>
        void Init()
        {
            // "Alle Fragen" first, then the groups of table Gruppen.
            ObservableCollection<GruppenItem> gruppen = new ObservableCollection<GruppenItem>();
            gruppen.Add(new GruppenItem(ALLE_FRAGEN_ID, "Alle Fragen"));
            foreach (DataRow row in Datenbankverwaltung.GetInstance().GetGruppenTabelle("Gruppen").Rows)
                gruppen.Add(new GruppenItem(row.GetDataAsInt("GruppenID"), row.GetDataAsString("Name")));
            lvGruppen.ItemsSource = gruppen;
        }


        /// <summary>
        /// Gruppe mit der gegebenen ID selektieren
        /// </summary>
        public int SelectedGruppe
        {
            get 
            { 
                // No selection, or an item of another type, yields ALLE_FRAGEN_ID.
                GruppenItem item = lvGruppen.SelectedItem as GruppenItem;
                if (item != null)
                    return item.ID;
                else 
                    return ALLE_FRAGEN_ID;
            }
            set
            {
                bool gruppe_gefunden = false;
                // Does nothing while the list has no ObservableCollection of GruppenItem as its
                // source.
                ObservableCollection<GruppenItem> gruppen = lvGruppen.ItemsSource as ObservableCollection<GruppenItem>;
                if (gruppen != null)
                {
                    // The loop does not stop at the first match, so with duplicate IDs the last
                    // matching item stays selected.
                    foreach (GruppenItem item in gruppen)
                    {
                        if (item.ID == value)
                        {
                            lvGruppen.SelectedItem = item;
                            gruppe_gefunden = true;
                        }
                    }

                    // An unknown ID falls back to the first row rather than leaving the old
                    // selection in place.
                    if (!gruppe_gefunden)
                        lvGruppen.SelectedIndex = 0;
                }
            }
        }

        /// <summary>
        /// Dummy ... es gibt keine Einstellungen
        /// </summary>
        public void Load()
        {
        }

        /// <summary>
        /// Dummy ... es gibt keine Einstellungen
        /// </summary>
        public void Save()
        {
        }

    }
}
