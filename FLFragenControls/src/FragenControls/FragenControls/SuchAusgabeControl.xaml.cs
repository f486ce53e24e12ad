/*
 * Shows a search result catalogue from DataContext in which each question can be toggled in or
 * out, and reports through KatalogSelectionChanged whether at least one question is selected. A
 * new DataContext selects every question and forces a report. Row clicks and
 * SelectOrDeselectAllQuestions change the selection and report only when the "any selected" state
 * flips. Header clicks sort the catalogue's AlleFragen in place, and GetSelectedFragen returns the
 * numbers of the chosen questions. Column widths are loaded at construction; storing them is left
 * to callers of SetSettingsToUserSettings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using Dortetia.Common.Fragen;
using Dortetia.FragenControls.Properties;
using DorteTia.Auswahldefinition;
using DorteTia.Datenbank;

namespace Dortetia.FragenControls.FragenControls
{
    /// <summary>
    /// Interaktionslogik für SuchAusgabeControl.xaml
    /// </summary>
    public partial class SuchAusgabeControl : UserControl
    {
        public SuchAusgabeControl()
        {
            this.InitializeComponent();

            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                this.Width = double.NaN;
                this.Height = double.NaN;
            }

            LoadUserSettings();
        }

        #region Event
        /// <summary>
        /// Carries true while at least one question is selected; see KatalogSelectionCache for when
        /// it fires.
        /// </summary>
        public event Action<bool> KatalogSelectionChanged;
        #endregion

        #region UserSettings
        /// <summary>
        /// Columns are removed by position before widths are applied. In vocabulary mode the column
        /// at index 4 goes; otherwise index 5 is removed twice, which drops the original columns 5
        /// and 6, because the later one shifts down after the first removal.
        /// </summary>
        private void LoadUserSettings()
        {
            try
            {
                GridView view = (listView.View as GridView);
                //Spalten Übersetzung
                if (Datenbankverwaltung.GetInstance().IsVokabelEnabled)
                    view.Columns.RemoveAt(4);
                else
                {
                    view.Columns.RemoveAt(5);
                    view.Columns.RemoveAt(5);
                }

                foreach (GridViewColumn column in view.Columns)
                {
                    switch (column.Header.ToString())
                    {
                        case "Status":
                            column.Width = Settings.Default.CtrlSuchAusgabe_LvColumnStatus;
                            break;
                        // This header has a leading space, and SetSettingsToUserSettings and
                        // SortList match it the same way.
                        case " Nr.":
                            column.Width = Settings.Default.CtrlSuchAusgabe_LvColumnNr;
                            break;
                        case "Thema":
                            column.Width = Settings.Default.CtrlSuchAusgabe_LvColumnThema;
                            break;
                        case "Frage":
                            column.Width = Settings.Default.CtrlSuchAusgabe_LvColumnFrage;
                            break;
                        case "Deutsch":
                            column.Width = Settings.Default.CtrlSuchAusgabe_LvColumnDeutsch;
                            break;
                        case "Englisch":
                            column.Width = Settings.Default.CtrlSuchAusgabe_LvColumnEnglish;
                            break;
                    }
                }
            }
            catch
            {
            }
        }
        /// <summary>
        /// Only writes the widths into Settings.Default; it does not call Save, so persisting them
        /// is up to the caller.
        /// </summary>
        public void SetSettingsToUserSettings()
        {
            try
            {
                foreach (GridViewColumn column in (listView.View as GridView).Columns)
                {
                    switch (column.Header.ToString())
                    {
                        case "Status":
                            Settings.Default.CtrlSuchAusgabe_LvColumnStatus = (int)column.Width;
                            break;
                        case " Nr.":
                            Settings.Default.CtrlSuchAusgabe_LvColumnNr = (int)column.Width;
                            break;
                        case "Thema":
                            Settings.Default.CtrlSuchAusgabe_LvColumnThema = (int)column.Width;
                            break;
                        case "Frage":
                            Settings.Default.CtrlSuchAusgabe_LvColumnFrage = (int)column.Width;
                            break;
                        case "Deutsch":
                            Settings.Default.CtrlSuchAusgabe_LvColumnDeutsch = (int)column.Width;
                            break;
                        case "Englisch":
                            Settings.Default.CtrlSuchAusgabe_LvColumnEnglish = (int)column.Width;
                            break;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion
        #region Dependency Properties

        private FragenKatalog Katalog { get; set; }
        public bool IsKatalogNotNullOrEmpty
        {
            get
            {
                // False both for a missing catalogue and for one with zero questions, which the
                // other members use as a guard before enumerating Katalog.
                return Katalog != null && Katalog.AnzahlFragen > 0;
            }
        }
        #endregion

        private bool IsValidKatalogSelected
        {
            get
            {
                // True as soon as one selected question is found; a null or empty catalogue gives
                // false.
                if (IsKatalogNotNullOrEmpty)
                {
                    foreach (IFrageBase frage in Katalog)
                    {
                        if (frage.IsSelected)
                            return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// The last value reported through KatalogSelectionChanged. Without force, an event fires
        /// only when the value changes: with two of three questions selected, deselecting one keeps
        /// it true and raises nothing, while deselecting the last one raises false.
        /// </summary>
        private bool KatalogSelectionCache;
        #region UI Events
        /// <summary>
        /// Every question of a new catalogue starts out selected. The forced event makes listeners
        /// match the new catalogue even when the cached value already agrees.
        /// </summary>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            Katalog = e.NewValue as FragenKatalog;

            if (IsKatalogNotNullOrEmpty)
            {
                foreach (FrageBase frage in Katalog)
                {
                    frage.IsSelected = true;
                }

                labelNichtsGefunden.Visibility = System.Windows.Visibility.Hidden;
                panelMitListe.Visibility = System.Windows.Visibility.Visible;

                KatalogSelectionChangedEvent(true, true);

                listView.UpdateLayout();
            }
            else
            {
                labelNichtsGefunden.Visibility = System.Windows.Visibility.Visible;
                panelMitListe.Visibility = System.Windows.Visibility.Hidden;

                KatalogSelectionChangedEvent(false, true);
            }
        }

        private void KatalogSelectionChangedEvent(bool katalogValid, bool force)
        {
            if (KatalogSelectionCache != katalogValid || force)
            {
                KatalogSelectionCache = katalogValid;

                if (KatalogSelectionChanged != null)
                {
                    KatalogSelectionChanged(katalogValid);
                }
            }
        }

        /// <summary>
        /// If every question is selected, all are deselected; otherwise all are selected. Two
        /// presses therefore return to all selected.
        /// </summary>
        public void SelectOrDeselectAllQuestions()
        {
            if (IsKatalogNotNullOrEmpty)
            {
                //Invertiert die Selection wert, wenn alle gesetzt sind oder nicht
                SelectQuestions(!IsAllQuestionSelected);
            }
        }

        private void SelectQuestions(bool value)
        {
            foreach (IFrageBase frage in Katalog)
            {
                // Only questions whose state differs are written, so unchanged questions get no
                // assignment.
                if (frage.IsSelected != value)
                    frage.IsSelected = value;
            }
            // With a non-empty catalogue, value is exactly whether any question is now selected.
            KatalogSelectionChangedEvent(value, false);
        }

        public bool IsAllQuestionSelected
        {
            get
            {
                // An empty or missing catalogue counts as not all selected.
                if (IsKatalogNotNullOrEmpty)
                {
                    foreach (IFrageBase frage in Katalog)
                    {
                        if (!frage.IsSelected)
                            return false;
                    }
                    return true;
                }
                return false;   
            }
        }

        /// <summary>
        /// Gibt ausgewählte Fragen zurück, wenn keine ausgewählt sind wird null zurückgegeben
        /// </summary>
        /// <returns>Nummern der Ausgewählten Fragen</returns>
        public int[] GetSelectedFragen()
        {
            // Numbers follow the catalogue's current order, including any sort. With no selection
            // or no catalogue, an empty array is returned.
            List<int> selectedFragen = new List<int>();
            if(IsValidKatalogSelected)
            {               
                foreach (IFrageBase frage in Katalog)
                {
                    if (frage.IsSelected)
                        selectedFragen.Add(frage.Nummer);
                }
            }
            return selectedFragen.ToArray();
        }
        #endregion
        #region Click
        private void OnClickListViewItem(object sender, MouseButtonEventArgs e)
        {
            IFrageBase frage = (sender as ListViewItem).Content as IFrageBase;
            if (frage != null)
            {
                // Each click toggles the row's question.
                frage.IsSelected = !frage.IsSelected;

                // Marking the click handled stops later handlers on the route from processing it,
                // unless they are registered for handled events.
                e.Handled = true;
                KatalogSelectionChangedEvent(IsValidKatalogSelected, false);
            }
        }

        #endregion
        #region Gridview Sort

        /// <summary>
        /// Remember the sorted column and its direction, so the next header click can decide the
        /// new direction.
        /// </summary>
        GridViewColumn lastSortedColumn;
        ListSortDirection lastSortDirection;

        private void OnGridViewHeaderClicked(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource is GridViewColumnHeader)
            {
                GridViewColumn column = ((GridViewColumnHeader)e.OriginalSource).Column;
                if (column != null)
                    SortList(column, GetCurrentSortDirection(column));
            }
        }

        /// <summary>
        /// Clicking the same column again flips the direction, and a different column starts
        /// ascending. For example, Thema gives ascending, Thema again gives descending, then Nr.
        /// gives ascending.
        /// </summary>
        private ListSortDirection GetCurrentSortDirection(GridViewColumn column)
        {
            //the 'ListSortDirection' enum has 'Ascending' = 0 and 'Descending' = 1.
            return lastSortedColumn == column 
                ? lastSortDirection == ListSortDirection.Ascending ? 
                    ListSortDirection.Descending : 
                    ListSortDirection.Ascending 
                : ListSortDirection.Ascending;
        }

        private void SortList(GridViewColumn column, ListSortDirection direction)
        {
            //when we have sorted the list by another column, then we set the
            //'HeaderTemplate' to null of the column we are sorting by now.
            if (lastSortedColumn != null)
                lastSortedColumn.HeaderTemplate = null;

            //Setze das OrderBy Enumerator in abhängigkeit der Spalten
            IOrderedEnumerable<IFrageBase> orderedEnumerator;
            // Only these four headers have a sort key. Any other header returns here, leaving the
            // order, lastSortedColumn and lastSortDirection unchanged.
            if (column.Header.ToString() == "Status")
                orderedEnumerator = Katalog.AlleFragen.OrderBy<IFrageBase, eKenntnisstand>((frage) => frage.FragenInfo.GetKentnisstand());
            else if (column.Header.ToString() == " Nr.")
                orderedEnumerator = Katalog.AlleFragen.OrderBy<IFrageBase, int>((frage) => frage.Nummer);
            else if (column.Header.ToString() == "Thema")
                orderedEnumerator = Katalog.AlleFragen.OrderBy<IFrageBase, string>((frage) => frage.Thema);
            else if (column.Header.ToString() == "Frage")
                orderedEnumerator = Katalog.AlleFragen.OrderBy<IFrageBase, string>((frage) => frage.AufgabenStellungText);
            else
                return;


            //set the 'HeaderTemplate' depending on 'ListSortDirection'
            column.HeaderTemplate = (DataTemplate)this.FindResource("ListViewHeaderArrow" + direction);

            //hab das gefunden in der msdn http://msdn.microsoft.com/de-de/library/bb628540.aspx
            List<IFrageBase> temp = new List<IFrageBase>(Katalog.AlleFragen.Count);
            // OrderBy is lazy and reads AlleFragen, so the result must be fully copied into temp
            // before the Clear below; otherwise the sort would enumerate an emptied list.
            foreach (IFrageBase elem in orderedEnumerator)
            {
                temp.Add(elem);
            }
            Katalog.AlleFragen.Clear();
            // Descending order is built by adding the ascending list backwards, so questions with
            // equal keys also appear in reverse of their ascending order.
            if (direction == ListSortDirection.Descending)
            {
                for (int x = temp.Count - 1; x >= 0; x--)
                {
                    Katalog.AlleFragen.Add(temp[x]);
                }
            }
            else
            {
                foreach (IFrageBase frage in temp)
                {
                    Katalog.AlleFragen.Add(frage);
                }
            }
            // Recorded only after a successful sort, so GetCurrentSortDirection flips relative to
            // the order now shown.
            lastSortedColumn = column;
            lastSortDirection = direction;
            //refresh
            this.DataContext = Katalog;
        }
        #endregion
    }
}
