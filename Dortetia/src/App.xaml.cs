/*
 * Starts and ends the WPF application. Startup enables Windows Forms visual styles, routes
 * otherwise unhandled dispatcher exceptions to a shared handler, and runs the license check. Only
 * if that check passes does it set up the database singleton for the licensed program type, label
 * the user management with the program type and title, load users and reload groups. Otherwise the
 * application is terminated. On exit, user data and settings are saved.
 */
using System;
using System.Collections.Generic;
using System.Windows;

using FlCommon.Generics;

using Dortetia.Common.Helper;
using Dortetia.License;
using Dortetia.Properties;

using DorteTia.Benutzer;
using DorteTia.Datenbank;

using System.Windows.Threading;

namespace Dortetia
{
    /// <summary>
    ///     Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        /// <summary>
        /// Holds the instance returned by Benutzerverwaltung.Init; it stays null when the license
        /// check fails.
        /// </summary>
        private Benutzerverwaltung _benutzerverwaltung;

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            try
            {
                // Both calls come before any Windows Forms window is created, including the
                // message boxes this class shows.
                System.Windows.Forms.Application.EnableVisualStyles();
                System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);

                // catch all remaining unhandled exceptions
                Current.DispatcherUnhandledException += ErrorHandling.LastUnhandledExceptionMessage;

                //check license
                if (LocalLiMa.StartLernsoftwareLicenseProtection())
                {
                    string programTyp = Shared.Lizenz.LiMa.ProgramType;
                    Datenbankverwaltung.GetInstance().Init(programTyp);
                    // The title is read only after Init has run with the licensed program type.
                    string titel = Datenbankverwaltung.GetInstance().GetInfoRow().GetDataAsString("Titel");
                    // The label has the form "type - title", so type A and title B give "A - B".
                    _benutzerverwaltung = Benutzerverwaltung.Init(Datenbankverwaltung.GetInstance().programmTyp + " - " + titel);
                    Benutzerverwaltung.Instance.Laden(false);
                    Database.Gruppen.Gruppenverwaltung.Instance.Reload();
                }
                else
                {
                    Shared.Lizenz.LiMa.TerminateApplication();
                }
            }
            catch (Exception ex)
            {
                // Any startup failure ends here; the application is not terminated in this path.
                ErrorHandling.CommonExceptionHandling(ex);
            }
        }

        /// <summary>
        /// Überprüft die Programmargumente.
        /// </summary>
        /// <param name="args"></param>
        private void CheckForArguments(ICollection<string> args)
        {
            // Both a null and an empty argument list stop the program.
            if (args == null || args.Count == 0)
            {
                CommonLib.Generics.NewMessageBox.Show("Kein Programmstart möglich!", "Fehler",
                                            System.Windows.Forms.MessageBoxIcon.Error);
                Shared.Lizenz.LiMa.TerminateApplication();
            }
        }

        private void Application_Exit(object sender, ExitEventArgs e)
        {
            try
            {
                // Users are saved before settings, so an exception here also skips saving
                // settings.
                Benutzerverwaltung.Instance.Speichern(true);
                Settings.Default.Save();
            }
            catch (Exception)
            {
                CommonLib.Generics.NewMessageBox.Show("Die Einstellungen konnten nicht gespeichert werden!", "Einstellungen speichern",
                                            System.Windows.Forms.MessageBoxIcon.Error);
            }
        }
    }
}
