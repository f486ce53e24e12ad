/*
 * Lists the questions of the FragenKatalog held in DataContext, keeps the catalogue's current
 * question in step with the list selection, and raises JumpsToSpecialQuestion when a question is
 * opened by double-click or context menu. Column widths are read from Settings.Default when the
 * control is built, and written back and saved when it is unloaded. Both passes find a column by
 * its header text, so the strings in the switches must match the headers exactly.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;
using Dortetia.FragenControls.Properties;
using Dortetia.Common.Fragen;
using DorteTia.Datenbank;

namespace Dortetia.FragenControls.FragenControls
{
    /// <summary>
    /// Interaktionslogik für FragenUebersichtControl.xaml
    /// </summary>
    public partial class FragenUebersichtControl : UserControl
    {
        public FragenUebersichtControl()
        {
            // InitializeComponent must run first because LoadUserSettings, reached through
            // InitControl, reads the columns of listView.
            this.InitializeComponent();

            if (LicenseManager.UsageMode != LicenseUsageMode.Designtime)
            {
                // In WPF a size of NaN means automatic, so at run time the control fills its
                // container, while the designer keeps the fixed design size.
                this.Width = double.NaN;
                this.Height = double.NaN;
            }

            InitControl();
        }

        #region Event
        /// <summary>
        /// Raised only after the current question has been set, so a handler can read the new
        /// question straight away.
        /// </summary>
        public event Action JumpsToSpecialQuestion;
        #endregion

        private void InitControl()
        {
            LoadUserSettings();
        }

        #region UserSettings
        /// <summary>
        /// Applies stored widths to the matching columns, and columns whose header has no case keep
        /// their width. Any exception, such as a null header, is swallowed and leaves the remaining
        /// columns as they are.
        /// </summary>
        private void LoadUserSettings()
        {
            try
            {
                foreach (GridViewColumn column in (listView.View as GridView).Columns)
                {
                    switch (column.Header.ToString())
                    {
                        case "Status":
                            column.Width = Settings.Default.CtrlFrageUebers_LvColumnStatus;
                            break;
                        case "Nr.":
                            column.Width = Settings.Default.CtrlFrageUebers_LvColumnNr;
                            break;
                        case "Thema":
                            column.Width = Settings.Default.CtrlFrageUebers_LvColumnThema;
                            break;
                        case "Frage":
                            // In vocabulary mode the header is renamed here, so SetToUserSettings
                            // later sees "Vokabel" instead of "Frage"; both names map to the same
                            // stored width.
                            if (Datenbankverwaltung.GetInstance().IsVokabelEnabled)
                                column.Header = "Vokabel";
                            column.Width = Settings.Default.CtrlFrageUebers_LvColumnFrage;
                            break;
                        case "Stand":
                            column.Width = Settings.Default.CtrlFrageUebers_LvColumnStand;
                            break;
                        case "Musterlösung":
                            column.Width = Settings.Default.CtrlFrageUebers_LvColumnMusterLoesung;
                            break;
                    }
                }
            }
            catch
            {
            }
        }
        private void SetToUserSettings()
        {
            try
            {
                foreach (GridViewColumn column in (listView.View as GridView).Columns)
                {
                    switch (column.Header.ToString())
                    {
                        case "Status":
                            // Stored widths are truncated to whole pixels, so 120.7 becomes 120.
                            Settings.Default.CtrlFrageUebers_LvColumnStatus = (int)column.Width;
                            break;
                        case "Nr.":
                            Settings.Default.CtrlFrageUebers_LvColumnNr = (int)column.Width;
                            break;
                        case "Thema":
                            Settings.Default.CtrlFrageUebers_LvColumnThema = (int)column.Width;
                            break;
                        case "Frage":
                            Settings.Default.CtrlFrageUebers_LvColumnFrage = (int)column.Width;
                            break;
                        case "Vokabel":
                            Settings.Default.CtrlFrageUebers_LvColumnFrage = (int)column.Width;
                            break;
                        case "Stand":
                            Settings.Default.CtrlFrageUebers_LvColumnStand = (int)column.Width;
                            break;
                        case "Musterlösung":
                            Settings.Default.CtrlFrageUebers_LvColumnMusterLoesung = (int)column.Width;
                            break;
                    }
                }
            }
            catch
            {
            }
        }
        #endregion
        #region UI Events
        /// <summary>
        /// Acts only while the left button is down, and a row whose item is not an IFrageBase
        /// reaches JumpToQuestion as null and is ignored.
        /// </summary>
        private void OnDoubleClickListViewItem(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                IFrageBase frage = (sender as ListViewItem).Content as IFrageBase;
                JumpToQuestion(frage);
            }
        }
        /// <summary>
        /// Uses the selected row and does nothing when there is none, because JumpToQuestion
        /// ignores null.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            IFrageBase frage = listView.SelectedItem as IFrageBase;
            JumpToQuestion(frage);
        }
        private void JumpToQuestion(IFrageBase frage)
        {           
            if (frage != null)
            {
                //Update aktuelle frage
                (this.DataContext as FragenKatalog).SetAktuelleFrage(frage);
                //show normale fragen ansicht
                if (JumpsToSpecialQuestion != null)
                    JumpsToSpecialQuestion();
            }
        }

        /// <summary>
        /// Clearing the selection each time the control is shown means a click on the previously
        /// selected row counts as a change again.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
                listView.SelectedValue = null;
        }
        #endregion
        /// <summary>
        /// A plain selection updates the current question without raising JumpsToSpecialQuestion; a
        /// cleared selection leaves it unchanged.
        /// </summary>
        private void listView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            IFrageBase frage = listView.SelectedItem as IFrageBase;
            if (frage != null)
            {
                (this.DataContext as FragenKatalog).SetAktuelleFrage(frage);
            }
        }

        /// <summary>
        /// Widths are captured on unload, after any resizing by the user, and Save keeps them for
        /// the next construction.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            SetToUserSettings();
            Settings.Default.Save();
        }      
    }
}
