/*
 * Decides at startup whether to show a welcome dialog for choosing groups, and shows it modally
 * when needed. It is shown only when the database has groups enabled and the per-user flag is
 * still true. Accepting it with the start button saves the group selection and the "show again"
 * checkbox. Closing it any other way shuts the whole application down.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dortetia.FragenControls.Gruppen;
using FlCommon.Generics;
using DorteTia;
using DorteTia.Benutzer;
using DorteTia.Datenbank;

namespace Dortetia.Windows
{
    /// <summary>
    /// wird gezeigt, wenn noch keine Datenbank als Zuordnung existiert
    /// </summary>
    public partial class WindowFirstWelcome : Window
    {
        /// <summary>
        /// Key of the per-user flag; when no value is stored yet, the default true applies, so the
        /// dialog appears on first use.
        /// </summary>
        private const string savingString = "FirstWelcomeWindowShow";

        #region ctor

        public static bool ShowFirstTime()
        {
            bool showFirstTime =
                Datenbankverwaltung.GetInstance().IsGruppenEnabled &&
                Benutzerverwaltung.Instance.Benutzerdaten.GetDaten<bool>(savingString, true);

            // A skipped dialog counts as accepted, so callers can treat both cases alike.
            if (!showFirstTime)
                return true;

            var win = new WindowFirstWelcome();
            return win.ShowDialog().Value;
        }

        private WindowFirstWelcome()
        {
            try
            {
                InitializeComponent();

                KundenDesignLoader.SetWindowIcon(this);
                header.UnterTitel = "Im Programm: " + KundenDesignLoader.ProductName;

                DetermineGruppenControl();
            }
            catch (Exception ex)
            {
                ErrorHandling.CommonExceptionHandling(ex);
            }
        }

        #endregion

        #region Eventhandler

        private void DetermineGruppenControl()
        {
            ctrlWizzardStartControl.Owner = this;
            ctrlWizzardStartControl.Visibility = Visibility.Visible;
        }

        private void btnStart_Click(object sender, RoutedEventArgs e)
        {
            DialogResult = true;
            Close();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Only the start button sets DialogResult to true; closing through the title bar
                // leaves it unset and ends the application instead.
                if (DialogResult == true)
                {
                    ctrlGruppenAuswahl.Save();
                    Benutzerverwaltung.Instance.Benutzerdaten.SaveDaten(savingString, cbShowAgain.IsChecked);
                }
                else
                {
                    Application.Current.Shutdown();
                }
            }
            catch (Exception ex)
            {
                ErrorHandling.CommonExceptionHandling(ex);
            }
        }

        #endregion
    }
}
