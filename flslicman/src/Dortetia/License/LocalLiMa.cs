/*
 * Runs the startup license check for the learning software and, when it fails, hands the user over
 * to licensing. StartKeyBasedLicenceProtection loops: it reads and validates the stored key
 * through LiMa, checks the database for the program type and the rights from LicenseRightsManager,
 * and on failure calls StartLicencingInOtherProcess, then tries again unless that step returned
 * Cancel. Without administrator rights, licensing runs in the separate flslicman.exe, and only its
 * exit code comes back. With those rights, it runs in this process through LiMa and LicenseWindow.
 * A Cancel from licensing ends the check with false.
 */
namespace Dortetia.License
{
    using System;
    using System.Diagnostics;
    using System.Windows.Forms;
    using System.IO;
    using System.Security.Principal;
    using CommonLib.Generics;
    using FlCommon.Generics;
    using Shared.Lizenz;

    internal static class LocalLiMa
    {
        #region Member

        /// <summary>
        /// Dialog text and caption shown when a key is formally valid but the database check fails
        /// or the key grants no rights.
        /// </summary>
        private const string WrongLicence = "Die Lizenz für dieses Softwareprodukt existiert nicht oder ist ungültig! \r\n\r\nWenn Sie das Programm nutzen möchten,  müssen Sie eine geeignete Lizenz erwerben. \r\n\r\nMöchten Sie jetzt eine gültige Lizenz für dieses Produkt eingeben?";
        private const string WrongLicenceCapture = "Ungültiger Lizenzschlüssel";

        #endregion Member

        /// <summary>
/// Prüft, ob die Lizenzsystematik gültig ist
/// </summary>
/// <returns></returns>
        internal static bool StartLernsoftwareLicenseProtection()
        {
            return StartKeyBasedLicenceProtection();
        }

        #region Lizenzen mit Schlüssel valiedieren

        /// <summary>
        /// Reengineered Codes für die Lizenzschlüsselbasierte Lizenzierung. Hier erfolgt keine weitere
        /// Prüfung einer Lernsoftware, die Kompatibilität wird bereits über den Lizenzschlüssel geregelt
        /// </summary>
        /// <returns>
        /// 	<see langword="true"/>, wenn die Lizenzierung gestartet werden kann.
        /// </returns>
        private static bool StartKeyBasedLicenceProtection()
        {
            // Each pass reads the license from storage again, so a key written by the licensing
            // step is picked up on the next pass. The loop ends only through a return or a Cancel
            // from the licensing step.
            while (true)
            {
                if (LiMa.ReadLicenseDataAndValidate()) // Lizenzdaten gültig
                {
                    // Copies the name, mail and key into DiagnosticInfo, which
                    // StartLicencingInOtherProcess later passes to the external tool.
                    LiMa.InitDiagnosticInfoValues();
                    // The database check runs first; HasNoRights is evaluated only when the
                    // database for LiMa.ProgramType is accepted.
                    if (DorteTia.Datenbank.Datenbankverwaltung.CheckDatabase(LiMa.ProgramType) == false
                        || LicenseRightsManager.HasNoRights == true)
                    {
                        // Declining the offer ends startup with false; accepting starts an
                        // upgrade.
                        if (NewMessageBox.Show_ScreenCenter(WrongLicence, WrongLicenceCapture, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) == DialogResult.Yes)
                        {
                            // Starte nun den Prozess für Upgrades (die Anleitung hierfür ist im LicenseWindow hinterlegt
                            DialogResult result = StartLicencingInOtherProcess(LicensingModus.Upgrade);

                            if (result == DialogResult.Cancel)
                            {
                                // !!!!!! Keine Datenbank, keine Lizenz, Programmabbruch !!!!!!!!!!!
                                return false;
                            }
                            else
                            {
                                continue; // wiederhole die Lizenzstartroutine, falls die Lizenzierung erfolgreich
                            }
                        }
                        else
                        {
                            // !!!!!! Keine Datenbank, keine Lizenz, Programmabbruch !!!!!!!!!!!
                            return false;
                        }
                    }
                    else
                    {
                        return true; // b->kein Lizenzupgrade notwendig
                    }
                }
                else  // Lizenzdaten ungültig
                {
                    // No valid key: protection mode asks for a new one, and any result other than
                    // Cancel restarts the loop to validate it.
                    DialogResult result = StartLicencingInOtherProcess(LicensingModus.Protection);

                    if (result == DialogResult.Cancel)
                    {
                        break; // Lizenzierung abgebrochen, dann wird die Lernsoftware beendet
                    }
                }
            }

            return false; // ->exit process
        }

        /// <summary>
        /// Es muss ein Benutzername und eine Lizenz angegeben werden, bevor das Programm verwendet werden kann.
        /// </summary>
        /// <returns>
        /// Gibt den Dialogresultat zurück
        /// </returns>
        internal static DialogResult StartLicencingInOtherProcess(LicensingModus mode)
        {
            // Starts as Cancel, so a missing tool or any exception while starting the process
            // reports an abort.
            DialogResult result = DialogResult.Cancel;

            // Without administrator rights, licensing runs out of process; an exception while
            // checking the role also leads here.
            if (IsElevated == false)
            {
                using (Process ExtLicensingProcess = new Process())
                {
                    string licenseTool = Path.Combine(AppDomain.CurrentDomain.SetupInformation.ApplicationBase,
                                                        "flslicman.exe");
                    try
                    {
                    if (File.Exists(licenseTool))
                    {
                        ExtLicensingProcess.StartInfo.FileName = licenseTool;
                        ExtLicensingProcess.StartInfo.WindowStyle = ProcessWindowStyle.Normal;

                                            // Example for mode Upgrade: pth, uln, ufn and uem are
                                            // each quoted so values with spaces stay one argument.
                                            // mod=Upgrade is the enum name, and the last quoted
                                            // argument is the /db: switch, or empty quotes when
                                            // none was given.
                                            ExtLicensingProcess.StartInfo.Arguments = string.Format("\"pth={0}\" \"uln={1}\" \"ufn={2}\" \"uem={3}\" mod={4} \"{5}\" ", 
                                                     CurrentAppPath, 
                                                     CommonLib.Shared.DiagnosticInfo.UserName, 
                                                     CommonLib.Shared.DiagnosticInfo.UserVorame ,  
                                                     CommonLib.Shared.DiagnosticInfo.UserMailAddress , 
                                                     mode, 
                                                     GetDataBaseArgument());
                        // Start the process with the info we specified.
                        // Call WaitForExit and then the using statement will close.
                        ExtLicensingProcess.Start();
                        // Blocks until the tool exits. Only exit code 0 counts as success; any
                        // other code leaves Cancel.
                        ExtLicensingProcess.WaitForExit();

                        if (ExtLicensingProcess.ExitCode == 0)
                        {
                            result = DialogResult.OK;
                        }

                        System.Console.WriteLine("-----------------------------------------");
                        System.Console.WriteLine("Licence Process ExitCode -> " + ExtLicensingProcess.ExitCode );
                        System.Console.WriteLine("-----------------------------------------");

                    }
                    else
                    {
                        // Shown when the tool is not found in the application's base directory;
                        // the result stays Cancel.
                        NewMessageBox.Show_ScreenCenter("Starten Sie bitte die Anwendung als Administrator.", "Fehler", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    }
                    catch
                    {
                    }
                }
            }
            else if (mode == LicensingModus.Upgrade)
            {
                // Elevated upgrade: reads the stored license again first so the window starts from
                // current data, then returns the window's own dialog result.
                LiMa.ReadLicenseDataAndValidate();

                LicenseWindow lw = new LicenseWindow(LicensingModus.Upgrade);
                result = lw.ShowDialog();
            }
            else
            {
                // Any other elevated mode: StartGlobalLicenseProtection keeps showing the license
                // window until a valid key is read, so this path reports OK once it returns.
                LiMa.StartGlobalLicenseProtection();
                result = DialogResult.OK;
            }
         

            return result;
        }

        /// <summary>
        /// True when the current Windows identity is in the built-in Administrators role; any
        /// failure counts as not elevated.
        /// </summary>
        internal static bool IsElevated
        {
            get
            {
                try
                {
                    var princ = new WindowsPrincipal(WindowsIdentity.GetCurrent());
                    return princ.IsInRole(WindowsBuiltInRole.Administrator);
                }
                catch
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Path of the running application, passed to the tool as pth: the base directory combined
        /// with the application domain's friendly name.
        /// </summary>
        private static string CurrentAppPath
        {
            get
            {
                return Path.Combine(AppDomain.CurrentDomain.BaseDirectory,AppDomain.CurrentDomain.FriendlyName);
            }
        }


        /// <summary>
        /// Returns the first command-line argument that starts with /db: in any letter case, prefix
        /// included, so "/DB:x" is passed on unchanged. Returns an empty string when there is none.
        /// </summary>
        private static string GetDataBaseArgument()
        {
            string[] args = Environment.GetCommandLineArgs();
            foreach (string arg in args)
            {
                if (arg.ToLower().StartsWith("/db:"))
                {
                    return arg; 
                }
            }

            return string.Empty;
        }

        #endregion Neue Lizenzierung
    }
}
